/// <summary>
/// Adds nothing to ProgressButton; all behaviour comes from the base class.
/// </summary>
public class SlowMoButton : ProgressButton
{
}

/// <summary>
/// A house ad the splash screen can show (AdSplash.Setup).
/// </summary>
public class AdInfo
{
}

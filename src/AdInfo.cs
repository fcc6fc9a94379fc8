// A house ad the splash screen can show (AdSplash.Setup).
public class AdInfo
{
}

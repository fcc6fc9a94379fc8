/// <summary>
/// The build's identity, as the player settings would give it.
/// </summary>
public class GameConfig
{
	public static string bundleIdentifier = "com.norvotor.turboleague";
	public static string bundleVersion = "1.0";
	public static int androidBundleVersionCode = 1;
}

/// <summary>
/// Current audio volumes (0..1), loaded from the prefs by the settings panel and changed by its sliders.
/// </summary>
public class Settings
{
	public static float MusicVolume = 0.5f;
	public static float SFXVolume = 0.5f;
	public static float VoiceVolume = 0.5f;
	/// <summary>
	/// The game speed the director (spectator camera) runs the match at: 1, 0.5, 0.25 or 0.125,
	/// 0 while it holds the match.
	/// </summary>
	public static float DirectorTimeScale = 1f;

	/// <summary>
	/// Reads the saved volumes of the current profile, so they hold from the start (the settings
	/// panel writes them under the same names).
	/// </summary>
	public static void Load()
	{
		MusicVolume = PlayerPrefsWrapper.GetFloat("MusicVolume", 0.5f);
		SFXVolume = PlayerPrefsWrapper.GetFloat("SFXVolume", 0.5f);
		VoiceVolume = PlayerPrefsWrapper.GetFloat("VoiceVolume", 0.5f);
	}
}

// Current audio volumes (0..1), loaded from the prefs by the settings panel and changed by its sliders.
public class Settings
{
	public static float MusicVolume = 0.5f;
	public static float SFXVolume = 0.5f;
	public static float VoiceVolume = 0.5f;
}

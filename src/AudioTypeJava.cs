/// <summary>
/// The kind of sound a ControlAudioVolumeJava plays.
/// </summary>
public enum AudioTypeJava
{
	Music,
	SFX
}

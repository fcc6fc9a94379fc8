// The kind of sound a ControlAudioVolumeJava plays.
public enum AudioTypeJava
{
	Music,
	SFX
}

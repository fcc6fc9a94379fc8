using UnityEngine;

/// <summary>
/// The voice chat button: the voices it plays follow the voice volume of the settings.
/// </summary>
public class ChatButton : MonoBehaviour
{
	void OnEnable()
	{
		OnVolumeChanged();
	}

	public void OnVolumeChanged()
	{
		AudioSource source = GetComponent<AudioSource>();
		if (source != null)
			source.volume = Settings.VoiceVolume;
	}
}

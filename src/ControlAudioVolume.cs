using UnityEngine;

/// <summary>
/// Keeps the AudioSource of its object at the music or SFX volume chosen in the settings.
/// </summary>
public class ControlAudioVolume : MonoBehaviour
{
	public enum AudioType { Music, SFX }

	public AudioType audioType = AudioType.SFX;

	void Start()
	{
		SetVolume(audioType == AudioType.Music ? Settings.MusicVolume : Settings.SFXVolume);
	}

	public void SetVolume(float val)
	{
		AudioSource source = GetComponent<AudioSource>();
		if (source != null)
			source.volume = val;
	}
}

using UnityEngine;

/// <summary>
/// Volume of a sound played by the Android side (not through an AudioSource): the settings panel
/// sets it, and the object keeps it for the player it drives.
/// </summary>
public class ControlAudioVolumeJava : MonoBehaviour
{
	public AudioTypeJava audioType = AudioTypeJava.SFX;
	public float volume = 0.5f;

	void Start()
	{
		SetVolume(audioType == AudioTypeJava.Music ? Settings.MusicVolume : Settings.SFXVolume);
	}

	public void SetVolume(float val)
	{
		volume = val;
	}
}

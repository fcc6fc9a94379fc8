/*
 * Plays background music through one persistent AudioSource, with a follow-up queue and name-based
 * looping. Start runs a coroutine that waits a second and then, in a garage or game scene, starts
 * the matching intro clip and queues its loop clip, unless the intro is already playing. While not
 * paused, Update plays the first queued clip when the source stops, or replays the current clip if
 * its name marks it as a loop. Pause and Resume switch this behaviour through the playing flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent (typeof(AudioSource))]

public class SoundManager : MonoBehaviour {
	public List<AudioClip> audioQueue = new List<AudioClip>();
	
	private bool playing;
	
	public AudioClip GarageStart;
	public AudioClip GarageLoop;
	public AudioClip EditingMode;
	public AudioClip GameStart;
	public AudioClip GameCount;
	public AudioClip GameLoop;
	public AudioClip GameHalfTime;
	public AudioClip GameEndTime;

	private AudioSource _audio;
	public static SoundManager _instance = null;
	public static SoundManager Instance {
		get {
			return _instance;
		}
	}

	public AudioSource audio {
		get {
			if(_audio == null){
				_audio = GetComponent<AudioSource>();
			}
			return _audio;
		}
	}
	

	private bool loop;
	void Awake() {
		// The object survives scene loads, and the latest one to wake becomes _instance.
		DontDestroyOnLoad(gameObject);
		_instance = this;
	}

	void Start()
	{
		StartCoroutine(OnLevelWasLoaded(0));
	}

	IEnumerator OnLevelWasLoaded(int level) 
	{		       
        yield return new WaitForSeconds (1f);

		if (NetworkChecker.IsGarage (Application.loadedLevelName)) {
			if(!Instance.IsAudioPlaying (Instance.GarageStart)) {
				Play(Instance.GarageStart);
				AddToQueue(Instance.GarageLoop);
			}
		} else if (NetworkChecker.IsGameScene(Application.loadedLevelName)) {
			if(!Instance.IsAudioPlaying (Instance.GameStart)) {
				Play(Instance.GameStart);
				AddToQueue(Instance.GameLoop);
			}
		}
	}
	
	public void Play(AudioClip clip)
	{
		// Play empties the queue, so a follow-up clip must be queued after calling Play, as the
		// coroutine does.
		RemoveQueue();
		audio.clip = clip;
		audio.Play();
		// Looping is handled by Update rather than audio.loop, and applies to any clip whose name
		// contains "loop" in any letter case.
		loop = audio.clip.name.ToLower().Contains("loop");
		playing= true;
		audio.loop = false;
	}
	
	/// <summary>
	/// True only if this is the current clip and it is still sounding; a paused source reports
	/// false.
	/// </summary>
	public  bool IsAudioPlaying(AudioClip clip) {
		return audio.clip == clip && audio.isPlaying;
	}

	
	public void AddToQueue(AudioClip clip) {
		audioQueue.Add(clip);
	}
	
	public void RemoveQueue() {
		audioQueue.Clear();
	}
	
	public void StopAllAudio() {
		audioQueue.Clear();
		audio.loop = false;
		audio.Stop();
		audio.clip = null;
	}
	
	void Update () 
	{
		// While paused the source is not playing either, but neither the queue nor the loop may
		// take over.
		if(playing && !audio.isPlaying)
		{
			if(audioQueue.Count> 0)
			{
				// no clip is playing so play the first audioclip
				AudioClip firstAudioClip = audioQueue[0];
				if(firstAudioClip!=null)
				{
					Play(firstAudioClip);
					// Only the first queued clip is used; any other entries are dropped.
					RemoveQueue();
				}
			} else if(loop) {
				// replay the same sound
				audio.Stop();
				audio.Play();
			}
		}
	}
	
	public void Pause() {
		playing = false;
		audio.Pause();
	}

	public void Resume()
	{
		playing = true;
		audio.Play();
	}

}

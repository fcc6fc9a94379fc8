// Stand-in for the Unity engine's audio and animation components (AudioSource, AudioClip, AudioListener, Animation, Animator): play state kept as data, no sound; Unity is not available here.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public class AudioClip : Object
	{
		public float length { get; internal set; }
		public int samples { get; internal set; }
		public int channels { get; internal set; }
		public int frequency { get; internal set; }
		public bool isReadyToPlay { get { return true; } }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}

	public class AudioSource : Behaviour
	{
		bool m_Playing, m_Paused;
		float m_StartedAt;
		public AudioSource() { volume = 1f; pitch = 1f; playOnAwake = true; maxDistance = 500f; minDistance = 1f; priority = 128; }
		public AudioClip clip { get; set; }
		public float volume { get; set; }
		public float pitch { get; set; }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; }
		public bool ignoreListenerPause { get; set; }
		public bool ignoreListenerVolume { get; set; }
		public float minDistance { get; set; }
		public float maxDistance { get; set; }
		public int priority { get; set; }
		public float dopplerLevel { get; set; }
		public float panLevel { get; set; }
		public float spatialBlend { get; set; }
		public AudioRolloffMode rolloffMode { get; set; }
		// Plays for the clip's length in real time (or until stopped when looping).
		public bool isPlaying
		{
			get
			{
				if (!m_Playing || m_Paused) return false;
				if (loop) return true;
				float len = clip != null ? clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f) : 0f;
				return Time.realtimeSinceStartup - m_StartedAt <= len;
			}
		}
		public float time { get { return m_Playing ? Time.realtimeSinceStartup - m_StartedAt : 0f; } set { m_StartedAt = Time.realtimeSinceStartup - value; } }
		public void Play() { m_Playing = true; m_Paused = false; m_StartedAt = Time.realtimeSinceStartup; }
		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { Play(); }
		public void Stop() { m_Playing = false; m_Paused = false; }
		public void Pause() { if (m_Playing) m_Paused = true; }
		public void UnPause() { m_Paused = false; }
	}

	public class AnimationClip : Object
	{
		public float length { get; set; }
		public float frameRate { get; set; }
		public WrapMode wrapMode { get; set; }
		public bool legacy { get; set; }
	}

	public class AnimationState
	{
		internal bool m_Playing;
		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public float time { get; set; }
		public float speed { get; set; }
		public float weight { get; set; }
		public bool enabled { get; set; }
		public WrapMode wrapMode { get; set; }
		public int layer { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
		public float normalizedTime { get { float l = length; return l > 0f ? time / l : 0f; } set { time = value * length; } }
		public float normalizedSpeed { get { float l = length; return l > 0f ? speed / l : 0f; } set { speed = value * length; } }
	}

	// Legacy Animation: clips are blank data; a played state runs its clip length in game time, then stops unless it loops.
	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> m_States = new List<AnimationState>();
		public Animation() { playAutomatically = true; }
		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; }
		public WrapMode wrapMode { get; set; }
		public bool animatePhysics { get; set; }

		AnimationState State(string name, bool create)
		{
			foreach (AnimationState s in m_States) if (s.name == name) return s;
			if (!create) return null;
			AnimationClip c = clip != null && clip.name == name ? clip : null;
			if (c == null && name != null)
			{
				c = new AnimationClip();
				c.name = name;
			}
			AnimationState st = new AnimationState { name = name, clip = c, speed = 1f, weight = 1f, wrapMode = wrapMode };
			m_States.Add(st);
			return st;
		}
		public AnimationState this[string name] { get { return State(name, clip != null && clip.name == name); } }
		public void RemoveClip(string clipName) { m_States.RemoveAll(s => s.name == clipName); }
		public AnimationClip GetClip(string name) { AnimationState s = State(name, false); return s != null ? s.clip : null; }
		public int GetClipCount() { return m_States.Count; }

		float m_LastUpdate;
		void Advance()
		{
			float now = Time.time, dt = now - m_LastUpdate;
			m_LastUpdate = now;
			if (dt <= 0f) return;
			foreach (AnimationState s in m_States)
			{
				if (!s.m_Playing) continue;
				s.time += dt * s.speed;
				WrapMode w = s.wrapMode == WrapMode.Default ? (s.clip != null ? s.clip.wrapMode : WrapMode.Once) : s.wrapMode;
				if (w != WrapMode.Loop && w != WrapMode.PingPong && w != WrapMode.ClampForever && s.time >= s.length) { s.m_Playing = false; s.enabled = false; s.time = 0f; }
			}
		}
		public bool isPlaying { get { Advance(); foreach (AnimationState s in m_States) if (s.m_Playing) return true; return false; } }
		public bool IsPlaying(string name) { Advance(); AnimationState s = State(name, false); return s != null && s.m_Playing; }
		public bool Play() { return clip != null ? Play(clip.name) : false; }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			Advance();
			AnimationState st = State(animation, true);
			foreach (AnimationState s in m_States) if (s != st && (mode == PlayMode.StopAll || s.layer == st.layer)) { s.m_Playing = false; s.enabled = false; }
			st.m_Playing = true;
			st.enabled = true;
			return true;
		}
		public void Stop() { foreach (AnimationState s in m_States) { s.m_Playing = false; s.enabled = false; s.time = 0f; } }
		public void Stop(string name) { AnimationState s = State(name, false); if (s != null) { s.m_Playing = false; s.enabled = false; s.time = 0f; } }
		public void Rewind() { foreach (AnimationState s in m_States) s.time = 0f; }
		public void Rewind(string name) { AnimationState s = State(name, false); if (s != null) s.time = 0f; }
		public void Sample() { }
		public IEnumerator GetEnumerator() { return m_States.ToArray().GetEnumerator(); }
	}

	// Animator: parameters and the last state asked for are kept; no state machine runs.
	public class Animator : Behaviour
	{
		Dictionary<string, object> m_Params = new Dictionary<string, object>();
		public Animator() { speed = 1f; }
		public float speed { get; set; }
		public bool applyRootMotion { get; set; }
		internal string playingState;
		public void SetBool(string name, bool value) { m_Params[name] = value; }
		public bool GetBool(string name) { object v; return m_Params.TryGetValue(name, out v) && v is bool && (bool)v; }
		public void SetFloat(string name, float value) { m_Params[name] = value; }
		public float GetFloat(string name) { object v; return m_Params.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
		public void SetInteger(string name, int value) { m_Params[name] = value; }
		public int GetInteger(string name) { object v; return m_Params.TryGetValue(name, out v) && v is int ? (int)v : 0; }
		public void SetTrigger(string name) { m_Params[name] = true; }
		public void ResetTrigger(string name) { m_Params[name] = false; }
		public void Play(string stateName) { playingState = stateName; }
		public void Play(string stateName, int layer) { playingState = stateName; }
		public void Play(string stateName, int layer, float normalizedTime) { playingState = stateName; }
	}
}

// Stand-in for the Unity engine's audio and animation components (AudioSource, AudioClip, AudioListener, Animation, Animator): play state kept as data, no sound; Unity is not available here.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AudioClip : Object
	{
		// The clip's length in seconds (the sound itself is not here: the builder sets it).
		public float length { get; set; }
	}

	public class AudioListener : Behaviour
	{
	}

	public class AudioSource : Behaviour
	{
		bool m_Playing, m_Paused;
		float m_StartedAt;
		public AudioSource() { volume = 1f; pitch = 1f; playOnAwake = true; }
		public AudioClip clip { get; set; }
		public float volume { get; set; }
		public float pitch { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; }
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
		AudioClip m_LastLogged;
		// The log tells when a source starts another clip than the one it played last (as a listener would hear).
		public void Play()
		{
			if (clip != null && clip != m_LastLogged) Debug.Log("Audio: " + gameObject.name + " plays " + clip.name);
			m_LastLogged = clip;
			m_Playing = true; m_Paused = false; m_StartedAt = Time.realtimeSinceStartup;
		}
		public void Stop() { m_Playing = false; m_Paused = false; }
		public void Pause() { if (m_Playing) m_Paused = true; }
	}

	public class AnimationClip : Object
	{
		public float length { get; set; }
	}

	public class AnimationState
	{
		internal bool m_Playing;
		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public float time { get; set; }
		public float speed { get; set; }
		public bool enabled { get; set; }
		public int layer { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
		public float normalizedTime { get { float l = length; return l > 0f ? time / l : 0f; } set { time = value * length; } }
	}

	// Legacy Animation: clips are blank data; a played state runs its clip length in game time, then stops.
	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> m_States = new List<AnimationState>();
		public AnimationClip clip { get; set; }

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
			AnimationState st = new AnimationState { name = name, clip = c, speed = 1f };
			m_States.Add(st);
			return st;
		}
		public AnimationState this[string name] { get { return State(name, clip != null && clip.name == name); } }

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
				if (s.time >= s.length) { s.m_Playing = false; s.enabled = false; s.time = 0f; }
			}
		}
		public bool Play() { return clip != null ? Play(clip.name) : false; }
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
		public void Sample() { }
		public IEnumerator GetEnumerator() { return m_States.ToArray().GetEnumerator(); }
	}

	// Animator: parameters and the last state asked for are kept; no state machine runs.
	public class Animator : Behaviour
	{
		Dictionary<string, object> m_Params = new Dictionary<string, object>();
		internal string playingState;
		public void SetBool(string name, bool value) { m_Params[name] = value; }
		public void SetTrigger(string name) { m_Params[name] = true; }
		public void Play(string stateName, int layer, float normalizedTime) { playingState = stateName; }
	}
}

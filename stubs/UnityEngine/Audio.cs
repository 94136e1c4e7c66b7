// Stand-in for the Unity engine: audio (sources keep settings and play state over game time); nothing is heard.
using System;

namespace UnityEngine {
	// Clips come from the missing art, so each is blank: no samples, no length.
	public class AudioClip : Object {
		public float length { get { return 0f; } }
		public bool LoadAudioData() { return true; }
	}

	public class AudioSource : Behaviour {
		bool playing, paused; float startTime, pausedAt;
		AudioClip m_clip;
		// A source of missing prefab data had a clip there: a blank one (no samples) stands for it.
		public AudioClip clip {
			get { if (m_clip == null && gameObject != null && gameObject.m_placeholder) m_clip = new AudioClip { name = gameObject.name }; return m_clip; }
			set { m_clip = value; }
		}
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool ignoreListenerVolume { get; set; }
		float Elapsed { get { return (paused ? pausedAt : Time.time) - startTime; } }
		public bool isPlaying {
			get { return playing && !paused && clip != null && (loop || Elapsed < clip.length); }
		}
		public float time {
			get { if (!playing || clip == null) return 0f; float t = Elapsed; return loop && clip.length > 0f ? t % clip.length : Math.Min(t, clip.length); }
			set { startTime = (paused ? pausedAt : Time.time) - value; }
		}
		public void Play() { if (clip == null) return; playing = true; paused = false; startTime = Time.time; }
		public void Stop() { playing = false; paused = false; }
		public void Pause() { if (playing && !paused) { paused = true; pausedAt = Time.time; } }
	}

	public class AudioListener : Behaviour {
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}

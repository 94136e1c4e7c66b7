// Stand-in for the Unity engine: particle systems (settings and play state over game time); no particles are made.
using System;

namespace UnityEngine {

	public class ParticleSystem : Component {
		float m_time, m_stamp; bool m_playing, m_paused;
		float m_duration = 5f;
		bool m_loop = true, m_playOnAwake = true, m_emit = true;
		MinMaxCurve m_rate = 10f;

		public struct MinMaxCurve {
			public float constantMax { get; set; }
			public MinMaxCurve(float constant) : this() { constantMax = constant; }
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}
		public struct MainModule {
			readonly ParticleSystem ps;
			internal MainModule(ParticleSystem ps) { this.ps = ps; }
			/// <summary>
			/// Duration can be set at any time here, while Unity refuses to change it while the
			/// system is playing and logs a warning instead.
			/// </summary>
			public float duration { get { return ps.m_duration; } set { ps.m_duration = value; } }
			public bool loop { get { return ps.m_loop; } set { ps.m_loop = value; } }
			public bool playOnAwake { get { return ps.m_playOnAwake; } set { ps.m_playOnAwake = value; } }
		}
		public struct EmissionModule {
			readonly ParticleSystem ps;
			internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
			public bool enabled { get { return ps.m_emit; } set { ps.m_emit = value; } }
			public MinMaxCurve rateOverTime { get { return ps.m_rate; } set { ps.m_rate = value; } }
		}

		public MainModule main { get { return new MainModule(this); } }
		public EmissionModule emission { get { return new EmissionModule(this); } }
		float Elapsed { get { return m_playing && !m_paused ? m_time + (Time.time - m_stamp) : m_time; } }
		void Rebase() { m_time = Elapsed; m_stamp = Time.time; }
		public float duration { get { return m_duration; } }
		public bool loop { get { return m_loop; } set { m_loop = value; } }
		public bool playOnAwake { get { return m_playOnAwake; } set { m_playOnAwake = value; } }
		public float time {
			get { float t = Elapsed; return m_loop ? (m_duration > 0f ? t % m_duration : 0f) : Math.Min(t, m_duration); }
			set { m_time = value; m_stamp = Time.time; }
		}
		bool Alive { get { return m_loop || Elapsed < m_duration; } }
		public bool isPlaying { get { return m_playing && !m_paused && Alive; } }
		public bool isPaused { get { return m_playing && m_paused; } }
		public bool IsAlive() { return IsAlive(true); }
		/// <summary>
		/// withChildren is ignored, and alive means playing and either looping or within the
		/// duration; Unity's IsAlive also stays true after Stop while emitted particles remain.
		/// </summary>
		public bool IsAlive(bool withChildren) { return m_playing && Alive; }
		public void Play() { Play(true); }
		public void Play(bool withChildren) {
			if (m_playing && m_paused) { m_paused = false; m_stamp = Time.time; return; }
			if (!isPlaying) { m_time = 0f; m_stamp = Time.time; }
			m_playing = true; m_paused = false;
		}
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { m_playing = false; m_paused = false; m_time = 0f; }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { if (m_playing && !m_paused) { Rebase(); m_paused = true; } }
		/// <summary>
		/// Empty because no particles exist; in Unity, Clear removes all live particles.
		/// </summary>
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Simulate(float t) { Simulate(t, true, true, true); }
		public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true, true); }
		public void Simulate(float t, bool withChildren, bool restart) { Simulate(t, withChildren, restart, true); }
		// Advances by t and leaves the system paused there, as the engine does.
		public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep) {
			float start = restart ? 0f : Elapsed;
			m_playing = true; m_paused = true; m_time = start + t; m_stamp = Time.time;
		}
	}
}

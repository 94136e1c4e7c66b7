// Stand-in for the Unity engine: legacy animation (states keep settings and advance with game time); nothing moves.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1 }

	public class AnimationClip : Object {
		public float length { get; set; }
		public float frameRate { get; set; } = 60f;
		public WrapMode wrapMode { get; set; }
		AnimationEvent[] m_events = new AnimationEvent[0];
		public AnimationEvent[] events { get { return (AnimationEvent[])m_events.Clone(); } set { m_events = value != null ? (AnimationEvent[])value.Clone() : new AnimationEvent[0]; } }
		public void AddEvent(AnimationEvent evt) { var l = new List<AnimationEvent>(m_events) { evt }; l.Sort((a, b) => a.time.CompareTo(b.time)); m_events = l.ToArray(); }
	}

	public class AnimationEvent {
		public string functionName { get; set; }
		public float time { get; set; }
		public string stringParameter { get; set; }
		public float floatParameter { get; set; }
		public int intParameter { get; set; }
		public SendMessageOptions messageOptions { get; set; }
	}

	public class AnimationState {
		float m_time, m_stamp, m_speed = 1f; bool m_enabled;
		internal WrapMode ownerWrap;
		public string name { get; set; }
		public AnimationClip clip { get; internal set; }
		public int layer { get; set; }
		WrapMode m_wrap;
		public WrapMode wrapMode { get { return m_wrap != WrapMode.Default ? m_wrap : clip != null && clip.wrapMode != WrapMode.Default ? clip.wrapMode : ownerWrap; } set { m_wrap = value; } }
		public float length { get { return clip != null ? clip.length : 0f; } }
		public bool enabled { get { return m_enabled; } set { Rebase(); m_enabled = value; } }
		public float speed { get { return m_speed; } set { Rebase(); m_speed = value; } }
		public float time { get { return m_enabled ? m_time + (Time.time - m_stamp) * m_speed : m_time; } set { m_time = value; m_stamp = Time.time; } }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
		void Rebase() { m_time = time; m_stamp = Time.time; }
		internal bool playing {
			get {
				if (!m_enabled) return false;
				var w = wrapMode;
				if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever) return true;
				float t = time; return m_speed >= 0f ? t < length : t > 0f;
			}
		}
	}

	public class Animation : Behaviour, IEnumerable {
		readonly List<AnimationState> states = new List<AnimationState>();
		AnimationClip m_clip;
		public AnimationClip clip { get { return m_clip; } set { m_clip = value; if (value != null) State(value.name, value); } }
		public bool playAutomatically { get; set; } = true;
		WrapMode m_wrap;
		public WrapMode wrapMode { get { return m_wrap; } set { m_wrap = value; foreach (var s in states) s.ownerWrap = value; } }
		public AnimationCullingType cullingType { get; set; }
		// The clips the prefab held, listed by a prefab descriptor: {"components": {"anim/Animation": {"m_Animations": ["Intro", "Idle"]}}}.
		AnimationClip[] m_Animations = new AnimationClip[0];
		// A state the missing prefab data would have held is made, with a blank clip, the first time it is named.
		AnimationState State(string name, AnimationClip c = null) {
			foreach (var s in States()) if (s.name == name) return s;
			var st = new AnimationState { name = name, clip = c ?? new AnimationClip { name = name }, ownerWrap = m_wrap };
			states.Add(st);
			return st;
		}
		public AnimationState this[string name] { get { return name == null ? null : State(name); } }
		List<AnimationState> States() {
			foreach (var c in m_Animations) if (c != null && !states.Exists(s => s.name == c.name)) states.Add(new AnimationState { name = c.name, clip = c, ownerWrap = m_wrap });
			return states;
		}
		public IEnumerator GetEnumerator() { return new List<AnimationState>(States()).GetEnumerator(); }
		public bool isPlaying { get { foreach (var s in states) if (s.playing) return true; return false; } }
		public bool IsPlaying(string name) { foreach (var s in states) if (s.name == name) return s.playing; return false; }
		public bool Play() { return m_clip != null && Play(m_clip.name); }
		/// <summary>
		/// An unknown name still plays a new state with a blank clip and returns true. Unity
		/// returns false.
		/// </summary>
		public bool Play(string name) {
			var st = this[name]; if (st == null) return false;
			foreach (var s in states) if (s != st && s.layer == st.layer) { s.enabled = false; s.time = 0f; }
			if (!st.playing) st.time = 0f;
			st.enabled = true;
			return true;
		}
		public void CrossFade(string name) { Play(name); }
		/// <summary>
		/// The fade length is ignored and the switch happens at once. Unity blends over fadeLength.
		/// </summary>
		public void CrossFade(string name, float fadeLength) { Play(name); }
		public void Stop() { foreach (var s in states) { s.enabled = false; s.time = 0f; } }
		public void Stop(string name) { foreach (var s in states) if (s.name == name) { s.enabled = false; s.time = 0f; } }
		/// <summary>
		/// This does nothing. Unity applies the enabled states to the object right away.
		/// </summary>
		public void Sample() { }
	}
}

// Stand-in for the legacy Animation component: clips only carry events, run on the simulated (scaled) clock and
// delivered through SendMessage(functionName, stringParameter). Clips come from the player's scene composition.
using System.Collections.Generic;

namespace UnityEngine {
	public enum WrapMode { Default, Once, Loop, PingPong, ClampForever }

	public class AnimationEvent {
		public float time;
		public string functionName;
		public string stringParameter;
	}

	public class AnimationClip : Object {
		public float length;
		public WrapMode wrapMode;
		internal List<AnimationEvent> events = new List<AnimationEvent>();
		/// <summary>
		/// Adding an event past the end stretches the clip's length to that event's time here,
		/// whereas Unity's AddEvent leaves the clip's length unchanged.
		/// </summary>
		public void AddEvent(AnimationEvent e) { events.Add(e); if (e.time > length) length = e.time; }
	}

	public class AnimationState {
		internal Animation owner;
		internal AnimationClip clip;
		public string name { get { return clip.name; } }
		public float length { get { return clip.length; } }
		public float time {
			get { return owner.current == clip ? owner.time : 0; }
			set { if (owner.current == clip) owner.time = value; }
		}
	}

	public class Animation : MonoBehaviour {
		public AnimationClip clip;
		public bool playAutomatically;
		public List<AnimationClip> clips = new List<AnimationClip>();
		internal AnimationClip current;
		internal float time;

		public AnimationState this[string name] { get { AnimationClip c = GetClip(name); return c == null ? null : new AnimationState { owner = this, clip = c }; } }

		public bool IsPlaying(string name) { return current != null && current.name == name; }
		public AnimationClip GetClip(string name) { return clips.Find(c => c.name == name); }
		public void AddClip(AnimationClip c, string name) { c.name = name; clips.Add(c); if (clip == null) clip = c; }

		public bool Play() { return Play(clip); }
		public bool Play(string name) { return Play(GetClip(name)); }

		bool Play(AnimationClip c) {
			if (c == null || !gameObject.activeInHierarchy) return false;
			current = c;
			time = 0;
			Fire(-1, 0);
			return true;
		}

		public void Stop() { current = null; }
		public void Rewind() { time = 0; }
		/// <summary>
		/// Does nothing here, whereas Unity samples the playing states at their current time.
		/// </summary>
		public void Sample() { }

		void OnEnable() { if (playAutomatically) Play(); }
		void OnDisable() { current = null; }

		void Update() {
			if (current == null) return;
			float from = time;
			time += Time.deltaTime;
			AnimationClip c = current;
			Fire(from, time);
			if (current != c || time < c.length) return;
			if (c.wrapMode == WrapMode.Loop) { time = 0; Fire(-1, 0); } else current = null;
		}

		/// <summary>Sends the events of the current clip whose time lies in (from, to].</summary>
		void Fire(float from, float to) {
			AnimationClip c = current;
			foreach (AnimationEvent e in c.events.ToArray()) {
				if (current != c) return;
				if (e.time > from && e.time <= to) gameObject.SendMessage(e.functionName, e.stringParameter);
			}
		}
	}
}

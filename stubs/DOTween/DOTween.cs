// Stand-in for DOTween (DG.Tweening): tweens and sequences that run on the engine stand-in's simulated clock
// (UnityEngine.Host.Tick), set their values along the way and exactly at the end, and fire OnComplete once.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease { Linear, InSine, OutSine, InOutCirc, OutQuad }

	public enum PathType { Linear, CatmullRom }

	public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }

	public abstract class Tween
	{
		internal float duration;
		internal float position;
		internal bool started, completed, killed, playing = true, nested, running;
		internal TweenCallback onComplete;

		internal abstract void Goto(float time);
		internal abstract void RewindValues();
		internal abstract bool TargetGone();

		public bool IsPlaying() { return playing && !killed && !completed; }

		public void Play()
		{
			if (killed || completed) return;
			playing = true;
			if (!nested) DOTween.Add(this);
		}

		// Back to the start values, paused.
		public void Rewind(bool includeDelay = true)
		{
			// includeDelay is ignored, as these tweens have no delay; DOTween uses it to choose
			// whether the rewind goes back before the delay.
			if (killed) return;
			playing = false;
			completed = false;
			position = 0;
			RewindValues();
			DOTween.Remove(this);
		}

		public void Kill()
		{
			// This takes no complete argument: DOTween's Kill(true) first jumps to the end values
			// and fires OnComplete, which cannot be asked for here.
			killed = true;
			playing = false;
			DOTween.Remove(this);
		}

		internal void Advance(float dt)
		{
			position += dt;
			if (position < duration) { Goto(position); return; }
			position = duration;
			Goto(duration);
			Finish();
		}

		internal void Finish()
		{
			completed = true;
			killed = true;
			DOTween.Remove(this);
			if (onComplete != null) onComplete();
		}
	}

	public class Tweener : Tween
	{
		internal Ease ease = Ease.OutQuad;
		readonly UnityEngine.Object target;
		readonly Func<Action<float>> setup;
		Action<float> set;

		// setup runs when the tween starts: it reads the start value and returns the setter for a fraction 0..1.
		internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> setup)
		{
			this.target = target;
			this.duration = duration;
			this.setup = setup;
			DOTween.Add(this);
		}

		internal override void Goto(float time)
		{
			if (TargetGone()) return;
			if (!started) { started = true; set = setup(); }
			float t = duration <= 0 ? 1 : Math.Min(time / duration, 1);
			set(t >= 1 ? 1 : Eased(ease, t));
		}

		internal override void RewindValues()
		{
			if (started && !TargetGone()) set(0);
		}

		internal override bool TargetGone() { return (object)target != null && target == null; }

		static float Eased(Ease e, float t)
		{
			switch (e)
			{
				case Ease.InSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
				case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
				case Ease.InOutCirc:
					return t < 0.5f ? (1 - (float)Math.Sqrt(1 - 4 * t * t)) / 2
						: ((float)Math.Sqrt(1 - (2 - 2 * t) * (2 - 2 * t)) + 1) / 2;
				case Ease.OutQuad: return 1 - (1 - t) * (1 - t);
				default: return t;
			}
		}
	}

	public sealed class Sequence : Tween
	{
		sealed class Item { public float at; public Tween tween; public bool done; }
		readonly List<Item> items = new List<Item>();

		internal Sequence() { DOTween.Add(this); }

		public Sequence Append(Tween t) { return Insert(duration, t); }

		public Sequence Insert(float atPosition, Tween t)
		{
			t.nested = true;
			DOTween.Remove(t);
			Item item = new Item { at = atPosition, tween = t };
			int i = items.Count;
			while (i > 0 && items[i - 1].at > atPosition) i--;
			items.Insert(i, item);
			duration = Math.Max(duration, atPosition + t.duration);
			return this;
		}

		internal override void Goto(float time)
		{
			started = true;
			foreach (Item item in items)
			{
				if (item.done || time < item.at) continue;
				float local = time - item.at;
				if (local >= item.tween.duration)
				{
					item.done = true;
					item.tween.Goto(item.tween.duration);
					item.tween.completed = true;
					if (item.tween.onComplete != null) item.tween.onComplete();
				}
				else item.tween.Goto(local);
			}
		}

		internal override void RewindValues()
		{
			for (int i = items.Count - 1; i >= 0; i--)
			{
				items[i].done = false;
				items[i].tween.completed = false;
				items[i].tween.RewindValues();
			}
		}

		internal override bool TargetGone()
		{
			foreach (Item item in items)
				if (item.tween.TargetGone()) return true;
			return false;
		}
	}

	public static class DOTween
	{
		public static float timeScale = 1;

		static readonly List<Tween> running = new List<Tween>();
		static bool hooked;

		/// <summary>
		/// This returns nothing and takes no options, unlike DOTween.Init, which returns an
		/// IDOTweenInit for further settings; here it only hooks the update and reset.
		/// </summary>
		public static void Init() { Hook(); }

		public static Sequence Sequence() { return new Sequence(); }

		internal static void Add(Tween t)
		{
			Hook();
			if (t.running) return;
			t.running = true;
			running.Add(t);
		}

		internal static void Remove(Tween t)
		{
			if (!t.running) return;
			t.running = false;
			running.Remove(t);
		}

		static void Hook()
		{
			if (hooked) return;
			hooked = true;
			Host.Tick += Update;
			Host.OnReset += Reset;
		}

		static void Reset()
		{
			foreach (Tween t in running) t.running = false;
			running.Clear();
			timeScale = 1;
			hooked = false;
			Host.Tick -= Update;
			Host.OnReset -= Reset;
		}

		// Tweens made during this update wait for the next frame.
		static void Update()
		{
			float dt = Time.deltaTime * timeScale;
			foreach (Tween t in running.ToArray())
			{
				if (!t.running) continue;
				if (t.TargetGone()) { t.Kill(); continue; }
				t.Advance(dt);
			}
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tweener
		{
			t.ease = ease;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}
	}

	public static class ShortcutExtensions
	{
		// Moves one axis of the position (world or local); the other axes keep what they have at each step.
		static Tweener Axis(Transform tr, float to, float duration, bool local, bool x)
		{
			return new Tweener(tr, duration, () =>
			{
				Vector3 start = local ? tr.localPosition : tr.position;
				float from = x ? start.x : start.y;
				return f =>
				{
					Vector3 p = local ? tr.localPosition : tr.position;
					float v = f >= 1 ? to : from + (to - from) * f;
					if (x) p.x = v; else p.y = v;
					if (local) tr.localPosition = p; else tr.position = p;
				};
			});
		}

		public static Tweener DOMoveX(this Transform target, float endValue, float duration) { return Axis(target, endValue, duration, false, true); }
		public static Tweener DOMoveY(this Transform target, float endValue, float duration) { return Axis(target, endValue, duration, false, false); }
		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) { return Axis(target, endValue, duration, true, true); }
		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) { return Axis(target, endValue, duration, true, false); }

		// World-space path from the current position through the waypoints (Catmull-Rom: a curve through them).
		public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D)
		{
			Vector3[] way = (Vector3[])path.Clone();
			return new Tweener(target, duration, () =>
			{
				Vector3[] p = new Vector3[way.Length + 1];
				p[0] = target.position;
				Array.Copy(way, 0, p, 1, way.Length);
				return f =>
				{
					int n = p.Length - 1;
					if (n == 0 || f >= 1) { target.position = p[n]; return; }
					// Time is split evenly over the segments whatever their lengths, unlike
					// DOTween, which moves along a path at constant speed; with segments 1 and 3
					// units long, each takes half the duration here.
					float s = f * n;
					int i = Math.Min((int)s, n - 1);
					float u = s - i;
					Vector3 a = p[Math.Max(i - 1, 0)], b = p[i], c = p[i + 1], d = p[Math.Min(i + 2, n)];
					if (pathType == PathType.Linear) { target.position = b + (c - b) * u; return; }
					target.position = (b * 2f + (c - a) * u + (a * 2f - b * 5f + c * 4f - d) * (u * u)
						+ (b * 3f - a - c * 3f + d) * (u * u * u)) * 0.5f;
				};
			});
		}

		// Scale swings towards start + punch and back (vibrato swings, negative swings times elasticity), ends at the start.
		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
		{
			Tweener tw = new Tweener(target, duration, () =>
			{
				Vector3 from = target.localScale;
				return f =>
				{
					float w = (float)Math.Sin(f * Math.PI * 2 * Math.Max(vibrato, 1)) * (1 - f);
					if (w < 0) w *= elasticity;
					target.localScale = f >= 1 ? from : from + punch * w;
				};
			});
			tw.ease = Ease.Linear;
			return tw;
		}

		public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false)
		{
			return DOShakePosition(target, duration, new Vector3(strength, strength, strength), vibrato, randomness, snapping);
		}

		// Local position jumps around the start by up to strength, fading out; it ends (and rewinds) at the start.
		public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false)
		{
			Tweener tw = new Tweener(target, duration, () =>
			{
				Vector3 from = target.localPosition;
				// The seed comes from vibrato and randomness, so every run of the same shake gives
				// the same offsets, unlike DOTween, which draws fresh random ones. Here randomness
				// does not limit the direction, and a new offset is picked at every update rather
				// than a number of times set by vibrato.
				System.Random rnd = new System.Random(vibrato * 7919 + (int)randomness);
				return f =>
				{
					if (f <= 0 || f >= 1) { target.localPosition = from; return; }
					float k = 1 - f;
					Vector3 o = new Vector3(strength.x * (float)(rnd.NextDouble() * 2 - 1), strength.y * (float)(rnd.NextDouble() * 2 - 1), strength.z * (float)(rnd.NextDouble() * 2 - 1)) * k;
					if (snapping) o = new Vector3((float)Math.Round(o.x), (float)Math.Round(o.y), (float)Math.Round(o.z));
					target.localPosition = from + o;
				};
			});
			tw.ease = Ease.Linear;
			return tw;
		}
	}
}

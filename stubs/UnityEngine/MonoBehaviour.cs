// Stand-in for UnityEngine.MonoBehaviour: messages found by name (private and inherited too), coroutines (a yield
// resumes in a later frame, WaitForEndOfFrame at this frame's end), Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float s) { seconds = s; } }
	public class WaitForSecondsRealtime : YieldInstruction { internal float seconds; public WaitForSecondsRealtime(float s) { seconds = s; } }
	public class WaitForEndOfFrame : YieldInstruction { }
	public class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction {
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal float waitUntil = -1, waitUntilReal = -1;
		internal bool endOfFrame, done;
		internal int frame;
		internal Coroutine inner;
		internal WWW www;
		internal string methodName;
	}

	public class MonoBehaviour : Behaviour {
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal bool awoken, started;
		List<Coroutine> routines = new List<Coroutine>();
		List<KeyValuePair<string, float>> invokes = new List<KeyValuePair<string, float>>();

		internal bool Running { get { return !destroyed && enabled_ && started && go.activeInHierarchy; } }

		static MethodInfo Find(Type type, string name, object arg) {
			string key = type.FullName + ":" + name + ":" + (arg == null ? "" : arg.GetType().Name);
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0 || (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)))) {
						if (found == null || ps.Length == 1) found = m;
					}
				}
			}
			methods[key] = found;
			return found;
		}

		internal void Call(string name) { Call(name, null); }

		internal void Call(string name, object arg) {
			MethodInfo m = Find(GetType(), name, arg);
			if (m == null) return;
			object r;
			try {
				r = m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { arg });
			} catch (TargetInvocationException e) {
				// Rethrows the message's own exception to the caller with its stack trace kept;
				// Unity instead logs an exception thrown by a message and goes on with the other
				// scripts.
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
			if (r is IEnumerator) StartCoroutine((IEnumerator)r);
		}

		internal void CallAwake() {
			if (awoken) return;
			awoken = true;
			Call("Awake");
		}

		internal void CallStart() {
			if (started || !awoken || destroyed || !enabled_ || !go.activeInHierarchy) return;
			started = true;
			Call("Start");
		}

		/// <summary>
		/// Starts even on an inactive GameObject, where Unity refuses to start the coroutine and
		/// logs an error.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine) {
			Coroutine c = new Coroutine();
			c.stack.Push(routine);
			routines.Add(c);
			Step(c);
			return c;
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object arg) {
			MethodInfo m = Find(GetType(), methodName, arg);
			Coroutine c = StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { arg }));
			c.methodName = methodName;
			return c;
		}

		public void StopCoroutine(Coroutine c) { if (c != null) { c.done = true; routines.Remove(c); } }
		public void StopCoroutine(IEnumerator e) { foreach (Coroutine c in routines.ToArray()) if (c.stack.Contains(e)) StopCoroutine(c); }
		public void StopCoroutine(string methodName) { foreach (Coroutine c in routines.ToArray()) if (c.methodName == methodName) StopCoroutine(c); }
		public void StopAllCoroutines() { foreach (Coroutine c in routines) c.done = true; routines.Clear(); }

		bool Ready(Coroutine c, bool endOfFrame) {
			if (c.endOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (c.inner != null) return c.inner.done;
			if (c.frame == Time.frameCount) return false;
			if (c.www != null) return c.www.isDone;
			if (c.waitUntil >= 0) return Time.time >= c.waitUntil - 0.0001f;
			if (c.waitUntilReal >= 0) return Time.realtimeSinceStartup >= c.waitUntilReal - 0.0001f;
			return true;
		}

		internal void StepRoutines(bool endOfFrame) {
			if (destroyed || !go.activeInHierarchy) return;
			foreach (Coroutine c in routines.ToArray()) if (!c.done && Ready(c, endOfFrame)) Step(c);
			if (!endOfFrame) RunInvokes();
		}

		void Step(Coroutine c) {
			c.endOfFrame = false; c.inner = null; c.www = null; c.waitUntil = -1; c.waitUntilReal = -1;
			c.frame = Time.frameCount;
			while (c.stack.Count > 0 && !c.done) {
				IEnumerator e = c.stack.Peek();
				bool more;
				// The exception ends the coroutine and propagates out of Step, unlike Unity, which
				// logs it and stops only that coroutine.
				try { more = e.MoveNext(); } catch { c.done = true; routines.Remove(c); throw; }
				if (c.done) return;
				if (!more) { c.stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
				// WaitForFixedUpdate, null and any other value fall through to a plain one-frame
				// wait here; Unity resumes after the next physics step for WaitForFixedUpdate.
				if (y is WaitForSeconds) c.waitUntil = Time.time + ((WaitForSeconds)y).seconds;
				else if (y is WaitForSecondsRealtime) c.waitUntilReal = Time.realtimeSinceStartup + ((WaitForSecondsRealtime)y).seconds;
				else if (y is WaitForEndOfFrame) c.endOfFrame = true;
				else if (y is Coroutine) c.inner = (Coroutine)y;
				else if (y is WWW) c.www = (WWW)y;
				return;
			}
			c.done = true;
			routines.Remove(c);
		}

		public void Invoke(string method, float time) { invokes.Add(new KeyValuePair<string, float>(method, Time.time + time)); }

		void RunInvokes() {
			foreach (KeyValuePair<string, float> i in invokes.ToArray()) {
				if (Time.time < i.Value - 0.0001f) continue;
				invokes.Remove(i);
				Call(i.Key);
			}
		}
	}
}

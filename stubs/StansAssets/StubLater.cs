// Helper of the plug-in stand-ins (Stan's Assets, ad networks): delivers the callbacks a real plug-in would send
// later, on the simulated clock (UnityEngine.Host.Tick), and clears the stand-ins' static state on Host.OnReset.
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class StubLater
{
	static readonly List<KeyValuePair<float, Action>> pending = new List<KeyValuePair<float, Action>>();
	static readonly List<Action> resets = new List<Action>();
	static float now;

	static StubLater()
	{
		Host.OnReset += Reset;
	}

	/// <summary>Runs the action after the given simulated seconds (0: on the next frame).</summary>
	public static void Run(float seconds, Action action)
	{
		pending.Add(new KeyValuePair<float, Action>(now + seconds, action));
		Host.Tick -= Tick;
		Host.Tick += Tick;
	}

	/// <summary>Registers a clearing of static state, run on Host.Reset.</summary>
	public static void OnReset(Action clear)
	{
		resets.Add(clear);
	}

	static void Tick()
	{
		now += Time.unscaledDeltaTime;
		List<KeyValuePair<float, Action>> due = pending.FindAll(p => p.Key <= now);
		pending.RemoveAll(p => p.Key <= now);
		if (pending.Count == 0)
			Host.Tick -= Tick;
		foreach (KeyValuePair<float, Action> p in due)
			p.Value();
	}

	static void Reset()
	{
		pending.Clear();
		Host.Tick -= Tick;
		foreach (Action clear in resets.ToArray())
			clear();
	}
}

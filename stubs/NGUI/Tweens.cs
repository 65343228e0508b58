// Stands in for NGUI's tweens (UITweener, TweenAlpha, TweenPosition, TweenWidth): they run in Update on the
// simulated clock, from `from` to `to` over `duration`, and stop at the end value.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	float mFactor;

	/// <summary>
	/// Plays once in a straight line from from to to. Unlike NGUI's UITweener, which has an
	/// animation curve, a start delay, loop and ping-pong styles and finished callbacks, this stub
	/// has none of these.
	/// </summary>
	void Update()
	{
		float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		mFactor = duration > 0f ? Mathf.Clamp01(mFactor + dt / duration) : 1f;
		OnUpdate(mFactor);
		if (mFactor >= 1f) enabled = false;
	}

	public void ResetToBeginning()
	{
		mFactor = 0f;
		OnUpdate(mFactor);
	}

	public void PlayForward() { enabled = true; }

	protected abstract void OnUpdate(float factor);

	// Adds (or reuses) the tween on go and starts it from the beginning.
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = go.AddMissingComponent<T>();
		tween.duration = duration;
		tween.mFactor = 0f;
		tween.enabled = true;
		return tween;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 0f;

	protected override void OnUpdate(float factor)
	{
		UIRect rect = GetComponent<UIRect>();
		if (rect != null) rect.alpha = Mathf.Lerp(from, to, factor);
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public bool worldSpace;

	protected override void OnUpdate(float factor)
	{
		Vector3 v = from * (1f - factor) + to * factor;
		if (worldSpace) transform.position = v; else transform.localPosition = v;
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace)
	{
		TweenPosition tween = Begin<TweenPosition>(go, duration);
		tween.worldSpace = worldSpace;
		tween.from = worldSpace ? go.transform.position : go.transform.localPosition;
		tween.to = pos;
		if (duration <= 0f) { tween.OnUpdate(1f); tween.enabled = false; }
		return tween;
	}
}

public class TweenWidth : UITweener
{
	public int from = 100;
	public int to = 100;

	protected override void OnUpdate(float factor)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.width = Mathf.RoundToInt(Mathf.Lerp(from, to, factor));
	}

	public static TweenWidth Begin(UIWidget widget, float duration, int width)
	{
		TweenWidth tween = Begin<TweenWidth>(widget.gameObject, duration);
		tween.from = widget.width;
		tween.to = width;
		if (duration <= 0f) { tween.OnUpdate(1f); tween.enabled = false; }
		return tween;
	}
}

// Stands in for NGUI's input side (UICamera, UIEventListener, UIToggle, UISlider, UITooltip).
// The player delivers taps through UICamera.Tap / UICamera.Press, as NGUI would after a raycast hit.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public GameObject current;
	}

	public static MouseOrTouch currentTouch;
	// The top-most collider under the last touch (the touched object when nothing covers it).
	public static GameObject hoveredObject;
	public static float tooltipDelay = 1f;

	static Camera mCamera;
	static GameObject mPressed;
	static float mHeld;
	static bool mTooltip;

	static UICamera() { Host.OnReset += () => { currentTouch = null; hoveredObject = null; mCamera = null; mPressed = null; UITooltip.current = null; }; }

	public static Camera currentCamera { get { return mCamera != null ? mCamera : Camera.main; } set { mCamera = value; } }

	// Only an object active in the hierarchy with its collider (if any) enabled, on top where it sits, and only while
	// an enabled UICamera takes events.
	public static bool CanTouch(GameObject go)
	{
		hoveredObject = null;
		if (go == null || !go.activeInHierarchy) return false;
		Collider c = go.GetComponent<Collider>();
		if (c != null && !c.enabled) return false;
		hoveredObject = TopAt(go);
		return hoveredObject == go && Array.Exists(FindObjectsOfType<UICamera>(), cam => cam.enabled);
	}

	// NGUI's raycast: the touch lands on the top-most collider there, so an enabled box of a higher panel over the
	// object (an open popup's full-screen wall) takes it.
	static GameObject TopAt(GameObject go)
	{
		GameObject top = go;
		foreach (BoxCollider box in FindObjectsOfType<BoxCollider>()) {
			Vector3 d = go.transform.position - box.transform.position - box.center;
			if (box.enabled && Depth(box.gameObject) > Depth(top) && Mathf.Abs(d.x) <= box.size.x / 2 && Mathf.Abs(d.y) <= box.size.y / 2) top = box.gameObject;
		}
		return top;
	}

	static int Depth(GameObject go)
	{
		UIPanel panel = go.GetComponentInParent<UIPanel>();
		return panel == null ? 0 : panel.depth;
	}

	// A tap: press, release, then OnClick to every component of the object.
	public static bool Tap(GameObject go)
	{
		if (!Press(go, true)) return false;
		Press(go, false);
		return true;
	}

	// Press (the player's hold) and release; a release on the pressed object clicks it, as a finger lifted there.
	public static bool Press(GameObject go, bool pressed)
	{
		if (pressed) {
			if (!CanTouch(go)) return false;
			if (mPressed != null && mPressed != go) Press(mPressed, false);
			mPressed = go;
			mHeld = 0f;
			mTooltip = false;
			SetTouch(go);
			Host.Tick -= OnTick;
			Host.Tick += OnTick;
			go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			return true;
		}
		if (go == null || mPressed != go) return false;
		mPressed = null;
		Host.Tick -= OnTick;
		SetTouch(go);
		if (mTooltip) go.SendMessage("OnTooltip", false, SendMessageOptions.DontRequireReceiver);
		mTooltip = false;
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		if (CanTouch(go)) go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		return true;
	}

	// The touch is at the object's position (screen = world here).
	static void SetTouch(GameObject go)
	{
		Vector3 p = go.transform.position;
		currentTouch = new MouseOrTouch { pos = new Vector2(p.x, p.y), current = go };
	}

	// Holding a touch on an object shows its tooltip after tooltipDelay.
	static void OnTick()
	{
		if (mPressed == null) { Host.Tick -= OnTick; return; }
		mHeld += Time.unscaledDeltaTime;
		if (!mTooltip && mHeld >= tooltipDelay) {
			mTooltip = true;
			mPressed.SendMessage("OnTooltip", true, SendMessageOptions.DontRequireReceiver);
		}
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public VoidDelegate onClick;
	public BoolDelegate onPress;

	public static UIEventListener Get(GameObject go) { return go.AddMissingComponent<UIEventListener>(); }

	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
}

public class UIToggle : MonoBehaviour
{
	static readonly List<UIToggle> all = new List<UIToggle>();

	// Toggles sharing a non-zero group: turning one on turns the others off.
	public int group;
	public bool optionCanBeNone;
	bool mValue;

	public bool value { get { return mValue; } set { Set(value); } }

	void Awake() { if (!all.Contains(this)) all.Add(this); }
	void OnDestroy() { all.Remove(this); }

	void Set(bool state)
	{
		if (!all.Contains(this)) all.Add(this);
		if (!state && mValue && group != 0 && !optionCanBeNone) return;
		mValue = state;
		if (!state || group == 0) return;
		all.RemoveAll(t => t == null);
		foreach (UIToggle t in all.ToArray())
			if (t != this && t.group == group) t.mValue = false;
	}

	void OnClick() { if (enabled) value = !value; }
}

public class UISlider : MonoBehaviour
{
	float mValue = 1f;
	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

// The tooltip shown now (null when hidden); the player may print it.
public class UITooltip : MonoBehaviour
{
	public static string current;

	public static void Show(string text) { current = text; }
	public static void Hide() { current = null; }
}

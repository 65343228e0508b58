/*
 * Shows a number through NumberUI, replays its Animation on demand, and notifies the Finish
 * subscriber when the animation raises "FinishAnim".
 */
using System;
using UnityEngine;

public class DoubleCounterItem : MonoBehaviour
{
	public Action<DoubleCounterItem> Finish;

	public NumberUI n_Count;
	public Animation anim;
	public AnimationEventListener animEvent;

	// Use this for initialization
	void Start()
	{
		animEvent.CallString = OnAnimEvent;
	}

	public float value
	{
		set
		{
			n_Count.value = value;
		}
		get
		{
			return n_Count.value;
		}
	}

	public void Play()
	{
		// Stop and Rewind before Play so a replay starts from the first frame.
		anim.Stop();
		anim.Rewind();
		anim.Play();
	}

	void OnAnimEvent(string result)
	{
		if (result == "FinishAnim")
		{
			if (Finish != null)
			{
				Finish(this);
			}
		}
	}
}

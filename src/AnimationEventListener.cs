using UnityEngine;
using System;

/// <summary>
/// Sits next to an Animation. The clips' animation events call OnAnimationEvent with their string, which goes on to
/// whoever set CallString.
/// </summary>
public class AnimationEventListener : MonoBehaviour
{
	public Action<string> CallString;

	public void OnAnimationEvent(string result)
	{
		if (CallString != null)
			CallString(result);
	}
}

/*
 * Stops the music and plays the rebirth sound when it starts; on the animation's FinishAnim event
 * it stops all effects and calls Finish if one is set.
 */
using UnityEngine;

public class Rebirth : MonoBehaviour 
{ 
	public System.Action Finish;

	public Animation ani;
	public AnimationEventListener aniEvent;

	void Start()
	{
		SoundManager.StopMusic();
		Defines.PlaySFX("Rebirth");
		aniEvent.CallString = OnAniEvent;
	}

	void OnAniEvent(string result)
	{
		if(result == "FinishAnim")
		{
			EffectManager.Instance.StopAll();

			if(Finish != null)
				Finish();
		}
		else if(result == "ScaleUp")
		{
		}

	}
}

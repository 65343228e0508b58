/*
 * Lotto item. Its "FinishAnim" event starts a 10-unit removal countdown and a highlight effect
 * with a liveTime of 5. A "Hit" event plays a hit effect. A click stops the highlight and
 * broadcasts CATCH, and running out of time stops it and broadcasts REMOVE.
 */
using UnityEngine;

public class ItemEventLotto : ItemEvent
{
	bool isRemoveTimer = false;
	float remainTime = 10f;		//사라지기까지 시간

	EffectObject effect;

	public override void Init()
	{
		UIEventListener.Get(btn_item).onClick = ClickItem;

		animEvent.CallString = OnAnimEvent;
	}

	public override void Play()
	{
		base.Play();
		// Play restarts the timer from 10 but holds it until the animation ends.
		remainTime = 10;
		isRemoveTimer = false;
	}

	void OnAnimEvent(string result)
	{
		if (result == "FinishAnim")
		{
			isRemoveTimer = true;

			effect = EffectManager.Instance.Play(EffectManager.NAME.M_2D_Sing_01, btn_item.transform.position, btn_item, RenderQueueModifier.renderType.front);
			if (effect != null)
			{
				effect.liveTime = 5f;
			}
		}
		else if (result == "Hit")
		{
			// This effect is not kept in effect, so neither a click nor a timeout stops it.
			EffectManager.Instance.Play(EffectManager.NAME.M_2D_Hit_03, btn_item.transform.position, btn_item, RenderQueueModifier.renderType.front);
		}
	}

	void ClickItem(GameObject go)
	{
		EffectManager.Instance.Stop(effect);
		EventManager.Broadcast(EVENT.CATCH, this.gameObject);
	}

	void Update()
	{
		if (isRemoveTimer == true)
		{
			remainTime -= Defines.timeScale;
			if (remainTime <= 0)
			{
				isRemoveTimer = false;
				EffectManager.Instance.Stop(effect);
				EventManager.Broadcast(EVENT.REMOVE, this.gameObject);
			}
		}
	}
}

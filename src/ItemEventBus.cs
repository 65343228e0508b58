/*
 * Runs the bus event. Play drives the bus in. Its "BusIn" animation event darkens the field, shows
 * the text and enables the click target, and a click broadcasts START for BUS. Update counts
 * coinTime down from 3 by Defines.timeScale. When it runs out, GoOut restores the normal effect,
 * broadcasts END, disables the button and plays the exit clip, whose "FinishAnim" event requests
 * removal.
 */
using UnityEngine;

public class ItemEventBus : ItemEvent
{
	//이동 버스 아이템
	public GameObject go_text;

	bool isCoinTime = false;
	float coinTime = 3f;

	public override void Init()
	{
		UIEventListener.Get(btn_item).onClick = ClickItem;

		animEvent.CallString = OnAnimEvent;
	}

	void SetChanceButtonEnable(bool enable)
	{
		btn_item.GetComponent<BoxCollider2D>().enabled = enable;
	}

	void ClickItem(GameObject go)
	{
		OnText(false);
		//코인입력은 한번만 받으면 됨
		coinTime = 3f;
		UserData.Instance.statistics.TotalLuckyBus++;
		EventManager.Broadcast(EVENT.START, KIND.BUS);
		btn_item.GetComponent<BoxCollider2D>().enabled = false;
	}

	//버스 들어와서 사라질때까지
	public override void Play()
	{
		BusIn();
		// The countdown starts together with the entry clip, so the entrance time uses up part of
		// the 3.
		coinTime = 3f;
		isCoinTime = true;
		OnText(false);
	}

	void OnAnimEvent(string result)
	{
		if (result == "FinishAnim")
		{
			EventManager.Broadcast(EVENT.REMOVE, this.gameObject);
		}
		else if (result == "BusIn")
		{
			EventManager.Broadcast(FieldController.EVENT.CHANGE_EFFECT, FieldController.EFFECT.DARK);
			OnText(true);
			SetChanceButtonEnable(true);
		}
	}

	void Update()
	{
		//코인나올 시간 체크, 시간이 다지나면 집에 가라
		if (isCoinTime == false)
		{
			return;
		}

		coinTime -= Defines.timeScale;
		if (coinTime <= 0)
		{
			isCoinTime = false;
			GoOut();
		}
	}

	void BusIn()
	{
		anim.Rewind();
		anim.clip = anim.GetClip("EventItemBusIn");
		anim.Play("EventItemBusIn");
	}

	void GoOut()
	{
		EventManager.Broadcast(FieldController.EVENT.CHANGE_EFFECT, FieldController.EFFECT.NORMAL);

		EventManager.Broadcast(EVENT.END, KIND.BUS);

		SetChanceButtonEnable(false);

		anim.clip = anim.GetClip("EventItemBusOut");
		anim.Play("EventItemBusOut");
		OnText(false);
	}

	void OnText(bool enable)
	{
		go_text.SetActive(enable);
		if (enable == true)
		{
			Animation anim = go_text.GetComponent<Animation>();
			anim.Stop();
			anim.Play();
		}
	}
}

/*
 * A pay-to-play number-guessing popup. Each time it is enabled, SetLucky draws a lucky number from
 * 1 to 5, deals the values 1 to 5 in random order behind the pick buttons, and rolls a price and a
 * payout multiplier. ClickTry charges the price and unlocks the buttons, and each ClickLucky
 * reveals one button and spends one of three tries. A match pays the reward through OnSuccess.
 * Running out of tries either offers a video-funded extra try on the RETRY panel or ends in
 * OnFail. While the popup is active, EventController.status is held at EVENT.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopupLotto : APopup 
{ 
	public GameObject btn_close;
	public GameObject btn_closeSuccess;
	public GameObject btn_closeFail;
	public GameObject btn_try;
	public GameObject btn_retry;

	public UILabel lb_price;
	public UILabel lb_luckyNum;
	public UILabel lb_rewardValue;
	public UILabel lb_tryValue;
	public UILabel lb_add;
	public UILabel lb_remainCount;

	public List<UILabel> numberList;
	public List<GameObject> buttonList;


	public GameObject goTry;
	public GameObject goReTry;
	public GameObject goPlay;
	public GameObject goSuccess;
	public GameObject goFail;

	/// <summary>
	/// Names the five bottom panels; SetButtonState shows only the one that matches the current
	/// state.
	/// </summary>
	enum BUTTON_STATE
	{
		TRY = 0,
		RETRY,
		PLAY,
		FAIL,
		SUCCESS
		 
	}

	/// <summary>
	/// These values are dealt behind the buttons and must stay 1 to 5 to match the range
	/// luckyNumber is drawn from.
	/// </summary>
	private int[] numbers = {1, 2, 3, 4, 5};
	private int tryCount = 3;
	int luckyNumber;
	int price;
	int reward;
	int addReward = 2;
	/// <summary>
	/// Holds the hidden value of each button in button order; SetLucky fills it and ClickLucky
	/// reads it.
	/// </summary>
	List<int> seedList = new List<int>();

	void Awake()
	{
		Init();
	}

	void Start()
	{
		EventManager.AddListener(GlobalOption.Event.Localize, OnLocalize);
	}

	void OnEnable()
	{
		EventController.status = EventController.STATUS.EVENT;
		SetLucky();
	}

	void OnDisable()
	{
		EventController.status = EventController.STATUS.NORMAL;
	}

	void SetLucky()
	{
		// Cleared first because SetLucky runs on every enable and seedList must hold one value per
		// label.
		seedList.Clear();

		// Integer Random.Range excludes its upper bound, so this yields 1 to 5.
		luckyNumber = Random.Range(1, 6);
		lb_luckyNum.text = luckyNumber.ToString();


		List<int> temp = new List<int>();
		temp.AddRange(numbers);

		int idx = 0;
		// Draws without replacement: each picked value is removed from temp, so no two labels
		// share a number. ClickLucky reads seedList with buttonList indices, so buttonList and
		// numberList must list their entries in the same order.
		for (int i = 0; i < numberList.Count; ++i)
		{
			idx = Random.Range(0, temp.Count);
			numberList[i].text = temp[idx].ToString();
			seedList.Add(temp[idx]);
			temp.RemoveAt(idx);
		}

		// The multiplier steps by ten from 100 to 490; with coinPower 3 and a roll of 25 the price
		// is 3 × 250 = 750.
		price = (int)UserData.Instance.coinPower * (Random.Range(10, 50) * 10);

		// Caps the price so it never exceeds the coin held when the popup opens.
		if(UserData.Instance.coin < price)
			price = (int)(long)UserData.Instance.coin;

		lb_price.text = string.Format("{0:#,##0}", price);
		lb_tryValue.text = lb_price.text;

		// The multiplier is 2 to 9; with a price of 750 and a roll of 4 the reward is 3000.
		addReward = Random.Range(2,10);
		lb_add.text = string.Format("X{0}", addReward);
		reward = price * addReward;
		lb_rewardValue.text = string.Format("{0:#,##0}", reward);

		// SetTryCount formats the label now, and SetLocalize formats it again one frame later.
		SetTryCount(3);
		SetLocalize();

		for (int i = 0; i < buttonList.Count; ++i)
		{
			buttonList[i].SetActive(true);
		}

		// The buttons stay locked until ClickTry takes payment.
		SetEnableButton(false);
		SetButtonState(BUTTON_STATE.TRY);

		OnAnimationNumber(false);
	}

	/// <summary>
	/// Toggles all five panels together, so switching state never leaves two of them showing.
	/// </summary>
	void SetButtonState(BUTTON_STATE state)
	{
		goTry.SetActive(state == BUTTON_STATE.TRY);
		goReTry.SetActive(state == BUTTON_STATE.RETRY);
		goPlay.SetActive(state == BUTTON_STATE.PLAY);
		goFail.SetActive(state == BUTTON_STATE.FAIL);
		goSuccess.SetActive(state == BUTTON_STATE.SUCCESS);
	}

	/// <summary>
	/// Runs from Awake, so the handlers are wired once even though SetLucky reruns on each enable.
	/// </summary>
	void Init()
	{
		UIEventListener.Get(btn_close).onClick = ClickClose;
		UIEventListener.Get(btn_closeSuccess).onClick = ClickClose;
		UIEventListener.Get(btn_closeFail).onClick = ClickClose;
		UIEventListener.Get(btn_try).onClick = ClickTry;
		UIEventListener.Get(btn_retry).onClick = ClickRetry;

		for (int i = 0; i < buttonList.Count; ++i)
		{
			UIEventListener.Get(buttonList[i]).onClick = ClickLucky;
		}
	}

	void ClickTry(GameObject go)
	{
		Defines.PlaySFX("Click");

		// Coin is checked again here because the balance can change between opening the popup and
		// clicking.
		if(UserData.Instance.coin < price)
		{
			Defines.Popup(NoticePopup.TYPE.Confirm, Defines.CSVFormat(Defines.CSV.Game_WantCoin));
			return;
		}

		Defines.PlaySFX("BuyCash");
		// Payment is made by broadcasting a negative coin amount.
		EventManager.Broadcast<int>(GameCoin.EVENT.ADD, -price);

		SetButtonState(BUTTON_STATE.PLAY);
		SetEnableButton(true);
	}

	void ClickRetry(GameObject go)
	{
		Defines.PlaySFX("Click");
		// The video result arrives later through ResultPlayVideo.
		KiwiCommon.Instance.PlayVideo(ResultPlayVideo);
	}

	void ResultPlayVideo(bool isPlay)
	{
		// An unplayed video ends the round; a played one grants exactly one more try and unlocks
		// the remaining buttons.
		if(!isPlay)
		{
			OnFail();
		}
		else
		{
			SetTryCount(1);
			SetButtonState(BUTTON_STATE.PLAY);
			SetEnableButton(true);
		}
	}

	void ClickClose(GameObject go)
	{
		Defines.PlaySFX("Click");
		// Status is reset here as well as in OnDisable.
		EventController.status = EventController.STATUS.NORMAL;
		ClosePopup();
	}

	void SetEnableButton(bool enable)
	{
		// The colliders gate clicks, so turning them off is what locks the buttons.
		for(int i = 0; i < buttonList.Count; ++i)
			buttonList[i].GetComponent<BoxCollider2D>().enabled = enable;
		SetEnableButtonAnimation(enable);
	}


	void SetEnableButtonAnimation(bool enable)
	{
		for(int i = 0; i < buttonList.Count; ++i)
		{
			if(enable)
				buttonList[i].GetComponent<Animation>().Play();
			else
			{
				// Stop rewinds the clip and Sample applies that first frame at once, so the button
				// rests in its start pose instead of mid-animation.
				buttonList[i].GetComponent<Animation>().Stop();
				buttonList[i].GetComponent<Animation>().Sample();
			}
				

		}
	}

	/// <summary>
	/// When enable is true only the label at index animates; when it is false every number label
	/// and the lucky label are reset.
	/// </summary>
	void OnAnimationNumber(bool enable, int index = 0)
	{
		if(enable)
		{
			lb_luckyNum.GetComponent<Animation>().Play();
			numberList[index].GetComponent<Animation>().Play();
		}
		else
		{
			lb_luckyNum.GetComponent<Animation>().Stop();
			lb_luckyNum.GetComponent<Animation>().Sample();

			for(int i = 0; i < numberList.Count; ++i)
			{
				numberList[i].GetComponent<Animation>().Stop();
				numberList[i].GetComponent<Animation>().Sample();
			}
		}
	}

	void ClickLucky(GameObject go)
	{
		Defines.PlaySFX("LottoOpen");
		// Gets the position of the clicked button, which is also its index into seedList.
		int index = buttonList.FindIndex(GameObject => GameObject == go);
		// The button is hidden before the checks below, which keeps it out of the search for
		// remaining buttons.
		go.SetActive(false);

		// Each reveal spends one try, whether it hits or misses.
		SetTryCount(tryCount - 1);

		if(luckyNumber == seedList[index])
		{
			OnAnimationNumber(true, index);
			EffectManager.Instance.Play(EffectManager.NAME.CFXM4_Wave_Explosion, go.transform.position, lb_luckyNum.gameObject);	
			OnSuccess();
		}
		else
		{

			// A miss with tries left does nothing more, and the player picks again.
			if(tryCount <= 0)
			{
				SetEnableButton(false);
				// If no button is still active, every value has been revealed without a match, so
				// there is nothing left to retry.
				if(buttonList.Find(GameObject => GameObject.activeInHierarchy) == null)
					OnFail();
				else
				{
					// With three tries and five buttons, three misses leave two buttons
					// unrevealed, and a retry is offered only if a video can be shown.
					if(KiwiCommon.Instance.IsAvailVideo())
						SetButtonState(BUTTON_STATE.RETRY);
					else
						OnFail();
					
				}
			}
		}
	}

	void SetTryCount(int count)
	{
		tryCount = count;
		// Resets the label to its localized template before OnLocalize fills in the count.
		Defines.LocalizeLabel(lb_remainCount, "Game_Lotto_Text5");
		OnLocalize();
	}

	void SetLocalize()
	{
		StartCoroutine(IE_OnLocalize());
	}

	/// <summary>
	/// Defers formatting by one frame.
	/// </summary>
	IEnumerator IE_OnLocalize()
	{
		yield return null;
		OnLocalize();
	}

	void OnLocalize()
	{
		// Formats only while the template's {0} placeholder is still present, so a label that is
		// already filled in is not formatted twice.
		if(lb_remainCount.text.IndexOf("{0}") != -1)
			lb_remainCount.text = string.Format(lb_remainCount.text, tryCount);
	}

	/// <summary>
	/// The payout is the full reward, and the price was already taken in ClickTry; with a price of
	/// 750 and a reward of 3000 the player nets 2250.
	/// </summary>
	void OnSuccess()
	{
		EventManager.Broadcast<KiwiCommon.ACHIEVEMENT_KIND>(KiwiAOS_GooglePlay.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.EVENT_LOTTO_1);
		EventManager.Broadcast<KiwiCommon.ACHIEVEMENT_KIND>(KiwiIOS_GameCenter.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.EVENT_LOTTO_1);
		Defines.PlaySFX("LottoSuccess");
		Defines.PlaySFX("LottoPangpare");

		StartCoinEffect();
		SetEnableButton(false);
		SetButtonState(BUTTON_STATE.SUCCESS);
		EventManager.Broadcast<int>(GameCoin.EVENT.ADD, reward);
	}

	void OnFail()
	{
		SetEnableButton(false);
		SetButtonState(BUTTON_STATE.FAIL);

	}

	void StartCoinEffect()
	{
		StartCoroutine(IE_CoinEffect());
	}

	/// <summary>
	/// Starts ten bursts 0.3 seconds apart, each in its own coroutine, so the bursts overlap.
	/// </summary>
	IEnumerator IE_CoinEffect()
	{
		yield return null;
		int count = 10;
		while (count > 0)
		{
			count--;
			StartCoroutine(IE_MakeCoinEffect());
			yield return new WaitForSeconds (0.3f);
		}

	}

	IEnumerator IE_MakeCoinEffect()
	{
		Vector3 pos = GamePosController.Instance.posCenter.position;

		// Starts from a random offset around the center, with x in -150..149 and y in -200..49.
		pos = Defines.GetOffset(pos, Random.Range(-150, 150), Random.Range(-200, 50));
		EffectManager.Instance.Play(EffectManager.NAME.M_2D_Firework_01, pos, lb_luckyNum.gameObject);

		for(int i = 0; i < 10; ++i)
		{
			// Each coin is offset from the previous coin's position, not from the firework, so the
			// ten coins wander in a random walk at one coin per frame.
			pos = Defines.GetOffset(pos, Random.Range(-50, 50), Random.Range(-50, 50));
			EventManager.Broadcast<Vector3, int, GameCoin.KIND>(GameCoin.EVENT.POPUP_COIN, pos ,0, GameCoin.KIND.DROP);
			yield return null;
		}

	}
}

/*
 * Keeps the gem and contract counters in the top bar in step with UserData and runs the gem fly-in
 * animation. Event listeners registered in Start drive it: reward events spawn pooled flying gems,
 * each gem credits its value through GetRuby when it lands, and AddRuby or AddContract change both
 * the counter and UserData. Only the first gem of a burst carries the amount, and the rest are for
 * show. Button clicks save UserData first, then open popups or the platform achievement and
 * leaderboard screens, and the options and album buttons may also show an ad.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class TopUI : MonoBehaviour
{
	public enum EVENT
	{
		REWARD_RUBY,
		ADD_RUBY,
		ADD_CONTRACT,
		UPDATE_RUBY,
		UPDATE_CONTRACT,
	}

	public System.Action<GameManager.POPUP_LIST> OpenPopup;

	public GameObject goRuby;
	public NumberUI n_ruby;

	public GameObject goContract;
	public NumberUI n_contract;

	public PoolManager poolRuby;

	public GameObject pos_StartRuby;

	public GameObject btn_option;
	public GameObject btn_achievement;
	public GameObject btn_mission;
	public GameObject btn_ranking;
	public GameObject btn_album;

	public GameObject icon_achievementNotice;
	public GameObject icon_albumtNotice;

	/// <summary>
	/// Refresh runs last, so the counters load from UserData only after every listener is in place.
	/// </summary>
	void Start()
	{
		UpdateAchievementNotice();

		UIEventListener.Get(btn_option).onClick = ClickButton;
		UIEventListener.Get(btn_achievement).onClick = ClickButton;
		UIEventListener.Get(btn_mission).onClick = ClickButton;
		UIEventListener.Get(btn_ranking).onClick = ClickButton;
		UIEventListener.Get(btn_album).onClick = ClickButton;

		EventManager.AddListener<int>(GameRuby.EVENT.ADD, AddRuby);
		EventManager.AddListener<Vector3, int, GameRuby.KIND>(GameRuby.EVENT.MAKE, MakeRuby);


		EventManager.AddListener<int>(EVENT.REWARD_RUBY, RewardRuby);

		EventManager.AddListener<int>(EVENT.ADD_RUBY, AddRubyAnimation);
		EventManager.AddListener<int>(EVENT.ADD_CONTRACT, AddContract);
		EventManager.AddListener(ListAchievement.EVENT.REWARD_COMPLETE, UpdateAchievementNotice);
		EventManager.AddListener(PopupAlbumNews.EVENT.ALBUM_IN, OnAlbumNotice);

		Refresh();
	}

	void CheckUI()
	{
		n_contract._label.color = Color.red;
		n_ruby._label.color = Color.red;
	}

	/// <summary>
	/// Switches off the wall and fires the charge effect and counter popup. It then spawns one gem
	/// worth the whole reward plus as many empty ones. For example, a reward of 5 gives a gem worth
	/// 5, then five zero-value gems, one every 0.1 s.
	/// </summary>
	void RewardRuby(int rewardCount)
	{
		EventManager.Broadcast(GameManager.EVENT.WALL, false);
		EffectManager.Instance.Play(EffectManager.NAME.M_2D_Charge_01, pos_StartRuby.transform.position, goRuby);

		EventManager.Broadcast<Vector3, int>(CoinCounter.EVENT.SHOW, pos_StartRuby.transform.position, rewardCount);

		StartCoroutine(IE_RewardRuby(rewardCount, rewardCount));
	}

	/// <summary>
	/// A zero or negative amount does nothing at all. Otherwise the burst always adds 10 empty
	/// gems, whatever the amount.
	/// </summary>
	void AddRubyAnimation(int rewardCount)
	{
		if (rewardCount <= 0)
		{
			return;
		}

		EffectManager.Instance.Play(EffectManager.NAME.M_2D_Charge_01, pos_StartRuby.transform.position, goRuby);

		EventManager.Broadcast<Vector3, int>(CoinCounter.EVENT.SHOW, pos_StartRuby.transform.position, rewardCount);

		StartCoroutine(IE_RewardRuby(10, rewardCount));
	}

	/// <summary>
	/// The first gem carries the whole reward value, and each gem after it is worth 0. The amount
	/// is credited only once, when that first gem lands, however long the loop runs.
	/// </summary>
	IEnumerator IE_RewardRuby(int count, int reward)
	{
		int i = 0;
		MakeRuby(pos_StartRuby.transform.position, reward, GameRuby.KIND.TOP_RUBY);
		while (i < count)
		{
			yield return new WaitForSeconds(0.1f);
			MakeRuby(pos_StartRuby.transform.position, 0, GameRuby.KIND.TOP_RUBY);
			i++;
		}
	}

	/// <summary>
	/// The counter and UserData change by the same amount. Only non-negative amounts count toward
	/// the total statistic and play the sound, but the update event fires for any sign.
	/// </summary>
	void AddContract(int contract)
	{
		n_contract.value += contract;
		UserData.Instance.contract += contract;

		if (contract >= 0)
		{
			UserData.Instance.statistics.TotalContract += contract;
			Defines.PlaySFX("NewsPaper");
		}

		EventManager.Broadcast(EVENT.UPDATE_CONTRACT);
	}

	/// <summary>
	/// Same rules as AddContract. Spending passes a negative amount, which lowers the balance but
	/// leaves TotalGetRuby untouched.
	/// </summary>
	void AddRuby(int ruby)
	{
		n_ruby.value += ruby;
		UserData.Instance.ruby += ruby;

		if (ruby >= 0)
		{
			UserData.Instance.statistics.TotalGetRuby += ruby;
			Defines.PlaySFX("Ruby");
		}

		EventManager.Broadcast(EVENT.UPDATE_RUBY);
	}


	/// <summary>
	/// The start point takes this object's z, so the gem sits on the UI plane. Pooled objects may
	/// already have a GameRuby, which is reused and given a new value and callback. When the flight
	/// ends, GetRuby credits the value and returns the object to the pool.
	/// </summary>
	public void MakeRuby(Vector3 startPos, int rubyCount, GameRuby.KIND kind)
	{
		startPos.z = transform.position.z;

		GameObject go = poolRuby.GetObject(true);
		go.transform.position = startPos;

		GameRuby gameRuby = go.AddMissingComponent<GameRuby>();
		gameRuby.value = rubyCount;
		gameRuby.Play(goRuby.transform.position, kind);
		gameRuby.ActionFinish = GetRuby;
	}

	/// <summary>
	/// UserData is saved before any popup or platform screen opens, whichever button was pressed.
	/// </summary>
	void ClickButton(GameObject go)
	{
		UserData.Instance.Save();
		if (go == btn_option)
		{
			StartCoroutine(IE_StartInterstisialsBanner());
			EventManager.Broadcast(GameManager.EVENT.POPUP_OPEN, GameManager.POPUP_LIST.OPTION);
		}
		else if (go == btn_achievement)
		{
			EventManager.Broadcast(KiwiAOS_GooglePlay.EVENT.ShowAchievementsUI);
			EventManager.Broadcast(KiwiIOS_GameCenter.EVENT.ShowAchievementsUI);
		}
		else if (go == btn_mission)
		{
			ShowMission();
		}
		else if (go == btn_ranking)
		{
			EventManager.Broadcast(KiwiAOS_GooglePlay.EVENT.ShowLeaderBoardsUI);
			EventManager.Broadcast(KiwiIOS_GameCenter.EVENT.ShowLeaderBoardsUI);
		}
		else if (go == btn_album)
		{
			StartCoroutine(IE_StartInterstisialsBanner());
			icon_albumtNotice.SetActive(false);
			EventManager.Broadcast(GameManager.EVENT.POPUP_OPEN, GameManager.POPUP_LIST.ALBUM);
		}
	}

	IEnumerator IE_StartInterstisialsBanner()
	{
		yield return new WaitForSeconds(0.5f);
		StartInterstisialsBanner();
	}

	/// <summary>
	/// Runs half a second after the click. An ad is possible only when the special flag and both
	/// no-ad flags are off, and even then only half the time, since Random.Range(0, 2) returns 0 or
	/// 1.
	/// </summary>
	void StartInterstisialsBanner()
	{
		if (Defines.isSpecial == false
			&& UserData.Instance.isNoAds == false
			&& UserData.Instance.isNoAds1 == false)
		{
			if (Random.Range(0, 2) == 0)
			{
				EventManager.Broadcast(KiwiCommon.EVENT.ShowInterstisialsBanner);
			}
		}
	}

	void ShowAchievementsUI()
	{
		EventManager.RemoveListener(KiwiAOS_GooglePlay.EVENT.LoadAchievementsComplete, ShowAchievementsUI);
		EventManager.RemoveListener(KiwiIOS_GameCenter.EVENT.LoadAchievementsComplete, ShowAchievementsUI);

		EventManager.Broadcast(KiwiIOS_GameCenter.EVENT.ShowAchievementsUI);
		EventManager.Broadcast(KiwiAOS_GooglePlay.EVENT.ShowAchievementsUI);
	}

	void ShowMission()
	{
		UpdateAchievementNotice();

		EventManager.Broadcast(GameManager.EVENT.POPUP_OPEN, GameManager.POPUP_LIST.ACHIEVEMENT);
	}

	/// <summary>
	/// The notice icon is shown while at least one achievement is complete but its reward has not
	/// been claimed.
	/// </summary>
	void UpdateAchievementNotice()
	{
		Achievement completeAchievement = UserData.Instance.achievement.Find((Achievement)=> {
			return Achievement.isComplete && !Achievement.isReward;
		});

		icon_achievementNotice.SetActive(completeAchievement == null ? false : true);
	}

	void OnAlbumNotice()
	{
		btn_album.transform.DOPunchScale(new Vector3(1.05f, 1.05f, 1.0f), 0.2f, 1);

		icon_albumtNotice.SetActive(true);
	}
	Tweener tw = null;
	/// <summary>
	/// If the last punch is still playing, rewinding it first returns the icon to its base scale.
	/// Without that, gems landing close together would stack punches and leave the icon oversized.
	/// </summary>
	void GetRuby(GameRuby gameRuby)
	{
		AddRuby(gameRuby.value);
		poolRuby.DeActive(gameRuby.gameObject);

		if (tw != null && tw.IsPlaying())
		{
			tw.Rewind(false);
		}
		tw = goRuby.transform.DOPunchScale(new Vector3(1.05f, 1.05f, 1.0f), 0.2f, 1);
	}


	public void Refresh()
	{
		n_ruby.value = UserData.Instance.ruby;
		n_contract.value = UserData.Instance.contract;
	}
}

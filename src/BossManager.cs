/*
 * Runs a timed boss fight on one map. SetBattle loads the map background, boss sprite, HP, entry
 * price and talk text, then resets the flags and shows the talk panel. ClickStart charges the
 * price, plays battle music and turns on isBattle. While isBattle is true, each press lowers HP in
 * OnAttack and Update counts the timer down. Reaching zero HP, running out of time or confirming
 * give-up leads to OnResult, which shows the success or fail animation. That animation's event
 * then calls OnSuccess or OnFail, which report the outcome through EndBattle.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class BossManager : MonoBehaviour
{
	/// <summary>
	/// Receives true after a win and false after a loss or give-up, once the result animation has
	/// called back.
	/// </summary>
	public Action<bool> EndBattle;
	#region Variable
	private Tweener tw;
	
	public UITexture bg;
	public GameObject boss;
	public UISprite spr_boss;
	public GameObject btn_close;
	public GameObject btn_giveup;
	public GameObject btn_start;
	public GameObject btn_attack;
	public UISlider sliderHP;
	public UISlider sliderTimer;
	public UILabel lb_hp;
	public UILabel lb_timer;
	public UILabel lb_bossName;
	public UILabel lb_bossTalk;
	public UILabel lb_price;
	
	public GameObject goTalk;
	public GameObject goSuccess;
	public GameObject goFail;
	
	public AnimationEventListener successEvent;
	public AnimationEventListener failEvent;
	
	private float bossHP;
	private float maxHP;
	private float remainTime;
	private float timeLimit;
	
	private bool isBattle;
	private bool isSuccess;
	/// <summary>
	/// Tracks whether the give-up confirmation popup is open, so OnResult can close it when the
	/// battle ends on its own.
	/// </summary>
	private bool isGiveUpPopup;
	
	private FieldBase baseData;
	#endregion

	#region private
	int GetBossToHP(int bossID, int rebirth)
	{
		// Rebirth stops adding HP after 50. For example, boss 13 at rebirth 60 gets 30000 + 1000 ×
		// 50 = 80000, and an unknown boss gets 100000.
		if (rebirth > 50) { rebirth = 50; }
		
		switch(bossID)
		{
			case 11:	return 10000 + 1000 * rebirth;
			case 12:	return 20000 + 1000 * rebirth;
			case 13:	return 30000 + 1000 * rebirth;
			case 14:	return 40000 + 1000 * rebirth;
			case 15:	return 50000 + 1000 * rebirth;
			default:	return 100000;
		}				
	}
	/// <summary>
	/// Unknown map IDs fall back to boss 11.
	/// </summary>
	int GetMapToBoss(int mapID)
	{
		switch(mapID)
		{
			case 2:	return 11;
			case 3:	return 12;
			case 4:	return 13;
			case 5:	return 14;
			case 6:	return 15;
			default:	return 11;
		}				
	}
	
	string GetBossToSprite(int bossID)
	{
		switch(bossID)
		{
		case 11:	return "character_boss_001";
		case 12:	return "character_boss_002";
		case 13:	return "character_boss_003";
		case 14:	return "character_boss_004";
		case 15:	return "character_boss_005";
		default:	return "character_boss_001";
		}				
	}

	/// <summary>
	/// Resets any dimming that OnResult left on the background; an unmatched map ID leaves the
	/// current texture in place.
	/// </summary>
	void ChangeMap(int mapID)
	{
		bg.color = Color.white;
		Texture2D tex;
		string name = string.Empty;
		switch((FieldController.KIND)mapID)
		{
		case FieldController.KIND.MAP1: name = "bg_001"; break;
		case FieldController.KIND.MAP2: name = "bg_002"; break;
		case FieldController.KIND.MAP3: name = "bg_003"; break;
		case FieldController.KIND.MAP4: name = "bg_004"; break;
		case FieldController.KIND.MAP5: name = "bg_005"; break;
		case FieldController.KIND.MAP6: name = "bg_006"; break;
		}		
		tex = Load(name);		
		if (tex == null) { return; }
		bg.mainTexture = tex;		
	}

	Texture2D Load(string name)
	{
		return Resources.Load<Texture2D>("Field/" + name);
	}

	#endregion

	#region public
	public void SetBattle(int mapID)
	{
		ChangeMap(mapID);
		
		int tempBossID = GetMapToBoss(mapID);
		int tempBossHP = GetBossToHP(tempBossID, UserData.Instance.rebirth);
		
		spr_boss.spriteName = GetBossToSprite(tempBossID);
		spr_boss.MakePixelPerfect();
		
		// Assumes a FieldBase with this map ID exists, since priceValue is read without a check.
		baseData = UserData.Instance.fieldBaseList.Find(FieldBase => FieldBase.ID == mapID);
		lb_price.text = string.Format("{0:#,##0}", baseData.priceValue);
		Defines.LocalizeLabel(lb_bossName, "Game_Boss_Title"+tempBossID);
		Defines.LocalizeLabel(lb_bossTalk, "Game_Boss_Talk"+tempBossID);
		OnReSizeTalkBox();
		
		isBattle = false;
		isSuccess = false;
		isGiveUpPopup = false;
		
		goTalk.SetActive(true);
		goSuccess.SetActive(false);
		goFail.SetActive(false);
		
		maxHP = bossHP = tempBossHP;
		// Every fight gets the same 30-unit time limit, and remainTime starts full.
		remainTime = timeLimit = 30;
		SetHP(maxHP);
		SetTimer(timeLimit);
		
		SetButtonEnable(true);
	}
	void OnReSizeTalkBox()
	{
		// Measures the text's natural single-line width, then switches to height resizing with the
		// width capped at 200, so long talk text wraps and short text keeps its own width.
		lb_bossTalk.overflowMethod = UILabel.Overflow.ResizeFreely;
		int width = lb_bossTalk.width;
		lb_bossTalk.overflowMethod = UILabel.Overflow.ResizeHeight;
		if (width > 200) { lb_bossTalk.width = 200; } else { lb_bossTalk.width = width; }
   	}
	void SetHP(float hp)
	{
		if (hp <= 0) { hp = 0; }
		if (hp > maxHP) { hp = maxHP; }
		
		bossHP = hp;
		// Shows the HP fraction on the slider; for example 7500 of 10000 gives 0.75.
		sliderHP.value = bossHP / maxHP;
		lb_hp.text = string.Format("${0}",bossHP);
	}
	void SetTimer(float time)
	{
		if (time <= 0) { time = 0; }
		if (time > timeLimit) { time = timeLimit; }
		
		remainTime = time;
		sliderTimer.value = remainTime / timeLimit;
		var tempTS = Defines.GetRemainTime(remainTime);
		// The label shows the seconds component plus one.
		lb_timer.text = string.Format(Defines.TimeFormat[1], tempTS.Minutes, tempTS.Seconds + 1);
	}
	#endregion
	
	#region MonoBehaviour Function
	void Start()
	{
		// Attack listens to onPress, so it is called on both press and release; ClickAttack acts
		// only on the press.
		UIEventListener.Get(btn_attack).onPress 	= ClickAttack;
		UIEventListener.Get(btn_start).onClick 	= ClickStart;
		UIEventListener.Get(btn_giveup).onClick 	= ClickGiveUp;
		UIEventListener.Get(btn_close).onClick 	= ClickGiveUp;
	}
	//------------------------------------
	void ClickForceWin(GameObject go)
	{
		isBattle = false;
		OnResult(true);
	}
	void ClickGiveUp(GameObject go)
	{
		// Before the fight has started, giving up skips the popup and ends through OnFail with no
		// result animation and no charge.
		if (!isBattle) { OnFail(string.Empty); return; }
		
		isGiveUpPopup = true;
		NoticeInfo tempInfo = Defines.Popup(NoticePopup.TYPE.YesOrNo, Defines.CSVFormat(Defines.CSV.Game_Boss_Popup_GiveUp));
		tempInfo.YesFunction = OnGiveUp;
		tempInfo.NoFunction = OnGiveUpCancel;
	}
	void OnGiveUpCancel()
	{
		isGiveUpPopup = false;
	}
	void OnGiveUp()
	{	
		// The battle may have ended while the popup was open, so a late Yes does nothing.
		if (!isBattle) { return; }
		OnResult(false);
	}
	void ClickStart(GameObject go)
	{
		isBattle = true;
		goTalk.SetActive(false);
		Defines.PlaySFX("BuyCash");
		// Deducts the entry price by broadcasting a negative coin amount.
		EventManager.Broadcast(GameCoin.EVENT.ADD, -baseData.priceValue);
		EventManager.Broadcast(GameManager.EVENT.MUSIC_PLAY, GameManager.SOUND_KIND.BATTLE);
		SetButtonEnable(false);
	}
	void ClickAttack(GameObject go, bool isPress)
	{
		if (!isPress) { return; }
		if (!isBattle) { return; }
		
		OnAttack();
		
		// Rewinds a running shake so the boss goes back to the tween's start position before the
		// next shake begins.
		if (tw != null && tw.IsPlaying()) { tw.Rewind(false);	}					
		tw = boss.transform.DOShakePosition(0.1f, 10, 10, 90, false);
		
		RandomPos pos = new RandomPos(boss.transform.position, new Vector2(-50,50), new Vector2(0,100));
		EventManager.Broadcast(GameCoin.EVENT.POPUP_COIN, pos.GetPos(), 0, GameCoin.KIND.DROP);
		EventManager.Broadcast(GameCoin.EVENT.POPUP_COIN, pos.GetPos(), 0, GameCoin.KIND.DROP);
	}
	void SetButtonEnable(bool enable)
	{
		btn_giveup.SetActive(enable);
		btn_start.SetActive(enable);	
	}
	void OnAttack()
	{
		if (!isBattle) { return; }
		
		// Each hit removes the integer part of coinPower; for example, 12.7 removes 12.
		bossHP -= (int)UserData.Instance.coinPower;
		
		if (bossHP <= 0)
		{
			isBattle = false;
			OnResult(true);
		}
		
		SetHP(bossHP);
		
		Vector3 pos = Camera.main.ScreenToWorldPoint(UICamera.currentTouch.pos);
		EffectManager.Instance.Play(EffectManager.NAME.M_2D_Hit_03, pos, spr_boss.gameObject, RenderQueueModifier.renderType.front, false);
	}	
	//------------------------------------
	void Update()
	{
		if (!isBattle) { return; }
		
		// Subtracts Defines.timeScale once per frame while the battle is active.
		remainTime -= Defines.timeScale;
		if (remainTime <= 0)
		{
			isBattle = false;
			OnResult(false);
		}
		
		SetTimer(remainTime);
	}
	//------------------------------------
	void OnResult(bool isVictory)
	{
		if (isGiveUpPopup)
		{
			SceneManager.Instance.noticePopup.Close();
		}
		
		// Dims the background and turns off scene touch until OnSuccess or OnFail turns it back
		// on.
		bg.color = new Color(0.5f,0.5f,0.5f);
		isBattle = false;
		SceneManager.Instance.isTouch = false;
		EventManager.Broadcast(GameManager.EVENT.MUSIC_PLAY, GameManager.SOUND_KIND.NONE);
		isSuccess = isVictory;

		if (isSuccess)
		{
			Defines.PlaySFX("BossVictory");
			Defines.PlaySFX("BossVictory2");
			// The handler is set before the object is activated, so the animation's string event
			// reaches OnSuccess.
			successEvent.CallString = OnSuccess;
			goSuccess.SetActive(true);
		}
		else
		{
			Defines.PlaySFX("BossFail");
			Defines.PlaySFX("BossFail2");
			failEvent.CallString = OnFail;
			goFail.SetActive(true);
		}
	}
	void OnSuccess(string result)
	{
		SceneManager.Instance.isTouch = true;
		if (EndBattle != null) { EndBattle(true); }
	}
	void OnFail(string result)
	{
		isBattle = false;
		SceneManager.Instance.isTouch = true;
		if (EndBattle != null) { EndBattle(false); }
	}
	#endregion
}

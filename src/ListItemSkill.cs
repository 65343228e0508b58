/*
 * Drives one skill row: a level-up button that repeats while held, and a skill button with a
 * cooldown. The row's Skill object is shared with a separate ListItemSkillTimer made by MakeTimer,
 * which counts remainTime down; this row's Update only polls it to show the cooldown and enable
 * the buttons. Levelling up deducts coins through a GameCoin.EVENT.ADD broadcast, moves the data
 * to the next level and broadcasts LEVEL_UP, which every row hears and answers with Refresh. Using
 * a skill clones it, adds costume and build bonuses to the clone's duration, starts the cooldown
 * on the original and broadcasts BUFF_ON.
 */
using UnityEngine;
using System.Collections;

public class ListItemSkill : MonoBehaviour
{
	enum BUTTON_STATE { LEVEL_UP, LEVEL_NEED, LEARN, LEVEL_MAX }
	public enum EVENT { LEVEL_UP, SKILL_RESET }

	public UISprite bg;
	public UILabel lb_level;
	public UILabel lb_name;
	public UILabel lb_detail;

	public GameObject btn_levelup;
	public GameObject btn_levelupOn;

	public UILabel lb_levelUpCost;
	public UILabel lb_levelUpText;
	public UILabel lb_levelUpPower;

	public UILabel lb_levelNeedText;

	public UILabel lb_learn;

	public UISprite icon;

	public GameObject go_coin;
	public GameObject goCost;
	public GameObject goLevelUp;
	public GameObject goLevelNeed;
	public GameObject goLearn;
	public GameObject goLevelMax;

	public GameObject btn_skill;
	public GameObject btn_skill_block;
	public GameObject btn_skill_shine;
	public UILabel lb_cooltime;

	GameObject item_timer;
	
	public Skill data;

	/// <summary>
	/// Set while the level-up button is pressed; UpdateLevelUp repeats the click while it stays
	/// true.
	/// </summary>
	bool isLevelUpHold;
	/// <summary>
	/// Delay before the next repeated level-up: 0.5 seconds before the first repeat, then 0.1
	/// seconds between repeats.
	/// </summary>
	float pressTime = 0.5f;

	void SetButtonState( BUTTON_STATE state )
	{
		// Any state other than LEVEL_UP ends a held repeat, so holding cannot run past a level
		// lock or the max level.
		if( state != BUTTON_STATE.LEVEL_UP )
		{
			isLevelUpHold = false;
		}

		goLevelUp.SetActive( state == BUTTON_STATE.LEVEL_UP );
		goLevelNeed.SetActive( state == BUTTON_STATE.LEVEL_NEED );
		goLearn.SetActive( state == BUTTON_STATE.LEARN );
		goLevelMax.SetActive( state == BUTTON_STATE.LEVEL_MAX );
		// The cost shows in every state except LEVEL_MAX; rebirth rows hide both the cost and the
		// max marker.
		goCost.SetActive( state != BUTTON_STATE.LEVEL_MAX );

		if( data != null )
		{
			if( data.kind == Skill.KIND.REBIRTH )
			{
				goCost.SetActive( false );
				goLevelMax.SetActive( false );
			}
		}
	}

	void Awake()
	{
		// Subtracts the reported time from remainTime so the cooldown accounts for time the app
		// was away.
		EventManager.AddListener<int>( GameManager.EVENT.RECOMING_TIME, ResumeAPP );

		EventManager.AddListener( GlobalOption.Event.Localize, OnLocalize );
		EventManager.AddListener( EVENT.SKILL_RESET, ResetSkill );
		// Every row subscribes, so a level-up in any row refreshes all rows.
		EventManager.AddListener<Skill>( EVENT.LEVEL_UP, CheckLevelUp );


		UIEventListener.Get( btn_levelup ).onClick = ClickLevelup;
		UIEventListener.Get( btn_levelup ).onPress = ClickLevelupPress;
		UIEventListener.Get( btn_skill.gameObject ).onClick = ClickSkill;

		// These run before any data is set: the level-up call returns at once, and the skill call
		// only disables its collider.
		SetEnableButtonLevelUp( false );
		SetEnableButtonSkill( false );
	}

	void ClickLevelupPress( GameObject go, bool isPress )
	{
		isLevelUpHold = isPress;

		if( !isPress )
		{
			// Releasing the button restores the longer initial delay for the next hold.
			pressTime = 0.5f;
		}
	}

	public void MakeTimer()
	{
		if( data == null ) return;

		// The timer is created once and reused. It is a separate root object, so its countdown
		// keeps running even when this row is inactive.
		if( item_timer == null )
			item_timer = new GameObject();

		ListItemSkillTimer timer = NGUITools.AddMissingComponent<ListItemSkillTimer>( item_timer );
		timer.data = this.data;

		// Named from the row name and skill ID, for example a row "Item" with skill 3 gives
		// "Item_3".
		timer.gameObject.name = string.Format( this.name + "_" + data.ID );
	}

	void Start()
	{
		SetLocalize();
	}

	void ResetSkill()
	{
		if( data == null ) return;

		data.remainTime = 0f;
		Refresh();
	}

	void ResumeAPP( int time )
	{
		if( data == null ) return;

		data.remainTime -= time;
	}

	void ClickSkill( GameObject go )
	{
		if( data == null ) return;
		// An unlearned skill cannot be used.
		if( data.level <= 0 ) return;

		Defines.PlayCappedSFX( "Click", "Click" );

		// The skill ID is cast straight to Buff.KIND, so skill IDs must equal the matching enum
		// values.
		Buff.KIND kind = (Buff.KIND)data.ID;
		// Bonuses go onto a clone so the stored skilltime is unchanged. Example for AUTO with
		// costume 5 equipped: skilltime 30 doubles to 60, then a build level of 2 gives 62.
		Skill skill = data.Clone();

		switch( kind )
		{
			case Buff.KIND.AUTO:
				if( UserData.Instance.equipCostumeID == 5 )
				{
					skill.skilltime *= 2;
				}

				skill.skilltime += UserData.Instance.GetBuildLevelForPower( 8 );
				break;

			case Buff.KIND.BONUSUP:
				skill.skilltime += UserData.Instance.GetBuildLevelForPower( 10 );
				break;

			case Buff.KIND.SPEEDUP:
				skill.skilltime += UserData.Instance.GetBuildLevelForPower( 7 );
				break;

			case Buff.KIND.ZONEUP:
				skill.skilltime += UserData.Instance.GetBuildLevelForPower( 6 );
				break;
		}

		// Cooldown restarts at the full cooltime; costume 6 or 10 halves it, so 120 becomes 60.
		data.remainTime = data.cooltime;

		if( UserData.Instance.equipCostumeID == 6 || UserData.Instance.equipCostumeID == 10 )
		{
			data.remainTime *= 0.5f;
		}

		EventManager.Broadcast<Buff.KIND, Skill>( Buff.EVENT.BUFF_ON, kind, skill );
	}

	void SetEnableButtonSkill( bool enable )
	{
		NGUITools.AddMissingComponent<BoxCollider2D>( btn_skill.gameObject ).enabled = enable;

		// With no data only the collider changes; the block and shine sprites stay as they are.
		if( data == null )
			return;

		btn_skill_block.SetActive( !enable );
		btn_skill_shine.SetActive( enable );
	}

	void UpdateCooltime()
	{
		if( data == null ) return;

		// SKILL rows and unlearned skills show no cooldown.
		if( data.kind == Skill.KIND.SKILL ) return;

		if( data.level == 0 ) return;

		if( data.remainTime <= 0f )
		{
			SetEnableButtonSkill( data.level > 0 );
		}
		else
		{
			SetEnableButtonSkill( false );

			System.TimeSpan ts = Defines.GetRemainTime( data.remainTime + 1 );
			lb_cooltime.text = string.Format( Defines.TimeFormat[1], ts.Minutes, ts.Seconds );
		}
	}

	void ClickLevelup( GameObject go )
	{
		Defines.PlayCappedSFX( "Click", "Click" );

		if( data == null ) return;

		// The checks run in order: coins, player level lock, max level, rebirth. Each failure ends
		// a held repeat.
		if( data.levelUpCost > (long)UserData.Instance.coin )
		{
			isLevelUpHold = false;
			return;
		}

		if( data.levelLock > (int)UserData.Instance.level )
		{
			isLevelUpHold = false;
			return;
		}

		var nextdata = data.GetData( data.level + 1 );

		if( nextdata.levelCost == -1 )
		{
			isLevelUpHold = false;
			return;
		}

		if( data.kind == Skill.KIND.REBIRTH )
		{
			isLevelUpHold = false;
			// A rebirth row opens the rebirth notice popup instead of spending coins.
			EventManager.Broadcast( GameManager.EVENT.POPUP_OPEN, GameManager.POPUP_LIST.REBIRTH_NOTICE );
			return;
		}

		// A negative amount deducts the cost, read before the level changes.
		EventManager.Broadcast<int>( GameCoin.EVENT.ADD, -data.levelUpCost );

		int level = data.level + 1;
		// Reloads the skill at the next level, then updates the display before announcing the
		// level-up to the other rows.
		data.SetData( data.ID, level );
		Refresh();
		OnLocalize();

		EventManager.Broadcast<Skill>( EVENT.LEVEL_UP, data );
	}

	void CheckLevelUp( Skill skill )
	{
		Refresh();
	}

	void Update()
	{
		UpdateLevelUp();
		UpdateCooltime();
	}

	void UpdateLevelUp()
	{
		if( data == null ) return;

		if( isLevelUpHold )
		{
			// Unscaled time keeps the repeat rate independent of Time.timeScale.
			pressTime -= Time.unscaledDeltaTime;

			if( pressTime <= 0f )
			{
				pressTime = 0.1f;
				ClickLevelup( null );
			}
		}

		var nextdata = data.GetData( data.level + 1 );

		// A levelCost of -1 means there is no next level, so the button stays disabled.
		if( nextdata.levelCost == -1 )
		{
			SetEnableButtonLevelUp( false );
			return;
		}

		// Enabled only when coins cover the cost and the player's level reaches levelLock.
		if( (long)UserData.Instance.coin >= data.levelUpCost && (int)UserData.Instance.level >= data.levelLock )
			SetEnableButtonLevelUp( true );
		else
			SetEnableButtonLevelUp( false );
	}

	void SetEnableButtonLevelUp( bool enable )
	{
		if( data == null ) return;

		NGUITools.AddMissingComponent<BoxCollider2D>( btn_levelup ).enabled = enable;
		btn_levelupOn.SetActive( enable );
	}

	void GetCoin()
	{
		if( data == null ) return;

		EventManager.Broadcast<int>( GameCoin.EVENT.ADD, data.power );
	}

	public void SetData( Skill skill )
	{
		// A null skill is ignored and keeps the current data.
		if( skill == null ) return;

		this.data = skill;

		MakeTimer();

		OnLocalize();
		Refresh();
	}

	public void SetData()
	{
		SetData( data );
	}

	public void Refresh()
	{
		if( data == null ) return;

		if( data.kind == Skill.KIND.REBIRTH )
			lb_level.text = string.Empty;
		else
			lb_level.text = string.Format( "Lv.{0}", data.level );

		switch( data.kind )
		{
			case Skill.KIND.SKILL:
				icon.spriteName = "pic_hero";
				break;

			case Skill.KIND.AUTO:
				icon.spriteName = "pic_skill_auto";
				break;

			case Skill.KIND.ZONEUP:
				icon.spriteName = "pic_skill_sizeup";
				break;

			case Skill.KIND.SPEEDUP:
				icon.spriteName = "pic_skill_speedup";
				break;

			case Skill.KIND.BONUSUP:
				icon.spriteName = "pic_skill_coinup";
				break;

			case Skill.KIND.REBIRTH:
				icon.spriteName = "pic_skill_revive";
				break;
		}

		if( data.kind == Skill.KIND.REBIRTH )		bg.spriteName = "img_list_bg02";
		else										bg.spriteName = "img_list_bg01";

		lb_levelUpCost.text = string.Format( "{0:#,##0}", data.levelUpCost );
		Vector3 pos = lb_levelUpCost.transform.localPosition;
		// Puts the coin icon left of the cost label, half the label width plus 10 away: a label at
		// x 50 and 40 wide gives x 20.
		pos.x -= lb_levelUpCost.localSize.x / 2f + 10f;
		go_coin.transform.localPosition = pos;

		// The player level lock takes priority: LEVEL_NEED, gray except for rebirth, and no cost.
		if( (int)UserData.Instance.level < data.levelLock )
		{
			SetButtonState( BUTTON_STATE.LEVEL_NEED );

			if( data.kind != Skill.KIND.REBIRTH )
				bg.GrayScale( true );

			goCost.SetActive( false );
			return;
		}

		var nextdata = data.GetData( data.level + 1 );

		if( nextdata.levelCost == -1 )
		{
			SetButtonState( BUTTON_STATE.LEVEL_MAX );
			SetEnableButtonLevelUp( false );
			bg.GrayScale( false );
			return;
		}

		// A next level of 0 or 1 means the skill is not learned yet, so LEARN is shown. Otherwise
		// the label shows the gain, for example power 100 to 150 gives "+50".
		switch( nextdata.level )
		{
			case 0:
			case 1:
				bg.GrayScale( true );
				SetButtonState( BUTTON_STATE.LEARN );
				break;

			default:
				bg.GrayScale( false );
				SetButtonState( BUTTON_STATE.LEVEL_UP );

				int powDelta  = nextdata.power - data.power;
				// Timed kinds show the duration gain, truncated to an int.
				int timeDelta = (int)( nextdata.time - data.skilltime );

				string format = "+{0:#,##0}";

				switch( data.kind )
				{
					case Skill.KIND.SKILL:
						lb_levelUpPower.text = string.Format( format, powDelta );
						break;

					case Skill.KIND.AUTO:
					case Skill.KIND.ZONEUP:
					case Skill.KIND.SPEEDUP:
					case Skill.KIND.BONUSUP:
						lb_levelUpPower.text = string.Format( format, timeDelta );
						break;
				}
				break;
		}

		// A next level with no price hides the cost.
		if( nextdata.levelCost <= 0 )
			goCost.SetActive( false );
	}

	void SetLocalize()
	{
		StartCoroutine( IE_OnLocalize() );
	}

	IEnumerator IE_OnLocalize()
	{
		yield return null;

		OnLocalize();
	}

	void OnLocalize()
	{
		if( data == null ) return;

		ChangeKey( lb_name, string.Format( Defines.CSVFormat( Defines.CSV.SkillName ), data.ID ) );
		ChangeKey( lb_levelNeedText, Defines.CSVFormat( Defines.CSV.Game_LevelNeed ) );
		ChangeKey( lb_levelUpText, Defines.CSVFormat( Defines.CSV.Game_LevelUP ) );

		if( data.ID == 6 )
			ChangeKey( lb_learn, Defines.CSVFormat( Defines.CSV.Game_Skill_Button_6 ) );

		// Unlearned skills show the preview detail key instead of the normal one.
		if( data.level <= 0 )
		{
			ChangeKey( lb_detail, string.Format( Defines.CSVFormat( Defines.CSV.SkillDetailPreview ), data.ID ) );
		}
		else
		{
			ChangeKey( lb_detail, string.Format( Defines.CSVFormat( Defines.CSV.SkillDetail ), data.ID ) );
		}

		// Rebirth coloring takes priority over the gray state.
		if( data.kind == Skill.KIND.REBIRTH )
		{
			Defines.ColorLabel( lb_detail, "00ffff" );
		}
		else if( bg.isGray )
			Defines.ColorLabel( lb_detail, "cccccc" );
		else
			Defines.ColorLabel( lb_detail, "b5762b" );

		int buildPower = 0;
		string build = string.Empty;

		// Placeholder layout per kind: SKILL and AUTO use {0} for the value and {1} for the build;
		// ZONEUP and SPEEDUP use time, power with "%", then the build; BONUSUP uses time, "x" plus
		// power, then the build.
		switch( data.kind )
		{
			case Skill.KIND.SKILL:
				buildPower = UserData.Instance.GetBuildLevelForPower( 9 );
				
				if( buildPower > 0 )
				{
					build = Defines.ColorToString( string.Format( "(+{0})", buildPower ), GTColor.yellow );
				}
				
				lb_detail.text = string.Format( lb_detail.text, Defines.ColorToString( data.power ), build );
				break;

			case Skill.KIND.AUTO:
				buildPower = UserData.Instance.GetBuildLevelForPower( 8 );
				
				if( buildPower > 0 )
				{
					build = Defines.ColorToString( string.Format( "(+{0})", buildPower ), GTColor.yellow );
				}
				
				lb_detail.text = string.Format( lb_detail.text, Defines.ColorToString( data.skilltime ), build );
				break;

			case Skill.KIND.ZONEUP:
				buildPower = UserData.Instance.GetBuildLevelForPower( 6 );
				
				if( buildPower > 0 )
				{
					build = Defines.ColorToString( string.Format( "(+{0})", buildPower ), GTColor.yellow );
				}
				
				lb_detail.text = string.Format( lb_detail.text, Defines.ColorToString( data.skilltime, GTColor.aqua ), Defines.ColorToString( data.power + "%" ), build );
				break;

			case Skill.KIND.SPEEDUP:
				buildPower = UserData.Instance.GetBuildLevelForPower( 7 );
				
				if( buildPower > 0 )
				{
					build = Defines.ColorToString( string.Format( "(+{0})", buildPower ), GTColor.yellow );
				}
				
				lb_detail.text = string.Format( lb_detail.text, Defines.ColorToString( data.skilltime, GTColor.aqua ), Defines.ColorToString( data.power + "%" ), build );
				break;

			case Skill.KIND.BONUSUP:
				buildPower = UserData.Instance.GetBuildLevelForPower( 10 );
				
				if( buildPower > 0 )
				{
					build = Defines.ColorToString( string.Format( "(+{0})", buildPower ), GTColor.yellow );
				}
				
				lb_detail.text = string.Format( lb_detail.text, Defines.ColorToString( data.skilltime ), Defines.ColorToString( "x" + data.power, GTColor.aqua ), build );
				break;
		}

		// Recolors the text only while its placeholder is still unfilled, then puts in levelLock.
		if( lb_levelNeedText.text.IndexOf( "{0}" ) != -1 )
		{
			lb_levelNeedText.text = Defines.HexToString( lb_levelNeedText.text, "362200" );
		}

		lb_levelNeedText.text = string.Format( lb_levelNeedText.text, Defines.ColorToString( data.levelLock, GTColor.greenyellow ) );
	}

	void ChangeKey( UILabel lb, string key )
	{
		// A missing label or an empty key is ignored; otherwise a UILocalize is added if absent
		// and switched to the key.
		if( lb == null || string.IsNullOrEmpty( key ) ) return;

		var local = NGUITools.AddMissingComponent<UILocalize>( lb.gameObject );
		local.ChangeKey( key );
	}
}

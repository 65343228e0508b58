/*
 * Runs the bottom tab bar. A toggle click makes its panel the current one, refreshes that panel's
 * list controller and brings it on screen, then hides the other panels. It then plays a sound,
 * broadcasts which game menu to show, saves, and may raise an interstitial ad. Five badge objects
 * are recomputed from user data on coin, contract and reward events. While rebirth is zero, tab
 * buttons appear as the first skill levels up. currentMenu is the shared state: ClickToggle
 * compares against it to ignore repeat clicks, and CloseMenuAll uses it to spare the open panel.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BotUI : MonoBehaviour
{
	public UIToggle tg_skill;
	public UIToggle tg_ally;
	public UIToggle tg_field;
	public UIToggle tg_costume;
	public UIToggle tg_build;
	public UIToggle tg_store;
	public GameObject go_Skill;
	public GameObject go_Ally;
	public GameObject go_Costume;
	public GameObject go_Build;
	public GameObject go_Field;
	public GameObject go_Store;
	public SkillListController skillController;
	public AllyListController allyController;
	public CostumeListController costumeController;
	public BuildListController buildController;
	public FieldListController fieldController;
	public StoreListController storeController;
	public GameObject notice1;
	public GameObject notice2;
	public GameObject notice3;
	public GameObject notice4;
	public GameObject notice5;
	/// <summary>
	/// Starts at STORE, not SKILL, so the deferred default click on the skill toggle is not
	/// rejected by ClickToggle's same-tab early return and the skill panel really opens.
	/// </summary>
	TAB_LIST currentMenu = TAB_LIST.STORE;
	
	public enum EVENT
	{
		TAB_SHOW,
		TAB_SHOW_ALL,
		NOTICE
	}
	
	/// <summary>
	/// SetTabAll casts the integers 0 to Count-1 back to this enum, so members must keep their
	/// default consecutive values starting at zero.
	/// </summary>
	public enum TAB_LIST
	{
		SKILL,
		ALLY,
		COSTUME,
		BUILD,
		FIELD,
		STORE
	}
	
	void Start()
	{
		EventManager.AddListener<TAB_LIST, bool>(EVENT.TAB_SHOW, SetTab);
		EventManager.AddListener<bool>(EVENT.TAB_SHOW_ALL, SetTabAll);
		EventManager.AddListener<Skill>(ListItemSkill.EVENT.LEVEL_UP, CheckTutorial);
		EventManager.AddListener(TopUI.EVENT.UPDATE_CONTRACT, CheckNotice5);
		EventManager.AddListener(BuildObject.EVENT.GET_REWARD, CheckNotice5);
		EventManager.AddListener(CoinController.EVENT.UPDATE_COIN, CheckNotice1);
		EventManager.AddListener(CoinController.EVENT.UPDATE_COIN, CheckNotice2);
		EventManager.AddListener(CoinController.EVENT.UPDATE_COIN, CheckNotice3);
		EventManager.AddListener(CoinController.EVENT.UPDATE_COIN, CheckNotice4);
		EventManager.AddListener(CoinController.EVENT.UPDATE_COIN, CheckNotice5);
		notice1.SetActive(false);
		notice2.SetActive(false);
		notice3.SetActive(false);
		notice4.SetActive(false);
		notice5.SetActive(false);
		UIEventListener.Get(tg_skill.gameObject).onClick = ClickToggle;
		UIEventListener.Get(tg_ally.gameObject).onClick = ClickToggle;
		UIEventListener.Get(tg_costume.gameObject).onClick = ClickToggle;
		UIEventListener.Get(tg_build.gameObject).onClick = ClickToggle;
		UIEventListener.Get(tg_field.gameObject).onClick = ClickToggle;
		UIEventListener.Get(tg_store.gameObject).onClick = ClickToggle;
		NGUITools.AddMissingComponent<GameTooltip>(tg_skill.gameObject).key = "Tooltip_Tab_Skill";
		NGUITools.AddMissingComponent<GameTooltip>(tg_ally.gameObject).key = "Tooltip_Tab_Supporter";
		NGUITools.AddMissingComponent<GameTooltip>(tg_costume.gameObject).key = "Tooltip_Tab_Costume";
		NGUITools.AddMissingComponent<GameTooltip>(tg_build.gameObject).key = "Tooltip_Tab_Build";
		NGUITools.AddMissingComponent<GameTooltip>(tg_field.gameObject).key = "Tooltip_Tab_Field";
		NGUITools.AddMissingComponent<GameTooltip>(tg_store.gameObject).key = "Tooltip_Tab_Store";
		
		// Gating applies only before any rebirth and while the first skill is below level 5;
		// otherwise the tab buttons keep their scene state. Example: at level 3, skill, store,
		// ally and field show, while costume and build hide; at level 0 every tab hides.
		if(UserData.Instance.rebirth == 0)
		{
			int level = UserData.Instance.skillList[0].level;
			if(level < 5)
			{
				SetTab(TAB_LIST.SKILL, level >= 1);
				SetTab(TAB_LIST.STORE, level >= 1);
				SetTab(TAB_LIST.ALLY, level >= 2);
				SetTab(TAB_LIST.FIELD, level >= 3);
				SetTab(TAB_LIST.COSTUME, level >= 4);
				SetTab(TAB_LIST.BUILD, level >= 5);
			}
		}
		// Both coroutines yield once, so the badge checks and the default click run in the next
		// frame, after this frame's Start calls.
		StartCoroutine(IE_CheckNotice());
		StartCoroutine(IE_DefaultToggle());
	}
	
	IEnumerator IE_DefaultToggle()
	{
		yield return null;
		// The simulated click takes the full ClickToggle path, including the tab sound, the save
		// and the ad roll.
		ClickToggle(tg_skill.gameObject);
	}
	
	IEnumerator IE_CheckNotice()
	{
		yield return null;
		CheckNotice1();
		CheckNotice2();
		CheckNotice3();
		CheckNotice4();
		CheckNotice5();
	}
	
	/// <summary>
	/// The first test sets the build badge on or off by whether contract covers the price of build
	/// base ID 0. The second test can only turn it on, when some other built building has
	/// remainTime at or below zero. The order matters, because swapping them would let the price
	/// test clear a reward badge.
	/// </summary>
	void CheckNotice5()
	{
		BuildBase buildBase = UserData.Instance.buildBaseList.Find(BuildBase => BuildBase.ID == 0);
		if(UserData.Instance.contract >= buildBase.priceValue)
		{
			notice5.SetActive(true);
		}
		else
		{
			notice5.SetActive(false);
		}
		
		Build build = UserData.Instance.buildList.Find(Build => Build.remainTime <= 0 && Build.level > 0 && Build.ID != 0);
		if(build != null)
		{
			notice5.SetActive(true);
		}
	}
	
	void CheckNotice1()
	{
		// The skill badge shows when any owned skill (level above 0) whose levelLock the player
		// level has reached costs no more than current coin.
		Skill skill = UserData.Instance.skillList.Find(Skill => Skill.levelUpCost <= UserData.Instance.coin && Skill.levelLock <= UserData.Instance.level && Skill.level > 0);
		if(skill == null)
		{
			notice1.SetActive(false);
		}
		else
		{
			notice1.SetActive(true);
		}
	}
	
	void CheckNotice2()
	{
		// The ally badge shows when an unlocked ally below level 200 can be levelled with current
		// coin.
		int maxLevel = 200;
		Ally ally = UserData.Instance.allyList.Find(Ally => Ally.levelUpCost <= UserData.Instance.coin && Ally.isLock == false && Ally.level < maxLevel);
		if(ally == null)
		{
			notice2.SetActive(false);
		}
		else
		{
			notice2.SetActive(true);
		}
	}
	
	void CheckNotice3()
	{
		// Only the first uncleared, unlocked field in list order is priced. Example: if that field
		// costs 500 and coin is 300, the badge stays off even if a later field costs 100.
		Field field = UserData.Instance.fieldList.Find(Field => Field.isClear == false && Field.isLock == false);
		if(field != null)
		{
			FieldBase fieldBase = UserData.Instance.fieldBaseList.Find(FieldBase => FieldBase.ID == field.ID);
			if(fieldBase.priceValue <= UserData.Instance.coin)
			{
				notice3.SetActive(true);
			}
			else
			{
				notice3.SetActive(false);
			}
		}
		else
		{
			notice3.SetActive(false);
		}
	}
	
	void CheckNotice4()
	{
		bool isNotice = false;
		// Each costume base is checked against its own currency: ruby and contract cast to int,
		// coin to long. Only unbought costumes count, and the loop stops at the first affordable
		// one.
		for(int i=0; i<UserData.Instance.costumeBaseList.Count; i++)
		{
			CostumeBase baseData = UserData.Instance.costumeBaseList[i];
			if(baseData.priceKind == CostumeBase.PRICE_KIND.RUBY && baseData.priceValue <= (int)UserData.Instance.ruby &&
				UserData.Instance.costumeList.Find(Costume => Costume.ID == baseData.ID).isBuy == false)
			{
				isNotice = true;
				break;
			}
			if(baseData.priceKind == CostumeBase.PRICE_KIND.CONTRACT && baseData.priceValue <= (int)UserData.Instance.contract &&
				UserData.Instance.costumeList.Find(Costume => Costume.ID == baseData.ID).isBuy == false)
			{
				isNotice = true;
				break;
			}
			if(baseData.priceKind == CostumeBase.PRICE_KIND.COIN && baseData.priceValue <= (long)UserData.Instance.coin &&
				UserData.Instance.costumeList.Find(Costume => Costume.ID == baseData.ID).isBuy == false)
			{
				isNotice = true;
				break;
			}
		}
		notice4.SetActive(isNotice);
	}
	
	/// <summary>
	/// Shows or hides only the toggle button; the panel GameObject is left as it is.
	/// </summary>
	void SetTab(TAB_LIST tab, bool enable)
	{
		switch(tab)
		{
		case TAB_LIST.ALLY : tg_ally.gameObject.SetActive(enable); break;
		case TAB_LIST.BUILD : tg_build.gameObject.SetActive(enable); break;
		case TAB_LIST.COSTUME : tg_costume.gameObject.SetActive(enable); break;
		case TAB_LIST.FIELD : tg_field.gameObject.SetActive(enable); break;
		case TAB_LIST.SKILL : tg_skill.gameObject.SetActive(enable); break;
		case TAB_LIST.STORE : tg_store.gameObject.SetActive(enable); break;
		}
	}
	
	void SetTabAll(bool enable)
	{
		for(int i=0; i<System.Enum.GetValues(typeof(TAB_LIST)).Length; i++)
		{
			SetTab((TAB_LIST)i, enable);
		}
	}
	
	/// <summary>
	/// Each level-up of skill ID 1, at levels 2, 3, 4 and 5, reveals one more tab and plays that
	/// toggle's Animation. This matches the order Start uses when restoring the tabs.
	/// </summary>
	void CheckTutorial(Skill skill)
	{
		if(UserData.Instance.rebirth == 0)
		{
			if(skill.ID == 1)
			{
				if(skill.level == 2)
				{
					SetTab(TAB_LIST.ALLY, true);
					tg_ally.GetComponent<Animation>().Play();
				}
				else if(skill.level == 3)
				{
					SetTab(TAB_LIST.FIELD, true);
					tg_field.GetComponent<Animation>().Play();
				}
				else if(skill.level == 4)
				{
					SetTab(TAB_LIST.COSTUME, true);
					tg_costume.GetComponent<Animation>().Play();
				}
				else if(skill.level == 5)
				{
					SetTab(TAB_LIST.BUILD, true);
					tg_build.GetComponent<Animation>().Play();
				}
			}
		}
	}
	
	/// <summary>
	/// The ally panel is parked off screen at local x 1000 rather than deactivated, so it stays
	/// active. ClickToggle moves it back to x 0 when it is selected.
	/// </summary>
	void CloseMenuAll()
	{
		foreach(TAB_LIST menu in System.Enum.GetValues(typeof(TAB_LIST)))
		{
			if(currentMenu != menu)
			{
				if(menu == TAB_LIST.ALLY)
				{
					MenuToGO(menu).transform.localx(1000);
				}
				else
				{
					MenuToGO(menu).SetActive(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Each branch returns early when its tab is already current, which skips the sound, the
	/// broadcast, the save and the ad. The new panel is activated before CloseMenuAll hides the
	/// rest.
	/// </summary>
	void ClickToggle(GameObject go)
	{
		if(go == tg_skill.gameObject)
		{
			if(currentMenu == TAB_LIST.SKILL) return;
			currentMenu = TAB_LIST.SKILL;
			MenuToGO(currentMenu).SetActive(true);
			skillController.Refresh();
		}
		else if(go == tg_ally.gameObject)
		{
			if(currentMenu == TAB_LIST.ALLY) return;
			currentMenu = TAB_LIST.ALLY;
			MenuToGO(currentMenu).SetActive(true);
			allyController.Refresh();
		}
		else if(go == tg_costume.gameObject)
		{
			if(currentMenu == TAB_LIST.COSTUME) return;
			currentMenu = TAB_LIST.COSTUME;
			MenuToGO(currentMenu).SetActive(true);
			costumeController.Refresh();
		}
		else if(go == tg_build.gameObject)
		{
			if(currentMenu == TAB_LIST.BUILD) return;
			currentMenu = TAB_LIST.BUILD;
			MenuToGO(currentMenu).SetActive(true);
			buildController.Refresh();
		}
		else if(go == tg_field.gameObject)
		{
			if(currentMenu == TAB_LIST.FIELD) return;
			currentMenu = TAB_LIST.FIELD;
			MenuToGO(currentMenu).SetActive(true);
			fieldController.Refresh();
		}
		else if(go == tg_store.gameObject)
		{
			if(currentMenu == TAB_LIST.STORE) return;
			currentMenu = TAB_LIST.STORE;
			MenuToGO(currentMenu).SetActive(true);
			storeController.Refresh();
		}
		Defines.PlaySFX("Tab");

		// The build tab switches the game menu to MYHOME; every other tab switches it to STAGE.
		if (go == tg_build.gameObject) {
			EventManager.Broadcast<GameManager.MENU_LIST> (GameManager.EVENT.MENU, GameManager.MENU_LIST.MYHOME);
		} else {
			EventManager.Broadcast<GameManager.MENU_LIST> (GameManager.EVENT.MENU, GameManager.MENU_LIST.STAGE);
		}

		// Resets x for any panel, which undoes the off-screen shift CloseMenuAll gives the ally
		// panel.
		MenuToGO(currentMenu).transform.localx(0);
		CloseMenuAll();
		// Progress is saved on every effective tab switch.
		UserData.Instance.Save(true);
		
		// Random.Range with int arguments excludes the upper bound, so it returns 0 to 9. The ad
		// broadcast therefore fires on about one switch in ten, and only when no special or no-ads
		// flag is set.
		if(Defines.isSpecial == false && UserData.Instance.isNoAds == false && UserData.Instance.isNoAds1 == false && UnityEngine.Random.Range(0, 10) == 0)
		{
			EventManager.Broadcast(KiwiCommon.EVENT.ShowInterstisialsBanner);
		}
	}
	
	/// <summary>
	/// Maps a tab to its panel; any value outside the enum falls back to the skill panel.
	/// </summary>
	GameObject MenuToGO(TAB_LIST menu)
	{
		switch(menu)
		{
		case TAB_LIST.SKILL : return go_Skill;
		case TAB_LIST.ALLY : return go_Ally;
		case TAB_LIST.COSTUME : return go_Costume;
		case TAB_LIST.BUILD : return go_Build;
		case TAB_LIST.FIELD : return go_Field;
		case TAB_LIST.STORE : return go_Store;
		default: return go_Skill;
		}
	}
}

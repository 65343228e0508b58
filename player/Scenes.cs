/*
 * Builds the two scenes that Register hands to the host, each with a fresh Composer. Roots are
 * added inactive and the fields a scene file would point at prefabs, clips or particular children
 * are set by hand, then Finish wires whatever is still unset and activates the roots. Anything
 * assigned before Finish stays as it is, because Wire skips fields that already hold a value.
 * Prefabs are built apart from the scene and wired with scene-wide lookup off, so their fields get
 * children of the prefab, never scene objects. The small helpers below build shapes that recur:
 * pools, animated objects with clips, popup walls, list grids and marker sprites.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The two scenes as the host would load them: their roots, which prefab fills each prefab field, the animation
/// clips with their events, and which objects start inactive. Every other field is wired by the Composer.
/// </summary>
public static class Scenes {
	/// <summary>
	/// Scene names: the host's registry keys, also the names passed to Host.LoadScene.
	/// </summary>
	public const string Title = "SceneTitle";
	public const string Game = "SceneGame";
	/// <summary>
	/// Every clip event calls this method name, which AnimationEventListener defines and forwards
	/// to CallString.
	/// </summary>
	const string EventMethod = "OnAnimationEvent";

	/// <summary>
	/// Must run before any scene loads, because LoadScene looks up its builder by name.
	/// </summary>
	public static void Register() {
		Host.RegisterScene(Title, BuildTitle);
		Host.RegisterScene(Game, BuildGame);
		// Script execution order: the notice answers the back key after GameManager has seen it open.
		Host.ExecutionOrder[typeof(NoticePopup)] = 100;
	}

	/// <summary>A clip of that name whose events reach the AnimationEventListener beside the Animation.</summary>
	static AnimationClip Clip(Animation anim, string name, float length, params object[] timeAndEvent) {
		// Only the clip's length is set here; the events carry all the timing the game reacts to.
		AnimationClip clip = new AnimationClip { length = length };
		// The arguments come in (time, string) pairs, and a trailing unpaired value is ignored.
		// For example, (0.5f, "FadeOut", 1f, "FadeIn") gives two events, at 0.5 s and at 1 s.
		for (int i = 0; i + 1 < timeAndEvent.Length; i += 2) {
			// Each time must be passed as a float literal: an int would be boxed as an int, and
			// the unboxing cast to float throws InvalidCastException.
			clip.AddEvent(new AnimationEvent { time = (float)timeAndEvent[i], functionName = EventMethod, stringParameter = (string)timeAndEvent[i + 1] });
		}
		anim.AddClip(clip, name);
		return clip;
	}

	/// <summary>An object carrying an Animation with its AnimationEventListener, as the clips' events need.</summary>
	static Animation Animated(GameObject go, out AnimationEventListener listener) {
		// Both helpers reuse a component that is already present, so calling them again on the
		// same object adds no duplicates.
		Animation anim = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		listener = go.GetComponent<AnimationEventListener>() ?? go.AddComponent<AnimationEventListener>();
		return anim;
	}

	/// <summary>
	/// The first prefab also goes in the single-prefab slot, so at least one prefab must be passed
	/// or prefabs[0] throws. isOnePrefab is true only for a list of exactly one.
	/// </summary>
	static PoolManager Pool(Transform owner, string name, Transform parent, params GameObject[] prefabs) {
		PoolManager pool = Composer.Child(owner, name).AddComponent<PoolManager>();
		// parent is passed in; the coin, ruby and counter pools pass null.
		pool.parent = parent;
		pool.prefabs = prefabs[0];
		pool.prefabList = new List<GameObject>(prefabs);
		pool.isOnePrefab = prefabs.Length == 1;
		return pool;
	}

	/// <summary>
	/// The title scene holds the camera, the title screen and the SceneManager root, whose children
	/// are the services both scenes use.
	/// </summary>
	static void BuildTitle() {
		Composer c = new Composer();
		c.Add<UICamera>("Camera");
		SceneTitle title = c.Add<SceneTitle>("SceneTitle");
		// The collider lets UICamera.Tap land on btn_go.
		Composer.Child(title.transform, "btn_go").AddComponent<BoxCollider>();

		// Kept across scenes by SceneManager, with the services both scenes use.
		SceneManager manager = c.Add<SceneManager>("SceneManager");
		Transform keep = manager.transform;
		// Added under keep, so it is not a root. It is registered inactive so Finish leaves it
		// off, and its panel depth 2 draws it above the popups' depth-1 panels.
		c.Add<NoticePopup>("NoticePopup", keep, false).gameObject.AddComponent<UIPanel>().depth = 2;
		c.Add<LoadingUI>("LoadingUI", keep);
		c.Add<GlobalOption>("GlobalOption", keep);
		Kiwi kiwi = c.Add<Kiwi>("Kiwi", keep);
		kiwi.server = Kiwi.SERVER.REAL;
		// serverURL and webURL both read the same "server" setting and share its default.
		kiwi.serverList.Add(new ServerInfo { server = Kiwi.SERVER.REAL, osType = Kiwi.OSType.Android, version = 1f, serverURL = Host.Setting("server", "http://127.0.0.1:8080/"), webURL = Host.Setting("server", "http://127.0.0.1:8080/") });
		c.Add<KiwiCommon>("KiwiCommon", keep);
		c.Add<KiwiAOS_GooglePlay>("KiwiAOS_GooglePlay", keep);
		c.Add<KiwiAOS_Purchase>("KiwiAOS_Purchase", keep);
		c.Add<KiwiAOS_Admob>("KiwiAOS_Admob", keep);
		c.Add<Kiwi_UnityAds>("Kiwi_UnityAds", keep);
		c.Add<Kiwi_AppLovin>("AppLovin", keep);
		c.Add<Kiwi_AdColony>("Kiwi_AdColony", keep);
		c.Add<KiwiDAU>("KiwiDAU", keep);
		// Must come last: it wires every MonoBehaviour under the roots, including the children
		// added above.
		c.Finish();
	}

	/// <summary>
	/// The game scene: the stage and its controllers, the bottom tab lists, and the popups under
	/// GameManager. Each popup is inactive until opened.
	/// </summary>
	static void BuildGame() {
		Composer c = new Composer();
		c.Add<UICamera>("Camera");

		GameManager gm = c.Add<GameManager>("GameManager");
		Transform g = gm.transform;
		TopUI top = c.Add<TopUI>("TopUI");
		BotUI bot = c.Add<BotUI>("BotUI");

		// The stage and its belt: the targets and the catch zone share the TargetController's frame.
		TargetController target = c.Add<TargetController>("TargetController");
		// Assigned by hand so that Wire leaves it alone. Its x offset of 100 places the catch zone
		// relative to the targets in the shared frame.
		target.spr_zone = Composer.Child(target.transform, "spr_zone").AddComponent<UISprite>();
		target.spr_zone.transform.localPosition = new Vector3(100, 0, 0);
		List<GameObject> belt = new List<GameObject>();
		// Nine target prefabs, pooled in this order. Prefab has already wired each one's
		// icon_object, so its sprite name can be set right away.
		foreach (string name in new[] { "BeltCoin", "BeltCoin2", "BeltCoin3", "BeltCoin4", "BeltCat", "BeltBooster", "BeltBomb", "BeltPoison", "BeltRuby" }) {
			GameTarget t = c.Prefab<GameTarget>(name);
			t.icon_object.spriteName = name;
			belt.Add(t.gameObject);
		}
		target.poolTarget = Pool(target.transform, "poolTarget", target.transform, belt.ToArray());

		CoinController coins = c.Add<CoinController>("CoinController");
		// A single coin prefab feeds both coin pools.
		GameObject coin = Host.NewPrefab("coin");
		coin.AddComponent<UISprite>().spriteName = "icon_coin_s";
		coins.coinPool = Pool(coins.transform, "coinPool", null, coin);
		coins.popupCoinPool = Pool(coins.transform, "popupCoinPool", null, coin);
		coins.n_coin = Composer.Child(coins.transform, "n_coin").AddComponent<NumberLongUI>();

		CoinCounter counter = c.Add<CoinCounter>("CoinCounter");
		counter.counterPool = Pool(counter.transform, "counterPool", null, CounterPrefab<CoinCounterItem>(c, "CoinCounterItem").gameObject);
		DoubleCounter doubleCounter = c.Add<DoubleCounter>("DoubleCounter");
		doubleCounter.counterPool = Pool(doubleCounter.transform, "counterPool", null, CounterPrefab<DoubleCounterItem>(c, "DoubleCounterItem").gameObject);

		CoinReward reward = c.Add<CoinReward>("CoinReward");
		reward.button = Composer.Child(reward.transform, "button");
		// The collider makes the reward button tappable.
		reward.button.AddComponent<BoxCollider>();

		GameObject ruby = Host.NewPrefab("ruby");
		ruby.AddComponent<UISprite>().spriteName = "icon_ruby";
		top.poolRuby = Pool(top.transform, "poolRuby", null, ruby);
		top.n_ruby = Composer.Child(top.transform, "n_ruby").AddComponent<NumberUI>();
		top.n_contract = Composer.Child(top.transform, "n_contract").AddComponent<NumberUI>();
		top.icon_achievementNotice = Composer.Child(top.transform, "icon_achievementNotice");
		top.icon_achievementNotice.AddComponent<UISprite>().spriteName = "icon_notice";
		top.icon_albumtNotice = Composer.Child(top.transform, "icon_albumtNotice");
		top.icon_albumtNotice.AddComponent<UISprite>().spriteName = "icon_notice";
		// Starts hidden, so Screen does not list it until the game shows it.
		top.icon_albumtNotice.SetActive(false);

		FeverController fever = c.Add<FeverController>("FeverController");
		Marker(Composer.Child(fever.transform, "spr_fever"), "fever");
		// The fever slider starts empty.
		Composer.Child(fever.transform, "shine_slider").AddComponent<UISlider>().value = 0f;
		c.Add<ComboController>("ComboController");
		EventController events = c.Add<EventController>("EventController");
		events.pool = Pool(events.transform, "pool", events.transform, ItemPrefabs(c));
		// firstCount 0: the pool is given no count up front.
		events.pool.firstCount = 0;

		CatController cats = c.Add<CatController>("CatController");
		CharCat cat = c.Prefab<CharCat>("Cat");
		cat.gameObject.AddComponent<UISprite>().spriteName = "Cat";
		cats.pool = Pool(cats.transform, "pool", cats.transform, cat.gameObject);

		CharController chars = c.Add<CharController>("CharController");
		// Sixteen characters: index 0 is named hero and 1 to 15 are ally1 to ally15. kind is the
		// index cast to CharAlly.KIND.
		for (int i = 0; i <= 15; i++) {
			CharAlly ally = Composer.Child(chars.transform, i == 0 ? "hero" : "ally" + i).AddComponent<CharAlly>();
			ally.kind = (CharAlly.KIND)i;
			// The talk line sits in the bubble that TalkBox shows and hides.
			TalkBox talk = ally.talkBox = Composer.Child(ally.transform, "talkBox").AddComponent<TalkBox>();
			// Two objects are named talkBox: the TalkBox component's object, and inside it the
			// bubble it toggles. The label sits in the inner one, so hiding the bubble hides the
			// text too.
			talk.lb_talk = Composer.Child((talk.talkBox = Composer.Child(talk.transform, "talkBox")).transform, "lb_talk").AddComponent<UILabel>();
		}
		FieldController field = c.Add<FieldController>("FieldController");
		field.fader = Composer.Child(field.transform, "fader");
		// The listener goes straight into field.aniEvent through the out parameter.
		Animation fader = Animated(field.fader, out field.aniEvent);
		fader.playAutomatically = true;
		// A 1 s fade: "FadeOut" fires at 0.5 s and "FadeIn" at the end.
		Clip(fader, "Fade", 1f, 0.5f, "FadeOut", 1f, "FadeIn");
		field.fader.SetActive(false); // shown (and played) by a field change

		c.Add<EffectManager>("EffectManager");
		c.Add<GamePosController>("GamePosController");
		TextNotice notice = c.Add<TextNotice>("TextNotice");
		notice.box = Composer.Child(notice.transform, "box");
		notice.box.AddComponent<Animation>();
		notice.lb_text = Composer.Child(notice.box.transform, "lb_text").AddComponent<UILabel>();
		c.Add<Buff>("Buff");
		c.Add<CameraShake>("CameraShake");

		// The home view holds the buildings; the stage view is what the belt shows.
		gm.goStage = Composer.Child(g, "goStage");
		gm.goHome = Composer.Child(g, "goHome");
		// Passing a parent keeps this off the roots list, but it is still scene-wide. Finish still
		// wires it, because it sits under the GameManager root.
		BuildController builds = c.Add<BuildController>("BuildController", gm.goHome.transform);
		builds.buildList = new List<BuildObject>();
		// Sixteen buildings, build1 to build16. Each is tappable and carries a reward marker.
		for (int i = 1; i <= 16; i++) builds.buildList.Add(Composer.Child(builds.transform, "build" + i).AddComponent<BuildObject>());
		foreach (BuildObject b in builds.buildList) {
			b.gameObject.AddComponent<BoxCollider>();
			Marker(Composer.Child(b.transform, "goReward"), "icon_reward");
		}

		// The bottom tabs, each panel with its list controller and row prefab.
		Transform bt = bot.transform;
		foreach (string tab in new[] { "tg_skill", "tg_ally", "tg_field", "tg_costume", "tg_build", "tg_store" }) {
			GameObject t = Composer.Child(bt, tab);
			// All six toggles share group 1, so turning one on turns the others off.
			t.AddComponent<UIToggle>().group = 1;
			t.AddComponent<Animation>();
			t.AddComponent<BoxCollider>();
		}
		// The skill tab is the one that starts selected.
		bt.Find("tg_skill").GetComponent<UIToggle>().value = true;
		for (int i = 1; i <= 5; i++) Marker(Composer.Child(bt, "notice" + i), "icon_notice");
		SkillListController skills = c.Add<SkillListController>("go_Skill", bt);
		ListItemSkill skillRow = c.Prefab<ListItemSkill>("ListItemSkill");
		skills.listPrefab = skillRow.gameObject;
		// State texts sit in their state's group, shown with it.
		skillRow.lb_levelNeedText.transform.SetParent(skillRow.goLevelNeed.transform, false);
		skillRow.lb_learn.transform.SetParent(skillRow.goLearn.transform, false);
		skillRow.lb_levelUpCost.transform.SetParent(skillRow.goCost.transform, false);
		skillRow.lb_cooltime.transform.SetParent(skillRow.btn_skill_block.transform, false);
		AllyListController allies = c.Add<AllyListController>("go_Ally", bt);
		ListItemAlly allyRow = c.Prefab<ListItemAlly>("ListItemAlly");
		allies.listPrefab = allyRow.gameObject;
		allyRow.lb_lockText.transform.SetParent(allyRow.goDetail_Lock.transform, false);
		CostumeListController costumes = c.Add<CostumeListController>("go_Costume", bt);
		ListItemCostume costumeRow = c.Prefab<ListItemCostume>("ListItemCostume");
		costumes.listPrefab = costumeRow.gameObject;
		Marker(costumeRow.icon_select, "icon_select");
		costumeRow.spr_cost.transform.SetParent(costumeRow.goCost.transform, false);
		costumeRow.lb_cost.transform.SetParent(costumeRow.goCost.transform, false);
		BuildListController buildList = c.Add<BuildListController>("go_Build", bt);
		buildList.listPrefab = c.Prefab<ListItemBuild>("ListItemBuild").gameObject;
		FieldListController fields = c.Add<FieldListController>("go_Field", bt);
		fields.listPrefab = c.Prefab<ListItemField>("ListItemField").gameObject;
		Marker(fields.listPrefab.GetComponent<ListItemField>().icon_select, "icon_select");
		StoreListController store = c.Add<StoreListController>("go_Store", bt);
		store.listPrefab = c.Prefab<ListItemStore>("ListItemStore").gameObject;
		// Each list's parent and grid refer to the same grid object, so rows land under the
		// UIGrid.
		ListRows(skills.transform, out skills.parent, out skills.grid);
		ListRows(allies.transform, out allies.parent, out allies.grid);
		ListRows(costumes.transform, out costumes.parent, out costumes.grid);
		ListRows(buildList.transform, out buildList.parent, out buildList.grid);
		ListRows(fields.transform, out fields.parent, out fields.grid);
		ListRows(store.transform, out store.parent, out store.grid);

		// Popups start inactive; Rebirth too (its Start stops the music).
		Rebirth rebirth = c.Add<Rebirth>("rebirth", g, false);
		rebirth.ani = Animated(rebirth.gameObject, out rebirth.aniEvent);
		rebirth.ani.playAutomatically = true;
		// A 3 s clip: "ScaleUp" fires at 1 s and "FinishAnim" at the end.
		Clip(rebirth.ani, "Rebirth", 3f, 1f, "ScaleUp", 3f, "FinishAnim");

		c.Add<PopupVideo>("popupVideo", g, false);
		c.Add<PopupOption>("popupOption", g, false);
		c.Add<PopupRebirthReward>("popupRebirthReward", g, false);
		PopupLotto lotto = c.Add<PopupLotto>("popupLotto", g, false);
		lotto.numberList = new List<UILabel>();
		lotto.buttonList = new List<GameObject>();
		for (int i = 0; i < 5; i++) {
			// Each card lies face down on its number (drawn above it), so the number shows once the card is turned.
			UILabel number = Composer.Child(lotto.transform, "number" + i).AddComponent<UILabel>();
			// x = 120·i − 240 spaces the five numbers from −240 to 240, 120 apart.
			number.transform.localPosition = new Vector3(120 * i - 240, -200, 0);
			number.gameObject.AddComponent<Animation>();
			lotto.numberList.Add(number);
			GameObject card = Composer.Child(lotto.transform, "card" + i);
			// Each card shares its number's position and has a higher depth. Player.Covered
			// therefore hides the number while the card's sprite is on.
			card.transform.localPosition = number.transform.localPosition;
			UISprite back = card.AddComponent<UISprite>();
			back.spriteName = "lotto_card";
			back.depth = 1;
			card.AddComponent<BoxCollider2D>();
			card.AddComponent<Animation>();
			lotto.buttonList.Add(card);
		}
		lotto.lb_luckyNum = Composer.Child(lotto.transform, "lb_luckyNum").AddComponent<UILabel>();
		lotto.lb_luckyNum.gameObject.AddComponent<Animation>();
		// Each state root holds its own button, so only the buttons of the current state show.
		lotto.btn_try = Composer.Child((lotto.goTry = Composer.Child(lotto.transform, "goTry")).transform, "btn_try");
		lotto.btn_retry = Composer.Child((lotto.goReTry = Composer.Child(lotto.transform, "goReTry")).transform, "btn_retry");
		lotto.btn_closeSuccess = Composer.Child((lotto.goSuccess = Composer.Child(lotto.transform, "goSuccess")).transform, "btn_closeSuccess");
		lotto.btn_closeFail = Composer.Child((lotto.goFail = Composer.Child(lotto.transform, "goFail")).transform, "btn_closeFail");
		c.Add<PopupBuildGet>("popupBuildGet", g, false);
		PopupCloudSave cloud = c.Add<PopupCloudSave>("popupCloudSave", g, false);
		cloud.btn_wall = Wall(cloud, cloud.transform, "btn_wall");
		PopupLanguage language = c.Add<PopupLanguage>("popupLanguage", g, false);
		language.btn_wall = Wall(language, language.transform, "btn_wall");
		PopupBoss boss = c.Add<PopupBoss>("popupBoss", g, false);
		boss.bossManager = Composer.Child(boss.transform, "bossManager").AddComponent<BossManager>();
		BossManager bm = boss.bossManager;
		// The boss popup's wall object also carries the background texture.
		bm.bg = Wall(boss, bm.transform, "bg").AddComponent<UITexture>();
		bm.goSuccess = Composer.Child(bm.transform, "goSuccess");
		Animation success = Animated(bm.goSuccess, out bm.successEvent);
		success.playAutomatically = true;
		Clip(success, "Success", 2f, 2f, "Finish");
		bm.goFail = Composer.Child(bm.transform, "goFail");
		Animation fail = Animated(bm.goFail, out bm.failEvent);
		fail.playAutomatically = true;
		Clip(fail, "Fail", 2f, 2f, "Finish");
		PopupAchievement achievements = c.Add<PopupAchievement>("popupAchievement", g, false);
		achievements.listPrefab = c.Prefab<ListAchievement>("ListAchievement").gameObject;
		PopupAlbumNews news = c.Add<PopupAlbumNews>("popupAlbumNews", g, false);
		news.wall = Wall(news, news.transform, "wall");
		KindGroups(news.transform, out news.combo, out news.comboValue, out news.space, out news.spr_ally);
		news.anim = Animated(Composer.Child(news.transform, "anim"), out news.animEvent);
		Clip(news.anim, "AlbumNews", 1f, 1f, "OpenNews");
		Clip(news.anim, "PopupOpenType1", 0.5f);
		Clip(news.anim, "NewsInAlbum", 1f, 1f, "FinishAnim");
		PopupAlbum album = c.Add<PopupAlbum>("popupAlbum", g, false);
		// Built directly rather than with Prefab so that KindGroups sets its fields first. The
		// Wire that follows then leaves those fields as they are.
		ListAlbum row = Host.NewPrefab("ListAlbum").AddComponent<ListAlbum>();
		KindGroups(row.transform, out row.combo, out row.comboValue, out row.space, out row.spr_ally);
		c.Wire(row, false);
		album.listPrefab = row.gameObject;
		PopupIntro intro = c.Add<PopupIntro>("popupIntro", g, false);
		intro.anim = Animated(Composer.Child(intro.transform, "anim"), out intro.animEvent);
		// A 6 s intro: "Move" fires at 3 s and "FinishIntro" at 6 s.
		Clip(intro.anim, "Intro", 6f, 3f, "Move", 6f, "FinishIntro");
		c.Add<PopupRebirthNotice>("popupRebirthNotice", g, false);
		PopupStatistics statistics = c.Add<PopupStatistics>("popupStatistics", g, false);
		statistics.listPrefab = c.Prefab<ListStatistics>("ListStatistics").gameObject;

		// The wall (blocks the screen while a sequence runs) is down until the game raises it.
		gm.wall = Composer.Child(g, "wall");
		gm.wall.SetActive(false);
		gm.touchPos = Composer.Child(g, "touchPos");
		// The collider lets touches register on touchPos.
		gm.touchPos.AddComponent<BoxCollider>();
		c.Finish();
	}

	/// <summary>A popup's panel is drawn above the game's, and the full-screen wall in it takes every tap beneath.</summary>
	static GameObject Wall(Component popup, Transform parent, string name) {
		// Sets the popup's panel depth to 1, above the game. The collider is sized to the screen
		// and zero deep.
		popup.gameObject.AddComponent<UIPanel>().depth = 1;
		GameObject wall = Composer.Child(parent, name);
		wall.AddComponent<BoxCollider>().size = new Vector3(Screen.width, Screen.height, 0);
		return wall;
	}

	/// <summary>A badge or mark that only shows a sprite, so that the screen lists it while it is on.</summary>
	static void Marker(GameObject go, string sprite) { go.AddComponent<UISprite>().spriteName = sprite; }

	/// <summary>An album's combo group holds its label and its space group (hidden until a kind shows it) its sprite.</summary>
	static void KindGroups(Transform t, out GameObject combo, out UILabel comboValue, out GameObject space, out UISprite spr_ally) {
		combo = Composer.Child(t, "combo");
		comboValue = Composer.Child(combo.transform, "comboValue").AddComponent<UILabel>();
		space = Composer.Child(t, "space");
		spr_ally = Composer.Child(space.transform, "spr_ally").AddComponent<UISprite>();
		space.SetActive(false);
	}

	/// <summary>The rows go under the grid.</summary>
	static void ListRows(Transform panel, out GameObject parent, out UIGrid grid) {
		// The grid is a child named "grid" under the list panel.
		grid = Composer.Child(panel, "grid").AddComponent<UIGrid>();
		parent = grid.gameObject;
	}

	/// <summary>A counter popup: its label, and a clip that sends "FinishAnim" when it ends.</summary>
	static T CounterPrefab<T>(Composer c, string name) where T : Component {
		GameObject go = Host.NewPrefab(name);
		// The listener is returned through an out variable and then stored in the item's
		// animEvent.
		Animation anim = Animated(go, out AnimationEventListener listener);
		// A 1 s "Count" clip that sends "FinishAnim" at its end.
		Clip(anim, "Count", 1f, 1f, "FinishAnim");
		T item = go.AddComponent<T>();
		// Finds the public fields by name: T must declare fields named anim and animEvent, or
		// GetField returns null and SetValue throws. Both are set before Wire, so Wire leaves
		// them.
		typeof(T).GetField("anim").SetValue(item, anim);
		typeof(T).GetField("animEvent").SetValue(item, listener);
		c.Wire(item, false);
		return item;
	}

	/// <summary>The field event items, named as EventController asks the pool for them, with their clips.</summary>
	static GameObject[] ItemPrefabs(Composer c) {
		// Seven event items, pooled in this order.
		List<GameObject> items = new List<GameObject>();
		items.Add(Item<ItemEventNewPaper>(c, "EventNewspaper", a => Clip(a, "NewsPaper", 2f, 2f, "FinishAnim")));
		items.Add(Item<ItemEventBus>(c, "EventBus", a => {
			Clip(a, "EventItemBusIn", 0.5f, 0.5f, "BusIn");
			Clip(a, "EventItemBusOut", 2f, 2f, "FinishAnim");
		}));
		items.Add(Item<ItemEventGiftBox>(c, "EventGiftBox", a => Clip(a, "GiftBox", 2f, 2f, "FinishAnim")));
		// A 12 s clip with five events: "Start" at 1 s, "StealStart" at 2 s, "StealEnd" at 10 s,
		// "haha" at 11 s and "FinishAnim" at 12 s.
		items.Add(Item<ItemEventThief>(c, "EventThief", a => Clip(a, "Thief", 12f, 1f, "Start", 2f, "StealStart", 10f, "StealEnd", 11f, "haha", 12f, "FinishAnim")));
		items.Add(Item<ItemEventLotto>(c, "EventLotto", a => Clip(a, "Lotto", 2f, 1f, "Hit", 2f, "FinishAnim")));
		items.Add(Item<ItemEventRich>(c, "EventRich", a => {
			Clip(a, "EventRichIn", 1f, 1f, "ButtonON");
			Clip(a, "EventRichOut", 1f, 1f, "FinishAnim");
		}));
		items.Add(Item<ItemEventSpaceShip>(c, "EventSpaceShip", a => Clip(a, "SpaceShip", 10f, 10f, "FinishAnim")));
		return items.ToArray();
	}

	static GameObject Item<T>(Composer c, string name, System.Action<Animation> clips) where T : ItemEvent {
		GameObject go = Host.NewPrefab(name);
		T item = go.AddComponent<T>();
		// anim and animEvent are set before Wire, as are btn_item and its collider below.
		item.anim = Animated(go, out item.animEvent);
		clips(item.anim);
		item.btn_item = Composer.Child(go.transform, "btn_item");
		item.btn_item.AddComponent<BoxCollider2D>();
		// Wire creates the remaining fields, such as go_text, so the text clips below can only be
		// added after it.
		c.Wire(item, false);
		ItemEventBus bus = item as ItemEventBus;
		if (bus != null) {
			Clip(bus.go_text.AddComponent<Animation>(), "Text", 1f);
			// The bus item starts untappable.
			bus.btn_item.GetComponent<BoxCollider2D>().enabled = false; // until "BusIn"
		}
		ItemEventRich rich = item as ItemEventRich;
		if (rich != null) Clip(rich.go_text.AddComponent<Animation>(), "Text", 1f);
		return go;
	}
}

/*
 * Plays seeded games through Play and Player and checks each field event kind end to end. Seek
 * starts games from consecutive seeds and quits each one its wanted test rejects, and First uses
 * it to get a game whose first active ItemEvent is of a given kind. Each test then taps, holds or
 * waits simulated seconds on that game. Results are read back from UserData.Instance (coins,
 * rubies, buffs, Statistics counters), from EventController.status and from the texts and active
 * flags of named objects. Until and Hire come unqualified from the static import of Play.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// J30-J36: the field events EventController brings every 30-40 s. The --seed picks the kinds: each test plays new
/// games from the seed that brings its case today on, until one does (so a change in the draws costs time, not a fail).
/// </summary>
public class FieldEventTests {
	const string Lotto = "GameManager/popupLotto/";

	/// <summary>
	/// Returns the first ItemEvent whose object is active in the hierarchy, or null; the tests
	/// treat null as no field item being out and wait on it for an item to appear or leave.
	/// </summary>
	static ItemEvent Item() {
		foreach (ItemEvent e in UnityEngine.Object.FindObjectsOfType<ItemEvent>()) if (e.gameObject.activeInHierarchy) return e;
		return null;
	}

	/// <summary>New games from that seed on, until one brings what the test wants (true from wanted).</summary>
	static Player Seek(int seed, Func<Player, bool> wanted, params string[] more) {
		// Slots 0 and 1 hold the seed pair and the extra arguments follow: with seed 6, n = 0 and
		// more = {"--ads", "off"} the game gets --seed 6 --ads off.
		string[] args = new string[more.Length + 2];
		more.CopyTo(args, 2);
		args[0] = "--seed";
		// Seeds seed to seed + 39 are tried in order; a game that does not bring the case is quit
		// before the next starts, so only the returned game is left running, and after 40 misses
		// the exception below fails the test.
		for (int n = 0; n < 40; n++) {
			args[1] = (seed + n).ToString();
			Player p = Play.Start(Play.NewData(), args);
			// wanted may play the game on with taps and waits, and an assertion inside it fails
			// the test at once instead of moving to the next seed; the game comes back in the
			// state wanted left it.
			if (wanted(p)) return p;
			p.Quit();
		}
		throw new Exception("no seed from " + seed + " brings the case");
	}

	/// <summary>
	/// The item is read again after Until, so a game where Until ends with no item out counts as
	/// not bringing the kind instead of failing on null.
	/// </summary>
	static bool Brings(Player p, ItemEvent.KIND kind) {
		Until(p, () => Item() != null);
		return Item() != null && Item().kind == kind;
	}

	/// <summary>A new game whose first item is of that kind.</summary>
	static Player First(ItemEvent.KIND kind, int seed, params string[] more) { return Seek(seed, p => Brings(p, kind), more); }

	/// <summary>
	/// The item's button counts as on while its BoxCollider2D is enabled; the bus and pig tests
	/// watch this to see when a tap can land.
	/// </summary>
	static bool ButtonOn(ItemEvent e) { return e.btn_item.GetComponent<BoxCollider2D>().enabled; }
	static long Coin() { return (long)UserData.Instance.coin; }
	/// <summary>
	/// Leading X characters are dropped and group separators accepted: "X3" gives 3, and under a
	/// culture whose separator is a comma "1,500" gives 1500.
	/// </summary>
	static int Number(Player p, string path) { return int.Parse(p.Text(path).TrimStart('X'), NumberStyles.AllowThousands); }
	static Statistics Stats { get { return UserData.Instance.statistics; } }

	[Fact]
	public void J30_newspaper_offers_a_video_that_pays_2_to_7_rubies() {
		Player p = First(ItemEvent.KIND.NEWS_PAPER, 2);
		Assert.True(p.Tap("EventController/EventNewspaper/btn_item"));
		Assert.True(p.Tap("GameManager/popupVideo/btn_show"));
		// The video shows up only as a printed line that starts with "Ad: " and mentions video.
		Assert.Contains(Host.Printed, l => l.StartsWith("Ad: ") && l.Contains("video"));
		p.Wait(4);
		Assert.InRange((int)UserData.Instance.ruby, 2, 7);
		Assert.Equal(1, (int)Stats.TotalNewsPaper);
	}

	[Fact]
	public void J30_without_a_video_the_newspaper_is_not_drawn() {
		// Seed 2 brings the newspaper first while a video is ready (above).
		Player p = Play.Start(Play.NewData(), "--seed", "2", "--ads", "off");
		Until(p, () => Item() != null);
		// Any kind but the newspaper passes; the test does not pin which one comes instead.
		Assert.NotEqual(ItemEvent.KIND.NEWS_PAPER, Item().kind);
	}

	[Fact]
	public void J30_J34_video_popup_closed_by_the_back_key_and_lotto_by_another_popup_let_the_events_go_on() {
		foreach (string popup in new[] { "popupVideo", "popupLotto" }) {
			// Lotto games come from seed 11 and video games from the newspaper at seed 2; the
			// lotto popup is closed by opening and closing the option popup, the video popup by
			// the escape key.
			bool lotto = popup == "popupLotto";
			Player p = First(lotto ? ItemEvent.KIND.LOTTO : ItemEvent.KIND.NEWS_PAPER, lotto ? 11 : 2);
			p.Tap("EventController/" + Item().name + "/btn_item");
			Assert.Equal(EventController.STATUS.EVENT, EventController.status);
			if (lotto) {
				p.Tap("TopUI/btn_option");
				p.Tap("GameManager/popupOption/btn_close");
			} else p.Key("escape");
			Assert.False(Player.Find("GameManager/" + popup).activeSelf);
			Assert.False(Defines.backspacePopup); // no popup left open
			Assert.Equal(EventController.STATUS.NORMAL, EventController.status);
			// 45 seconds covers the 30 to 40 second gap between events, so a new item shows the
			// events went on.
			Until(p, () => Item() != null, 45);
			Assert.NotNull(Item());
			p.Quit();
		}
	}

	[Fact]
	public void J31_lucky_bus_tapped_makes_every_target_a_gold_coin_on_a_faster_belt_while_it_stays() {
		Player p = First(ItemEvent.KIND.BUS, 18);
		ItemEvent bus = Item();
		Assert.False(p.Tap("EventController/EventBus/btn_item")); // not before it has arrived
		// Up to 5 s for the collider to turn on, which is when the bus has arrived.
		Until(p, () => ButtonOn(bus), 5);
		p.Wait(2); // most of its 3 s stay is left for the tap
		Assert.True(p.Tap("EventController/EventBus/btn_item"));
		p.Wait(1);
		GameTarget[] targets = UnityEngine.Object.FindObjectsOfType<GameTarget>();
		Assert.All(targets, t => Assert.Equal(GameTarget.KIND.COIN4, t.kind));
		// The belt speed during the bus is kept so that, once the bus has left, the speed can be
		// checked to be this divided by 1.5 to three decimals: 3 becomes 2.
		float fast = targets[0].speed;
		Assert.Equal(1, (int)Stats.TotalLuckyBus);
		Until(p, () => Item() == null, 10);
		Assert.Null(Item());
		Assert.Equal(fast / 1.5f, UnityEngine.Object.FindObjectsOfType<GameTarget>()[0].speed, 3);
	}

	[Fact]
	public void J31_J35_lucky_bus_and_rich_pig_left_alone_leave_without_paying() {
		// Both kinds run the same checks in separate games, the bus from seed 18 and the pig from
		// seed 9; the button is awaited on and then off again, so the later tap must fail.
		foreach (ItemEvent.KIND kind in new[] { ItemEvent.KIND.BUS, ItemEvent.KIND.RICH }) {
			Player p = First(kind, kind == ItemEvent.KIND.BUS ? 18 : 9);
			ItemEvent item = Item();
			Until(p, () => ButtonOn(item), 5);
			Until(p, () => !ButtonOn(item), 5);
			Assert.False(p.Tap("EventController/" + item.name + "/btn_item"));
			Until(p, () => Item() == null, 5);
			Assert.Null(Item());
			Assert.Equal(EventController.STATUS.NORMAL, EventController.status);
			// Summing both counters checks that neither kind was paid, whichever one ran.
			Assert.Equal(0, (int)Stats.TotalLuckyBus + (int)Stats.TotalRich);
			// At least one target must not be a gold coin, so the bus's all-gold effect never
			// started.
			Assert.Contains(UnityEngine.Object.FindObjectsOfType<GameTarget>(), t => t.kind != GameTarget.KIND.COIN4);
			p.Quit();
		}
	}

	[Fact]
	public void J32_gift_box_gives_one_random_buff_for_10_seconds() {
		Player p = First(ItemEvent.KIND.GIFT_BOX, 12);
		Assert.True(p.Tap("EventController/EventGiftBox/btn_item"));
		// Assert.Single checks that there is exactly one buff and returns it; its ID must lie in
		// 2..5.
		Skill buff = Assert.Single(UserData.Instance.buffList);
		Assert.InRange(buff.ID, 2, 5);
		Assert.Equal(1, (int)Stats.TotalGiftBox);
		Assert.True(Player.Find("TextNotice/box").activeSelf);
		// At 9.5 s the buff is still held and by 10.5 s it is gone, bracketing its 10 s life.
		p.Wait(9.5f);
		Assert.Single(UserData.Instance.buffList);
		p.Wait(1);
		Assert.Empty(UserData.Instance.buffList);
	}

	[Fact]
	public void J33_thief_caught_gives_the_coins_back_with_its_take() {
		Player p = First(ItemEvent.KIND.THIEF, 6);
		ItemEventThief thief = (ItemEventThief)Item();
		// 4 s lets the thief take coins, so its take is over 100 by the time it is caught.
		p.Wait(4);
		long before = Coin();
		Assert.True(p.Tap("EventController/CharacterPanel/EventThief/btn_item"));
		Assert.True(thief.totalGold > 100);
		Assert.Equal(1, (int)Stats.TotalThief);
		Assert.Equal("Thief caught!", p.Text("GameManager/popupAlbumNews/lb_news_detail"));
		p.Wait(1);
		p.Tap("GameManager/popupAlbumNews/btn_close");
		p.Wait(3);
		// The gain over the coins held before the catch must reach the take less 5; the message
		// shows all three numbers if it does not.
		Assert.True(Coin() - before >= thief.totalGold - 5, Coin() + " " + before + " " + thief.totalGold);
	}

	[Fact]
	public void J33_thief_left_alone_runs_off_with_the_coins() {
		Player p = First(ItemEvent.KIND.THIEF, 6);
		long before = Coin();
		// 13 s lets the thief leave on its own; fewer coins than before and no catch counted mean
		// it got away.
		Until(p, () => Item() == null, 13);
		Assert.Null(Item());
		Assert.True(Coin() < before);
		Assert.Equal(0, (int)Stats.TotalThief);
	}

	[Fact]
	public void J33_thief_stop_bought_in_the_store_catches_the_thief_by_itself() {
		// Each seeded game first goes through the option popup's facebook button and then the
		// store, where the buy must add buff 100, and only then waits for the first item, so the
		// kept game has a thief coming while that buff is held.
		Player p = Seek(6, q => {
			q.Tap("TopUI/btn_option");
			q.Tap("GameManager/popupOption/btn_facebook");
			q.Wait(1.5f);
			q.Tap("GameManager/popupOption/btn_close");
			q.Wait(3);
			q.Tap("BotUI/tg_store");
			Assert.True(q.Tap("BotUI/go_Store/grid/ListItemStore(Clone)[3]/btn_buy"));
			Assert.Contains(UserData.Instance.buffList, s => s.ID == 100);
			return Brings(q, ItemEvent.KIND.THIEF);
		});
		// No tap is made: 1.5 s later the catch must already be counted.
		p.Wait(1.5f);
		Assert.Equal(1, (int)Stats.TotalThief);
	}

	static void TapCards(Player p, bool lucky, int count) {
		// Reads the lucky number once, then walks the five cards and taps those whose number
		// matches it (lucky) or differs from it (not lucky), at most count of them; with lucky
		// false and count 3, the first three non-matching cards are tapped.
		string luckyNum = p.Text(Lotto + "lb_luckyNum");
		for (int i = 0; i < 5 && count > 0; i++) {
			if ((p.Text(Lotto + "number" + i) == luckyNum) != lucky) continue;
			Assert.True(p.Tap(Lotto + "card" + i));
			count--;
		}
	}

	[Fact]
	public void J34_lotto_takes_the_price_and_the_lucky_card_wins_price_times_multiplier() {
		Player p = First(ItemEvent.KIND.LOTTO, 11);
		Assert.True(p.Tap("EventController/EventLotto/btn_item"));
		// Both numbers are read from the labels before paying; the reward must be the price times
		// the lb_add multiplier, so 500 and X3 give 1500.
		int price = Number(p, Lotto + "lb_price"), reward = Number(p, Lotto + "lb_rewardValue");
		Assert.Equal(price * Number(p, Lotto + "lb_add"), reward);
		long before = Coin();
		Assert.True(p.Tap(Lotto + "goTry/btn_try"));
		Assert.Equal(before - price, Coin());
		// While the cards are face down no number object shows in the popup's screen listing;
		// after one wrong tap the numbers show.
		Assert.DoesNotContain("/number", p.Screen(Lotto)); // face down
		TapCards(p, false, 1);
		Assert.Contains("/number", p.Screen(Lotto));
		// One miss leaves two of the three tries.
		Assert.Equal("Tries left: 2", p.Text(Lotto + "lb_remainCount"));
		TapCards(p, true, 1);
		Assert.True(Player.Find(Lotto + "goSuccess").activeSelf);
		p.Wait(1);
		// Only a lower bound is checked, so other coin income during that second does not fail the
		// test.
		Assert.True(Coin() >= before - price + reward);
		Assert.True(p.Tap(Lotto + "goSuccess/btn_closeSuccess"));
		Assert.Equal(EventController.STATUS.NORMAL, EventController.status);
	}

	[Fact]
	public void J34_three_misses_offer_a_retry_video_or_end_without_one() {
		Player p = First(ItemEvent.KIND.LOTTO, 11);
		p.Tap("EventController/EventLotto/btn_item");
		p.Tap(Lotto + "goTry/btn_try");
		// Three misses use up every try; the retry video then gives one try back after 4 s.
		TapCards(p, false, 3);
		Assert.True(p.Tap(Lotto + "goReTry/btn_retry"));
		p.Wait(4);
		Assert.Equal("Tries left: 1", p.Text(Lotto + "lb_remainCount"));
		p.Quit();

		// The second half needs a lotto game with ads off, found from seed 6; there no retry is
		// offered and the fail panel ends the event.
		p = First(ItemEvent.KIND.LOTTO, 6, "--ads", "off");
		p.Tap("EventController/EventLotto/btn_item");
		p.Tap(Lotto + "goTry/btn_try");
		TapCards(p, false, 3);
		Assert.False(Player.Find(Lotto + "goReTry").activeSelf);
		Assert.True(p.Tap(Lotto + "goFail/btn_closeFail"));
		Assert.Equal(EventController.STATUS.NORMAL, EventController.status);
	}

	[Fact]
	public void J34_too_few_coins_for_the_lotto_shows_the_notice_and_takes_nothing() {
		Player p = First(ItemEvent.KIND.LOTTO, 11);
		p.Tap("EventController/EventLotto/btn_item");
		// The price is at most the coins held when the ticket opened; a level-up spends some of them.
		Assert.True(p.Tap("BotUI/go_Skill/grid/ListItemSkill(Clone)/btn_levelup"));
		long before = Coin();
		// The try must be refused with the notice, leaving the coins unchanged and the try panel
		// still open.
		Assert.True(p.Tap(Lotto + "goTry/btn_try"));
		Assert.Contains("Not enough coins", p.Text("SceneManager/NoticePopup/lb_text"));
		Assert.Equal(before, Coin());
		Assert.True(Player.Find(Lotto + "goTry").activeSelf);
	}

	[Fact]
	public void J35_rich_pig_tapped_gives_coins_for_each_press_for_5_seconds() {
		Player p = First(ItemEvent.KIND.RICH, 9);
		ItemEvent pig = Item();
		Until(p, () => ButtonOn(pig), 5);
		Assert.True(p.Tap("EventController/EventRich/btn_item"));
		long before = Coin();
		// 20 presses of 0.05 s each, one simulated second in all; the pig must pay at least one
		// coin per press.
		for (int i = 0; i < 20; i++) p.Hold("EventController/EventRich/btn_buttonPos", 0.05f);
		p.Wait(1);
		Assert.True(Coin() - before >= 20, (Coin() - before).ToString());
		Assert.Equal(1, (int)Stats.TotalRich);
		Until(p, () => Item() == null, 5);
		Assert.Equal("The rich pig drops by!", p.Text("GameManager/popupAlbumNews/lb_news_detail"));
	}

	[Fact]
	public void J35_after_a_catch_the_next_rich_pig_still_waits_3_seconds() {
		Player p = Seek(9, q => {
			// In each game the first pig is caught with three presses, left to go, and its news
			// popup closed; the game is kept only if the next active item is that same ItemEvent
			// object.
			if (!Brings(q, ItemEvent.KIND.RICH)) return false;
			ItemEvent first = Item();
			Until(q, () => ButtonOn(first), 5);
			q.Tap("EventController/EventRich/btn_item");
			for (int i = 0; i < 3; i++) q.Hold("EventController/EventRich/btn_buttonPos", 0.1f);
			Until(q, () => Item() == null, 10);
			q.Wait(2);
			q.Tap("GameManager/popupAlbumNews/btn_close");
			Until(q, () => Item() != null);
			return Item() == first;
		});
		ItemEvent pig = Item();
		Until(p, () => ButtonOn(pig), 5);
		// 2.5 s after the button turns on the tap must still land, and the counter must then be 2
		// for the two catches.
		p.Wait(2.5f);
		Assert.True(p.Tap("EventController/EventRich/btn_item"));
		Assert.Equal(2, (int)Stats.TotalRich);
	}

	[Fact]
	public void J36_spaceship_shot_down_pays_coins_and_the_ally_stays() {
		Player p = Play.Start(Play.NewData(), "--seed", "31");
		// Instead of Seek this uses seed 31 and Hire, waits until no item is out, and then makes
		// the spaceship directly with a MAKE broadcast, so no seed has to draw it.
		Hire(p);
		Until(p, () => Item() == null);
		EventManager.Broadcast(ItemEvent.EVENT.MAKE, ItemEvent.KIND.SPACE_SHIP);
		p.Wait(4);
		// Ally1 is in space while the ship is out; shooting the ship down clears that, and the
		// ally's object stays active.
		Assert.True(Ally1.isSpace);
		long before = Coin();
		Assert.True(p.Tap("EventController/EventSpaceShip/btn_item"));
		Assert.False(Ally1.isSpace);
		Assert.True(Player.Find("CharController/ally1").activeSelf);
		p.Wait(3);
		// At least 2000 coins must arrive within 3 s of the shot.
		Assert.True(Coin() - before >= 2000);
	}
}

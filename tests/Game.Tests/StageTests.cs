/*
 * Drives the running game through a Player to check stage rules: catching targets on the belt,
 * coin payouts, special targets, fever, cats, allies, the wallet and talk boxes. The helpers read
 * the live scene. Belt lists the playing targets under TargetController, and InZone keeps those
 * within half the zone sprite's width of x 100. Catch and CatchAll wait frame by frame until a
 * target sits within 4 units of x 100, then tap touchPos. Counter reads the popup label nearest a
 * world x. After taps and waits, the tests check state directly on UserData.Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>J12-J20: the stage. Targets are caught by tapping touchPos when they sit in the zone (x 100).</summary>
public class StageTests {
	const string Touch = "GameManager/touchPos";
	const string Row1 = "BotUI/go_Ally/grid/ListItemAlly(Clone)";

	/// <summary>
	/// Each test gets fresh save data from Play.NewData and passes the seed as a command-line style
	/// pair.
	/// </summary>
	static Player Start(string seed) { return Play.Start(Play.NewData(), "--seed", seed); }

	/// <summary>
	/// Read on every call, so the zone bounds follow the sprite's current width.
	/// </summary>
	static float Width { get { return Player.Find("TargetController/spr_zone").GetComponent<UISprite>().width; } }
	static List<GameTarget> Belt() { return Player.Find("TargetController").GetComponentsInChildren<GameTarget>(false).Where(t => t.isPlay).ToList(); }
	/// <summary>
	/// For example, with a width of 60, targets whose local x is from 70 to 130 count as in the
	/// zone.
	/// </summary>
	static List<GameTarget> InZone() { return Belt().FindAll(t => Math.Abs(X(t) - 100) <= Width / 2); }
	static float X(Component c) { return c.transform.localPosition.x; }

	/// <summary>Waits until a lone target of that kind is mid-zone (any kind when null) and taps.</summary>
	static GameTarget Catch(Player p, GameTarget.KIND? kind = null, Func<GameTarget, bool> want = null) {
		// got is recomputed on every poll, so a target that matched earlier but has since drifted
		// or been joined by another is not returned. If Until gives up, the assert fails before
		// any tap.
		GameTarget got = null;
		Assert.True(Until(p, () => {
			List<GameTarget> z = InZone();
			// A match needs exactly one target in the zone, the requested kind and filter, and a
			// distance under 4 from x 100. Two targets in the zone give null even when one of them
			// is centred.
			got = z.Count == 1 && (kind == null || z[0].kind == kind) && (want == null || want(z[0])) && Math.Abs(X(z[0]) - 100) < 4 ? z[0] : null;
			return got != null;
		}));
		p.Tap(Touch);
		return got;
	}

	/// <summary>Catches every target that comes until done; album newspapers are closed.</summary>
	static void CatchAll(Player p, Func<bool> done) {
		// t grows by 1/30 on every pass, taps included, so the 400 limit caps the loop at 12,000
		// passes rather than measuring game time exactly.
		for (float t = 0; !done(); t += 1 / 30f) {
			Assert.True(t < 400, "timed out");
			// Unlike Catch, this taps whenever any zone target is near the centre, even with
			// others beside it; otherwise it advances one frame.
			if (InZone().Any(t => Math.Abs(X(t) - 100) < 4)) p.Tap(Touch); else p.Wait(1 / 30f);
		}
	}

	/// <summary>The counter popup shown nearest that x.</summary>
	static string Counter(string root, float x) {
		// Compares world x (transform.position), while X uses localPosition. First throws when no
		// active NumberUI exists under root.
		return Player.Find(root).GetComponentsInChildren<NumberUI>(false).OrderBy(n => Math.Abs(n.transform.position.x - x)).First().GetComponent<UILabel>().text;
	}

	static bool News(string text) {
		// True only while the popup is active and the detail label matches the text exactly.
		GameObject news = Player.Find("GameManager/popupAlbumNews");
		return news.activeSelf && Player.Find("GameManager/popupAlbumNews/lb_news_detail").GetComponent<UILabel>().text == text;
	}

	static void CloseNews(Player p) {
		p.Wait(1.5f);
		p.Tap("GameManager/popupAlbumNews/btn_close");
		p.Wait(1.5f);
	}

	[Fact]
	public void J12_coins_pay_power_times_bonus_times_size_when_they_land() {
		// The first catch with seed 1 is a COIN3. Its counter shows 10 at once, but the wallet
		// stays 0 until the coin lands about 0.8 s after the tap.
		Player p = Start("1");
		Assert.Equal(GameTarget.KIND.COIN3, Catch(p).kind);
		p.Wait(0.3f);
		Assert.Equal("10", Counter("CoinCounter", 100));
		Assert.Equal(0, (long)UserData.Instance.coin);
		p.Wait(0.5f);
		Assert.Equal(10, (long)UserData.Instance.coin);
		// The payouts 2, 6, 10 and 20 are each twice the kind's entry in Size (1, 3, 5, 10).
		foreach (var (kind, pay) in new[] { (GameTarget.KIND.COIN, "2"), (GameTarget.KIND.COIN2, "6"), (GameTarget.KIND.COIN4, "20") }) {
			Catch(p, kind);
			p.Wait(0.1f);
			Assert.Equal(pay, Counter("CoinCounter", 100));
		}
	}

	[Fact]
	public void J12_ruby_booster_cat_and_bomb() {
		Player p = Start("1");
		var left = new List<GameTarget.KIND> { GameTarget.KIND.RUBY, GameTarget.KIND.BOOSTER, GameTarget.KIND.CAT, GameTarget.KIND.BOMB };
		while (left.Count > 0) {
			// The filter takes whichever remaining kind arrives next, so the cases run in arrival
			// order and each kind is checked once.
			GameTarget caught = Catch(p, null, t => left.Contains(t.kind));
			left.Remove(caught.kind);
			switch (caught.kind) {
				case GameTarget.KIND.BOMB:
					Assert.Equal(1, UserData.Instance.statistics.TotalBomb);
					// A caught bomb clears every belt target within 290 units of the zone centre.
					Assert.DoesNotContain(Belt(), t => Math.Abs(X(t) - 100) < 290);
					// the bomb drops off the belt too, and only then goes back to the pool
					Assert.True(caught.gameObject.activeSelf);
					p.Wait(0.7f);
					Assert.False(caught.gameObject.activeSelf);
					break;
				case GameTarget.KIND.BOOSTER:
					// A booster raises belt speed from 100 to 150 for about 5 seconds.
					Assert.All(Belt(), t => Assert.Equal(150, t.speed));
					p.Wait(5.1f);
					Assert.All(Belt(), t => Assert.Equal(100, t.speed));
					break;
				case GameTarget.KIND.RUBY:
					p.Wait(1);
					Assert.Equal("1", p.Text("TopUI/n_ruby"));
					break;
				case GameTarget.KIND.CAT:
					p.Wait(0.1f);
					Assert.Single(Player.Find("CatController").GetComponentsInChildren<CharCat>(false));
					break;
			}
		}
	}

	/// <summary>
	/// Target sizes used to predict payouts. Two-at-once only waits for kinds listed here.
	/// </summary>
	static readonly Dictionary<GameTarget.KIND, int> Size = new Dictionary<GameTarget.KIND, int> {
		{ GameTarget.KIND.COIN, 1 }, { GameTarget.KIND.COIN2, 3 }, { GameTarget.KIND.COIN3, 5 }, { GameTarget.KIND.COIN4, 10 } };

	[Fact]
	public void J12_two_at_once_pay_the_double_bonus() {
		Player p = Start("1");
		// A booster is caught first, before waiting for two coins to share the zone.
		Catch(p, GameTarget.KIND.BOOSTER);
		Assert.True(Until(p, () => InZone().Count == 2 && InZone().All(t => Size.ContainsKey(t.kind))));
		GameTarget right = InZone().OrderBy(t => -X(t)).First();
		p.Tap(Touch);
		Assert.Empty(InZone());
		// One tap empties the zone, and the double counter pays twice the right-hand target's
		// size. For example, a COIN3 on the right shows "10".
		Assert.Equal((2 * Size[right.kind]).ToString(), Counter("DoubleCounter", 100));
	}

	[Fact]
	public void J12_a_tap_with_nothing_in_the_zone_misses() {
		Player p = Start("1");
		// Three catches build a combo of 3 before the deliberate miss.
		for (int i = 0; i < 3; i++) Catch(p);
		Assert.True(Until(p, () => InZone().Count == 0 && Belt().Any(t => X(t) > 0 && X(t) < 50)));
		// The target nearest the zone from the left, which arrives after the miss.
		GameTarget next = Belt().Where(t => X(t) < 50).OrderBy(t => -X(t)).First();
		float gauge = Player.Find("FeverController/slider").GetComponent<UISlider>().value;
		p.Tap(Touch);
		// A tap with an empty zone drops the fever gauge by more than 0.19.
		Assert.True(gauge - Player.Find("FeverController/slider").GetComponent<UISlider>().value > 0.19f);
		Assert.Equal(GameTarget.KIND.COIN, next.kind);
		p.Wait(0.1f);
		// That COIN later pays "1" at its own position, against "2" for a caught COIN.
		Assert.Equal("1", Counter("CoinCounter", X(next)));
		Catch(p);
		Catch(p);
		// The miss resets the combo. Two more catches reach only 2, so the top stays 3; without a
		// reset it would be 5.
		Assert.Equal(3, UserData.Instance.statistics.TopCombo);
	}

	[Fact]
	public void J13_the_belt_runs_at_the_field_speed_and_pays_base_at_the_end() {
		string data = Play.NewData();
		Player p = Play.Start(data, "--seed", "1");
		Assert.True(Until(p, () => Belt().Count > 0));
		GameTarget first = Belt()[0];
		float x = X(first);
		p.Wait(1);
		// Over one second the target moves 100 units, compared to one decimal place.
		Assert.Equal(100, X(first) - x, 1);
		Assert.Equal(GameTarget.KIND.COIN3, first.kind);
		Assert.True(Until(p, () => !first.gameObject.activeSelf));
		p.Wait(0.1f);
		// An uncaught COIN3 pays its base 5 near x 260, half of what catching it paid.
		Assert.Equal("5", Counter("CoinCounter", 260));
		GameTarget booster = null;
		Assert.True(Until(p, () => (booster = Belt().Find(t => t.kind == GameTarget.KIND.BOOSTER && X(t) > 390)) != null));
		p.Wait(0.2f);
		// A booster that reaches the end just disappears. Only catching it changes speed.
		Assert.False(booster.gameObject.activeSelf);

		// Moving the current field to the second, cleared field before restarting with the same
		// data raises belt speed from 100 to 120.
		UserData.Instance.fieldList[0].isHere = false;
		UserData.Instance.fieldList[1].isHere = UserData.Instance.fieldList[1].isClear = true;
		p.Quit();
		p = Play.Start(data, "--seed", "1");
		Assert.True(Until(p, () => Belt().Count > 0));
		Assert.Equal(120, Belt()[0].speed);
	}

	[Fact]
	public void J14_combo_past_100_gets_the_album_and_achievement() {
		Player p = Start("1");
		CatchAll(p, () => Player.Find("GameManager/popupAlbumNews").activeSelf);
		Assert.True(News("100 combo!"));
		// Tap returns false because the newspaper blocks the touch area.
		Assert.False(p.Tap(Touch)); // the newspaper's wall takes it
		Assert.Equal(100, UserData.Instance.statistics.TopCombo);
		Assert.True(UserData.Instance.achievement.Find(a => a.kind == KiwiCommon.ACHIEVEMENT_KIND.COMBO_100).isComplete);
		CloseNews(p);
		Catch(p);
		// The combo carries on past the popup instead of restarting.
		Assert.Equal(101, UserData.Instance.statistics.TopCombo);
	}

	[Fact]
	public void J15_fever_at_full_gauge_darkens_and_speeds_the_belt_then_drains() {
		Player p = Start("1");
		UITexture field = Player.Find("FieldController/tex_field").GetComponent<UITexture>();
		// The screen dump shows an empty gauge at the start.
		Assert.Contains("shine_slider: slider=0.00", p.Run("screen FeverController"));
		CatchAll(p, () => FeverController.status == FeverController.STATUS.FEVER);
		Assert.Contains("FeverController/spr_fever: sprite=fever", p.Run("screen FeverController"));
		Assert.Equal(1, UserData.Instance.statistics.TotalFever);
		Assert.NotEqual(Color.white, field.color);
		p.Wait(0.1f);
		Assert.All(Belt(), t => Assert.Equal(150, t.speed));
		// The 11 is the wait limit passed to Until for fever to drain back to NORMAL.
		Assert.True(Until(p, () => FeverController.status == FeverController.STATUS.NORMAL, 11));
		Assert.Equal(Color.white, field.color);
		Assert.DoesNotContain("spr_fever", p.Run("screen FeverController"));
		Assert.All(Belt(), t => Assert.Equal(100, t.speed));
		// Draining does not count a second fever.
		Assert.Equal(1, UserData.Instance.statistics.TotalFever);
	}

	[Fact]
	public void J16_cats_gather_to_ten_and_the_tenth_completes_the_achievement() {
		// Seed 8 is used here instead of 1.
		Player p = Start("8");
		Func<int> cats = () => Player.Find("CatController").GetComponentsInChildren<CharCat>(false).Length;
		var seen = new List<string>();
		CharCat first = null;
		while (UserData.Instance.statistics.TotalCat < 10) {
			Catch(p, GameTarget.KIND.CAT);
			// Only the first iteration sets this, and Single asserts that exactly one cat is
			// active after the first catch.
			first = first ?? Player.Find("CatController").GetComponentsInChildren<CharCat>(false).Single();
			if (!Player.Find("GameManager/popupAlbumNews").activeSelf) continue;
			// Each newspaper is recorded with the active cat count at that moment, so the first
			// entry shows five cats together.
			seen.Add(cats() + " " + Player.Find("GameManager/popupAlbumNews/lb_news_detail").GetComponent<UILabel>().text);
			CloseNews(p);
		}
		Assert.Equal("5 Five cats show up!", seen[0]);
		Assert.All(Player.Find("CatController").GetComponentsInChildren<CharCat>(false), c => Assert.InRange(X(c), -270, 270)); // each in a slot
		Assert.True(UserData.Instance.achievement.Find(a => a.kind == KiwiCommon.ACHIEVEMENT_KIND.EVENT_CAT_10).isComplete);
		// The first cat leaves within 310 s.
		Assert.True(Until(p, () => !first.gameObject.activeSelf, 310));
	}

	[Fact]
	public void J17_a_hired_ally_earns_every_cooltime_with_the_ally_tab_closed() {
		string data = Play.NewData();
		Player p = Play.Start(data, "--seed", "1");
		Hire(p);
		p.Quit();
		// After a restart the skill tab is open and no target reaches the belt end in the first 7 s.
		p = Play.Start(data, "--seed", "1");
		// After the restart, a wait of 6 s adds exactly one payment of the ally's coinPower, which
		// is 5.
		long coin = UserData.Instance.coin;
		p.Wait(6);
		Assert.Equal(coin + Ally1.coinPower, (long)UserData.Instance.coin);
		Assert.Equal(5, Ally1.coinPower);
		// The remaining time label reads like "3.2s".
		Assert.Matches(@"^\d\.\ds$", p.Text(Row1 + "/lb_remainTime"));
	}

	/// <summary>
	/// Returns an empty string while the notice is hidden, so the Contains checks fail in that
	/// case.
	/// </summary>
	static string Notice(Player p) { return Player.Find("SceneManager/NoticePopup").activeSelf ? p.Text("SceneManager/NoticePopup/lb_text") : ""; }

	[Fact]
	public void J18_poison_is_cured_with_rubies_only_when_there_are_enough() {
		Player p = Start("1");
		Hire(p);
		Catch(p, GameTarget.KIND.POISON);
		Assert.True(Ally1.isPoison);
		Assert.Equal("I feel sick...", p.Text("CharController/ally1/talkBox/talkBox/lb_talk"));
		// While poisoned, the level-up cost reads 6.
		Assert.Equal("6", p.Text(Row1 + "/lb_levelUpCost"));
		float left = Ally1.remainTime;
		p.Wait(6);
		// Poison freezes the ally's cooldown.
		Assert.Equal(left, Ally1.remainTime);

		Assert.True(p.Tap(Row1 + "/btn_levelup"));
		Assert.Contains("Not enough rubies.", Notice(p));
		p.Tap("SceneManager/NoticePopup/buttonOk");
		// Computed before the broadcast adds 6, so the final check means the 6 added rubies were
		// all spent on the vaccine.
		int ruby = UserData.Instance.ruby + 6;
		EventManager.Broadcast<int>(GameRuby.EVENT.ADD, 6);
		Assert.True(p.Tap(Row1 + "/btn_levelup"));
		Assert.Contains("Buy a vaccine with rubies?", Notice(p));
		p.Tap("SceneManager/NoticePopup/buttonYes");
		Assert.False(Ally1.isPoison);
		Assert.Equal(ruby - 6, (int)UserData.Instance.ruby);
		p.Wait(6);
		// Once cured, the cooldown runs again.
		Assert.NotEqual(left, Ally1.remainTime);
	}

	[Fact]
	public void J18_an_ally_left_alone_falls_asleep_and_wakes_on_tap() {
		Player p = Start("1");
		Hire(p);
		// Left untouched, the ally falls asleep within 310 s and stops counting as live.
		Assert.True(Until(p, () => Ally1.isSleep, 310));
		Assert.False(Ally1.GetLive());
		Assert.True(p.Tap(Row1 + "/btn_levelup"));
		Assert.False(Ally1.isSleep);
		Assert.True(Ally1.GetLive());
		Assert.True(Player.Find(Row1 + "/slider").activeSelf);
	}

	[Fact]
	public void J18_an_abducted_ally_is_bought_back_with_coins() {
		Player p = Start("1");
		Hire(p);
		EventManager.Broadcast(ItemEvent.EVENT.MAKE, ItemEvent.KIND.SPACE_SHIP);
		Assert.True(Until(p, () => Ally1.isSpace, 30));
		Assert.False(Player.Find("CharController/ally1").activeSelf);
		Assert.True(Until(p, () => Player.Find("GameManager/popupAlbumNews").activeSelf, 15));
		CloseNews(p);
		// The buy-back cost is 10 coins.
		Assert.Equal("10", p.Text(Row1 + "/lb_levelUpCost"));
		// Buys skill levels until the button refuses, leaving fewer than 10 coins.
		while (p.Tap("BotUI/go_Skill/grid/ListItemSkill(Clone)/btn_levelup")) { }
		Assert.True(UserData.Instance.coin < 10);
		Assert.True(p.Tap(Row1 + "/btn_levelup"));
		Assert.Contains("Not enough coins.", Notice(p));
		p.Tap("SceneManager/NoticePopup/buttonOk");
		Assert.True(Ally1.isSpace);
		// A refused buy-back leaves the ally abducted, and the test waits for income to reach the
		// price.
		Assert.True(Until(p, () => UserData.Instance.coin >= 10));
		p.Wait(0.1f);
		long coin = UserData.Instance.coin;
		Assert.True(p.Tap(Row1 + "/btn_levelup"));
		Assert.False(Ally1.isSpace);
		Assert.Equal(coin - 10, (long)UserData.Instance.coin);
		Assert.True(Player.Find("CharController/ally1").activeSelf);
	}

	[Fact]
	public void J19_the_wallet_never_goes_below_zero_and_counts_gains() {
		Player p = Start("1");
		// A thief steals a coin every 0.2 s from the empty wallet before any target reaches the belt end.
		EventManager.Broadcast(ItemEvent.EVENT.MAKE, ItemEvent.KIND.THIEF);
		p.Wait(11);
		Assert.Equal(0, (long)UserData.Instance.coin);
		Assert.Equal("0", p.Text("CoinController/n_coin"));
		// Income per second shows once something is earned.
		Assert.True(Until(p, () => p.Text("CoinController/lb_cps") != "(0/s)"));
		Assert.True(Until(p, () => UserData.Instance.coin >= 10));
		p.Wait(0.1f);
		Assert.True(p.Tap("BotUI/go_Skill/grid/ListItemSkill(Clone)/btn_levelup"));
		p.Wait(1);
		// TotalCoin counts gains and ignores the 10 spent. For example, 3 coins left after the
		// purchase means a total of 13.
		Assert.Equal(UserData.Instance.TotalCoin.ToString(), ((long)UserData.Instance.coin + 10).ToString());
		Assert.True(UserData.Instance.statistics.CoinPerSec > 0);
	}

	[Fact]
	public void J20_talk_boxes_and_notices_show_then_hide() {
		Player p = Start("1");
		// The hero speaks within 10 s, and the line is gone after another 5.1 s.
		Assert.True(Until(p, () => Player.Find("CharController/hero/talkBox/talkBox").activeSelf, 10));
		Assert.Equal("That is all you need to live as a beggar! Collect coins and grow!", p.Text("CharController/hero/talkBox/talkBox/lb_talk"));
		p.Wait(5.1f);
		Assert.DoesNotContain("lb_talk", p.Screen("CharController/hero"));

		EventManager.Broadcast(ItemEvent.EVENT.MAKE, ItemEvent.KIND.GIFT_BOX);
		p.Wait(1);
		Assert.True(p.Tap("EventController/EventGiftBox/btn_item"));
		// The gift box's notice uses a Detail_Buff key and hides after about 3 s.
		Assert.StartsWith("Detail_Buff", Player.Find("TextNotice/box/lb_text").GetComponent<UILocalize>().key);
		Assert.True(Player.Find("TextNotice/box").activeSelf);
		p.Wait(3.1f);
		Assert.False(Player.Find("TextNotice/box").activeSelf);

		Hire(p);
		Assert.Equal("Thanks for hiring me!", p.Text("CharController/ally1/talkBox/talkBox/lb_talk"));
		Assert.True(p.Tap("CharController/ally1")); // a tapped ally says its own lines in turn
		string first = p.Text("CharController/ally1/talkBox/talkBox/lb_talk");
		Assert.True(p.Tap("CharController/ally1"));
		// The two lines are compared sorted, so they may come in either order.
		Assert.Equal(new[] { "Another coin for the boss!", "I am Johnny. Nice to meet you!" }, new[] { first, p.Text("CharController/ally1/talkBox/talkBox/lb_talk") }.OrderBy(l => l));
	}
}

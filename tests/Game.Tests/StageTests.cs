using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J12-J20: the stage. Targets are caught by tapping touchPos when they sit in the zone (x 100).</summary>
public class StageTests {
	const string Touch = "GameManager/touchPos";
	const string Row1 = "BotUI/go_Ally/grid/ListItemAlly(Clone)";

	static Player Start(string seed) { return Play.Start(Play.NewData(), "--seed", seed); }

	static float Width { get { return Player.Find("TargetController/spr_zone").GetComponent<UISprite>().width; } }
	static List<GameTarget> Belt() { return Player.Find("TargetController").GetComponentsInChildren<GameTarget>(false).Where(t => t.isPlay).ToList(); }
	static List<GameTarget> InZone() { return Belt().FindAll(t => Math.Abs(X(t) - 100) <= Width / 2); }
	static float X(Component c) { return c.transform.localPosition.x; }

	static void Until(Player p, Func<bool> done, float max = 400) {
		for (float t = 0; !done(); t += 1 / 30f) {
			Assert.True(t < max, "timed out");
			p.Wait(1 / 30f);
		}
	}

	/// <summary>Waits until a lone target of that kind is mid-zone (any kind when null) and taps.</summary>
	static GameTarget Catch(Player p, GameTarget.KIND? kind = null, Func<GameTarget, bool> want = null) {
		GameTarget got = null;
		Until(p, () => {
			List<GameTarget> z = InZone();
			got = z.Count == 1 && (kind == null || z[0].kind == kind) && (want == null || want(z[0])) && Math.Abs(X(z[0]) - 100) < 4 ? z[0] : null;
			return got != null;
		});
		p.Tap(Touch);
		return got;
	}

	/// <summary>Catches every target that comes until done; album newspapers are closed.</summary>
	static void CatchAll(Player p, Func<bool> done) {
		while (!done()) {
			if (InZone().Any(t => Math.Abs(X(t) - 100) < 4)) p.Tap(Touch); else p.Wait(1 / 30f);
		}
	}

	/// <summary>The counter popup shown nearest that x.</summary>
	static string Counter(string root, float x) {
		return Player.Find(root).GetComponentsInChildren<NumberUI>(false).OrderBy(n => Math.Abs(n.transform.position.x - x)).First().GetComponent<UILabel>().text;
	}

	static bool News(string text) {
		GameObject news = Player.Find("GameManager/popupAlbumNews");
		return news.activeSelf && Player.Find("GameManager/popupAlbumNews/lb_news_detail").GetComponent<UILabel>().text == text;
	}

	static void CloseNews(Player p) {
		p.Wait(1.5f);
		p.Tap("GameManager/popupAlbumNews/btn_close");
		p.Wait(1.5f);
	}

	static Ally Ally1 { get { return UserData.Instance.allyList[0]; } }

	/// <summary>Hero to level 2 (the ally tab appears), then hires Johnny (100 coins) on the ally tab, and back to skills.</summary>
	static void Hire(Player p) {
		CatchAll(p, () => UserData.Instance.coin >= 10);
		Assert.True(p.Tap("BotUI/go_Skill/grid/ListItemSkill(Clone)/btn_levelup"));
		CatchAll(p, () => UserData.Instance.coin >= 100);
		Assert.True(p.Tap("BotUI/tg_ally"));
		Assert.True(p.Tap(Row1 + "/btn_levelup"));
		Assert.True(p.Tap("BotUI/tg_skill"));
		Assert.True(Ally1.GetLive());
	}

	[Fact]
	public void J12_coins_pay_power_times_bonus_times_size_when_they_land() {
		Player p = Start("1");
		Assert.Equal(GameTarget.KIND.COIN3, Catch(p).kind);
		p.Wait(0.3f);
		Assert.Equal("10", Counter("CoinCounter", 100));
		Assert.Equal(0, (long)UserData.Instance.coin);
		p.Wait(0.5f);
		Assert.Equal(10, (long)UserData.Instance.coin);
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
			GameTarget.KIND kind = Catch(p, null, t => left.Contains(t.kind)).kind;
			left.Remove(kind);
			switch (kind) {
				case GameTarget.KIND.BOMB:
					Assert.Equal(1, UserData.Instance.statistics.TotalBomb);
					Assert.DoesNotContain(Belt(), t => Math.Abs(X(t) - 100) < 290);
					break;
				case GameTarget.KIND.BOOSTER:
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
}

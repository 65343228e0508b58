/*
 * Drives the game end to end through a player harness for life-cycle scenarios: first launch,
 * saving across restarts, server time and version checks, time-away rewards, reminders, the back
 * key, ads, the usage beacon and hand-edited saves. Each test starts the player on its own data
 * folder and advances game time with Wait, Away, Pause, Resume and Quit. It then checks scene
 * objects, UserData.Instance, saved prefs and the lines collected in Host.Printed. Server runs a
 * separate local process that the server-backed tests pass to the player with --server, and kills
 * it on dispose.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

/// <summary>The game server stand-in as its own process on a free loopback port, killed at the end.</summary>
sealed class Server : IDisposable {
	readonly Process process;
	public readonly string Url;

	public Server(string version) {
		// Binding to port 0 makes the OS pick an unused loopback port. The listener is stopped
		// again before the server starts, so the server can bind that port itself.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		Url = "http://127.0.0.1:" + port + "/";
		string dll = Path.Combine(AppContext.BaseDirectory, "GameServer.dll");
		// Only standard output is redirected, because the next line reads from it.
		process = Process.Start(new ProcessStartInfo("dotnet", dll + " --port " + port + " --version " + version) { RedirectStandardOutput = true });
		// Blocks until the server writes its first line of output, so the constructor returns only
		// once the process is up and a test can't reach the server before it listens.
		process.StandardOutput.ReadLine();
	}

	/// <summary>
	/// Waiting for exit after the kill ends the process before the next test creates another
	/// server.
	/// </summary>
	public void Dispose() {
		process.Kill();
		process.WaitForExit();
	}
}

/// <summary>J02-J11: intro, save, server time, version check, return reward, reminders, back key, ads, DAU, alert.</summary>
public class LifeTests {
	/// <summary>
	/// Checks the intro's timing. At 2.5 s the belt is still hidden and isIntro is false. By 5.5 s
	/// the intro popup is gone, the belt is fully visible, and the flag is set and already written
	/// to the USER_DATA pref. The hero then shows the last intro line.
	/// </summary>
	[Fact]
	public void J02_new_game_plays_the_intro_then_starts() {
		Player p = Play.Start();
		Assert.Equal(5, p.Text("GameManager/popupIntro/lb_intro").Split('\n').Length);
		UIPanel belt = Player.Find("TargetController/panel_Belt").GetComponent<UIPanel>();
		p.Wait(2.5f);
		Assert.Equal(0f, belt.alpha);
		Assert.False(UserData.Instance.isIntro);
		p.Wait(3);
		Assert.Equal(1f, belt.alpha);
		Assert.False(Player.Find("GameManager/popupIntro").activeSelf);
		Assert.True(UserData.Instance.isIntro);
		Assert.Contains("\"isIntro\":true", p.Prefs("USER_DATA"));
		Assert.Equal(Localization.Get("Game_Intro_Text6"), p.Text("CharController/hero/talkBox/talkBox/lb_talk"));
	}

	/// <summary>
	/// Sets currencies directly, levels the hero, hires the first ally, and adds a building, an
	/// album and a statistic. The Snapshot taken before Quit must match the one taken after a
	/// restart on the same data folder. The single hero level-up is why level 2 is expected.
	/// </summary>
	[Fact]
	public void J03_quit_and_restart_keeps_the_game() {
		string data = Play.NewData();
		Player p = Play.Start(data);
		p.Wait(6);
		UserData u = UserData.Instance;
		u.coin = 5000; u.ruby = 7; u.contract = 3;
		// Each tap waits a second first, so the previous tap has settled before the next button is
		// looked up.
		foreach (string tap in new[] { "BotUI/go_Skill/grid/ListItemSkill(Clone)/btn_levelup", "BotUI/tg_ally", "BotUI/go_Ally/grid/ListItemAlly(Clone)/btn_levelup" }) {
			p.Wait(1);
			Assert.True(p.Tap(tap));
		}
		u.buildList.Add(new Build { ID = 2, level = 1 });
		u.albumList.Add(new Album { ID = 20, isComplete = true });
		u.statistics.TotalCat = 4;
		string saved = Snapshot();
		p.Quit();
		Play.Start(data);
		Assert.Equal(saved, Snapshot());
		Assert.Equal(2, (int)UserData.Instance.level);
		Assert.Equal(1, UserData.Instance.allyList[0].level);
	}

	/// <summary>
	/// Joins currencies, list counts, a statistic and every skill and ally level into one
	/// comma-separated string, so one equality compares them all. Levels are run together, e.g.
	/// skill levels 2, 0, 0 give "200".
	/// </summary>
	static string Snapshot() {
		UserData u = UserData.Instance;
		return string.Join(",", (long)u.coin, (int)u.ruby, (int)u.contract, u.buildList.Count, u.albumList.Count, u.statistics.TotalCat,
			string.Join("", u.skillList.ConvertAll(s => s.level)), string.Join("", u.allyList.ConvertAll(a => a.level)));
	}

	/// <summary>
	/// After the first start, serverTime must lie within 5 s of the local clock. Moving it back 600
	/// s stands for a quit ten minutes ago. After the restart each 1000 s timer should read about
	/// 1000 - 600 = 400, and the return-reward pref should hold about 600.
	/// </summary>
	[Fact]
	public void J04_server_time_then_the_time_away_lowers_the_timers() {
		using (Server server = new Server("1.0")) {
			string data = Play.NewData();
			Player p = Play.Start(data, "--server", server.Url);
			p.Wait(6);
			double now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			Assert.InRange(UserData.Instance.serverTime, now - 5, now + 5);
			// Quit ten minutes ago, with a skill, a build and a poison timer running.
			UserData u = UserData.Instance;
			u.serverTime -= 600;
			u.skillList[1].level = 1; u.skillList[1].remainTime = 1000;
			u.buildList.Add(new Build { ID = 1, level = 1, remainTime = 1000 });
			u.allyList[0].level = 1; u.allyList[0].isPoison = true; u.allyList[0].poisonTime = 1000;
			p.Quit();
			Play.Start(data, "--server", server.Url);
			u = UserData.Instance;
			Assert.InRange(u.skillList[1].remainTime, 390, 410);
			Assert.InRange(u.buildList.Find(b => b.ID == 1).remainTime, 390, 410);
			Assert.InRange(u.allyList[0].poisonTime, 390, 410);
			Assert.InRange(int.Parse(p.Prefs("RESUME_REWARD")), 595, 605);
			Assert.True(Player.Find("CoinReward/button").activeSelf);
		}
	}

	/// <summary>
	/// With the server reporting 1.5, the update notice appears within 300 s of game time. Its Yes
	/// prints a store page open and leaves the title scene loaded.
	/// </summary>
	[Fact]
	public void J05_newer_server_version_asks_for_the_update() {
		using (Server server = new Server("1.5")) {
			Player p = Play.Start(Play.NewData(), "--server", server.Url);
			p.Wait(300);
			Assert.Contains("new version", p.Text("SceneManager/NoticePopup/lb_text"));
			p.Tap("SceneManager/NoticePopup/buttonYes");
		p.Wait(1);
			Assert.Contains("OpenURL market://details?id=me.dalralia.beggar", Host.Printed);
			Assert.NotNull(GameObject.Find("SceneTitle"));
		}
	}

	/// <summary>
	/// Runs under the German culture. The previous culture is restored in finally so later tests,
	/// which run one at a time, see the usual one.
	/// </summary>
	[Fact]
	public void J05_same_server_version_asks_nothing_where_a_comma_is_the_decimal_point_too() {
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE"); // "1.0" is not read as 10
		try {
			using (Server server = new Server("1.0")) {
				Player p = Play.Start(Play.NewData(), "--server", server.Url);
				p.Wait(300);
				Assert.False(Player.Find("SceneManager/NoticePopup").activeSelf);
			}
		} finally { CultureInfo.CurrentCulture = culture; }
	}

	/// <summary>
	/// Away(120) stands for 120 s outside the game. The belt moves 100/3 + 100/30 ≈ 33.3 + 3.3 =
	/// 36.7 px, compared to one decimal place. The reward is 120 / 5 = 24 coins, paid only when the
	/// CoinReward button is tapped.
	/// </summary>
	[Fact]
	public void J06_time_away_pays_the_return_reward() {
		Player p = Play.Start();
		p.Wait(10);
		Transform target = Player.Find("TargetController").GetComponentInChildren<GameTarget>().transform;
		float x = target.localPosition.x;
		p.Away(120);
		// The long frame's deltaTime is capped at 1/3 s: the belt moves 100 px/s for it and one frame more.
		Assert.Equal(100 / 3f + 100 / 30f, target.localPosition.x - x, 1);
		Assert.True(Player.Find("CoinReward/button").activeSelf);
		long before = UserData.Instance.coin;
		p.Tap("CoinReward/button");
		p.Wait(2);
		Assert.False(Player.Find("CoinReward/button").activeSelf);
		Assert.Equal(before + 120 / 5, (long)UserData.Instance.coin);
	}

	/// <summary>
	/// On an Android start, a pause prints one scheduled reminder per line. Three are fixed at an
	/// hour, a day and two days, and three more follow the timers set just before. StartsWith
	/// ignores any text after the delay. Resume cancels them all.
	/// </summary>
	[Fact]
	public void J07_pause_and_quit_schedule_reminders_resume_cancels() {
		string data = Play.NewData();
		Player p = Play.Start(data, "--platform", "Android");
		p.Wait(6);
		UserData u = UserData.Instance;
		u.allyList[0].level = 1; u.allyList[0].isPoison = true; u.allyList[0].poisonTime = 500;
		u.buildList.Add(new Build { ID = 1, level = 1, remainTime = 400 });
		u.skillList[1].level = 1; u.skillList[1].remainTime = 300;
		p.Pause();
		foreach (string line in new[] { "scheduled 0 in 3600 s", "scheduled 1 in 86400 s", "scheduled 2 in 172800 s", "scheduled 3 in 500 s", "scheduled 4 in 460 s", "scheduled 5 in 300 s" })
			Assert.Contains(Host.Printed, l => l.StartsWith("Notification: " + line));
		Host.Printed.Clear();
		p.Resume();
		Assert.Contains("Notification: cancelled all", Host.Printed);
		// The reminders scheduled on quit are read from console output. Console.Out is swapped for
		// a StringWriter around Quit and put back straight after.
		StringWriter console = new StringWriter();
		TextWriter stdout = Console.Out;
		Console.SetOut(console);
		p.Quit();
		Console.SetOut(stdout);
		Assert.Contains("Notification: scheduled 0 in 3600 s", console.ToString());
	}

	/// <summary>
	/// With notifications turned off in options, a pause cancels reminders and schedules none.
	/// </summary>
	[Fact]
	public void J07_notifications_off_schedule_nothing() {
		Player p = Play.Start(Play.NewData(), "--platform", "Android");
		p.Wait(6);
		p.Tap("TopUI/btn_option");
		p.Wait(1);
		p.Tap("GameManager/popupOption/btn_notification");
		Assert.False(UserData.Instance.isNotification);
		Host.Printed.Clear();
		p.Pause();
		Assert.Contains("Notification: cancelled all", Host.Printed);
		Assert.DoesNotContain(Host.Printed, l => l.Contains("scheduled"));
	}

	/// <summary>
	/// The back key acts on the topmost popup. During the intro it leaves the intro open, and later
	/// it closes options. On a confirm notice it answers No, so no snapshot is saved. On the
	/// completion notice it closes only that notice, and the next press closes the cloud save popup
	/// and leaves options showing.
	/// </summary>
	[Fact]
	public void J08_back_key_closes_the_last_open_popup_and_answers_the_notice() {
		Player p = Play.Start(Play.NewData(), "--platform", "Android");
		p.Key("escape");
		Assert.True(Player.Find("GameManager/popupIntro").activeSelf);
		p.Tap("TopUI/btn_option"); // in the intro: the intro closes itself, not this one
		p.Wait(6);
		Assert.False(Player.Find("GameManager/popupIntro").activeSelf);
		Assert.True(Player.Find("GameManager/popupOption").activeSelf);
		p.Key("escape");
		p.Tap("TopUI/btn_option");
		p.Key("escape");
		Assert.False(Player.Find("GameManager/popupOption").activeSelf);
		p.Tap("TopUI/btn_option");
		p.Wait(1);
		p.Tap("GameManager/popupOption/btn_cloud");
		p.Wait(1);
		GameObject cloud = Player.Find("GameManager/popupCloudSave"), notice = Player.Find("SceneManager/NoticePopup");
		p.Tap("GameManager/popupCloudSave/btn_save");
		p.Key("escape");
		Assert.False(notice.activeSelf);
		Assert.True(cloud.activeSelf);
		Assert.DoesNotContain(Host.Printed, l => l.Contains("snapshot"));
		p.Tap("GameManager/popupCloudSave/btn_save");
		p.Tap("SceneManager/NoticePopup/buttonYes");
		p.Wait(1);
		Assert.Contains("Cloud save complete", p.Text("SceneManager/NoticePopup/lb_text"));
		p.Key("escape");
		Assert.False(notice.activeSelf);
		Assert.True(cloud.activeSelf);
		p.Key("escape");
		Assert.False(cloud.activeSelf);
		Assert.True(Player.Find("GameManager/popupOption").activeSelf);
	}

	/// <summary>
	/// While the banner shows, the bottom anchor is raised by its 100 px and interstitials appear.
	/// Broadcasting a purchase of store entry 3 removes the banner, resets the offset to 0 and
	/// stops interstitials.
	/// </summary>
	[Fact]
	public void J09_banner_and_interstitials_until_no_ads() {
		Player p = Play.Start();
		p.Wait(6);
		Assert.Contains("Ad: banner shown, height 100", Host.Printed);
		Assert.True(Player.Find("GameManager/bannerBg").activeSelf);
		Assert.Equal(100f, Player.Find("GameManager/botAnchor").GetComponent<UIAnchor>().pixelOffset.y);
		Assert.NotEqual(0, Interstitials(p));
		EventManager.Broadcast(KiwiCommon.EVENT.PurchaseItemResult, UserData.Instance.storeBaseList.Find(s => s.ID == 3));
		Assert.Contains("Ad: banner removed", Host.Printed);
		Assert.False(Player.Find("GameManager/bannerBg").activeSelf);
		Assert.Equal(0f, Player.Find("GameManager/botAnchor").GetComponent<UIAnchor>().pixelOffset.y);
		Assert.Equal(0, Interstitials(p));
	}

	/// <summary>Interstitials shown over six taps on the option button (each may show one).</summary>
	static int Interstitials(Player p) {
		// The log is cleared first so only interstitials from these six rounds are counted. Each
		// round opens options, waits a second and closes them with the back key.
		Host.Printed.Clear();
		for (int i = 0; i < 6; i++) {
			p.Tap("TopUI/btn_option");
			p.Wait(1);
			p.Key("escape");
		}
		return Host.Printed.FindAll(l => l == "Ad: interstitial shown").Count;
	}

	/// <summary>
	/// Over 125 s of play exactly three beacon requests fail for want of a network.
	/// </summary>
	[Fact]
	public void J10_DAU_beacon_every_minute_fails_off_machine() {
		Player p = Play.Start();
		p.Wait(125);
		Assert.Equal(3, Host.Printed.FindAll(l => l.StartsWith("WWW: no network for http://whos.amung.us/")).Count);
	}

	[Fact]
	public void J11_hand_edited_prefs_raise_the_alert_and_stop_saving() {
		string data = Play.NewData();
		Play.Start(data).Quit();
		string file = Path.Combine(data, "prefs.json");
		// The prefs file holds USER_DATA as an escaped JSON string, so the pattern matches
		// backslash-escaped quotes. It raises ruby from 0 to 5000.
		File.WriteAllText(file, File.ReadAllText(file).Replace("\\\"ruby\\\":0,", "\\\"ruby\\\":5000,"));
		// Both starts on the edited data, with a quit between, raise the security alert and set
		// isHacking, and the 5000 rubies stay as edited.
		for (int start = 0; start < 2; start++) {
			Player p = Play.Start(data);
			Assert.Contains("Notification: Security Alert / Security Alert", Host.Printed);
			Assert.True(UserData.Instance.isHacking);
			Assert.Equal(5000, (int)UserData.Instance.ruby);
			p.Wait(6);
			p.Quit();
		}
	}
}

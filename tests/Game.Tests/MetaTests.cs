/*
 * Checks the features around play: albums and sharing, achievements and platform screens,
 * statistics, options, language, cloud save and the review request. Most tests start from
 * CatchThief, which retries seeds until the first field event is a thief and catches it. That
 * leaves the thief album, its achievement and a paused game in place. Assertions read label texts,
 * UserData.Instance, saved prefs and Host.Printed. Some tests restart on the same data folder to
 * prove a setting was saved.
 */
using UnityEngine;
using Xunit;

/// <summary>J37-J43: album, achievements, statistics, options, language, cloud save, review request.</summary>
public class MetaTests {
	const string News = "GameManager/popupAlbumNews";
	const string Option = "GameManager/popupOption";

	/// <summary>
	/// Plays until the first field event; when it is a thief, catches it (the THIEF album arrives), else tries the
	/// next seed (seed 3 sends a thief first today).
	/// </summary>
	static Player CatchThief(params string[] more) {
		// Each seed gets a fresh data folder. The caller's extra arguments follow the four fixed
		// platform and seed entries. Seeds 3 to 39 are tried, and if none sends a thief first the
		// helper throws.
		for (int seed = 3; seed < 40; seed++) {
			string[] args = new string[more.Length + 4];
			args[0] = "--platform"; args[1] = "Android"; args[2] = "--seed"; args[3] = seed.ToString();
			more.CopyTo(args, 4);
			Player p = Play.Start(Play.NewData(), args);
			ItemEvent item = null;
			// Waits a second at a time, up to 60 s, until some ItemEvent exists in the scene.
			for (int s = 0; s < 60 && item == null; s++) {
				p.Wait(1);
				item = Object.FindObjectOfType<ItemEvent>();
			}
			// The type check comes first, so the catch button is tapped only for a thief. The
			// one-second wait lets the album news popup open before the caller reads it. Any other
			// event quits that player before the next seed.
			if (item is ItemEventThief && p.Tap("EventController/CharacterPanel/EventThief/btn_item")) {
				p.Wait(1);
				return p;
			}
			p.Quit();
		}
		throw new System.Exception("no thief came first");
	}

	static bool Active(string path) { return Player.Find(path).activeInHierarchy; }

	/// <summary>
	/// With the Facebook app reported installed, the first share from the news popup pays 10
	/// rubies, closes the popup and resumes time. Reopening the entry from the album list shows
	/// only the second share button, which pays nothing more.
	/// </summary>
	[Fact]
	public void J37_new_album_in_play_then_list_entry_and_share_once() {
		Player p = CatchThief("--installed", "com.facebook.katana");
		Assert.Equal("No. 103", p.Text(News + "/lb_no"));
		Assert.Equal("Thief caught!", p.Text(News + "/lb_news_detail"));
		// Time is stopped while the news popup is open.
		Assert.Equal(0f, Defines.timeScale);
		p.Tap(News + "/btn_share");
		p.Wait(5);
		Assert.Contains("Share: Facebook \"share\" with a picture", Host.Printed);
		Assert.Equal(10, (int)UserData.Instance.ruby);
		Assert.False(Active(News));
		Assert.True(Defines.timeScale > 0);
		Assert.True(Active("TopUI/icon_albumtNotice"));

		p.Tap("TopUI/btn_album");
		Assert.Equal("1 / 44", p.Text("GameManager/popupAlbum/lb_collect_count"));
		Assert.True(p.Tap("GameManager/popupAlbum/table/album103/btn_Detail"));
		Assert.Equal("Thief caught!", p.Text(News + "/lb_news_detail"));
		Assert.False(Active(News + "/btn_share"));
		p.Tap(News + "/btn_share2");
		p.Wait(5);
		Assert.Equal(10, (int)UserData.Instance.ruby);
		Assert.True(Active(News + "/btn_share2"));
	}

	/// <summary>
	/// Without the app installed, sharing prints the missing package and shows a notice. The button
	/// and the ruby count stay as they were.
	/// </summary>
	[Fact]
	public void J37_share_without_facebook_shows_notice_and_keeps_buttons() {
		Player p = CatchThief();
		p.Tap(News + "/btn_share");
		Assert.Contains("Device: package com.facebook.katana not installed", Host.Printed);
		Assert.Equal("[362200]The Facebook app is not installed.[-]", p.Text("SceneManager/NoticePopup/lb_text"));
		Assert.True(Active(News + "/btn_share"));
		Assert.Equal(0, (int)UserData.Instance.ruby);
	}

	/// <summary>
	/// Catching the thief unlocks its platform achievement at once. Claiming the mission row pays
	/// 10 rubies, and the row comes back under its claimed name. The last two taps open the
	/// platform's achievement and leaderboard screens, which report through Host.Printed.
	/// </summary>
	[Fact]
	public void J38_achievement_completed_in_play_is_claimed_and_google_play_screens_show() {
		Player p = CatchThief();
		Assert.Contains("GooglePlay: achievement unlocked achievement_im_the_sheriff_in_town", Host.Printed);
		p.Tap(News + "/btn_close");
		p.Wait(2);
		p.Tap("TopUI/btn_mission");
		Assert.Equal("Catch a thief.", p.Text("GameManager/popupAchievement/grid/mission_0_010/lb_description"));
		Assert.True(p.Tap("GameManager/popupAchievement/grid/mission_0_010/goRewardON"));
		p.Wait(1);
		Assert.Equal(10, (int)UserData.Instance.ruby);
		Assert.False(Active("GameManager/popupAchievement/grid/mission_0_010/goReward"));
		p.Tap("GameManager/popupAchievement/btn_close");
		p.Tap("TopUI/btn_mission");
		Assert.Equal("Catch a thief.", p.Text("GameManager/popupAchievement/grid/mission_1_010/lb_description")); // a claimed row is named mission_1_...
		p.Tap("TopUI/btn_achievement");
		p.Tap("TopUI/btn_ranking");
		Assert.Contains("GooglePlay: achievements UI (1 unlocked)", Host.Printed);
		Assert.Contains("GooglePlay: leaderboards UI", Host.Printed);
	}

	/// <summary>
	/// The caught thief counts as 1 in statistic09, and play time reads zero. Setting TotalPlayTime
	/// to 26 h 5 min = 93,900 s and reopening the popup shows one day, two hours and five minutes.
	/// </summary>
	[Fact]
	public void J39_statistics_after_play_and_play_time_in_days() {
		Player p = CatchThief();
		p.Tap(News + "/btn_close");
		p.Wait(2);
		p.Tap("TopUI/btn_option");
		p.Tap(Option + "/btn_statistics");
		const string Grid = "GameManager/popupStatistics/grid/";
		Assert.Equal("1", p.Text(Grid + "statistic09/lb_value"));
		Assert.Equal("00day 00:00", p.Text(Grid + "statistic20/lb_value"));
		Assert.Equal(21, Player.Find("GameManager/popupStatistics/grid").transform.childCount);

		UserData.Instance.statistics.TotalPlayTime = 26 * 3600 + 5 * 60;
		p.Tap("GameManager/popupStatistics/btn_close");
		p.Tap(Option + "/btn_statistics");
		Assert.Equal("01day 02:05", p.Text(Grid + "statistic20/lb_value"));
	}

	/// <summary>
	/// Turns music, sound and notifications off, then uses the contact, team and restore buttons.
	/// The like button pays 100 rubies after a few seconds and hides itself. After a restart the
	/// toggles are still off, the button stays hidden and the rubies are not paid again.
	/// </summary>
	[Fact]
	public void J40_options_toggles_saved_mail_team_and_like_reward_once() {
		string data = Play.NewData();
		Player p = Play.Start(data);
		p.Wait(6);
		p.Tap("TopUI/btn_option");
		Assert.Equal("ver.1", p.Text(Option + "/lb_version"));
		foreach (string t in new[] { "btn_music", "btn_sfx", "btn_notification" }) p.Tap(Option + "/" + t);
		Assert.Equal(0, (int)UserData.Instance.isBGM);
		Assert.Equal(0, (int)UserData.Instance.isSFX);
		Assert.False(UserData.Instance.isNotification);
		p.Tap(Option + "/btn_contact");
		p.Tap(Option + "/btn_team");
		p.Tap(Option + "/btn_restore");
		Assert.Contains("Billing: restore, 0 owned", Host.Printed);
		Assert.Contains(Host.Printed, l => l.StartsWith("Mail: to dalraliahelp@gmail.com"));
		Assert.Contains("OpenURL https://www.facebook.com/examplepage", Host.Printed);
		p.Tap(Option + "/btn_facebook");
		p.Wait(4);
		Assert.Equal(100, (int)UserData.Instance.ruby);
		Assert.False(Active(Option + "/btn_facebook"));
		p.Quit();

		p = Play.Start(data);
		p.Tap("TopUI/btn_option");
		foreach (string t in new[] { "btn_music", "btn_sfx", "btn_notification" })
			Assert.False(Player.Find(Option + "/" + t).GetComponent<UIToggle>().value);
		Assert.False(Active(Option + "/btn_facebook"));
		Assert.Equal(100, (int)UserData.Instance.ruby);
	}

	/// <summary>
	/// Choosing Korean relabels the open skill row at once, including the level-need text, where
	/// the number moves ahead of the words. The choice is kept in the Localization pref as "2" and
	/// survives a restart. French is checked the same way, with a no-break space before the
	/// exclamation mark.
	/// </summary>
	[Fact]
	public void J41_language_changes_the_open_screen_and_stays_after_restart() {
		string data = Play.NewData();
		Player p = Play.Start(data);
		p.Wait(6);
		const string Need = "BotUI/go_Skill/grid/ListItemSkill(Clone)/goLevelNeed/lb_levelNeedText";
		Assert.Equal("[362200]Needs Lv.[ADFF2F]0[-][-]", p.Text(Need));
		p.Tap("TopUI/btn_option");
		p.Tap(Option + "/btn_language");
		p.Tap("GameManager/popupLanguage/btn_korean");
		p.Wait(0.1f);
		Assert.False(Active("GameManager/popupLanguage"));
		Assert.Equal("[362200][ADFF2F]0[-] 달성 필요[-]", p.Text(Need));
		SkillRowReads(p, "거지", "[b5762b]캐치당 코인 [00FFFF]1[-] [-]", "레벨 업!");
		p.Quit();

		p = Play.Start(data);
		Assert.Equal("[362200][ADFF2F]0[-] 달성 필요[-]", p.Text(Need));
		Assert.Equal("2", p.Prefs("Localization"));
		p.Tap("TopUI/btn_option");
		p.Tap(Option + "/btn_language");
		p.Tap("GameManager/popupLanguage/btn_French");
		SkillRowReads(p, "Mendiant", "[b5762b]Pièces par capture [00FFFF]1[-] [-]", "NIVEAU SUPÉRIEUR\u00a0!");
		p.Quit();

		p = Play.Start(data);
		SkillRowReads(p, "Mendiant", "[b5762b]Pièces par capture [00FFFF]1[-] [-]", "NIVEAU SUPÉRIEUR\u00a0!");
	}

	/// <summary>
	/// Compares the first skill row's name, detail and button labels in one assertion.
	/// </summary>
	static void SkillRowReads(Player p, string name, string detail, string button) {
		const string Row = "BotUI/go_Skill/grid/ListItemSkill(Clone)/";
		Assert.Equal(new[] { name, detail, button },
			new[] { p.Text(Row + "lb_name"), p.Text(Row + "lb_detail"), p.Text(Row + "lb_levelUpText") });
	}

	/// <summary>
	/// With nothing saved, load reports no backup, and after a save the last-update label shows
	/// lastUpdate. The like button's 100 rubies come after the save, so loading brings rubies back
	/// to 0, updates the top counter and closes options.
	/// </summary>
	[Fact]
	public void J42_cloud_load_with_nothing_saved_fails_then_save_and_load_restores() {
		Player p = Play.Start(Play.NewData(), "--platform", "Android");
		p.Wait(6);
		p.Tap("TopUI/btn_option");
		p.Tap(Option + "/btn_cloud");
		const string Cloud = "GameManager/popupCloudSave/";
		Assert.Equal("Last Update : Empty", p.Text(Cloud + "lb_lastUpdate"));
		p.Tap(Cloud + "btn_load");
		p.Tap("SceneManager/NoticePopup/buttonYes");
		Assert.Equal("[362200]No backup data found.[-]", p.Text("SceneManager/NoticePopup/lb_text"));
		p.Tap("SceneManager/NoticePopup/buttonOk");

		p.Tap(Cloud + "btn_save");
		p.Tap("SceneManager/NoticePopup/buttonYes");
		p.Wait(2);
		Assert.Equal("[362200]Cloud save complete.[-]", p.Text("SceneManager/NoticePopup/lb_text"));
		Assert.Equal("Last Update : " + UserData.Instance.lastUpdate, p.Text(Cloud + "lb_lastUpdate"));
		p.Tap("SceneManager/NoticePopup/buttonOk");
		p.Tap(Cloud + "btn_list");
		Assert.Contains(Host.Printed, l => l.StartsWith("GooglePlay: saved games UI"));

		p.Tap(Cloud + "btn_close");
		p.Tap(Option + "/btn_facebook");
		p.Wait(4);
		Assert.Equal(100, (int)UserData.Instance.ruby);
		p.Tap(Option + "/btn_cloud");
		p.Tap(Cloud + "btn_load");
		p.Tap("SceneManager/NoticePopup/buttonYes");
		p.Wait(3);
		Assert.Equal(0, (int)UserData.Instance.ruby);
		Assert.Equal("0", p.Text("TopUI/n_ruby"));
		Assert.False(Active("GameManager/popupOption"));
	}

	/// <summary>
	/// The thief album plus two added complete albums makes three. Closing the news popup then
	/// brings up the review request, whose Yes opens the store page and sets isReview.
	/// </summary>
	[Fact]
	public void J43_review_request_after_the_third_album() {
		Player p = CatchThief();
		UserData.Instance.albumList.Add(new Album { ID = (int)AlbumBase.KIND.CAT5, isComplete = true });
		UserData.Instance.albumList.Add(new Album { ID = (int)AlbumBase.KIND.RICH, isComplete = true });
		p.Tap(News + "/btn_close");
		p.Wait(2);
		Assert.Equal("[362200]If you enjoyed the game please leave a review![-]", p.Text("SceneManager/NoticePopup/lb_text"));
		p.Tap("SceneManager/NoticePopup/buttonYes");
		Assert.Contains("OpenURL market://details?id=me.dalralia.beggar", Host.Printed);
		Assert.True(UserData.Instance.isReview);
	}
}

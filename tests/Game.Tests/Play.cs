using System;
using System.IO;
using UnityEngine;
using Xunit;

// The game keeps its state in statics: test classes run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the player as README's start command does, each test with its own data folder.</summary>
public static class Play {
	public static string NewData() {
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	/// <summary>Starts the player (Windows unless a --platform is given) and waits until the game scene runs.</summary>
	public static Player Start(string data, params string[] args) {
		string[] all = new string[args.Length + 4];
		all[0] = "--data"; all[1] = data; all[2] = "--platform"; all[3] = "WindowsPlayer";
		args.CopyTo(all, 4);
		Player p = new Player(all);
		p.Load();
		p.Wait(2);
		return p;
	}

	public static Player Start(params string[] args) { return Start(NewData(), args); }

	/// <summary>Plays on a frame at a time until done, for at most that many seconds; whether it is done.</summary>
	public static bool Until(Player p, Func<bool> done, float seconds = 400) {
		for (float t = 0; !done(); t += 1 / 30f) {
			if (t >= seconds) return false;
			p.Wait(1 / 30f);
		}
		return true;
	}

	public static Ally Ally1 { get { return UserData.Instance.allyList.Find(a => a.ID == 1); } }

	/// <summary>Hero to level 2 (the ally tab appears), then hires Johnny (100 coins) on the ally tab, and back to skills.</summary>
	public static void Hire(Player p) {
		Assert.True(Until(p, () => UserData.Instance.coin >= 10));
		p.Wait(0.1f);
		Assert.True(p.Tap("BotUI/go_Skill/grid/ListItemSkill(Clone)/btn_levelup"));
		Assert.True(Until(p, () => UserData.Instance.coin >= 100));
		p.Wait(0.1f);
		Assert.True(p.Tap("BotUI/tg_ally"));
		Assert.True(p.Tap("BotUI/go_Ally/grid/ListItemAlly(Clone)/btn_levelup"));
		Assert.True(p.Tap("BotUI/tg_skill"));
		Assert.True(Ally1.GetLive());
	}

	/// <summary>The text that the label at that path shows.</summary>
	public static string Text(this Player p, string path) { return Player.Find(path).GetComponent<UILabel>().text; }
}

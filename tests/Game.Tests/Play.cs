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

	/// <summary>The text that the label at that path shows.</summary>
	public static string Text(this Player p, string path) { return Player.Find(path).GetComponent<UILabel>().text; }
}

/*
 * Loads the title scene under three sign-in setups and checks whether GameManager appears and what
 * user id is stored. A successful Android sign-in prints the player and stores the id. A failed
 * one stays on the title until btn_go is tapped, then enters with no id. Play.Start prints no
 * sign-in line.
 */
using UnityEngine;
using Xunit;

/// <summary>J01: the title scene loads the tables and enters the game scene, through sign-in on Android.</summary>
public class StartTests {
	[Fact]
	public void J01_Android_signs_in_then_enters_the_game() {
		Player p = new Player("--data", Play.NewData());
		p.Load();
		p.Wait(3);
		Assert.Contains("GooglePlay: signed in as local_player", Host.Printed);
		Assert.Equal("local_player", UserData.Instance.userID);
		Assert.NotNull(GameObject.Find("GameManager"));
	}

	[Fact]
	public void J01_failed_sign_in_shows_retry_then_enters_without_it() {
		Player p = new Player("--data", Play.NewData(), "--signin", "fail");
		p.Load();
		p.Wait(2);
		Assert.Null(GameObject.Find("GameManager"));
		Assert.True(p.Tap("SceneTitle/btn_go"));
		p.Wait(2);
		Assert.NotNull(GameObject.Find("GameManager"));
		Assert.True(string.IsNullOrEmpty(UserData.Instance.userID));
	}

	[Fact]
	public void J01_other_platforms_go_straight_in() {
		Play.Start();
		Assert.NotNull(GameObject.Find("GameManager"));
		Assert.DoesNotContain(Host.Printed, l => l.StartsWith("GooglePlay: sign"));
	}
}

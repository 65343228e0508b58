// Stand-in for Stan's Assets' GooglePlayManager: the signed-in player, achievements and leaderboard scores. The
// unlocked achievements and best scores are kept in googleplay.json in the data folder; each call prints a line.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public class GooglePlayerTemplate
{
	public string playerId;

	public GooglePlayerTemplate(string playerId)
	{
		this.playerId = playerId;
	}
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
	/// <summary>null until signed in.</summary>
	public GooglePlayerTemplate player;

	class State
	{
		public List<string> achievements = new List<string>();
		public Dictionary<string, long> scores = new Dictionary<string, long>();
	}

	static string FilePath
	{
		get { return Path.Combine(Host.DataPath, "googleplay.json"); }
	}

	static State Load()
	{
		if (!File.Exists(FilePath))
			return new State();
		return JsonConvert.DeserializeObject<State>(File.ReadAllText(FilePath)) ?? new State();
	}

	static void Save(State state)
	{
		File.WriteAllText(FilePath, JsonConvert.SerializeObject(state, Formatting.Indented));
	}

	public void UnlockAchievement(string achievementId)
	{
		State state = Load();
		if (!state.achievements.Contains(achievementId))
			state.achievements.Add(achievementId);
		Save(state);
		Host.Print("GooglePlay: achievement unlocked " + achievementId);
	}

	public void LoadAchievements()
	{
		Host.Print("GooglePlay: achievements loaded (" + Load().achievements.Count + " unlocked)");
	}

	public void ResetAllAchievements()
	{
		State state = Load();
		state.achievements.Clear();
		Save(state);
		Host.Print("GooglePlay: achievements reset");
	}

	/// <summary>
	/// No screen opens here. Only the count of unlocked ids is printed.
	/// </summary>
	public void ShowAchievementsUI()
	{
		Host.Print("GooglePlay: achievements UI (" + Load().achievements.Count + " unlocked)");
	}

	/// <summary>
	/// A higher score replaces the stored one for every board alike. No board settings are read
	/// here.
	/// </summary>
	public void SubmitScore(string leaderboardId, long score)
	{
		State state = Load();
		long best;
		if (!state.scores.TryGetValue(leaderboardId, out best) || score > best)
			state.scores[leaderboardId] = score;
		Save(state);
		Host.Print("GooglePlay: score " + leaderboardId + " = " + score);
	}

	public void ShowLeaderBoardsUI()
	{
		Host.Print("GooglePlay: leaderboards UI");
	}
}

// Stand-in for Stan's Assets' Google Play saved games (GooglePlaySavedGamesManager and its snapshot types): each
// snapshot is kept in snapshot_<name>.json in the data folder; results come on the next frame. One device only,
// so a save never conflicts. Each call prints a line.
using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public class GP_SnapshotMeta
{
	public string Title;
	public string Description;
	public long LastModifiedTimestamp;
	public long TotalPlayedTime;
}

public class GP_Snapshot
{
	public GP_SnapshotMeta meta = new GP_SnapshotMeta();
	public string stringData;
}

public class GP_SpanshotLoadResult
{
	public bool IsSucceeded;
	public GP_Snapshot Snapshot;

	public GP_SpanshotLoadResult(bool isSucceeded, GP_Snapshot snapshot)
	{
		IsSucceeded = isSucceeded;
		Snapshot = snapshot;
	}
}

public class GP_SnapshotConflict
{
	public GP_Snapshot Snapshot;
	public GP_Snapshot ConflictingSnapshot;

	/// <summary>
	/// Nothing in this stub raises ActionConflict, so this runs only when called directly. It
	/// writes and reports the snapshot as a save does.
	/// </summary>
	public void Resolve(GP_Snapshot snapshot)
	{
		GooglePlaySavedGamesManager.Write(snapshot);
		GooglePlaySavedGamesManager.Report(snapshot);
	}
}

public class GooglePlaySavedGamesManager : SA_Singleton<GooglePlaySavedGamesManager>
{
	public static event Action<GP_SpanshotLoadResult> ActionGameSaveLoaded;
	public static event Action<GP_SpanshotLoadResult> ActionGameSaveResult;
	public static event Action<GP_SnapshotConflict> ActionConflict;

	static GooglePlaySavedGamesManager()
	{
		StubLater.OnReset(() => {
			ActionGameSaveLoaded = null;
			ActionGameSaveResult = null;
			ActionConflict = null;
		});
	}

	static string FilePath(string name)
	{
		return Path.Combine(Host.DataPath, "snapshot_" + name + ".json");
	}

	internal static void Write(GP_Snapshot snapshot)
	{
		File.WriteAllText(FilePath(snapshot.meta.Title), JsonConvert.SerializeObject(snapshot, Formatting.Indented));
	}

	internal static void Report(GP_Snapshot snapshot)
	{
		StubLater.Run(0f, () => {
			if (ActionGameSaveResult != null)
				ActionGameSaveResult(new GP_SpanshotLoadResult(true, snapshot));
		});
	}

	/// <summary>
	/// coverImage is ignored here, whereas Google Play would keep it with the snapshot as its
	/// cover.
	/// </summary>
	public void CreateNewSnapshot(string name, string description, Texture2D coverImage, string spanshotData, long PlayedTime)
	{
		GP_Snapshot snapshot = new GP_Snapshot();
		snapshot.meta.Title = name;
		snapshot.meta.Description = description;
		snapshot.meta.LastModifiedTimestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		snapshot.meta.TotalPlayedTime = PlayedTime;
		snapshot.stringData = spanshotData;
		Write(snapshot);
		Host.Print("GooglePlay: snapshot " + name + " saved (" + description + ")");
		Report(snapshot);
	}

	public void LoadSpanshotByName(string name)
	{
		GP_Snapshot snapshot = null;
		if (File.Exists(FilePath(name)))
			snapshot = JsonConvert.DeserializeObject<GP_Snapshot>(File.ReadAllText(FilePath(name)));
		Host.Print("GooglePlay: snapshot " + name + (snapshot != null ? " loaded (" + snapshot.meta.Description + ")" : " not found"));
		StubLater.Run(0f, () => {
			if (ActionGameSaveLoaded != null)
				ActionGameSaveLoaded(new GP_SpanshotLoadResult(snapshot != null, snapshot));
		});
	}

	/// <summary>
	/// No picker opens here and none of the options is used, so nothing ever reports a chosen or
	/// added snapshot.
	/// </summary>
	public void ShowSavedGamesUI(string title, int maxNumberOfSavedGamesToShow, bool allowAddButton, bool allowDelete)
	{
		Host.Print("GooglePlay: saved games UI (" + title + ")");
	}
}

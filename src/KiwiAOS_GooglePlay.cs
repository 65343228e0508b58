/*
 * Connects the game's EventManager events to Google Play sign-in, cloud saves, achievements and
 * leaderboards. Start subscribes a handler to each listened EVENT value and hooks the connection
 * callbacks. Most handlers check the connection first and, if not connected, call Login with
 * themselves as the action. Login stores that action in KiwiCommon.LoginAction, and SendConnect
 * runs and clears it once the player is connected, so the request carries on. Save and load
 * results arrive through GooglePlaySavedGamesManager events. Each handler subscribes just before
 * its request, unsubscribes on its first callback and rebroadcasts the outcome as SaveGameResult
 * or LoadGameResult.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class KiwiAOS_GooglePlay : MonoBehaviour
{
	/// <summary>
	/// Other components use these keys through EventManager. LoadAchievementsComplete,
	/// SaveGameResult and LoadGameResult have no listener in Start; they are broadcast from here.
	/// </summary>
	public enum EVENT
	{
		Login,							// 로그인
		ShowAchievementsUI,				// 업적 리스트 보여줌.
		LoadAchievements,				// 업적 로드함.
		LoadAchievementsComplete,
		ResetAchievements,
		UpdateAchievements,				// 업적 갱신.
		ShowLeaderBoardsUI,				// 리더보드 UI 보여줌.
		UpdateScore,					// 점수 갱신.
		ShowSavedGamesUI,				// 세이브 관련 UI 보여줌.
		SaveGame,						// 게임 저장.
		LoadGame,						// 게임 로드.
		SaveGameResult,					// 게임 저장 결과
		LoadGameResult					// 게임 로드 결과
	}


	/// <summary>
	/// Maps each achievement kind to its Google Play achievement id. It stays null until
	/// SetAchievementList runs in Start, so lookups must come after Start.
	/// </summary>
	private Dictionary<KiwiCommon.ACHIEVEMENT_KIND, string> achievementDic;
	/// <summary>
	/// Kinds already handed to Google Play during this component's life, so each kind is unlocked
	/// at most once. A kind is added even when not connected.
	/// </summary>
	private List<KiwiCommon.ACHIEVEMENT_KIND> completeAchievementList = new List<KiwiCommon.ACHIEVEMENT_KIND>();
	/// <summary>
	/// Listeners are registered here, so events broadcast before this Start are not handled. The
	/// achievement map is built at the end of Start.
	/// </summary>
	void Start ()
	{
		EventManager.AddListener(EVENT.Login, Login);
		EventManager.AddListener(EVENT.LoadGame, LoadGame);
		EventManager.AddListener(EVENT.SaveGame, SaveGame);
		EventManager.AddListener<KiwiCommon.ACHIEVEMENT_KIND>(EVENT.UpdateAchievements, UpdateAchievements);
		EventManager.AddListener(EVENT.ShowLeaderBoardsUI, ShowLeaderBoardsUI);
		EventManager.AddListener(EVENT.ShowAchievementsUI, ShowAchievementsUI);
		EventManager.AddListener(EVENT.LoadAchievements, LoadAchievements);
		EventManager.AddListener(EVENT.ResetAchievements, ResetAchievements);
		EventManager.AddListener(EVENT.ShowSavedGamesUI, ShowSavedGamesUI);

		// 서비스들에 대한 콜백 등록
		GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
		GooglePlayConnection.ActionPlayerConnected += OnPlayerConnected;
		GooglePlayConnection.ActionPlayerDisconnected += OnPlayerDisconnected;

		// 구글지에스엠 서비스에 디바이스 정보 전송
		SA_Singleton<GoogleCloudMessageService>.instance.RgisterDevice();

		// 업적정보 리스트 초기화
		SetAchievementList();
	}
	#region SaveGame

	/// <summary>
	/// When not signed in, it logs in with itself as the pending action, so the saved-games UI
	/// opens after the connection succeeds.
	/// </summary>
	private void ShowSavedGamesUI()
	{
		// 로그인 되었는지 검사
		if(!SA_Singleton<GooglePlayConnection>.Instance.IsConnected)
		{
			Login(ShowSavedGamesUI);
			return;
		}

		SA_Singleton<GooglePlaySavedGamesManager>.Instance.ShowSavedGamesUI("The beggar king", 1, false, true);
	}
	// 게임 로드
	private void LoadGame()
	{
		// 로그인 되었는지 검사
		if(!SA_Singleton<GooglePlayConnection>.Instance.IsConnected)
		{
			Login(LoadGame);
			return;
		}

		// Subscribes before the request so the asynchronous result reaches ActionGameSaveLoaded,
		// which removes itself after one call.
		GooglePlaySavedGamesManager.ActionGameSaveLoaded += ActionGameSaveLoaded;
		SA_Singleton<GooglePlaySavedGamesManager>.Instance.LoadSpanshotByName(@"SaveSlot");
	}
	/// <summary>
	/// Unlike LoadGame, this does nothing when not signed in. A successful load leads to a yes/no
	/// popup whose Yes runs LoadGame.
	/// </summary>
	void CheckSaveGame()
	{
		// 로그인 되었는지 검사
		if(!SA_Singleton<GooglePlayConnection>.Instance.IsConnected)
		{
			return;
		}

		GooglePlaySavedGamesManager.ActionGameSaveLoaded += ResultCheckSaveGame;
		SA_Singleton<GooglePlaySavedGamesManager>.Instance.LoadSpanshotByName(@"SaveSlot");
	}

	/// <summary>
	/// Unsubscribes first, so this handler reacts to only one load result.
	/// </summary>
	void ResultCheckSaveGame(GP_SpanshotLoadResult result)
	{
		GooglePlaySavedGamesManager.ActionGameSaveLoaded -= ResultCheckSaveGame;
		if(result.IsSucceeded)
		{
			Defines.Popup(NoticePopup.TYPE.YesOrNo, Defines.CSVFormat(Defines.CSV.Base_CloudSave_AutoLoadConfirm)).YesFunction = LoadGame;
		}
	}
	#endregion
	#region Sign In

	private void OnPlayerConnected()
	{
		SendConnect ();
	}

	/// <summary>
	/// Shared success path for the connection callback and for Login when already connected. The
	/// pending LoginAction runs before userID is copied from the Google Play player id, so that
	/// action still sees the previous userID.
	/// </summary>
	void SendConnect()
	{
		EventManager.Broadcast(LoadingUI.EVENT.HIDE);
		if (KiwiCommon.LoginAction != null)
			KiwiCommon.LoginAction();
		// Cleared so the action runs only once and is not replayed on a later connection.
		KiwiCommon.LoginAction = null;

		UserData.Instance.userID = SA_Singleton<GooglePlayManager>.Instance.player.playerId;
		Kiwi.Instance.userId = UserData.Instance.userID;
		EventManager.Broadcast(KiwiCommon.EVENT.LOGIN_SUCCESS);
	}

	/// <summary>
	/// Only hides the loading UI; userID is left unchanged.
	/// </summary>
	private void OnPlayerDisconnected()
	{
		EventManager.Broadcast(LoadingUI.EVENT.HIDE);
	}

	/// <summary>
	/// On failure, userID is cleared and LOGIN_FAIL is broadcast. Success is left to
	/// OnPlayerConnected. A pending LoginAction is not cleared here, so it stays queued until a
	/// later successful connect.
	/// </summary>
	void ActionConnectionResultReceived (GooglePlayConnectionResult result) {
		EventManager.Broadcast(LoadingUI.EVENT.HIDE);
		if(!result.IsSuccess) {
			UserData.Instance.userID = string.Empty;

			EventManager.Broadcast(KiwiCommon.EVENT.LOGIN_FAIL);
		}
	}

	#endregion

	#region SaveGame

	/// <summary>
	/// Rebroadcasts as (succeeded, snapshot string data, description). On failure both strings are
	/// empty rather than null.
	/// </summary>
	void ActionGameSaveLoaded (GP_SpanshotLoadResult result) {
		GooglePlaySavedGamesManager.ActionGameSaveLoaded -= ActionGameSaveLoaded;
		if(result.IsSucceeded) {
			EventManager.Broadcast<bool, string, string>(EVENT.LoadGameResult, result.IsSucceeded, result.Snapshot.stringData, result.Snapshot.meta.Description);
		} else {
			EventManager.Broadcast<bool, string, string>(EVENT.LoadGameResult, result.IsSucceeded, string.Empty, string.Empty);
		}
	}

	void SaveGame()
	{
		// 로그인 되었는지 검사
		if(!SA_Singleton<GooglePlayConnection>.Instance.IsConnected)
		{
			Login(SaveGame);
			return;
		}

		StartCoroutine(IE_SaveGame());
	}

	/// <summary>
	/// Waits for the end of the frame, then stamps the save with the current local time, formatted
	/// as month/day/year and 24-hour time. The stamp is stored as lastUpdate and saved locally
	/// before the snapshot is created, so both copies carry the same description. TotalPlayTime is
	/// cast to long, which drops any fraction.
	/// </summary>
	IEnumerator IE_SaveGame()
	{
		yield return new WaitForEndOfFrame();

		// The snapshot cover comes from a fixed Resources image, not from a capture of the screen.
		Texture2D Screenshot = Resources.Load<Texture2D>(@"Image/1024_500");

		string description = System.DateTime.Now.ToString("MM/dd/yyyy H:mm:ss");
		UserData.Instance.lastUpdate = description;
		UserData.Instance.Save(true);

		// Both handlers are subscribed. Whichever fires first removes both, so only one of them
		// runs per save.
		GooglePlaySavedGamesManager.ActionGameSaveResult += ActionGameSaveResult;
		GooglePlaySavedGamesManager.ActionConflict += ActionConflict;
		SA_Singleton<GooglePlaySavedGamesManager>.Instance.CreateNewSnapshot("SaveSlot", description, Screenshot, UserData.Instance.GetSaveData(), (long)UserData.Instance.statistics.TotalPlayTime);
	}

	void ActionGameSaveResult(GP_SpanshotLoadResult result) {
		GooglePlaySavedGamesManager.ActionGameSaveResult -= ActionGameSaveResult;
		GooglePlaySavedGamesManager.ActionConflict -= ActionConflict;
		if(result.IsSucceeded) {
			// The PlayerPrefs flag "SaveCloud" records that at least one cloud save succeeded.
			PlayerPrefs.SetInt("SaveCloud", 1);
			EventManager.Broadcast<bool, string>(EVENT.SaveGameResult, result.IsSucceeded, result.Snapshot.meta.Description);
		} else {
			EventManager.Broadcast<bool, string>(EVENT.SaveGameResult, result.IsSucceeded, string.Empty);
		}
	}

	/// <summary>
	/// Keeps the snapshot with the newer LastModifiedTimestamp. For example, local 1000 against
	/// remote 2000 resolves to remote, and equal stamps keep local. Both handlers are removed
	/// first, so nothing here broadcasts SaveGameResult after Resolve.
	/// </summary>
	void ActionConflict (GP_SnapshotConflict result) {
		GooglePlaySavedGamesManager.ActionConflict -= ActionConflict;
		GooglePlaySavedGamesManager.ActionGameSaveResult -= ActionGameSaveResult;

		GP_Snapshot local = result.Snapshot;
		GP_Snapshot remote = result.ConflictingSnapshot;
		GP_Snapshot resolved = local;
		if(local.meta.LastModifiedTimestamp < remote.meta.LastModifiedTimestamp) {
			resolved = remote;
		}

		result.Resolve(resolved);
	}
	#endregion
	#region Achievement

	/// <summary>
	/// Fixed kind-to-id table. A kind missing from it makes GetAchievementValue(kind) throw
	/// KeyNotFoundException when UpdateAchievements unlocks that kind while connected.
	/// </summary>
	void SetAchievementList()
	{
		achievementDic = new Dictionary<KiwiCommon.ACHIEVEMENT_KIND, string>();
		achievementDic[KiwiCommon.ACHIEVEMENT_KIND.COIN_1000] = @"achievement_coin_collector";
		achievementDic[KiwiCommon.ACHIEVEMENT_KIND.COIN_1000000] = @"achievement_millionaire";
		achievementDic[KiwiCommon.ACHIEVEMENT_KIND.COIN_100000000] = @"achievement_moneybags";
		achievementDic[KiwiCommon.ACHIEVEMENT_KIND.LEVEL_10] = @"achievement_just_getting_started";
		achievementDic[KiwiCommon.ACHIEVEMENT_KIND.LEVEL_100] = @"achievement_mastering_the_ranks";
		achievementDic[KiwiCommon.ACHIEVEMENT_KIND.LEVEL_200] = @"achievement_appreciation_of_the_veterans";
		achievementDic[KiwiCommon.ACHIEVEMENT_KIND.ALLY_1] = @"achievement_receiving_aid";
		achievementDic[KiwiCommon.ACHIEVEMENT_KIND.ALLY_10] = @"achievement_hoard_of_awesomeness";
		achievementDic[KiwiCommon.ACHIEVEMENT_KIND.COMBO_100] = @"achievement_ive_got_rhythm";
		achievementDic[KiwiCommon.ACHIEVEMENT_KIND.COMBO_1000] = @"achievement_the_combo_king";
		achievementDic[KiwiCommon.ACHIEVEMENT_KIND.EVENT_THIEF_1] = @"achievement_im_the_sheriff_in_town";
		achievementDic[KiwiCommon.ACHIEVEMENT_KIND.EVENT_LOTTO_1] = @"achievement_powerball";
		achievementDic[KiwiCommon.ACHIEVEMENT_KIND.EVENT_RICH_1] = @"achievement_makin_money";
		achievementDic[KiwiCommon.ACHIEVEMENT_KIND.EVENT_BOMB_10] = @"achievement_pyromaniac";
		achievementDic[KiwiCommon.ACHIEVEMENT_KIND.EVENT_CAT_10] = @"achievement_cat_lady";
		achievementDic[KiwiCommon.ACHIEVEMENT_KIND.COSTUME_BUY_1] = @"achievement_fashionista";
		achievementDic[KiwiCommon.ACHIEVEMENT_KIND.FIELD_BUY_1] = @"achievement_explorer";
		achievementDic[KiwiCommon.ACHIEVEMENT_KIND.REBIRTH_1] = @"achievement_second_chances";
		achievementDic[KiwiCommon.ACHIEVEMENT_KIND.BUILD_BUY_1] = @"achievement_a_home_for_the_homeless";
		achievementDic[KiwiCommon.ACHIEVEMENT_KIND.BUILD_BUY_5] = @"achievement_monopoly";
	}

	string GetAchievementValue(KiwiCommon.ACHIEVEMENT_KIND kind)
	{
	
		return achievementDic[kind];
	}

	/// <summary>
	/// Reverse lookup by a linear scan. An unknown id returns COIN_1000, so a miss cannot be told
	/// apart from that kind.
	/// </summary>
	KiwiCommon.ACHIEVEMENT_KIND GetAchievementValue(string id)
	{
		foreach(var element in achievementDic)
		{
			if(element.Value == id)
				return element.Key;
		}
		return KiwiCommon.ACHIEVEMENT_KIND.COIN_1000;
	}

	/// <summary>
	/// Marks the matching UserData.achievement entry complete, and ignores kinds not in that list.
	/// Google Play is told only the first time a kind arrives here, and only if connected at that
	/// moment.
	/// </summary>
	void UpdateAchievements(KiwiCommon.ACHIEVEMENT_KIND kind)
	{
		Achievement achievement = UserData.Instance.achievement.Find((Achievement) => {
			return Achievement.kind == kind;
		});

		// 리스트에 없는 업적리스트
		if(achievement == null)
			return;
			
		//업적리스트에 업적 완료로 수정.
		achievement.isComplete = true;
		// 구글에서 업적달성으로 수정해야 하는 리스트에 있는지 체크
		if(!completeAchievementList.Contains(kind))
		{
			completeAchievementList.Add(kind); // 업적 리스트에 넣어둠.

			if(SA_Singleton<GooglePlayConnection>.Instance.IsConnected)
				SA_Singleton<GooglePlayManager>.instance.UnlockAchievement(GetAchievementValue(kind));	// 구글 플레이 업적달성 리스트에 추가.
		}
	}

	/// <summary>
	/// In the Windows editor it reports completion immediately without contacting Google Play.
	/// Elsewhere it logs in if needed, then requests the load.
	/// </summary>
	void LoadAchievements()
	{
		// 유니티 에디터일때는 패스
		if(Application.platform == RuntimePlatform.WindowsEditor)
			EventManager.Broadcast(EVENT.LoadAchievementsComplete);
		else {
			// 로그인 되었는지 검사
			if(!SA_Singleton<GooglePlayConnection>.Instance.IsConnected) {
				Login(LoadAchievements);
				return;
			}
			SA_Singleton<GooglePlayManager>.instance.LoadAchievements();
		}
	}
	/// <summary>
	/// Unlike most handlers, it does not log in. When disconnected, the reset is skipped. Local
	/// achievement state and completeAchievementList are not touched.
	/// </summary>
	void ResetAchievements()
	{
		// 로그인 되었는지 검사
		if(!SA_Singleton<GooglePlayConnection>.Instance.IsConnected)
		{
			return;
		}
		SA_Singleton<GooglePlayManager>.Instance.ResetAllAchievements();
	}
	void ShowAchievementsUI()
	{
		// 로그인 되었는지 검사
		if(!SA_Singleton<GooglePlayConnection>.Instance.IsConnected)
		{
			Login(ShowAchievementsUI);
			return;
		}
		SA_Singleton<GooglePlayManager>.Instance.ShowAchievementsUI();
	}
	#endregion
	#region LeaderBoards

	/// <summary>
	/// Before opening the UI it submits top combo, coins per second and coin (cast to long). No
	/// scores are submitted when isHacking is set. The whole method is skipped in the Windows
	/// editor.
	/// </summary>
	void ShowLeaderBoardsUI()
	{
		if (Application.platform == RuntimePlatform.WindowsEditor)
			return;

		// 로그인 되었는지 검사
		if(!SA_Singleton<GooglePlayConnection>.Instance.IsConnected)
		{
			Login(ShowLeaderBoardsUI);
			return;
		}

		if (!UserData.Instance.isHacking)
		{
			SA_Singleton<GooglePlayManager>.Instance.SubmitScore("leaderboard_top_combo_streak", UserData.Instance.statistics.TopCombo);
			SA_Singleton<GooglePlayManager>.Instance.SubmitScore("leaderboard_top_coin_per_second", UserData.Instance.statistics.CoinPerSec);
			SA_Singleton<GooglePlayManager>.Instance.SubmitScore("leaderboard_top_total_income", (long)UserData.Instance.coin);
		}
		SA_Singleton<GooglePlayManager>.Instance.ShowLeaderBoardsUI();
	}
	#endregion
	#region Login
	/// <summary>
	/// Used for the Login event. If already connected it goes straight to SendConnect, which still
	/// runs any LoginAction left pending earlier.
	/// </summary>
	private void Login()
	{
		EventManager.Broadcast(LoadingUI.EVENT.SHOW);
		if (SA_Singleton<GooglePlayConnection>.Instance.IsConnected)
			SendConnect();
		else
			SA_Singleton<GooglePlayConnection>.Instance.Connect();
	}

	void Login(System.Action action)
	{
		EventManager.Broadcast(LoadingUI.EVENT.SHOW);
		// Overwrites any earlier pending action, so only the latest request resumes after
		// connecting.
		KiwiCommon.LoginAction = action;
		if (SA_Singleton<GooglePlayConnection>.Instance.IsConnected)
			SendConnect();
		else
			SA_Singleton<GooglePlayConnection>.Instance.Connect();
	}
	#endregion
}

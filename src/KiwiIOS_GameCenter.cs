using UnityEngine;

/// <summary>
/// The iOS twin of KiwiAOS_GooglePlay. Only its events are used here: callers broadcast to both, and on this
/// platform nothing listens to these.
/// </summary>
public class KiwiIOS_GameCenter : MonoBehaviour
{
	public enum EVENT
	{
		ShowAchievementsUI,				// 업적 리스트 보여줌.
		LoadAchievementsComplete,
		ResetAchievements,
		UpdateAchievements,				// 업적 갱신.
		ShowLeaderBoardsUI,				// 리더보드 UI 보여줌.
		ShowSavedGamesUI,				// 세이브 관련 UI 보여줌.
		SaveGame,						// 게임 저장.
		LoadGame,						// 게임 로드.
		SaveGameResult,					// 게임 저장 결과
		LoadGameResult					// 게임 로드 결과
	}
}

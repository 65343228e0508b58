/*
 * Runs a boss battle through BossManager and reacts to its result. OnBattlePopup locks the popup
 * and starts the fight on a map ID. BossManager reports the outcome through the EndBattle callback
 * wired in Start. A win unlocks and switches to that map and announces a boss album entry; a loss
 * replays the current map's music.
 */
using UnityEngine;

public class PopupBoss : APopup
{
    public BossManager bossManager;
    int mapID;

    void Start()
    {
        bossManager.EndBattle = EndBattle;
    }

    public void OnBattlePopup(int mapID)
    {
        isLock = true;
        this.mapID = mapID;
        bossManager.SetBattle(mapID);
        bossManager.gameObject.SetActive(true);
    }

    /// <summary>
    /// Win or lose, the belt restarts and the game status returns to NORMAL. ClearNews runs after
    /// ClosePopup and uses the stored mapID.
    /// </summary>
    void EndBattle(bool isSuccess)
    {
        EventManager.Broadcast<bool>(TargetController.EVENT.BELT_MOVE, true);
        bossManager.gameObject.SetActive(false);
        if (isSuccess)
        {
            EventManager.Broadcast<int>(FieldListController.EVENT.UNLOCK, mapID);
            EventManager.Broadcast<int>(FieldController.EVENT.CHANGE_FIELD, mapID);
        }
        else
            EventManager.Broadcast<GameManager.SOUND_KIND>(GameManager.EVENT.MUSIC_PLAY, (GameManager.SOUND_KIND)UserData.Instance.mapNo);
        GameManager.status = GameManager.STATUS.NORMAL;
        isLock = false;
        ClosePopup();
        if (isSuccess)
            ClearNews();
    }

    void ClearNews()
    {
        // Map IDs 2 to 6 map to BOSS1 to BOSS5, so mapID 4 gives BOSS3. Any other ID keeps the
        // starting value, BOSS1.
        AlbumBase.KIND kind = AlbumBase.KIND.BOSS1;
        if (mapID == 2) kind = AlbumBase.KIND.BOSS1;
        else if (mapID == 3) kind = AlbumBase.KIND.BOSS2;
        else if (mapID == 4) kind = AlbumBase.KIND.BOSS3;
        else if (mapID == 5) kind = AlbumBase.KIND.BOSS4;
        else if (mapID == 6) kind = AlbumBase.KIND.BOSS5;
        EventManager.Broadcast<AlbumBase.KIND>(GameManager.EVENT.ALBUM_NEW_GET, kind);
    }
}

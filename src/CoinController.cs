/*
 * Keeps the on-screen coin counter and the saved balance in step by listening for coin events,
 * spawning pooled coins that fly between a point and the wallet icon, and crediting each coin's
 * value when its flight ends. Every positive credit is logged with a real-time stamp, and on each
 * cooldown Update sums the last second's entries to show a per-second rate and raise the recorded
 * best. Start must run before any coin event, because it seeds the counter from the saved balance
 * and registers the listeners.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class CoinController : MonoBehaviour
{
    public PoolManager coinPool;
    public PoolManager popupCoinPool;

    public GameObject myCoin;
    public NumberLongUI n_coin;
    public UILabel lb_cps;

    /// <summary>
    /// Holds the latest punch-scale tween on the wallet icon so that a new punch can rewind one
    /// that is still playing.
    /// </summary>
    private Tweener tw;

    private float coolTime
    {
        get;
        set;
    }

    private bool isPlay
    {
        get;
        set;
    }

    private int GetCoolTime()
    {
        return 1;
    }

    private void Start()
    {
        coolTime = GetCoolTime();
        isPlay = true;

        // The history is still empty here, so this first pass shows "(0/s)".
        CheckHistory();

        n_coin.Initialize();
        n_coin.value = UserData.Instance.coin;

        EventManager.AddListener<long>(GameCoin.EVENT.ADD_LONG, AddCoinLong);
        EventManager.AddListener<int>(GameCoin.EVENT.ADD, AddCoin);
        EventManager.AddListener<Vector3, int, GameCoin.KIND>(GameCoin.EVENT.POPUP_COIN, MakePopupCoin);
        EventManager.AddListener<Vector3, int, GameCoin.KIND>(GameCoin.EVENT.MAKE_COIN, MakeCoin);
        EventManager.AddListener<Vector3, int, GameCoin.KIND>(GameCoin.EVENT.THIEF_COIN, ThiefCoin);
        EventManager.AddListener<RandomPos, int, int, GameCoin.KIND>(GameCoin.EVENT.MAKE_COINS, AniCoin);
    }

    public void AniCoin(RandomPos randomPos, int coinPower, int makecount, GameCoin.KIND kind)
    {
        StartCoroutine(IE_AniCoin(randomPos, coinPower, makecount, kind));
    }

    private IEnumerator IE_AniCoin(RandomPos randomPos, int coinPower, int makecount, GameCoin.KIND kind)
    {
        // Waits one frame before the first coin appears.
        yield return null;

        // Only the first coin carries coinPower. The others carry 0, so they animate but add
        // nothing, and at least one coin is made even when makecount is 0 or less.
        MakeCoin(randomPos.GetPos(), coinPower, kind);
        
        // Spreads the extra coins over roughly 0.1 s: with makecount 5, they come 0.02 s apart.
        float delay = 0.1f / makecount;
        for (int i = 0; i < makecount - 1; ++i)
        {
            yield return new WaitForSeconds(delay);
            MakeCoin(randomPos.GetPos(), 0, kind);
        }
    }

    private void MakePopupCoin(Vector3 startPos, int coinPower, GameCoin.KIND kind)
    {
        // Puts the coin on the controller's z so it is drawn in the same plane.
        startPos.z = this.transform.position.z;
        GameObject coinObject = popupCoinPool.GetObject(true);
        coinObject.transform.position = startPos;
        GameCoin gameCoin = coinObject.AddMissingComponent<GameCoin>();
        gameCoin.value = coinPower;
        gameCoin.Play(myCoin.transform.position, kind);
        gameCoin.ActionFinish = GetCoin;
    }

    private void MakeCoin(Vector3 startPos, int coinPower, GameCoin.KIND kind)
    {
        startPos.z = this.transform.position.z;
        GameObject coinObject = coinPool.GetObject(true);
        coinObject.transform.position = startPos;
        GameCoin gameCoin = coinObject.AddMissingComponent<GameCoin>();
        gameCoin.value = coinPower;
        gameCoin.Play(myCoin.transform.position, kind);
        gameCoin.ActionFinish = GetCoin;
    }

    /// <summary>
    /// Flies a coin from the wallet to endPos. The balance changes only on arrival, by adding the
    /// coin's value, so a negative value lowers it.
    /// </summary>
    private void ThiefCoin(Vector3 endPos, int coinPower, GameCoin.KIND kind)
    {
        GameObject coinObject = coinPool.GetObject(true);
        coinObject.transform.position = myCoin.transform.position;
        GameCoin gameCoin = coinObject.AddMissingComponent<GameCoin>();
        gameCoin.value = coinPower;
        gameCoin.Play(endPos, kind);
        gameCoin.ActionFinish = FinishThiefCoin;
    }

    private void FinishThiefCoin(GameCoin gameCoin)
    {
        Defines.PlayCappedSFX("Coin", "Coin");

        AddCoin(gameCoin.value);
        RemoveCoin(gameCoin);
    }

    private void GetCoin(GameCoin gameCoin)
    {
        AddCoin(gameCoin.value);
        RemoveCoin(gameCoin);

        // Coins with a value of zero or less are still credited and returned to the pool but do
        // not punch the icon.
        if (gameCoin.value <= 0)
        {
            return;
        }

        // Rewinding first resets the icon's scale, so overlapping punches don't add up.
        if (tw != null && tw.IsPlaying())
        {
            tw.Rewind(false);
        }

        tw = myCoin.transform.DOPunchScale(new Vector3(1.05f, 1.05f, 1f), 0.2f, 1, 1);
    }

    private void RemoveCoin(GameCoin gameCoin)
    {
        // The coin may come from either pool, so both are asked to deactivate it.
        coinPool.DeActive(gameCoin.gameObject);
        popupCoinPool.DeActive(gameCoin.gameObject);
    }

    private void AddCoin(int coin)
    {
        AddCoinLong(coin);
    }

    private void AddCoinLong(long coin)
    {
        // Only gains feed the per-second rate.
        if (coin > 0)
        {
            history.Add(new CoinHistory(Defines.GetRealTimeNow(), coin));
        }

        // Clamps so the balance never goes below zero: with a balance of 30 and coin -50, coin
        // becomes -30 and the balance ends at 0.
        if ((UserData.Instance.coin + coin) < 0)
        {
            coin = -(long)UserData.Instance.coin;
        }

        n_coin.value += coin;
        UserData.Instance.coin += coin;
        if (coin >= 0)
        {
            // The lifetime total only grows on changes that are not negative.
            UserData.Instance.TotalCoin += coin;

            Defines.PlayCappedSFX("Coin", "Coin");
        }
        EventManager.Broadcast(EVENT.UPDATE_COIN);
    }

    public enum EVENT
    {
        UPDATE_COIN,
    }

    private void Update()
    {
        if (!isPlay)
        {
            return;
        }

        // Subtracts Defines.timeScale each frame rather than elapsed time, so how often the rate
        // refreshes depends on that value and the frame rate.
        coolTime -= Defines.timeScale;
        if (coolTime <= 0)
        {
            coolTime = GetCoolTime();
            CheckHistory();
        }
    }

    /// <summary>
    /// Positive credits with their time stamps. AddCoinLong appends to it and CheckHistory prunes
    /// it.
    /// </summary>
    List<CoinHistory> history = new List<CoinHistory>();

    private void CheckHistory()
    {
        long coin = 0;
        // Drops entries stamped more than 1 before now, leaving the last second's gains.
        history.RemoveAll(CoinHistory => Defines.GetRealTimeNow() - CoinHistory.time > 1);
        for (int i = 0; i < history.Count; ++i)
        {
            coin += history[i].coin;
        }

        // CoinPerSec keeps the highest sum seen and is only ever raised.
        if (UserData.Instance.statistics.CoinPerSec < coin)
        {
            UserData.Instance.statistics.CoinPerSec = coin;
        }

        // Uses thousands separators: 12345 shows as "(12,345/s)".
        lb_cps.text = string.Format("({0:#,##0}/s)", coin);
    }
}

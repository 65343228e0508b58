/*
 * Shows a pooled floating coin amount at a world position whenever CoinCounter.EVENT.SHOW is
 * broadcast. The item is handed back to the pool once it reports itself finished.
 */
using UnityEngine;

public class CoinCounter : MonoBehaviour
{
    public enum EVENT
    {
        SHOW,
    }

    public PoolManager counterPool;

    // Use this for initialization
    void Start()
    {
        EventManager.AddListener<Vector3, int>(EVENT.SHOW, Show);
    }

    void Show(Vector3 pos, int coin)
    {
        GameObject obj = counterPool.GetObject(true);
        CoinCounterItem item = obj.GetComponent<CoinCounterItem>();
        item.Play();
        item.value = coin;
        // The item calls this back when its display ends, so the pool reclaims it.
        item.Finish = FinishItem;
        obj.transform.position = pos;
    }

    void FinishItem(CoinCounterItem item)
    {
        counterPool.DeActive(item.gameObject);
    }
}

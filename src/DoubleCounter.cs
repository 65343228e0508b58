/*
 * Answers DoubleCounter.EVENT.SHOW by spawning BELT_JUMP coins worth the amount. It also shows a
 * pooled counter item at the same position, which hands itself back to the pool through
 * FinishItem.
 */
using UnityEngine;

public class DoubleCounter : MonoBehaviour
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
        EventManager.Broadcast<Vector3, int, GameCoin.KIND>(GameCoin.EVENT.MAKE_COIN, pos, coin, GameCoin.KIND.BELT_JUMP);
        GameObject obj = counterPool.GetObject(true);
        DoubleCounterItem item = obj.GetComponent<DoubleCounterItem>();
		item.Play();
        item.value = coin;
        // This callback lets the item give itself back to the pool when it finishes.
        item.Finish = FinishItem;
        obj.transform.position = pos;
    }

    void FinishItem(DoubleCounterItem item)
    {
        counterPool.DeActive(item.gameObject);
    }
}

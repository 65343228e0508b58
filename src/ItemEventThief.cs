/*
 * Runs the thief event, which drains the player's coins while its steal phase is open. Play sets
 * totalGold from coinPower and clears the steal flag. Animation events then start and end
 * stealing, and while isSteal holds, Update takes a slice of coins every 0.2 units of
 * Defines.timeScale. A tap, or an automatic catch at "Start" or "StealStart", closes the steal
 * phase and broadcasts CATCH.
 */
using UnityEngine;

public class ItemEventThief : ItemEvent
{
    private float coinTime;
    private bool isSteal;

    public int totalGold;

    public override void Init()
    {
        UIEventListener.Get(this.btn_item).onClick = ClickItem;

        this.animEvent.CallString = OnAnimEvent;
    }

    public override void Play()
    {
        base.Play();

        // coinPower x 100, with a floor of 100: 3 gives 300, while 0 gives 0 and is raised to
        // 100.
        this.totalGold = (int)UserData.Instance.coinPower * 100;
        if (this.totalGold <= 100)
            this.totalGold = 100;

        this.isSteal = false;
        Defines.PlaySFX("Thief");
    }

    private void AimEffect()
    {
        Vector3 tempPos = this.btn_item.transform.position;
        tempPos = Defines.GetOffset(tempPos, 0.0f, 30);

        EffectManager.Instance.Play(EffectManager.NAME.M_2D_Aim_01,
        tempPos,
        this.btn_item,
        RenderQueueModifier.renderType.front,
        false);
    }

    private void SetDepth()
    {
        int i = 0;

        var uiWidgetArray = gameObject.GetComponentsInChildren<UIWidget>(true);

        for (i = 0; i < uiWidgetArray.Length; ++i)
        {
            uiWidgetArray[i].depth = (int)Mathf.Abs(this.btn_item.transform.localPosition.y);
        }
    }

    /// <summary>
    /// 자동 잡기를 체크하고 여부를 반환합니다.
    /// </summary>
    /// <returns></returns>
    private bool CheckAutoCatch()
    {
        // 장착한 코스튬이 뭐다...
        if (UserData.Instance.equipCostumeID == 3)
        {
            return true;
        }

        // 버프중에 뭐가있다~
        Skill skill = UserData.Instance.buffList.Find((Skill) =>
        {
            return Skill.ID == 100;
        });

        if (skill != null)
        {
            return true;
        }

        return false;
    }

    private void OnAnimEvent(string result)
    {
        switch (result)
        {
            case "FinishAnim" :
                EventManager.Broadcast<GameObject>(ItemEvent.EVENT.REMOVE, this.gameObject);
                break;

            case "StealStart" :
                AimEffect();
                Defines.PlaySFX("Footstep");

                // 자동 잡기를 체크한다.
                if (CheckAutoCatch() == true)
                {
                    // Catching at the start of stealing means Update never takes a coin.
                    isSteal = false;
                    ClickItem(null);
                }
                else
                {
                    isSteal = true;
                }                
                break;

            case "StealEnd" :
                Defines.PlaySFX("Footstep");
                isSteal = false;
                break;

            case "haha":
                Defines.PlaySFX("Thief");
                
                break;

            case "Start" :
                // 자동 잡기를 체크한다.
                if (CheckAutoCatch() == true)
                {
                    isSteal = false;
                    ClickItem(null);
                }
                
                break;
        }
    }

    private void ClickItem(GameObject go)
    {
        this.isSteal = false;

        EventManager.Broadcast<GameObject>(ItemEvent.EVENT.CATCH, this.gameObject);
    }

    private void Update()
    {
        if (this.isSteal == false)
            return;

        // Play does not reset coinTime; on a fresh instance it starts at 0, so the first slice is
        // taken on the first stealing frame.
        this.coinTime -= Defines.timeScale;

        if (this.coinTime <= 0.0f)
        {
            this.coinTime = 0.2f;

            Vector3 tempPos = this.btn_item.transform.position;

            // Each slice is 1% of the coins, clamped between 1 and 1,000,000: 250 coins give 2, 50
            // give 1, and 500,000,000 give 1,000,000.
            int tempCount = (int)((long)UserData.Instance.coin * 0.01f);

            if (tempCount <= 0)
            {
                tempCount = 1;
            }

            if (tempCount > 1000000)
            {
                tempCount = 1000000;
            }

            // totalGold grows by every slice taken, on top of its starting value from Play.
            totalGold += tempCount;
            // The count is sent negative, as coins leaving the player.
            EventManager.Broadcast<Vector3, int, GameCoin.KIND>(GameCoin.EVENT.THIEF_COIN, tempPos, -tempCount, GameCoin.KIND.DIRECT);
        }
    }   
}

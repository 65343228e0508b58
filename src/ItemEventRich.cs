/*
 * Drives the rich visitor event as a timed sequence of windows. Play runs the entry animation with
 * both buttons off. Its "ButtonON" event darkens the field, shows the text and opens a 3-unit
 * chance window on btn_item. A catch in time switches to a 5-unit coin window, in which each press
 * on btn_buttonPos spawns coins. When either window expires, GoOut runs. The exit animation's
 * "FinishAnim" then reports the album entry if the visitor was caught and broadcasts REMOVE.
 * Update lowers both timers by Defines.timeScale each frame.
 */
using UnityEngine;
using DG.Tweening;
using static KiwiCommon;

public class ItemEventRich : ItemEvent
{
    public GameObject go_text;
    public GameObject btn_coinPos;
    public GameObject btn_buttonPos;

    /// <summary>
    /// isChance opens the catch window, isCoinTime the tapping window, and isCatch remembers a
    /// catch until FinishAnim grants the album entry.
    /// </summary>
    private bool isChance;
    private bool isCoinTime;
    private bool isCatch;

    private float chanceTime = 3.0f;
    private float coinTime = 10.0f;

    public override void Init()
    {
        OnText(false);

        UIEventListener.Get(this.btn_item).onClick = ClickItem;
        UIEventListener.Get(this.btn_buttonPos).onPress = ClickMakeCoin;

        this.animEvent.CallString = OnAnimEvent;
    }

    private void ClickItem(GameObject go)
    {
        UserData.Instance.statistics.TotalRich++;
        // The same achievement is sent to both the Google Play and Game Center listeners.
        EventManager.Broadcast<ACHIEVEMENT_KIND>(KiwiAOS_GooglePlay.EVENT.UpdateAchievements, ACHIEVEMENT_KIND.EVENT_RICH_1);
        EventManager.Broadcast<ACHIEVEMENT_KIND>(KiwiIOS_GameCenter.EVENT.UpdateAchievements, ACHIEVEMENT_KIND.EVENT_RICH_1);

        SetChanceButtonEnable(false);
        SetCoinButtonEnable(true);

        this.isCoinTime = true;
        this.isChance = false;
        this.isCatch = true;
    }

    private void ClickMakeCoin(GameObject go, bool isPress)
    {
        // onPress also fires on release, so returning here gives one coin burst per touch down.
        if (isPress == false)
            return;

        if (this.isCoinTime == false)
            return;

        this.btn_item.transform.DOShakePosition(0.1f, new Vector3(10.0f, 0.0f, 0.0f), 10, 90f, false);

        // Three coins fly per touch: the first carries coinPower, the other two carry nothing.
        int coinPower = (int)UserData.Instance.coinPower;

        RandomPos tempPos = new RandomPos(this.btn_coinPos.transform.position, new Vector2(-50.0f, 50.0f), new Vector2(-10.0f, 10.0f));

        EventManager.Broadcast<RandomPos, int, int, GameCoin.KIND>(GameCoin.EVENT.MAKE_COINS, tempPos, coinPower, 3, GameCoin.KIND.BELT_JUMP);

        Defines.PlaySFX("Hit_09");
        EventManager.Broadcast(ComboController.EVENT.COMBO_SUCCESS);
    }

    public override void Play()
    {
        this.isCatch = false;

        this.chanceTime = 3.0f;
        // Play sets the coin window to 5, overriding the field's initial 10.
        this.coinTime = 5.0f;

        this.anim.Rewind();
        this.anim.clip = this.anim.GetClip("EventRichIn");
        this.anim.Play("EventRichIn");
        Defines.PlaySFX("car pang");

        SetChanceButtonEnable(false);
        SetCoinButtonEnable(false);
    }

    private void GoOut()
    {
        Defines.PlaySFX("car out");

        SetChanceButtonEnable(false);
        this.anim.clip = this.anim.GetClip("EventRichOut");
        this.anim.Play("EventRichOut");
        // Undoes the DARK effect set at "ButtonON".
        EventManager.Broadcast(FieldController.EVENT.CHANGE_EFFECT, FieldController.EFFECT.NORMAL);

        OnText(false);
    }

    private void SetChanceButtonEnable(bool enable)
    {
        this.btn_item.GetComponent<BoxCollider2D>().enabled = enable;
    }

    private void SetCoinButtonEnable(bool enable)
    {
        this.btn_buttonPos.SetActive(enable);
    }

    private void OnAnimEvent(string result)
    {
        switch (result)
        {
            case "FinishAnim" :
                SetCoinButtonEnable(false);

                // Only a caught visitor adds the RICH album entry; either way the event removes
                // itself.
                if (this.isCatch == true)
                {
                    EventManager.Broadcast<AlbumBase.KIND>(GameManager.EVENT.ALBUM_NEW_GET, AlbumBase.KIND.RICH);
                }

                EventManager.Broadcast<GameObject>(ItemEvent.EVENT.REMOVE, this.gameObject);
                break;

            case "ButtonON" :
                EventManager.Broadcast(FieldController.EVENT.CHANGE_EFFECT, FieldController.EFFECT.DARK);

                OnText(true);
                SetChanceButtonEnable(true);

                this.isChance = true;
                break;
        }
    }

    private void Update()
    {
        if (this.isChance == true && this.isCoinTime == false)
        {
            this.chanceTime -= Defines.timeScale;

            if (this.chanceTime <= 0.0f)
            {
                SetChanceButtonEnable(false);

                this.isChance = false;

                GoOut();
            }
        }

        if (this.isCoinTime == true)
        {
            this.coinTime -= Defines.timeScale;

            if (this.coinTime <= 0.0f)
            {
                this.isCoinTime = false;

                GoOut();
            }
        }
    }

    private void OnText(bool enable)
    {
        this.go_text.SetActive(enable);

        if (enable == true)
        {
            var textAnim = this.go_text.GetComponent<Animation>();
            // Stop before Play restarts the text animation from its beginning each time the text
            // is shown.
            textAnim.Stop();
            textAnim.Play();
        }
    }
}

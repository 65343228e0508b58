/*
 * Runs the newspaper field event. Play resets the state, and the item's animation then raises
 * "FinishAnim", which attaches a looping ring effect to the button and starts a 10-unit removal
 * countdown. Tapping stops the effect and broadcasts CATCH. If the countdown, reduced by
 * Defines.timeScale each frame, reaches zero first, the effect is stopped and REMOVE is broadcast
 * instead.
 */
using UnityEngine;

public class ItemEventNewPaper : ItemEvent
{
    private EffectObject effect;

    private bool isRemoveTimer;
    private float remainTime = 10.0f;

    public override void Init()
    {
        UIEventListener.Get(this.btn_item).onClick = ClickItem;

        this.animEvent.CallString = OnAnimEvent;
    }

    public override void Play()
    {
        base.Play();

        // Play resets the countdown to 10 so a reused instance starts a full wait.
        this.remainTime = 10.0f;
        this.isRemoveTimer = false;
    }

    private void OnAnimEvent(string result)
    {
        switch (result)
        {
            case "FinishAnim":
                this.isRemoveTimer = true;

                this.effect = EffectManager.Instance.Play(EffectManager.NAME.CFXM4_Magical_Ring_Loop,
                this.btn_item.transform.position,
                this.btn_item,
                RenderQueueModifier.renderType.front,
                false);

                if (this.effect != null)
                {
                    // The ring's own lifetime is 5, half the removal countdown.
                    this.effect.liveTime = 5.0f;
                }
                break;
        }
    }

    private void ClickItem(GameObject go)
    {
        EffectManager.Instance.Stop(this.effect);

        EventManager.Broadcast<GameObject>(ItemEvent.EVENT.CATCH, this.gameObject);
    }

    private void Update()
    {
        if (this.isRemoveTimer == false)
            return;

        this.remainTime -= Defines.timeScale;

        if (this.remainTime <= 0.0f)
        {
            this.isRemoveTimer = false;

            EffectManager.Instance.Stop(this.effect);

            EventManager.Broadcast<GameObject>(ItemEvent.EVENT.REMOVE, this.gameObject);
        }
    }
}

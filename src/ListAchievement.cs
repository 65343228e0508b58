/*
 * Shows one achievement row and lets the player claim its reward. SetData picks one of three
 * mutually exclusive button states from the data's isReward and isComplete flags. ClickReward,
 * wired to the claim button in Start, marks the reward taken, broadcasts the completion and a ruby
 * gain equal to the reward count, and saves user data. It then calls SetData again so the row
 * redraws as rewarded.
 */
using UnityEngine;

public class ListAchievement : MonoBehaviour
{
    public UILabel lb_title;
    public UILabel lb_description;

    public GameObject goReward;
    public UILabel lb_rewardCount;

    public GameObject goOpen;
    public GameObject goRewardON;
    public GameObject goRewarded;

    public Achievement data;

    void Start()
    {
        UIEventListener.Get(goRewardON).onClick = ClickReward;
    }

    void ClickReward(GameObject go)
    {
        SoundManager.PlaySFX("Ruby");
        // The flag is set before the broadcasts, the save and the final SetData, so all of them
        // already see the claimed state.
        data.isReward = true;
        EventManager.Broadcast(EVENT.REWARD_COMPLETE);
        EventManager.Broadcast<int>(GameRuby.EVENT.ADD, data.GetRewardCount());
        UserData.Instance.Save(true);
        SetData(data);
    }

    public void SetData(Achievement data)
    {
        this.data = data;
        lb_rewardCount.text = data.GetRewardCount().ToString();
        SetText(data.GetName(), data.GetDescription());
        // isReward is checked first, so a claimed achievement shows REWARDED whatever isComplete
        // holds.
        if (data.isReward)
            SetButtonState(BUTTON_STATE.REWARDED);
        else
        {
            if (!data.isComplete)
                SetButtonState(BUTTON_STATE.OPEN);
            else
                SetButtonState(BUTTON_STATE.REWARD_ON);
        }
    }
    void SetButtonState(BUTTON_STATE state)
    {
        goOpen.SetActive(state == BUTTON_STATE.OPEN);
        goRewardON.SetActive(state == BUTTON_STATE.REWARD_ON);
        goRewarded.SetActive(state == BUTTON_STATE.REWARDED);
        goReward.SetActive(state != BUTTON_STATE.REWARDED);
    }

    void SetText(string title, string description)
    {
        Defines.LocalizeLabel(lb_title, title);
        Defines.LocalizeLabel(lb_description, description);
    }

    public enum BUTTON_STATE
    {
        OPEN,
        REWARD_ON,
        REWARDED,
    }
    public enum EVENT
    {
        REWARD_COMPLETE,
    }
}

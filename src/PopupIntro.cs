/*
 * Plays the intro sequence, driven by animation events. Open locks the popup, routes animation
 * events to OnAnimEvent, plays the default clip and fills the intro text. "Move" hides the belt
 * and tweens the field to the target point. "FinishIntro" shows the belt, starts the game, unlocks
 * the popup and closes it.
 */
using UnityEngine;

public class PopupIntro : APopup
{
    // 애니메이션
    public Animation anim;
    public AnimationEventListener animEvent;

    // 목표 지점
    public GameObject pos;

    // 움직일 오브젝트
    public GameObject field;

    // 설명문
    public UILabel lb_intro;

    #region Override
    public override void Open()
    {
        base.Open();

        isLock = true;
        animEvent.CallString = OnAnimEvent;
        anim.Play();

        // Five localized lines are joined into one label, one line each.
        string intro = string.Format("{0}\n{1}\n{2}\n{3}\n{4}",
            Localization.Get(Defines.CSVFormat(Defines.CSV.Game_Intro_Text1)),
            Localization.Get(Defines.CSVFormat(Defines.CSV.Game_Intro_Text2)),
            Localization.Get(Defines.CSVFormat(Defines.CSV.Game_Intro_Text3)),
            Localization.Get(Defines.CSVFormat(Defines.CSV.Game_Intro_Text4)),
            Localization.Get(Defines.CSVFormat(Defines.CSV.Game_Intro_Text5)));
        lb_intro.text = intro;
    }

    void OnAnimEvent(string result)
    {
        if (result == "FinishIntro")
        {
            EventManager.Broadcast<bool>(TargetController.EVENT.BELT_SHOW, true);
            EventManager.Broadcast(GameManager.EVENT.GAME_START);
            isLock = false;
            ClosePopup();
        }
        else if (result == "Move")
        {
            EventManager.Broadcast<bool>(TargetController.EVENT.BELT_SHOW, false);
            // Moves the field to the world position of pos over 0.5 seconds, with the final
            // argument set to true.
            TweenPosition.Begin(field, 0.5f, pos.transform.position, true);
        }
    }
    #endregion
}

/*
 * Keeps a 0–100 gauge that GAUGE_UP and GAUGE_DOWN events move and that drains every frame. When
 * it reaches 100 it enters fever: the fever sprite is shown, the field is darkened through a
 * CHANGE_EFFECT broadcast, and CHANGE_STATUS is announced. During fever, gains are ignored and the
 * drain runs at its fever rate until the gauge hits 0, which restores NORMAL and sends the
 * opposite broadcasts. SetGauge clamps the value and keeps both sliders in step with it.
 */
using UnityEngine;

public class FeverController : MonoBehaviour
{
    public enum EVENT
    {
        GAUGE_UP,
        GAUGE_DOWN,
        GAUGE_RESET,
        CHANGE_STATUS,
    }

    public enum STATUS
    {
        NORMAL,
        FEVER,
    }

    /// <summary>
    /// Static, so it is shared by every instance and keeps its value across scene loads; Start does
    /// not reset it.
    /// </summary>
    public static STATUS status = STATUS.NORMAL;

    public UISlider slider;
    public UISlider shine_slider;
    public UISprite spr_fever;
    
    public float gaugeValue { get; set; }

    void Start()
    {
        spr_fever.gameObject.SetActive(false);
        slider.value = 0.0f;

        EventManager.AddListener<float>(EVENT.GAUGE_UP, UpGauge);
        EventManager.AddListener<float>(EVENT.GAUGE_DOWN, DownGauge);
    }

    /// <summary>
    /// Gains are dropped during fever, so once fever starts the gauge can only drain.
    /// </summary>
    void UpGauge(float amount)
    {
        if (status == STATUS.FEVER)
            return;

        SetGauge(gaugeValue + amount);
    }

    void DownGauge(float amount)
    {
        SetGauge(gaugeValue - amount);
    }

    /// <summary>
    /// Clamps to the range 0 to 100 and maps it to the slider's 0 to 1 range, so 75 becomes 0.75.
    /// The status check fires fever only on entry, not again on every later call at 100.
    /// </summary>
    void SetGauge(float value)
    {
        if (value < 0)
            value = 0;
        else if (value > 100)
            value = 100;
        
        gaugeValue = value;
        slider.value = value * 0.01f;
        shine_slider.value = slider.value;

        if(gaugeValue >= 100 && status != STATUS.FEVER)
        {
            spr_fever.gameObject.SetActive(true);
            status = STATUS.FEVER;

            // Each DARK sent here is matched by a NORMAL when fever ends, because FieldController
            // counts them to decide when to restore the field colour.
            EventManager.Broadcast<FieldController.EFFECT>(FieldController.EVENT.CHANGE_EFFECT, FieldController.EFFECT.DARK);
            EventManager.Broadcast<STATUS>(EVENT.CHANGE_STATUS,status);
        }
    }

    void Update()
    {
        UpdateGauge();
    }

    /// <summary>
    /// Amount drained per frame, scaled by Defines.timeScale. It is 5 outside fever and 10 in
    /// fever, unless equipCostumeID equals 5, which keeps the fever drain at 5.
    /// </summary>
    float downPower
    {
        get
        {
            if (status == STATUS.FEVER)
            {
                if (UserData.Instance.equipCostumeID == 5)
                    return Defines.timeScale * 5;
                else
                    return Defines.timeScale * 10;
            }
            else
                return Defines.timeScale * 5;
        }
    }

    /// <summary>
    /// Runs once per frame from Update. For example, with timeScale 1 and a full gauge in fever,
    /// the gauge empties after 10 frames (100 / 10).
    /// </summary>
    void UpdateGauge()
    {
        switch(status)
        {
            case STATUS.FEVER:
                {
                    SetGauge(gaugeValue - downPower);

                    // SetGauge clamps the value at 0, so this check catches the frame on which the
                    // gauge runs out.
                    if (gaugeValue <= 0)
                    {
                         spr_fever.gameObject.SetActive(false);
                         status = STATUS.NORMAL;

                         EventManager.Broadcast<FieldController.EFFECT>(FieldController.EVENT.CHANGE_EFFECT, FieldController.EFFECT.NORMAL);
                         EventManager.Broadcast<STATUS>(EVENT.CHANGE_STATUS, status);
                    }
                }
                break;
            case STATUS.NORMAL:
                {
                    // Skips the work on frames where the gauge is already empty.
                    if (gaugeValue <= 0)
                        return;

                    DownGauge(downPower);
                }
                break;
        }
    }
}

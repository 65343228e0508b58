/*
 * Shows a timed notice box for buff activations, costume dressing and free text, each arriving
 * through EventManager. Every display restarts the box animation from its first frame and plays a
 * sound only if the box was hidden. It also sets a countdown that Update decrements until the box
 * hides.
 */
using UnityEngine;

public class TextNotice : MonoBehaviour
{
    public enum EVENT
    {
        BUFF_ON,
        CUSTOM_TEXT,
    }

    public GameObject box;
    public UILabel lb_text;

    float showTime = 0.0f;

    int defaultPosY = 0;

    // Use this for initialization
    void Start()
    {
        box.SetActive(false);

        EventManager.AddListener<Buff.KIND, Skill>(EVENT.BUFF_ON, SetText);
        EventManager.AddListener<ListItemCostume>(ListItemCostume.EVENT.DRESS, SetCostumeText);
        EventManager.AddListener<string>(EVENT.CUSTOM_TEXT, SetCustomText);
    }

    public void SetText(Buff.KIND kind, Skill skill)
    {
        // Buff and costume notices sit at defaultPosY, while custom text sits at -50 instead.
        VectorUtil.localy(gameObject.transform, defaultPosY);

        string key = string.Empty;

        switch (kind)
        {
            case Buff.KIND.AUTO:
                key = "Detail_Buff2";
                break;

            case Buff.KIND.ZONEUP:
                key = "Detail_Buff3";
                break;

            case Buff.KIND.SPEEDUP:
                key = "Detail_Buff4";
                break;

            case Buff.KIND.BONUSUP:
                key = "Detail_Buff5";
                break;
            // Kinds without a mapped key return early and leave the current notice untouched.
            default:
                return;
        }

        SetText(key);
    }

    void SetCostumeText(ListItemCostume item)
    {
        VectorUtil.localy(gameObject.transform, defaultPosY);

        SetText(item.baseData.detailKey);
    }

    void SetText(string key)
    {
        Animation anim = box.GetComponent<Animation>();
        // Stop, Rewind and Sample snap the animation back to its start, so a notice that arrives
        // while another is shown replays from the beginning.
        anim.Stop();
        anim.Rewind();
        anim.Sample();

        Defines.LocalizeLabel(lb_text, key);

        if (box.activeInHierarchy == false)
        {
            Defines.PlaySFX("Notice");
        }
        box.SetActive(true);

        anim.Play();
        // Localized notices get a countdown of 3, and custom text gets 5.
        showTime = 3.0f;
    }

    void SetCustomText(string text)
    {
        VectorUtil.localy(gameObject.transform, -50f);
        
        Animation anim = box.GetComponent<Animation>();
        anim.Stop();
        anim.Rewind();
        anim.Sample();

        lb_text.text = text;

        if (box.activeInHierarchy == false)
        {
            Defines.PlaySFX("Notice");
        }
        box.SetActive(true);

        anim.Play();
        showTime = 5.0f;
    }

    // Update is called once per frame
    void Update()
    {
        if (box.activeInHierarchy == false) return;

        // The countdown drops by Defines.timeScale each frame, not by elapsed seconds, so a notice
        // of 3.0 lasts 3 / timeScale frames.
        if (showTime > 0.0f) showTime -= Defines.timeScale ;

        if (showTime <= 0.0f)
        {
            box.SetActive(false);
        }
    }
}

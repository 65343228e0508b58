/*
 * Shows the background texture of the current map and changes it in response to events. A
 * CHANGE_FIELD request for a new ID records that ID, shows the fader and hooks the fader
 * animation's string callback. "FadeOut" then loads the new texture, broadcasts FADE_OUT and
 * starts that map's music, and "FadeIn" hides the fader and broadcasts FADE_IN. CHANGE_EFFECT dims
 * or restores the texture through a counter, and SCREEN_SHAKE shakes gameRoot with a DOTween
 * tween.
 */
using DG.Tweening;
using UnityEngine;

public class FieldController : MonoBehaviour
{
	public enum EFFECT
    {
        NORMAL,
        DARK,
    }

    public enum KIND
    {
        MAP1 = 1,
        MAP2 = 2,
        MAP3 = 3,
        MAP4 = 4,
        MAP5 = 5,
        MAP6 = 6,
    }

    public enum STATUS
    {
        NORMAL,
        CHANGE,
    }

    public enum EVENT
    {
        CHANGE_FIELD,
        CHANGE_EFFECT,
        SCREEN_SHAKE,

        // 현재 맵에서 다른 맵으로 이동중... ( 이동이 끝나서 다른 맵에 도착하면 FADE_IN )
        FADE_OUT,

        // 다른 맵에 도착해서 현재 맵 시작
        FADE_IN,
        UNLOCK,
    }

    /// <summary>
    /// CHANGE from the moment a map switch is requested until the fader reports "FadeIn".
    /// </summary>
    public static STATUS status = STATUS.NORMAL;
	public GameObject gameRoot;
	public GameObject fader;
	public AnimationEventListener aniEvent;
	public UITexture tex_field;

    /// <summary>
    /// Number of DARK requests not yet matched by a NORMAL. The field goes back to white only when
    /// this count falls to 0.
    /// </summary>
    int darkstack;

    /// <summary>
    /// Map ID matching the KIND values 1 to 6. Start overwrites it with the saved map number.
    /// </summary>
    int currentID = 1;
    void Awake()
    {
    }

    void Start()
    {
        EventManager.AddListener<int>(EVENT.CHANGE_FIELD, ChangeField);
        EventManager.AddListener<EFFECT>(EVENT.CHANGE_EFFECT, ChangeEffect);
        EventManager.AddListener(EVENT.SCREEN_SHAKE, ScreenShake);

        currentID = UserData.Instance.mapNo;

        // Loads the saved map's texture directly, without a fade.
        ChangeMap();
    }

    void ScreenShake()
    {
        // Shakes for 0.5 s with strength 20, vibrato 10 and randomness 90, without snapping.
        gameRoot.transform.DOShakePosition(0.5f,20f,10,90f,false);
    }

    void ChangeEffect(EFFECT effect)
    {
        switch(effect)
        {
            case EFFECT.DARK:
                {
                    darkstack++;

                    tex_field.color = new Color(0.3f,0.3f,0.3f);
                }
                break;
            case EFFECT.NORMAL:
                {
                    // For example, two DARK events and then one NORMAL take the count 2 to 1, and
                    // the field stays dim; a second NORMAL reaches 0 and restores white.
                    darkstack--;

                    if (darkstack > 0)
                        return;

                    tex_field.color = GTColor.white;
                }
                break;
        }
    }

    /// <summary>
    /// Callback from the fader animation. The texture and music change on "FadeOut", and status
    /// returns to NORMAL only on "FadeIn".
    /// </summary>
    void ChangeFieldFadeEvent(string evt)
    {
        if (evt == "FadeIn")
        {
            status = STATUS.NORMAL;
            fader.SetActive(false);
            EventManager.Broadcast(EVENT.FADE_IN);
        }
        else if (evt == "FadeOut")
        {
            ChangeMap();
            EventManager.Broadcast(EVENT.FADE_OUT);
            // Casts the map ID straight to SOUND_KIND, so the sound enum values must line up with
            // the map IDs.
            EventManager.Broadcast<GameManager.SOUND_KIND>(GameManager.EVENT.MUSIC_PLAY, (GameManager.SOUND_KIND)currentID);
        }
    }

    void ChangeField(int ID)
    {
        // If the map is unchanged, no fade runs, but FADE_IN is still sent so that listeners
        // waiting for arrival are released.
        if(currentID == ID)
        {
            EventManager.Broadcast(EVENT.FADE_IN);
            return;
        }

        currentID = ID;

		status = STATUS.CHANGE;
		fader.SetActive(true);
		// Assignment replaces any earlier callback on the listener.
		aniEvent.CallString = ChangeFieldFadeEvent;
    }

    void ChangeMap()
    {
        Texture2D targetTexture;

        string imageName = string.Empty;

        // Only IDs 1 to 6 map to an image name.
        switch ((KIND)currentID)
        {
            case KIND.MAP1:
                imageName = "bg_001";
                break;
            case KIND.MAP2:
                imageName = "bg_002";
                break;
            case KIND.MAP3:
                imageName = "bg_003";
                break;
            case KIND.MAP4:
                imageName = "bg_004";
                break;
            case KIND.MAP5:
                imageName = "bg_005";
                break;
            case KIND.MAP6:
                imageName = "bg_006";
                break;
        }
        
       

        targetTexture = Load(imageName);

       
        // If no texture is found, the current background is kept.
        if(targetTexture == null)
        {
            return;
        }

        tex_field.mainTexture = targetTexture;
    }

    Texture2D Load(string name)
    {
        // Looks under Resources/Field, so map 3 loads "Field/bg_003".
        return Resources.Load<Texture2D>("Field/" + name);
    }
}

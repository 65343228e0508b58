/*
 * Announces a newly obtained building by its ID. SetBuild plays a sound and an explosion effect on
 * the icon, then sets the icon sprite and the localized name. The close button plays a click and
 * closes.
 */
using UnityEngine;

public class PopupBuildGet : APopup
{
    #region Sprite
    #region Define

    public GameObject btn_close;

    public UILabel lb_build_name;

    public UISprite icon_build;

    #endregion


    void Start()
    {
        UIEventListener.Get(btn_close).onClick = ClickClose;
    }
    #endregion

	public void SetBuild(int ID)
	{
        Defines.PlaySFX("NewBuild");
        EffectManager.Instance.Play(EffectManager.NAME.CFXM4_Wave_Explosion, transform.position, icon_build.gameObject, RenderQueueModifier.renderType.front, false);
        // The ID is padded to three digits: 7 gives "img_building007", while 1234 gives
        // "img_building1234".
        icon_build.spriteName = string.Format("img_building{0:D3}", ID);
        icon_build.MakePixelPerfect();
        // For example, ID 7 uses the localization key "Name_Build7".
        Defines.LocalizeLabel(lb_build_name, "Name_Build" + ID);
	}

    #region Event Handler
    void ClickClose(GameObject go)
    {
        Defines.PlaySFX("Click");
        ClosePopup();
    }
    #endregion
}

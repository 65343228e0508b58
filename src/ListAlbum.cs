/*
 * Shows one album entry in a list. SetData stores the Album, looks up the AlbumBase with the same
 * ID in UserData's album base list, and fills the number label and background texture from it.
 * SetKind then turns on at most one of three detail widgets (building sprite, combo text or staff
 * sprite), chosen by that ID cast to AlbumBase.KIND. The detail button broadcasts an album-news
 * open event carrying that kind and false.
 */
using UnityEngine;

public class ListAlbum : MonoBehaviour
{
    public GameObject btn_Detail;

    public UITexture tex_bg;
    public UISprite spr_build;

    public UILabel lb_no;
    public GameObject combo;
    public UILabel comboValue;
    public GameObject space;
    public UISprite spr_ally;

    public Album data;
    public AlbumBase baseData;
    
    void Start()
    {
        UIEventListener.Get(btn_Detail).onClick = ClickAlbumDetail;
    }

    void ClickAlbumDetail(GameObject go)
    {
        EventManager.Broadcast<AlbumBase.KIND, bool>(GameManager.EVENT.ALBUM_NEWS_OPEN, (AlbumBase.KIND)data.ID, false);
    }

    public void SetData(Album data)
    {
        this.data = data;
        // Find returns null when no base entry matches, and the next line reads baseData.index, so
        // every Album passed in needs an AlbumBase with the same ID.
        this.baseData = UserData.Instance.albumBaseList.Find((AlbumBase AlbumBase) =>
        {
            return AlbumBase.ID == data.ID;
        });
        lb_no.text = string.Format("No. {0}", this.baseData.index);
        tex_bg.mainTexture = Load(baseData.bgName);
        tex_bg.MakePixelPerfect();
        // MakePixelPerfect sizes the widget to the texture's own size first, so this scale shows
        // every background at 30% of its native size whatever the texture's dimensions.
        tex_bg.transform.localScale = new Vector3(0.3f, 0.3f);

        SetKind();
    }

    void SetKind()
    {
        if (baseData == null)
            return;

        // All three detail widgets are hidden before the switch, so only the matching branch shows
        // one; an ID outside the listed kinds leaves all three hidden.
        spr_build.gameObject.SetActive(false);
        combo.SetActive(false);
        space.SetActive(false);

        switch ((AlbumBase.KIND)baseData.ID)
        {
            #region Incomes
            case AlbumBase.KIND.BUILD1:
            case AlbumBase.KIND.BUILD2:
            case AlbumBase.KIND.BUILD3:
            case AlbumBase.KIND.BUILD4:
            case AlbumBase.KIND.BUILD5:
            case AlbumBase.KIND.BUILD6:
            case AlbumBase.KIND.BUILD7:
            case AlbumBase.KIND.BUILD8:
            case AlbumBase.KIND.BUILD9:
            case AlbumBase.KIND.BUILD10:
            case AlbumBase.KIND.BUILD11:
            case AlbumBase.KIND.BUILD12:
            case AlbumBase.KIND.BUILD13:
            case AlbumBase.KIND.BUILD14:
            case AlbumBase.KIND.BUILD15:
            case AlbumBase.KIND.BUILD16:
                spr_build.gameObject.SetActive(true);
                spr_build.spriteName = baseData.detailName;
                spr_build.MakePixelPerfect();
                spr_build.transform.localScale = new Vector3(0.3f, 0.3f);
                break;
                #endregion

            #region Combo
            case AlbumBase.KIND.COMBO100:
            case AlbumBase.KIND.COMBO500:
            case AlbumBase.KIND.COMBO1000:
                combo.SetActive(true);
                // For combo entries detailName is shown as label text, while the other kinds use
                // it as a sprite name.
                comboValue.text = baseData.detailName;
                break;
            #endregion

            #region STAFF
            case AlbumBase.KIND.SPACE1:
            case AlbumBase.KIND.SPACE2:
            case AlbumBase.KIND.SPACE3:
            case AlbumBase.KIND.SPACE4:
            case AlbumBase.KIND.SPACE5:
            case AlbumBase.KIND.SPACE6:
            case AlbumBase.KIND.SPACE7:
            case AlbumBase.KIND.SPACE8:
            case AlbumBase.KIND.SPACE9:
            case AlbumBase.KIND.SPACE10:
            case AlbumBase.KIND.SPACE11:
            case AlbumBase.KIND.SPACE12:
            case AlbumBase.KIND.SPACE13:
            case AlbumBase.KIND.SPACE14:
            case AlbumBase.KIND.SPACE15:
                space.SetActive(true);
                spr_ally.spriteName = baseData.detailName;
                spr_ally.MakePixelPerfect();
                // Staff sprites are shown at 60% of native size, twice the 30% used for building
                // sprites and backgrounds.
                spr_ally.gameObject.transform.localScale = new Vector3(0.6f, 0.6f);
                break;
                #endregion
        }
    }

    Texture2D Load(string name)
    {
        // Resources.Load returns null when nothing exists at "Album/" plus the name, which leaves
        // the background texture empty.
        Texture2D tex = Resources.Load<Texture2D>("Album/" + name);
        return tex;
    }
}

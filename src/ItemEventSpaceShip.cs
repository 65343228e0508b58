/*
 * Runs the spaceship event that abducts a helper. Play darkens the field and picks a random
 * living, non-hero ally that is not already in space; with none, the event removes itself at once.
 * Sequence s1 flies the ship above that ally, then the clip plays and the ally is marked as in
 * space. The clip's "FinishAnim" starts s2 back to the origin, and Remove then reports the
 * abduction and an album entry. Tapping the ship before that kills both sequences, returns an
 * abducted ally and broadcasts CATCH.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

// 우주선
public class ItemEventSpaceShip : ItemEvent
{
    /// <summary>
    /// s1 is the approach flight and s2 the return; both are kept so a tap can kill whichever is
    /// running.
    /// </summary>
    private Sequence s1;
    private Sequence s2;

    public UISprite spr_char;
    public GameObject spr_spotlight;

    /// <summary>
    /// The ally chosen by RandomSelect. OnFlyInComplete and ClickItem toggle its space state, and
    /// Remove reads its ID.
    /// </summary>
    private CharAlly selectAlly;

    public override void Init()
    {
        UIEventListener.Get(this.btn_item).onClick = ClickItem;

        this.animEvent.CallString = OnAnimEvent;

        StopAnim();
    }

    public override void Play()
    {
        StopAnim();

        EventManager.Broadcast(FieldController.EVENT.CHANGE_EFFECT, FieldController.EFFECT.DARK);

        SetEnableButton(true);
        RandomSelect();

        this.spr_char.gameObject.SetActive(false);
        this.spr_spotlight.SetActive(false);
    }

    private void OnAnimEvent(string result)
    {
        switch (result)
        {
            case "FinishAnim" :
                PlayFlyOut();
                break;
        }
    }

    private void ClickItem(GameObject go)
    {
        SetEnableButton(false);

        if (this.s1 != null)
            this.s1.Kill();
        if (this.s2 != null)
            this.s2.Kill();

        // Only an ally that already reached space is returned; a tap during the approach leaves it
        // untouched.
        if (this.selectAlly.data.isSpace == true)
            this.selectAlly.OnSpace(false);

        EventManager.Broadcast(FieldController.EVENT.CHANGE_EFFECT, FieldController.EFFECT.NORMAL);

        EventManager.Broadcast<GameObject>(ItemEvent.EVENT.CATCH, this.gameObject);

        // Snaps the ship back to its origin, since killing a sequence leaves it mid-flight.
        this.btn_item.transform.localPosition = Vector3.zero;
    }

    private void RandomSelect()
    {
        this.selectAlly = null;

        List<CharAlly> allyList = GamePosController.Instance.charController.allyList;

        // Candidates are allies that are not in space, are alive and are not of kind HERO. For
        // example, of four allies with one hero and one in space, two remain.
        List<CharAlly> findAllyList = allyList.FindAll((CharAlly) =>
        {
            return CharAlly.data.isSpace == false && CharAlly.data.isLive == true && (CharAlly.kind != CharAlly.KIND.HERO);
        });

        // With no candidate, Remove runs before PlayFlyIn, so no flight starts and selectAlly
        // stays null.
        if (findAllyList == null || findAllyList.Count == 0)
        {
            Remove();
            return;
        }

        this.selectAlly = findAllyList[Random.Range(0, findAllyList.Count)];

        this.spr_char.spriteName = selectAlly.spr_char.spriteName;
        this.spr_char.MakePixelPerfect();
        Vector3 endPos = selectAlly.transform.localPosition;
        // The flight ends 100 units above the ally's local position.
        endPos.y += 100;

        PlayFlyIn(endPos);
    }

    /// <summary>
    /// Builds three one-second legs, 3 in all. In each leg the X and Y tweens start together but
    /// use opposite sine eases, which bends the path. Insert times 0, 1 and 2 start each Y tween
    /// with the X tween appended before it. Midpoints fall between -200 and 200 on X and between
    /// -300 and -150 on Y.
    /// </summary>
    public void PlayFlyIn(Vector3 endPos)
    {
        Defines.PlaySFX("SpaceFly");

        float midX = Random.Range(-200.0f, 200.0f);
        float midY = Random.Range(-150.0f, -300.0f);
        float midX1 = Random.Range(-200.0f, 200.0f);
        float midY1 = Random.Range(-150.0f, -300.0f);

        this.s1 = DOTween.Sequence();
        var temp01 = this.btn_item.transform.DOLocalMoveX(midX, 1.0f).SetEase(Ease.InSine);
        var temp02 = this.btn_item.transform.DOLocalMoveY(midY, 1.0f).SetEase(Ease.OutSine);

        var temp03 = this.btn_item.transform.DOLocalMoveX(midX1, 1.0f).SetEase(Ease.OutSine);
        var temp04 = this.btn_item.transform.DOLocalMoveY(midY1, 1.0f).SetEase(Ease.InSine);

        var temp05 = this.btn_item.transform.DOLocalMoveX(endPos.x, 1.0f).SetEase(Ease.InSine);
        var temp06 = this.btn_item.transform.DOLocalMoveY(endPos.y, 1.0f).SetEase(Ease.InSine);

        this.s1.Append(temp01);
        this.s1.Insert(0.0f, temp02);

        this.s1.Append(temp03);
        this.s1.Insert(1.0f, temp04);

        this.s1.Append(temp05);
        this.s1.Insert(2.0f, temp06);

        this.s1.Play();

        this.s1.OnComplete(OnFlyInComplete);
    }

    public void PlayFlyOut()
    {
        Defines.PlaySFX("SpaceFly");

        // Returns the ship to the origin in one second, again with opposite eases on X and Y.
        this.s2 = DOTween.Sequence();
        var temp01= this.btn_item.transform.DOLocalMoveX(0.0f, 1.0f).SetEase(Ease.InSine);
        var temp02 = this.btn_item.transform.DOLocalMoveY(0.0f, 1.0f).SetEase(Ease.OutSine);

        this.s2.Append(temp01);
        this.s2.Insert(0.0f, temp02);

        this.s2.Play();

        this.s2.OnComplete(OnFlyOutComplete);
    }

    private void PlayAnim()
    {
        if (this.anim == null)
        {
            return;
        }

        this.anim.Rewind();
        this.anim.Play();
    }

    private void StopAnim()
    {
        if (this.anim == null)
        {
            return;
        }

        this.anim.Stop();
        this.anim.Rewind();
        // Also zeroes the default clip's time, so the clip sits at its start even before it next
        // plays.
        this.anim[this.anim.clip.name].time = 0;
    }

    private void OnFlyInComplete()
    {
        PlayAnim();

        this.selectAlly.OnSpace(true);
    }

    private void OnFlyOutComplete()
    {
        SetEnableButton(false);

        Remove();
    }

    private void Remove()
    {
        // Only an ally that reached space is reported; with no ally selected this block is
        // skipped.
        if (this.selectAlly != null && this.selectAlly.data.isSpace == true)
        {
            EventManager.Broadcast<int, bool>(AllyListController.EVENT.SPACE, this.selectAlly.data.ID, true);

            // IDs 1 to 15 map to album kinds SPACE1 to SPACE15; any other ID reports nothing to
            // the album.
            switch (this.selectAlly.data.ID)
            {
                case 1: EventManager.Broadcast<AlbumBase.KIND>(GameManager.EVENT.ALBUM_NEW_GET, AlbumBase.KIND.SPACE1); break;
                case 2: EventManager.Broadcast<AlbumBase.KIND>(GameManager.EVENT.ALBUM_NEW_GET, AlbumBase.KIND.SPACE2); break;
                case 3: EventManager.Broadcast<AlbumBase.KIND>(GameManager.EVENT.ALBUM_NEW_GET, AlbumBase.KIND.SPACE3); break;
                case 4: EventManager.Broadcast<AlbumBase.KIND>(GameManager.EVENT.ALBUM_NEW_GET, AlbumBase.KIND.SPACE4); break;
                case 5: EventManager.Broadcast<AlbumBase.KIND>(GameManager.EVENT.ALBUM_NEW_GET, AlbumBase.KIND.SPACE5); break;
                case 6: EventManager.Broadcast<AlbumBase.KIND>(GameManager.EVENT.ALBUM_NEW_GET, AlbumBase.KIND.SPACE6); break;
                case 7: EventManager.Broadcast<AlbumBase.KIND>(GameManager.EVENT.ALBUM_NEW_GET, AlbumBase.KIND.SPACE7); break;
                case 8: EventManager.Broadcast<AlbumBase.KIND>(GameManager.EVENT.ALBUM_NEW_GET, AlbumBase.KIND.SPACE8); break;
                case 9: EventManager.Broadcast<AlbumBase.KIND>(GameManager.EVENT.ALBUM_NEW_GET, AlbumBase.KIND.SPACE9); break;
                case 10: EventManager.Broadcast<AlbumBase.KIND>(GameManager.EVENT.ALBUM_NEW_GET, AlbumBase.KIND.SPACE10); break;
                case 11: EventManager.Broadcast<AlbumBase.KIND>(GameManager.EVENT.ALBUM_NEW_GET, AlbumBase.KIND.SPACE11); break;
                case 12: EventManager.Broadcast<AlbumBase.KIND>(GameManager.EVENT.ALBUM_NEW_GET, AlbumBase.KIND.SPACE12); break;
                case 13: EventManager.Broadcast<AlbumBase.KIND>(GameManager.EVENT.ALBUM_NEW_GET, AlbumBase.KIND.SPACE13); break;
                case 14: EventManager.Broadcast<AlbumBase.KIND>(GameManager.EVENT.ALBUM_NEW_GET, AlbumBase.KIND.SPACE14); break;
                case 15: EventManager.Broadcast<AlbumBase.KIND>(GameManager.EVENT.ALBUM_NEW_GET, AlbumBase.KIND.SPACE15); break;
            }
        }

        this.btn_item.transform.localPosition = Vector3.zero;

        EventManager.Broadcast(FieldController.EVENT.CHANGE_EFFECT, FieldController.EFFECT.NORMAL);

        EventManager.Broadcast<GameObject>(ItemEvent.EVENT.REMOVE, this.gameObject);
    }

    private void SetEnableButton(bool enable)
    {
        this.btn_item.GetComponent<BoxCollider2D>().enabled = enable;
    }
}

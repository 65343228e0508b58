/*
 * Fills the album popup on each enable. A blank marker shows when nothing is collected. Each owned
 * album gets a row, reused by ID or created under the table. The table then repositions and resets
 * the scroll view, and a label shows owned albums against the number of album kinds.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupAlbum : APopup
{
    public GameObject goBlank;
    public GameObject btn_close;
    public GameObject listPrefab;
    public UITable table;
    public UIScrollView scrollView;

    public UILabel lb_collect_count;

    private List<ListAlbum> itemList = new List<ListAlbum>();

    void Awake()
    {
        UIEventListener.Get(this.btn_close).onClick = ClickClose;
    }

    void ClickClose(GameObject go)
    {
        ClosePopup();
    }

    private void UpdatePosition()
    {
        // Set before Reposition so the scroll reset follows the new layout.
        table.onReposition = OnReposition;
        table.Reposition();
    }

    void OnReposition()
    {
        scrollView.ResetPosition();
    }

    void OnEnable()
    {
        #region 빈칸 처리부

        goBlank.SetActive(UserData.Instance.albumList.Count == 0);

        #endregion

        for (int i = 0; i < UserData.Instance.albumList.Count; i++)
        {
            UpdateList(UserData.Instance.albumList[i]);
        }

        UpdatePosition();

        // 앨범 개수 텍스트 갱신
        lb_collect_count.text = string.Format("{0} / {1}", UserData.Instance.albumList.Count, System.Enum.GetNames(typeof(AlbumBase.KIND)).Length);
    }

    public void UpdateList(Album data)
    {
        if (data == null)
        {
            return;
        }

        ListAlbum item = null;

        // An existing row only gets fresh data and keeps its name.
        item = itemList.Find((ListAlbum) => { return ListAlbum.data.ID == data.ID; });

        if (item != null)
        {
            item.SetData(data);
            return;
        }

        // New rows are named from the matching AlbumBase's index, not the album ID: index 5
        // becomes album005.
        AlbumBase baseData = UserData.Instance.albumBaseList.Find((AlbumBase) => { return AlbumBase.ID == data.ID; });

        var go = NGUITools.AddChild(this.table.gameObject, this.listPrefab);
        go.name = string.Format("album{0:D3}", baseData.index);

        item = go.GetComponent<ListAlbum>();

        item.SetData(data);

        itemList.Add(item);
    }
}

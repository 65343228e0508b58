/*
 * Shows one modal notice at a time from a queue of NoticeInfo requests. Open queues a request and
 * shows it at once when nothing is open. Show pulls the oldest entry and sets the label and the
 * matching buttons. Any button click runs the entry's Yes or No callback before Close, which shows
 * the next entry or hides the popup.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DG.Tweening;

public class NoticePopup : MonoBehaviour
{	

	public enum TYPE
	{
		YesOrNo,
		Confirm
	};
	
	public TYPE type {
		get; set;
	}
	public string msg {
		get; set;
	}
	public bool timeStop {
		get; set;
	}
	public bool isActive {
		get; set;
	}

	/// <summary>
	/// Holds waiting requests in arrival order; the one on screen is removed from this list and
	/// kept in noticeInfo.
	/// </summary>
	private List<NoticeInfo> queueList = new List<NoticeInfo>();
	NoticeInfo noticeInfo;

	public GameObject buttonYes;
	public GameObject buttonNo;
	public GameObject buttonOk;

	public UISprite board;
	public GameObject buttons;
	public UILabel lb_text;


	void Update() {
		CheckBackSpace ();
	}

	void CheckBackSpace()
	{
		// On Android, Escape acts as Yes for a Confirm notice and as No for a YesOrNo notice, but
		// does nothing while the loading cover is up.
		if (Application.platform != RuntimePlatform.Android)
			return;

		if (Input.GetKeyDown (KeyCode.Escape)) {
			if(LoadingUI.isActive)
				return;

			if (type == TYPE.Confirm) {
				ClickButton (buttonYes);
			} else if (type == TYPE.YesOrNo) {
				ClickButton (buttonNo);
			}
		}
	}

	void Awake()
	{
		SetButton ();
	}
	
	private void SetButton()
	{
		UIEventListener.Get (buttonYes).onClick = ClickButton;
		UIEventListener.Get (buttonNo).onClick = ClickButton;
		UIEventListener.Get (buttonOk).onClick = ClickButton;
	}

	private void ClickButton(GameObject go) {
		Defines.PlaySFX ("Click");

		if (go == buttonYes || go == buttonOk) {
			if (this.noticeInfo.YesFunction != null)
				this.noticeInfo.YesFunction ();
		} else if (go == buttonNo) {
			if (this.noticeInfo.NoFunction != null)
				this.noticeInfo.NoFunction ();
		}

		Close ();
	}

	/*
	 * NoticeInfo를 이용하여, 2중으로 팝업창을 볼 수 있게 함.
	 */
	public NoticeInfo Open(NoticeInfo queue)
	{
		// Callbacks are copied onto the new entry after it is queued. This still works because
		// Show stores that same object, so a click reads them.
		NoticeInfo info = Open (queue.type, queue.msg);
		info.YesFunction = queue.YesFunction;
		info.NoFunction = queue.NoFunction;
		return info;
	}

	public NoticeInfo Open(TYPE type, string msg)
	{
		NoticeInfo info = new NoticeInfo ();
		info.type = type;
		info.msg = msg;
		this.queueList.Add (info);

		if (isActive == false) {
			Show ();
		}

		return info;
	}

	private void Show() {
		this.isActive = true;
		this.noticeInfo = this.queueList [0];
		queueList.Remove (this.noticeInfo);

		base.gameObject.SetActive (true);
		this.type = noticeInfo.type;

		
		UILocalize localize = this.lb_text.gameObject.AddMissingComponent<UILocalize>();
		if (Localization.Exists(this.noticeInfo.msg)) {

			if(this.lb_text.text.IndexOf("[-]") == -1)
				this.lb_text.color = NGUIMath.HexToColor(0x362200ff);

			localize.ChangeKey(this.noticeInfo.msg);

			lb_text.text = Defines.HexToString(lb_text.text, "362200");
		}
		else
		{
			this.lb_text.color = GTColor.white;
			this.lb_text.text = Defines.HexToString(this.noticeInfo.msg, "362200");
		}

		ActiveButton ();
	}
	public void Close() {
		this.isActive = false;
		// Because isActive is cleared first, Show can set it again for the next queued entry.
		if (this.queueList.Count == 0) {
			base.gameObject.SetActive (false);
		} else {
			this.Show ();
		}
	}

	// 버튼을 활성화함
	private void ActiveButton() {
		buttonYes.SetActive (type == TYPE.YesOrNo);
		buttonNo.SetActive (type == TYPE.YesOrNo);
		buttonOk.SetActive (type == TYPE.Confirm);
	}
}

/*
 * A settings popup. Open copies the saved music, sound and notification flags into the toggles and
 * shows the client version. Start routes nearly every button to ClickButton, which tells them
 * apart by reference. Toggle clicks write back into UserData and recolor the matching label. The
 * other buttons broadcast popup-open, mail or restore events, or open a web page. The page button
 * also pays a one-time 100-ruby reward, tracked by UserData.isFBLike.
 */
using UnityEngine;
using System.Collections;

public class PopupOption : APopup
{ 
	public GameObject btn_close;
	public GameObject btn_close2;
	public UIToggle btn_music;
	public UIToggle btn_sfx;
	public UIToggle btn_notification;
	public GameObject btn_statistics;
	public GameObject btn_contact;
	public GameObject btn_cloud;
	public GameObject btn_language;
	public GameObject btn_team;
	public GameObject btn_restore;
	public GameObject btn_facebook;
	public UILabel lb_music;
	public UILabel lb_sound;
	public UILabel lb_notification;
	public UILabel lb_version;

	public override void Open()
	{
		base.Open();

		lb_version.text = string.Format("ver.{0}", Kiwi.Instance.clientVersion);



			{
				// The saved flags are ints where 1 means on, and any other value shows the toggle
				// as off.
				btn_music.value = UserData.Instance.isBGM == 1 ? true : false;
				btn_sfx.value = UserData.Instance.isSFX == 1 ? true : false;
				btn_notification.value = UserData.Instance.isNotification;

				SetTextColor(lb_music, btn_music.value);
				SetTextColor(lb_sound, btn_sfx.value);
				SetTextColor(lb_notification, UserData.Instance.isNotification);
			}

	}

	/// <summary>
	/// Shows the given video result as an Android toast message.
	/// </summary>
	void Check(bool isOk)
	{

		AndroidToast.ShowToastNotification("video : " + isOk);
	}

	void Start ()
	{
		UIEventListener.Get(btn_close).onClick = ClickClose;
		UIEventListener.Get(btn_close2).onClick = ClickClose;

		UIEventListener.Get(btn_statistics).onClick = ClickButton;
		UIEventListener.Get(btn_contact).onClick = ClickButton;
		UIEventListener.Get(btn_cloud).onClick = ClickButton;
		UIEventListener.Get(btn_language).onClick = ClickButton;
		UIEventListener.Get(btn_team).onClick = ClickButton;
		UIEventListener.Get(btn_restore).onClick = ClickButton;
		UIEventListener.Get(btn_facebook).onClick = ClickButton;
		// The toggles share ClickButton with the plain buttons, and their GameObjects are the keys
		// compared there.
		UIEventListener.Get(btn_music.gameObject).onClick = ClickButton;
		UIEventListener.Get(btn_sfx.gameObject).onClick = ClickButton;
		UIEventListener.Get(btn_notification.gameObject).onClick = ClickButton;

		// Once the reward has been claimed, the page button stays hidden on later opens.
		if(UserData.Instance.isFBLike)
		{
			btn_facebook.SetActive(false);
		}
	}

	/// <summary>
	/// Unlike the other handlers, closing plays no click sound.
	/// </summary>
	void ClickClose(GameObject go)
	{

		ClosePopup();
	}

	/// <summary>
	/// Picks one of two fixed label colors for the on and off states.
	/// </summary>
	void SetTextColor(UILabel label, bool enable)
	{
		if(enable)
		{
			label.color = NGUIMath.HexToColor(0x4A2600ff);
		}
		else 
		{
			label.color = NGUIMath.HexToColor(0x45423Fff);
		}

	}

	void ClickButton(GameObject go)
	{
		Defines.PlaySFX("Click");

		if(go == btn_music.gameObject)
		{
			// Stores the toggle's value at the time of the click as 1 or 0, the form Open reads
			// back.
			UserData.Instance.isBGM = btn_music.value ? 1 : 0;
			SetTextColor(lb_music, btn_music.value);

		}
		else if(go == btn_sfx.gameObject)
		{
			UserData.Instance.isSFX = btn_sfx.value ? 1 : 0;
			SetTextColor(lb_sound, btn_sfx.value);

		}
		else if(go == btn_notification.gameObject)
		{
			UserData.Instance.isNotification = btn_notification.value;
			SetTextColor(lb_notification, btn_notification.value);

		}
		else if (go == btn_language)
		{
			EventManager.Broadcast<GameManager.POPUP_LIST>(GameManager.EVENT.POPUP_OPEN, GameManager.POPUP_LIST.LANGUAGE);
		}		
		else if(go == btn_team)
		{
			Application.OpenURL("https://www.facebook.com/examplepage");
		}		
		else if(go == btn_statistics)
		{
			EventManager.Broadcast<GameManager.POPUP_LIST>(GameManager.EVENT.POPUP_OPEN, GameManager.POPUP_LIST.STATISTICS);
		}		
		else if(go == btn_cloud)
		{
			EventManager.Broadcast<GameManager.POPUP_LIST>(GameManager.EVENT.POPUP_OPEN, GameManager.POPUP_LIST.CLOUD_SAVE);
		}
		else if(go == btn_contact)
		{
			EventManager.Broadcast(KiwiCommon.EVENT.SendMail);
		}
		else if(go == btn_restore)
		{
			EventManager.Broadcast(KiwiCommon.EVENT.RestoreItem);
		}
		else if(go == btn_facebook)
		{
			Application.OpenURL("https://www.facebook.com/examplepage");
			// The flag is set and saved before the delayed reward, so clicks during the one-second
			// wait cannot claim it twice.
			if(!UserData.Instance.isFBLike)
			{
				UserData.Instance.isFBLike = true;
				UserData.Instance.Save(true);
				StartCoroutine(IE_Like());
			}
		}
	}

	IEnumerator IE_Like()
	{
		// Waits one second before hiding the button and granting 100 rubies.
		yield return new WaitForSeconds(1.0f);
		btn_facebook.SetActive(false);
		EventManager.Broadcast<int>(TopUI.EVENT.ADD_RUBY, 100);
	}

	void CopyRecommend()
	{
		// Shows the notice and copies the localized recommendation text to the clipboard.
		Defines.Popup(NoticePopup.TYPE.Confirm, Defines.GetLocalization(Defines.CSV.Game_Recommend_Clipboard));
		ClipBoard.ExportString(Defines.GetLocalization(Defines.CSV.Game_Recommend));
	}

	void GoReset()
	{
		// Broadcasts the reset event, and listeners of that event carry out the reset.
		EventManager.Broadcast(GameManager.EVENT.RESET);
	}
}

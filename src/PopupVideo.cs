/*
 * Offers a rewarded video: ClickShow closes the popup and plays the video, and ResultPlayVideo
 * broadcasts a random ruby reward only if the video played.
 */
using UnityEngine;

public class PopupVideo : APopup
{  
	public GameObject btn_close;
	public GameObject btn_show;

	public UILabel lb_no;
	public UILabel lb_ruby_count;
	public UILabel lb_news_title;
	public UILabel lb_news_detail;

	void Start ()
	{
		UIEventListener.Get(btn_show).onClick = ClickShow;
		UIEventListener.Get(btn_close).onClick = ClickClose;
	}

	void OnEnable()
	{
		EventController.status = EventController.STATUS.EVENT;
		lb_no.text = string.Format("No.{0}", 1);

		lb_ruby_count.text = "(2~10)";
	}

	void OnDisable()
	{
		EventController.status = EventController.STATUS.NORMAL;
	}

	void ClickClose(GameObject go)
	{
		Defines.PlaySFX("Click");
		EventController.status = EventController.STATUS.NORMAL;
		ClosePopup();
	}

	void ClickShow(GameObject go)
	{
		Defines.PlaySFX("Click");
		// The popup closes first, and the reward arrives later through the callback.
		EventController.status = EventController.STATUS.NORMAL;
		ClosePopup();
		KiwiCommon.Instance.PlayVideo(ResultPlayVideo);
	}

	void ResultPlayVideo(bool isPlay)
	{
		if(!isPlay)
		{
		}
		else
		{
			EventManager.Broadcast<int>(TopUI.EVENT.REWARD_RUBY, GetRuby());
		}
	}

	int GetRuby()
	{
		// Rolls 0..99: 0 gives 7 (1%), 1-4 give 6 (4%), 5-14 give 5 (10%), 15-29 give 4 (15%),
		// 30-49 give 3 (20%), and the rest give 2 (50%); a roll of 20 gives 4.
		int result = Random.Range(0,100);
		if(result == 0)
			return 7;
		else if(result >= 1 && result < 5)
			return 6;
		else if(result >= 5 && result < 15)
			return 5;
		else if(result >= 15 && result < 30)
			return 4;
		else if(result >= 30 && result < 50)
			return 3;
		else
			return 2;
	}
}

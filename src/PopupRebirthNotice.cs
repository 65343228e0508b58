/*
 * Shows rebirth progress. Open zeroes the labels, and SetResult, behind the loading screen, turns
 * the skill and ally spending ratios into two scores out of 100. It then subtracts a poison
 * penalty and shows the total out of 200. ClickRebirth broadcasts the rebirth event and closes the
 * popup.
 */
using UnityEngine;
using System.Collections;

public class PopupRebirthNotice : APopup
{  
	public GameObject btn_rebirth;
	public GameObject btn_close;

	public UILabel lb_contract1;
	public UILabel lb_contract2;
	public UILabel lb_contract3;
	public UILabel lb_contractTotal;
	public UILabel lb_contract1per;
	public UILabel lb_contract2per;

	void Start ()
	{
		UIEventListener.Get(btn_rebirth).onClick = ClickRebirth;
		UIEventListener.Get(btn_close).onClick = ClickClose;
	}

	public override void Open()
	{
		base.Open();
		InitLabel();
		StartCoroutine(SetResult());
	}

	void InitLabel()
	{
		lb_contract1.text = string.Format("{0}/100", 0);
		lb_contract2.text = string.Format("{0}/100", 0);
		lb_contract3.text = "0";
		lb_contractTotal.text = string.Format("{0}/200", 0);
		lb_contract1per.text = string.Format("({0:F3}%)", 0);
		lb_contract2per.text = string.Format("({0:F3}%)", 0);
	}

	IEnumerator SetResult()
	{		
		// Short delays come before and after showing the loading screen, and the values are read
		// only after both.
		yield return new WaitForSeconds(0.2f);
		EventManager.Broadcast(LoadingUI.EVENT.SHOW);
		yield return new WaitForSeconds(0.5f);

		int skill_max = UserData.Instance.GetMaxSkillAllPrice();
		int skill_current = UserData.Instance.GetCurrentSkillAllPrice();
		// The fraction of the maximum skill cost that has already been paid.
		float skill_result = (float)skill_current / (float)skill_max;

		int ally_max = UserData.Instance.GetMaxAllyAllPrice();
		int ally_current = UserData.Instance.GetCurrentAllyAllPrice();
		int ally_poison = UserData.Instance.GetCurrentAllyPoisonPrice();
		float ally_result = (float)ally_current / (float)ally_max;
		float poison_result = (float)ally_poison / (float)ally_max;

		lb_contract1per.text = string.Format("({0:F3}%)", skill_result * 100);
		lb_contract2per.text = string.Format("({0:F3}%)", ally_result * 100);

		// Lerp clamps its ratio to 0..1, so point1 runs from 1 to 100 and the others from 0 to
		// 100; with a ratio of 0.5, Lerp(1,100,0.5) is 50.5 and CeilToInt gives 51.
		int point1 = Mathf.CeilToInt(Mathf.Lerp(1,100,skill_result));
		int point2 = Mathf.CeilToInt(Mathf.Lerp(0,100,ally_result));
		int point3 = Mathf.CeilToInt(Mathf.Lerp(0,100,poison_result));


		lb_contract1.text = string.Format("{0}/100", point1);
		lb_contract2.text = string.Format("{0}/100", point2);

		if(point3 > 0)
			lb_contract3.text = string.Format("-{0}",point3);
		else
			lb_contract3.text = "0";
		
		// For example, 51 + 50 − 10 = 91 is shown as 91/200.
		lb_contractTotal.text = string.Format("{0}/200", (point1 + point2 - point3));

		EventManager.Broadcast(LoadingUI.EVENT.HIDE);
	}

	void ClickRebirth(GameObject go)
	{
		Defines.PlaySFX("Click");
		EventManager.Broadcast(GameManager.EVENT.REBIRTH);
		ClosePopup();
	}

	void ClickClose(GameObject go)
	{
		Defines.PlaySFX("Click");
		ClosePopup();
	}
}

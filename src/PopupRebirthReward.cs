/*
 * A rebirth reward popup: SetReward shows a contract count and two amounts taken from UserData,
 * and ClickClose grants all three and clears the rebirth point.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PopupRebirthReward : APopup
{  
	public GameObject btn_close;

	public UILabel lb_contract_count;
	public UILabel lb_ruby_count;
	public UILabel lb_coin_count;

	int reward_contract = 0;
	int reward_ruby = 0;
	int reward_coin = 0;

	void Start ()
	{
		UIEventListener.Get(btn_close).onClick = ClickClose;
	}

	public void SetReward(int count)
	{
		Defines.PlaySFX("RebirthReward");

		reward_contract = count;
		lb_contract_count.text = reward_contract.ToString();

		reward_ruby = UserData.Instance.GetBuildLevelForPower(4);
		lb_ruby_count.text =  reward_ruby.ToString();

		reward_coin = UserData.Instance.GetBuildLevelForPower(5);
		lb_coin_count.text = reward_coin.ToString();
	}

	void ClickClose(GameObject go)
	{
		Defines.PlaySFX("Click");
		// The rewards are granted only here, on close, right after rebirthPoint is cleared.
		UserData.Instance.rebirthPoint = (ObscuredInt)0;
		EventManager.Broadcast<int>(TopUI.EVENT.ADD_CONTRACT, reward_contract);
		EventManager.Broadcast<int>(GameRuby.EVENT.ADD, reward_ruby);
		EventManager.Broadcast<int>(GameCoin.EVENT.ADD, reward_coin);

		ClosePopup();
	}
}

using UnityEngine;

/// <summary>
/// One store row. The coin pack and the skill items cost rubies (priceCount; the want popup when short): the coin
/// pack gives Count coins, Skill1 an auto buff and Skill3 the thief stop buff (ID 100), each for priceValue
/// seconds, and Skill2 resets every skill's cooldown. Ruby packs go to billing through KiwiCommon's PurchaseItem.
/// </summary>
public class ListItemStore : MonoBehaviour
{
	public UISprite icon;
	public UILabel lb_name;
	public UILabel lb_detail;
	public UILabel lb_price;
	public GameObject btn_buy;

	public StoreBase baseData { get; set; }

	void Start()
	{
		UIEventListener.Get(btn_buy).onClick = ClickBuy;
	}

	public void SetData(StoreBase data)
	{
		baseData = data;

		icon.spriteName = baseData.iconName;
		icon.MakePixelPerfect();

		Refresh();
	}

	public void Refresh()
	{
		if (baseData == null)
			return;

		switch (baseData.Kind)
		{
			case StoreBase.KIND.Coin:
				Defines.LocalizeLabel(lb_name, Defines.CSVFormat(Defines.CSV.Name_Store_Coin));
				lb_detail.text = string.Format("{0:#,##0}", baseData.Count);
				lb_price.text = string.Format("{0:#,##0}", baseData.priceCount);
				break;

			case StoreBase.KIND.Ruby:
				Defines.LocalizeLabel(lb_name, Defines.CSVFormat(Defines.CSV.Name_Store_Ruby));
				lb_detail.text = string.Format("{0:#,##0}", baseData.Count);
				lb_price.text = baseData.USD;
				break;

			default:
				Defines.LocalizeLabel(lb_name, "Name_Store_" + baseData.Kind);
				Defines.LocalizeLabel(lb_detail, "Name_Store_" + baseData.Kind + "_Detail");
				lb_price.text = string.Format("{0:#,##0}", baseData.priceCount);
				break;
		}
	}

	void ClickBuy(GameObject go)
	{
		Defines.PlaySFX("Click");

		if (baseData.Kind == StoreBase.KIND.Ruby)
		{
			EventManager.Broadcast<StoreBase>(KiwiCommon.EVENT.PurchaseItem, baseData);
			return;
		}

		if ((int)UserData.Instance.ruby < baseData.priceCount)
		{
			Defines.Popup(NoticePopup.TYPE.Confirm, Defines.CSVFormat(Defines.CSV.Game_WantRuby));
			return;
		}

		Skill skill = new Skill();
		skill.skilltime = baseData.priceValue;

		switch (baseData.Kind)
		{
			case StoreBase.KIND.Coin:
				EventManager.Broadcast<int>(GameCoin.EVENT.ADD, baseData.Count);
				break;

			case StoreBase.KIND.Skill1:
				skill.ID = (int)Buff.KIND.AUTO;
				EventManager.Broadcast(TextNotice.EVENT.BUFF_ON, Buff.KIND.AUTO, skill);
				EventManager.Broadcast(Buff.EVENT.BUFF_ON, Buff.KIND.AUTO, skill);
				break;

			case StoreBase.KIND.Skill2:
				EventManager.Broadcast(ListItemSkill.EVENT.SKILL_RESET);
				break;

			case StoreBase.KIND.Skill3:
				skill.ID = 100;
				EventManager.Broadcast(Buff.EVENT.BUFF_ON, (Buff.KIND)skill.ID, skill);
				break;
		}

		EventManager.Broadcast<int>(GameRuby.EVENT.ADD, -baseData.priceCount);
	}
}

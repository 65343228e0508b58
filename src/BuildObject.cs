using UnityEngine;

/// <summary>
/// One building in the home scene (BuildController.buildList, ID = place in the list + 1). It is shown while owned.
/// When its timer (Build.remainTime, lowered by ListItemBuildTimer) reaches 0, goReward shows, and a tap on the
/// building collects coinPower x level coins, restarts the timer and broadcasts GET_REWARD.
/// </summary>
public class BuildObject : MonoBehaviour
{
	public enum EVENT
	{
		GET_REWARD,
	}

	public UISprite spr_build;
	public GameObject goReward;

	public int ID { get; set; }
	public BuildBase baseData { get; private set; }

	Build data;

	void Awake()
	{
		UIEventListener.Get(gameObject).onClick = ClickReward;
	}

	void Update()
	{
		if (goReward.activeSelf != IsReward())
			goReward.SetActive(IsReward());
	}

	bool IsReward()
	{
		return data != null && data.level > 0 && data.remainTime <= 0;
	}

	public void SetBaseData(BuildBase baseData)
	{
		this.baseData = baseData;

		Refresh();
	}

	public void Refresh()
	{
		goReward.SetActive(IsReward());

		if (baseData == null)
			return;

		spr_build.spriteName = baseData.buildName;
		spr_build.MakePixelPerfect();
	}

	public void SetData(Build data)
	{
		this.data = data;
		gameObject.SetActive(data.level > 0);

		Refresh();
	}

	public void OnBuy(Build data)
	{
		SetData(data);
	}

	public void OnSell()
	{
		data = null;
		gameObject.SetActive(false);

		Refresh();
	}

	void ClickReward(GameObject go)
	{
		if (!IsReward())
			return;

		EventManager.Broadcast<int>(GameCoin.EVENT.ADD, baseData.coinPower * data.level);

		data.remainTime = baseData.cooltime;
		Refresh();

		EventManager.Broadcast(EVENT.GET_REWARD);
	}
}

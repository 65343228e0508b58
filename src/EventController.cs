/*
 * Spawns a timed bonus item each time a 30–40 unit countdown runs out, once EVENT.START has begun
 * the cycle and GameManager reports ready. Each item is taken from the pool by prefab name and
 * later reports back through EventManager as caught or removed. Both paths set the shared static
 * status back to NORMAL and return the object to the pool. A catch pays out according to the
 * item's kind, and a second, much longer countdown gates the spaceship.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EventController : MonoBehaviour {
	public enum EVENT { START }
	public enum STATUS { NORMAL, EVENT }

	public PoolManager pool;
	/// <summary>
	/// Static, so other classes can read it; it is EVENT from spawn until the item is caught or
	/// removed.
	/// </summary>
	public static STATUS status = STATUS.NORMAL;
	public GameObject CharacterPanel;

	/// <summary>
	/// Set only by a random spawn, so a bus can repeat at most once per random pick.
	/// </summary>
	bool isFirstBus = false;

	float coolTime { get; set;}
	float coolTimeSpace { get; set;}
	bool isPlay { get; set;}
	bool isEvent { get; set;}

	/// <summary>
	/// Listeners are registered before the pool is set up, and nothing spawns until EVENT.START
	/// calls StartEvent.
	/// </summary>
	void Start() {
		EventManager.AddListener<GameObject> (ItemEvent.EVENT.REMOVE, RemoveItem);
		EventManager.AddListener<GameObject> (ItemEvent.EVENT.CATCH, CatchItem);
		EventManager.AddListener<ItemEvent.KIND> (ItemEvent.EVENT.MAKE, MakeItem);
		EventManager.AddListener (EVENT.START, StartEvent);

		pool.Initialize ();
	}
	float GetCoolTimeSpace() {
		return Random.Range(3600f, 7200f);
	}
	float GetCoolTime() {
		return Random.Range(30f, 40f);
	}

	public void StartEvent() {
		coolTimeSpace = GetCoolTimeSpace ();
		coolTime = GetCoolTime ();
		isPlay = true;
	}
	public void StopEvent() {
		isPlay = false;
	}

	void Update() {
		if (!isPlay)
			return;

		if (!GameManager.CheckReady())
			return;

		// Both countdowns shrink by Defines.timeScale every frame that passes the two checks
		// above, so pausing or an unready game freezes them.
		coolTimeSpace -= Defines.timeScale;
		coolTime -= Defines.timeScale;

		if (coolTime <= 0) {
			coolTime = GetCoolTime ();
			RandomMakeItem ();
		}
	}
	void CatchItem(GameObject go) {
		status = STATUS.NORMAL;
		int gold = 0;
		ItemEvent itemEvent = go.GetComponent<ItemEvent> ();
		Vector3 m_Pos = itemEvent.btn_item.transform.position;

		switch (itemEvent.kind) {
		case ItemEvent.KIND.NEWS_PAPER:
			UserData.Instance.statistics.TotalNewsPaper++;
			Defines.PlaySFX ("NewsPaper");
			EventManager.Broadcast (GameManager.EVENT.POPUP_OPEN, GameManager.POPUP_LIST.VIDEO);
			break;
		case ItemEvent.KIND.GIFT_BOX:
			UserData.Instance.statistics.TotalGiftBox++;
			RandomGiftBox ();
			EffectManager.Instance.Play (EffectManager.NAME.M_2D_LightHit_01, m_Pos, gameObject, RenderQueueModifier.renderType.front);
			break;
		case ItemEvent.KIND.THIEF:
			UserData.Instance.statistics.TotalThief++;
			EffectManager.Instance.Play (EffectManager.NAME.M_2D_Hit_01, m_Pos, gameObject, RenderQueueModifier.renderType.front);

			gold = go.GetComponent<ItemEventThief> ().totalGold;
			EventManager.Broadcast<Vector3, int>(CoinCounter.EVENT.SHOW, m_Pos, gold);

			#region 코인 발사
			EventManager.Broadcast (GameCoin.EVENT.MAKE_COINS, new RandomPos (m_Pos), gold, 5, GameCoin.KIND.BELT_JUMP);
			#endregion

			EventManager.Broadcast (KiwiAOS_GooglePlay.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.EVENT_THIEF_1);
			EventManager.Broadcast (KiwiIOS_GameCenter.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.EVENT_THIEF_1);

			EventManager.Broadcast (GameManager.EVENT.ALBUM_NEW_GET, AlbumBase.KIND.THIEF);
			break;
		case ItemEvent.KIND.SPACE_SHIP:
			EffectManager.Instance.Play (EffectManager.NAME.M_2D_AirExplode_02, m_Pos, gameObject, RenderQueueModifier.renderType.front);
					
			// coinPower is a whole number: 2 gives 2000, and any value under 2 ends at the 1000
			// floor.
			gold = (int)UserData.Instance.coinPower * 1000;
			if (gold <= 1000)
				gold = 1000;
						
			EventManager.Broadcast<Vector3, int>(CoinCounter.EVENT.SHOW, m_Pos, gold);
	
			#region 코인 발사
			EventManager.Broadcast (GameCoin.EVENT.MAKE_COINS, new RandomPos (m_Pos), gold, 5, GameCoin.KIND.BELT_JUMP);
			#endregion

			break;
		case ItemEvent.KIND.LOTTO:
			UserData.Instance.statistics.TotalLotto++;
			Defines.PlaySFX ("NewsPaper");		
			EventManager.Broadcast (GameManager.EVENT.POPUP_OPEN, GameManager.POPUP_LIST.LOTTO);
			break;
		}

		pool.DeActive (go);
	}
	void RemoveItem(GameObject go) {
		status = STATUS.NORMAL;
		
		ItemEvent itemEvent = go.GetComponent<ItemEvent> ();		
		// Only the first bus of a random pick qualifies, because MakeItemBus calls MakeItem
		// directly and never sets isFirstBus again.
		if (itemEvent.kind == ItemEvent.KIND.BUS && UserData.Instance.equipCostumeID == 1 && isFirstBus) {
			StartCoroutine (MakeItemBus());
			isFirstBus = false;
		}

		pool.DeActive (go);
	}

	IEnumerator MakeItemBus() {
		yield return new WaitForSeconds (2);
		MakeItem (ItemEvent.KIND.BUS);
	}
	void RandomMakeItem() {
		List<ItemEvent.KIND> list = new List<ItemEvent.KIND> ();

		// Casting each index to KIND relies on the enum values running 0, 1, 2… with no gaps.
		for (int i = 0; i < System.Enum.GetValues(typeof(ItemEvent.KIND)).Length ; i++)
		{
			list.Add ((ItemEvent.KIND)i);
		}

		if (!KiwiCommon.Instance.IsAvailVideo ())
			list.Remove (ItemEvent.KIND.NEWS_PAPER);

		// 쿨타임 남았으면 못나옴
		if (coolTimeSpace > 0)
			list.Remove (ItemEvent.KIND.SPACE_SHIP);
		else {
			// 세이브 받은 Ally 리스트 중
			// isSpace가 2개이상이면 스테이지 행성에 도달했다는 증거이므로 못나옴
			List<Ally> listSpace = UserData.Instance.allyList.FindAll (Ally => Ally.isSpace == true);
			if (listSpace != null && listSpace.Count >= 2)
				list.Remove (ItemEvent.KIND.SPACE_SHIP);
		}

		// The int overload of Random.Range excludes its upper bound, so every remaining kind is
		// equally likely.
		ItemEvent.KIND kind = list [Random.Range (0, list.Count)];
		// Armed here so that RemoveItem can send one follow-up bus.
		isFirstBus = true;
		MakeItem (kind);
	}

	void MakeItem(ItemEvent.KIND kind) {
		Defines.PlaySFX ("EventStart");
		status = STATUS.EVENT;

		// The pool is pointed at the kind's prefab before GetObject, so the object returned
		// matches this kind.
		pool.SetPrefab(GetTypeToString(kind));
		GameObject go = pool.GetObject (false);
		if (go == null)
			return;

		go.transform.localPosition = Vector3.zero;
		ItemEvent itemEvent = NGUITools.AddMissingComponent<ItemEvent> (go);
		itemEvent.kind = kind;
		go.SetActive (true);
		itemEvent.Play ();

		switch (kind) {
		case ItemEvent.KIND.THIEF:
			// Only the thief is moved under CharacterPanel; other kinds keep their pooled parent.
			go.transform.parent = CharacterPanel.transform;
			break;
		case ItemEvent.KIND.SPACE_SHIP:
			// Restarting the 3600–7200 countdown here keeps a second spaceship from appearing
			// until it runs out.
			coolTimeSpace = GetCoolTimeSpace ();
			break;
		}
	}

	/// <summary>
	/// Returns the prefab name PoolManager looks up; any kind not listed falls back to an empty
	/// string.
	/// </summary>
	string GetTypeToString(ItemEvent.KIND kind) {
		switch (kind) {
		case ItemEvent.KIND.NEWS_PAPER:
			return "EventNewspaper";
		case ItemEvent.KIND.BUS:
			return "EventBus";
		case ItemEvent.KIND.GIFT_BOX:
			return "EventGiftBox";
		case ItemEvent.KIND.THIEF:
			return "EventThief";
		case ItemEvent.KIND.LOTTO:
			return "EventLotto";
		case ItemEvent.KIND.RICH:
			return "EventRich";
		case ItemEvent.KIND.SPACE_SHIP:
			return "EventSpaceShip";
		}
		return string.Empty;
	}

	void RandomGiftBox() {
		Skill skill = new Skill ();
		skill.skilltime = 10;
		// Random.Range(0, 4) with ints yields 0 to 3, so each of the four buffs has a one-in-four
		// chance.
		int random = Random.Range (0, 4); // 자동투척, 제트 효과, 속도 업, 보너스 차지 시간 단축

		switch (random) {
		case 0:
			skill.ID = (int)Buff.KIND.AUTO;
			// Each buff is sent twice with the same Skill, first to the on-screen notice and then
			// to the buff system, and every buff lasts skilltime 10.
			EventManager.Broadcast (TextNotice.EVENT.BUFF_ON, Buff.KIND.AUTO, skill);
			EventManager.Broadcast (Buff.EVENT.BUFF_ON, Buff.KIND.AUTO, skill);
			break;
		case 1:
			skill.ID = (int)Buff.KIND.ZONEUP;
			skill.power = 100;
			EventManager.Broadcast (TextNotice.EVENT.BUFF_ON, Buff.KIND.ZONEUP, skill);
			EventManager.Broadcast (Buff.EVENT.BUFF_ON, Buff.KIND.ZONEUP, skill);
			break;
		case 2:
			skill.ID = (int)Buff.KIND.SPEEDUP;
			skill.power = 50;
			EventManager.Broadcast (TextNotice.EVENT.BUFF_ON, Buff.KIND.SPEEDUP, skill);
			EventManager.Broadcast (Buff.EVENT.BUFF_ON, Buff.KIND.SPEEDUP, skill);
			break;
		case 3:
			skill.ID = (int)Buff.KIND.BONUSUP;
			skill.power = 2;
			EventManager.Broadcast (TextNotice.EVENT.BUFF_ON, Buff.KIND.BONUSUP, skill);
			EventManager.Broadcast (Buff.EVENT.BUFF_ON, Buff.KIND.BONUSUP, skill);
			break;
		}
	}
}

using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// The characters in front of the belt: the hero and the hired allies (allyList, one CharAlly per KIND). It shows
/// talk through each one's TalkBox, dresses the hero, poisons a random live ally on POISON_RANDOM and, after
/// sleepTime without a touch, puts a random live ally to sleep; both are reported to the ally list
/// (AllyListController.EVENT), and the false events from the list bring the ally back.
/// A sleeping ally is not live, so it earns nothing until woken.
/// </summary>
public class CharController : MonoBehaviour
{
	public enum EVENT
	{
		TALK,
		DRESS,
		UNDRESS,
		POISON_RANDOM,
		SLEEP,
		POISON,
		SPACE,
		HIRE,
		GET_COIN,
	}

	public List<CharAlly> allyList = new List<CharAlly>();

	// 독 시간(초), 터치가 없으면 동료가 잠드는 시간(초)
	public float poisonTime = 3600f;
	public float sleepTime = 300f;
	float remainSleepTime;

	void Awake()
	{
		if (allyList.Count == 0)
			allyList.AddRange(GetComponentsInChildren<CharAlly>(true));

		EventManager.AddListener<CharAlly.KIND, string>(EVENT.TALK, OnTalk);
		EventManager.AddListener(EVENT.DRESS, OnDress);
		EventManager.AddListener(EVENT.UNDRESS, OnDress);
		EventManager.AddListener(EVENT.POISON_RANDOM, OnPoisonRandom);
		EventManager.AddListener<int, bool>(EVENT.SLEEP, OnSleep);
		EventManager.AddListener<int, bool>(EVENT.POISON, OnPoison);
		EventManager.AddListener<int, bool>(EVENT.SPACE, OnSpace);
		EventManager.AddListener<CharAlly.KIND, bool>(EVENT.HIRE, OnHire);
		EventManager.AddListener<int>(EVENT.GET_COIN, OnGetCoin);
		EventManager.AddListener(TargetController.EVENT.TOUCH, OnTouch);
	}

	void Start()
	{
		for (int i = 0; i < allyList.Count; i++)
		{
			CharAlly charAlly = allyList[i];
			Ally data = UserData.Instance.allyList.Find(Ally => Ally.ID == (int)charAlly.kind);
			if (charAlly.kind == CharAlly.KIND.HERO || data == null)
			{
				data = new Ally();
				data.ID = (int)charAlly.kind;
			}

			// 고용된 동료는 잠들지 않았으면 살아있음
			if (data.level > 0)
				data.isLive = !data.isSleep;

			charAlly.SetData(data);
		}

		remainSleepTime = sleepTime;
	}

	void Update()
	{
		remainSleepTime -= Defines.timeScale;
		if (remainSleepTime > 0)
			return;

		remainSleepTime = sleepTime;
		SleepRandom();
	}

	CharAlly GetAlly(int ID)
	{
		return allyList.Find(CharAlly => (int)CharAlly.kind == ID);
	}

	CharAlly GetRandomLive()
	{
		List<CharAlly> finds = allyList.FindAll(CharAlly => CharAlly.kind != CharAlly.KIND.HERO && CharAlly.data.GetLive()
			&& !CharAlly.data.isPoison && !CharAlly.data.isSpace);
		if (finds.Count == 0)
			return null;

		return finds[Random.Range(0, finds.Count)];
	}

	void OnTouch()
	{
		remainSleepTime = sleepTime;
	}

	void OnTalk(CharAlly.KIND kind, string key)
	{
		CharAlly charAlly = GetAlly((int)kind);
		if (charAlly == null || !charAlly.talkBox.gameObject.activeInHierarchy)
			return;

		charAlly.talkBox.Play(key);
	}

	void OnDress()
	{
		CharAlly hero = GetAlly((int)CharAlly.KIND.HERO);
		if (hero != null)
			hero.Refresh();
	}

	void OnPoisonRandom()
	{
		CharAlly charAlly = GetRandomLive();
		if (charAlly == null)
			return;

		charAlly.data.isPoison = true;
		charAlly.data.poisonTime = poisonTime;
		charAlly.Refresh();

		EventManager.Broadcast<int, bool>(AllyListController.EVENT.POISON, charAlly.data.ID, true);
		OnTalk(charAlly.kind, string.Format(Defines.CSVFormat(Defines.CSV.Talk_Event), charAlly.data.ID, (int)TalkBox.EVENT_KIND.POISON));
	}

	void SleepRandom()
	{
		CharAlly charAlly = GetRandomLive();
		if (charAlly == null)
			return;

		charAlly.data.isSleep = true;
		charAlly.data.isLive = false;
		charAlly.Refresh();

		EventManager.Broadcast<int, bool>(AllyListController.EVENT.SLEEP, charAlly.data.ID, true);
	}

	void OnSleep(int ID, bool isSleep)
	{
		CharAlly charAlly = GetAlly(ID);
		if (charAlly == null)
			return;

		charAlly.data.isSleep = isSleep;
		charAlly.data.isLive = !isSleep && charAlly.data.level > 0;
		charAlly.Refresh();

		EventManager.Broadcast<int, bool>(AllyListController.EVENT.SLEEP, ID, isSleep);
	}

	void OnPoison(int ID, bool isPoison)
	{
		CharAlly charAlly = GetAlly(ID);
		if (charAlly == null)
			return;

		charAlly.data.isPoison = isPoison;
		charAlly.Refresh();
	}

	void OnSpace(int ID, bool isSpace)
	{
		CharAlly charAlly = GetAlly(ID);
		if (charAlly == null)
			return;

		charAlly.OnSpace(isSpace);
	}

	void OnHire(CharAlly.KIND kind, bool isHire)
	{
		CharAlly charAlly = GetAlly((int)kind);
		if (charAlly == null)
			return;

		charAlly.Refresh();

		if (isHire)
			OnTalk(kind, string.Format(Defines.CSVFormat(Defines.CSV.Talk_Hire), (int)kind));
	}

	void OnGetCoin(int ID)
	{
		CharAlly charAlly = GetAlly(ID);
		if (charAlly == null || !charAlly.gameObject.activeInHierarchy)
			return;

		charAlly.transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0f), 0.2f, 1, 1);
	}
}

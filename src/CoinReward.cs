/*
 * Adds up time spent away from the app in obscured prefs, and shows a reward button once more than
 * 60 seconds have built up. Away time comes from GameManager's RECOMING_TIME event or from any
 * frame gap over two seconds. A click clears the stored time, broadcasts the reward to CoinCounter
 * and spawns the coins.
 */
using UnityEngine;
using System.Collections;

public class CoinReward : MonoBehaviour
{
	public GameObject button;
	
	float showTime = 60.0f;
	
	void Awake()
	{
		button.SetActive(false);
		UIEventListener.Get(button).onClick = GetCoin;
	}
	
	// Use this for initialization
	void Start ()
	{
		EventManager.AddListener<int>(GameManager.EVENT.RECOMING_TIME, ResumeAPP);
	}
	void Update()
	{
		// A frame that takes over two seconds counts as time away, truncated to whole seconds.
		if (Time.unscaledDeltaTime > 2.0f)
		{
			ResumeAPP((int)Time.unscaledDeltaTime);
		}
	}
	
	void ResumeAPP(int time)
	{
		int oldTime = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(UserData.PREFS.RESUME_REWARD.ToString());
		
		oldTime += time;
		
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt(UserData.PREFS.RESUME_REWARD.ToString(), oldTime);
		
		if (oldTime > showTime)
		{
			button.SetActive(true);
		}
	}
	
	void GetCoin(GameObject go)
	{
		EffectManager.Instance.Play(EffectManager.NAME.M_2D_PickItem_01, button.transform.position, button, RenderQueueModifier.renderType.front, false);
		
		button.SetActive(false);
		
		int time = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(UserData.PREFS.RESUME_REWARD.ToString());
		// For example, 4000 stored seconds cap at 3600 and divide to 720; with a coinPower of 2
		// that gives 1440 coins.
		if (time > 3600) time = 3600;
		time /= 5;
		if (time < 0) time = 0;
		
		time = (int)UserData.Instance.coinPower * time;
		
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.DeleteKey(UserData.PREFS.RESUME_REWARD.ToString());
		
		EventManager.Broadcast<Vector3, int>(CoinCounter.EVENT.SHOW, Defines.GetOffset(button.transform.position, 50.0f, 0.0f), time);
		
		StartCoroutine(IE_GetCoin(time));
		
	}
	IEnumerator IE_GetCoin(int coin)
	{
		// The whole amount goes with the first spawn; the next four spawns, 0.1 s apart, carry
		// zero.
		EventManager.Broadcast<Vector3, int, GameCoin.KIND>(GameCoin.EVENT.MAKE_COIN, transform.position, coin, GameCoin.KIND.BOT_COIN);
		
		for (int i = 0; i < 4; i++)
		{
			yield return new WaitForSeconds(0.1f);
			EventManager.Broadcast<Vector3, int, GameCoin.KIND>(GameCoin.EVENT.MAKE_COIN, transform.position, 0, GameCoin.KIND.BOT_COIN);
		}
	}
}

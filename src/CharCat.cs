using UnityEngine;
using System;

/// <summary>
/// A caught cat. It sits in its slot (posIndex), drops coinCount coins of coinPower, one every coinDelay seconds of
/// game time, and then tells CatController through Finish.
/// </summary>
public class CharCat : MonoBehaviour
{
	public Action<CharCat> Finish;

	public int posIndex { get; set; }

	// a cat stays 5 minutes, so 5 and 10 cats can gather (CatController albums)
	public int coinCount = 30;
	public float coinDelay = 10f;

	bool isPlay;
	int coinPower;
	int remainCount;
	float remainTime;

	public void SetPos(int index)
	{
		posIndex = index;
		transform.localPosition = new Vector3(-270f + index * 60f, 0f, 0f);
	}

	public void Play(int coinPower)
	{
		this.coinPower = coinPower;
		remainCount = coinCount;
		remainTime = coinDelay;
		isPlay = true;
	}

	void Update()
	{
		if (!isPlay)
			return;

		remainTime -= Defines.timeScale;
		if (remainTime > 0)
			return;

		remainTime = coinDelay;
		EventManager.Broadcast<Vector3, int, GameCoin.KIND>(GameCoin.EVENT.MAKE_COIN, transform.position, coinPower, GameCoin.KIND.BELT_JUMP);

		remainCount--;
		if (remainCount > 0)
			return;

		isPlay = false;
		if (Finish != null)
			Finish(this);
	}
}

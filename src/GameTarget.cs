/*
 * Slides a target along local X, from startX toward endX, in each Update while isPlay is set. When
 * it reaches or passes endX it broadcasts FINISH through EventManager. PlayDrop stops the slide
 * and arcs the target away instead, then broadcasts DROP. startX and endX must be set before Play,
 * because Play snaps the target to startX.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class GameTarget : MonoBehaviour
{
	public enum EVENT
	{
		FINISH,
		DROP
	}

	public enum KIND
	{
		COIN,
		COIN2,
		COIN3,
		COIN4,
		CAT,
		RUBY,
		BOMB,
		BOOSTER,
		POISON
	}

	public UISprite icon_object;

	public int startX
	{
		set;
		get;
	}	

	public int endX
	{
		set;
		get;
	}

	public float speed
	{
		set;
		get;
	}

	public long coinPower
	{
		set;
		get;
	}

	public KIND kind
	{
		set;
		get;
	}

	public bool isPlay
	{
		set;
		get;
	}

	public void Play(KIND kind, float speed, long coinPower)
	{
		this.kind = kind;
		VectorUtil.localx(gameObject.transform, startX);
		gameObject.SetActive(true);
		this.speed = speed;
		this.coinPower = coinPower;
		isPlay = true;
	}

	void Update()
	{
		if (isPlay == false)
		{
			return;
		}

		Move();
	}

	void Move()
	{
		// The step is speed times Defines.timeScale per Update call. For example, speed 5 at
		// timeScale 1 moves 5 units a frame. The >= test only ends movement toward larger X.
		float moveValue = speed * Defines.timeScale;
		VectorUtil.addlocalx(gameObject.transform, moveValue);
		if (gameObject.transform.localPosition.x >= endX)
		{
			EventManager.Broadcast(EVENT.FINISH, this);
			isPlay = false;
		}
	}

	public void PlayDrop()
	{
		isPlay = false;
		float x1 = UnityEngine.Random.Range(-100f, -200f);
		// Targets to the right of local X 100 are thrown right; all others are thrown left.
		if (gameObject.transform.localPosition.x > 100)
		{
			x1 = UnityEngine.Random.Range(100, 200);
		}
		float y1 = gameObject.transform.localPosition.y + 100;
		float y2 = gameObject.transform.localPosition.y - 100;

		var tween1 = transform.DOLocalMoveX(gameObject.transform.localPosition.x + x1, 0.6f).SetEase(Ease.InSine);

		//y
		Sequence seq = DOTween.Sequence();
		Tweener tween3 = transform.DOLocalMoveY(y1, 0.3f).SetEase(Ease.OutSine);
		Tweener tween4 = transform.DOLocalMoveY(y2, 0.3f).SetEase(Ease.InSine);

		// The 0.3 s rise plus the 0.3 s fall match the 0.6 s X tween, so DROP is broadcast when
		// the arc lands.
		seq.Append(tween3);
		seq.Append(tween4);
		seq.Play();

		seq.OnComplete(OnComplete);
	}

	void OnComplete()
	{
		EventManager.Broadcast(EVENT.DROP, this);
	}
}

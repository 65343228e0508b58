/*
 * Flies a ruby to a target with DOTween sequences and then passes it to ActionFinish. Play maps
 * each KIND to a path. Each path does a random local hop, then moves in world space to endPos,
 * splitting X and Y into separate tweens. The value property carries an amount for the listener.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class GameRuby : MonoBehaviour
{
	public enum KIND
	{
		TOP_RUBY,		//체리몬스터
		BELT_JUMP,		//벨트점프에서 생성되면
	};

	public enum DIRECTION
	{
		RANDOM,
		LEFT,
		RIGHT,
		TOP_LEFT,
		TOP_RIGHT
	};

	public enum EVENT
	{
		MAKE,		//체리몬스터 터치
		ADD,
	}

	public Action<GameRuby> ActionFinish;

	public int value
	{
		get;
		set;
	}

	Vector3 startPos;
	Vector3 endPos;

	public void Play(Vector3 endPos, KIND kind)
	{
		switch (kind)
		{
			case KIND.TOP_RUBY:
				PlayTopRuby(endPos);
				break;

			case KIND.BELT_JUMP:
				PlayBeltJump(endPos);
				break;
		}
	}

	/// <summary>
	/// The second leg flips the offset to minus half, so the ruby swings past its start to the
	/// opposite side. For example, offsetX 100 moves +100, then to -50, then to endPos. Legs run
	/// 0–0.4 s, 0.4–0.6 s and 0.6–0.9 s.
	/// </summary>
	public void PlayTopRuby(Vector3 endPos)
	{
		float offsetY = UnityEngine.Random.Range(-100f, 100f);
		float offsetX = UnityEngine.Random.Range(-150f, 150f);
		Vector3 startPos1 = gameObject.transform.localPosition;
		startPos1.y += offsetY;
		startPos1.x += offsetX;

		Vector3 startPos2 = gameObject.transform.localPosition;
		startPos2.y += offsetY * -0.5f;
		startPos2.x += offsetX * -0.5f;

		Sequence seq = DOTween.Sequence();

		Tweener tween1 = transform.DOLocalMoveY(startPos1.y, 0.4f).SetEase(Ease.InSine);
		Tweener tween2 = transform.DOLocalMoveX(startPos1.x, 0.4f).SetEase(Ease.OutSine);
		Tweener tween3 = transform.DOLocalMoveY(startPos2.y, 0.2f).SetEase(Ease.OutSine);
		Tweener tween4 = transform.DOLocalMoveX(startPos2.x, 0.2f).SetEase(Ease.InSine);

		Tweener tween5 = transform.DOMoveX(endPos.x, 0.3f).SetEase(Ease.InSine);
		Tweener tween6 = transform.DOMoveY(endPos.y, 0.3f).SetEase(Ease.InSine);

		seq.Append(tween1);
		seq.Insert(0, tween2);
		seq.Append(tween3);
		seq.Insert(0.4f, tween4);
		seq.Append(tween6);
		seq.Insert(0.6f, tween5);

		seq.Play();

		seq.OnComplete(OnComplete);
	}

	/// <summary>
	/// Same 0.6 s arc as the coin belt jump: up 100, back to +80, then to endPos.
	/// </summary>
	public void PlayBeltJump(Vector3 endPos)
	{
		float x1 = UnityEngine.Random.Range(-30f, 30f);
		Vector3 startPos1 = gameObject.transform.localPosition;
		startPos1.y += 100;
		startPos1.x += x1;

		Vector3 startPos2 = gameObject.transform.localPosition;
		startPos2.y += 80;
		startPos2.x += x1 * 0.5f;

		Sequence seq = DOTween.Sequence();

		Tweener tween1 = transform.DOLocalMoveY(startPos1.y, 0.3f).SetEase(Ease.OutSine);
		Tweener tween2 = transform.DOLocalMoveX(startPos1.x, 0.3f).SetEase(Ease.InSine);
		Tweener tween3 = transform.DOLocalMoveY(startPos2.y, 0.1f).SetEase(Ease.InSine);
		Tweener tween4 = transform.DOLocalMoveX(startPos2.x, 0.1f).SetEase(Ease.OutSine);

		Tweener tween5 = transform.DOMoveX(endPos.x, 0.2f).SetEase(Ease.InSine);
		Tweener tween6 = transform.DOMoveY(endPos.y, 0.2f).SetEase(Ease.InSine);

		seq.Append(tween1);
		seq.Insert(0, tween2);
		seq.Append(tween3);
		seq.Insert(0.3f, tween4);
		seq.Append(tween6);
		seq.Insert(0.4f, tween5);

		seq.Play();

		seq.OnComplete(OnComplete);
	}

	void OnComplete()
	{
		if (ActionFinish == null)
		{
			return;
		}

		ActionFinish(this);
	}
}

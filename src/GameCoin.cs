/*
 * Flies a coin sprite to a target along one of several tweened paths, then passes the coin to
 * ActionFinish. Play chooses the path from KIND. Each path method builds DOTween tweens that move
 * X and Y separately, usually a random local hop followed by a move in world space to endPos. The
 * completion of the sequence calls OnComplete. The value property holds an amount for whoever
 * listens and takes no part in the movement.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameCoin : MonoBehaviour
{
	public enum KIND
	{
		BOT_COIN,		//오른쪽에서 생성되면
		CENTER_COIN,	//중앙에서 생성되면
		BELT_JUMP,		//벨트점프에서 생성되면
		DIRECT,			//직선으로 이동
		DROP			//후라이팬에서 떨어질때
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
		POPUP_COIN,		//타겟 터치로 생성
		MAKE_COIN,		//몬스터 터치
		MAKE_COINS,
		THIEF_COIN,		//도둑이 훔침
		ADD,			//게임에서 증가
		ADD_LONG,		//게임에서 증가(많은 수 증가일때)
	}

	public Action<GameCoin> ActionFinish;

	public UISprite icon;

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
			case KIND.BELT_JUMP:
				PlayBeltJump(endPos);
				break;

			case KIND.BOT_COIN:
				PlayBotCoin(endPos);
				break;

			case KIND.CENTER_COIN:
				PlayCenterCoin(endPos);
				break;

			case KIND.DIRECT:
				PlayDirect(endPos);
				break;

			case KIND.DROP:
				PlayDrop(endPos);
				break;
		}
	}

	/// <summary>
	/// endPos is ignored here. X drifts to a random local value in -200..200 over 0.7 s while Y
	/// rises 50 local units in 0.2 s, then falls for 0.5 s to the world Y of botCenter. Because 0.2
	/// + 0.5 equals the 0.7 s X tween, completion lands as both axes arrive.
	/// </summary>
	public void PlayDrop(Vector3 endPos)
	{
		float x1 = UnityEngine.Random.Range(-200f, 200f);
		float y1 = gameObject.transform.localPosition.y + 50;
		float y2 = GamePosController.Instance.botCenter.transform.position.y;

		var tween1 = transform.DOLocalMoveX(x1, 0.7f).SetEase(Ease.InSine);

		//y
		Sequence seq = DOTween.Sequence();
		Tweener tween3 = transform.DOLocalMoveY(y1, 0.2f).SetEase(Ease.OutSine);
		Tweener tween4 = transform.DOMoveY(y2, 0.5f).SetEase(Ease.InSine);

		seq.Append(tween3);
		seq.Append(tween4);
		seq.Play();

		seq.OnComplete(OnComplete);
	}

	public void PlayDirect(Vector3 endPos)
	{
		List<Vector3> movePaths = new List<Vector3>();
		movePaths.Add(endPos);

		// The path holds only endPos, so the coin goes from where it stands to endPos in 0.2 s.
		var tween = transform.DOPath(movePaths.ToArray(), 0.2f, PathType.CatmullRom, PathMode.TopDown2D);
		tween.SetEase(Ease.InOutCirc);
		tween.OnComplete(OnComplete);
	}

	/// <summary>
	/// Timeline: 0–0.3 s rise 100 and shift X by x1; 0.3–0.4 s drop back to +80 and X to half the
	/// shift; 0.4–0.6 s move in world space to endPos. For example, x1 = 20 gives local X +20, then
	/// +10.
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

	//아래-> 위
	public void PlayBotCoin(Vector3 endPos)
	{
		// offsetX is always positive (50..150), so the first leg always heads right. offsetY can
		// go up or down.
		float offsetY = UnityEngine.Random.Range(-100f, 50f);
		float offsetX = UnityEngine.Random.Range(50f, 150f);
		Vector3 startPos1 = gameObject.transform.localPosition;
		startPos1.y += offsetY;
		startPos1.x += offsetX;

		Vector3 startPos2 = gameObject.transform.localPosition;
		startPos2.y += offsetY * 0.5f;
		startPos2.x += offsetX * 0.5f;

		Sequence seq = DOTween.Sequence();

		Tweener tween1 = transform.DOLocalMoveX(startPos1.x, 0.4f).SetEase(Ease.OutSine);
		Tweener tween2 = transform.DOLocalMoveY(startPos1.y, 0.4f).SetEase(Ease.InSine);
		Tweener tween3 = transform.DOLocalMoveX(startPos2.x, 0.2f).SetEase(Ease.InSine);
		Tweener tween4 = transform.DOLocalMoveY(startPos2.y, 0.2f).SetEase(Ease.OutSine);

		Tweener tween5 = transform.DOMoveX(endPos.x, 0.3f).SetEase(Ease.InSine);
		Tweener tween6 = transform.DOMoveY(endPos.y, 0.3f).SetEase(Ease.InSine);

		// Timeline: 0–0.4 s to the full offset, 0.4–0.6 s back to half of it, 0.6–0.9 s to endPos.
		// With offsetX 100 and offsetY -40, the path runs (+100,-40), then (+50,-20), then the
		// target.
		seq.Append(tween2);
		seq.Insert(0, tween1);
		seq.Append(tween4);
		seq.Insert(0.4f, tween3);

		seq.Append(tween6);
		seq.Insert(0.6f, tween5);

		seq.Play();

		seq.OnComplete(OnComplete);
	}

	/// <summary>
	/// The coin scatters within ±100 on each axis over 0.5 s, then takes 0.3 s to reach endPos, for
	/// a total of 0.8 s.
	/// </summary>
	void PlayCenterCoin(Vector3 endPos)
	{
		float x1 = UnityEngine.Random.Range(-100f, 100f);
		float y1 = UnityEngine.Random.Range(-100f, 100f);
		Vector3 startPos1 = gameObject.transform.localPosition;
		startPos1.x += x1;
		startPos1.y += y1;

		Sequence seq = DOTween.Sequence();

		Tweener tween1 = transform.DOLocalMoveX(startPos1.x, 0.5f).SetEase(Ease.OutSine);
		Tweener tween2 = transform.DOLocalMoveY(startPos1.y, 0.5f).SetEase(Ease.OutSine);
		Tweener tween3 = transform.DOMoveX(endPos.x, 0.3f).SetEase(Ease.InSine);
		Tweener tween4 = transform.DOMoveY(endPos.y, 0.3f).SetEase(Ease.InSine);

		seq.Append(tween2);
		seq.Insert(0, tween1);
		seq.Append(tween4);
		seq.Insert(0.5f, tween3);
		seq.Play();

		seq.OnComplete(OnComplete);
	}

	void OnComplete()
	{
		// Without a listener, the coin just ends its flight and nothing is notified.
		if (ActionFinish == null)
		{
			return;
		}

		ActionFinish(this);
	}
}

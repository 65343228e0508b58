/*
 * Base for field event items: Start calls the overridable Init, and Play rewinds and replays the
 * attached Animation if one is assigned.
 */
using UnityEngine;

public class ItemEvent : MonoBehaviour
{
	public enum EVENT
	{
		CATCH,
		REMOVE,
		MAKE,
		START,
		END
	}

	public enum KIND
	{
		NEWS_PAPER,		//신문
		BUS,			//버스
		GIFT_BOX,	//상자
		THIEF,		//도둑
		LOTTO,		//로또
		RICH,		//부자 돼지
		SPACE_SHIP//UFO
	}

	public KIND kind;

	public Animation anim;
	public AnimationEventListener animEvent;

	public GameObject btn_item;

	void Start()
	{
		Init();
	}

	public virtual void Init()
	{
	}

	public virtual void Play()
	{
		if (anim != null)
		{
			anim.Rewind();
			anim.Play();
		}
	}
}

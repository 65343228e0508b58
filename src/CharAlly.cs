using UnityEngine;

/// <summary>
/// One character in front of the belt: the hero, or an ally whose KIND is its Ally ID. It is shown while hired and
/// not taken to space; poison and sleep tint it. The hero wears the equipped costume.
/// </summary>
public class CharAlly : MonoBehaviour
{
	public enum KIND
	{
		HERO = 0,
		ALLY1,
		ALLY2,
		ALLY3,
		ALLY4,
		ALLY5,
		ALLY6,
		ALLY7,
		ALLY8,
		ALLY9,
		ALLY10,
		ALLY11,
		ALLY12,
		ALLY13,
		ALLY14,
		ALLY15,
	}

	public KIND kind;
	public UISprite spr_char;
	public TalkBox talkBox;

	public Ally data { get; set; }

	public void SetData(Ally data)
	{
		this.data = data;
		talkBox.SetID((int)kind);
		NGUITools.AddMissingComponent<BoxCollider2D>(gameObject);
		UIEventListener.Get(gameObject).onClick = go => talkBox.PlayRandom();

		Refresh();
	}

	public void Refresh()
	{
		if (kind == KIND.HERO)
			spr_char.spriteName = UserData.Instance.GetDress();
		else if (kind <= KIND.ALLY10)
			spr_char.spriteName = string.Format("character_staff_{0:D3}", (int)kind);
		else
			spr_char.spriteName = string.Format("character_boss_{0:D3}", (int)kind - 10);
		spr_char.MakePixelPerfect();

		if (data.isPoison)
			spr_char.color = GTColor.greenyellow;
		else if (data.isSleep)
			spr_char.color = GTColor.gray;
		else
			spr_char.color = GTColor.white;

		gameObject.SetActive(kind == KIND.HERO || (data.level > 0 && !data.isSpace));
	}

	public void OnSpace(bool isSpace)
	{
		data.isSpace = isSpace;

		Refresh();
	}
}

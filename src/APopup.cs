using UnityEngine;

/// <summary>
/// Base of the popups GameManager opens. GameManager keeps the open ones in a list: ClosePopup asks it, through
/// POPUP_CLOSE, to close this one unless it is locked (Close, then out of the list); the back key closes the last one.
/// isLock keeps a popup open against both; isOverlap opens a popup without closing the others.
/// </summary>
public abstract class APopup : MonoBehaviour
{
	public bool isLock;
	public bool isOverlap;

	public virtual void Open()
	{
		gameObject.SetActive(true);
	}

	public virtual void Close()
	{
		gameObject.SetActive(false);
	}

	protected void ClosePopup()
	{
		EventManager.Broadcast<APopup>(GameManager.EVENT.POPUP_CLOSE, this);
	}
}

using UnityEngine;
using System.Collections;

/// <summary>
/// The game's own scene manager (not UnityEngine's). The first one to wake up stays for the whole run, with the
/// NoticePopup and LoadingUI that both scenes use; a copy met in a later scene removes itself with its own pair.
/// Go changes the scene through Application.LoadLevel; isLoaded is false until the new scene has run a frame.
/// isTouch false drops every tap: it turns the scene's NGUI event cameras off, and a disabled UICamera takes no events.
/// </summary>
public class SceneManager : MonoBehaviour
{
	public enum SceneName
	{
		SceneTitle,
		SceneGame,
	}

	static SceneManager instance = null;
	public static SceneManager Instance
	{
		get
		{
			return instance;
		}
	}

	public NoticePopup noticePopup;
	public LoadingUI loadingUI;

	public bool isTouch
	{
		set
		{
			foreach (UICamera cam in FindObjectsOfType<UICamera>())
				cam.enabled = value;
		}
	}
	public bool isLoaded { get; private set; }

	void Awake()
	{
		if (instance != null)
		{
			Destroy(noticePopup.gameObject);
			Destroy(loadingUI.gameObject);
			Destroy(gameObject);
			return;
		}

		instance = this;
		isTouch = true;
		isLoaded = true;

		DontDestroyOnLoad(gameObject);
		DontDestroyOnLoad(noticePopup.gameObject);
		DontDestroyOnLoad(loadingUI.gameObject);
	}

	public void Go(SceneName name)
	{
		isLoaded = false;

		Application.LoadLevel(name.ToString());

		StartCoroutine(IE_Loaded());
	}

	IEnumerator IE_Loaded()
	{
		yield return null;

		isTouch = true;
		isLoaded = true;
	}
}

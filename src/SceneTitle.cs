/*
 * Loads balance and CSV data, plays the title sound and, one second later, tries to enter the game
 * on its own. Outside Android it goes straight in. On Android it enters once Google Play is
 * connected; after one failed sign-in it shows the start button for a retry, and after a second
 * failure it enters without signing in. isGoGame makes sure the scene change happens only once,
 * even when several callbacks reach GoGame.
 */
using UnityEngine;
using System.Collections;

public class SceneTitle : SceneBase
{
	public GameObject title;

	public GameObject btn_go;

	private bool isGoGame;

	private int tryLoginCount;

	void Start()
	{
		UIEventListener.Get(btn_go).onClick = ClickButton;

		BalanceManager.LoadDataAll();
		CSVData.LoadDataAll();

		UserData.Instance.isBGM = UserData.Instance.isBGM;
		UserData.Instance.isSFX = UserData.Instance.isSFX;

		Defines.PlaySFX("Title");

		btn_go.SetActive(false);

		StartCoroutine(IE_Start());
	}

	IEnumerator IE_Start()
	{
		yield return new WaitForSeconds(1.0f);
		ClickButton(null);
	}

	public override void OnDisable()
	{
		base.OnDisable();

	}

	public override void OnEnable()
	{
		base.OnEnable();

	}




	void ClickButton(GameObject go)
	{
		btn_go.SetActive(false);

        if(Application.platform == RuntimePlatform.Android)
        {
            // 구글로그인 성공시 바로 게임진입, 아이포스는 스킵(2015.11.02)
            if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
            {
                GoGame();
            }
            else
            {
                LoginGooglePlay();
            }
        }
		else
		{
			GoGame();
		}
	}

	/// <summary>
	/// Both sign-in callbacks and the click path can reach this method, and the flag stops a second
	/// scene change. The handlers are removed so that a late connection result cannot fire again.
	/// </summary>
	void GoGame()
	{
		if (isGoGame)
		{
			return;
		}

		isGoGame = true;

		if (Application.platform == RuntimePlatform.Android)
		{
			GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
			GooglePlayConnection.ActionPlayerConnected -= OnPlayerConnected;

			if (SA_Singleton<GooglePlayManager>.Instance.player != null)
			{
				UserData.Instance.userID = SA_Singleton<GooglePlayManager>.Instance.player.playerId;
			}
		}

		Defines.PlaySFX("TitleStart");
		btn_go.SetActive(false);
		SceneManager.Instance.Go(SceneManager.SceneName.SceneGame);
	}

	void LoginGooglePlay()
	{
		EventManager.Broadcast(LoadingUI.EVENT.SHOW);

		// The handlers are attached before Connect, so a result that arrives at once is still
		// caught.
		GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
		GooglePlayConnection.ActionPlayerConnected += OnPlayerConnected;

		GooglePlayConnection.Instance.Connect();
	}

	void OnPlayerConnected()
	{
		EventManager.Broadcast(LoadingUI.EVENT.HIDE);
		GoGame();
	}

	/// <summary>
	/// On success nothing happens here, because OnPlayerConnected enters the game. Example: the
	/// automatic attempt fails and the count becomes 1, so the button appears. The player retries,
	/// it fails again, the count reaches 2 and GoGame runs without a player ID.
	/// </summary>
	void ActionConnectionResultReceived(GooglePlayConnectionResult result)
	{
		EventManager.Broadcast(LoadingUI.EVENT.HIDE);
		if (result.IsSuccess == false)
		{
			tryLoginCount++;
			if (tryLoginCount >= 2)
			{
				GoGame();
			}
			else
			{
				btn_go.SetActive(true);
			}
		}
	}
}

using UnityEngine;
/// <summary>
/// 로딩화면을 가르는 너란녀석.. 대체 매니저는 누구란 말이냐....
/// </summary>
public class LoadingUI : MonoBehaviour 
{
	public static bool isActive = false;

	public enum EVENT
	{
		SHOW,
		HIDE,
	};

	/// <summary>
	/// 아이콘(좌우로 회전되는 하얀색 물체)이 보여주는 유무
	/// </summary>
	public GameObject icon;
	/// <summary>
	/// 반투명 검정색 이미지(Alpha값값99)
	/// </summary>
	public GameObject wall;

	/// <summary>
	/// 게임 시작시, 로딩UI를 가림
	/// </summary>
	private void Awake()
	{
		HideLoadingUI ();
	}

	/// <summary>
	/// Show, Hide 이벤트 설정
	/// </summary>
	private void Start ()
	{
		EventManager.AddListener (LoadingUI.EVENT.SHOW, ShowLoadingUI);
		EventManager.AddListener (LoadingUI.EVENT.HIDE, HideLoadingUI);
	}

	/// <summary>
	/// 화면 가림 box의 Active를 true
	/// </summary>
	private void ShowLoadingUI()
	{
		isActive = true;
		icon.SetActive (true);
		wall.SetActive (true);
	}
	/// <summary>
	/// 화면 가림 box의 Active를 false
	/// </summary>
	private void HideLoadingUI()
	{
		isActive = false;
		icon.SetActive (false);
		wall.SetActive (false);
	}
}

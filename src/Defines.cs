using UnityEngine;
using System;

using DG.Tweening;

/// <summary>
/// 게임에 사용되는 함수들과 전역 변수들
/// </summary>
public class Defines {
	public const string storeURL = "market://details?id=com.example.beggar";
	public const string facebookURL = "https://www.facebook.com/example.game";

	public static string webURL = string.Empty;

	public static string serverURL = string.Empty;

	public static bool isSpecial = false;

	public enum BUILD_LEVEL
	{
		SERVICE = 0,
		TEST,
	}

	public static BUILD_LEVEL buildLevel = BUILD_LEVEL.SERVICE;

	/// <summary>
	/// 백버튼 > 팝업 닫기
	/// </summary>
	/// <value><c>true</c> if backspace; otherwise, <c>false</c>.</value>
	public static bool backspacePopup { get; set; }

	/// <summary>
	/// 백버튼 > 메뉴 닫기
	/// </summary>
	/// <value><c>true</c> if backspace; otherwise, <c>false</c>.</value>
	public static bool backspaceMenu { get; set; }

	public static bool isEffect { get; set; }

	public static bool isNeedUpdate { get; set; }

	public static void PlaySFX(string soundname)
	{
		SoundManager.PlaySFX(soundname);
	}

	public static void PlayCappedSFX(string soundname, string capname)
	{
		 SoundManager.PlayCappedSFX(soundname, capname);
	}

	/// <summary>
	/// SceneManager가 있으면, True
	/// </summary>
	public static bool HaveManager()
	{
		if (SceneManager.Instance != null)
			return true;

		return false;
	}

	/// <summary>
	/// NoticePopup을 열어서 알림
	/// </summary>
	/// <param name="type">YesOrNo: YesNo버튼 열기, Confirm: 확인버튼 열기</param>
	/// <param name="msg">내용</param>
	public static NoticeInfo Popup(NoticePopup.TYPE type, string msg) {
		return SceneManager.Instance.noticePopup.Open(type, msg);
	}

	/// <summary>
	///모바일입니까?
	/// </summary>
	public static bool isMobile() {
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			return true;
		
		return false;
	}

	private static float gameTime = 1;
	public static float timeUnScale {
		get { 
			DG.Tweening.DOTween.timeScale = gameTime;

			return Time.unscaledDeltaTime * gameTime; 
		}
		set { gameTime = value; }

	}
	public static float timeScale {
		get { 
			DG.Tweening.DOTween.timeScale = gameTime;

			return Time.deltaTime * gameTime; }
		set { gameTime = value; }
	}


	public static TimeSpan GetRemainTime(float addtime)
	{
		if (addtime < 0)
			addtime = 0;

		TimeSpan time;
		DateTime d = new DateTime();
		time = d.AddSeconds(addtime) - new DateTime(1, 1, 1);
	
		return time;
	}

	public static double GetRealTimeNow() {
		return Time.realtimeSinceStartup;
	}

	public static double GetTimeNow() {
		return (DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds;
	}

	public static DateTime GetTimeNow(double addtime) {
		return new DateTime(1970, 1, 1, 0, 0, 0, 0).AddSeconds(addtime);
	}

	/// <summary>
	/// 초를 timespan으로 변환(UTC 고려)
	/// </summary>
	public static TimeSpan GetTimeToSpan(int time) {

		TimeSpan span = TimeSpan.FromSeconds (time);

		//UTC 시간 고려.
		long codiff = new DateTime(1970, 1, 1, 9, 0, 0, 0).Ticks;
		long cotime = span.Ticks + codiff;
		
		span = TimeSpan.FromTicks(cotime);

		return span;
	}

	/// <summary>
	/// 3D에서 x,y좌표를 더해서 3D path를 반환.
	/// </summary>
	public static Vector3 GetOffset(Vector3 pos, float x, float y) {
		Vector3 alter = Camera.main.WorldToScreenPoint(pos);
		alter.x += x;
		alter.y += y;
		return Camera.main.ScreenToWorldPoint(alter);
	}

	/// <summary>
	/// NGUI label에 텍스트 출력
	/// </summary>
	/// <param name="label">Label.</param>
	/// <param name="key">UI/Localization에 있는 Key값 or 직접 입력.</param>
	public static void LocalizeLabel(UILabel label, string key) {
		if (label == null)
			return;

		if (Localization.Exists(key)) {
			UILocalize local = label.gameObject.AddMissingComponent<UILocalize> ();
			local.ChangeKey(key);
		} else
			label.text = key;
	}

	/// <summary>
	/// 숫자를 원하는 색의 string으로 변환
	/// </summary>
	public static void ColorLabel(UILabel label, string hex) {
		if (label.text.IndexOf("[-]") != -1)
			return;
		
		label.text = Defines.HexToString(label.text, hex);
	}

	public static string ReplacePrice(int price){
		return string.Format("{0:#,##0}", price);
	}

	public static string ReplacePrice(float price){		
		return string.Format("{0:#,##0}", price);
	}

	/// <summary>
	/// https://unity3d.com/kr/learn/tutorials/modules/beginner/live-training-archive/extending-unity-editor
	/// 참조
	/// 문자열을 원하는 색의 string으로 변환
	/// </summary>
	public static string HexToString(object text, string hex) {
		return string.Format("[{0}]{1}[-]", hex, text.ToString());
	}
	/// <summary>
	/// 문자열을 원하는 색의 string으로 변환
	/// </summary>
	public static string ColorToString(object text, Color color) {
		string hex = ColorToHex(color);
		return string.Format("[{0}]{1}[-]", hex, text.ToString());
	}

	/// <summary>
	/// https://unity3d.com/kr/learn/tutorials/modules/beginner/live-training-archive/extending-unity-editor
	/// 참조
	/// 컬러를 hex코드로 변환
	/// </summary>
	public static string ColorToHex(Color32 color) {
		return color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
	}

	/// <summary>
	/// 문자열을 원하는 색의 string으로 변환
	/// </summary>
	public static string ColorToString(object text) {
		return ColorToString(text, GTColor.aqua);
	}

	public enum CSV {
		Base_OK,	//확인
		Base_YES,	//예
		Base_NO,	//아니오
		Base_Quit,	//게임을 종료하시겠습니까?
		Base_Reset,	//초기화중...
		Base_Reset_Ask,	//모든 DATA를 초기화 하시겠습니까?
		Base_CloudSave_LoadConfirm,	//클라우드 서버의 기록을 불러오겠습니까? [FF0000]불러온 기록들은 되돌릴 수 없습니다![-]
		Base_CloudSave_SaveConfirm,	//저장된 클라우드 서버의 기록을 덮어쓰시겠습니까? [FF0000](저장된 기록은 되돌릴 수 없습니다)[-]
		Base_CloudSave_Complete,	//클라우드 세이브가 완료되었습니다.
		Base_CloudSave_Fail,	//백업된 데이터가 존재하지 않습니다.
		Base_CloudSave_AutoLoadConfirm,	//로그인 되어 있는 계정에 저장된 게임의 기록이 존재합니다.\n저장된 클라우드 서버의 기록을 불러오겠습니까? [FF0000](불러온 기록들은 되돌릴 수 없습니다)[-]
		Base_GameCenter_Login_Confirm,	//게임을 플레이 하기 위해서는 Google Play 로그인이 필요합니다.
		Base_Purchase_Already,	//이미 구매하셨습니다.\n본 게임은 한 아이디당 한번의 구매가 가능합니다.
		Base_Version_Update,//새로운 버전이 업데이트 됐어요![FF0000]원활한 게임 플레이를 위해[-]\n업데이트를 해주세요.
		Base_LoginError,//네트워크 연결이 되어 있지 않습니다.\n[FF0000]연결후 다시 접속해주세요.[-]
		Base_LoginError_PlayGame,//네트워크 연결이 되어 있지 않습니다.\n단, [FF0000]마지막 데이터로 플레이[-]가 가능해요.
		Title_Title,//거지왕
		Game_Recommend_Button,//친구추천
		Game_Recommend_Popup,//친구와 함께하면\n무료 다이아 10개 증정!
		Game_Recommend_Clipboard,//추천 코드가 클립보드에 복사되었습니다.
		Game_Recommend,//시작하는 게임마다 3회 입력 가능합니다.
		Game_ChargeRuby_Get,//다이아 10개 획득!
		Game_CouponRuby_Get,//다이아 50개 획득!
		Game_Intro_Text1,//훌륭해! 이제부터 거지가 어떻게 성장하는지 보여줄게!
		Game_Intro_Text2,//거지는 매초 돈을 줍지만, 죠니라는 동료가 있다면 5초 마다 돈을 대신 주워주어 더 쉽게 돈을 모을 수 있어.
		Game_Intro_Text3,//업그레이드를 해볼까? 100원을 모아서 죠니를 고용해보자!
		Game_Intro_Text4,//지금까지 성장한걸 봤지?\n또 다른 동료를 고용할 수 있는 돈을 모으면 계약서를 받아서 새로운 동료를 고용할 수 있지!
		Game_Intro_Text5,//매일 해야 할 일이 무엇인지 친절하게 알려줄게!
		Game_Intro_Text6,//자, 이정도면 거지 생활에 큰 어려움이 없을거야!\n열심히 돈을 모아 성장되는 모습을 보여줘!\n그럼 봇아, 따라서 게임을 진행해줘!
		Game_Notification_Step1,//평범한 거지!\n%Time% 분당: %버는 금액%
		Game_Notification_Step2,//평범한 거지!\n%Time% 분당: %버는 금액%
		Game_Notification_Step3,//평범한 거지!\n%Time% 분당: %버는 금액%
		Game_Notification_Poison,//누가 내 거지를 건드려?\n좀비 바이러스에 감염되었어.
		Game_Notification_Build,//새로운 시설들을 개발할 수 있을것 같은 데?\n어서들어와봐!
		Game_Notification_Skill,//스킬을 사용하면 엄청난 능력을 발동할 수 있어!\n한번 사용해볼까?
		Game_Album_News_Android,//이거봐 새로운 놈들이 등장했데!
		Game_Album_News_iOS,//이거 봐 새로운 놈들이 등장했데!
		Game_Facebook_NotInstall,//페이스북앱이 설치되어 있지 않습니다.
		Game_Facebook_PostFail,//페이스북 다이얼로그에 들어갈 정보가 잘못 되었습니다.
		Game_Review,//우리 게임이 조금이나마 재미있었다면, 후원과 리뷰를 해주면 좋겠어!
		Game_HireButton,//고용비
		Game_Second,//초
		Game_Upgrade,//업그레이드
		Game_LevelUP,//LEVEL UP!
		Game_LevelNeed,//%Level% 달성 필요
		Game_AllyHireNeed,//총액 %Money% 달성 필요.
		Game_Learn,//습득
		Game_Coin,//코인
		Game_Ruby,//다이아
		Game_Buy_Detail,//현재 %현재돈%\n %상품가격% %통화%를 사시겠습니까?
		Game_Sell_Detail,//%선택상품% 판매\n 현재 :%현재돈% %통화%\n 매각가격: %상품가격% %통화%
		Game_FreeRuby,//무료 다이아
		Game_Buy_Button,//구입
		Game_Ruby_Bonus,//%Num%개 추가 + %BonusPercent% 보너스
		Game_Coin_Bonus,//%Num%개+%BonusPercent% 보너스
		Game_WantRuby,//다이아가 부족합니다.\n다이아가 필요할 때만 요청 가능...\n다이아 구입 시 적은 액수의 코인으로 회복해볼까?
		Game_WantCoin,//코인이 부족합니다.\n코인이 필요할 때만 요청 가능...\n계속 만들어 뒀던 코인으로 도움받는 건 어때?
		Game_WantContract,//계약서가 부족합니다.\n계약서가 필요할 때만 요청 가능...\n광고 보고 도움받는 건 어때?
		Game_Home_Name,//집
		Game_Build_LevelNotice,//%건물%을(를) 업그레이드하기 위해서, %거지%의 레벨을 높여주세요! 현재 레벨: %레벨%
		Game_Build_LevelMaxAll,//%건물%의 레벨이 최대입니다.
		Game_Rebirth_Confirm,//환생하면 되돌릴 수 없습니다.\n그래도 다시 시작 하시겠습니까?
		Game_Skill_Button_6,//충분한 돈을 소유하면 스킬을 사용할 수 있어.\n조건을 모두 충족시킨 스킬을 사용해야 한다는 점!
		Game_TryMedicine,//대신 백신을 구하러 갔습니다.
		Game_NoAD1,//광고 납치중\n조금만 기다려!
		Game_NoAD2,//광고가 보이지 않죠?
		Game_Boss_Popup_GiveUp,//정말 포기 하실 건가요?
		Name_Store_Coin,//골드
		Name_Store_Ruby,//다이아
		Name_Store_Skill1,//낡은 라이터
		Name_Store_Skill1_Detail,//3초동안 120원이 추가됩니다.
		Name_Store_Skill2,//낡은 의료 시설
		Name_Store_Skill2_Detail,//8초간 거지와 죠니의 치유력이 3배로 증가
		Name_Store_Skill3,//낡은 TV
		Name_Store_Skill3_Detail,//거지 군단이 죠니의 파워를 올려줬습니다.
		Name_Costume_Buy,//%selectcos%을(를) 구입하였습니다.
		Name_Costume_Dress,//%selectcos%으로 갈아입었습니다.
		Name_Costume_Undress,//원래의 패션으로 되돌아왔습니다.
		Name_Map_Lock,//노멀모드\n%블루테더\n%레드테더\n%옐로우테더
		Name_Map_Lock_Detail,//선행 조건이 있습니다.

		AllyName,//이름 M1
		SkillName,//스킬 M1
		SkillDetail,//스킬 M1 Preview
		SkillDetailPreview,//스킬 M1
		MapName,// 주제

		Talk_Ally,//동료1
		Talk_Event,//EVT
		Talk_Hire,//고용
		Achievement_Name,//업적제목
		Achievement_Detail,//업적본문
	}


	public enum TextEnum {
		YES,
		NO,
		NOTICE,
		QUIT,
	}
	public static string GetText(TextEnum type) {
		switch (type) {
			case TextEnum.YES:
				return "네";
			case TextEnum.NO:
				return "아니오";
			case TextEnum.NOTICE:
				return "안내";
			case TextEnum.QUIT:
				return "게임을 종료하시겠습니까?";
		}
		return string.Empty;
	}

	public static readonly string[] TimeFormat = new string[]{
		"{0:D2}:{1:D2}:{2:D2}",
		"{0:D2}:{1:D2}",
		"{0:D2}day {1:D2}:{2:D2}",
	};

	public static string GetLocalization(CSV csv) {
		return Localization.Get (csv.ToString ());
	}
	public static string GetLocalization(string keyName) {
		return Localization.Get (keyName);
	}

	public static string CSVFormat(CSV csv)
	{
		switch (csv) {
		case CSV.AllyName:
			return "Name_Ally{0}";//이름 M1
		case CSV.MapName:
			return "Name_Map{0}";
		case CSV.SkillName:
			return "Name_Skill{0}";//스킬 M1
		case CSV.SkillDetail:
			return "Detail_Skill{0}";//스킬 M1 Preview
		case CSV.SkillDetailPreview:
			return "Detail_Skill_Preview{0}";//스킬 M1
		case CSV.Talk_Ally:
			return "Talk_Ally{0}_{1}";//동료1 Evt
		case CSV.Talk_Event:
			return "Talk_Ally{0}_Event{1}";//동료1 Hire1 Evt
		case CSV.Talk_Hire:
			return "Talk_Ally{0}_Hire1";//동료1 Hire1
		case CSV.Achievement_Name:
			return "Achievement_Name{0}";//업적제목
		case CSV.Achievement_Detail:
			return "Achievement_Detail{0}";//업적본문
		case CSV.Name_Map_Lock_Detail:
			return "Name_Map_Lock_Detail{0}";//선행 조건이 있습니다.
		default:
			return csv.ToString();
		}
	}
}

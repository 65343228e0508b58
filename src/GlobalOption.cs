/*
 * Keeps a single globally reachable component that loads every localization CSV under
 * Resources/CSV/Localization and chooses the active language. Awake prefers the inspector's
 * selectLanguage, then the saved pref, then the device language. ChangeLocalize applies the
 * choice, saves it and broadcasts the Localize event so listeners can refresh their text. Update
 * watches selectLanguage and reapplies it whenever it differs from currentLanguage.
 */
using UnityEngine;

/// <summary>
/// 전역으로 활용되는 설정
/// </summary>
public class GlobalOption : MonoBehaviour {
	/// <summary>
	/// Values are saved to prefs as integers, so reordering members changes what saved numbers
	/// mean. Default is 0 and stands for no choice made yet.
	/// </summary>
	public enum Language
	{
		Default,
		English,
		Korean,
		Japanese,
		ChineseSimplified,
		ChineseTraditional,
		French,
		German,
		Thai,
		Spanish,
		Italian,
		Portuguese,
		Polish,
		Russian,
		Arabic,
		Turkish,
	}

	private Language currentLanguage;

	public Language selectLanguage;

	static private GlobalOption	instance = null;

	/// <summary>
	/// 이 클래스 인스턴스화
	/// </summary>
	static public GlobalOption Instance {
		get { return instance; }
	}	
	/// <summary>
	/// Maps the device language to a member and applies it, falling back to English for any
	/// language not listed, for example Dutch.
	/// </summary>
	private void SetSystemLanguage()
	{
		switch(Application.systemLanguage)
		{
		case SystemLanguage.Korean:
			selectLanguage = Language.Korean;
			break;
		case SystemLanguage.Japanese:
			selectLanguage = Language.Japanese;
			break;
		case SystemLanguage.ChineseSimplified:
			selectLanguage = Language.ChineseSimplified;
			break;
		case SystemLanguage.ChineseTraditional:
			selectLanguage = Language.ChineseTraditional;
			break;
		case SystemLanguage.French:
			selectLanguage = Language.French;
			break;
		case SystemLanguage.German:
			selectLanguage = Language.German;
			break;
		case SystemLanguage.Thai:
			selectLanguage = Language.Thai;
			break;
		case SystemLanguage.Spanish:
			selectLanguage = Language.Spanish;
			break;
		case SystemLanguage.Italian:
			selectLanguage = Language.Italian;
			break;
		case SystemLanguage.Portuguese:
			selectLanguage = Language.Portuguese;
			break;
		case SystemLanguage.Polish:
			selectLanguage = Language.Polish;
			break;
		case SystemLanguage.Russian:
			selectLanguage = Language.Russian;
			break;
		case SystemLanguage.Arabic:
			selectLanguage = Language.Arabic;
			break;
		case SystemLanguage.Turkish:
			selectLanguage = Language.Turkish;
			break;
		default:
			selectLanguage = Language.English;
			break;
		}
		ChangeLocalize (selectLanguage);
	}

	/// <summary>
	/// AWAKE
	/// </summary>
	private void Awake()
	{
		// Only the first instance becomes Instance; a later one returns here without loading CSVs
		// or choosing a language.
		if( instance == null ) instance = this;
		else return;
		
		LoadCSV ();

		if (selectLanguage != Language.Default)
			ChangeLocalize (selectLanguage);
		else {
			// A stored 0 equals Default, so the device language is used; any other number is cast
			// back to the saved member.
			int lang = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("Localization");
			if (lang == (int)Language.Default)
				SetSystemLanguage ();
			else {
				selectLanguage = (Language)lang;
				ChangeLocalize (selectLanguage);
			}
		}
	}
	private void LoadCSV()
	{
		TextAsset[] localizationFiles = Resources.LoadAll<TextAsset>("CSV/Localization");

		for (int i = 0; i < localizationFiles.Length; i++)
			Localization.LoadCSV(localizationFiles[i], true);
	}
	private void Update()
	{
		// Setting selectLanguage back to Default at runtime re-detects the device language;
		// SetSystemLanguage then replaces Default, so this runs only once.
		if (selectLanguage == Language.Default) {
			SetSystemLanguage ();
			return;
		}

		if (currentLanguage == selectLanguage)
			return;

		ChangeLocalize (selectLanguage);
	}

	/// <summary>
	/// 로컬라이즈를 변경
	/// </summary>
	/// <param name="lang">Lang.</param>
	private void ChangeLocalize(GlobalOption.Language lang)
	{
		currentLanguage = lang;

		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt ("Localization", (int)lang);

		Localization.language = lang.ToString ();
	
		EventManager.Broadcast(GlobalOption.Event.Localize);
	}


	public enum Event
	{
		Localize
	};
}

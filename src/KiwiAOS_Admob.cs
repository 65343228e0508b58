using UnityEngine;

/// <summary>
/// Banner and interstitial ads. Answers KiwiCommon's banner events through AdBanner and tells GameManager
/// the banner's height (BANNER_SIZE, 0 once the banner is removed). An interstitial is kept loaded: one at the
/// start and the next one after each showing.
/// </summary>
public class KiwiAOS_Admob : MonoBehaviour
{
	public enum EVENT
	{
		BANNER_SIZE,
	}

	void Awake()
	{
		EventManager.AddListener(KiwiCommon.EVENT.ShowBanner, ShowBanner);
		EventManager.AddListener(KiwiCommon.EVENT.RemoveBanner, RemoveBanner);
		EventManager.AddListener(KiwiCommon.EVENT.LoadInterstisialsBanner, LoadInterstisialsBanner);
		EventManager.AddListener(KiwiCommon.EVENT.ShowInterstisialsBanner, ShowInterstisialsBanner);

		LoadInterstisialsBanner();
	}

	void ShowBanner()
	{
		AdBanner.Show();
		EventManager.Broadcast<int>(EVENT.BANNER_SIZE, (int)AdBanner.height);
	}

	void RemoveBanner()
	{
		AdBanner.Remove();
		EventManager.Broadcast<int>(EVENT.BANNER_SIZE, 0);
	}

	void LoadInterstisialsBanner()
	{
		AdBanner.LoadInterstitial();
	}

	void ShowInterstisialsBanner()
	{
		AdBanner.ShowInterstitial();
		AdBanner.LoadInterstitial();
	}
}

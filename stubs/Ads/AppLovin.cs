// Stand-in for the AppLovin plug-in (static AppLovin): videos and interstitials are ready unless the player's
// setting ads is "off". Showing one prints a line; its events reach the listener GameObject (SetUnityAdListener)
// as the real plug-in sends them, by SendMessage("onAppLovinEventReceived", name), the end ones after 3 seconds.
using UnityEngine;

public static class AppLovin
{
	private static string listener;

	static AppLovin()
	{
		StubLater.OnReset(() => listener = null);
	}

	public static void SetSdkKey(string sdkKey) { }

	public static void InitializeSdk() { }

	public static void LoadRewardedInterstitial() { }

	public static void PreloadInterstitial() { }

	public static void SetUnityAdListener(string gameObjectName)
	{
		listener = gameObjectName;
	}

	public static bool IsIncentInterstitialReady()
	{
		return Host.Setting("ads", "on") != "off";
	}

	public static bool HasPreloadedInterstitial()
	{
		return Host.Setting("ads", "on") != "off";
	}

	public static void ShowRewardedInterstitial()
	{
		if (!IsIncentInterstitialReady())
			return;
		Host.Print("Ad: AppLovin rewarded video");
		Send("DISPLAYEDREWARDED");
		Send("VIDEOBEGAN");
		StubLater.Run(3f, () => {
			Send("VIDEOSTOPPED");
			Send("REWARDAPPROVEDINFO");
			Send("HIDDENREWARDED");
		});
	}

	public static void ShowInterstitial()
	{
		if (!HasPreloadedInterstitial())
			return;
		Host.Print("Ad: AppLovin interstitial");
		Send("DISPLAYEDINTER");
		StubLater.Run(3f, () => Send("HIDDENINTER"));
	}

	static void Send(string ev)
	{
		if (listener == null)
			return;
		GameObject go = GameObject.Find(listener);
		if (go != null)
			go.SendMessage("onAppLovinEventReceived", ev);
	}
}

// Stand-in for the banner/interstitial ad network that KiwiAOS_Admob drives: Show puts a banner up (its height is
// 50 px scaled to the screen, Screen.height / 640, and 0 once removed); LoadInterstitial fetches one interstitial
// and ShowInterstitial shows it (a line). No fill when the player's setting ads is "off": the banner height stays
// 0 and no interstitial loads.
using UnityEngine;

public static class AdBanner
{
	private static bool shown;
	private static bool interstitialLoaded;

	static AdBanner()
	{
		StubLater.OnReset(() => {
			shown = false;
			interstitialLoaded = false;
		});
	}

	static bool Fill
	{
		get { return Host.Setting("ads", "on") != "off"; }
	}

	/// <summary>The banner's height in screen pixels while shown, else 0.</summary>
	public static int height
	{
		get { return shown ? Mathf.RoundToInt(50f * Screen.height / 640f) : 0; }
	}

	public static void Show()
	{
		if (shown || !Fill)
			return;
		shown = true;
		Host.Print("Ad: banner shown, height " + height);
	}

	public static void Remove()
	{
		if (!shown)
			return;
		shown = false;
		Host.Print("Ad: banner removed");
	}

	public static void LoadInterstitial()
	{
		interstitialLoaded = Fill;
	}

	/// <summary>Shows the loaded interstitial; false when none is loaded.</summary>
	public static bool ShowInterstitial()
	{
		if (!interstitialLoaded)
			return false;
		interstitialLoaded = false;
		Host.Print("Ad: interstitial shown");
		return true;
	}
}

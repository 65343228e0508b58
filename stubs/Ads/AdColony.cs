// Stand-in for the AdColony plug-in (static AdColony with its callback delegates, AdColonyAd): a zone's video is
// available unless the player's setting ads is "off"; ShowVideoAd prints a line, calls OnVideoStarted, and after
// 3 simulated seconds OnVideoFinished(true) and OnVideoFinishedWithInfo.
using System;
using UnityEngine;

public class AdColonyAd
{
}

public static class AdColony
{
	public static Action OnVideoStarted;
	public static Action<bool> OnVideoFinished;
	public static Action<bool, string> OnAdAvailabilityChange;
	public static Action<AdColonyAd> OnVideoFinishedWithInfo;
	public static Action<bool, string, int> OnV4VCResult;

	static AdColony()
	{
		StubLater.OnReset(() => {
			OnVideoStarted = null;
			OnVideoFinished = null;
			OnAdAvailabilityChange = null;
			OnVideoFinishedWithInfo = null;
			OnV4VCResult = null;
		});
	}

	public static void Configure(string appVersion, string appId, params string[] zoneIds) { }

	public static bool IsVideoAvailable(string zoneId)
	{
		return Host.Setting("ads", "on") != "off";
	}

	public static bool ShowVideoAd(string zoneId)
	{
		if (!IsVideoAvailable(zoneId))
			return false;
		Host.Print("Ad: AdColony video " + zoneId);
		if (OnVideoStarted != null)
			OnVideoStarted();
		StubLater.Run(3f, () => {
			if (OnVideoFinished != null)
				OnVideoFinished(true);
			if (OnVideoFinishedWithInfo != null)
				OnVideoFinishedWithInfo(new AdColonyAd());
		});
		return true;
	}
}

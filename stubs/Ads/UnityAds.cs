// Stand-in for Unity Ads (UnityEngine.Advertisements): a video is ready unless the player's setting ads is "off";
// Show prints a line and reports Finished after 3 simulated seconds.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static void Initialize(string gameId, bool testMode = false)
		{
		}

		public static bool IsReady()
		{
			return Host.Setting("ads", "on") != "off";
		}

		public static void Show(string placementId, ShowOptions options)
		{
			bool ready = IsReady();
			if (ready)
				Host.Print("Ad: Unity Ads video " + placementId);
			StubLater.Run(ready ? 3f : 0f, () => {
				if (options != null && options.resultCallback != null)
					options.resultCallback(ready ? ShowResult.Finished : ShowResult.Failed);
			});
		}
	}
}

// Stand-in for Stan's Assets' AndroidNativeUtility (package check) and AndroidToast. A package counts as installed
// when it is in the player's setting "installed" (a comma list); the answer comes on the next frame.
using System;
using UnityEngine;

public class AN_PackageCheckResult
{
	public string packageName;
	public bool IsSucceeded;

	public AN_PackageCheckResult(string packageName, bool isSucceeded)
	{
		this.packageName = packageName;
		IsSucceeded = isSucceeded;
	}
}

public class AndroidNativeUtility : SA_Singleton<AndroidNativeUtility>
{
	public static event Action<AN_PackageCheckResult> OnPackageCheckResult;

	static AndroidNativeUtility()
	{
		StubLater.OnReset(() => OnPackageCheckResult = null);
	}

	public void CheckIsPackageInstalled(string packageName)
	{
		bool installed = Array.IndexOf(Host.Setting("installed", "").Split(','), packageName) >= 0;
		Host.Print("Device: package " + packageName + (installed ? " installed" : " not installed"));
		StubLater.Run(0f, () => {
			if (OnPackageCheckResult != null)
				OnPackageCheckResult(new AN_PackageCheckResult(packageName, installed));
		});
	}
}

public static class AndroidToast
{
	public static void ShowToastNotification(string text)
	{
		Host.Print("Toast: " + text);
	}
}

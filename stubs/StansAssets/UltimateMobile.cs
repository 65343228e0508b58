// Stand-in for Stan's Assets' Ultimate Mobile (UM_ShareUtility, UM_NotificationController) and the cloud
// messaging registration (GoogleCloudMessageService): each call prints one line.
using UnityEngine;

public static class UM_ShareUtility
{
	public static void FacebookShare(string caption, Texture2D image)
	{
		Host.Print("Share: Facebook \"" + caption + "\"" + (image != null ? " with a picture" : ""));
	}

	public static void SendMail(string subject, string body, string recipients)
	{
		Host.Print("Mail: to " + recipients + " \"" + subject + "\" " + body);
	}
}

public class UM_NotificationController : SA_Singleton<UM_NotificationController>
{
	public void ShowNotificationPoup(string title, string message)
	{
		Host.Print("Notification: " + title + " / " + message);
	}
}

public class GoogleCloudMessageService : SA_Singleton<GoogleCloudMessageService>
{
	public void RgisterDevice()
	{
		Host.Print("GooglePlay: device registered for cloud messages");
	}
}

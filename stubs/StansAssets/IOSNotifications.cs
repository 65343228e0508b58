// Stand-in for Stan's Assets' iOS Native local notifications (ISN_LocalNotification, IOSNotificationController):
// keeps the scheduled reminders by id and prints one line per schedule or cancel.
using System;
using System.Collections.Generic;
using UnityEngine;

public class ISN_LocalNotification
{
	public int Id;
	public DateTime Date;
	public string Message;
	public bool UseSound;

	public ISN_LocalNotification(DateTime date, string message, bool useSound)
	{
		Date = date;
		Message = message;
		UseSound = useSound;
	}

	public void SetId(int id)
	{
		Id = id;
	}

	public void Schedule()
	{
		IOSNotificationController.Instance.Scheduled[Id] = this;
		Host.Print("Notification: scheduled " + Id + " at " + Date.ToString("yyyy-MM-dd HH:mm:ss") + ": " + Message);
	}
}

public class IOSNotificationController : SA_Singleton<IOSNotificationController>
{
	/// <summary>The pending reminders by id.</summary>
	public readonly Dictionary<int, ISN_LocalNotification> Scheduled = new Dictionary<int, ISN_LocalNotification>();

	public void CancelAllLocalNotifications()
	{
		Scheduled.Clear();
		Host.Print("Notification: cancelled all");
	}

	public void CancelLocalNotificationById(int id)
	{
		Scheduled.Remove(id);
		Host.Print("Notification: cancelled " + id);
	}
}

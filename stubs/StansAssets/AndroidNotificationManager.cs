// Stand-in for Stan's Assets' Android local notifications (AndroidNotificationManager, AndroidNotificationBuilder):
// keeps the scheduled reminders by id and prints one line per schedule or cancel.
using System.Collections.Generic;
using UnityEngine;

public class AndroidNotificationBuilder
{
	public int Id;
	public string Title;
	public string Message;
	public int Time;
	public string SoundName;
	public bool Vibration;
	public string LargeIcon;
	public string IconName;

	public AndroidNotificationBuilder(int id, string title, string message, int time)
	{
		Id = id;
		Title = title;
		Message = message;
		Time = time;
	}

	public void SetSoundName(string soundName) { SoundName = soundName; }
	public void SetVibration(bool vibration) { Vibration = vibration; }
	public void SetLargeIcon(string icon) { LargeIcon = icon; }
	public void SetIconName(string icon) { IconName = icon; }
}

public class AndroidNotificationManager : SA_Singleton<AndroidNotificationManager>
{
	/// <summary>The pending reminders by id.</summary>
	public readonly Dictionary<int, AndroidNotificationBuilder> Scheduled = new Dictionary<int, AndroidNotificationBuilder>();

	/// <summary>
	/// Nothing reaches the device here, so a kept reminder never shows. A later schedule with the
	/// same id replaces the earlier one.
	/// </summary>
	public int ScheduleLocalNotification(AndroidNotificationBuilder builder)
	{
		Scheduled[builder.Id] = builder;
		Host.Print("Notification: scheduled " + builder.Id + " in " + builder.Time + " s: " + builder.Title + " / " + builder.Message);
		return builder.Id;
	}

	public void CancelLocalNotification(int id, bool clearFromPrefs = true)
	{
		Scheduled.Remove(id);
		Host.Print("Notification: cancelled " + id);
	}

	public void CancelAllLocalNotifications()
	{
		Scheduled.Clear();
		Host.Print("Notification: cancelled all");
	}
}

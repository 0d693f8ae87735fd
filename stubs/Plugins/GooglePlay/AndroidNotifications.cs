// Stand-in for the Android Native plug-in's local notifications: scheduled notifications are recorded; cancelling removes them.
// The system keeps them past the app, so the list is also written to notifications.json under the data folder.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using SA.Common.Pattern;

public class AndroidNotificationBuilder
{
    public AndroidNotificationBuilder(int id, string title, string message, int time) { Id = id; Title = title; Message = message; Time = time; }
    public int Id;
    public string Title, Message;
    public int Time;                 // seconds from scheduling
}

public class AndroidNotificationManager : Singleton<AndroidNotificationManager>
{
    public List<AndroidNotificationBuilder> scheduled = new List<AndroidNotificationBuilder>();

    public int ScheduleLocalNotification(AndroidNotificationBuilder builder)
    {
        scheduled.RemoveAll(n => n.Id == builder.Id);
        scheduled.Add(builder);
        Record();
        return builder.Id;
    }

    public void CancelLocalNotification(int id, bool clearFromPrefs = true) { scheduled.RemoveAll(n => n.Id == id); Record(); }
    public void CancelAllLocalNotifications() { scheduled.Clear(); Record(); }

    void Record() => File.WriteAllText(Path.Combine(UnityEngine.Application.persistentDataPath, "notifications.json"), JsonConvert.SerializeObject(scheduled));
}

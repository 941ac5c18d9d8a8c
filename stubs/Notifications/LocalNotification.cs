// Stand-in for the Android local notifications plugin (LocalNotification, global namespace): nothing is shown; what is scheduled and cancelled is kept in lists that callers can read.
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
    public class Action { }

    public class Notification
    {
        public int Id;
        public long DelayMs, RepeatMs;
        public string Title, Message;
    }

    public static readonly List<Notification> Scheduled = new List<Notification>();
    public static readonly List<int> Cancelled = new List<int>();

    static LocalNotification() { Host.OnReset += () => { Scheduled.Clear(); Cancelled.Clear(); }; }

    public static void SendNotification(int id, long delayMs, string title, string message, Color32 bgColor, bool sound = true,
        bool vibrate = true, bool lights = true, string bigIcon = "", string soundName = null, string channel = "default", params Action[] actions)
    {
        Schedule(id, delayMs, 0, title, message);
    }

    public static void SendRepeatingNotification(int id, long delayMs, long timeoutMs, string title, string message, Color32 bgColor,
        bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "", string soundName = null, string channel = "default", params Action[] actions)
    {
        Schedule(id, delayMs, timeoutMs, title, message);
    }

    public static void CancelNotification(int id)
    {
        Scheduled.RemoveAll(n => n.Id == id);
        Cancelled.Add(id);
    }

    public static void ClearNotifications() { Scheduled.Clear(); }

    static void Schedule(int id, long delayMs, long repeatMs, string title, string message)
    {
        Scheduled.RemoveAll(n => n.Id == id);
        Scheduled.Add(new Notification { Id = id, DelayMs = delayMs, RepeatMs = repeatMs, Title = title, Message = message });
    }
}

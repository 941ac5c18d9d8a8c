// Stand-in for the Android local notifications plugin (LocalNotification, global namespace): nothing is shown; what is scheduled is kept in a list that callers can read.
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
    public class Action { }

    public class Notification
    {
        public int Id;
        public long DelayMs;
    }

    public static readonly List<Notification> Scheduled = new List<Notification>();

    static LocalNotification() { Host.OnReset += () => Scheduled.Clear(); }

    public static void SendNotification(int id, long delayMs, string title, string message, Color32 bgColor, bool sound = true,
        bool vibrate = true, bool lights = true, string bigIcon = "", string soundName = null, string channel = "default", params Action[] actions)
    {
        Schedule(id, delayMs);
    }

    public static void SendRepeatingNotification(int id, long delayMs, long timeoutMs, string title, string message, Color32 bgColor,
        bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "", string soundName = null, string channel = "default", params Action[] actions)
    {
        // timeoutMs is dropped, so a repeating notification is kept like a one-off entry, whereas
        // the plugin repeats it at that interval.
        Schedule(id, delayMs);
    }

    public static void CancelNotification(int id)
    {
        Scheduled.RemoveAll(n => n.Id == id);
    }

    public static void ClearNotifications() { Scheduled.Clear(); }

    static void Schedule(int id, long delayMs)
    {
        Scheduled.RemoveAll(n => n.Id == id);
        Scheduled.Add(new Notification { Id = id, DelayMs = delayMs });
    }
}

/*
 * A singleton schedules reminder notifications for when the player leaves the game. When the app
 * pauses or quits, it cancels the old ones and schedules three new ones, one and two and three
 * days ahead, each with a random message from a fixed list. When the app resumes, it only cancels
 * them. Scheduling happens only after initNotification has stored the opt-in flag in PlayerPrefs.
 * Cancelling targets the same ids, 1 to 3, that scheduling uses.
 */
using UnityEngine;
using Simple_Utility_Template;
using System;

public class PushNotificationManager : Singleton_Template<PushNotificationManager>
{
    private const int NOTIFICATION_DAYS = 3;

    /// <summary>
    /// 24 × 60 × 60 × 1000 = 86,400,000 ms, one day.
    /// </summary>
    private const long NOTIFICATION_INTERVAL = 24 * 60 * 60 * 1000;

    private readonly string[] DEFAULT_NOTIFICATION_LIST =
    {
        "I miss you. Come back please.",
        "Time to relax a little bit. You earned it!",
        "Let's give yourself some me-time!",
        "It's a good day ahead. Come and enjoy the game!",
        "Hello there~~",
        "Let's play a game.",
    };

	void Awake ()
	{
		// Clears notifications still shown from a previous session at startup.
		LocalNotification.ClearNotifications ();
	}

    public void initNotification()
    {
        PlayerPrefs.SetInt("ALLOW_NOTIFICATION", 1);
        Debug.Log("ZENNOREL - NOTIFY INIT");
    }

    public void scheduleNotification()
    {
        // The default of 0 keeps notifications off until initNotification has run.
        bool allowNotify = PlayerPrefs.GetInt("ALLOW_NOTIFICATION", 0) == 1;
        if (!allowNotify) return;
        Debug.Log("ZENNOREL - NOTIFY SCHEDULE");
        for (int i = 1; i <= NOTIFICATION_DAYS; i++)
        {
            // For example, i = 2 gives id 2 at 172,800,000 ms; the integer Random.Range excludes
            // its upper bound, so the index is 0 to 5.
            scheduleNotification(i, i * NOTIFICATION_INTERVAL, DEFAULT_NOTIFICATION_LIST[UnityEngine.Random.Range(0,DEFAULT_NOTIFICATION_LIST.Length)]);
        }
    }

    public void scheduleNotification(int id, long nextMs, string sNotificationText)
    {
		LocalNotification.SendNotification(id, nextMs, Application.productName, sNotificationText, new Color32(0xff, 0x44, 0x44, 255),
            true, true, true, string.Empty, null, "default", new LocalNotification.Action[0]);
    }

    public void scheduleRepeatNotification(int id, long nextMs, long timeOutMs, string sNotificationText)
    {

        LocalNotification.SendRepeatingNotification(id, nextMs, timeOutMs, Application.productName, sNotificationText, new Color32(0xff, 0x44, 0x44, 255),
            true, true, true, string.Empty, null, "default", new LocalNotification.Action[0]);
    }

    public void clearNotification()
    {
        Debug.Log("ZENNOREL - NOTIFY CLEAR");
        // Cancels the same ids 1 to 3 that scheduling uses, then clears any already displayed.
        for (int i = 1; i <= NOTIFICATION_DAYS; i++)
        {
            LocalNotification.CancelNotification(i);
        }

        LocalNotification.ClearNotifications();
    }

	void OnApplicationPause (bool pause)
	{
		// Rescheduling on each pause counts the days from the latest pause, and clearing on resume
		// keeps reminders from firing while the player is in the game.
		if (pause) {
			clearNotification ();
			scheduleNotification ();
		} else {
			clearNotification ();
		}


				
	}

	void OnApplicationQuit ()
	{
		clearNotification ();
		scheduleNotification ();
	}
}

// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): events are written to the log.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Start = 1, Complete = 2 }

    /// <summary>
    /// This stub only logs; the SDK sends these events to its service.
    /// </summary>
    public static class GameAnalytics
    {
        public static void Initialize() { Debug.Log("GameAnalytics.Initialize"); }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
        {
            Debug.Log("GameAnalytics.NewProgressionEvent: " + progressionStatus + " " + progression01);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, int score)
        {
            Debug.Log("GameAnalytics.NewProgressionEvent: " + progressionStatus + " " + progression01 + " " + score);
        }
    }
}

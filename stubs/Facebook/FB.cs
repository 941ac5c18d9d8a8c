// Stand-in for the Facebook SDK (Facebook.Unity): Init succeeds at once and calls its callback; app events are written to the log.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        static FB() { Host.OnReset += () => IsInitialized = false; }

        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() { Debug.Log("FB.ActivateApp"); }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Debug.Log("FB.LogAppEvent: " + logEvent + (valueToSum.HasValue ? " " + valueToSum.Value : ""));
        }
    }
}

// Stand-in for the Unity Ads plug-in: a video ad "plays" at once and reports its result.
using System;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public bool pause;
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        /// Test hook: the result the next shown ads report (Finished unless a test sets it).
        public static ShowResult resultForTest = ShowResult.Finished;

        public static bool isSupported = true;
        public static bool allowPrecache;

        private static bool initialized;

        public static void Initialize(string appId, bool testMode)
        {
            initialized = true;
            Debug.Log("UnityAds: initialize " + appId + (testMode ? " (test mode)" : ""));
        }

        public static bool isReady() { return initialized; }

        public static void Show(string zoneId, ShowOptions options)
        {
            ShowResult result = resultForTest;
            Debug.Log("UnityAds: show " + (zoneId ?? "default zone") + " -> " + result);
            if (options != null && options.resultCallback != null) options.resultCallback(result);
        }
    }
}

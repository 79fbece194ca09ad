// Stand-in for the Chartboost SDK plug-in: interstitial ads are not shown, only logged.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation MainMenu = new CBLocation("Main Menu");
        public static readonly CBLocation GameOver = new CBLocation("Game Over");

        private readonly string name;
        private CBLocation(string name) { this.name = name; }
        public override string ToString() { return name; }
    }

    public static class Chartboost
    {
#pragma warning disable CS0067 // no interstitial is ever clicked in the stand-in
        public static event Action<CBLocation> didClickInterstitial;
#pragma warning restore CS0067
        public static event Func<CBLocation, bool> shouldDisplayInterstitial;

        private static readonly HashSet<CBLocation> cached = new HashSet<CBLocation>();

        public static void cacheInterstitial(CBLocation location)
        {
            // Caching finishes at once here, so hasInterstitial is true straight after this call;
            // the real SDK first downloads the ad and reports it later.
            cached.Add(location);
            Debug.Log("Chartboost: cached interstitial at " + location);
        }

        public static bool hasInterstitial(CBLocation location) { return cached.Contains(location); }

        public static void showInterstitial(CBLocation location)
        {
            bool show = shouldDisplayInterstitial == null || shouldDisplayInterstitial(location);
            if (show) cached.Remove(location);
            Debug.Log("Chartboost: interstitial at " + location + (show ? " shown" : " not shown"));
        }

        /// The stand-in shows no view, so none stays visible.
        public static bool isAnyViewVisible() { return false; }
    }
}

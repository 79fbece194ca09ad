// Stand-in for the Google Mobile Ads (AdMob) plug-in: banners are not shown, only logged.
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);
        public int Width { get; }
        public int Height { get; }
        public AdSize(int width, int height) { Width = width; Height = height; }
    }

    public enum AdPosition { Top, Bottom }

    public class AdRequest
    {
        public List<string> TestDevices { get; } = new List<string>();

        public class Builder
        {
            private readonly AdRequest request = new AdRequest();
            public Builder AddTestDevice(string deviceId) { request.TestDevices.Add(deviceId); return this; }
            public AdRequest Build() { return request; }
        }
    }

    public class BannerView
    {
        private readonly string adUnitId;

        public BannerView(string adUnitId, AdSize size, AdPosition position)
        {
            this.adUnitId = adUnitId;
            Debug.Log("AdMob: banner " + adUnitId + " " + size.Width + "x" + size.Height + " at " + position);
        }

        public void LoadAd(AdRequest request)
        {
            // No ad is fetched or shown and no load event follows, while the real banner fetches
            // an ad and shows it on screen.
            Debug.Log("AdMob: load banner " + adUnitId + " (test devices: " + string.Join(",", request.TestDevices) + ")");
        }

        public void Hide() { Debug.Log("AdMob: hide banner " + adUnitId); }
        public void Destroy() { Debug.Log("AdMob: destroy banner " + adUnitId); }
    }
}

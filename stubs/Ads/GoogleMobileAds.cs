// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api), plain: loads and shows answer on a
// later frame through the SDK's events; an ad loads unless the host takes MobileAds.fill away.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>Host-facing: whether the network has ads to give.</summary>
        public static bool fill = true;
        internal static void Reset()
        {
            fill = true;
            RewardBasedVideoAd.instance = null;
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public AdSize(int width, int height) { }
    }

    public enum AdPosition { Top }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class RewardBasedVideoAd
    {
        internal static RewardBasedVideoAd instance;
        bool loaded;
        public static RewardBasedVideoAd Instance => instance ??= new RewardBasedVideoAd();
        public event EventHandler<EventArgs> OnAdLoaded, OnAdCompleted, OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public void LoadAd(AdRequest request, string adUnitId) => Engine.Later(() =>
        {
            loaded = MobileAds.fill;
            if (loaded) OnAdLoaded?.Invoke(this, EventArgs.Empty);
            else OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
        });
        public bool IsLoaded() => loaded;
        /// <summary>Shows the loaded ad, which is then used up; it completes and closes on a later frame.</summary>
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log("[AdMob] showing rewarded video");
            Engine.Later(() =>
            {
                OnAdCompleted?.Invoke(this, EventArgs.Empty);
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }
    }

    public class InterstitialAd
    {
        readonly string id;
        public InterstitialAd(string adUnitId) { id = adUnitId; }
        public event EventHandler<EventArgs> OnAdLoaded;
        public void LoadAd(AdRequest request) => Engine.Later(() => { if (MobileAds.fill) OnAdLoaded?.Invoke(this, EventArgs.Empty); });
        public void Show() => Debug.Log("[AdMob] showing interstitial " + id);
    }

    public class BannerView
    {
        readonly string id;
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { id = adUnitId; }
        public event EventHandler<EventArgs> OnAdLoaded;
        public void LoadAd(AdRequest request) => Engine.Later(() => { if (MobileAds.fill) OnAdLoaded?.Invoke(this, EventArgs.Empty); });
        public void Show() => Debug.Log("[AdMob] showing banner " + id);
    }
}

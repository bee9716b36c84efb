// Stand-in for the ad network's Unity plug-in (GoogleMobileAds.Api): ads load and play at
// once and print a line when shown; a rewarded ad always pays its reward. AdNetwork.NoFill,
// which is not the plug-in's, lets a test make every load fail.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class AdNetwork
    {
        public static bool NoFill;
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class CustomNativeEventArgs : EventArgs { }

    public class Reward : EventArgs { }

    public abstract class FullScreenAd
    {
        readonly string adUnitId;
        bool loaded;

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        protected FullScreenAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request)
        {
            loaded = !AdNetwork.NoFill;
            if (!loaded)
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded)
                return;
            loaded = false;
            Engine.Print("[ads] " + adUnitId + " shown");
            Played();
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void Played() { }
    }

    public class InterstitialAd : FullScreenAd
    {
        public InterstitialAd(string adUnitId) : base(adUnitId) { }
    }

    public class RewardedAd : FullScreenAd
    {
        public event EventHandler<Reward> OnUserEarnedReward;

        public RewardedAd(string adUnitId) : base(adUnitId) { }

        protected override void Played() => OnUserEarnedReward?.Invoke(this, new Reward());
    }
}

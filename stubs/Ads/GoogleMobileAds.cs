// Stands in for the Google Mobile Ads SDK (GoogleMobileAds.Api): MobileAds, AdRequest, InterstitialAd
// and RewardedAd. Plain: every load succeeds, and an ad that is shown opens, (for rewarded ads) pays
// its reward and closes, each reported through the events on the next frame (a rewarded ad once its
// video has played, AdsFrameQueue.VideoSeconds).
using System;
using AdsStandIn;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static bool IsInitialized { get; private set; }
        public static string AppId { get; private set; }

        public static void Initialize(string appId)
        {
            AppId = appId;
            IsInitialized = true;
        }
    }

    public class AdRequest
    {
        AdRequest()
        {
        }

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        readonly string adUnitId;
        bool loaded;
        bool loading;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public string AdUnitId { get { return adUnitId; } }

        public void LoadAd(AdRequest request)
        {
            if (loading)
                return;
            loading = true;
            AdsFrameQueue.Post(() =>
            {
                loading = false;
                loaded = true;
                if (OnAdLoaded != null)
                    OnAdLoaded(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
                return;
            // A shown interstitial is used up.
            loaded = false;
            AdsFrameQueue.Post(() =>
            {
                if (OnAdOpening != null)
                    OnAdOpening(this, EventArgs.Empty);
                if (OnAdClosed != null)
                    OnAdClosed(this, EventArgs.Empty);
            });
        }

        public void Destroy()
        {
            loaded = false;
        }
    }

    public class RewardedAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<Reward> OnUserEarnedReward;
        public event EventHandler<EventArgs> OnAdClosed;

        readonly string adUnitId;
        bool loaded;
        bool loading;

        public RewardedAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public string AdUnitId { get { return adUnitId; } }

        public void LoadAd(AdRequest request)
        {
            if (loading)
                return;
            loading = true;
            AdsFrameQueue.Post(() =>
            {
                loading = false;
                loaded = true;
                if (OnAdLoaded != null)
                    OnAdLoaded(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
                return;
            loaded = false;
            AdsFrameQueue.PostAfter(AdsFrameQueue.VideoSeconds, () =>
            {
                if (OnAdOpening != null)
                    OnAdOpening(this, EventArgs.Empty);
                if (OnUserEarnedReward != null)
                    OnUserEarnedReward(this, new Reward { Type = "reward", Amount = 1 });
                if (OnAdClosed != null)
                    OnAdClosed(this, EventArgs.Empty);
            });
        }
    }
}

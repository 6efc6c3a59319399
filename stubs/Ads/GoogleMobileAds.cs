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
        public static void Initialize(string appId)
        {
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

    // What both ad kinds share: a load always succeeds on the next frame; a loaded ad is used up
    // when shown.
    public abstract class MobileAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        bool loaded;
        bool loading;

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

        protected bool TakeLoaded()
        {
            bool was = loaded;
            loaded = false;
            return was;
        }

        protected void Opened()
        {
            if (OnAdOpening != null)
                OnAdOpening(this, EventArgs.Empty);
        }

        protected void Closed()
        {
            if (OnAdClosed != null)
                OnAdClosed(this, EventArgs.Empty);
        }
    }

    public class InterstitialAd : MobileAd
    {
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public InterstitialAd(string adUnitId)
        {
        }

        public void Show()
        {
            if (!TakeLoaded())
                return;
            AdsFrameQueue.Post(() =>
            {
                Opened();
                Closed();
            });
        }
    }

    public class RewardedAd : MobileAd
    {
        public event EventHandler<Reward> OnUserEarnedReward;

        public RewardedAd(string adUnitId)
        {
        }

        public void Show()
        {
            if (!TakeLoaded())
                return;
            AdsFrameQueue.PostAfter(AdsFrameQueue.VideoSeconds, () =>
            {
                Opened();
                if (OnUserEarnedReward != null)
                    OnUserEarnedReward(this, new Reward { Type = "reward", Amount = 1 });
                Closed();
            });
        }
    }
}

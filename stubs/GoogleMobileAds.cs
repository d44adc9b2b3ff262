// Stand-in for the AdMob ad service (GoogleMobileAds.Api): no ad is fetched or shown. A load succeeds
// and raises its loaded event; showing a loaded ad raises its opening events, for a rewarded video
// the reward, then closed, and uses the ad up.
using System;

namespace GoogleMobileAds.Api
{
    public enum Gender
    {
        Unknown, Male, Female
    }

    public class AdRequest
    {
        public const string TestDeviceSimulator = "SIMULATOR";

        public class Builder
        {
            /// <summary>
            /// The builder methods record nothing here, so every request is empty; the real builder
            /// adds each setting to the request.
            /// </summary>
            public Builder AddTestDevice(string deviceId)
            {
                return this;
            }

            public Builder AddKeyword(string keyword)
            {
                return this;
            }

            public Builder SetGender(Gender gender)
            {
                return this;
            }

            public Builder SetBirthday(DateTime birthday)
            {
                return this;
            }

            public Builder TagForChildDirectedTreatment(bool tagForChildDirectedTreatment)
            {
                return this;
            }

            public Builder AddExtra(string key, string value)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class Reward : EventArgs
    {
        public string Type;
        public double Amount;
    }

    // What both kinds of ad do: a load succeeds; a show of a loaded ad opens, closes and uses it up.
    public class Ad
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;
        protected bool loaded;

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            // Every event fires inside Show before it returns here; the real ad raises them later,
            // as the user watches and closes it.
            if (loaded)
            {
                loaded = false;
                Raise(OnAdOpening);
                Showing();
                Raise(OnAdClosed);
            }
        }

        protected virtual void Showing()
        {
        }

        protected void Load()
        {
            loaded = true;
            Raise(OnAdLoaded);
        }

        protected void Raise(EventHandler<EventArgs> handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }

    public class InterstitialAd : Ad
    {
        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            Load();
        }

        public void Destroy()
        {
            loaded = false;
        }
    }

    public class RewardBasedVideoAd : Ad
    {
        private static RewardBasedVideoAd instance = new RewardBasedVideoAd();
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;

        public static RewardBasedVideoAd Instance
        {
            get { return instance; }
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Load();
        }

        protected override void Showing()
        {
            Raise(OnAdStarted);
            if (OnAdRewarded != null)
            {
                Reward reward = new Reward();
                // Type and amount are fixed here; the real service takes them from the ad unit's
                // settings.
                reward.Type = "revive";
                reward.Amount = 1;
                OnAdRewarded(this, reward);
            }
        }
    }
}

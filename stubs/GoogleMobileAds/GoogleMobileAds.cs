// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): ads that load and show on later frames, or fail when GoogleMobileAdsStandIn.Fail is set.
using System;

namespace GoogleMobileAds.Api {
    public static class GoogleMobileAdsStandIn {
        public static bool Fail = false;
    }

    public class AdRequest {
        AdRequest() { }

        public class Builder {
            public Builder AddTestDevice(string deviceId) { return this; }

            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs { }

    public class Reward : EventArgs { }

    public class CustomNativeEventArgs : EventArgs { }

    // Load and show shared by both formats: one ad at a time, used up by Show.
    public abstract class StandInAd {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        // The stand-in never leaves the app.
        public event EventHandler<EventArgs> OnAdLeavingApplication { add { } remove { } }

        protected string adUnitId;
        bool _loaded;

        protected void Load(AdRequest request) {
            if (request == null) throw new ArgumentNullException("request");
            bool fail = GoogleMobileAdsStandIn.Fail;
            UnityEngine.Host.PostAfterFrames(1, () => {
                if (fail) {
                    _loaded = false;
                    OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs());
                } else {
                    _loaded = true;
                    OnAdLoaded?.Invoke(this, EventArgs.Empty);
                }
            });
        }

        public bool IsLoaded() { return _loaded; }

        // Opening, then what the format adds (rewarded video: start and reward), then closed, a frame apart.
        public void Show() {
            if (!_loaded) return;
            _loaded = false;
            UnityEngine.Debug.Log("Ad shown: " + adUnitId);
            UnityEngine.Host.PostAfterFrames(1, () => {
                OnAdOpening?.Invoke(this, EventArgs.Empty);
                UnityEngine.Host.PostAfterFrames(1, () => {
                    Watched();
                    UnityEngine.Host.PostAfterFrames(1, () => OnAdClosed?.Invoke(this, EventArgs.Empty));
                });
            });
        }

        protected virtual void Watched() { }
    }

    public class InterstitialAd : StandInAd {
        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request) { Load(request); }
    }

    public class RewardBasedVideoAd : StandInAd {
        public static readonly RewardBasedVideoAd Instance = new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;

        RewardBasedVideoAd() { }

        public void LoadAd(AdRequest request, string adUnitId) {
            this.adUnitId = adUnitId;
            Load(request);
        }

        protected override void Watched() {
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            OnAdRewarded?.Invoke(this, new Reward());
        }
    }
}

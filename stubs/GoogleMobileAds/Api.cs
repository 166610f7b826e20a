// Stand-in for the Google Mobile Ads plug-in: requests never reach an ad server. A load fails while the
// device is offline and succeeds otherwise; every result arrives on a later frame, never inside the call.
// A banner shows once loaded (unless hidden); an interstitial shown is closed; a rewarded video shown
// is watched to the end (rewarded, then closed).
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Center
    }

    public sealed class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public sealed class AdRequest
    {
        public sealed class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    /// <summary>
    /// Carries no reward type or amount here, unlike the plug-in's Reward.
    /// </summary>
    public sealed class Reward : EventArgs
    {
    }

    public sealed class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public static class MobileAds
    {
        /// <summary>
        /// This only logs the id, where the plug-in starts the SDK with it.
        /// </summary>
        public static void Initialize(string appId)
        {
            Debug.Log("MobileAds.Initialize: " + appId);
        }
    }

    // Loading as the ad network would answer, a frame later: offline fails, otherwise loads.
    internal static class AdNetwork
    {
        public static void Load(string ad, Action loaded, Action failed)
        {
            EngineHost.Schedule(() =>
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    Debug.Log(ad + ": failed to load (no network)");
                    failed();
                }
                else
                {
                    Debug.Log(ad + ": loaded");
                    loaded();
                }
            }, 1);
        }

        public static void Raise<T>(EventHandler<T> handler, object sender, T args) where T : EventArgs
        {
            if (handler != null)
            {
                handler(sender, args);
            }
        }
    }

    public sealed class BannerView
    {
        private readonly string _name;
        private bool _loaded;
        private bool _hidden;

        /// <summary>
        /// The ad size and position are ignored here, unlike the plug-in, which sizes and places
        /// the banner by them.
        /// </summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            _name = "BannerView " + adUnitId;
        }

        /// <summary>
        /// Never raised in this stub, unlike the plug-in, which raises it when a tap on the banner
        /// opens its ad.
        /// </summary>
        public event EventHandler<EventArgs> OnAdOpening;

        public void LoadAd(AdRequest request)
        {
            AdNetwork.Load(_name, () =>
            {
                _loaded = true;
                Show(!_hidden);
            }, () => { });
        }

        public void Show()
        {
            Show(true);
        }

        public void Hide()
        {
            _hidden = true;
            Debug.Log(_name + ": hidden");
        }

        private void Show(bool show)
        {
            _hidden = !show;
            if (_loaded && show)
            {
                Debug.Log(_name + ": showing");
            }
        }
    }

    public sealed class InterstitialAd
    {
        private readonly string _name;
        private bool _loaded;

        public InterstitialAd(string adUnitId)
        {
            _name = "InterstitialAd " + adUnitId;
        }

        public event EventHandler<EventArgs> OnAdClosed;
        /// <summary>
        /// Never raised in this stub, unlike the plug-in, which raises it when a tap on the ad
        /// leaves the app.
        /// </summary>
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request)
        {
            AdNetwork.Load(_name, () => _loaded = true, () => { });
        }

        public void Show()
        {
            if (!_loaded)
            {
                Debug.Log(_name + ": not loaded");
                return;
            }
            _loaded = false;
            Debug.Log(_name + ": showing");
            EngineHost.Schedule(() =>
            {
                Debug.Log(_name + ": closed");
                AdNetwork.Raise(OnAdClosed, this, EventArgs.Empty);
            }, 1);
        }

        public void Destroy()
        {
            _loaded = false;
            Debug.Log(_name + ": destroyed");
        }
    }

    public sealed class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd _instance;
        private string _name;
        private bool _loaded;

        static RewardBasedVideoAd()
        {
            EngineHost.Unloaded += () => _instance = null;
        }

        private RewardBasedVideoAd()
        {
        }

        public static RewardBasedVideoAd Instance
        {
            get { return _instance ?? (_instance = new RewardBasedVideoAd()); }
        }

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        /// <summary>
        /// Never raised in this stub; the plug-in raises it when the ad leaves the app.
        /// </summary>
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            _name = "RewardBasedVideoAd " + adUnitId;
            AdNetwork.Load(_name, () => _loaded = true, () => AdNetwork.Raise(OnAdFailedToLoad, this, new AdFailedToLoadEventArgs()));
        }

        public void Show()
        {
            if (!_loaded)
            {
                Debug.Log(_name + ": not loaded");
                return;
            }
            _loaded = false;
            Debug.Log(_name + ": playing");
            EngineHost.Schedule(() =>
            {
                Debug.Log(_name + ": watched to the end");
                AdNetwork.Raise(OnAdRewarded, this, new Reward());
            }, 1);
            EngineHost.Schedule(() =>
            {
                Debug.Log(_name + ": closed");
                AdNetwork.Raise(OnAdClosed, this, EventArgs.Empty);
            }, 2);
        }
    }
}

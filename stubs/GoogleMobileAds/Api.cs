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
        private AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }

        public static readonly AdSize Banner = new AdSize(320, 50);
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

    public sealed class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public sealed class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
            Debug.Log("MobileAds.Initialize: " + appId);
        }
    }

    // Loading as the ad network would answer, a frame later: offline fails, otherwise loads.
    internal static class AdNetwork
    {
        public static void Load(string kind, string adUnitId, Action loaded, Action<string> failed)
        {
            EngineHost.Schedule(() =>
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    Debug.Log(kind + " " + adUnitId + ": failed to load (no network)");
                    failed("Network Error");
                }
                else
                {
                    Debug.Log(kind + " " + adUnitId + ": loaded");
                    loaded();
                }
            }, 1);
        }

        public static void Raise(EventHandler<EventArgs> handler, object sender)
        {
            if (handler != null)
            {
                handler(sender, EventArgs.Empty);
            }
        }
    }

    public sealed class BannerView
    {
        private readonly string _adUnitId;
        private bool _loaded;
        private bool _hidden;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            _adUnitId = adUnitId;
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request)
        {
            AdNetwork.Load("BannerView", _adUnitId, () =>
            {
                _loaded = true;
                AdNetwork.Raise(OnAdLoaded, this);
                ShowIfLoaded();
            }, message =>
            {
                if (OnAdFailedToLoad != null)
                {
                    OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = message });
                }
            });
        }

        public void Show()
        {
            _hidden = false;
            ShowIfLoaded();
        }

        public void Hide()
        {
            _hidden = true;
            Debug.Log("BannerView " + _adUnitId + ": hidden");
        }

        // What a tap on the banner does.
        public void Click()
        {
            AdNetwork.Raise(OnAdOpening, this);
            AdNetwork.Raise(OnAdClosed, this);
        }

        private void ShowIfLoaded()
        {
            if (_loaded && !_hidden)
            {
                Debug.Log("BannerView " + _adUnitId + ": showing");
            }
        }
    }

    public sealed class InterstitialAd
    {
        private readonly string _adUnitId;
        private bool _loaded;

        public InterstitialAd(string adUnitId)
        {
            _adUnitId = adUnitId;
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public bool IsLoaded()
        {
            return _loaded;
        }

        public void LoadAd(AdRequest request)
        {
            AdNetwork.Load("InterstitialAd", _adUnitId, () =>
            {
                _loaded = true;
                AdNetwork.Raise(OnAdLoaded, this);
            }, message =>
            {
                if (OnAdFailedToLoad != null)
                {
                    OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = message });
                }
            });
        }

        public void Show()
        {
            if (!_loaded)
            {
                Debug.Log("InterstitialAd " + _adUnitId + ": not loaded");
                return;
            }
            _loaded = false;
            Debug.Log("InterstitialAd " + _adUnitId + ": showing");
            AdNetwork.Raise(OnAdOpening, this);
            EngineHost.Schedule(() =>
            {
                Debug.Log("InterstitialAd " + _adUnitId + ": closed");
                AdNetwork.Raise(OnAdClosed, this);
            }, 1);
        }
    }

    public sealed class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd _instance;
        private string _adUnitId;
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

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public bool IsLoaded()
        {
            return _loaded;
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            _adUnitId = adUnitId;
            AdNetwork.Load("RewardBasedVideoAd", adUnitId, () =>
            {
                _loaded = true;
                AdNetwork.Raise(OnAdLoaded, this);
            }, message =>
            {
                if (OnAdFailedToLoad != null)
                {
                    OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = message });
                }
            });
        }

        public void Show()
        {
            if (!_loaded)
            {
                Debug.Log("RewardBasedVideoAd " + _adUnitId + ": not loaded");
                return;
            }
            _loaded = false;
            Debug.Log("RewardBasedVideoAd " + _adUnitId + ": playing");
            AdNetwork.Raise(OnAdOpening, this);
            AdNetwork.Raise(OnAdStarted, this);
            EngineHost.Schedule(() =>
            {
                Debug.Log("RewardBasedVideoAd " + _adUnitId + ": watched to the end");
                if (OnAdRewarded != null)
                {
                    OnAdRewarded(this, new Reward { Type = "coins", Amount = 1 });
                }
            }, 1);
            EngineHost.Schedule(() =>
            {
                Debug.Log("RewardBasedVideoAd " + _adUnitId + ": closed");
                AdNetwork.Raise(OnAdClosed, this);
            }, 2);
        }
    }
}

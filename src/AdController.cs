using GoogleMobileAds.Api;
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class AdText {
  public string keyword;
  public string destUrl;
}

[DisallowMultipleComponent]
public class AdController : MonoBehaviour {
  public static AdController Instance;

  private Vector2 _bannerAnchorPivotTop = new Vector2(0.5f, 1);
  private Vector2 _bannerAnchorPivotTopLeft = new Vector2(0, 1);
  private Vector2 _bannerAnchorPivotTopRight = new Vector2(1, 1);
  private Vector2 _bannerAnchorPivotBottom = new Vector2(0.5f, 0);
  private Vector2 _bannerAnchorPivotBottomLeft = new Vector2(0, 0);
  private Vector2 _bannerAnchorPivotBottomRight = new Vector2(1, 0);
  private Vector2 _bannerAnchorPivotCenter = new Vector2(0.5f, 0.5f);

  [Sirenix.OdinInspector.TitleGroup("Adsapphire Info", null, Sirenix.OdinInspector.TitleAlignments.Left, true, true, false, 0)]
  [SerializeField] private int _androidAdsapphireId;
  [SerializeField] private int _iOSAdsapphireId;

  [Sirenix.OdinInspector.TitleGroup("Admob Info", null, Sirenix.OdinInspector.TitleAlignments.Left, true, true, false, 0)]
  [SerializeField] private string _androidAdmobAppId;
  [SerializeField] private string _iOSAdmobAppId;

  [Sirenix.OdinInspector.TitleGroup("Admob Banner Info", null, Sirenix.OdinInspector.TitleAlignments.Left, true,
    true, false, 0)]
  [SerializeField]
  private bool _admobBannerAd = true;

  [Sirenix.OdinInspector.ShowIf("_admobBannerAd", true)]
  [SerializeField]
  private string _androidAdmobBannerId;

  [Sirenix.OdinInspector.ShowIf("_admobBannerAd", true)]
  [SerializeField]
  private string _iOSAdmobBannerId;

  [Sirenix.OdinInspector.TitleGroup("Admob Interstitial Info", null, Sirenix.OdinInspector.TitleAlignments.Left,
    true, true, false, 0)]
  [SerializeField]
  private bool _admobInterstitialAd;

  [Sirenix.OdinInspector.ShowIf("_admobInterstitialAd", true)]
  [SerializeField]
  private string _androidAdmobInterstitialId;

  [Sirenix.OdinInspector.ShowIf("_admobInterstitialAd", true)]
  [SerializeField]
  private string _iOSAdmobInterstitialId;

  [Sirenix.OdinInspector.TitleGroup("Admob Reward Based Video Info", null,
    Sirenix.OdinInspector.TitleAlignments.Left, true, true, false, 0)]
  [SerializeField]
  private bool _admobRewardBasedVideoAd;

  [Sirenix.OdinInspector.ShowIf("_admobRewardBasedVideoAd", true)]
  [SerializeField]
  private string _androidAdmobRewardBasedVideoId;

  [Sirenix.OdinInspector.ShowIf("_admobRewardBasedVideoAd", true)]
  [SerializeField]
  private string _iOSAdmobRewardBasedVideoId;

  private CanvasScaler _advertismentCanvasScaler;

  [SerializeField] private GameObject _bannerAdvertismentGameObject;
  private RectTransform _bannerAdvertismentRectTransform;
  private TextMeshProUGUI _bannerAdvertismentText;
  private Button _bannerAdvertismentButton;

  [SerializeField] private GameObject _interstitialAdvertismentGameObject;
  private TextMeshProUGUI _interstitialAdvertismentText;
  private Button _interstitialAdvertismentButton;

  [SerializeField] private AdPosition _adPosition;

  [Sirenix.OdinInspector.ReadOnly]
  [SerializeField] private bool _customAdInitialized;

  [SerializeField] private string _aesKey = "YOUR_AES_KEY";
  [SerializeField] private string _aesIvBase64 = "YOUR_AES_IV_BASE64";
  [SerializeField] private string _feedBaseUrl = "http://ads.theadconsole.com/?p=u&d=";

  private AdText _adText;

  private BannerView _bannerView;
  private InterstitialAd _interstitialAd;
  private RewardBasedVideoAd _rewardBasedVideoAd;

  private PlayerController _playerController;
  private UIInfo _uiInfo;

  private bool _rewarded;

  private void Awake() {
    if (Instance == null) {
      Instance = this;
      DontDestroyOnLoad(this);
    }
    else {
      Destroy(gameObject);
      return;
    }

    _playerController = FindObjectOfType<PlayerController>();
    _uiInfo = FindObjectOfType<UIInfo>();

    if (!GameController.Instance.CheckInternetAvailability()) {
      Debug.Log("No internet connection - Ads won't work!");
    }

    _bannerAdvertismentRectTransform = _bannerAdvertismentGameObject.GetComponentInChildren<RectTransform>();
    _bannerAdvertismentText = _bannerAdvertismentGameObject.GetComponentInChildren<TextMeshProUGUI>();
    _bannerAdvertismentButton = _bannerAdvertismentGameObject.GetComponentInChildren<Button>();

    _interstitialAdvertismentText = _interstitialAdvertismentGameObject.GetComponentInChildren<TextMeshProUGUI>();
    _interstitialAdvertismentButton = _interstitialAdvertismentGameObject.GetComponentInChildren<Button>();

    _bannerAdvertismentGameObject.SetActive(false);
    _interstitialAdvertismentGameObject.SetActive(false);

    string appId = "unexpected_platform";
#if UNITY_ANDROID
    appId = _androidAdmobAppId;
#elif UNITY_IPHONE
        appId = _iOSAdmobAppId;
#endif

    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      MobileAds.Initialize(appId);
    }

    UpdateAdCanvasScalar();

    string url = GetFeedUrl();
    WWW www = new WWW(url);
    StartCoroutine(RequestFeed(www));

    if (_admobRewardBasedVideoAd) {
      RequestRewardBasedVideo();
    }

    SetCustomAdPosition();
  }

  #region Display

  public void DisplayBanner() {
    if (!_admobBannerAd) {
      Debug.LogError("Ad Error - Must enable admob banner ad.");
      return;
    }

    if (_customAdInitialized) {
      _bannerAdvertismentGameObject.SetActive(true);
      UnityAnalyticsController.Instance.TriggerEvent("CustomBannerAdSaw");
    }
    else {
      if (_bannerView != null)
      {
        UnityAnalyticsController.Instance.TriggerEvent("AdmobBannerAdSaw");
        _bannerView.Show();
      }
    }
  }

  public void DisplayInterstitial() {
    if (!_admobInterstitialAd) {
      Debug.LogError("Ad Error - Must enable admob interstitial ad.");
      return;
    }

    if (_customAdInitialized) {
      _interstitialAdvertismentGameObject.SetActive(true);
      UnityAnalyticsController.Instance.TriggerEvent("CustomInterstitialAdSaw");
    }
    else {
      if (_interstitialAd != null) {
        UnityAnalyticsController.Instance.TriggerEvent("AdmobInterstitialAdSaw");
        _interstitialAd.Show();
      }
    }
  }

  public void DisplayRewardBasedVideo() {
    if (!_admobRewardBasedVideoAd) {
      Debug.LogError("Ad Error - Must enable admob reward based video ad.");
      return;
    }

    if (_rewardBasedVideoAd != null) {
      UnityAnalyticsController.Instance.TriggerEvent("AdmobRewardAdSaw");
      _rewardBasedVideoAd.Show();
    }
  }

  #endregion Display

  #region Hide

  public void HideBanner() {
    if (!_admobBannerAd) {
      Debug.LogError("Ad Error - Must enable admob banner ad.");
      return;
    }

    if (_customAdInitialized) {
      _bannerAdvertismentGameObject.SetActive(false);
    }
    else 
    {
      if (_bannerView != null) {
        _bannerView.Hide();
      }
    }
  }

  public void HideInterstitial() {
    if (!_admobInterstitialAd) {
      Debug.LogError("Ad Error - Must enable admob interstitial ad.");
      return;
    }

    if (_customAdInitialized) {
      _interstitialAdvertismentGameObject.SetActive(false);
    }
  }

  #endregion Hide

  #region Ad Feed

  private string GetFeedUrl() {
    string encryptedQueryString =
      WWW.EscapeURL(EncryptAes(GetQueryStringParameter()));
    string appName = "";

    string feedUrl = _feedBaseUrl + encryptedQueryString + appName;

    return feedUrl;
  }

  private string GetQueryStringParameter() {
    int appId = _androidAdsapphireId;
#if UNITY_IPHONE
    appId = _iOSAdsapphireId;
#endif

    string queryString = appId + "|" + Application.productName.ToLower() +
      "|" + Network.player.ipAddress + "|" +
      SystemInfo.deviceModel + "|" + SystemInfo.deviceUniqueIdentifier;

    return queryString;
  }

  #endregion Ad Feed

  #region Ad Feed Encryption

  private string EncryptAes(string queryString) {
    byte[] rawInput = Encoding.UTF8.GetBytes(queryString);
    byte[] key = Encoding.UTF8.GetBytes(_aesKey);

    using (RijndaelManaged algo = new RijndaelManaged { KeySize = 256, BlockSize = 256, Mode = CipherMode.CBC, Padding = PaddingMode.PKCS7 }) {
      ICryptoTransform algoEncryptor = algo.CreateEncryptor(key, Convert.FromBase64String(_aesIvBase64));
      using (MemoryStream memStream = new MemoryStream()) {
        using (CryptoStream cStream = new CryptoStream(memStream, algoEncryptor, CryptoStreamMode.Write)) {
          cStream.Write(rawInput, 0, rawInput.Length);
          cStream.FlushFinalBlock();
          cStream.Close();
          memStream.Close();

          return Convert.ToBase64String(memStream.ToArray());
        }
      }
    }
  }

  #endregion Ad Feed Encryption

  #region Admob Ad Request

  private void RequestBanner() {
    string adId = "unused";
#if UNITY_ANDROID
    adId = _androidAdmobBannerId;
#elif UNITY_IPHONE
      adId = _iOSAdmobBannerId;
#endif

    _bannerView = new BannerView(adId, AdSize.Banner, _adPosition);
    _bannerView.OnAdOpening += HandleBannerOpened;
    AdRequest request = new AdRequest.Builder().Build();
    _bannerView.LoadAd(request);
  }

  private void HandleBannerOpened(object sender, EventArgs args)
  {
    UnityAnalyticsController.Instance.TriggerEvent("AdmobBannerAdClicked");
  }

  private void RequestInterstitial() {
    string adId = "unused";
#if UNITY_ANDROID
    adId = _androidAdmobInterstitialId;
#elif UNITY_IPHONE
      adId = _iOSAdmobInterstitialId;
#endif

    _interstitialAd = new InterstitialAd(adId);

    _interstitialAd.OnAdClosed += HandleInterstitialClosed;
    _interstitialAd.OnAdLeavingApplication += HandleOnAdLeftApplication;

    AdRequest request = new AdRequest.Builder().Build();
    _interstitialAd.LoadAd(request);
  }

  void HandleOnAdLeftApplication(object sender, EventArgs args)
  {
    UnityAnalyticsController.Instance.TriggerEvent("AdmobInterstitialAdClicked");
  }

  private void HandleInterstitialClosed(object sender, EventArgs args) {
    _interstitialAd.Destroy();
    RequestInterstitial();
  }

  private void RequestRewardBasedVideo() {
    string adId = "unused";
#if UNITY_ANDROID
    adId = _androidAdmobRewardBasedVideoId;
#elif UNITY_IPHONE
      adId = _iOSAdmobRewardBasedVideoId;
#endif

    if (_rewardBasedVideoAd == null) {
      _rewardBasedVideoAd = RewardBasedVideoAd.Instance;
      _rewardBasedVideoAd.OnAdRewarded += HandleRewardBasedVideoRewarded;
      _rewardBasedVideoAd.OnAdClosed += HandleRewardBasedVideoClosed;
      _rewardBasedVideoAd.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
      _rewardBasedVideoAd.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
    }

    AdRequest request = new AdRequest.Builder().Build();
    _rewardBasedVideoAd.LoadAd(request, adId);
  }

  private void HandleRewardBasedVideoClosed(object sender, EventArgs args) {
    RequestRewardBasedVideo();

    if (!_rewarded) {
      _playerController.EndGame();
    }

    _rewarded = false;
  }

  private void HandleRewardBasedVideoRewarded(object sender, Reward args) {
    _rewarded = true;

    if (UIConfirm.Instance.Confirm == UIConfirm.ConfirmType.RewardBasedVideoAd) {
      // Reward user with coins.
      UnityAnalyticsController.Instance.TriggerEvent("AdmobRewardAdRewarded");

      SaveGameController.Instance.SaveGameData.Coin += 250;
      UIViewCoin uiViewCoin = FindObjectOfType<UIViewCoin>();
      uiViewCoin.UpdateCoinText();

      SaveGameController.Instance.SaveGame();
    }
    else if (UIConfirm.Instance.Confirm == UIConfirm.ConfirmType.RewardBasedVideoAdForRespawn) {
      UnityAnalyticsController.Instance.TriggerEvent("AdmobRewardAdRespawnRewarded");
      _playerController.Respawn();
    }
  }

  private void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args) {
    Debug.Log("Left app");
    UnityAnalyticsController.Instance.TriggerEvent("AdmobRewardAdClicked");
  }

  private void HandleRewardBasedVideoFailedToLoad(object sender, EventArgs args) {
    Debug.Log("HandleRewardBasedVideoFailedToLoad event received");
    _uiInfo.FailedToLoadRewardAd();
  }

  #endregion Admob Ad Request

  #region Ad Canvas Scalar

  private void SetCustomAdPosition() {
    Vector2 anchorPivot;

    if (_adPosition == AdPosition.Top) {
      anchorPivot = _bannerAnchorPivotTop;
    }
    else if (_adPosition == AdPosition.TopLeft) {
      anchorPivot = _bannerAnchorPivotTopLeft;
    }
    else if (_adPosition == AdPosition.TopRight) {
      anchorPivot = _bannerAnchorPivotTopRight;
    }
    else if (_adPosition == AdPosition.Bottom) {
      anchorPivot = _bannerAnchorPivotBottom;
    }
    else if (_adPosition == AdPosition.BottomLeft) {
      anchorPivot = _bannerAnchorPivotBottomLeft;
    }
    else if (_adPosition == AdPosition.BottomRight) {
      anchorPivot = _bannerAnchorPivotBottomRight;
    }
    else {
      anchorPivot = _bannerAnchorPivotCenter;
    }

    // Change anchor point.
    _bannerAdvertismentRectTransform.anchorMin = anchorPivot;
    _bannerAdvertismentRectTransform.anchorMax = anchorPivot;
    _bannerAdvertismentRectTransform.pivot = anchorPivot;
  }

  public void UpdateAdCanvasScalar() {
    _advertismentCanvasScaler = GetComponentInChildren<CanvasScaler>();

    float currentScreenResolutionDpi = Screen.dpi;
    float dpiScale = (currentScreenResolutionDpi / 160);
    _advertismentCanvasScaler.scaleFactor = dpiScale;
  }

  #endregion Ad Canvas Scalar

  public void CheckAdControllerBeforePublish() {
    if (_androidAdsapphireId <= 0) {
      Debug.LogError(
        "Build Error - Must set android adsapphire ID.\n Custom ad solution will not work using android devices.");
    }

    if (_iOSAdsapphireId <= 0) {
      Debug.LogError(
        "Build Error - Must set iOS adsapphire ID.\n Custom ad solution will not work using iOS devices.");
    }


    if (_admobBannerAd || _admobInterstitialAd) {
      if (_androidAdmobAppId == string.Empty) {
        Debug.LogError(
          "Build Error - Must set android admob app ID.\n Admob banner ad will not work using android devices.");
      }

      if (_iOSAdmobAppId == string.Empty) {
        Debug.LogError(
          "Build Error - Must set iOS admob app ID.\n Admob banner ad will not work using android devices.");
      }
    }
    else {
      Debug.LogError(
        "Build Error - Must set admob banner or interstitial ad in game.\n Not having a revenue stream is not acceptable.");
    }

    if (_admobBannerAd) {
      if (_androidAdmobBannerId == string.Empty) {
        Debug.LogError(
          "Build Error - Must set android admob banner ID.\n Admob banner ad will not work using android devices.");
      }

      if (_iOSAdmobBannerId == string.Empty) {
        Debug.LogError(
          "Build Error - Must set iOS admob banner ID.\n Admob banner ad will not work using iOS devices.");
      }
    }

    if (_admobInterstitialAd) {
      if (_androidAdmobInterstitialId == string.Empty) {
        Debug.LogError(
          "Build Error - Must set android admob interstitial ID.\n Admob interstitial ad will not work using android devices.");
      }

      if (_iOSAdmobInterstitialId == string.Empty) {
        Debug.LogError(
          "Build Error - Must set iOS admob interstitial ID.\n Admob banner ad will not work using iOS devices.");
      }
    }

    if (_admobRewardBasedVideoAd) {
      if (_androidAdmobRewardBasedVideoId == string.Empty) {
        Debug.LogError(
          "Build Error - Must set android admob reward based video ID.\n Admob banner ad will not work using android devices.");
      }

      if (_iOSAdmobRewardBasedVideoId == string.Empty) {
        Debug.LogError(
          "Build Error - Must set iOS admob reward based video ID.\n Admob banner ad will not work using iOS devices.");
      }
    }
  }

  private void LinkBannerAdvertisment(string destUrl) {
    UnityAnalyticsController.Instance.TriggerEvent("CustomBannerAdClicked");
    Application.OpenURL(destUrl);
  }

  private void LinkInterstitialAdvertisment(string destUrl) {
    UnityAnalyticsController.Instance.TriggerEvent("CustomInterstitialAdClicked");
    Application.OpenURL(destUrl);
  }

  private static bool IsWebUrl(string url) {
    Uri uri;
    return Uri.TryCreate(url, UriKind.Absolute, out uri) &&
      (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
  }

  private IEnumerator RequestFeed(WWW www) {
    yield return www;

    if (www.error == null) {
      AdText adText = null;
      try {
        adText = JsonUtility.FromJson<AdText>(www.text);
      }
      catch (ArgumentException) {
        // A malformed feed falls back to admob below.
      }
      _adText = adText;

      if (adText != null && adText.keyword != null && adText.destUrl != null && IsWebUrl(adText.destUrl)) {
        _customAdInitialized = true;

        _bannerAdvertismentText.text = adText.keyword;
        _interstitialAdvertismentText.text = adText.keyword;

        _bannerAdvertismentButton.onClick.AddListener(() => LinkBannerAdvertisment(adText.destUrl));
        _interstitialAdvertismentButton.onClick.AddListener(() => LinkInterstitialAdvertisment(adText.destUrl));
      }
      else {
        if (_admobBannerAd) {
          RequestBanner();
        }

        if (_admobInterstitialAd) {
          RequestInterstitial();
        }
      }
    }
    else {
      if (_admobBannerAd) {
        RequestBanner();
      }

      if (_admobInterstitialAd) {
        RequestInterstitial();
      }
    }

    www.Dispose();

    if (_admobBannerAd) {
      DisplayBanner();
    }

    if (_admobInterstitialAd) {
      HideInterstitial();
    }
  }
}

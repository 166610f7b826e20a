// Builds the game's scene as the Unity editor would have held it (no scene file is written): the managers,
// the camera, the player, the UI canvas with every screen and its buttons wired, and the prefabs.
// Sprites and audio clips are blank placeholders. Serialized settings go in as Unity deserializes them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using GoogleMobileAds.Api;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds every object and script of the game's scene in code from a SceneSettings, which carries
/// the save folder, the offline switch and the ad feed address. Build first sets Application's
/// platform, save path and reachability. It then makes the prefab templates while
/// EngineHost.BuildingPrefab is on, then the managers, camera, ads, platforms, player and UI, in an
/// order where each step can find what earlier steps made. Every script goes through Add, which
/// fills null serialized fields the way Unity's deserializer leaves them, and then through Set,
/// which writes private fields by name through reflection. Buttons, toggles and sliders are wired
/// straight to controller methods through their UnityEvents.
/// </summary>
public sealed class SceneSettings
{
    /// <summary>
    /// Program makes this path absolute, and Build sets it as Application.persistentDataPath.
    /// </summary>
    public string SaveFolder = "save";
    /// <summary>
    /// When true, Build reports the network as NotReachable; otherwise as reachable over a local
    /// network.
    /// </summary>
    public bool Offline;
    /// <summary>
    /// Passed unchanged to AdController's _feedBaseUrl; Program replaces it when AD_FEED_URL is
    /// set.
    /// </summary>
    public string FeedUrl = "http://127.0.0.1:8765/?p=u&d=";
}

public static class SceneBuilder
{
    /// <summary>
    /// Local position where each UI screen starts, and the position its UIAnimator hides it to:
    /// 2000 units below the canvas origin.
    /// </summary>
    private static readonly Vector3 HiddenScreen = new Vector3(0, -2000, 0);

    public static void Build(SceneSettings settings)
    {
        // Set before any game object or script exists, so every script added later sees an Android
        // device with this save folder and reachability.
        Application.platform = RuntimePlatform.Android;
        Application.persistentDataPath = settings.SaveFolder;
        Application.internetReachability = settings.Offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;

        // Objects made while this flag is on are the prefab templates that fields such as
        // _platformPrefab, _countDownPrefab and _trailRendererPrefabArray refer to; the flag is
        // off again before the first scene object.
        EngineHost.BuildingPrefab = true;
        GameObject sparkle = new GameObject("Sparkle");
        // Built innermost first: the sparkle goes into each coin, the coin formation into the
        // platform template, and that template into PlatformManager.
        GameObject coinFormation = BuildCoinFormation(sparkle);
        GameObject platform = BuildPlatform(coinFormation);
        GameObject countdown = Ui("Countdown", null);
        // Countdown gets its TextMeshProUGUI before the script itself, through Add's required
        // types.
        Set(Add<Countdown>(countdown, typeof(TextMeshProUGUI)), "_animationEase", Ease.OutQuad);
        // Seven skins. Their order is the skin index shared with the trail array here and with the
        // price and colour arrays in BuildShop.
        string[] skins = { "Green", "Red", "Yellow", "Purple", "Teal", "Orange", "Pink" };
        GameObject[] trails = skins.Select(s => new GameObject("Trail " + s)).ToArray();
        EngineHost.BuildingPrefab = false;

        GameController gameController = Add<GameController>(new GameObject("GameController"));
        Set(gameController, "_androidURL", "https://play.google.com/store/apps/details?id=com.examplestudio.runner",
            "_iOSURL", "https://itunes.apple.com/app/id0000000001");
        Add<SaveGameController>(new GameObject("SaveGameController"));
        BuildAudio();
        Add<UnityAnalyticsController>(new GameObject("UnityAnalyticsController"));

        // Tagged MainCamera so Camera.main finds it; its z of -10 puts it in front of the scene at
        // z 0.
        GameObject camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        camera.transform.position = new Vector3(0, 0, -10);
        Set(Add<FollowPlayer>(camera), "_horizontalLerpSpeed", 10f, "_verticalLerpSpeed", 2f);
        // These children take z 10 to cancel the camera's -10, so they sit at z 0 and move with
        // the camera: a tall strip 12 units behind it and a wide strip 8 units below it.
        GameObject shredder = Child("Shredder", camera, new Vector3(-12, 0, 10));
        Trigger(shredder, new Vector2(1, 40));
        Add<Shredder>(shredder);
        GameObject fall = Child("FallTrigger", camera, new Vector3(0, -8, 10));
        // Shares the Obstacle tag with the obstacle and coin formation templates.
        fall.tag = "Obstacle";
        Trigger(fall, new Vector2(60, 1));

        BuildAds(settings);

        GameObject platformManager = new GameObject("PlatformManager");
        // A floor 24 units wide, centred 2 units down with its top at -1.5. The player at (-2, -1)
        // with a one-unit collider has its bottom at -1.5, so it starts resting on the floor.
        GameObject startingPlatform = Child("StartingPlatform", platformManager, new Vector3(0, -2, 0));
        startingPlatform.tag = "Floor";
        startingPlatform.transform.localScale = new Vector3(24, 1, 1);
        startingPlatform.AddComponent<BoxCollider2D>();
        startingPlatform.AddComponent<SpriteRenderer>().sprite = BlankSprite("Platform");
        Set(Add<PlatformManager>(platformManager), "_maxGapInHeight", 1f, "_maxDropInHeight", 1.5f, "_maxWidth", 8f, "_minWidth", 4f,
            "_platformPrefab", platform, "_minXDistanceBetweenPlatforms", 1f, "_maxTotalDistanceBetweenPlatforms", 3.5f,
            "_numberOfPlatforms", 5f, "_platformWidth", 1f, "_platformHeight", 1f);

        // The UI root carries a RectTransform. UIController goes on it later in BuildUI, while
        // screens and displays go under Canvas.
        GameObject ui = new GameObject("UI", typeof(RectTransform));
        GameObject canvas = Ui("Canvas", ui);
        canvas.AddComponent<Canvas>();
        // BuildPlayer must come before BuildUI, which finds the PlayerController with
        // FindObjectOfType and the ScoreMultiplier text by name.
        BuildPlayer(startingPlatform, countdown, trails, canvas);
        BuildUI(ui, canvas, skins);
        Add<Demo>(new GameObject("Demo"));
    }

    private static void BuildAudio()
    {
        GameObject audio = new GameObject("AudioController");
        // Music and effects each get an AudioSource on their own child object, handed to
        // AudioController together with five blank clips.
        AudioSource music = Child("Music", audio, Vector3.zero).AddComponent<AudioSource>();
        AudioSource effects = Child("SoundEffects", audio, Vector3.zero).AddComponent<AudioSource>();
        Set(Add<AudioController>(audio), "_backgroundMusicAudioSource", music, "_soundEffectsAudioSource", effects,
            "_backgroundMusicAudioClip", Clip("BackgroundMusic"), "_buttonClickAudioClip", Clip("ButtonClick"),
            "_jumpAudioClip", Clip("Jump"), "_slideAudioClip", Clip("Slide"), "_coinAudioClip", Clip("Coin"));
    }

    private static void BuildAds(SceneSettings settings)
    {
        GameObject ads = new GameObject("AdController");
        GameObject adCanvas = Ui("AdCanvas", ads);
        adCanvas.AddComponent<Canvas>();
        adCanvas.AddComponent<CanvasScaler>();
        // The banner and interstitial are UI objects with a text and a Button, so GameHost can
        // read their texts as watched labels and click them by name.
        GameObject banner = Ui("BannerAd", adCanvas);
        banner.AddComponent<TextMeshProUGUI>();
        banner.AddComponent<Button>();
        GameObject interstitial = Ui("InterstitialAd", adCanvas);
        interstitial.AddComponent<TextMeshProUGUI>();
        interstitial.AddComponent<Button>();
        AdController adController = Add<AdController>(ads);
        // CloseAd sits inside the interstitial and is wired to HideInterstitial, so the
        // AdController has to exist before this line.
        UiButton("CloseAd", interstitial, adController.HideInterstitial);
        // Google's published test ad unit ids; the iOS ones are left for the pre-publish check to report.
        Set(adController, "_androidAdsapphireId", 1, "_androidAdmobAppId", "ca-app-pub-3940256099942544~3347511713",
            "_admobBannerAd", true, "_androidAdmobBannerId", "ca-app-pub-3940256099942544/6300978111",
            "_admobInterstitialAd", true, "_androidAdmobInterstitialId", "ca-app-pub-3940256099942544/1033173712",
            "_admobRewardBasedVideoAd", true, "_androidAdmobRewardBasedVideoId", "ca-app-pub-3940256099942544/5224354917",
            "_bannerAdvertismentGameObject", banner, "_interstitialAdvertismentGameObject", interstitial,
            "_adPosition", AdPosition.Bottom,
            "_aesKey", "k3R5zP3aC2uR2rO8mK3jF7mU0sT8iT8p",
            "_aesIvBase64", "Zm9yLXRoZS1hZC1mZWVkLTMyLWJ5dGUtYmxvY2staXY=",
            "_feedBaseUrl", settings.FeedUrl);
    }

    private static void BuildPlayer(GameObject startingPlatform, GameObject countdown, GameObject[] trails, GameObject canvas)
    {
        GameObject player = new GameObject("Player") { tag = "Player" };
        player.transform.position = new Vector3(-2, -1, 0);
        player.AddComponent<Rigidbody2D>().gravityScale = 3;
        BoxCollider2D run = player.AddComponent<BoxCollider2D>();
        // The first collider is used for running; the second, half height and shifted down 0.25,
        // is for sliding. Both bottoms sit 0.5 below the centre (-0.25 - 0.25), and only the
        // running collider starts enabled.
        BoxCollider2D slide = player.AddComponent<BoxCollider2D>();
        slide.size = new Vector2(1, 0.5f);
        slide.offset = new Vector2(0, -0.25f);
        slide.enabled = false;
        player.AddComponent<SpriteRenderer>().sprite = BlankSprite("Runner");
        player.AddComponent<Animator>();
        // The score multiplier text lives on the canvas, not under the player, and
        // PlayerController gets only its transform.
        GameObject scoreMultiplier = Ui("ScoreMultiplier", canvas);
        scoreMultiplier.AddComponent<TextMeshProUGUI>();
        Set(Add<TransformPositionAnimator>(scoreMultiplier), "_animationPosition", new Vector2(0, 10), "_animateOnStart", true);
        Set(Add<PlayerController>(player), "_baseMoveSpeed", 6f, "_standardJumpForce", 900f, "_slideRotationSpeed", 0.25f,
            "_incrementMoveSpeed", 1.1f, "_incrementMoveSpeedFrequency", 100f, "_maxMoveSpeed", 12f,
            "_runBoxCollider2D", run, "_slideBoxCollider2D", slide, "_trailRendererPrefabArray", trails,
            "_runAnimationSpeed", 1f, "_flipAnimationSpeed", 0.5f, "_flipAnimationEase", Ease.OutQuad,
            "_numberOfSuccessfulCoinCollectionsBeforeOnFire", 3, "_countDownPrefab", countdown,
            "_startingPlatformTransform", startingPlatform.transform, "_scoreMultiplierDisplayTransform", scoreMultiplier.transform,
            "_scoreMultiplierDisplayAnimationTime", 0.25f, "_scoreMultiplierDisplayAnimationEase", Ease.OutBack);
    }

    private static GameObject BuildPlatform(GameObject coinFormation)
    {
        // Two obstacle templates that differ only in vertical offset, 0.5 and 1.3.
        GameObject lowObstacle = Obstacle("LowObstacle", 0.5f);
        GameObject highObstacle = Obstacle("HighObstacle", 1.3f);
        GameObject platform = new GameObject("Platform") { tag = "Platform" };
        platform.AddComponent<BoxCollider2D>();
        platform.AddComponent<SpriteRenderer>().sprite = BlankSprite("Platform");
        Set(Add<Platform>(platform), "_obstaclePrefabArray", new[] { lowObstacle, highObstacle }, "_minimumDistanceBetweenObstacles", 2f,
            "_baseSpawnLikelihood", 0.35f, "_spawnLikelihoodIncrement", 1.05f, "_spawnLikelihoodIncrementFrequency", 100f,
            "_spawnRandomOffSetMax", 1f, "_coinFormationPrefabArray", new[] { coinFormation }, "_coinSpawnLikelihood", 0.6f,
            "_minimumDistanceBetweenCoinFormations", 1.5f);
        return platform;
    }

    private static GameObject Obstacle(string name, float verticalOffset)
    {
        GameObject obstacle = new GameObject(name) { tag = "Obstacle" };
        // Trigger returns the collider, whose GameObject then gets the sprite.
        Trigger(obstacle, new Vector2(0.5f, 1)).gameObject.AddComponent<SpriteRenderer>().sprite = BlankSprite(name);
        Set(Add<Obstacle>(obstacle), "_verticalOffset", verticalOffset);
        return obstacle;
    }

    private static GameObject BuildCoinFormation(GameObject sparkle)
    {
        GameObject formation = new GameObject("CoinFormation") { tag = "Obstacle" };
        // Three coins 0.8 apart, at x 0, 0.8 and 1.6, each a 0.5-unit trigger sharing the sparkle
        // template.
        for (int i = 0; i < 3; i++)
        {
            GameObject coin = Child("Coin", formation, new Vector3(i * 0.8f, 0, 0));
            coin.AddComponent<SpriteRenderer>().sprite = BlankSprite("Coin");
            Trigger(coin, new Vector2(0.5f, 0.5f));
            Set(Add<Coin>(coin), "_rotationSpeed", 1f, "_sparkleEffectPrefab", sparkle);
        }
        Set(Add<CoinFormation>(formation), "_verticalOffsetMin", 0.5f, "_verticalOffsetMax", 0.9f, "_doVerticalOffset", true,
            "_delayBeforeDestruction", 1f);
        return formation;
    }

    private static void BuildUI(GameObject ui, GameObject canvas, string[] skins)
    {
        GameObject background = Ui("UIBackground", canvas);
        background.AddComponent<Image>();
        // The background starts inactive, and the Button added below calls UIHide when it is
        // clicked.
        background.SetActive(false);
        UIController uiController = Add<UIController>(ui);
        UiButton(background, uiController.UIHide);
        Set(uiController, "_uiBackgroundGO", background, "_hideAllExceptFirstUIOnLaunch", true);
        // Found rather than passed in, which works only because BuildPlayer ran first.
        PlayerController player = UnityEngine.Object.FindObjectOfType<PlayerController>();

        GameObject coinView = Ui("UIViewCoin", canvas);
        Set(Add<UIViewCoin>(coinView), "_coinText", Text("CoinText", coinView));
        GameObject scoreView = Ui("UIViewScore", canvas);
        Set(Add<UIViewScore>(scoreView), "_scoreText", Text("ScoreText", scoreView), "_scoreModifier", 0.5f, "_onFireScoreModifier", 2f,
            "_scoreMultiplierAmountTextMeshProUgui", GameObject.Find("ScoreMultiplier").GetComponent<TextMeshProUGUI>());
        GameObject information = Ui("InformationDisplayText", canvas);
        // InformationDisplayText is also a watched label in GameHost, so what it shows reaches the
        // host log.
        Set(Add<InformationDisplayText>(information, typeof(TextMeshProUGUI)), "_coinCollectionEncouragementStringArray", new[] { "Nice!", "Great!", "Awesome!" },
            "_animationDuration", 0.3f, "_animationEase", Ease.OutQuad, "_onFireColor", new Color(1, 0.5f, 0));

        GameObject mainMenu = UiScreen<UIMainMenu>("UIMainMenu", canvas);
        Transform[] title = { Text("TitleRun", mainMenu).transform, Text("TitleAway", mainMenu).transform };
        Set(mainMenu.GetComponent<UIMainMenu>(), "_titleAnimationTime", 1f, "_titleTextTransformArray", title, "_titleAnimationEase", Ease.OutQuad,
            "_titleAnimationDelay", 3f, "_rewardAdButtonTransform", UiButton("MenuRewardAd", mainMenu, () => UIConfirm.Instance.RewardBasedVideoAd()).transform);
        Set(Add<TransformScaleAnimator>(UiButton("Play", mainMenu, uiController.UIGame)), "_animationScale", new Vector2(1.1f, 1.1f), "_animateOnStart", true);
        UiButton("Options", mainMenu, uiController.UIOptions);
        UiButton("Credits", mainMenu, uiController.UICredits);
        UiButton("Shop", mainMenu, uiController.UIShop);
        UiButton("MoreGames", mainMenu, uiController.UICrossPromotion);

        GameObject game = UiScreen<UIGame>("UIGame", canvas);
        // Left and right buttons share one jump delegate and one slide delegate, both bound to the
        // single player.
        UnityAction jump = player.StartJump, slide = player.StartSlide;
        Set(game.GetComponent<UIGame>(), "_jumpButtonLeftGameObject", UiButton("JumpLeft", game, jump), "_jumpButtonRightGameObject", UiButton("JumpRight", game, jump),
            "_slideButtonLeftGameObject", UiButton("SlideLeft", game, slide), "_slideButtonRightGameObject", UiButton("SlideRight", game, slide));
        UiButton("Pause", game, player.PauseGame);

        GameObject options = UiScreen<UIOptions>("UIOptions", canvas);
        UIOptions uiOptions = options.GetComponent<UIOptions>();
        // Each control is created and wired to its UIOptions method inside the argument list, then
        // stored in the matching private field.
        Set(uiOptions, "_backgroundMusicSlider", UiSlider("MusicVolume", options, uiOptions.SetBackgroundMusicVolume),
            "_soundEffectsSlider", UiSlider("EffectsVolume", options, uiOptions.SetSoundEffectsVolume),
            "_vibrateToggle", UiToggle("Vibrate", options, uiOptions.SwitchVibrate),
            "_tutorialToggle", UiToggle("Tutorial", options, uiOptions.SwitchTutorial),
            "_leftHandedToggle", UiToggle("LeftHanded", options, uiOptions.SwitchLeftHanded));
        UiButton("ResetGame", options, uiOptions.ConfirmResetGame);
        UiButton("OptionsBack", options, uiController.UIHide);

        GameObject credits = UiScreen<UICredits>("UICredits", canvas);
        UICredits uiCredits = credits.GetComponent<UICredits>();
        UiButton("StudioGames", credits, uiCredits.IxdetroGames);
        UiButton("StudioFacebook", credits, uiCredits.IxdetroGamesFacebook);
        UiButton("CreditsRateGame", credits, uiCredits.RateGame);
        UiButton("CreditsMoreGames", credits, uiController.UICrossPromotion);
        UiButton("CreditsBack", credits, uiController.UIHide);

        BuildShop(UiScreen<UIShop>("UIShop", canvas), skins, uiController);

        GameObject pause = UiScreen<UIPause>("UIPause", canvas);
        UiButton("Resume", pause, uiController.UIHide);
        // PauseHome calls the player's EndGameEarly rather than a UIController method.
        UiButton("PauseHome", pause, player.EndGameEarly);

        GameObject gameOver = UiScreen<UIGameOver>("UIGameOver", canvas);
        Set(gameOver.GetComponent<UIGameOver>(), "_scoreTextMeshProUgui", Text("GameOverScore", gameOver), "_highScoreTextMeshProUgui", Text("GameOverHighScore", gameOver));
        UiButton("Replay", gameOver, uiController.UIGame);
        UiButton("Home", gameOver, uiController.UIMainMenu);
        // GameController.Instance is read at click time, like UIConfirm's.
        UiButton("Share", gameOver, () => GameController.Instance.TakeScreenshotAndShare());
        UiButton("GameOverMoreGames", gameOver, uiController.UICrossPromotion);

        GameObject tutorial = UiScreen<UITutorial>("UITutorial", canvas);
        // The tutorial's hint fields receive text objects, while the fields of the same names on
        // UIGame receive buttons.
        Set(tutorial.GetComponent<UITutorial>(), "_displayTutorial", true,
            "_jumpButtonLeftGameObject", Text("HintJumpLeft", tutorial).gameObject, "_jumpButtonRightGameObject", Text("HintJumpRight", tutorial).gameObject,
            "_slideButtonLeftGameObject", Text("HintSlideLeft", tutorial).gameObject, "_slideButtonRightGameObject", Text("HintSlideRight", tutorial).gameObject);
        UiButton("TutorialOk", tutorial, uiController.UIHide);

        GameObject promotion = UiScreen<UICrossPromotion>("UICrossPromotion", canvas);
        UICrossPromotion uiCrossPromotion = promotion.GetComponent<UICrossPromotion>();
        GameObject gameImage = Ui("GameImage", promotion);
        // Two cross-promotion entries, each with its own blank sprite, make up the list given to
        // UICrossPromotion.
        Set(uiCrossPromotion, "_gameNameText", Text("GameName", promotion), "_gameImage", gameImage.AddComponent<Image>(),
            "_crossPromotionGameDataList", new List<CrossPromotionGameData>
            {
                Promotion("Sky Hopper", "https://play.google.com/store/apps/details?id=com.examplestudio.skyhopper", "https://itunes.apple.com/app/id0000000002"),
                Promotion("Block Drop", "https://play.google.com/store/apps/details?id=com.examplestudio.blockdrop", "https://itunes.apple.com/app/id0000000003")
            });
        UiButton("PromotionYes", promotion, uiCrossPromotion.Yes);
        UiButton("PromotionNo", promotion, uiController.UIHide);

        GameObject rateGame = UiScreen<UIRateGame>("UIRateGame", canvas);
        UIRateGame uiRateGame = rateGame.GetComponent<UIRateGame>();
        // The toggle is wired to the same UIRateGame instance that stores it.
        Set(uiRateGame, "_dontShowThisAgainToggle", UiToggle("DontShowAgain", rateGame, uiRateGame.SwitchRateGame));
        UiButton("RateYes", rateGame, uiRateGame.Yes);
        UiButton("RateNo", rateGame, uiController.UIHide);

        GameObject confirm = UiScreen<UIConfirm>("UIConfirm", canvas);
        UIConfirm uiConfirm = confirm.GetComponent<UIConfirm>();
        Set(uiConfirm, "_titleText", Text("ConfirmTitle", confirm), "_contentText", Text("ConfirmContent", confirm));
        UiButton("ConfirmYes", confirm, uiConfirm.Yes);
        UiButton("ConfirmNo", confirm, uiConfirm.No);

        GameObject info = UiScreen<UIInfo>("UIInfo", canvas);
        UIInfo uiInfo = info.GetComponent<UIInfo>();
        // _okButton takes the Button component, not the GameObject that UiButton returns.
        Set(uiInfo, "_titleText", Text("InfoTitle", info), "_contentText", Text("InfoContent", info), "_okButton", UiButton("InfoOk", info, uiInfo.Ok).GetComponent<Button>());
    }

    private static void BuildShop(GameObject shop, string[] skins, UIController uiController)
    {
        // Index-aligned with skins: Green costs 0, Red 100 and so on up to Pink at 1000, and the
        // colours follow the same order.
        int[] prices = { 0, 100, 200, 300, 400, 500, 1000 };
        Color[] colors = { new Color(0.2f, 0.8f, 0.2f), new Color(0.9f, 0.2f, 0.2f), new Color(1, 0.9f, 0.2f), new Color(0.6f, 0.3f, 0.8f),
            new Color(0.2f, 0.7f, 0.7f), new Color(1, 0.6f, 0.1f), new Color(1, 0.5f, 0.7f) };
        UIShop uiShop = shop.GetComponent<UIShop>();
        var buttons = new Button[skins.Length];
        var buttonTexts = new TextMeshProUGUI[skins.Length];
        var priceTexts = new TextMeshProUGUI[skins.Length];
        for (int i = 0; i < skins.Length; i++)
        {
            // Copied on each pass so every lambda keeps its own index; capturing i would hand all
            // seven buttons the final value 7.
            int skin = i;
            GameObject button = UiButton("Skin" + skins[i], shop, () => uiShop.PurchaseEquipSkin(skin));
            buttons[i] = button.GetComponent<Button>();
            // The name and price texts are children of their button and are named after the skin.
            buttonTexts[i] = Text("Skin" + skins[i] + "Text", button);
            priceTexts[i] = Text("Skin" + skins[i] + "Price", button);
        }
        Set(uiShop, "_purchaseEquipButtonArray", buttons, "_purchaseEquipButtonTextMeshProUguiArray", buttonTexts, "_purchasePriceIntArray", prices,
            "_purchasePriceTextMeshProUguiArray", priceTexts, "_skinColorArray", colors,
            "_rewardAdButtonTransform", UiButton("ShopRewardAd", shop, () => UIConfirm.Instance.RewardBasedVideoAd()).transform);
        UiButton("ShopBack", shop, uiController.UIHide);
    }

    private static CrossPromotionGameData Promotion(string name, string androidUrl, string iosUrl)
    {
        // Set works on this plain class too, because Fields stops at MonoBehaviour or at the end
        // of the base chain.
        return Set(new CrossPromotionGameData(), "_name", name, "_sprite", BlankSprite(name), "_androidURL", androidUrl, "_iOSURL", iosUrl);
    }

    private static GameObject UiScreen<T>(string name, GameObject canvas) where T : MonoBehaviour
    {
        GameObject screen = Ui(name, canvas);
        // Starts at the hide position. UIAnimator moves the screen between there and zero in 0.25
        // seconds, which fits inside GameHost's 0.3-second action time.
        screen.transform.localPosition = HiddenScreen;
        Set(Add<UIAnimator>(screen), "_displayPosition", Vector3.zero, "_hidePosition", HiddenScreen, "_animationDuration", 0.25f);
        Add<T>(screen);
        return screen;
    }

    private static GameObject Ui(string name, GameObject parent)
    {
        GameObject gameObject = new GameObject(name, typeof(RectTransform));
        if (parent != null)
        {
            // Passing false keeps the child's local position and scale as made instead of
            // adjusting them to keep its world place.
            gameObject.transform.SetParent(parent.transform, false);
        }
        return gameObject;
    }

    private static GameObject Child(string name, GameObject parent, Vector3 localPosition)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent.transform, false);
        gameObject.transform.localPosition = localPosition;
        return gameObject;
    }

    private static GameObject UiButton(string name, GameObject parent, UnityAction action)
    {
        GameObject gameObject = Ui(name, parent);
        // This overload adds an Image before the Button. The bare overload adds only the Button,
        // for objects such as the background that already have an Image.
        gameObject.AddComponent<Image>();
        UiButton(gameObject, action);
        return gameObject;
    }

    private static void UiButton(GameObject gameObject, UnityAction action)
    {
        gameObject.AddComponent<Button>().onClick.AddListener(action);
    }

    private static Toggle UiToggle(string name, GameObject parent, UnityAction action)
    {
        Toggle toggle = Ui(name, parent).AddComponent<Toggle>();
        // The toggle's new value is dropped, because the wired methods take no argument.
        toggle.onValueChanged.AddListener(isOn => action());
        return toggle;
    }

    private static Slider UiSlider(string name, GameObject parent, UnityAction<float> action)
    {
        Slider slider = Ui(name, parent).AddComponent<Slider>();
        slider.onValueChanged.AddListener(action);
        return slider;
    }

    private static TextMeshProUGUI Text(string name, GameObject parent)
    {
        return Ui(name, parent).AddComponent<TextMeshProUGUI>();
    }

    private static BoxCollider2D Trigger(GameObject gameObject, Vector2 size)
    {
        // A trigger under the camera also gets a kinematic Rigidbody2D; a trigger anywhere else
        // gets only the collider.
        if (gameObject.transform.parent != null && gameObject.transform.parent.GetComponent<Camera>() != null)
        {
            gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        }
        BoxCollider2D collider = gameObject.AddComponent<BoxCollider2D>();
        collider.size = size;
        collider.isTrigger = true;
        return collider;
    }

    private static Sprite BlankSprite(string name)
    {
        // A 1x1 texture named after its use, with the pivot in the centre.
        return Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
    }

    private static AudioClip Clip(string name)
    {
        // 44100 mono samples at 44100 Hz make a one-second clip.
        return AudioClip.Create(name, 44100, 1, 44100, false);
    }

    // Adds a script with its serialized fields as Unity deserializes them: no null strings, arrays or lists.
    private static T Add<T>(GameObject gameObject, params Type[] required) where T : Component
    {
        // Required components go on before T, for scripts that expect them on the same object.
        foreach (Type type in required)
        {
            gameObject.AddComponent(type);
        }
        T component = gameObject.AddComponent<T>();
        // Only null fields are changed, so values the script sets itself are kept. Value-type
        // fields are never null and are skipped, and reference fields of any other type stay null.
        foreach (FieldInfo field in Fields(typeof(T)).Where(f => f.GetValue(component) == null))
        {
            if (field.FieldType == typeof(string))
            {
                field.SetValue(component, "");
            }
            else if (field.FieldType.IsArray)
            {
                field.SetValue(component, Array.CreateInstance(field.FieldType.GetElementType(), 0));
            }
            else if (typeof(IList).IsAssignableFrom(field.FieldType) || field.FieldType.IsDefined(typeof(SerializableAttribute), false))
            {
                // Lists and [Serializable] classes get a new instance, made even through a
                // non-public constructor.
                field.SetValue(component, Activator.CreateInstance(field.FieldType, true));
            }
        }
        return component;
    }

    // Sets private serialized fields by name: name, value, name, value...
    private static T Set<T>(T target, params object[] namesAndValues)
    {
        // Pairs are read two at a time. An odd count runs the last lookup past the end, an unknown
        // name makes First throw, and a value of the wrong type makes SetValue throw. Returning
        // the target lets calls nest, as in Set(Add<T>(...), ...).
        for (int i = 0; i < namesAndValues.Length; i += 2)
        {
            FieldInfo field = Fields(target.GetType()).First(f => f.Name == (string)namesAndValues[i]);
            field.SetValue(target, namesAndValues[i + 1]);
        }
        return target;
    }

    private static IEnumerable<FieldInfo> Fields(Type type)
    {
        // Walks up the base classes and stops at MonoBehaviour, or at the end of the chain for
        // plain classes, so fields of MonoBehaviour and its bases are never returned.
        for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            // Asking each level for its own fields picks up private fields declared on base
            // classes, which one GetFields call on the derived type would miss.
            foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Keeps public fields and private fields marked [SerializeField].
                if (field.IsPublic || field.IsDefined(typeof(SerializeField), false))
                {
                    yield return field;
                }
            }
        }
    }
}

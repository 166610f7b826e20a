using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using TMPro;
using UnityEngine;
using Xunit;
using static UIController.UIType;

// Credits links, cross-promotion, rate game, the back button and the confirm kinds, ads.
public class NavigationAndAdsTests : GameTest
{
    private const string StoreUrl = "https://play.google.com/store/apps/details?id=com.examplestudio.runner";

    [Fact]
    public void CreditsLinksOpenTheStudioPagesAndTheStore()
    {
        Do("click Credits", "click StudioGames", "click StudioFacebook", "click CreditsRateGame");

        Assert.Equal(new[]
        {
            "Application.OpenURL: https://play.google.com/store/apps/developer?id=Example+Studio",
            "Application.OpenURL: https://www.facebook.com/example-studio/about/",
            "Application.OpenURL: " + StoreUrl
        }, Log.Where(l => l.StartsWith("Application.OpenURL")));
        // Following links does not leave the Credits screen, and Display stays at the bottom of
        // the stack in every state these tests check.
        AssertScreens(Credits, Display);
    }

    [Fact]
    public void MoreGamesShowsARandomGameAndYesOpensIt()
    {
        Do("click MoreGames");
        string name = Named<TextMeshProUGUI>("GameName").text;
        Assert.Contains(name, new[] { "Sky Hopper", "Block Drop" });
        AssertScreens(CrossPromotion, MainMenu, Display);

        Do("click PromotionYes");

        // The store id is the game's name without spaces, in lower case. For example, "Sky Hopper"
        // gives "skyhopper" and the address com.examplestudio.skyhopper.
        string id = name.Replace(" ", "").ToLowerInvariant();
        Assert.Equal(new[] { "Application.OpenURL: https://play.google.com/store/apps/details?id=com.examplestudio." + id },
            Log.Where(l => l.StartsWith("Application.OpenURL")));
        AssertScreens(MainMenu, Display);

        // Calling UICrossPromotion directly shows that the promotion is pushed over whatever
        // screen is open, here Options.
        Do("click Options", "call UI UICrossPromotion");
        AssertScreens(CrossPromotion, Options, Display);
    }

    [Fact]
    public void RateYesOpensTheStoreAndTurnsThePromptOffForGood()
    {
        ShowRatePrompt();

        Do("click RateYes");

        Assert.True(Logged("Application.OpenURL: " + StoreUrl));
        Assert.False(Save.UIRateGameOn);
        // Both the save in memory and the file on disk lose the flag.
        Assert.False(SavedFile.UIRateGameOn);
        AssertScreens(MainMenu, Display);
    }

    [Fact]
    public void DontShowAgainTurnsTheRatePromptOff()
    {
        ShowRatePrompt();

        Do("click DontShowAgain", "click RateNo");
        Assert.False(SavedFile.UIRateGameOn);
        // The count is raised to 5, which would bring the prompt back on the next PauseHome if the
        // flag were still on.
        Save.GamePlayCounter = 5;
        Do("click Play", "wait 3.2", "click Pause", "click PauseHome");

        AssertScreens(MainMenu, Display);
    }

    [Fact]
    public void BackOnTheMainMenuAsksToQuitAndYesQuits()
    {
        Do("key escape");
        Assert.Equal("Exit Game", Named<TextMeshProUGUI>("ConfirmTitle").text);
        AssertScreens(Confirm, MainMenu, Display);

        // A second Back while the exit dialog is open leaves the dialog up and does not quit.
        Do("key escape");
        AssertScreens(Confirm, MainMenu, Display);
        Assert.False(Host.Quit);

        Do("click ConfirmYes");
        Assert.True(Logged("Application.Quit"));
        Assert.True(Host.Quit);
    }

    [Fact]
    public void BackFromOptionsCreditsAndShopReturnsToTheMainMenu()
    {
        foreach (string screen in new[] { "Shop", "Options", "Credits" })
        {
            Do("click " + screen);
            // Each button name matches its UIType name, so the screen can be checked with
            // ToString.
            Assert.Equal(screen, UI.ActiveUI.ToString());
            Do("key escape");
            AssertScreens(MainMenu, Display);
        }
    }

    [Fact]
    public void BackClosesInfoAndCrossPromotionToTheScreenUnder()
    {
        // The fresh save cannot afford Red, so clicking it opens the Info screen over the Shop.
        Do("click Shop", "click SkinRed");
        AssertScreens(Info, Shop, Display);
        Do("key escape");
        AssertScreens(Shop, Display);

        // The first Back closes the Shop before Credits is opened.
        Do("key escape", "click Credits", "click CreditsMoreGames");
        AssertScreens(CrossPromotion, Credits, Display);
        Do("key escape");
        AssertScreens(Credits, Display);
    }

    [Fact]
    public void BackDuringARunPausesIt()
    {
        StartRun();

        Do("key escape");

        AssertScreens(Pause, Game, Display);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void EachConfirmKindShowsItsTitleAndNoClosesIt()
    {
        StartRun();
        Do("call Player Die");
        AssertConfirm(UIConfirm.ConfirmType.RewardBasedVideoAdForRespawn, "Reward Video Ad");
        Do("click ConfirmNo");
        // Declining the respawn leaves the Game screen under GameOver and stops the player.
        AssertScreens(GameOver, Game, Display);
        Assert.False(Find<PlayerController>().Moving);

        Do("click Home", "key escape");
        AssertConfirm(UIConfirm.ConfirmType.QuitApplication, "Exit Game");
        Do("click ConfirmNo");
        AssertScreens(MainMenu, Display);

        Do("click MenuRewardAd");
        AssertConfirm(UIConfirm.ConfirmType.RewardBasedVideoAd, "Reward Video Ad");
        Do("click ConfirmNo");
        AssertScreens(MainMenu, Display);

        Do("click Options", "click ResetGame");
        AssertConfirm(UIConfirm.ConfirmType.ResetGame, "Reset Game");
        Do("click ConfirmNo");
        AssertScreens(Options, Display);
    }

    [Fact]
    public void WithoutTheFeedAdMobServesTheBannerAndTheInterstitialAtGameOver()
    {
        // The short wait lets the request to the default, empty port fail, so the AdMob banner
        // shows and no custom banner exists.
        Do("wait 0.2");
        Assert.True(Logged("BannerView ca-app-pub-3940256099942544/6300978111: showing"));
        Assert.Null(Named<TextMeshProUGUI>("BannerAd"));

        StartRun();
        Do("call Player Die", "click ConfirmNo");

        int showing = Log.IndexOf("InterstitialAd ca-app-pub-3940256099942544/1033173712: showing");
        Assert.True(showing >= 0);
        // The interstitial must be closed after it was shown, so IndexOf is used to check the
        // order of the log lines.
        Assert.True(Log.IndexOf("InterstitialAd ca-app-pub-3940256099942544/1033173712: closed") > showing);
        Assert.Null(Named<TextMeshProUGUI>("InterstitialAd"));
    }

    [Fact]
    public void TheFeedsAdShowsItsKeywordAndAClickOpensItsLink()
    {
        int port = StartAdFeed("{\"keyword\": \"Try Block Drop\", \"destUrl\": \"https://www.example.com/block-drop\"}");
        // The game is relaunched with a feed address pointing at the new server.
        Launch(feedUrl: "http://127.0.0.1:" + port + "/?p=u&d=");
        Do("wait 0.2");

        Assert.Equal("Try Block Drop", Named<TextMeshProUGUI>("BannerAd").text);
        Assert.False(Logged("BannerView"));
        Do("click BannerAd");
        Assert.True(Logged("Analytics.CustomEvent: CustomBannerAdClicked"));
        Assert.True(Logged("Application.OpenURL: https://www.example.com/block-drop"));

        Assert.Null(Named<TextMeshProUGUI>("InterstitialAd"));
        StartRun();
        Do("call Player Die", "click ConfirmNo");
        Assert.Equal("Try Block Drop", Named<TextMeshProUGUI>("InterstitialAd").text);
        Do("click InterstitialAd");
        Assert.True(Logged("Analytics.CustomEvent: CustomInterstitialAdClicked"));
        // One open comes from the banner click and one from the interstitial click, both with the
        // feed's link.
        Assert.Equal(2, Log.Count(l => l == "Application.OpenURL: https://www.example.com/block-drop"));
        Assert.False(Logged("InterstitialAd ca-app-pub"));
    }

    [Theory]
    [InlineData("")]
    [InlineData("not json")]
    public void AnEmptyOrMalformedFeedFallsBackToAdMob(string body)
    {
        // Both bodies lead to the AdMob banner. In this stub the non-JSON body makes FromJson
        // throw ArgumentException.
        Launch(feedUrl: "http://127.0.0.1:" + StartAdFeed(body) + "/?p=u&d=");
        Do("wait 0.2");
        Assert.True(Logged("BannerView ca-app-pub-3940256099942544/6300978111: showing"));
    }

    // Plays past five games' worth of the counter, then goes home from pause: the prompt shows.
    private void ShowRatePrompt()
    {
        StartRun();
        // The count is set after StartRun, so that going home from pause is what brings up the
        // prompt.
        Save.GamePlayCounter = 5;
        Do("click Pause", "click PauseHome");
        AssertScreens(RateGame, MainMenu, Display);
        // The log is cleared so that callers see only what follows the prompt.
        Log.Clear();
    }

    private void AssertConfirm(UIConfirm.ConfirmType kind, string title)
    {
        Assert.Equal(Confirm, UI.ActiveUI);
        // One Confirm screen serves every kind of dialog, and its kind is read from the UIConfirm
        // singleton.
        Assert.Equal(kind, UIConfirm.Instance.Confirm);
        Assert.Equal(title, Named<TextMeshProUGUI>("ConfirmTitle").text);
    }

    // The active UI and the whole stack, top first.
    private static void AssertScreens(params UIController.UIType[] stack)
    {
        Assert.Equal(stack[0], UI.ActiveUI);
        Assert.Equal(stack, UI.UIStack.ToArray());
    }

    // Serves the JSON on a free local port from a background thread; returns once it accepts connections.
    private static int StartAdFeed(string json)
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, json);
        // Listening on port 0 makes the system pick a free port. The port is read and the listener
        // stopped, so that the feed can bind it next.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        // Running as a background thread, the feed cannot keep the test process alive.
        new Thread(() => AdFeed.Program.Main(new[] { file, port.ToString() })) { IsBackground = true }.Start();
        // It tries a hundred times, 50 ms apart, so it waits about five seconds before giving up.
        for (int attempt = 0; attempt < 100; attempt++)
        {
            try
            {
                using (new TcpClient("127.0.0.1", port))
                {
                    File.Delete(file);
                    return port;
                }
            }
            catch (SocketException)
            {
                Thread.Sleep(50);
            }
        }
        throw new TimeoutException("The ad feed did not start on port " + port);
    }
}

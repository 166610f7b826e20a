/*
 * Exercises game-wide services through the GameTest harness: scripted Do commands drive clicks,
 * waits and method calls, and assertions read the shared Log of recorded engine calls, the save
 * data, scene objects and files in SaveFolder. Most tests rely on the game already being launched,
 * so the opening analytics and music entries are in Log before their first command. Some tests
 * clear Log first so that later checks see only entries from their own commands. The Field and
 * SetField helpers at the end read and overwrite private component fields by reflection, which
 * lets the pre-publish checks see missing settings.
 */
using TMPro;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Analytics, sound, screenshot and share, shake and vibrate, pre-publish checks,
// demo helpers, transform animators, Hide All UI, frame rate and multitouch.
public class ServiceJobTests : GameTest
{
    /// <summary>
    /// The share intent's text extra must carry this exact link.
    /// </summary>
    private const string StoreUrl = "https://play.google.com/store/apps/details?id=com.examplestudio.runner";

    [Fact]
    public void AnalyticsLogLaunchMenuAndPlays()
    {
        // Only the first two analytics entries are compared, so the launch event and the main-menu
        // event must be the earliest ones logged, in that order.
        Assert.Equal(new[] { "Analytics.CustomEvent: GameLaunch", "Analytics.CustomEvent: UIMainMenu" }, Log.Where(l => l.StartsWith("Analytics")).Take(2));

        // The player dies, the confirmation is answered No, and Replay starts a second play in the
        // same session.
        Do("click Play", "click TutorialOk", "wait 3.2", "call Player Die", "click ConfirmNo", "click Replay");

        // Contains matches both play events, and the exact array requires each to appear once, in
        // this order.
        Assert.Equal(new[] { "Analytics.CustomEvent: GamePlay", "Analytics.CustomEvent: GamePlayMultiple" }, Log.Where(l => l.Contains("CustomEvent: GamePlay")));
    }

    [Fact]
    public void MusicLoopsAndSoundsFollowTheSetVolumes()
    {
        Assert.Contains("AudioSource Music: play BackgroundMusic at volume 1 (loop)", Log);

        // The two volumes get different values, 0.5 and 0.25, so the checks below can tell which
        // setting reached which source.
        Do("click Options", "set EffectsVolume 0.5", "set MusicVolume 0.25", "click OptionsBack");

        // The last button click, OptionsBack, must already play at the new effects volume of 0.5.
        Assert.Equal("AudioSource SoundEffects: play ButtonClick at volume 0.5", Log.Last(l => l.Contains("play ButtonClick")));
        Assert.Equal(0.25f, Named<AudioSource>("Music").volume);
    }

    [Fact]
    public void ShareWritesAScreenshotPngAndStartsTheIntent()
    {
        StartRun();
        Do("call Player Die", "click ConfirmNo", "click Share");

        string path = Path.Combine(SaveFolder, "Screenshot.png");
        // Only the first eight bytes are compared with a fixed header sequence, so the check does
        // not depend on what the screenshot shows.
        Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, File.ReadAllBytes(path).Take(8));
        Assert.True(Logged("android.net.Uri.parse(file://" + path + ")"));
        int text = Log.FindIndex(l => l.Contains("putExtra(android.content.Intent.EXTRA_TEXT") && l.Contains(StoreUrl));
        int start = Log.FindIndex(l => l.EndsWith("currentActivity.startActivity(android.content.Intent)"));
        // A FindIndex result of -1 for either entry fails here, and the text extra must be logged
        // before startActivity.
        Assert.True(text >= 0 && start > text);
    }

    [Fact]
    public void CameraShakesOnceAtATimeAndVibrateFollowsTheOption()
    {
        Transform camera = Camera.main.transform;
        Vector3 rest = camera.position;
        Do("call GameController ShakeCamera 1 0.5 10 90");
        Assert.NotEqual(rest, camera.position);
        // A second call made during the first shake must not extend it: half a second later the
        // camera is back at rest.
        Do("call GameController ShakeCamera 3 0.5 10 90", "wait 0.5");
        Assert.Equal(rest, camera.position);
        // Once the earlier shake has ended, a new call is accepted again.
        Do("call GameController ShakeCamera 1 0.5 10 90");
        Assert.NotEqual(rest, camera.position);

        Do("call GameController Vibrate");
        Assert.True(Logged("Handheld.Vibrate"));
        Do("click Options", "click Vibrate", "click OptionsBack");
        // Clearing Log means the false check below sees only what the Vibrate call made after the
        // option was turned off logs.
        Log.Clear();
        Do("call GameController Vibrate");
        Assert.False(Save.VibrateOn);
        Assert.False(Logged("Handheld.Vibrate"));
    }

    [Fact]
    public void PrePublishChecksReportTheMissingIOSAdIds()
    {
        Log.Clear();
        Do("call GameController CheckStorePageURLsBeforePublish", "call AdController CheckAdControllerBeforePublish",
            "call UICrossPromotion CheckUICrossPromotionrBeforePublish");

        List<string> errors = Log.Where(l => l.StartsWith("Error:")).ToList();
        // With the default scene settings, exactly five errors are expected, and every one of them
        // names a missing iOS setting.
        Assert.Equal(5, errors.Count);
        Assert.All(errors, e => Assert.Contains("Build Error - Must set iOS", e));
    }

    [Fact]
    public void PublishCheckMessagesNameEachMissingSetting()
    {
        // An empty Android URL and a null iOS URL must both be reported, as must a zero ID
        // together with all three ad formats turned off.
        SetField(GameController.Instance, "_androidURL", "");
        SetField(GameController.Instance, "_iOSURL", null);
        AdController ads = Find<AdController>();
        SetField(ads, "_androidAdsapphireId", 0);
        SetField(ads, "_admobBannerAd", false);
        SetField(ads, "_admobInterstitialAd", false);
        SetField(ads, "_admobRewardBasedVideoAd", false);
        UICrossPromotion promotion = Find<UICrossPromotion>();
        var games = (List<CrossPromotionGameData>)Field(promotion, "_crossPromotionGameDataList").GetValue(promotion);
        // Only the second game gets an empty iOS URL, so the list check must report an empty field
        // rather than an empty list.
        SetField(games[1], "_iOSURL", "");
        Log.Clear();

        Do("call GameController CheckStorePageURLsBeforePublish", "call AdController CheckAdControllerBeforePublish",
            "call UICrossPromotion CheckUICrossPromotionrBeforePublish");
        // Clearing the same list object that the component holds makes the next check see an empty
        // game list.
        games.Clear();
        Do("call UICrossPromotion CheckUICrossPromotionrBeforePublish");

        string[] expected = { "Android store page URL", "iOS store page URL", "android adsapphire ID", "iOS adsapphire ID",
            "Not having a revenue stream", "empty field in Game List", "Game List is empty" };
        List<string> errors = Log.Where(l => l.StartsWith("Error: Build Error")).ToList();
        Assert.Equal(expected.Length, errors.Count);
        // Zip pairs messages and fragments by position, so the errors must appear in exactly this
        // order.
        Assert.All(expected.Zip(errors, (fragment, error) => new { fragment, error }), p => Assert.Contains(p.fragment, p.error));
    }

    [Fact]
    public void DemoMethodsLogTheHelpersAndShakeTheCamera()
    {
        Do("call Demo FirstDemoMethod", "call Demo SecondDemoMethod");
        Assert.Contains("demo", Log);
        // The two demo methods together must log exactly 100 enemy-type lines.
        Assert.Equal(100, Log.Count(l => l == "Weak Enemy" || l == "Medium Enemy" || l == "Hard Enemy"));

        // The demo's shake lasts as long as one call command, so it is called directly and watched half-way.
        Transform camera = Camera.main.transform;
        Vector3 rest = camera.position;
        Find<Demo>().ThirdDemoMethod();
        // After 0.15 s the camera must be displaced, and by 0.35 s in total it must be back at
        // rest.
        Host.Run(0.15f);
        Assert.NotEqual(rest, camera.position);
        Host.Run(0.2f);
        Assert.Equal(rest, camera.position);
    }

    [Theory]
    [InlineData("demoooo", "o", "demo")]
    [InlineData("demoooo", "x", "demoooo")]
    public void RemoveEverythingAfterFirstKeepsTextUpToTheFirstMatch(string text, string match, string expected)
    {
        // "demoooo" is cut just after its first "o", giving "demo"; a match that never occurs
        // leaves the text unchanged.
        Assert.Equal(expected, text.RemoveEverythingAfterFirst(match));
    }

    [Fact]
    public void FitnessProportionateSelectionFollowsTheWeightsAndSkipsZeros()
    {
        float[] weights = { 0f, 0.5f, 0.3f, 0f, 0.2f };
        var counts = new int[weights.Length];
        for (int draw = 0; draw < 10000; draw++)
        {
            counts[RandomExtension.FitnessProportionateSelection(weights)]++;
        }

        // Zero weights must never be picked, not merely rarely.
        Assert.Equal(0, counts[0]);
        Assert.Equal(0, counts[3]);
        for (int index = 0; index < weights.Length; index++)
        {
            // Each index's share of the 10000 draws must be within 0.02 of its weight; for index 1
            // that means between 0.48 and 0.52.
            Assert.InRange(counts[index] / 10000f, weights[index] - 0.02f, weights[index] + 0.02f);
        }
    }

    [Fact]
    public void PlayButtonScalesAndScoreMultiplierMovesThenComeBack()
    {
        Transform play = Named<Button>("Play").transform;
        Transform badge = Named<TextMeshProUGUI>("ScoreMultiplier").transform;
        Vector3 scale = play.localScale;
        Vector3 position = badge.position;

        Do("wait 0.65");
        // At 0.65 s the button is more than 0.05 larger and the badge more than 5 units higher.
        Assert.True(play.localScale.x > scale.x + 0.05f);
        Assert.True(badge.position.y > position.y + 5);
        Do("wait 0.35");
        Assert.Equal(scale, play.localScale);
        Assert.Equal(position, badge.position);
        // At 1 s both are back at their starting values, and one second later the button is
        // enlarged again, so the animation repeats.
        Do("wait 1");
        Assert.True(play.localScale.x > scale.x + 0.05f);
    }

    [Fact]
    public void HideAllUIExceptFirstUIShowsOnlyTheMainMenu()
    {
        Do("click Options");
        Assert.Equal(Vector3.zero, Named<UIAnimator>("UIOptions").transform.localPosition);

        Do("call UI HideAllUIExceptFirstUI");

        UIAnimator[] screens = Object.FindObjectsOfType<UIAnimator>();
        Assert.Equal(12, screens.Length);
        // Twelve UIAnimator screens are expected; UIMainMenu stays at zero and every other screen
        // is moved to y -2000.
        Assert.All(screens, s => Assert.Equal(s.name == "UIMainMenu" ? Vector3.zero : new Vector3(0, -2000, 0), s.transform.localPosition));
    }

    [Fact]
    public void LaunchSetsSixtyFramesPerSecondAndMultitouch()
    {
        // Other values are set first so the asserts prove that Launch itself sets 60 frames per
        // second and turns vSync off.
        Application.targetFrameRate = -1;
        QualitySettings.vSyncCount = 1;

        Launch();

        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(0, QualitySettings.vSyncCount);
        Assert.True(Input.multiTouchEnabled);
    }

    private static FieldInfo Field(object target, string name)
    {
        // Only private instance fields declared on the runtime type are found, not those of base
        // classes; a missing name returns null, so SetField then throws.
        return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
    }

    private static void SetField(object target, string name, object value)
    {
        // Boxed values such as 0 or false must match the field's type, or SetValue rejects them.
        Field(target, name).SetValue(target, value);
    }
}

/*
 * These tests cover what the game does at launch and during a run. Launch tests write the save in
 * memory with SaveGameController.SaveGame and then call Launch again. That builds a new host over
 * the same save folder, so the new scene loads what was written. The tamper tests edit the JSON
 * file, or delete the SaveGame.hash beside it, between those two steps. The run tests start with
 * StartRun, move coin formations or platforms directly, and then wait so the scene can react.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Launch, tamper detection, a run, the tutorial, jump and slide, coins.
public class RunTests : GameTest
{
    [Fact]
    public void LaunchLoadsTheSaveAndAppliesIt()
    {
        Save.Coin = 120;
        Save.HighScore = 75;
        Save.LeftHanded = true;
        Save.BackgroundMusicVolume = 0.3f;
        Save.SkinsOwnedBoolArray[1] = true;
        Save.CurrentSkin = SaveGameData.Skin.Red;
        // The values must be written before the relaunch, or the new host would load the previous
        // file.
        SaveGameController.Instance.SaveGame();

        Launch();

        Assert.Equal(UIController.UIType.MainMenu, UI.ActiveUI);
        Assert.Equal(75, Save.HighScore);
        Assert.Equal("120", Named<TextMeshProUGUI>("CoinText").text);
        Assert.Equal(0.3f, Named<AudioSource>("Music").volume);
        Assert.True(Named<Toggle>("LeftHanded").isOn);
        Assert.Equal(0.9f, Find<PlayerController>().GetComponent<SpriteRenderer>().color.r);
        Assert.Equal("Equipped", Named<TextMeshProUGUI>("SkinRedText").text);
    }

    [Fact]
    public void HandEditedSaveBlocksTheGameUntilRestored()
    {
        Save.Coin = 10;
        SaveGameController.Instance.SaveGame();
        string original = File.ReadAllText(SavePath);
        // The edit changes the JSON without updating the stored hash. It matches only if the file
        // is written indented with a space after the colon, and if it does not match, the file
        // stays as it was and the save is not seen as hacked.
        File.WriteAllText(SavePath, original.Replace("\"Coin\": 10", "\"Coin\": 99999"));

        Launch();

        Assert.True(SaveGameController.Instance.Hacked);
        Assert.Equal(UIController.UIType.Info, UI.ActiveUI);
        Assert.Contains("Change save file back to original data!", Named<TextMeshProUGUI>("InfoContent").text);
        // A non-null answer means the command was refused, so the Info screen cannot be dismissed
        // by OK or by the background.
        Assert.NotNull(Host.Execute("click InfoOk"));
        Assert.NotNull(Host.Execute("click UIBackground"));
        // Back is accepted but leaves the Info screen up.
        Do("key escape");
        Assert.Equal(UIController.UIType.Info, UI.ActiveUI);
        SaveGameController.Instance.SaveGame();
        // Saving while hacked keeps the edited value in the file.
        Assert.Contains("99999", File.ReadAllText(SavePath));

        File.WriteAllText(SavePath, original);
        // The original text matches its hash again, so the relaunch plays normally with the old
        // coin count.
        Launch();

        Assert.False(SaveGameController.Instance.Hacked);
        Assert.Equal(UIController.UIType.MainMenu, UI.ActiveUI);
        Assert.Equal(10, Save.Coin);
    }

    [Fact]
    public void SaveWithoutItsHashIsHacked()
    {
        SaveGameController.Instance.SaveGame();
        // A save with no hash file beside it counts as tampered.
        File.Delete(Path.Combine(SaveFolder, "SaveGame.hash"));

        Launch();

        Assert.True(SaveGameController.Instance.Hacked);
    }

    [Fact]
    public void RunCountsDownThenRunsAndSpawns()
    {
        PlayerController player = Find<PlayerController>();
        Do("click Play", "click TutorialOk");
        // The countdown runs with time stopped.
        Assert.Equal(0f, Time.timeScale);
        Do("wait 3.2");

        Assert.Equal(new[] { "Countdown: 3", "Countdown: 2", "Countdown: 1", "Countdown: GO!" }, Log.Where(l => l.StartsWith("Countdown")));
        Do("wait 1");
        Assert.True(player.Moving);
        Assert.True(Save.Score > 0);
        Assert.True(player.MoveSpeed > 6f);
        Assert.True(PlatformManager.Instance.transform.childCount > 1);
        Assert.True(Camera.main.transform.position.x > 0);

        Platform platform = Find<Platform>();
        // Twelve units to the left of the camera puts the platform behind the view, where it is
        // destroyed.
        platform.transform.position = Camera.main.transform.position + new Vector3(-12, 0, 10);
        Do("wait 0.1");
        // The test uses == rather than Assert.Null, because a destroyed Unity object compares
        // equal to null while its C# reference remains.
        Assert.True(platform == null);
    }

    [Fact]
    public void TutorialShowsOnFirstPlayWithTheHandsHints()
    {
        Do("click Play");
        Assert.Equal(UIController.UIType.Tutorial, UI.ActiveUI);
        Assert.True(Named<TextMeshProUGUI>("HintJumpLeft").gameObject.activeSelf);
        // With the default right-handed setting, only the left-hand jump hint is present.
        Assert.False(Named<TextMeshProUGUI>("HintJumpRight") != null);
        Assert.False(Find<PlayerController>().Moving);

        // Once the tutorial has been seen, Replay starts the run without it.
        Do("click TutorialOk", "wait 3.2", "call Player Die", "click ConfirmNo", "click Replay");
        Assert.Equal(UIController.UIType.Game, UI.ActiveUI);
        Assert.True(Find<PlayerController>().Moving);
    }

    [Fact]
    public void TutorialToggledOffStartsTheRunAtOnce()
    {
        Do("click Options", "click Tutorial", "click OptionsBack", "click Play");

        Assert.False(Save.TutorialOn);
        Assert.Equal(UIController.UIType.Game, UI.ActiveUI);
        Assert.True(Find<PlayerController>().Moving);
        Assert.Contains("Countdown: 3", Log);
    }

    [Fact]
    public void TouchJumpsOnTheLeftAndSlidesOnTheRight()
    {
        StartRun();
        PlayerController player = Find<PlayerController>();
        float floor = player.transform.position.y;

        // A touch at x 0.2 lands on the left half of the screen, which jumps for a right-handed
        // player.
        Do("touch 0.2 0.5 0.1");
        Assert.True(Logged("play Jump"));
        Assert.True(player.transform.position.y > floor + 1);
        // The 1.2 seconds let the jump land before the touch on the right half, which slides.
        Do("wait 1.2", "touch 0.8 0.5 0.2");

        Assert.True(Logged("play Slide"));
        Assert.Equal("Slide", player.GetComponent<Animator>().CurrentTrigger);
        // The first collider is switched off during the slide.
        Assert.False(player.gameObject.GetComponents<BoxCollider2D>()[0].enabled);

        Do("wait 0.5");
        // Half a second later the slide has ended, the first collider is back on and the second is
        // off.
        Assert.Equal(new[] { true, false }, player.gameObject.GetComponents<BoxCollider2D>().Select(c => c.enabled));
    }

    [Fact]
    public void LeftHandedSwapsTheTouchSidesAndButtons()
    {
        Do("click Options", "click LeftHanded", "click OptionsBack");
        StartRun();
        Assert.True(Named<Button>("JumpRight").gameObject.activeSelf);
        Assert.False(Named<Button>("JumpLeft") != null);

        // With the sides swapped, the same left-side touch slides exactly once and never jumps.
        Do("touch 0.2 0.5 0.2");
        Assert.Equal(1, Log.Count(l => l.Contains("play Slide")));
        Assert.False(Logged("play Jump"));
    }

    [Fact]
    public void OnScreenButtonsJumpAndSlide()
    {
        StartRun();
        Do("click SlideRight");
        Assert.True(Logged("play Slide"));
        // The wait lets the slide end before the jump button is used.
        Do("wait 0.5", "click JumpLeft");
        Assert.True(Logged("play Jump"));
    }

    [Fact]
    public void CoinsAreCollectedSavedAndBuildTheStreak()
    {
        StartRun();
        PlayerController player = Find<PlayerController>();
        Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<CoinFormation>());

        for (int formation = 1; formation <= 3; formation++)
        {
            CoinFormation coins = UnityEngine.Object.FindObjectsOfType<CoinFormation>().First(f => f.transform.position.x > player.xPosition + 3);
            // Each formation here holds three coins, so the totals after each formation go 3, 6,
            // 9.
            coins.transform.position = player.transform.position + new Vector3(1, 0, 0);
            Do("wait 0.6");
            Assert.Equal(3 * formation, Save.Coin);
        }

        // Three full formations in a row set the player on fire.
        Assert.True(player.OnFire);
        Assert.Equal(9, SavedFile.Coin);
        Assert.True(Log.Count(l => l.StartsWith("InformationDisplayText")) >= 1);
        Assert.Equal(9, Log.Count(l => l.Contains("play Coin")));
    }

    [Fact]
    public void MissedCoinsOfAFormationEndTheStreak()
    {
        StartRun();
        PlayerController player = Find<PlayerController>();
        player.SuccessfulCoinCollection();
        player.SuccessfulCoinCollection();
        player.SuccessfulCoinCollection();
        Assert.True(player.OnFire);
        TextMeshProUGUI information = Named<TextMeshProUGUI>("InformationDisplayText");
        Color baseColor = information.color;
        Do("wait 0.1");
        // A fourth collection within 0.1 seconds leaves the information text's colour as it was,
        // while one after a further 0.7 seconds changes it.
        player.SuccessfulCoinCollection();
        Assert.Equal(baseColor, information.color);
        Do("wait 0.7");
        player.SuccessfulCoinCollection();
        Assert.NotEqual(baseColor, information.color);

        CoinFormation coins = UnityEngine.Object.FindObjectsOfType<CoinFormation>().First(f => f.transform.position.x > player.xPosition + 3);
        // Only the first coin is put in reach, so the other coins of that formation are missed.
        // The count stays at 1 and the streak ends.
        coins.transform.GetChild(0).position = player.transform.position + new Vector3(0.5f, 0, 0);
        Do("wait 1.5");

        Assert.Equal(1, Save.Coin);
        Assert.False(player.OnFire);
    }

    [Fact]
    public void UntouchedFormationEndsTheStreakWhenItsPlatformIsShredded()
    {
        StartRun();
        PlayerController player = Find<PlayerController>();
        player.SuccessfulCoinCollection();
        player.SuccessfulCoinCollection();
        player.SuccessfulCoinCollection();

        CoinFormation coins = UnityEngine.Object.FindObjectsOfType<CoinFormation>().First(f => f.transform.position.x > player.xPosition + 3);
        // The formation's parent platform is moved behind the camera, so it is destroyed with its
        // coins uncollected.
        coins.transform.parent.position = Camera.main.transform.position + new Vector3(-12, 0, 10);
        Do("wait 0.1");

        // The == check holds because the destroyed formation compares equal to null. Since no coin
        // was collected, the streak ends with no coins gained.
        Assert.True(coins == null);
        Assert.Equal(0, Save.Coin);
        Assert.False(player.OnFire);
    }
}

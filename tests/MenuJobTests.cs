/*
 * Each test starts from the base class's fresh scene and empty save folder, drives the game with
 * typed commands through Do, and then checks the top screen, Time.timeScale, the player's state,
 * the log lines the host produced and the save. Several tests first write fields of the live save
 * in memory, so that the next save writes them to disk. Save reads the save in memory and
 * SavedFile reads the file on disk, so a value that appears in Save but not yet in SavedFile has
 * been changed but not yet written.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

// Death and respawn, game over, pause, options, shop, reward video.
public class MenuJobTests : GameTest
{
    // Moves the next obstacle ahead into the runner's way.
    private void RunIntoAnObstacle()
    {
        PlayerController player = Find<PlayerController>();
        // Obstacles within two units ahead are skipped, since the player may already be reaching
        // them. The first of the remaining ones in FindObjectsOfType order is taken, and it need
        // not be the nearest.
        Obstacle obstacle = UnityEngine.Object.FindObjectsOfType<Obstacle>().First(o => o.transform.position.x > player.xPosition + 2);
        // Placed one unit ahead of the running player, so that the half-second wait below is
        // enough to collide with it.
        obstacle.transform.position = player.transform.position + new Vector3(1, 0, 0);
        Do("wait 0.5");
    }

    [Fact]
    public void FallOffersARespawnAndYesRespawnsAfterTheVideo()
    {
        StartRun();
        // No jump is made, so within three seconds the runner falls off the seeded level, which
        // the y below -8 confirms.
        Do("wait 3");

        Assert.True(Find<PlayerController>().transform.position.y < -8);
        Assert.True(Logged("Handheld.Vibrate"));
        Assert.Equal(UIController.UIType.Confirm, UI.ActiveUI);
        Assert.Contains("ConfirmContent: Watch whole video to respawn?", Log);
        // The game stays frozen while the respawn offer is open.
        Assert.Equal(0f, Time.timeScale);

        // The extra 3.2 seconds cover the countdown that follows the respawn, the same wait
        // StartRun uses.
        Do("click ConfirmYes", "wait 3.2");
        Assert.True(Logged("RewardBasedVideoAd ca-app-pub-3940256099942544/5224354917: playing"));
        Assert.Contains("Analytics.CustomEvent: AdmobRewardAdRespawnRewarded", Log);
        // One "GO!" comes from StartRun's countdown and the second from the countdown after the
        // respawn.
        Assert.Equal(2, Log.Count(l => l == "Countdown: GO!"));
        Assert.Equal(UIController.UIType.Game, UI.ActiveUI);
        Assert.True(Find<PlayerController>().Moving);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void SecondDeathOfARunEndsItWithoutAnOffer()
    {
        StartRun();
        RunIntoAnObstacle();
        // The first death is respawned through the video, and the 3.5 second wait covers the video
        // and the countdown.
        Do("click ConfirmYes", "wait 3.5");
        // The log is cleared so that the checks below see only what the second death produced.
        Log.Clear();

        RunIntoAnObstacle();

        Assert.True(Logged("Handheld.Vibrate"));
        Assert.Equal(UIController.UIType.GameOver, UI.ActiveUI);
        // The offer is not only covered by GameOver: it was never pushed onto the stack at all.
        Assert.DoesNotContain(UIController.UIType.Confirm, UI.UIStack);
        Assert.False(Logged("RewardBasedVideoAd ca-app-pub-3940256099942544/5224354917: playing"));
    }

    [Fact]
    public void TapBesideTheRespawnOfferEndsTheRun()
    {
        StartRun();
        RunIntoAnObstacle();
        // Tapping outside the dialog counts as declining the respawn.
        Do("click UIBackground");

        Assert.Equal(UIController.UIType.GameOver, UI.ActiveUI);
        Assert.False(Logged("RewardBasedVideoAd ca-app-pub-3940256099942544/5224354917: playing"));
        Assert.False(Find<PlayerController>().Moving);
    }

    [Fact]
    public void GameOverShowsTheScoreSavesTheHighScoreThenReplayOrHome()
    {
        StartRun();
        // The runner falls as in the first test, and No declines the respawn.
        Do("wait 3", "click ConfirmNo");

        int score = Save.Score;
        Assert.True(score > 0);
        Assert.Equal(UIController.UIType.GameOver, UI.ActiveUI);
        Assert.Contains("GameOverScore: Score: " + score, Log);
        // On the first run the high score equals the run's score, and SavedFile shows that it has
        // already been written to disk.
        Assert.Contains("GameOverHighScore: High Score: " + score, Log);
        Assert.Equal(score, SavedFile.HighScore);
        Assert.True(Logged("InterstitialAd ca-app-pub-3940256099942544/1033173712: showing"));

        Do("click Replay", "wait 3.2");
        Assert.Equal(UIController.UIType.Game, UI.ActiveUI);
        Assert.True(Find<PlayerController>().Moving);

        // Calling Die directly ends the second run at once, without waiting for a fall.
        Do("call Player Die", "click ConfirmNo", "click Home");
        Assert.Equal(UIController.UIType.MainMenu, UI.ActiveUI);
        Assert.False(Find<PlayerController>().Moving);
    }

    [Fact]
    public void RatePromptComesHomeOnlyAfterFivePlays()
    {
        // The count starts at 3 in memory. The first run raises it to 4 and writes it, and the
        // second run reaches 5, which sends the player to the rate prompt on Home and resets the
        // count to 0.
        Save.GamePlayCounter = 3;
        StartRun();
        Do("call Player Die", "click ConfirmNo", "click Home");
        Assert.Equal(UIController.UIType.MainMenu, UI.ActiveUI);
        Assert.Equal(4, SavedFile.GamePlayCounter);

        Do("click Play", "wait 3.2", "call Player Die", "click ConfirmNo", "click Home");

        Assert.Equal(UIController.UIType.RateGame, UI.ActiveUI);
        Assert.Equal(0, SavedFile.GamePlayCounter);
    }

    [Fact]
    public void PauseStopsTimeAndResumeCountsDownFirst()
    {
        StartRun();
        PlayerController player = Find<PlayerController>();
        // Pausing sets timeScale to 0, so the one-second wait must leave xPosition unchanged.
        Do("click Pause");
        Assert.Equal(UIController.UIType.Pause, UI.ActiveUI);
        Assert.Equal(0f, Time.timeScale);
        float x = player.xPosition;
        Do("wait 1");
        Assert.Equal(x, player.xPosition);

        Do("click Resume");
        Assert.Equal(UIController.UIType.Game, UI.ActiveUI);
        // Resume shows the Game screen at once, but time stays stopped until the countdown has
        // run.
        Assert.Equal(0f, Time.timeScale);
        Do("wait 3");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(player.xPosition > x);
    }

    [Fact]
    public void BackKeyPausesAndHomeEndsTheRunEarly()
    {
        StartRun();
        // The one-second wait lets the score grow above zero before pausing.
        Do("wait 1", "key escape");
        Assert.Equal(UIController.UIType.Pause, UI.ActiveUI);
        int score = Save.Score;

        Do("click PauseHome");

        Assert.Equal(UIController.UIType.MainMenu, UI.ActiveUI);
        Assert.False(Find<PlayerController>().Moving);
        // Leaving through PauseHome saves the score as the high score and sets time back to
        // normal.
        Assert.Equal(score, SavedFile.HighScore);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void BackKeyPauseStopsTouchAndResumeKeepsOneTrail()
    {
        StartRun();
        // A touch on the left side while paused must not make the player jump.
        Do("key escape", "touch 0.2 0.5 0.1");
        Assert.False(Logged("play Jump"));

        Do("click Resume", "wait 3.2");
        // Resuming keeps exactly one trail child on the player.
        Assert.Single(Find<PlayerController>().transform.Cast<Transform>(), child => child.name.StartsWith("Trail"));
    }

    [Fact]
    public void OptionsApplyAndAreSavedOnLeaving()
    {
        Do("click Options", "set MusicVolume 0.4", "set EffectsVolume 0.6", "click Vibrate", "click Tutorial");
        // The music volume applies at once, but the file still holds the old value until Options
        // is left.
        Assert.Equal(0.4f, Named<AudioSource>("Music").volume);
        Assert.Equal(1f, SavedFile.BackgroundMusicVolume);

        Do("click LeftHanded", "click OptionsBack");

        // The OptionsBack click sound already plays at the new effects volume.
        Assert.Contains("AudioSource SoundEffects: play ButtonClick at volume 0.6", Log);
        SaveGameData saved = SavedFile;
        Assert.Equal(0.4f, saved.BackgroundMusicVolume);
        Assert.Equal(0.6f, saved.SoundEffectsVolume);
        Assert.False(saved.VibrateOn);
        Assert.False(saved.TutorialOn);
        Assert.True(saved.LeftHanded);
    }

    [Fact]
    public void DeathWithVibrateOffDoesNotVibrate()
    {
        Do("click Options", "click Vibrate", "click OptionsBack");
        StartRun();
        Do("wait 3");

        Assert.Equal(UIController.UIType.Confirm, UI.ActiveUI);
        Assert.False(Logged("Handheld.Vibrate"));
    }

    [Fact]
    public void ResetGameAfterConfirmClearsCoinsAndHighScore()
    {
        Save.Coin = 300;
        Save.HighScore = 80;
        Save.SkinsOwnedBoolArray[1] = true;
        Save.CurrentSkin = SaveGameData.Skin.Red;
        // These values were set only in memory, and the reset must clear them along with what is
        // on disk.
        Do("click Options", "click ResetGame", "wait 1.5");
        Assert.Contains("ConfirmTitle: Reset Game", Log);

        Do("click ConfirmYes");

        Assert.Equal(UIController.UIType.MainMenu, UI.ActiveUI);
        Assert.Equal(0, SavedFile.Coin);
        Assert.Equal(0, SavedFile.HighScore);
        // The coin label on screen is reset as well as the saved value.
        Assert.Equal("0", Named<TextMeshProUGUI>("CoinText").text);
        Do("wait 1");
        // After a second the player's colour matches the default skin again, and the next run uses
        // the Green trail.
        Assert.Equal(0.2f, Find<PlayerController>().GetComponent<SpriteRenderer>().color.r);
        Assert.False(SavedFile.SkinsOwnedBoolArray[1]);
        StartRun();
        Assert.Equal("Trail Green(Clone)", Find<PlayerController>().transform.GetChild(0).name);
    }

    [Fact]
    public void ShopBuysThenEquipsASkinThatRunsWithItsTrail()
    {
        Save.Coin = 150;
        // Red costs 100 coins here, so 150 coins leave 50 after the purchase.
        Do("click Shop", "click SkinRed");
        Assert.Equal(50, SavedFile.Coin);
        Assert.True(SavedFile.SkinsOwnedBoolArray[1]);
        Assert.Equal("Equip", Named<TextMeshProUGUI>("SkinRedText").text);

        // A second click on a skin that is already owned equips it without charging: the coins
        // stay at 50.
        Do("click SkinRed", "click ShopBack");
        Assert.Equal(SaveGameData.Skin.Red, SavedFile.CurrentSkin);
        Assert.Equal(0.9f, Find<PlayerController>().GetComponent<SpriteRenderer>().color.r);
        Assert.Equal(50, Save.Coin);

        StartRun();
        Assert.Equal("Trail Red(Clone)", Find<PlayerController>().transform.GetChild(0).name);
    }

    [Fact]
    public void ShopRefusesTooFewCoinsAndEquipsOwnedSkinsForFree()
    {
        Save.Coin = 150;
        Save.SkinsOwnedBoolArray[1] = true;
        Save.CurrentSkin = SaveGameData.Skin.Red;
        // Yellow, at index 2, costs more than 150 coins, so the purchase is refused with an Info
        // screen and nothing is bought.
        Do("click Shop", "click SkinYellow");
        Assert.Equal(UIController.UIType.Info, UI.ActiveUI);
        Assert.Contains("InfoContent: The purchase failed, not enough coins!", Log);
        Assert.False(Save.SkinsOwnedBoolArray[2]);

        // Green is owned from the start, so clicking it equips it for free and the coins stay at
        // 150.
        Do("click InfoOk", "click SkinGreen");

        Assert.Equal(UIController.UIType.Shop, UI.ActiveUI);
        Assert.Equal(SaveGameData.Skin.Green, SavedFile.CurrentSkin);
        Assert.Equal(150, SavedFile.Coin);
        Assert.Equal("Equipped", Named<TextMeshProUGUI>("SkinGreenText").text);
    }

    [Fact]
    public void RewardVideoFromMenuOrShopGives250Coins()
    {
        Do("click MenuRewardAd");
        Assert.Contains("ConfirmContent: Watch whole video to get <#EBFF57FF>250 coins</color>?", Log);
        Do("click ConfirmYes");
        Assert.Equal(250, SavedFile.Coin);
        Assert.Equal(UIController.UIType.MainMenu, UI.ActiveUI);

        Do("click Shop", "click ShopRewardAd", "click ConfirmYes");

        // The second reward adds another 250 coins, taking the total from 250 to 500, and returns
        // to the Shop, the screen the offer was opened from.
        Assert.Equal(500, SavedFile.Coin);
        Assert.Equal("500", Named<TextMeshProUGUI>("CoinText").text);
        Assert.Equal(UIController.UIType.Shop, UI.ActiveUI);
    }

    [Fact]
    public void OfflineTheRewardVideoFailsToLoadWithAnInfo()
    {
        // The game is relaunched offline, so its ad requests fail, and after 0.3 seconds the load
        // failure is shown as an Info screen.
        Launch(offline: true);
        Do("wait 0.3");

        Assert.Equal(UIController.UIType.Info, UI.ActiveUI);
        Assert.Contains("InfoTitle: Failed To Load Ad", Log);
        Do("click InfoOk", "click MenuRewardAd", "click ConfirmYes");
        // Accepting the offer without a loaded video gives no coins.
        Assert.Equal(0, Save.Coin);
        Assert.False(Logged("RewardBasedVideoAd ca-app-pub-3940256099942544/5224354917: playing"));
    }
}

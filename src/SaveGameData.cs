/*
 * Serializable record of everything the game persists: scores, coins, play count, settings,
 * volumes and owned skins. The constructor and ResetGame both set it to a fresh game's values.
 */
using System;

[Serializable]
public class SaveGameData
{
    public int Score;
    public int HighScore;
    public int Coin;
    public int GamePlayCounter;
    public bool VibrateOn;
    public bool TutorialOn;
    public bool LeftHanded;
    public bool UIRateGameOn;
    public float BackgroundMusicVolume;
    public float SoundEffectsVolume;
    public bool SkinsMenuUpdatedBefore;
    public bool[] SkinsOwnedBoolArray;
    public Skin CurrentSkin;

    public SaveGameData()
    {
        ResetGame();
    }

    // Back to a new game's values.
    public void ResetGame()
    {
        Score = 0;
        HighScore = 0;
        Coin = 0;
        GamePlayCounter = 0;
        VibrateOn = true;
        TutorialOn = true;
        LeftHanded = false;
        UIRateGameOn = true;
        BackgroundMusicVolume = 1f;
        SoundEffectsVolume = 1f;
        SkinsMenuUpdatedBefore = false;
        // This is an empty array, not one entry per Skin, so indexing it by a skin fails until it
        // is resized.
        SkinsOwnedBoolArray = new bool[0];
        CurrentSkin = Skin.Green;
    }

    /// <summary>
    /// JsonUtility stores a Skin as its number (Green 0 through Pink 6), so reordering the members
    /// changes what old saves load as.
    /// </summary>
    public enum Skin
    {
        Green,
        Red,
        Yellow,
        Purple,
        Teal,
        Orange,
        Pink
    }
}

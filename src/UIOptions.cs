/*
 * Options screen that keeps the audio sliders and the vibrate, tutorial and left-handed toggles in
 * step with the saved settings. On Start, UpdateGameUI copies every saved value into
 * AudioController and the controls and refreshes the coin and score views. The player, tutorial
 * and game HUD then read the saved control scheme. Volume and toggle handlers only change the
 * in-memory save data, which Hide writes to disk. The left-handed switch saves at once and pushes
 * the new scheme to those three components straight away.
 */
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class UIOptions : MonoBehaviour
{
    private UIController _uiController;
    private UIConfirm _uiConfirm;
    private UIViewCoin _uiViewCoin;
    private UIViewScore _uiViewScore;
    private UIAnimator _uiAnimator;
    private PlayerController _playerController;
    private UITutorial _uiTutorial;
    private UIGame _uiGame;

    [SerializeField] private Slider _backgroundMusicSlider;
    [SerializeField] private Slider _soundEffectsSlider;
    [SerializeField] private Toggle _vibrateToggle;
    [SerializeField] private Toggle _tutorialToggle;
    [SerializeField] private Toggle _leftHandedToggle;

    private void Awake()
    {
        _uiController = FindObjectOfType<UIController>();
        _uiConfirm = FindObjectOfType<UIConfirm>();
        _uiViewCoin = FindObjectOfType<UIViewCoin>();
        _uiViewScore = FindObjectOfType<UIViewScore>();
        _uiAnimator = GetComponent<UIAnimator>();
        _playerController = FindObjectOfType<PlayerController>();
        _uiTutorial = FindObjectOfType<UITutorial>();
        _uiGame = FindObjectOfType<UIGame>();
    }

    private void Start()
    {
        UpdateGameUI();
        // Each of these three reads LeftHanded from save data itself; SwitchLeftHanded calls them
        // again whenever the setting changes.
        _playerController.SetControlScheme();
        _uiTutorial.SetControlScheme();
        _uiGame.SetControlScheme();
    }


    public void Display(bool displayUIBackground)
    {
        if (displayUIBackground)
        {
            _uiAnimator.DisplayBackgroundAnimation();
        }
        _uiAnimator.DisplayAnimation();
        _uiController.PushUI(UIController.UIType.Options);

        UnityAnalyticsController.Instance.TriggerEvent("UIOptions");
    }


    public void Hide(bool hideUIBackground)
    {
        if (hideUIBackground)
        {
            _uiAnimator.HideBackgroundAnimation();
        }
        else
        {
            _uiController.SetUIBackgroundToPreviousUI();
        }
        _uiAnimator.HideAnimation();
        _uiController.PopUI();
        // Persists any slider and toggle changes made while the screen was open, since those
        // handlers do not save on their own.
        SaveGameController.Instance.SaveGame();
    }

    public void SetBackgroundMusicVolume(float volume)
    {
        // Applied to AudioController at once and stored in save data, which Hide later writes to
        // disk.
        AudioController.Instance.SetBackgroundMusicVolume(volume);
        SaveGameController.Instance.SaveGameData.BackgroundMusicVolume = volume;
    }

    public void SetSoundEffectsVolume(float volume)
    {
        AudioController.Instance.SetSoundEffectsVolume(volume);
        SaveGameController.Instance.SaveGameData.SoundEffectsVolume = volume;
    }

    public void SwitchVibrate()
    {
        AudioController.Instance.PlayButtonClickSoundEffect();
        // Copies the toggle into save data; SetupVibrate then writes the same value back to the
        // toggle.
        SaveGameController.Instance.SaveGameData.VibrateOn = _vibrateToggle.isOn;
        SetupVibrate();
    }

    public void SwitchTutorial()
    {
        AudioController.Instance.PlayButtonClickSoundEffect();
        SaveGameController.Instance.SaveGameData.TutorialOn = _tutorialToggle.isOn;
        SetupTutorial();
    }

    public void SwitchLeftHanded()
    {
        // Saved to disk at once, rather than waiting for Hide like the other settings.
        SaveGameController.Instance.SaveGameData.LeftHanded = _leftHandedToggle.isOn;
        SaveGameController.Instance.SaveGame();

        // All three read LeftHanded from save data, so it has to be assigned above before these
        // calls.
        _playerController.SetControlScheme();

        _uiTutorial.SetControlScheme();

        _uiGame.SetControlScheme();

        SetupLeftHanded();
    }

    public void ConfirmResetGame()
    {
        _uiConfirm.ResetGame();
    }

    /// <summary>
    /// Reapplies every saved setting to audio and controls and refreshes the coin and score
    /// displays; Start uses it to load the initial state.
    /// </summary>
    public void UpdateGameUI()
    {
        SetupBackgroundMusic();
        SetupSoundEffects();
        SetupVibrate();
        SetupTutorial();
        SetupLeftHanded();
        _uiViewCoin.UpdateCoinText();
        _uiViewScore.UpdateScoreText();
    }

    /// <summary>
    /// Works in the load direction, from save data to AudioController and the slider, which is the
    /// reverse of SetBackgroundMusicVolume.
    /// </summary>
    private void SetupBackgroundMusic()
    {
        AudioController.Instance.SetBackgroundMusicVolume(
            SaveGameController.Instance.SaveGameData.BackgroundMusicVolume);
        _backgroundMusicSlider.value = SaveGameController.Instance.SaveGameData.BackgroundMusicVolume;
    }

    private void SetupSoundEffects()
    {
        AudioController.Instance.SetSoundEffectsVolume(SaveGameController.Instance.SaveGameData.SoundEffectsVolume);
        _soundEffectsSlider.value = SaveGameController.Instance.SaveGameData.SoundEffectsVolume;
    }

    private void SetupVibrate()
    {
        _vibrateToggle.isOn = SaveGameController.Instance.SaveGameData.VibrateOn;
    }

    private void SetupTutorial()
    {
        _tutorialToggle.isOn = SaveGameController.Instance.SaveGameData.TutorialOn;
    }

    private void SetupLeftHanded()
    {
        _leftHandedToggle.isOn = SaveGameController.Instance.SaveGameData.LeftHanded;
    }

    public void GodMode()
    {
    }
}

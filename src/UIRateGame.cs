/*
 * Rate-the-game prompt gated by two saved values: UIRateGameOn, which the player can turn off, and
 * GamePlayCounter, which UIGame.Display increments while the prompt is on. Display does nothing
 * until the counter reaches 5, then resets it, saves and shows the prompt. Yes opens the store
 * page for the platform and turns the prompt off for good, and the don't-show toggle turns it off
 * or back on.
 */
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class UIRateGame : MonoBehaviour
{
    private UIController _uiController;
    private UIAnimator _uiAnimator;
    [SerializeField] private Toggle _dontShowThisAgainToggle;

    private void Awake()
    {
        _uiController = FindObjectOfType<UIController>();
        _uiAnimator = GetComponent<UIAnimator>();
    }

    private void Start()
    {
    }

    public void Display(bool displayUIBackground)
    {
        if (!SaveGameController.Instance.SaveGameData.UIRateGameOn)
        {
            return;
        }
        // At a count of 4 this returns; at 5 the prompt shows and the counter goes back to 0, so
        // the next prompt needs five more plays. When either check returns, nothing is pushed onto
        // UIController.
        if (SaveGameController.Instance.SaveGameData.GamePlayCounter < 5)
        {
            return;
        }
        SaveGameController.Instance.SaveGameData.GamePlayCounter = 0;
        SaveGameController.Instance.SaveGame();

        if (displayUIBackground)
        {
            _uiAnimator.DisplayBackgroundAnimation();
        }
        _uiAnimator.DisplayAnimation();

        _uiController.PushUI(UIController.UIType.RateGame);

        UnityAnalyticsController.Instance.TriggerEvent("UIRateGame");

        // Cleared on each showing, so the toggle only reflects the choice made in this prompt.
        _dontShowThisAgainToggle.isOn = false;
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
    }

    public void Yes()
    {
        AudioController.Instance.PlayButtonClickSoundEffect();
        UnityAnalyticsController.Instance.TriggerEvent("UIRateGameButtonYes");

        // The Windows editor takes the Android branch. Any platform other than Android or iOS only
        // logs an error, and the prompt is still turned off below.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL(GameController.Instance.AndroidURL);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL(GameController.Instance.IOSURL);
        }
        else
        {
            Debug.LogError("Rate Game - Platform not supported!");
        }

        SaveGameController.Instance.SaveGameData.UIRateGameOn = false;
        SaveGameController.Instance.SaveGame();
        _uiController.UIHide();
    }

    public void SwitchRateGame()
    {
        AudioController.Instance.PlayButtonClickSoundEffect();

        if (_dontShowThisAgainToggle.isOn)
        {
            SaveGameController.Instance.SaveGameData.UIRateGameOn = false;
        }
        else
        {
            SaveGameController.Instance.SaveGameData.UIRateGameOn = true;
        }
        SaveGameController.Instance.SaveGame();
    }
}

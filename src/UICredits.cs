using UnityEngine;
using TMPro;

/* UI Credits
 * ====================================
 * This UI is displayed when the player presses the credits button.
 * The UI controls the logic and animation of the UI.
 * Each of the buttons call a public function within this script.
 * ====================================
 */
[DisallowMultipleComponent]
public class UICredits : MonoBehaviour
{
    private UIController _uiController;
    private UIAnimator _uiAnimator; // Used to display or hide the UI game object.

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
        if (displayUIBackground)
        {
            _uiAnimator.DisplayBackgroundAnimation(); // Show the current UI background.
        }
        _uiAnimator.DisplayAnimation(); // Show the UI game object.

        _uiController.PushUI(UIController.UIType.Credits); // Push UICredits UI to stack.

        UnityAnalyticsController.Instance.TriggerEvent("UICredits");
    }

    public void Hide(bool hideUIBackground)
    {
        if (hideUIBackground)
        {
            _uiAnimator.HideBackgroundAnimation(); // Hide the current UI background.
        }
        else
        {
            _uiController.SetUIBackgroundToPreviousUI(); // Move the UIBackground to previous UI GO.
        }

        _uiAnimator.HideAnimation(); // Hide the UI game object.

        _uiController.PopUI(); // Pop UICredits UI from the stack.
    }

    public void IxdetroGames()
    {
        AudioController.Instance.PlayButtonClickSoundEffect();

        UnityAnalyticsController.Instance.TriggerEvent("UIButtonIxdetroGamesStore");

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
        {
            DisplayWebpage("https://play.google.com/store/apps/developer?id=Example+Studio");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            DisplayWebpage("https://itunes.apple.com/us/developer/example-studio/id0000000000?mt=8");
        }
    }

    public void IxdetroGamesFacebook()
    {
        AudioController.Instance.PlayButtonClickSoundEffect();

        UnityAnalyticsController.Instance.TriggerEvent("UIButtonIxdetroGamesFacebook");

        DisplayWebpage("https://www.facebook.com/example-studio/about/");
    }

    public void RateGame()
    {
        AudioController.Instance.PlayButtonClickSoundEffect();

        UnityAnalyticsController.Instance.TriggerEvent("UIButtonRateGame");

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
        {
            DisplayWebpage(GameController.Instance.AndroidURL);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            DisplayWebpage(GameController.Instance.IOSURL);
        }
    }

    private void DisplayWebpage(string url)
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor
            || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL(url);
        }
        else
        {
            Debug.Log("Display webpage not implemented for this platform...");
        }
    }
}

using TMPro;
using UnityEngine;

/* UI - Confirm
 * ====================================
 * This UI is displayed confirm to do something as pop up window.
 * The UI controls the logic and animation of the UI.
 * Each of the buttons call a public function.
 * 
 * "_titleText" is a reference of the text GameObject that displays a title text.
 * "_contentText" is a reference of a text GameObject that displays content text.
 * ====================================
 */
[DisallowMultipleComponent]
public class UIConfirm : MonoBehaviour
{
    public static UIConfirm Instance;

    private UIController _uiController;
    private UIOptions _uiOptions;
    private UIShop _uiShop;
    private PlayerController _playerController;
    private UIAnimator _uiAnimator; // Used to display or hide the UI game object.

    [SerializeField]
    private TextMeshProUGUI _titleText;
    [SerializeField]
    private TextMeshProUGUI _contentText;
    private ConfirmType _confirm;

    public ConfirmType Confirm
    {
        get { return _confirm; }
        private set { _confirm = value; }
    }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
        else if (this != Instance)
        {
            Destroy(gameObject);
            return;
        }

        _uiController = FindObjectOfType<UIController>();
        _uiOptions = FindObjectOfType<UIOptions>();
        _uiShop = FindObjectOfType<UIShop>();
        _playerController = FindObjectOfType<PlayerController>();
        _uiAnimator = GetComponent<UIAnimator>();
    }

    private void Start()
    {
    }

    public void Display(bool displayUIBackground)
    {
        if (displayUIBackground)
        {
            _uiAnimator.DisplayBackgroundAnimation();
        }
        _uiAnimator.DisplayAnimation();

        _uiController.PushUI(UIController.UIType.Confirm);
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

        _uiController.PopUI();
    }

    public void Yes()
    {
        AudioController.Instance.PlayButtonClickSoundEffect();

        if (_confirm == ConfirmType.QuitApplication)
        {
            // Quit the application
            if (Application.platform != RuntimePlatform.WindowsEditor)
            {
                Application.Quit();
            }
        }
        else if (_confirm == ConfirmType.ResetGame)
        {
            _uiController.UIHide(); // Exit out of reset confirmation.
            _uiController.UIHide(); // Exit out of options UI.
            SaveGameController.Instance.SaveGameData.ResetGame(); // Reset the game's data.
            SaveGameController.Instance.SaveGame(); // Save the game.
            _uiOptions.UpdateGameUI(); // Update the options UI since the reset was triggered via options.
            _uiShop.ResetShop(); // Update the shop (skin and trail) to the reset data.
        }
        else if (_confirm == ConfirmType.RewardBasedVideoAd)
        {
            _uiController.UIHide();
            AdController.Instance.DisplayRewardBasedVideo();
        }
        else if (_confirm == ConfirmType.RewardBasedVideoAdForRespawn)
        {
            Hide(true);
            AdController.Instance.DisplayRewardBasedVideo();
        }
    }

    // CALLED FROM UI BUTTON
    public void QuitApplication()
    {
        const ConfirmType confirm = ConfirmType.QuitApplication;
        const string titleText = "Exit Game";
        const string contentText = "Would you like to <#FF5765FF>exit the game</color>?";

        Setup(confirm, titleText, contentText);
        _uiController.UIConfirm();
    }

    // CALLED FROM UI BUTTON
    public void ResetGame()
    {
        const ConfirmType confirm = ConfirmType.ResetGame;
        const string titleText = "Reset Game";
        const string contentText = "Are you sure you want to <#FF5765FF>reset the game</color>?";

        Setup(confirm, titleText, contentText);
        _uiController.UIConfirm();
    }

    // CALLED FROM UI BUTTON
    public void RewardBasedVideoAd()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            Debug.Log("Reward based video ad does not work in Unity Editor. It will work on a mobile device.");
            return;
        }

        const ConfirmType confirm = ConfirmType.RewardBasedVideoAd;
        const string titleText = "Reward Video Ad";
        const string contentText = "Watch whole video to get <#EBFF57FF>250 coins</color>?";

        Setup(confirm, titleText, contentText);
        _uiController.UIConfirm();
    }
    // CALLED FROM UI BUTTON
    public void RewardBasedVideoAdForRespawn()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            Debug.Log("Reward based video ad does not work in Unity Editor. It will work on a mobile device.");
            return;
        }

        Time.timeScale = 0f;

        const ConfirmType confirm = ConfirmType.RewardBasedVideoAdForRespawn;
        const string titleText = "Reward Video Ad";
        const string contentText = "Watch whole video to respawn?";

        Setup(confirm, titleText, contentText);
        _uiController.UIConfirm();
    }

    private void Setup(ConfirmType confirm, string titleText, string contentText)
    {
        _confirm = confirm;
        _titleText.text = titleText;
        _contentText.text = contentText;
    }

    public void No()
    {
        Hide(true);

        // Force the player to respawn.
        if (_confirm == ConfirmType.RewardBasedVideoAdForRespawn)
        {
            _playerController.EndGame();
        }
    }

    public enum ConfirmType
    {
        QuitApplication,
        ResetGame,
        RewardBasedVideoAd,
        RewardBasedVideoAdForRespawn
    }
}

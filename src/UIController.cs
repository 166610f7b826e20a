using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

/* UI Controller
 * ====================================
 * The UI Controller keeps track of the UI the player is on.
 * The view will always transition with a push/pop stack based transition.
 * This allows the player to keep track of the UI the player is on (for back button).
 *
 * "_enableRectMask" will add a rect mask to the canvas to prevent the UI from moving off the screen.
 * This is a solution when the game supports all resolution (phone and tablet).
 * An alternative is to add a blocker or little details in the background.
 * 
 * "_uiBackgroundGO" is a reference to the UIBackground GameObject in the scene.
 * It will be blacked inactive during most UI (but can be enabled to blur the incoming screen).
 * For this game, it is disabled on UIMainMenu Hide (to support resolution such as tablets).
 * ====================================
 */
[DisallowMultipleComponent]
public class UIController : MonoBehaviour
{
    [SerializeField]
    private bool _enableRectMask;
    [SerializeField]
    private GameObject _uiBackgroundGO;

    private enum FirstUIType { MainMenu, Game }
    public enum UIType { Display, Game, MainMenu, Options, Credits, Shop, Pause, GameOver, Tutorial, CrossPromotion, RateGame, Confirm, Info }

    private Canvas _canvas;
    private UIGame _uiGame; // Controls UIGame logic and animation.
    private UIMainMenu _uiMainMenu; // Controls UIMainMenu logic and animation.
    private UIOptions _uiOptions; // Controls UIOptions logic and animation.
    private UICredits _uiCredits; // Controls UICredits logic and animation.
    private UIShop _uiShop; // Controls UIShop logic and animation.
    private UIPause _uiPause; // Controls UIPause logic and animation.
    private UIGameOver _uiGameOver; // Controls UIGameOver logic and animation.
    private UITutorial _uiTutorial; // Controls UITutorial logic and animation.
    private UICrossPromotion _uiCrossPromotion; // Controls UICrossPromotion logic and animation.
    private UIRateGame _uiRateGame; // Controls UIRateGame logic and animation.
    private UIConfirm _uiConfirm; // Controls UIConfirm logic and animation.
    private UIInfo _uiInfo; // Controls UIInfo logic and animation.

    private Stack<UIType> _uiStack = new Stack<UIType>();
    private PlayerController _playerController;

    [SerializeField]
    [ReadOnlyAttribute]
    private UIType _activeUI;
    [SerializeField]
    [ReadOnlyAttribute]
    private UIType _previousUI;
    [SerializeField]
    private FirstUIType _firstUI;

    [SerializeField]
    private bool _hideAllExceptFirstUIOnLaunch;

    public GameObject UIBackgroundGO
    {
        get { return _uiBackgroundGO; }
        private set { _uiBackgroundGO = value; }
    }

    public Stack<UIType> UIStack
    {
        get { return _uiStack; }
        private set { _uiStack = value; }
    }

    public UIType ActiveUI
    {
        get { return _activeUI; }
        private set { _activeUI = value; }
    }

    public UIType PreviousUI
    {
        get { return _previousUI; }
        private set { _previousUI = value; }
    }

    private void Awake()
    {
        HideAllUIExceptFirstUIOnLaunch();

        _canvas = GetComponentInChildren<Canvas>();
        _canvas.worldCamera = Camera.main;
        // Get all the UIs to reference.
        _uiGame = FindObjectOfType<UIGame>();
        _uiMainMenu = FindObjectOfType<UIMainMenu>();
        _uiOptions = FindObjectOfType<UIOptions>();
        _uiCredits = FindObjectOfType<UICredits>();
        _uiShop = FindObjectOfType<UIShop>();
        _uiPause = FindObjectOfType<UIPause>();
        _uiGameOver = FindObjectOfType<UIGameOver>();
        _uiTutorial = FindObjectOfType<UITutorial>();
        _uiCrossPromotion = FindObjectOfType<UICrossPromotion>();
        _uiRateGame = FindObjectOfType<UIRateGame>();
        _uiConfirm = FindObjectOfType<UIConfirm>();
        _uiInfo = FindObjectOfType<UIInfo>();
        _playerController = FindObjectOfType<PlayerController>();

        // Rect mask to prevent UI from going off the canvas.
        if (_enableRectMask)
        {
            if (_canvas.GetComponent<RectMask2D>() == null)
            {
                _canvas.gameObject.AddComponent<RectMask2D>();
            }
            else
            {
                _canvas.GetComponent<RectMask2D>().enabled = true;
            }
        }

        PushUI(UIType.Display); // Push display UI to stack.
    }

    private void Start()
    {
        if (SaveGameController.Instance.Hacked)
        {
            _uiInfo.Hacked();
        }

        UnityAnalyticsController.Instance.TriggerEvent("GameLaunch");

        if (_firstUI == FirstUIType.MainMenu)
        {
            UIMainMenu();
        }
        else if (_firstUI == FirstUIType.Game)
        {
            UIGame();
        }
    }

    // Hardware back button controls each of the UIs. This is stack based, it allows for multi-level back.
    private void Update()
    {
        if (!Input.GetKeyDown(KeyCode.Escape)) // Listen for back button.
        {
            return;
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer) // We do not listen for the back button on iOS.
        {
            return;
        }
        if (SaveGameController.Instance.Hacked) // Do not allow any back button functionaliy if the confirm window is displayed due hacking.
        {
            return;
        }
        if (_activeUI == UIType.Confirm) // We do not want to let the player exit the confirmation.
        {
            return;
        }

        UIHide(); // Back button hide the current UI.
    }

    // Pushes UI to the stack to keep track of the current UI.
    public void PushUI(UIType activeUI)
    {
        _previousUI = _activeUI; // Save what the current UI was.
        _uiStack.Push(activeUI);
        _activeUI = activeUI;
    }

    // Pops the UI from the stack (when the player presses back/hide).
    public void PopUI()
    {
        _uiStack.Pop();
        _activeUI = _uiStack.Peek();
    }

    // CALLED FROM UI BUTTON.
    public void UIGame()
    {
        AudioController.Instance.PlayButtonClickSoundEffect();

        if (_activeUI == UIType.Display)
        {
            _uiGame.Display(false); // Show the UIGame UI (do NOT display the UI Background).
        }
        else if (_activeUI == UIType.MainMenu)
        {
            _uiMainMenu.Hide(false); // Hide the UIMainMenu UI (do NOT hide the UI Background).
            _uiGame.Display(false); // Show the UIGame UI (do NOT display the UI Background).
        }
        else if (_activeUI == UIType.GameOver)
        {
            _uiGameOver.Hide(true); // Hide the UIGameOver UI (hide the UI Background).
            _uiGame.Display(false); // Show the UIGame UI (do NOT display the UI Background).
        }
        else
        {
            Debug.Log("The display for this UI is not implemented yet...");
        }
    }

    // CALLED FROM UI BUTTON.
    public void UIMainMenu()
    {
        AudioController.Instance.PlayButtonClickSoundEffect();

        if (_activeUI == UIType.Display)
        {
            _uiMainMenu.Display(false); // Show the UIMainMenu UI (do NOT display the UI Background).
        }
        else if (_activeUI == UIType.Options)
        {
            _uiOptions.Hide(false); // Hide the UIOptions UI (do NOT hide the UI Background).
            _uiMainMenu.Display(false); // Show the UIMainMenu UI (do NOT display the UI Background).
        }
        else if (_activeUI == UIType.Pause)
        {
            _uiPause.Hide(true); // Hide the UIPause UI (hide the UI Background).
            _uiGame.Hide(false); // Hide the UIGame UI (do NOT hide the UI Background).
            _uiMainMenu.Display(false); // Show the UIMainMenu UI (do NOT display the UI Background).
            UIRateGame(); // Prompt the player to try UIRateGame.
        }
        else if (_activeUI == UIType.GameOver)
        {
            _uiGameOver.Hide(true); // Hide the UIGameOver UI (hide the UI Background).
            _uiGame.Hide(false); // Hide the UIGame UI (do NOT hide the UI Background).
            _uiMainMenu.Display(false); // Show the UIMainMenu UI (do NOT display the UI Background).
            UIRateGame(); // Prompt the player to try UIRateGame.
        }
        else
        {
            Debug.Log("The display for this UI is not implemented yet...");
        }
    }
    
    // CALLED FROM UI BUTTON.
    public void UIOptions()
    {
        AudioController.Instance.PlayButtonClickSoundEffect();

        if (_activeUI == UIType.MainMenu)
        {
            _uiMainMenu.Hide(false); // Hide the UIMainMenu UI (do NOT hide the UI Background).
            _uiOptions.Display(false); // Show the UIOptions UI (do NOT display the UI Background).
        }
        else
        {
            Debug.Log("The display for this UI is not implemented yet...");
        }
    }

    // CALLED FROM UI BUTTON.
    public void UICredits()
    {
        AudioController.Instance.PlayButtonClickSoundEffect();

        if (_activeUI == UIType.MainMenu)
        {
            _uiMainMenu.Hide(false); // Hide the UIMainMenu UI (do NOT hide the UI Background).
            _uiCredits.Display(false); // Show the UICredits UI (do NOT display the UI Background).
        }
        else
        {
            Debug.Log("The display for this UI is not implemented yet...");
        }
    }

    // CALLED FROM UI BUTTON.
    public void UIShop()
    {
        AudioController.Instance.PlayButtonClickSoundEffect();

        if (_activeUI == UIType.MainMenu)
        {
            _uiMainMenu.Hide(false); // Hide the UIMainMenu UI (do NOT hide the UI Background).
            _uiShop.Display(false); // Show the UIShop UI (do NOT display the UI Background).
        }
        else
        {
            Debug.Log("The display for this UI is not implemented yet...");
        }
    }

    // CALLED FROM UI BUTTON.
    public void UIPause()
    {
        if (_uiPause.PauseEnabled)
        {
            AudioController.Instance.PlayButtonClickSoundEffect();

            if (_activeUI == UIType.Game)
            {
                _uiPause.Display(true); // Display the UIPause UI (display the UI Background).
            }
            else
            {
                Debug.Log("The display for this UI is not implemented yet...");
            }
        }
    }

    // CALLED FROM UIGAME OR CALL INTERNALLY
    public void UIGameOver()
    {
        AudioController.Instance.PlayButtonClickSoundEffect();

        if (_activeUI == UIType.Game)
        {
            _uiGameOver.Display(true); // Display the UIGameOver UI (display the UI Background).
        }
        else
        {
            Debug.Log("The display for this UI is not implemented yet...");
        }
    }

    // CALLED FROM UI BUTTON OR CALL INTERNALLY
    public void UITutorial()
    {
        if (_activeUI == UIType.Game)
        {
            _uiTutorial.Display(true); // Display the UITutorial UI (display the UI Background).
        }
        else
        {
            Debug.Log("The display for this UI is not implemented yet...");
        }
    }

    // CALLED FROM UI BUTTON.
    public void UICrossPromotion()
    {
        AudioController.Instance.PlayButtonClickSoundEffect();

        if (_activeUI == UIType.MainMenu)
        {
            _uiCrossPromotion.Display(true); // Display the UICrossPromotion UI (display the UI Background).
        }
        else if (_activeUI == UIType.Options)
        {
            _uiCrossPromotion.Display(true); // Display the UICrossPromotion UI (display the UI Background).
        }
        else if (_activeUI == UIType.Credits)
        {
            _uiCrossPromotion.Display(true); // Display the UICrossPromotion UI (display the UI Background).
        }
        else if (_activeUI == UIType.GameOver)
        {
            _uiCrossPromotion.Display(true); // Display the UICrossPromotion UI (display the UI Background).
        }
        else
        {
            Debug.Log("The display for this UI is not implemented yet...");
        }
    }

    // CALLED FROM UI BUTTON OR CALL INTERNALLY
    public void UIRateGame()
    {
        if (_activeUI == UIType.MainMenu)
        {
            _uiRateGame.Display(true); // Display the UIRateGame UI (display the UI Background).
        }
        else if (_activeUI == UIType.Credits)
        {
            _uiRateGame.Display(true); // Display the UIRateGame UI (display the UI Background).
        }
        else if (_activeUI == UIType.GameOver)
        {
            _uiRateGame.Display(true); // Display the UIRateGame UI (display the UI Background).
        }
        else
        {
            Debug.Log("The display for this UI is not implemented yet...");
        }
    }

    // CALLED FROM UI BUTTON.
    public void UIConfirm()
    {
        AudioController.Instance.PlayButtonClickSoundEffect();

        if (_activeUI == UIType.Game)
        {
            _uiConfirm.Display(true); // Display the UIConfirm UI (display the UI Background).
        }
        else if (_activeUI == UIType.MainMenu)
        {
            _uiConfirm.Display(true); // Display the UIConfirm UI (display the UI Background).
        }
        else if (_activeUI == UIType.Options)
        {
            _uiConfirm.Display(true); // Display the UIConfirm UI (display the UI Background).
        }
        else if (_activeUI == UIType.Credits)
        {
            _uiConfirm.Display(true); // Display the UIConfirm UI (display the UI Background).
        }
        else if (_activeUI == UIType.Shop)
        {
            _uiConfirm.Display(true); // Display the UIConfirm UI (display the UI Background).
        }
        else
        {
            Debug.Log("The display for this UI is not implemented yet...");
        }
    }

    // CALLED FROM UI BUTTON.
    public void UIInfo()
    {
        AudioController.Instance.PlayButtonClickSoundEffect();

        if (_activeUI == UIType.Display)
        {
            _uiInfo.Display(true); // Display the UIInfo UI (display the UI Background).
        }
        else if (_activeUI == UIType.Game)
        {
            _uiInfo.Display(true); // Display the UIInfo UI (display the UI Background).
        }
        else if (_activeUI == UIType.MainMenu)
        {
            _uiInfo.Display(true); // Display the UIInfo UI (display the UI Background).
        }
        else if (_activeUI == UIType.Options)
        {
            _uiInfo.Display(true); // Display the UIInfo UI (display the UI Background).
        }
        else if (_activeUI == UIType.Credits)
        {
            _uiInfo.Display(true); // Display the UIInfo UI (display the UI Background).
        }
        else if (_activeUI == UIType.Shop)
        {
            _uiInfo.Display(true); // Display the UIInfo UI (display the UI Background).
        }
        else
        {
            Debug.Log("The display for this UI is not implemented yet...");
        }
    }

    // CALLED FROM UI BUTTON. This will ALWAYS hide the current UI. Called from UI back button (android always) and in-game back button.
    public void UIHide()
    {
        if (_activeUI != UIType.Game)
        {
            AudioController.Instance.PlayButtonClickSoundEffect();
        }

        if (_activeUI == UIType.Game)
        {
            if (_uiPause.PauseEnabled) // Only show UIPause for games that allow pausing.
            {
                _playerController.PauseGame(); // Pause as the pause button does; UIPause plays the click sound effect.
            }
        }
        else if (_activeUI == UIType.MainMenu)
        {
            _uiConfirm.QuitApplication(); // Display the UIConfirm UI (display the UI Background).
        }
        else if (_activeUI == UIType.Options)
        {
            _uiOptions.Hide(false); // Hide the UIOptions UI (do NOT hide the UI Background).
            _uiMainMenu.Display(false); // Show the UIMainMenu UI (do NOT display the UI Background).
        }
        else if (_activeUI == UIType.Credits)
        {
            _uiCredits.Hide(false); // Hide the UICredits UI (do NOT hide the UI Background).
            _uiMainMenu.Display(false); // Show the UIMainMenu UI (do NOT display the UI Background).
        }
        else if (_activeUI == UIType.Shop)
        {
            _uiShop.Hide(false); // Hide the UIShop UI (do NOT hide the UI Background).
            _uiMainMenu.Display(false); // Show the UIMainMenu UI (do NOT display the UI Background).
        }

        // Pause Menu hide can be called from the UIPause GameObject or the back button.
        else if (_activeUI == UIType.Pause)
        {
            _uiPause.Hide(true); // Hide the UIPause UI (hide the UI Background).
            if (_previousUI == UIType.Game)
            {
                _playerController.ResumeGame(); // Resume the game.
            }
        }

        else if (_activeUI == UIType.GameOver)
        {
            UIGame();
        }
        else if (_activeUI == UIType.Tutorial)
        {
            _uiTutorial.Hide(true); // Hide the UITutorial UI (hide the UI Background).
        }
        else if (_activeUI == UIType.CrossPromotion)
        {
            if (_previousUI == UIType.Pause || _previousUI == UIType.GameOver
                || _previousUI == UIType.Tutorial || _previousUI == UIType.RateGame
                || _previousUI == UIType.Confirm || _previousUI == UIType.Info)
            {
                _uiCrossPromotion.Hide(false); // Hide the UICrossPromotion UI (do NOT hide the UI Background).
            }
            else
            {
                _uiCrossPromotion.Hide(true); // Hide the UICrossPromotion UI (hide the UI Background).
            }
        }
        else if (_activeUI == UIType.RateGame)
        {
            if (_previousUI == UIType.Pause || _previousUI == UIType.GameOver
                || _previousUI == UIType.Tutorial || _previousUI == UIType.CrossPromotion
                || _previousUI == UIType.Confirm || _previousUI == UIType.Info)
            {
                _uiRateGame.Hide(false); // Hide the UIRateGame UI (do NOT hide the UI Background).
            }
            else
            {
                _uiRateGame.Hide(true); // Hide the UIRateGame UI (hide the UI Background).
            }
        }
        else if (_activeUI == UIType.Confirm)
        {
            if (_previousUI == UIType.Pause || _previousUI == UIType.GameOver
                || _previousUI == UIType.Tutorial || _previousUI == UIType.CrossPromotion
                || _previousUI == UIType.RateGame || _previousUI == UIType.Info)
            {
                _uiConfirm.Hide(false); // Hide the UIConfirm UI (do NOT hide the UI Background).
            }
            else if (_previousUI == UIType.Game)
            {
                _uiConfirm.No(); // When coming back from Confirm UI in gameplay, no is called to force respawn.
                Time.timeScale = 1f;
            }
            else
            {
                _uiConfirm.Hide(true); // Hide the UIConfirm UI (hide the UI Background).
            }
        }
        else if (_activeUI == UIType.Info)
        {
            if (_previousUI == UIType.Pause || _previousUI == UIType.GameOver
                || _previousUI == UIType.Tutorial || _previousUI == UIType.CrossPromotion
                || _previousUI == UIType.RateGame || _previousUI == UIType.Confirm)
            {
                _uiInfo.Hide(false); // Hide the UIInfo UI (do NOT hide the UI Background).
            }
            else
            {
                _uiInfo.Hide(true); // Hide the UIInfo UI (hide the UI Background).
            }
        }
        else
        {
            Debug.Log("The hide for this UI is not implemented yet...");
        }
    }

    // Disable the click functionality for the UI Background GameObject. 
    // It is disabled when the UI background GameObject is transitioning to the previous ui functionaliy.
    public void RemoveUIBackgroundButtonListeners()
    {
        _uiBackgroundGO.GetComponent<Button>().enabled = false;
    }

    public void SetUIBackgroundToPreviousUI()
    {
        if (_previousUI == UIType.Display)
        {
            return; // Ignore UI background functionaliy on UIDisplay.
        }

        Transform previousUIGOTranform = null;

        if (_previousUI == UIType.Game)
        {
            previousUIGOTranform = _uiGame.transform;
        }
        else if (_previousUI == UIType.MainMenu)
        {
            previousUIGOTranform = _uiMainMenu.transform;
        }
        else if (_previousUI == UIType.Options)
        {
            previousUIGOTranform = _uiOptions.transform;
        }
        else if (_previousUI == UIType.Credits)
        {
            previousUIGOTranform = _uiCredits.transform;
        }
        else if (_previousUI == UIType.Shop)
        {
            previousUIGOTranform = _uiShop.transform;
        }
        else if (_previousUI == UIType.Pause)
        {
            previousUIGOTranform = _uiPause.transform;
        }
        else if (_previousUI == UIType.GameOver)
        {
            previousUIGOTranform = _uiGameOver.transform;
        }
        else if (_previousUI == UIType.Tutorial)
        {
            previousUIGOTranform = _uiTutorial.transform;
        }
        else if (_previousUI == UIType.CrossPromotion)
        {
            previousUIGOTranform = _uiCrossPromotion.transform;
        }
        else if (_previousUI == UIType.RateGame)
        {
            previousUIGOTranform = _uiRateGame.transform;
        }
        else if (_previousUI == UIType.Confirm)
        {
            previousUIGOTranform = _uiConfirm.transform;
        }
        else if (_previousUI == UIType.Info)
        {
            previousUIGOTranform = _uiInfo.transform;
        }
        else
        {
            Debug.Log("The UI background previous UI is not implemented yet...");
        }

        _uiBackgroundGO.transform.SetParent(previousUIGOTranform);
        _uiBackgroundGO.transform.SetAsFirstSibling();
    }

    [Button("Hide All UI Except First UI")]
    [DisableInPlayMode]
    public void HideAllUIExceptFirstUI()
    {
        HideAllUI();

        if (_firstUI == FirstUIType.MainMenu)
        {
            UIMainMenu uiMainMenu = FindObjectOfType<UIMainMenu>();
            UIAnimator uiAnimator = uiMainMenu.GetComponent<UIAnimator>();
            uiAnimator.SetDisplayPosition();
        }
        else if (_firstUI == FirstUIType.Game)
        {
            UIGame uiGame = FindObjectOfType<UIGame>();
            UIAnimator uiAnimator = uiGame.GetComponent<UIAnimator>();
            uiAnimator.SetDisplayPosition();
        }
    }

    public void HideAllUIExceptFirstUIOnLaunch()
    {
        if (_hideAllExceptFirstUIOnLaunch == false)
        {
            return;
        }

        HideAllUIExceptFirstUI();
    }

    [Button("Hide All UI")]
    [DisableInPlayMode]
    private void HideAllUI()
    {
        UIAnimator[] uiAnimatorArray = FindObjectsOfType<UIAnimator>();
        for (int i = 0; i < uiAnimatorArray.Length; i++)
        {
            uiAnimatorArray[i].SetHidePosition();
        }
    }
}

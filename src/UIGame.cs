/*
 * Shows and hides the in-game HUD as one screen on UIController's stack, and counts each showing.
 * A session counter on GameController picks the first-play or repeat analytics event, and a saved
 * counter feeds the rate-game prompt in UIRateGame. The jump and slide buttons are laid out from
 * _leftHandedControlScheme, which only SetControlScheme fills from save data, so it has to run
 * before Display for the layout to match the saved setting; UIOptions calls it in Start and
 * whenever the left-handed toggle changes.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class UIGame : MonoBehaviour
{
    private UIController _uiController;
    private UITutorial _uiTutorial;
    private UIAnimator _uiAnimator;
    private PlayerController _playerController;

    [SerializeField] private GameObject _jumpButtonLeftGameObject;
    [SerializeField] private GameObject _jumpButtonRightGameObject;
    [SerializeField] private GameObject _slideButtonLeftGameObject;
    [SerializeField] private GameObject _slideButtonRightGameObject;

    /// <summary>
    /// False until SetControlScheme runs, which gives the right-handed layout.
    /// </summary>
    private bool _leftHandedControlScheme;

    private void Awake()
    {
        _uiController = FindObjectOfType<UIController>();
        _uiTutorial = FindObjectOfType<UITutorial>();
        _uiAnimator = GetComponent<UIAnimator>();
        _playerController = FindObjectOfType<PlayerController>();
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

        _uiController.PushUI(UIController.UIType.Game);

        GameController.Instance.IncrementGamePlayCounter();

        // Track 5 game play, display prompt to rate the game, but only 1 time!
        if (SaveGameController.Instance.SaveGameData.UIRateGameOn)
        {
            // UIRateGame.Display shows its prompt once this counter reaches 5 and then sets it
            // back to 0, so the prompt comes round again every fifth play while it stays enabled.
            SaveGameController.Instance.SaveGameData.GamePlayCounter++;
            SaveGameController.Instance.SaveGame();
        }

        _uiTutorial.DisplayTutorial();

        // Checked after the increment above, so a count of 1 sends GamePlay and any other count
        // sends GamePlayMultiple.
        if (GameController.Instance.GamePlayCounter == 1)
        {
            UnityAnalyticsController.Instance.TriggerEvent("GamePlay");
        }
        else
        {
            UnityAnalyticsController.Instance.TriggerEvent("GamePlayMultiple");
        }

        // Right-handed puts jump on the left and slide on the right, and left-handed swaps both,
        // so exactly one button of each kind is active.
        if (!_leftHandedControlScheme)
        {
            _jumpButtonLeftGameObject.SetActive(true);
            _jumpButtonRightGameObject.SetActive(false);
            _slideButtonLeftGameObject.SetActive(false);
            _slideButtonRightGameObject.SetActive(true);
        }
        else
        {
            _jumpButtonLeftGameObject.SetActive(false);
            _jumpButtonRightGameObject.SetActive(true);
            _slideButtonLeftGameObject.SetActive(true);
            _slideButtonRightGameObject.SetActive(false);
        }
    }

    public void Hide(bool hideUIBackground)
    {
        // Either fades the shared background out or restores the background of the screen below,
        // then runs this panel's hide animation and pops it.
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

    public void SetControlScheme()
    {
        _leftHandedControlScheme = SaveGameController.Instance.SaveGameData.LeftHanded;
    }
}

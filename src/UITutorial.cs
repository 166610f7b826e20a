/*
 * Shows and hides a tutorial overlay, and decides from the settings and the play counter whether
 * to show it or start the game at once. DisplayTutorial is the entry point and hands off to the UI
 * controller when a tutorial is due. Display pushes the tutorial onto the UI stack and pauses the
 * game. Hide pops it, resumes the game and starts the player's run. SetControlScheme must run
 * before Display for the left-handed layout to take effect.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class UITutorial : MonoBehaviour {
  private enum DisplayType {
    FirstLaunch,
    Always
  }

  private UIController _uiController;
  private UIAnimator _uiAnimator;
  private PlayerController _playerController;

  [SerializeField] private bool _displayTutorial;

  [Sirenix.OdinInspector.ShowIf("_displayTutorial", true)]
  [SerializeField] private DisplayType _displayType;

  [SerializeField] private GameObject _jumpButtonLeftGameObject;
  [SerializeField] private GameObject _jumpButtonRightGameObject;
  [SerializeField] private GameObject _slideButtonLeftGameObject;
  [SerializeField] private GameObject _slideButtonRightGameObject;
  private bool _leftHandedControlScheme;

  private void Awake() {
    _uiController = FindObjectOfType<UIController>();
    _uiAnimator = GetComponent<UIAnimator>();
    _playerController = FindObjectOfType<PlayerController>();
  }

  private void Start() {
    
  }

  public void Display(bool displayUIBackground) {
    if (displayUIBackground) {
      _uiAnimator.DisplayBackgroundAnimation();
    }

    _uiAnimator.DisplayAnimation();
    _uiController.PushUI(UIController.UIType.Tutorial);

    GameController.Instance.PauseGame();

    UnityAnalyticsController.Instance.TriggerEvent("UITutorial");
    // The flag swaps sides. Right-handed shows jump on the left and slide on the right, and
    // left-handed mirrors that. The flag stays false until SetControlScheme is called.
    if (!_leftHandedControlScheme) {
      _jumpButtonLeftGameObject.SetActive(true);
      _jumpButtonRightGameObject.SetActive(false);
      _slideButtonLeftGameObject.SetActive(false);
      _slideButtonRightGameObject.SetActive(true);
    }
    else {
      _jumpButtonLeftGameObject.SetActive(false);
      _jumpButtonRightGameObject.SetActive(true);
      _slideButtonLeftGameObject.SetActive(true);
      _slideButtonRightGameObject.SetActive(false);
    }
  }

  public void Hide(bool hideUIBackground) {
    if (hideUIBackground) {
      _uiAnimator.HideBackgroundAnimation();
    }
    else {
      // When the background is kept, the UI controller restores the previous screen's background
      // instead of animating it away.
      _uiController.SetUIBackgroundToPreviousUI();
    }

    _uiAnimator.HideAnimation();
    _uiController.PopUI();

    GameController.Instance.ResumeGame();
    _playerController.StartGame();
  }

  public void DisplayTutorial() {
    if (!_displayTutorial || !SaveGameController.Instance.SaveGameData.TutorialOn) {
      _playerController.StartGame();
      return;
    }
    
    switch (_displayType) {
      case DisplayType.FirstLaunch:
        // A counter of 1 or less counts as the first launch; later plays go straight to the game.
        if (GameController.Instance.GamePlayCounter <= 1) {
          _uiController.UITutorial();
        }
        else {
          _playerController.StartGame();
        }
        break;

      case DisplayType.Always:
        _uiController.UITutorial();
        break;
    }
  }

  public void SetControlScheme() {
    _leftHandedControlScheme = SaveGameController.Instance.SaveGameData.LeftHanded;
  }
}

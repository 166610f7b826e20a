/*
 * Pause screen. Display pushes it onto UIController's stack and pauses the game, and Hide pops it
 * and resumes, so the two have to stay paired. PauseEnabled exposes a serialized flag, true by
 * default, that only SetPause changes at runtime.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class UIPause : MonoBehaviour
{
    private UIController _uiController;
    private UIAnimator _uiAnimator;

    [SerializeField] private bool _pauseEnabled = true;

    public bool PauseEnabled
    {
        get { return _pauseEnabled; }
        private set { _pauseEnabled = value; }
    }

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
            _uiAnimator.DisplayBackgroundAnimation();
        }
        _uiAnimator.DisplayAnimation();
        _uiController.PushUI(UIController.UIType.Pause);

        GameController.Instance.PauseGame();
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

        GameController.Instance.ResumeGame();
    }

    /// <summary>
    /// Sets the backing field directly, because the property's setter is private.
    /// </summary>
    public void SetPause(bool state)
    {
        _pauseEnabled = state;
    }
}

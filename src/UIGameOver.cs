/*
 * Game-over screen. Display pushes it onto UIController's stack, counts and reports the game over,
 * and writes the saved score and high score into its two labels. It then tells UIViewScore the
 * game ended, shows an interstitial ad and pauses the game. Hide pops the screen and resumes the
 * game, so Display and Hide have to stay paired or the game stays paused.
 */
using UnityEngine;
using TMPro;

[DisallowMultipleComponent]
public class UIGameOver : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _scoreTextMeshProUgui;
    [SerializeField] private TextMeshProUGUI _highScoreTextMeshProUgui;

    private UIController _uiController;
    private UIAnimator _uiAnimator;

    private UIViewScore _uiViewScore;

    private void Awake()
    {
        _uiController = FindObjectOfType<UIController>();
        _uiAnimator = GetComponent<UIAnimator>();
        _uiViewScore = FindObjectOfType<UIViewScore>();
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

        _uiController.PushUI(UIController.UIType.GameOver);

        GameController.Instance.IncrementGameOverCounter();

        // Checked after the increment, so a count of 1 sends GameOver and every other count sends
        // GameOverMultiple.
        if (GameController.Instance.GameOverCounter == 1)
        {
            UnityAnalyticsController.Instance.TriggerEvent("GameOver");
        }
        else
        {
            UnityAnalyticsController.Instance.TriggerEvent("GameOverMultiple");
        }

        // Reads the saved values at display time, so the labels show whatever Score and HighScore
        // hold at this moment.
        _scoreTextMeshProUgui.text = "Score: " + SaveGameController.Instance.SaveGameData.Score;
        _highScoreTextMeshProUgui.text = "High Score: " + SaveGameController.Instance.SaveGameData.HighScore;

        _uiViewScore.EndGame();

        AdController.Instance.DisplayInterstitial();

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
}

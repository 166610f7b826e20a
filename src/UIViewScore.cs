/*
 * Builds up the running score while the player moves and shows it with a counting animation. Clear
 * resets the totals and starts the IncreaseScore loop. Every _duration seconds that loop adds
 * MoveSpeed times _scoreModifier, and also times _onFireScoreModifier when the player is on fire.
 * It then writes the rounded result to the save data and calls UpdateScoreText to animate toward
 * it. EndGame and StartGame stop all coroutines, which halts both the loop and any count in
 * progress.
 */
using System.Collections;
using TMPro;
using UnityEngine;

[DisallowMultipleComponent]
public class UIViewScore : MonoBehaviour {
    [SerializeField] private TextMeshProUGUI _scoreText;

    [SerializeField] private float _scoreModifier;
    [SerializeField] private float _onFireScoreModifier;
    [SerializeField] private TextMeshProUGUI _scoreMultiplierAmountTextMeshProUgui;

    private int _scoreAmount;
    private float _score;

    private PlayerController _playerController;

    [SerializeField] private float _duration = 0.25f;

    private Coroutine _scoreCountCoroutine;

    private void Awake() {
        _playerController = FindObjectOfType<PlayerController>();
        _scoreMultiplierAmountTextMeshProUgui.text = _onFireScoreModifier.ToString();
    }

    private void Start() {
        _scoreText.text = string.Format("{0:n0}", SaveGameController.Instance.SaveGameData.Score);
        _scoreAmount = 0;

        _score = 0;

        Clear();
    }

    public void UpdateScoreText() {
        if (_scoreCountCoroutine != null) {
            StopCoroutine(_scoreCountCoroutine);
        }
        _scoreCountCoroutine = StartCoroutine(ScoreCountToTarget(SaveGameController.Instance.SaveGameData.Score));
    }

    public IEnumerator IncreaseScore() {
        while (true) {
            if (_playerController.Moving) {
                if (_playerController.OnFire) {
                    // For example, MoveSpeed 10, modifier 0.5 and on-fire modifier 2 add 10 per
                    // tick instead of 5.
                    _score += _playerController.MoveSpeed * _onFireScoreModifier * _scoreModifier;
                }
                else {
                    _score += _playerController.MoveSpeed * _scoreModifier;
                }

                // _score stays a float so fractional gains build up between ticks; only the saved
                // value is rounded.
                SaveGameController.Instance.SaveGameData.Score = Mathf.RoundToInt(_score);
                UpdateScoreText();
            }

            yield return new WaitForSeconds(_duration);
        }
    }

    public void Clear() {
        // Stopping everything first keeps a second score loop from running alongside the new one.
        StopAllCoroutines();

        _score = 0;
        _scoreText.text = "0";
        _scoreAmount = 0;

        StartCoroutine(IncreaseScore());
    }

    public void EndGame() {
        StopAllCoroutines();
        _scoreText.text = SaveGameController.Instance.SaveGameData.Score.ToString();
    }

    public void StartGame() {
        StopAllCoroutines();
        _scoreText.text = "0";
    }

    private IEnumerator ScoreCountToTarget(int targetAmount) {
        int startAmount = _scoreAmount;

        for (float timer = 0; timer < _duration; timer += Time.deltaTime) {
            float progress = timer / _duration;
            _scoreAmount = (int) Mathf.Lerp(startAmount, targetAmount, progress);
            _scoreText.text = string.Format("{0:n0}", _scoreAmount);

            yield return null;
        }

        _scoreAmount = targetAmount;
        _scoreText.text = string.Format("{0:n0}", _scoreAmount);
    }
}

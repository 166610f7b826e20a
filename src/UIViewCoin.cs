/*
 * Displays the saved coin total and animates it toward new values. IncrementCoins and
 * DecreaseCoinByAmount change and save the shared save data. UpdateCoinText then restarts a short
 * counting coroutine from the amount currently shown to the saved total. _coinAmount holds the
 * shown value, so a count that is restarted partway continues from where the text stopped.
 */
using System.Collections;
using TMPro;
using UnityEngine;

[DisallowMultipleComponent]
public class UIViewCoin : MonoBehaviour {
    [SerializeField] private TextMeshProUGUI _coinText;
    [SerializeField] private float _duration = 0.25f;

    private int _coinAmount;
    private int _valueOfCoin;
    private Coroutine _coinCountCoroutine;

    private void Start() {
        _coinText.text = string.Format("{0:n0}", SaveGameController.Instance.SaveGameData.Coin);
        _coinAmount = SaveGameController.Instance.SaveGameData.Coin;

        SetCoinValue();
    }

    public void UpdateCoinText() {
        if (_coinCountCoroutine != null) {
            StopCoroutine(_coinCountCoroutine);
        }
        _coinCountCoroutine = StartCoroutine(CoinCountToTarget(SaveGameController.Instance.SaveGameData.Coin));
    }

    public void IncrementCoins() {
        SaveGameController.Instance.SaveGameData.Coin += _valueOfCoin;
        SaveGameController.Instance.SaveGame();

        UpdateCoinText();
    }

    public void DecreaseCoinByAmount(int amount) {
        SaveGameController.Instance.SaveGameData.Coin -= amount;

        // Clamps the total at zero, so spending 30 from 20 leaves 0 rather than -10.
        if (SaveGameController.Instance.SaveGameData.Coin <= 0) {
            SaveGameController.Instance.SaveGameData.Coin = 0;
        }

        SaveGameController.Instance.SaveGame();
        UpdateCoinText();
    }

    public void SetCoinValue() {
        _valueOfCoin = 1;
    }

    private IEnumerator CoinCountToTarget(int targetAmount) {
        int startAmount = _coinAmount;

        for (float timer = 0; timer < _duration; timer += Time.deltaTime) {
            float progress = timer / _duration;
            // For example, with a 0.25 s duration counting from 100 to 200, timer 0.1 gives
            // progress 0.4 and shows 140. The loop ends before progress reaches 1, so the exact
            // target is set after it.
            _coinAmount = (int)Mathf.Lerp(startAmount, targetAmount, progress);
            _coinText.text = string.Format("{0:n0}", _coinAmount);

            yield return null;
        }

        _coinAmount = targetAmount;
        _coinText.text = string.Format("{0:n0}", _coinAmount);
    }
}

/*
 * Freezes gameplay with Time.timeScale 0 and shows 3, 2, 1, GO! one second apart while the text
 * pulses. It then restores time, enables the player's trail and touch input and destroys itself a
 * second later. The waits and tweens use unscaled time, so they advance while the game is frozen.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

[DisallowMultipleComponent]
[RequireComponent(typeof(TextMeshProUGUI))]
public class Countdown : MonoBehaviour
{
    [SerializeField] private Ease _animationEase;

    private TextMeshProUGUI _text;
    private UIPause _uiPause;
    private PlayerController _playerController;

    private void Awake()
    {
        _text = GetComponent<TextMeshProUGUI>();
        // Starting at zero scale keeps the text invisible until the pulse sequence begins in
        // Start.
        transform.DOScale(Vector3.zero, 0).SetUpdate(true);
        _uiPause = FindObjectOfType<UIPause>();
        _playerController = FindObjectOfType<PlayerController>();
        _uiPause.SetPause(false);
        Time.timeScale = 0;
        StartCoroutine(ChangeText());
    }

    private void Start()
    {
        Sequence sequence = DOTween.Sequence();
        sequence.Append(transform.DOScale(Vector3.one, 0.5f));
        sequence.Append(transform.DOScale(Vector3.zero, 0.5f));
        // Each loop grows for 0.5 s and shrinks for 0.5 s, matching the one second between text
        // changes.
        sequence.SetEase(_animationEase).SetUpdate(true).SetLoops(-1);
    }
    
    private System.Collections.IEnumerator ChangeText()
    {
        _text.SetText("3");
        yield return new WaitForSecondsRealtime(1);
        _text.SetText("2");
        yield return new WaitForSecondsRealtime(1);
        _text.SetText("1");
        yield return new WaitForSecondsRealtime(1);
        _text.SetText("GO!");
        Time.timeScale = 1;
        _uiPause.SetPause(true);
        _playerController.EnableTrailRenderer();
        _playerController.EnableTouch();
        yield return new WaitForSecondsRealtime(1);
        Destroy(gameObject);
    }
}

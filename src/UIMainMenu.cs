/*
 * Main menu screen that shows the reward-ad button and loops a title animation as a coroutine
 * while it is open. Display scales the button to full size at once and starts the loop. Hide
 * scales the button to zero and stops all coroutines on this component, which is the only thing
 * that ends the endless loop.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;

[DisallowMultipleComponent]
public class UIMainMenu : MonoBehaviour
{
    [SerializeField] private float _titleAnimationTime;
    [SerializeField] private Transform[] _titleTextTransformArray;
    [SerializeField] private Ease _titleAnimationEase;
    [SerializeField] private float _titleAnimationDelay;
    [SerializeField] private Transform _rewardAdButtonTransform;

    private UIController _uiController;
    private UIAnimator _uiAnimator;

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
        _uiController.PushUI(UIController.UIType.MainMenu);

        // A duration of 0 makes the DOTween scale take effect immediately; Hide does the reverse.
        _rewardAdButtonTransform.DOScale(Vector3.one, 0f);

        StartCoroutine(AnimateTitleText());

        UnityAnalyticsController.Instance.TriggerEvent("UIMainMenu");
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

        _rewardAdButtonTransform.DOScale(Vector3.zero, 0f);

        StopAllCoroutines();
        _uiController.PopUI();
    }

    private IEnumerator AnimateTitleText()
    {
        // Each pass waits _titleAnimationDelay, spins title 0 one full turn, waits a random time
        // between half and all of the spin time, spins title 1, then waits one spin time. With a
        // 1s spin and a 2s delay, title 1 starts 0.5 to 1s after title 0, so the two spins
        // overlap. Needs at least two transforms in the array.
        while (true)
        {
            yield return new WaitForSeconds(_titleAnimationDelay);
            _titleTextTransformArray[0].DORotate(new Vector3(0, 0, -360), _titleAnimationTime,
                RotateMode.FastBeyond360).SetEase(_titleAnimationEase);
            yield return new WaitForSeconds(Random.Range(_titleAnimationTime / 2, _titleAnimationTime));
            _titleTextTransformArray[1].DORotate(new Vector3(0, 0, -360), _titleAnimationTime,
                RotateMode.FastBeyond360).SetEase(_titleAnimationEase);
            yield return new WaitForSeconds(_titleAnimationTime);
        }
    }
}

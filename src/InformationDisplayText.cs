/*
 * Pops up a random encouragement line after a successful coin collection. The text scales from
 * zero to full size and back, tinted with the on-fire colour when the player is on fire. One
 * animation runs at a time, and requests arriving during it are dropped until OnComplete calls
 * PrepareToAnimate.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

[DisallowMultipleComponent]
[RequireComponent(typeof(TextMeshProUGUI))]
[RequireComponent(typeof(RectTransform))]
public class InformationDisplayText : MonoBehaviour
{
    [SerializeField] private string[] _coinCollectionEncouragementStringArray;
    [SerializeField] private float _animationDuration;
    [SerializeField] private Ease _animationEase;
    [SerializeField] private Color _onFireColor;

    private TextMeshProUGUI _informationDisplayTextMeshProUgui;
    private RectTransform _informationDisplayRectTransform;
    private bool _animating;
    private int _coinCollectionEncouragementStringArrayLength;
    private PlayerController _playerController;
    private Color _baseColor;
    
    private void Awake()
    {
        _informationDisplayTextMeshProUgui = GetComponent<TextMeshProUGUI>();
        _informationDisplayRectTransform = GetComponent<RectTransform>();
        // Zero scale hides the text until the first animation.
        _informationDisplayRectTransform.DOScale(Vector3.zero, 0);
        _coinCollectionEncouragementStringArrayLength = _coinCollectionEncouragementStringArray.Length;
        _playerController = FindObjectOfType<PlayerController>();
        // The inspector colour is kept so a later normal pop-up can undo the on-fire tint.
        _baseColor = _informationDisplayTextMeshProUgui.color;
    }

    public void SuccessfulCoinCollectionText()
    {
        if (!_animating)
        {
            _animating = true;
            // Integer Random.Range excludes its upper bound, so any index from 0 to length minus
            // one can be picked. The array must hold at least one string.
            _informationDisplayTextMeshProUgui.text = _coinCollectionEncouragementStringArray[Random.Range(0, _coinCollectionEncouragementStringArrayLength)];
            if(_playerController.OnFire)
            {
                _informationDisplayTextMeshProUgui.color = _onFireColor;
            }
            else
            {
                _informationDisplayTextMeshProUgui.color = _baseColor;
            }
            Sequence sequence = DOTween.Sequence();
            sequence.Append(_informationDisplayRectTransform.DOScale(Vector3.one, _animationDuration));
            sequence.Append(_informationDisplayRectTransform.DOScale(Vector3.zero, _animationDuration));
            // The ease applies across the whole grow-and-shrink sequence, and SetUpdate(true) lets
            // it play while Time.timeScale is zero.
            sequence.SetEase(_animationEase).SetLoops(1).SetUpdate(true).OnComplete(PrepareToAnimate);
        }
    }

    public void PrepareToAnimate()
    {
        _animating = false;
    }
}

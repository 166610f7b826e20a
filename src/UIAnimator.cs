/*
 * Slides its own transform with DOTween between two serialized local positions, either animated or
 * set at once, and lends it the shared background object from UIController when the screen opens.
 * The controller is looked up in Awake, so the background methods need Awake to have run; the
 * position setters do not.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

// Moves a UI screen between its display and hide positions; screens open while the game is paused, so on unscaled time.
[DisallowMultipleComponent]
public class UIAnimator : MonoBehaviour
{
    [SerializeField] private Vector3 _displayPosition;
    [SerializeField] private Vector3 _hidePosition;
    [SerializeField] private float _animationDuration = 0.25f;
    [SerializeField] private Ease _animationEase = Ease.OutQuad;

    private UIController _uiController;

    private void Awake()
    {
        _uiController = FindObjectOfType<UIController>();
    }

    public void DisplayAnimation()
    {
        transform.DOLocalMove(_displayPosition, _animationDuration).SetEase(_animationEase).SetUpdate(true);
    }

    public void HideAnimation()
    {
        transform.DOLocalMove(_hidePosition, _animationDuration).SetEase(_animationEase).SetUpdate(true);
    }

    // Called by UIController, possibly before this screen's Awake.
    public void SetDisplayPosition()
    {
        transform.localPosition = _displayPosition;
    }

    public void SetHidePosition()
    {
        transform.localPosition = _hidePosition;
    }

    public void DisplayBackgroundAnimation()
    {
        GameObject uiBackgroundGO = _uiController.UIBackgroundGO;
        // Passing false keeps the background's local layout. As first sibling it draws behind this
        // screen's other children and moves with the screen.
        uiBackgroundGO.transform.SetParent(transform, false);
        uiBackgroundGO.transform.SetAsFirstSibling();
        uiBackgroundGO.GetComponent<Button>().enabled = true;
        uiBackgroundGO.SetActive(true);
    }

    public void HideBackgroundAnimation()
    {
        // This only deactivates the background; it stays parented under whichever screen last
        // displayed it.
        _uiController.UIBackgroundGO.SetActive(false);
    }
}

/*
 * One reusable message dialog for four fixed cases. Each public case method stores the case, title
 * and body through Setup and then calls UIController.UIInfo. Setup has to come first because
 * Display reads _info to decide whether the dialog can be dismissed. Ok closes the dialog through
 * UIController.UIHide, and Hide pops it off the controller's stack.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class UIInfo : MonoBehaviour
{
    private UIController _uiController;
    private UIAnimator _uiAnimator;
    [SerializeField] private TextMeshProUGUI _titleText;
    [SerializeField] private TextMeshProUGUI _contentText;
    [SerializeField] private Button _okButton;

    /// <summary>
    /// Hacked is the enum's first member, so this field reads as Hacked until Setup assigns a case.
    /// </summary>
    private InfoType _info;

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

        _uiController.PushUI(UIController.UIType.Info);

        // In the hacked case the OK button is made non-interactable and the background's button
        // listeners are removed through UIController, so this dialog offers no dismiss action of
        // its own.
        if (_info == InfoType.Hacked)
        {
            _okButton.interactable = false;
            _uiController.RemoveUIBackgroundButtonListeners();
        }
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
    }

    private enum InfoType
    {
        Hacked,
        FailedInternetConnection,
        FailedCoinPurchase,
        FailedToLoadRewardAd
    }

    public void Hacked()
    {
        var infoType = InfoType.Hacked;
        var titleText = "Hacked";
        var contentText = "The game was hacked! Change save file back to original data!";
        Setup(infoType, titleText, contentText);
        _uiController.UIInfo();
    }

    public void FailedInternetConnection()
    {
        var infoType = InfoType.FailedInternetConnection;
        var titleText = "Internet Failed";
        var contentText = "Not connected to the internet!";
        Setup(infoType, titleText, contentText);
        _uiController.UIInfo();
    }

    public void FailedCoinPurchase()
    {
        var infoType = InfoType.FailedCoinPurchase;
        var titleText = "Purchase";
        var contentText = "The purchase failed, not enough coins!";
        Setup(infoType, titleText, contentText);
        _uiController.UIInfo();
    }

    public void FailedToLoadRewardAd()
    {
        var infoType = InfoType.FailedToLoadRewardAd;
        var titleText = "Failed To Load Ad";
        var contentText = "Sorry, there are no reward ads available at the moment. Please try again later!";
        Setup(infoType, titleText, contentText);
        _uiController.UIInfo();
    }

    /// <summary>
    /// Only stores the case and sets the two labels; showing the dialog is left to the caller.
    /// </summary>
    private void Setup(InfoType info, string titleText, string contentText)
    {
        _info = info;
        _titleText.text = titleText;
        _contentText.text = contentText;
    }

    /// <summary>
    /// Closes through UIController rather than calling Hide directly.
    /// </summary>
    public void Ok()
    {
        _uiController.UIHide();
    }
}

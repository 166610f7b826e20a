using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

/* UI - Cross Promotion
 * ====================================
 * This UI is displayed when the player presses the cross promotion button.
 * The UI controls the logic and animation of the UI.
 * Each of the buttons call a public function.
 * This will promote other games from the developer.
 * Players may get tired of ads, so careful to avoid annoying them.
 * 
 * "_gameNameText" is a reference of the text GameObject that displays a game's name.
 * "_gameImage" is a reference of the UI image GameObject that displays a game's sprite.
 * "_crossPromotionGameDataList" is a list that contains game data to display at random.
 * ====================================
 */
[DisallowMultipleComponent]
public class UICrossPromotion : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI _gameNameText;
    [SerializeField]
    private Image _gameImage;
    [SerializeField]
    [ReadOnlyAttribute]
    private CrossPromotionGameData _selectedCrossPromotionGameData;
    [SerializeField]
    private List<CrossPromotionGameData> _crossPromotionGameDataList;

    private UIController _uiController;
    private UIAnimator _uiAnimator; // Used to display or hide the UI game object.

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

        _uiController.PushUI(UIController.UIType.CrossPromotion);

        UnityAnalyticsController.Instance.TriggerEvent("UICrossPromotion");

        Setup();
    }

    public void Hide(bool hideUIBackground)
    {
        if (hideUIBackground)
        {
            _uiAnimator.HideBackgroundAnimation(); // Hide the current UI background.
        }
        else
        {
            _uiController.SetUIBackgroundToPreviousUI(); // Move the UIBackground to previous UI GO.
        }

        _uiAnimator.HideAnimation(); // Hide the UI game object.

        _uiController.PopUI();

        _selectedCrossPromotionGameData = null;
    }

    public void Yes()
    {
        AudioController.Instance.PlayButtonClickSoundEffect();

        UnityAnalyticsController.Instance.TriggerEvent("UICrossPromotionButtonYes");

        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL(_selectedCrossPromotionGameData.AndroidURL);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL(_selectedCrossPromotionGameData.IOSURL);
        }
        else
        {
            Debug.LogError("Cross Promotion - Platform not supported!");
        }

        _uiController.UIHide();
    }

    public void CheckUICrossPromotionrBeforePublish()
    {
        if (_crossPromotionGameDataList.Count <= 0)
        {
            Debug.LogError("Build Error - UI Cross Promotion Game List is empty." +
                "\nWill fail publish build.");
            return;
        }

        for (int i = 0; i < _crossPromotionGameDataList.Count; i++)
        {
            if (_crossPromotionGameDataList[i].Name == string.Empty
                || _crossPromotionGameDataList[i].Sprite == null
                || _crossPromotionGameDataList[i].AndroidURL == string.Empty
                || _crossPromotionGameDataList[i].IOSURL == string.Empty)
            {
                Debug.LogError("Build Error - UI Cross Promotion Game Data has an empty field in Game List." +
                    "\nWill fail publish build.");
                return;
            }
        }
    }

    public void SetupView()
    {
        
    }

    private void Setup()
    {
        _selectedCrossPromotionGameData = _crossPromotionGameDataList.GetRandomItem();

        _gameNameText.text = _selectedCrossPromotionGameData.Name;
        _gameImage.sprite = _selectedCrossPromotionGameData.Sprite;
    }
}

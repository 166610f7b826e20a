/*
 * Skin shop built on parallel serialized arrays indexed by skin number: button, button label,
 * price, price label and color, with the button array's length taken as the skin count. UpdateShop
 * rebuilds the whole shop from save data, colors the player's SpriteRenderer, records the equipped
 * index in TrailRendererIndex and saves. It runs in Awake, on each Display, after every
 * PurchaseEquipSkin and one second after ResetShop. PurchaseEquipSkin equips an owned skin, buys
 * an affordable one, or opens UIInfo's failed-purchase dialog.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class UIShop : MonoBehaviour
{
    /// <summary>
    /// The other four arrays are indexed with the same skin numbers, so they need at least this
    /// length, and a saved skin that maps to index 6 needs seven entries.
    /// </summary>
    [SerializeField] private Button[] _purchaseEquipButtonArray;
    [SerializeField] private TextMeshProUGUI[] _purchaseEquipButtonTextMeshProUguiArray;
    [SerializeField] private int[] _purchasePriceIntArray;
    [SerializeField] private TextMeshProUGUI[] _purchasePriceTextMeshProUguiArray;
    [SerializeField] private Color[] _skinColorArray;

    [SerializeField] private Transform _rewardAdButtonTransform;

    private UIController _uiController;
    private UIInfo _uiInfo;
    private UIViewCoin _uiViewCoin;
    private UIAnimator _uiAnimator;
    private PlayerController _playerController;
    private SpriteRenderer _spriteRenderer;

    /// <summary>
    /// Set only by UpdateShop, to the same index it uses for the equipped color.
    /// </summary>
    private int _trailRendererIndex;

    public int TrailRendererIndex
    {
        get { return _trailRendererIndex; }
        private set { _trailRendererIndex = value; }
    }

    private void Awake()
    {
        _uiController = FindObjectOfType<UIController>();
        _uiInfo = FindObjectOfType<UIInfo>();
        _uiViewCoin = FindObjectOfType<UIViewCoin>();
        _uiAnimator = GetComponent<UIAnimator>();
        _playerController = FindObjectOfType<PlayerController>();
        // Assumes the PlayerController carries a SpriteRenderer. UpdateShop below uses it right
        // away, and it also needs SaveGameController.Instance to be ready during this Awake.
        _spriteRenderer = _playerController.GetComponent<SpriteRenderer>();

        UpdateShop();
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

        _rewardAdButtonTransform.DOScale(Vector3.one, 0f);

        UpdateShop();
        _uiController.PushUI(UIController.UIType.Shop);
    }

    public void Hide(bool hideUIBackground)
    {
        if (hideUIBackground)
        {
            _uiAnimator.HideBackgroundAnimation();
        }
        _uiAnimator.HideAnimation();

        _rewardAdButtonTransform.DOScale(Vector3.zero, 0f);

        _uiController.PopUI();
    }

    public void UpdateShop()
    {
        // The skin count comes from the button array; the saved owned-flags array is sized from it
        // only during first-run initialization below.
        var numberOfSkins = _purchaseEquipButtonArray.Length;

        // Only when purchase menu opens the very first time, buy and equip the first skin.
        if (!SaveGameController.Instance.SaveGameData.SkinsMenuUpdatedBefore)
        {
            // With 7 buttons this gives an array of one true followed by six false, with Green
            // equipped.
            SaveGameController.Instance.SaveGameData.SkinsOwnedBoolArray = new bool[numberOfSkins];
            SaveGameController.Instance.SaveGameData.SkinsOwnedBoolArray[0] = true;
            for (var i = 1; i < numberOfSkins; i++)
            {
                SaveGameController.Instance.SaveGameData.SkinsOwnedBoolArray[i] = false;
            }
            SaveGameController.Instance.SaveGameData.CurrentSkin = SaveGameData.Skin.Green;
            SaveGameController.Instance.SaveGameData.SkinsMenuUpdatedBefore = true;
        }

        // Fixed mapping from the saved Skin value to an array index: Green 0, Red 1, Yellow 2,
        // Purple 3, Teal 4, Orange 5, Pink 6; PurchaseEquipSkin uses the same mapping in reverse.
        // The matched skin gets its color on the player, a disabled button labelled Equipped, and
        // becomes the trail index. If no branch matches, currentSkin stays 0, so the loop below
        // skips index 0 without styling it.
        var currentSkin = 0;

        // Set the skin equipped:
        if (SaveGameController.Instance.SaveGameData.CurrentSkin == SaveGameData.Skin.Green)
        {
            currentSkin = 0;
            _spriteRenderer.color = _skinColorArray[currentSkin];
            _purchaseEquipButtonArray[currentSkin].interactable = false;
            _purchaseEquipButtonTextMeshProUguiArray[currentSkin].text = "Equipped";
            _trailRendererIndex = currentSkin;
        }
        else if (SaveGameController.Instance.SaveGameData.CurrentSkin == SaveGameData.Skin.Red)
        {
            currentSkin = 1;
            _spriteRenderer.color = _skinColorArray[currentSkin];
            _purchaseEquipButtonArray[currentSkin].interactable = false;
            _purchaseEquipButtonTextMeshProUguiArray[currentSkin].text = "Equipped";
            _trailRendererIndex = currentSkin;
        }
        else if (SaveGameController.Instance.SaveGameData.CurrentSkin == SaveGameData.Skin.Yellow)
        {
            currentSkin = 2;
            _spriteRenderer.color = _skinColorArray[currentSkin];
            _purchaseEquipButtonArray[currentSkin].interactable = false;
            _purchaseEquipButtonTextMeshProUguiArray[currentSkin].text = "Equipped";
            _trailRendererIndex = currentSkin;
        }
        else if (SaveGameController.Instance.SaveGameData.CurrentSkin == SaveGameData.Skin.Purple)
        {
            currentSkin = 3;
            _spriteRenderer.color = _skinColorArray[currentSkin];
            _purchaseEquipButtonArray[currentSkin].interactable = false;
            _purchaseEquipButtonTextMeshProUguiArray[currentSkin].text = "Equipped";
            _trailRendererIndex = currentSkin;
        }
        else if (SaveGameController.Instance.SaveGameData.CurrentSkin == SaveGameData.Skin.Teal)
        {
            currentSkin = 4;
            _spriteRenderer.color = _skinColorArray[currentSkin];
            _purchaseEquipButtonArray[currentSkin].interactable = false;
            _purchaseEquipButtonTextMeshProUguiArray[currentSkin].text = "Equipped";
            _trailRendererIndex = currentSkin;
        }
        else if (SaveGameController.Instance.SaveGameData.CurrentSkin == SaveGameData.Skin.Orange)
        {
            currentSkin = 5;
            _spriteRenderer.color = _skinColorArray[currentSkin];
            _purchaseEquipButtonArray[currentSkin].interactable = false;
            _purchaseEquipButtonTextMeshProUguiArray[currentSkin].text = "Equipped";
            _trailRendererIndex = currentSkin;
        }
        else if (SaveGameController.Instance.SaveGameData.CurrentSkin == SaveGameData.Skin.Pink)
        {
            currentSkin = 6;
            _spriteRenderer.color = _skinColorArray[currentSkin];
            _purchaseEquipButtonArray[currentSkin].interactable = false;
            _purchaseEquipButtonTextMeshProUguiArray[currentSkin].text = "Equipped";
            _trailRendererIndex = currentSkin;
        }

        // Setup rest of the skins.
        for (var i = 0; i < numberOfSkins; i++)
        {
            // Every other skin gets an enabled button, labelled Equip if owned or Purchase if not;
            // this is also what re-enables the button of a previously equipped skin.
            if (i != currentSkin)
            {
                if (SaveGameController.Instance.SaveGameData.SkinsOwnedBoolArray[i])
                {
                    _purchaseEquipButtonArray[i].interactable = true;
                    _purchaseEquipButtonTextMeshProUguiArray[i].text = "Equip";
                }
                else
                {
                    _purchaseEquipButtonTextMeshProUguiArray[i].text = "Purchase";
                    _purchaseEquipButtonArray[i].interactable = true;
                }
            }
        }

        // Update the purchase price text fields:
        for (var i = 1; i < numberOfSkins; i++)
        {
            // The loop starts at 1, so index 0, the skin granted on first run, never has its price
            // label set here.
            _purchasePriceTextMeshProUguiArray[i].text = _purchasePriceIntArray[i].ToString();
        }

        // Saves on every refresh, including the first-run initialization above.
        SaveGameController.Instance.SaveGame();
    }

    /// <summary>
    /// skinNumber indexes the arrays and the saved owned flags; a value outside the owned array
    /// throws on the first check.
    /// </summary>
    public void PurchaseEquipSkin(int skinNumber)
    {
        AudioController.Instance.PlayButtonClickSoundEffect();

        // If already purchased the equip it:
        if (SaveGameController.Instance.SaveGameData.SkinsOwnedBoolArray[skinNumber])
        {
            // Only changes CurrentSkin; UpdateShop at the end applies the color, label and trail
            // index.
            if (skinNumber == 0)
            {
                SaveGameController.Instance.SaveGameData.CurrentSkin = SaveGameData.Skin.Green;
            }
            else if (skinNumber == 1)
            {
                SaveGameController.Instance.SaveGameData.CurrentSkin = SaveGameData.Skin.Red;
            }
            else if (skinNumber == 2)
            {
                SaveGameController.Instance.SaveGameData.CurrentSkin = SaveGameData.Skin.Yellow;
            }
            else if (skinNumber == 3)
            {
                SaveGameController.Instance.SaveGameData.CurrentSkin = SaveGameData.Skin.Purple;
            }
            else if (skinNumber == 4)
            {
                SaveGameController.Instance.SaveGameData.CurrentSkin = SaveGameData.Skin.Teal;
            }
            else if (skinNumber == 5)
            {
                SaveGameController.Instance.SaveGameData.CurrentSkin = SaveGameData.Skin.Orange;
            }
            else if (skinNumber == 6)
            {
                SaveGameController.Instance.SaveGameData.CurrentSkin = SaveGameData.Skin.Pink;
            }
        }
            // If we can afford it, then buy it and equip it:
        else if (SaveGameController.Instance.SaveGameData.Coin >= _purchasePriceIntArray[skinNumber])
        {
            // Buying only deducts coins through UIViewCoin and marks the skin owned. CurrentSkin
            // is unchanged, so after the refresh this skin's button reads Equip and a second press
            // equips it. With 300 coins and a price of 200 the check above passes; with 150 coins
            // it fails and the dialog opens.
            _uiViewCoin.DecreaseCoinByAmount(_purchasePriceIntArray[skinNumber]);
            SaveGameController.Instance.SaveGameData.SkinsOwnedBoolArray[skinNumber] = true;
            SaveGameController.Instance.SaveGame();

            // Analytics event names follow the index in ordinal words, from First for 0 to Seventh
            // for 6; other indices send no event.
            if (skinNumber == 0)
            {
                UnityAnalyticsController.Instance.TriggerEvent("UIShopFirstItemBought");
            }
            else if (skinNumber == 1)
            {
                UnityAnalyticsController.Instance.TriggerEvent("UIShopSecondItemBought");
            }
            else if (skinNumber == 2)
            {
                UnityAnalyticsController.Instance.TriggerEvent("UIShopThirdItemBought");
            }
            else if (skinNumber == 3)
            {
                UnityAnalyticsController.Instance.TriggerEvent("UIShopFourthItemBought");
            }
            else if (skinNumber == 4)
            {
                UnityAnalyticsController.Instance.TriggerEvent("UIShopFifthItemBought");
            }
            else if (skinNumber == 5)
            {
                UnityAnalyticsController.Instance.TriggerEvent("UIShopSixthItemBought");
            }
            else if (skinNumber == 6)
            {
                UnityAnalyticsController.Instance.TriggerEvent("UIShopSeventhItemBought");
            }
        }
        // Not affordable:
        else
        {
            // Opens the info dialog for a failed purchase; no coins are deducted and no skin is
            // marked owned.
            _uiInfo.FailedCoinPurchase();
        }
        // Runs on all three paths, so the shop and the player's color match the save data after
        // every press.
        UpdateShop();
    }

    public void ResetShop()
    {
        // Defers the refresh by one second through Invoke, which looks the method up by name;
        // nameof keeps that name in step if the method is renamed.
        Invoke(nameof(UpdateShop), 1.0f);
    }
}

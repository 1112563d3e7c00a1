/*
 * Runs as a single static Instance. Show and hide calls switch its panels, and opening the details
 * panel hooks the main menu's back button to close it. A buy works in two steps:
 * ShowBuyConfirmationPanel stores the item, then ConfirmBuy charges for it, saves it, unlocks it
 * and finally calls OnBuyItem.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

/**
 * class AccountMenu
 * The account panel of the menu: the player's details, the buy confirmation of a hangar item (its confirm button calls
 * ConfirmBuy), the "not enough credits" warning and the disconnected message.
 */
public class AccountMenu : MonoBehaviour
{
    public static AccountMenu Instance;

    public delegate void BuyItemDelegate();
    //what the hangar does once the item is bought
    public BuyItemDelegate OnBuyItem;

    [SerializeField]
    [Header("Panels")]
    private GameObject _accountDetailsPanel;
    [SerializeField]
    private GameObject _buyConfirmationPanel;
    [SerializeField]
    private GameObject _warningPanel;
    [SerializeField]
    private GameObject _disconnectPanel;

    [SerializeField]
    [Header("Texts")]
    private TextMeshProUGUI _displayNameText;
    [SerializeField]
    private TextMeshProUGUI _itemNameText;
    [SerializeField]
    private TextMeshProUGUI _itemCostText;

    /// <summary>
    /// Set by ShowBuyConfirmationPanel and read by ConfirmBuy.
    /// </summary>
    private AntigravItem _itemToBuy;

    public bool AccountDetailsPanelVisible { get; private set; }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            // Destroys the whole duplicate game object, not just this component.
            Destroy(gameObject);
        }
    }

    public void SetDisplayNameText(string displayName)
    {
        _displayNameText.text = displayName;
    }

    public void ShowAccountdetailsPanel()
    {
        _accountDetailsPanel.SetActive(true);
        AccountDetailsPanelVisible = true;
        // The back button now runs HideAccountPanel, which clears this delegate again and restores
        // the basic interface.
        MainMenuScreenBehaviour.Instance.backDelegate = new MainMenuScreenBehaviour.BackButtonDelegate(HideAccountPanel);
    }

    public void HideAccountPanel()
    {
        _accountDetailsPanel.SetActive(false);
        AccountDetailsPanelVisible = false;
        MainMenuScreenBehaviour.Instance.backDelegate = null;
        MainMenuScreenBehaviour.Instance.ShowBasicInterface();
    }

    public void ShowBuyConfirmationPanel(AntigravItem item)
    {
        _itemToBuy = item;
        _itemNameText.text = item.ItemName;
        _itemCostText.text = GameManager.AddDotsToCredits(item.ItemCost.ToString());
        // Hides any earlier "not enough credits" warning so it does not stay open over the new
        // confirmation.
        _warningPanel.SetActive(false);
        _buyConfirmationPanel.SetActive(true);
    }

    public void ShowWarningPanel()
    {
        _buyConfirmationPanel.SetActive(false);
        _warningPanel.SetActive(true);
    }

    public void DisplayDisconnectPanel()
    {
        _disconnectPanel.SetActive(true);
    }

    /// <summary>
    /// Buys the item of the confirmation panel: takes its cost from the credits (online through the GameSparks purchase),
    /// unlocks it, keeps it among the bought virtual goods and lets the hangar select it.
    /// </summary>
    public void ConfirmBuy()
    {
        _buyConfirmationPanel.SetActive(false);
        // Null when no item was shown, or when the shown item has already been bought.
        if (_itemToBuy == null)
        {
            return;
        }
        // Checks against the locally saved credits. For example, a cost of 5000 against 4000
        // credits shows the warning and returns before the clear below, so the item stays stored.
        if (_itemToBuy.ItemCost > SaveManager.GetCredits())
        {
            ShowWarningPanel();
            return;
        }

        AntigravItem item = _itemToBuy;
        // Cleared before buying, so a repeated confirm returns at the null check.
        _itemToBuy = null;

        if (GamesparksManager.Instance != null && GamesparksManager.Instance.IsOnline)
        {
            // The online purchase runs as a coroutine that is not waited on. The local credits
            // below are reduced at once, e.g. 12000 credits minus a 5000 cost saves 7000.
            GamesparksManager.Instance.StartCoroutine(GamesparksManager.Instance.BuyItem(item.VirtualGoodName));
        }
        SaveManager.SaveCredits(SaveManager.GetCredits() - item.ItemCost);

        IDictionary<string, object> virtualGoods = SaveManager.GetVirtualsGoods();
        // No goods saved yet, so a new map is started.
        if (virtualGoods == null)
        {
            virtualGoods = new Dictionary<string, object>();
        }
        if (!string.IsNullOrEmpty(item.VirtualGoodName))
        {
            // Items without a virtual good name are still charged and unlocked, only not stored
            // here.
            virtualGoods[item.VirtualGoodName] = 1;
        }
        SaveManager.SaveVirtualsGoods(virtualGoods);
        SaveManager.SaveAll();

        ItemDatabase.Instance.UnlockItem(item);
        if (PlayerDetailsCanvas.Instance != null)
        {
            PlayerDetailsCanvas.Instance.Credits = SaveManager.GetCredits();
        }

        AchievementManager.UnlockAchievement(Achievement.BuyFirstItem);
        // Every buy unlocks BuyFirstItem. Ship items numbered 1 and 2 also unlock the second and
        // third ship achievements.
        if (item is AntigravShipItem && item.ItemNr == 1)
        {
            AchievementManager.UnlockAchievement(Achievement.BuySecondShip);
        }
        if (item is AntigravShipItem && item.ItemNr == 2)
        {
            AchievementManager.UnlockAchievement(Achievement.BuyThirdShip);
        }
        // Runs after UnlockItem so this purchase counts toward all items unlocked.
        if (ItemDatabase.Instance.CheckAllUnlocked())
        {
            AchievementManager.UnlockAchievement(Achievement.BuyAllItems);
        }

        // Runs last, so the hangar already sees the item saved and unlocked.
        if (OnBuyItem != null)
        {
            OnBuyItem();
        }
    }
}

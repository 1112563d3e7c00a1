/*
 * Drives a ship customization menu in Unity UI. Two tab buttons, configuration and appearance,
 * each spawn a row of group sub buttons, and each sub button fills a grid with item buttons taken
 * from the shared item database. GenerateButtons rebuilds the sub buttons and calls
 * ItemGroupClick, which moves the camera, picks the ship part and calls the matching
 * Generate...List. Every list clears the grid, sets its layout, counts collected against total
 * items and wires click listeners that apply the item through ConfigureShip and save the config as
 * JSON in PlayerPrefs. Locked items open the account panel instead, and after a purchase the list
 * is rebuilt and the bought entry is clicked. Navigation between tabs, sub buttons, grid, back and
 * preview buttons is relinked after each rebuild, and the stat methods color bars against a
 * baseline taken from the current config.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public partial class ItemManager : MonoBehaviour
{
    /// <summary>
    /// Normal color of a button that is not selected; ColorButton and SelectItemButtonColor both
    /// restore an unselected button to this color and the highlight color below.
    /// </summary>
    [SerializeField]
    private Color _buttonColor;
    [SerializeField]
    private Color _buttonHighlightColor;
    /// <summary>
    /// Normal color that ColorButton gives the active tab and the active sub button. The highlight
    /// color on the next field is shared by selected tabs, selected sub buttons and selected grid
    /// items.
    /// </summary>
    [SerializeField]
    private Color _selectedButtonColor;
    [SerializeField]
    private Color _selectedButtonHighlightColor;
    /// <summary>
    /// Normal color SelectItemButtonColor gives the grid item that matches the current config or
    /// was last clicked.
    /// </summary>
    [SerializeField]
    private Color _itemSelectionColor;
    [SerializeField]
    [Header("Values")]
    private float _maxStatValue = 6f;

    [SerializeField]
    [Header("Database")]
    private GameObject _ItemDatabase;

    /// <summary>
    /// Grid cell prefabs: _itemPrefab is used by the four-column color lists, _itemMidPrefab by the
    /// three-column skin list and _itemLongPrefab by the one-column ship, wing, trans and plating
    /// lists. Each must carry an ItemPrefabSpawner, whose ItemButton, ItemName, ItemImage and
    /// IsLocked members the list methods fill in.
    /// </summary>
    [SerializeField]
    [Header("Item prefabs")]
    private GameObject _itemPrefab;

    [SerializeField]
    private GameObject _itemMidPrefab;

    [SerializeField]
    private GameObject _itemBigPrefab;

    [SerializeField]
    private GameObject _itemLongPrefab;

    /// <summary>
    /// Spawned once per visible item group by CreateNewButtons. It must carry GroupButtonSpawner,
    /// Button and EventTrigger components, because that method reads all three without checks.
    /// </summary>
    [SerializeField]
    private GameObject _subButtonPrefab;

    /// <summary>
    /// Reset to 1 by ItemGroupClick whenever a different group opens, so a new list does not keep
    /// the scroll position of the previous one.
    /// </summary>
    [SerializeField]
    [Header("scrollbar")]
    private Scrollbar _scrollbar;

    /// <summary>
    /// The configuration tab; GenerateButtons recolors it, Start makes it the first tab target, and
    /// FixSubButtonNavigation links it down to the first sub button and configuration sub buttons
    /// back up to it.
    /// </summary>
    [SerializeField]
    [Header("Buttons")]
    private Button _configButton;

    /// <summary>
    /// The appearance tab, handled the same way as the configuration tab for appearance groups.
    /// </summary>
    [SerializeField]
    private Button _appearanceButton;

    /// <summary>
    /// FixItemNavigation makes the last grid row lead down to this button and points this button up
    /// to the last grid item.
    /// </summary>
    [SerializeField]
    private Button _backButton;

    /// <summary>
    /// Also pointed up to the last grid item by FixItemNavigation, like the back button.
    /// </summary>
    [SerializeField]
    private Selectable _previewButton;

    /// <summary>
    /// Start reads ConfigureShip and Dissolve_Behaviour from this object; all part, skin and color
    /// changes go through that ConfigureShip.
    /// </summary>
    [Header("Ship")]
    [SerializeField]
    private GameObject _ship;

    /// <summary>
    /// Stat window objects. Start reads a StatsSettingBar from each of them, except _pickupStorage,
    /// which carries StatsSettingPickups.
    /// </summary>
    [SerializeField]
    [Header("Stats Window")]
    private GameObject _acceleration;

    [SerializeField]
    private GameObject _handling;

    [SerializeField]
    private GameObject _hullStrength;

    [SerializeField]
    private GameObject _pickupStorage;

    [SerializeField]
    private GameObject _shieldTime;

    /// <summary>
    /// Parent of every grid item, and holder of the GridLayoutGroup that SetLayout resizes.
    /// </summary>
    [SerializeField]
    [Header("Content Group")]
    private Transform _itemContentGroup;

    /// <summary>
    /// Parent that CreateNewButtons puts each new sub button under.
    /// </summary>
    [SerializeField]
    private Transform _subButtonGroup;

    /// <summary>
    /// Header texts filled by SetItemHeader: the localized group name, and the collected/total
    /// count.
    /// </summary>
    [SerializeField]
    [Header("Item Header Components")]
    private TextMeshProUGUI _itemGroupNameText;

    [SerializeField]
    private TextMeshProUGUI _itemCollectionText;

    /// <summary>
    /// Its MenuScreenCamera gets a camera state for each group in ItemGroupClick and a refresh
    /// state in RefreshHangar.
    /// </summary>
    [SerializeField]
    [Header("Camera")]
    private GameObject _rotatingCam;   
    
    /// <summary>
    /// Shown by BuyItem. Its OnBuyItem callback is replaced on each click of a locked item with a
    /// delegate that rebuilds the list after the purchase.
    /// </summary>
    public AccountMenu AccountPanel;
    
    /// <summary>
    /// Column count of the grid. SetLayout overwrites it for each list, and FixItemNavigation
    /// derives rows and columns from it, so SetLayout must run before navigation is relinked.
    /// </summary>
    private int _itemColumns = 4;

    /// <summary>
    /// Edge length that SetLayout divides to get cell sizes.
    /// </summary>
    private int _fullGridSize = 360;
    
    /// <summary>
    /// Number of the open group, or -1 before ItemGroupClick first runs. ItemGroupClick ignores a
    /// request for the group already open, and its Ship case skips camera and part setup while this
    /// is still -1.
    /// </summary>
    private int _currentGroup = -1;
    /// <summary>
    /// Tab last built by GenerateButtons. The -1 start value makes the first call always build, and
    /// later calls for the same tab are skipped unless ignoreCheck is set.
    /// </summary>
    private int _currentType = -1;

    /// <summary>
    /// Counters set to zero by DestroyCurrentSpawns. A list raises the total once per visible item
    /// and the collected count once per unlocked item, then passes both to SetItemHeader.
    /// </summary>
    private int _itemCollectionTotal;
    private int _itemsCollected;    
    
    private ConfigureShip _configShip;
    private ItemDatabaseData _itemData;
    private MenuScreenCamera _menuScreenCamera;

    /// <summary>
    /// Grid items in the order navigation treats as grid order. Index 0 is the first cell, which
    /// sub buttons lead down to, and the last index is what the back and preview buttons lead up
    /// to.
    /// </summary>
    private List<GameObject> _generatedAntigravItems = new List<GameObject>();
    /// <summary>
    /// Sub buttons in spawn order, which follows the order of AntigravItemGroupList; index 0 is
    /// what the tabs lead down to.
    /// </summary>
    private List<GameObject> _generatedSubButtons = new List<GameObject>();

    /// <summary>
    /// _previousSubButton is the highlighted sub button, which loses its color when another group
    /// opens and is reselected by ScrollBarUnselect. _activeButton is the highlighted grid item,
    /// which loses its color when another item is clicked.
    /// </summary>
    private Button _previousSubButton;
    private Button _activeButton;

    private Dissolve_Behaviour _ds; 

    /// <summary>
    /// Bars cached in Start from the stats window objects; the Set... stat methods fill and color
    /// them.
    /// </summary>
    private StatsSettingBar _accelerationBar;
    private StatsSettingBar _handlingBar;
    private StatsSettingBar _hullStrengthBar;
    private StatsSettingPickups _pickupStorageBar;
    private StatsSettingBar _shieldBar;


    /// <summary>
    /// Baseline stats copied from CurrentShipConfig by SetinitialStatValues. Each Set... stat
    /// method colors its bar blue when the shown value equals this baseline, green when it is above
    /// and red when it is below.
    /// </summary>
    private float _initialAccelerationValue;
    private float _initialHandelingValue;
    private float _initialHullStrengthValue;
    private int _initialPickupsValue;
    private float _initialShieldValue;

    private GridLayoutGroup _gridLayoutGroup;

    /// <summary>
    /// Item type of the open group, set by ItemGroupClick. RefreshHangar uses it to rebuild the
    /// same list.
    /// </summary>
    private AntigravItemType _currentAntigravItemType;

    /// <summary>
    /// Caches the components the menu uses and loads the saved ship config before any list reads
    /// CurrentShipConfig.
    /// </summary>
    void Start()
    {
        _accelerationBar   = _acceleration.GetComponent<StatsSettingBar>();
        _handlingBar       = _handling.GetComponent<StatsSettingBar>();
        _hullStrengthBar   = _hullStrength.GetComponent<StatsSettingBar>();
        _pickupStorageBar  = _pickupStorage.GetComponent<StatsSettingPickups>();
        _shieldBar         = _shieldTime.GetComponent<StatsSettingBar>();
        _menuScreenCamera  = _rotatingCam.GetComponent<MenuScreenCamera>();

        // The item data comes from the ItemDatabase singleton, so that instance must exist by the
        // time Start runs.
        _itemData = ItemDatabase.Instance.ItemData;
        _configShip = _ship.GetComponent<ConfigureShip>();
        // Loaded here because every list compares its items against CurrentShipConfig to pick the
        // highlighted entry and the part textures.
        _configShip.LoadConfig();

        _ds = _ship.GetComponent<Dissolve_Behaviour>();

        _gridLayoutGroup = _itemContentGroup.GetComponent<GridLayoutGroup>();

        // The configuration tab is the first target for tab switching.
        TabMoveTrigger.ActiveSelectable = _configButton.gameObject;
    }


    //when user switches between Configure Ship + Appearences
    //regenerate all of side buttons, set button group nr!
    private void CreateNewButtons(int type)
    {
        // Walks all groups in database order and keeps those whose tab type equals type. The skin
        // in the current config decides which color groups are left out.
        foreach (AntigravItemGroup group in _itemData.AntigravItemGroupList)
        {
            if ((int)group.AntigravGroupItemType == type)
            {
                // The skin is looked up by the config's SkinNr, so a skin change only affects the
                // sub buttons once they are rebuilt.
                AntigravSkinItem skin = _itemData.SkinsList[_configShip.CurrentShipConfig.SkinNr];
                // Skins with fixed colors hide all five color groups; GeneratePrimaryColorList and
                // the other color lists return with an empty grid for such skins as well.
                if (skin.ColorsNotChangeable)
                {
                    if (group.GroupName.Equals("Primary") || group.GroupName.Equals("Secondary") || group.GroupName.Equals("Decal") || group.GroupName.Equals("Dissolve") || group.GroupName.Equals("Edge"))
                    {
                        continue;
                    }
                }

                // Flat-color skins hide only Secondary and Decal, which matches the early returns
                // in GenerateSecondaryColorList and GenerateDecalColorList.
                if (skin.FlatColor)
                {
                    if (group.GroupName.Equals("Secondary") || group.GroupName.Equals("Decal"))
                    {
                        continue;
                    }
                }

                var spawnItem = Instantiate(_subButtonPrefab, Vector3.zero, Quaternion.identity);
                GroupButtonSpawner buttonSpawner = spawnItem.GetComponent<GroupButtonSpawner>();

                // The label is set through the localization component, with the group name as its
                // term rather than as raw text.
                buttonSpawner.ButtonText.GetComponent<I2.Loc.Localize>().SetTerm(group.GroupName);

                // ItemType is the key that ItemGroupClick and FixItemNavigation later match with
                // Find to locate this button.
                buttonSpawner.ItemType = group.AntigravItemType;

                // Passing false keeps the prefab's local layout values instead of keeping its
                // world position under the new parent.
                spawnItem.transform.SetParent(_subButtonGroup, false);             

                //when subbuttonclicked
                int groupNr = group.GroupNumber;
                // groupNr is a copy made in each pass of the loop, so each listener opens its own
                // group.
                spawnItem.GetComponent<Button>().onClick.AddListener(delegate
                {
                    ItemGroupClick(groupNr);
                });

                //when previewselect
                EventTrigger trigger = spawnItem.GetComponent<EventTrigger>();
                // Selecting the sub button by gamepad or keyboard opens its group just as a click
                // does. ItemGroupClick ignores the group already open, so a click that follows a
                // select does not rebuild the grid twice.
                EventTrigger.Entry entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.Select;
                entry.callback.AddListener((eventData) => { ItemGroupClick(groupNr); });
                trigger.triggers.Add(entry);

                _generatedSubButtons.Add(spawnItem);

            }
        }

    }


    //When Item Option button is clicked generate 
    //buttons for item group and select First item in Save group
    public void GenerateButtons(int type)
    {
        // A request for the tab already open is skipped, so clicking the active tab keeps the
        // current grid.
        if (type == _currentType)
        {
            return;
        }

        // A running item preview is reverted before the buttons that started it are destroyed.
        if (ItemOnMouseOver.PreviewActive)
        {
            ItemOnMouseOver.RevertPreview();
        }

        _currentType = type;

        // The old sub buttons go first, so that CreateNewButtons fills an empty list and index 0
        // is the first new button.
        DestroyCurrentSubButtons();

        // Refreshes the stat baseline from the current config before the new lists compare against
        // it.
        SetinitialStatValues();
        CreateNewButtons(type);

        // Tab 0 opens group 0 and any other tab opens group 1. ItemGroupClick only rebuilds the
        // grid when that group is not already the open one.
        if (type == 0)
        {
            ColorButton(_configButton, _appearanceButton);
            ItemGroupClick(0);
            TabMoveTrigger.ActiveSelectable = _configButton.gameObject;
        }
        else
        {
            ColorButton(_appearanceButton, _configButton);
            ItemGroupClick(1);
            TabMoveTrigger.ActiveSelectable = _appearanceButton.gameObject;
        }

        // The first sub button is highlighted and recorded as the previous one, so the next
        // ItemGroupClick removes its highlight. This needs at least one visible group for the tab.
        ColorButton(_generatedSubButtons[0].GetComponent<Button>(), null);
        _previousSubButton = _generatedSubButtons[0].GetComponent<Button>();
        TabMoveShoulders.ActiveSelectable = _generatedSubButtons[0];       
        // The tab number is cast straight to AntigravGroupItemType; FixSubButtonNavigation throws
        // for anything other than Configuration or Appearence.
        FixSubButtonNavigation((AntigravGroupItemType)type);
    }

        /// <summary>
        /// Same steps as the single-argument version, but ignoreCheck forces a rebuild of the open
        /// tab, and the method ends by relinking grid navigation. The skin list calls it with 1 and
        /// true after a skin click, because the new skin's flags change which color groups exist.
        /// Group 1 is then already open, so ItemGroupClick(1) returns without rebuilding, and the
        /// relinking here connects the unchanged grid to the new sub buttons.
        /// </summary>
        public void GenerateButtons(int type, bool ignoreCheck = false)
    {
        if (type == _currentType && !ignoreCheck)
        {
            return;
        }

        if (ItemOnMouseOver.PreviewActive)
        {
            ItemOnMouseOver.RevertPreview();
        }

        _currentType = type;

        DestroyCurrentSubButtons();

        SetinitialStatValues();
        CreateNewButtons(type);

        if (type == 0)
        {
            ColorButton(_configButton, _appearanceButton);
            ItemGroupClick(0);
            TabMoveTrigger.ActiveSelectable = _configButton.gameObject;
        }
        else
        {
            ColorButton(_appearanceButton, _configButton);
            ItemGroupClick(1);
            TabMoveTrigger.ActiveSelectable = _appearanceButton.gameObject;
        }

        ColorButton(_generatedSubButtons[0].GetComponent<Button>(), null);
        _previousSubButton = _generatedSubButtons[0].GetComponent<Button>();
        TabMoveShoulders.ActiveSelectable = _generatedSubButtons[0];       
        FixSubButtonNavigation((AntigravGroupItemType)type);
        
        // Skin is fixed here, matching the grid left open by the skin list that calls this
        // overload, so the top row leads up to the new Skin sub button.
        FixItemNavigation(AntigravItemType.Skin);
        FixSubButtonNavigationAfterClick();

    }

    /// <summary>
    /// Links sub buttons left and right in spawn order and up to the tab they belong to, then
    /// points both tabs down to the first sub button. Navigation is a struct, so each copy is
    /// edited and then assigned back to the button.
    /// </summary>
    private void FixSubButtonNavigation(AntigravGroupItemType type)
    {
        for (int i = 0; i < _generatedSubButtons.Count; i++)
        {
            Navigation subnav = _generatedSubButtons[i].GetComponent<Button>().navigation;

            // With a single sub button no left or right links are set, and the ones from the
            // prefab remain.
            if (_generatedSubButtons.Count > 1)
            {
                // The end buttons only link inward. Example with three buttons: 0 goes right to 1,
                // 1 goes left to 0 and right to 2, and 2 goes left to 1.
                if (i == 0)
                {
                    subnav.selectOnRight = _generatedSubButtons[i + 1].GetComponent<Button>();                  
                }
                else if (i == (_generatedSubButtons.Count - 1))
                {
                    subnav.selectOnLeft = _generatedSubButtons[i - 1].GetComponent<Button>();
                }
                else
                {
                    subnav.selectOnRight = _generatedSubButtons[i + 1].GetComponent<Button>();
                    subnav.selectOnLeft = _generatedSubButtons[i - 1].GetComponent<Button>();
                } 
            }

            // Only Configuration and Appearence are valid here; any other value throws
            // ArgumentOutOfRangeException before the tabs are relinked.
            switch (type)
            {
                case AntigravGroupItemType.Configuration:
                    subnav.selectOnUp = _configButton;
                    break;
                case AntigravGroupItemType.Appearence:
                    subnav.selectOnUp = _appearanceButton;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("type", type, null);
            }          

            _generatedSubButtons[i].GetComponent<Button>().navigation = subnav;
        }

        // Both tabs lead down to the same first sub button, whichever tab is open.
        Navigation confignav;

        confignav = _configButton.navigation;
        confignav.selectOnDown = _generatedSubButtons[0].GetComponent<Button>();
        _configButton.navigation = confignav;

        confignav = _appearanceButton.navigation;
        confignav.selectOnDown = _generatedSubButtons[0].GetComponent<Button>();
        _appearanceButton.navigation = confignav;

    }

    
    /// <summary>
    /// Makes down from every sub button lead to the first grid item. It reads index 0, so the grid
    /// must hold at least one item when this runs.
    /// </summary>
    private void FixSubButtonNavigationAfterClick()
    {
        for (int i = 0; i < _generatedSubButtons.Count; i++)
        {
            Navigation subnav = _generatedSubButtons[i].GetComponent<Button>().navigation;

            subnav.selectOnDown = _generatedAntigravItems[0].GetComponent<Button>();

            _generatedSubButtons[i].GetComponent<Button>().navigation = subnav;
        }
    }

    /// <summary>
    /// Relinks every grid item for a grid of _itemColumns columns filled row by row. The top row
    /// leads up to the sub button whose ItemType equals type, other rows lead up to the cell one
    /// row above, left and right links stay inside a row, and the last row leads down to the back
    /// button.
    /// </summary>
    private void FixItemNavigation(AntigravItemType type)
    {
        // With no sub buttons there is nothing for the top row to lead up to, so the whole pass is
        // skipped.
        if (_generatedSubButtons.Count == 0)
        {
            return;
        }

        for (int i = 0; i < _generatedAntigravItems.Count; i++)
        {
            Navigation itemnav = _generatedAntigravItems[i].GetComponent<Button>().navigation;

            // The first _itemColumns items form the top row.
            if (i < _itemColumns)
            {
                // Each case finds the sub button spawned for that item type, so the top row always
                // leads back to the group that is open.
                switch (type)
                {
                    case AntigravItemType.Ship:
                        itemnav.selectOnUp = _generatedSubButtons.Find(x => x.GetComponent<GroupButtonSpawner>().ItemType == AntigravItemType.Ship).GetComponent<Button>();
                        break;
                    case AntigravItemType.Skin:
                        itemnav.selectOnUp = _generatedSubButtons.Find(x => x.GetComponent<GroupButtonSpawner>().ItemType == AntigravItemType.Skin).GetComponent<Button>();
                        break;
                    case AntigravItemType.Wing:
                        itemnav.selectOnUp = _generatedSubButtons.Find(x => x.GetComponent<GroupButtonSpawner>().ItemType == AntigravItemType.Wing).GetComponent<Button>();
                        break;
                    case AntigravItemType.Trans:
                        itemnav.selectOnUp = _generatedSubButtons.Find(x => x.GetComponent<GroupButtonSpawner>().ItemType == AntigravItemType.Trans).GetComponent<Button>();
                        break;
                    case AntigravItemType.Plating:
                        itemnav.selectOnUp = _generatedSubButtons.Find(x => x.GetComponent<GroupButtonSpawner>().ItemType == AntigravItemType.Plating).GetComponent<Button>();
                        break;
                    case AntigravItemType.PrimColor:
                        itemnav.selectOnUp = _generatedSubButtons.Find(x => x.GetComponent<GroupButtonSpawner>().ItemType == AntigravItemType.PrimColor).GetComponent<Button>();
                        break;
                    case AntigravItemType.SecColor:
                        itemnav.selectOnUp = _generatedSubButtons.Find(x => x.GetComponent<GroupButtonSpawner>().ItemType == AntigravItemType.SecColor).GetComponent<Button>();
                        break;
                    case AntigravItemType.DecalColor:
                        itemnav.selectOnUp = _generatedSubButtons.Find(x => x.GetComponent<GroupButtonSpawner>().ItemType == AntigravItemType.DecalColor).GetComponent<Button>();
                        break;
                    case AntigravItemType.Disolve:
                        itemnav.selectOnUp = _generatedSubButtons.Find(x => x.GetComponent<GroupButtonSpawner>().ItemType == AntigravItemType.Disolve).GetComponent<Button>();
                        break;
                    case AntigravItemType.Edge:
                        itemnav.selectOnUp = _generatedSubButtons.Find(x => x.GetComponent<GroupButtonSpawner>().ItemType == AntigravItemType.Edge).GetComponent<Button>();
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("type", type, null);
                }
            }
            else
            {
                // Example with 4 columns: item 6 leads up to item 2.
                itemnav.selectOnUp = _generatedAntigravItems[i - _itemColumns].GetComponent<Button>();
            }

            // Column 0 only links right, and only when a next item exists, while the last column
            // only links left, so rows do not wrap into each other.
            if ((i % _itemColumns) == 0)
            {
                if ((i + 1) <= (_generatedAntigravItems.Count - 1))
                {
                    itemnav.selectOnRight = _generatedAntigravItems[i + 1].GetComponent<Button>();
                }
                
            }
            else if ((i % _itemColumns) == (_itemColumns - 1))
            {
                itemnav.selectOnLeft = _generatedAntigravItems[i - 1].GetComponent<Button>();
            }
            else if (_itemColumns == 1)
            {
                itemnav.selectOnRight = null;
                itemnav.selectOnLeft = null;
            }
            else
            {
                // Middle columns link both ways; the right link is skipped for the final item of a
                // short last row.
                if ((i + 1) <= (_generatedAntigravItems.Count - 1))
                {
                    itemnav.selectOnRight = _generatedAntigravItems[i + 1].GetComponent<Button>();
                }
                
                itemnav.selectOnLeft = _generatedAntigravItems[i - 1].GetComponent<Button>();
            }
            
            // temp is the index of the last row. Example: 10 items in 4 columns gives (10 - 1) / 4
            // = 2, so items 8 and 9 lead down to the back button.
            int temp = (_generatedAntigravItems.Count - 1) / _itemColumns;
            
            if ((i / _itemColumns) == temp)
            {
                itemnav.selectOnDown = _backButton;
            }
            else
            {
                // Items above the last row link down one row when that cell exists. With 10 items
                // in 4 columns, item 5 leads down to item 9, while item 6 gets no down link here
                // because index 10 is past the end.
                if ((i + _itemColumns) <= (_generatedAntigravItems.Count - 1))
                {
                    itemnav.selectOnDown = _generatedAntigravItems[i + _itemColumns].GetComponent<Button>();
                }
            }

            // The edited struct is written back, otherwise the button keeps its old links.
            _generatedAntigravItems[i].GetComponent<Button>().navigation = itemnav;
            
            Navigation nav;

            // The back and preview buttons both lead up to the last item. This runs in every pass
            // of the loop and each pass gives the same result.
            nav = _backButton.navigation;
            nav.selectOnUp = _generatedAntigravItems[_generatedAntigravItems.Count - 1].GetComponent<Button>();
            _backButton.navigation = nav;
            
            nav = _previewButton.navigation;
            nav.selectOnUp = _generatedAntigravItems[_generatedAntigravItems.Count - 1].GetComponent<Button>();
            _previewButton.navigation = nav;

        }
    }



    /// <summary>
    /// Sets the column count and derives the cell size from _fullGridSize with integer division: 3
    /// columns give 120 by 120 cells, 4 give 90 by 90, and 1 column gives a wide 360 by 120 cell.
    /// </summary>
    public void SetLayout(int itemsPerColumn)
    {
        // Kept equal to constraintCount, because FixItemNavigation derives rows and columns from
        // this field and not from the layout.
        _itemColumns = itemsPerColumn;

        _gridLayoutGroup.constraintCount = itemsPerColumn;

        if (itemsPerColumn == 1)
        {
            _gridLayoutGroup.cellSize = new Vector2(_fullGridSize / itemsPerColumn, _fullGridSize / 3);
        }
        else
        {
            _gridLayoutGroup.cellSize = new Vector2(_fullGridSize / itemsPerColumn, _fullGridSize / itemsPerColumn);
        }
    }

    /// <summary>
    /// Makes the highlighted sub button the target of shoulder-button tab moves; does nothing
    /// before any group has been opened.
    /// </summary>
    public void ActivateTabSubButton() {
        if (_previousSubButton == null) {
            return;
        }
        TabMoveShoulders.ActiveSelectable = _previousSubButton.gameObject;
    }

    /// <summary>
    /// Opens a group. It reverts a running preview, sets the camera state and the selected ship
    /// part, builds the list for the group, highlights its sub button and relinks navigation. A
    /// call for the group already open does nothing.
    /// </summary>
    public void ItemGroupClick(int groupNr)
    {
        if (groupNr != _currentGroup)
        {
            if (ItemOnMouseOver.PreviewActive)
            {
                ItemOnMouseOver.RevertPreview();
            }

            // Default highlight target. It is kept for the first Ship opening, where no Find is
            // done.
            GameObject spawnButton = _generatedSubButtons[0];
            
            // Dissolve switching is turned off here for every group and turned back on only by the
            // Disolve case.
            _ds.ActivateDisolveSwitcher = false;
            
            _scrollbar.value = 1;
            
            // Group numbers are used directly as AntigravItemType values, and _currentGroup below
            // gets the same number as each case.
            _currentAntigravItemType = (AntigravItemType)groupNr;
            
            switch ((AntigravItemType)groupNr)
            {
                case AntigravItemType.Ship:
                    // On the very first opening, while _currentGroup is still -1, the Ship case
                    // leaves visibility, camera and part selection as they are and only builds the
                    // list.
                    if (_currentGroup != -1)
                    {
                        _ds.MakeVisible();
                        spawnButton = _generatedSubButtons.Find(x => x.GetComponent<GroupButtonSpawner>().ItemType == AntigravItemType.Ship);
                        _menuScreenCamera.CurrentCamState = camState.ZoomOutCustomizationPositioning;
                        _configShip.RemoveSelection();
                        _configShip.SelectPart(SelectedPart.Ship);
                    }

                    _currentGroup = 0;
                    GenerateShipList(groupNr);
                    break;

                // Skin and the color cases zoom out and select no part, while the wing, trans and
                // plating cases zoom in on their part and select it.
                case AntigravItemType.Skin:
                    _currentGroup = 1;
                    _ds.MakeVisible();
                    spawnButton = _generatedSubButtons.Find(x => x.GetComponent<GroupButtonSpawner>().ItemType == AntigravItemType.Skin);
                    _menuScreenCamera.CurrentCamState = camState.ZoomOutCustomizationPositioning;
                    _configShip.RemoveSelection();
                    _configShip.SelectPart(SelectedPart.None);
                    GenerateSkinsList(groupNr);
                    break;

                case AntigravItemType.Wing:
                    _currentGroup = 2;
                    _ds.MakeVisible();
                    spawnButton = _generatedSubButtons.Find(x => x.GetComponent<GroupButtonSpawner>().ItemType == AntigravItemType.Wing);
                    _menuScreenCamera.CurrentCamState = camState.ZoomInWingPositioning;
                    _configShip.RemoveSelection();
                    _configShip.SelectPart(SelectedPart.Wing);
                    GenerateWingList(groupNr);
                    break;

                case AntigravItemType.Trans:
                    _currentGroup = 3;
                    _ds.MakeVisible();
                    spawnButton = _generatedSubButtons.Find(x => x.GetComponent<GroupButtonSpawner>().ItemType == AntigravItemType.Trans);
                    _menuScreenCamera.CurrentCamState = camState.ZoomInTransPosistioning;
                    _configShip.RemoveSelection();
                    _configShip.SelectPart(SelectedPart.Trans);
                    GenerateTransList(groupNr);
                    break;

                case AntigravItemType.Plating:
                    _currentGroup = 4;
                    _ds.MakeVisible();
                    spawnButton = _generatedSubButtons.Find(x => x.GetComponent<GroupButtonSpawner>().ItemType == AntigravItemType.Plating);
                    _menuScreenCamera.CurrentCamState = camState.ZoomInPlatingPositioning;
                    _configShip.RemoveSelection();
                    _configShip.SelectPart(SelectedPart.Plating);
                    GeneratePlatingList(groupNr);
                    break;

                case AntigravItemType.PrimColor:
                    _currentGroup = 5;
                    _ds.MakeVisible();
                    spawnButton = _generatedSubButtons.Find(x => x.GetComponent<GroupButtonSpawner>().ItemType == AntigravItemType.PrimColor);
                    _menuScreenCamera.CurrentCamState = camState.ZoomOutCustomizationPositioning;
                    _configShip.RemoveSelection();
                    _configShip.SelectPart(SelectedPart.None);
                    GeneratePrimaryColorList(groupNr);
                    break;

                case AntigravItemType.SecColor:
                    _currentGroup = 6;
                    _ds.MakeVisible();
                    spawnButton = _generatedSubButtons.Find(x => x.GetComponent<GroupButtonSpawner>().ItemType == AntigravItemType.SecColor);
                    _menuScreenCamera.CurrentCamState = camState.ZoomOutCustomizationPositioning;
                    _configShip.RemoveSelection();
                    _configShip.SelectPart(SelectedPart.None);
                    GenerateSecondaryColorList(groupNr);
                    break;

                case AntigravItemType.DecalColor:
                    _currentGroup = 7;
                    _ds.MakeVisible();
                    spawnButton = _generatedSubButtons.Find(x => x.GetComponent<GroupButtonSpawner>().ItemType == AntigravItemType.DecalColor);
                    _menuScreenCamera.CurrentCamState = camState.ZoomOutCustomizationPositioning;
                    _configShip.RemoveSelection();
                    _configShip.SelectPart(SelectedPart.None);
                    GenerateDecalColorList(groupNr);
                    break;

                // The only case without MakeVisible, and the only one that turns the dissolve
                // switcher on.
                case AntigravItemType.Disolve:
                    _currentGroup = 8;
                    spawnButton = _generatedSubButtons.Find(x => x.GetComponent<GroupButtonSpawner>().ItemType == AntigravItemType.Disolve);
                    _menuScreenCamera.CurrentCamState = camState.ZoomOutCustomizationPositioning;
                    _configShip.RemoveSelection();
                    _configShip.SelectPart(SelectedPart.None);
                    _ds.ActivateDisolveSwitcher = true;
                    GenerateDisolveColorList(groupNr);
                    break;

                case AntigravItemType.Edge:
                    _currentGroup = 9;
                    _ds.MakeVisible();
                    spawnButton = _generatedSubButtons.Find(x => x.GetComponent<GroupButtonSpawner>().ItemType == AntigravItemType.Edge);
                    _menuScreenCamera.CurrentCamState = camState.ZoomOutCustomizationPositioning;
                    _configShip.RemoveSelection();
                    _configShip.SelectPart(SelectedPart.None);
                    GenerateEdgeColorList(groupNr);
                    break;

                // A number outside the ten cases throws after the preview, the scrollbar, the
                // dissolve switcher and _currentAntigravItemType have already been changed.
                default:
                    throw new ArgumentOutOfRangeException("groupNr", groupNr, null);
            }

            // Highlights the new sub button and removes the previous one's highlight. On first use
            // _previousSubButton is null, and only the new button is colored.
            ColorButton(spawnButton.GetComponent<Button>(), _previousSubButton);

            _previousSubButton = spawnButton.GetComponent<Button>();
            TabMoveShoulders.ActiveSelectable = spawnButton;

            // Navigation is relinked after the list exists, because both methods index the new
            // grid items.
            FixSubButtonNavigationAfterClick();
            FixItemNavigation((AntigravItemType)groupNr);

        }

    }

    /// <summary>
    /// Lists the visible skins of the current ship in a three-column grid. An unlocked skin's click
    /// applies a whole look: the ship mesh with this skin's textures, the fitted wing, trans and
    /// plating given this skin's part textures, then the skin's colors, dissolve and edge.
    /// Listeners run in the order they are added.
    /// </summary>
    public void GenerateSkinsList(int groupNum)
    {
        DestroyCurrentSpawns();
        SetLayout(3);
        foreach (var item in _itemData.SkinsList)
        {
            // Only skins whose ShipNr matches the ship in the current config are listed.
            if (item.ShipNr == _configShip.CurrentShipConfig.ShipNr)
            {
                if (item.IsInvisibleToPlayer)
                {
                    continue;
                }

                // Counted before the lock check, so the total includes locked skins while the
                // collected count includes only unlocked ones.
                _itemCollectionTotal++;

                var spawnItem = Instantiate(_itemMidPrefab, Vector3.zero, Quaternion.identity);
                ItemPrefabSpawner itemPrefabSpawn = spawnItem.GetComponent<ItemPrefabSpawner>();

                // The skin already in the config starts highlighted and sets the stat baseline.
                if (item.ItemNr == _configShip.CurrentShipConfig.SkinNr)
                {
                    _activeButton = itemPrefabSpawn.ItemButton;
                    SelectItemButtonColor(itemPrefabSpawn.ItemButton, null);
                    SetinitialStatValues();
                }

                // Added first, so the highlight moves before the apply listeners below run.
                // Clicking the active item again leaves its highlight as it is.
                itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
                {
                    if (itemPrefabSpawn.ItemButton != _activeButton)
                    {
                        SelectItemButtonColor(itemPrefabSpawn.ItemButton, _activeButton);
                        _activeButton = itemPrefabSpawn.ItemButton;
                    }
                });

                itemPrefabSpawn.transform.SetParent(_itemContentGroup, false);
                // The sibling index places the cell by hangar order rather than database order,
                // and HangarOrder is kept for the sort below.
                itemPrefabSpawn.transform.SetSiblingIndex(item.HangarOrderNumber);
                itemPrefabSpawn.HangarOrder = item.HangarOrderNumber;
                itemPrefabSpawn.ItemName.text = item.ItemName;
                itemPrefabSpawn.AntigravItem = item;

                //if user has unlocked item
                if (!item.locked)
                {
                    _itemsCollected++;

                    // Only unlocked entries hide the lock marker; locked ones keep it visible.
                    itemPrefabSpawn.IsLocked.gameObject.SetActive(false);

                    // The parts come from the current config rather than from the skin. A skin
                    // click therefore keeps the fitted wing, trans and plating and only gives them
                    // this skin's part textures, through the skin number passed below.
                    AntigravShipItem ship = _itemData.ShipList[item.ShipNr];
                    AntigravWingItem wing = _itemData.WingList[_configShip.CurrentShipConfig.WingNr];
                    AntigravTransItem trans = _itemData.TransList[_configShip.CurrentShipConfig.TransNr];
                    AntigravPlatingItem plating = _itemData.PlatingList[_configShip.CurrentShipConfig.PlatingNr];

                    GenerateShipItem(itemPrefabSpawn, ship, item.ItemNr);
                    GenerateWingItem(itemPrefabSpawn, wing, item.ShipNr, item.ItemNr, false);
                    GenerateTransItem(itemPrefabSpawn, trans, item.ShipNr, item.ItemNr, false);
                    GeneratePlatingItem(itemPrefabSpawn, plating, item.ShipNr, item.ItemNr, false);

                    // Values are copied into locals now, so each listener applies what the
                    // database held when the list was built.
                    int skinNr = item.ItemNr;
                    Texture[] decalMask = item.DecalMask;
                    itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
                    {
                        _configShip.ChangeSkin(ref decalMask, skinNr);
                    });

                    int primColNr = item.PrimaryColorNr;
                    Color primColor = _itemData.PrimColorsList[item.PrimaryColorNr].PrimaryColor;
                    float primMultiplier = _itemData.PrimColorsList[item.PrimaryColorNr].ColorMultiplier;
                    itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
                    {
                        _configShip.ChangePrimaryColor(ref primColor, primMultiplier, primColNr);
                    });

                    int secColNr = item.SecondaryColorNr;
                    Color secColor = _itemData.SecColorsList[item.SecondaryColorNr].SecondaryColor;
                    float secMultiplier = _itemData.SecColorsList[item.SecondaryColorNr].ColorMultiplier;
                    itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
                    {
                        _configShip.ChangeSecondaryColor(ref secColor, secMultiplier, secColNr);
                    });

                    int decalColNr = item.DecalColorNr;
                    Color decalColor = _itemData.DecalColorList[item.DecalColorNr].DecalColor;
                    float decalMultiplier = _itemData.DecalColorList[item.DecalColorNr].ColorMultiplier;
                    itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
                    {
                        _configShip.ChangeDecalColor(ref decalColor, decalMultiplier, decalColNr);
                    });

                    int disolveColNr = item.DisolveColorNr;
                    Color disolveColor = _itemData.DisolveColorItems[item.DisolveColorNr].DisolveColor;
                    itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
                    {
                        _configShip.ChangeDisolveColor(ref disolveColor, disolveColNr);
                    });

                    int glowEdgeNr = item.GlowEdgeItemNr;
                    Color glowEdgeColor = _itemData.GlowEdgeItems[item.GlowEdgeItemNr].EdgeGlowColor;
                    float glowEdgePulseSpeed = _itemData.GlowEdgeItems[item.GlowEdgeItemNr].EdgeGlowPulseSpeed;
                    float glowEdgeMultiplier = _itemData.GlowEdgeItems[item.GlowEdgeItemNr].EdgeGlowMultiplier;
                    float glowEdgeContrast = _itemData.GlowEdgeItems[item.GlowEdgeItemNr].EdgeGlowContrast;
                    itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
                    {
                        _configShip.ChangeGlowEdge(ref glowEdgeColor, glowEdgePulseSpeed, glowEdgeMultiplier, glowEdgeContrast, glowEdgeNr);
                    });

                    // Saving comes after every change on this click, so the stored JSON holds the
                    // full new config.
                    itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
                   {
                       SaveConfigToPrefs();
                   });

                    // The appearance sub buttons are rebuilt last, because the new skin's flags
                    // decide which color groups appear.
                    itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
                    {
                        GenerateButtons(1, true);
                    });

                }
                else
                {
                    // Locked skins start the buy flow. OnBuyItem is reassigned on every such
                    // click, so after a purchase only the last clicked item is acted on.
                    itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
                   {
                       BuyItem(item);
                       AccountPanel.OnBuyItem = delegate
                       {

                           // The index is taken before the rebuild and used after it. This relies
                           // on the rebuilt list having the same order, which the HangarOrder sort
                           // provides.
                           int spawnItemIndex = _generatedAntigravItems.FindIndex(x => x == spawnItem);

                           GenerateSkinsList(groupNum);

                           FixSubButtonNavigationAfterClick();
                           FixItemNavigation(AntigravItemType.Skin);
                           // Selecting and then invoking the rebuilt entry applies the newly
                           // bought skin as if the player had clicked it.
                           _generatedAntigravItems[spawnItemIndex].GetComponent<ItemPrefabSpawner>().ItemButton.Select();
                           _generatedAntigravItems[spawnItemIndex].GetComponent<ItemPrefabSpawner>().ItemButton.onClick.Invoke();
                       };
                   });

                }

                
                itemPrefabSpawn.ItemImage.sprite = item.ItemImage;

                _generatedAntigravItems.Add(spawnItem);
                // The list is sorted again after each add, so grid order follows HangarOrder just
                // like the sibling order set above. Navigation indexes this list, so both orders
                // must agree.
                _generatedAntigravItems.Sort(delegate(GameObject x, GameObject y) {
                    return x.GetComponent<ItemPrefabSpawner>().HangarOrder.CompareTo(y.GetComponent<ItemPrefabSpawner>().HangarOrder);
                });

            }
        }

        // Shows the group name and the counts gathered in the loop.
        SetItemHeader(groupNum, _itemsCollected, _itemCollectionTotal);
    }

    /// <summary>
    /// Lists every visible ship in a one-column grid, whatever ship is current. An unlocked ship's
    /// click restores that ship's last look. Defaults come from the ship item and its default skin,
    /// and are replaced by the JSON stored under "ShiConfig" plus the ship number when such an
    /// entry exists.
    /// </summary>
    public void GenerateShipList(int groupNum)
    {
        DestroyCurrentSpawns();
        SetLayout(1);


        foreach (var item in _itemData.ShipList)
        {
            if (item.IsInvisibleToPlayer)
            {
                continue;
            }

            // The total counts locked ships too, and the collected count below counts only
            // unlocked ones.
            _itemCollectionTotal++;

            var spawnItem = Instantiate(_itemLongPrefab, Vector3.zero, Quaternion.identity);
            ItemPrefabSpawner itemPrefabSpawn = spawnItem.GetComponent<ItemPrefabSpawner>();
            itemPrefabSpawn.transform.SetParent(_itemContentGroup, false);                            

            itemPrefabSpawn.ItemName.text = item.ItemName;

            if (!item.locked)
            {
                _itemsCollected++;

                itemPrefabSpawn.IsLocked.gameObject.SetActive(false);

                // Only an unlocked ship can start highlighted, since this check sits inside the
                // unlocked branch.
                if (item.ItemNr == _configShip.CurrentShipConfig.ShipNr)
                {
                    _activeButton = itemPrefabSpawn.ItemButton;
                    SelectItemButtonColor(itemPrefabSpawn.ItemButton, null);
                    SetinitialStatValues();
                }

                // Added first, so the highlight moves before the ship is changed by the listeners
                // below.
                itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
                {
                    if (itemPrefabSpawn.ItemButton != _activeButton)
                    {
                        SelectItemButtonColor(itemPrefabSpawn.ItemButton, _activeButton);
                        _activeButton = itemPrefabSpawn.ItemButton;
                    }
                });

                int shipNr = item.ItemNr;

                // Defaults: part numbers stored on the ship item, and colors from its default
                // skin.
                int currentWingNr = item.WingpartNr;
                int currentTransNr = item.TransPartNr;
                int currentPlatingNr = item.PlatingPartNr;

                int currentSkinNr = item.DefaultSkinNr;
                AntigravSkinItem skin = _itemData.SkinsList[currentSkinNr];
                int currentPrimColNr = skin.PrimaryColorNr;
                int currentSecColNr = skin.SecondaryColorNr;
                int currentDecalColNr = skin.DecalColorNr;
                int currentDisolveColNr = skin.DisolveColorNr;
                int currentGlowEdgeNr = skin.GlowEdgeItemNr;

                //if a saved config is found for ship nr... overwrite defaults
                if (PlayerPrefs.HasKey("ShiConfig" + shipNr))
                {
                    string configJson = PlayerPrefs.GetString("ShiConfig" + shipNr);
                    ShipConfig config = JsonUtility.FromJson<ShipConfig>(configJson);

                    currentWingNr = config.WingNr;
                    item.WingpartNr = config.WingNr;

                    currentTransNr = config.TransNr;
                    item.TransPartNr = config.TransNr;

                    currentPlatingNr = config.PlatingNr;
                    item.PlatingPartNr = config.PlatingNr;

                    currentSkinNr = config.SkinNr;
                    item.DefaultSkinNr = config.SkinNr;
                    // The skin is read again, so the texture choice and the part textures below
                    // follow the saved skin.
                    skin = _itemData.SkinsList[currentSkinNr];
                    currentPrimColNr = config.PrimColorNr;
                    currentSecColNr = config.SecColorNr;
                    currentDecalColNr = config.DecalNr;
                    currentDisolveColNr = config.DisolveNr;
                    currentGlowEdgeNr = config.GlowEdgeNr;
                }

                Mesh mesh = item.ShipMesh;
                // The base color comes from the ship's own texture entry, unless the skin is
                // flat-colored or has fixed colors, in which case the skin's ship texture is used.
                // The other maps always come from the ship's own entry.
                Texture baseColor = _itemData.TextureItems[item.TextureNr].BaseColorTexture;

                if(skin.FlatColor || skin.ColorsNotChangeable)
                {
                     baseColor = _itemData.TextureItems[skin.ShipTextureNr].BaseColorTexture;
                }

                Texture rma = _itemData.TextureItems[item.TextureNr].RmaTexture;
                Texture normal = _itemData.TextureItems[item.TextureNr].NormalTexture;
                Texture glowEdgeMask = _itemData.TextureItems[item.TextureNr].EdgeGlowTexture;
                float glowSelectorValue = _itemData.TextureItems[item.TextureNr].EdgeGlowValue;
                // shipNr is captured so the config records this ship along with its mesh and
                // textures.
                itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
                {
                    _configShip.ChangeShip(ref mesh, ref baseColor, ref rma, ref normal, ref glowEdgeMask, glowSelectorValue, shipNr);
                });

                AntigravWingItem wing = _itemData.WingList[currentWingNr];
                AntigravTransItem trans = _itemData.TransList[currentTransNr];
                AntigravPlatingItem plating = _itemData.PlatingList[currentPlatingNr];

                // Flat or fixed-color skins give the parts their textures from the skin. Otherwise
                // -1 with true makes each part use its own DefaultTextureNr.
                if (skin.FlatColor || skin.ColorsNotChangeable)
                {
                    GenerateWingItem(itemPrefabSpawn, wing, shipNr, skin.ItemNr, false);                    
                    GenerateTransItem(itemPrefabSpawn, trans, shipNr, skin.ItemNr, false);
                    GeneratePlatingItem(itemPrefabSpawn, plating, shipNr, skin.ItemNr, false);

                }
                else
                {
                    GenerateWingItem(itemPrefabSpawn, wing, shipNr, -1, true);                    
                    GenerateTransItem(itemPrefabSpawn, trans, shipNr, -1, true);
                    GeneratePlatingItem(itemPrefabSpawn, plating, shipNr, -1, true);
                }
                
                // The skin and color numbers captured here are the defaults or the saved values
                // chosen above, fixed at the time the list was built.
                Texture[] decalMask = skin.DecalMask;
                itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
                {
                    _configShip.ChangeSkin(ref decalMask, currentSkinNr);
                });

                Color primColor = _itemData.PrimColorsList[currentPrimColNr].PrimaryColor;
                float primMultiplier = _itemData.PrimColorsList[currentPrimColNr].ColorMultiplier;
                itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
                {
                    _configShip.ChangePrimaryColor(ref primColor, primMultiplier, currentPrimColNr);
                });

                Color secColor = _itemData.SecColorsList[currentSecColNr].SecondaryColor;
                float secMultiplier = _itemData.SecColorsList[currentSecColNr].ColorMultiplier;
                itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
                {
                    _configShip.ChangeSecondaryColor(ref secColor, secMultiplier, currentSecColNr);
                });

                Color decalColor = _itemData.DecalColorList[currentDecalColNr].DecalColor;
                float decalMultiplier = _itemData.DecalColorList[currentDecalColNr].ColorMultiplier;
                itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
                {
                    _configShip.ChangeDecalColor(ref decalColor, decalMultiplier, currentDecalColNr);
                });

                Color disolveColor = _itemData.DisolveColorItems[currentDisolveColNr].DisolveColor;
                itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
                {
                    _configShip.ChangeDisolveColor(ref disolveColor, currentDisolveColNr);
                });

                Color glowEdgeColor = _itemData.GlowEdgeItems[currentGlowEdgeNr].EdgeGlowColor;
                float glowEdgePulseSpeed = _itemData.GlowEdgeItems[currentGlowEdgeNr].EdgeGlowPulseSpeed;
                float glowEdgeMultiplier = _itemData.GlowEdgeItems[currentGlowEdgeNr].EdgeGlowMultiplier;
                float glowEdgeContrash = _itemData.GlowEdgeItems[currentGlowEdgeNr].EdgeGlowContrast;
                itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
                {
                    _configShip.ChangeGlowEdge(ref glowEdgeColor, glowEdgePulseSpeed, glowEdgeMultiplier, glowEdgeContrash, currentGlowEdgeNr);
                    // SetinitialStatValues runs after ChangeShip and the part changes, so the stat
                    // baseline reflects the complete new ship.
                    SetinitialStatValues();
                });

                // Saving runs last, so the stored entry for this ship holds everything applied on
                // this click.
                itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
                   {
                       SaveConfigToPrefs();
                   });

            }
            else
            {
                // Locked ships use the same buy flow as skins. After the purchase the rebuilt
                // entry is clicked and the stat bars are redrawn from the resulting config.
                itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
                {
                    BuyItem(item);
                    AccountPanel.OnBuyItem = delegate
                    {

                        // Ship list order is database order without invisible ships, so the index
                        // still points at the same ship after the rebuild.
                        int spawnItemIndex = _generatedAntigravItems.FindIndex(x => x == spawnItem);

                        GenerateShipList(groupNum);

                        FixSubButtonNavigationAfterClick();
                        FixItemNavigation(AntigravItemType.Ship);
                        _generatedAntigravItems[spawnItemIndex].GetComponent<ItemPrefabSpawner>().ItemButton.Select();
                        _generatedAntigravItems[spawnItemIndex].GetComponent<ItemPrefabSpawner>().ItemButton.onClick.Invoke();
                        RefreshStatsStats();
                    };
                });
            }

            itemPrefabSpawn.AntigravItem = item;
            itemPrefabSpawn.ItemImage.sprite = item.ItemImage;
            itemPrefabSpawn.ItemLongImage.sprite = item.ItemLongImage;


            _generatedAntigravItems.Add(spawnItem);
        }

        SetItemHeader(groupNum, _itemsCollected, _itemCollectionTotal);
    }

    /// <summary>
    /// Lists the visible wings of the current ship in one column. An unlocked wing's click swaps in
    /// the wing mesh, textured for the current skin through GenerateWingItem, and then saves the
    /// config.
    /// </summary>
    public void GenerateWingList(int groupNum)
    {
        DestroyCurrentSpawns();
        SetLayout(1);
        foreach (var item in _itemData.WingList)
        {
            // Wings of other ships are skipped, like invisible ones below, and neither counts
            // toward the total.
            if (item.ShipNr != _configShip.CurrentShipConfig.ShipNr)
            {
                continue;
            }

            if (item.IsInvisibleToPlayer)
            {
                continue;
            }
            // The total includes locked wings; the collected count below includes only unlocked
            // ones.
            _itemCollectionTotal++;

            var spawnItem = Instantiate(_itemLongPrefab, Vector3.zero, Quaternion.identity);
            ItemPrefabSpawner itemPrefabSpawn = spawnItem.GetComponent<ItemPrefabSpawner>();
            // The fitted wing starts highlighted and sets the stat baseline.
            if (item.ItemNr == _configShip.CurrentShipConfig.WingNr)
            {
                _activeButton = itemPrefabSpawn.ItemButton;
                SelectItemButtonColor(itemPrefabSpawn.ItemButton, null);
                SetinitialStatValues();
            }

            // Locked entries get this highlight listener too, so clicking one highlights it and
            // also starts the buy flow.
            itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
            {
                if (itemPrefabSpawn.ItemButton != _activeButton)
                {
                    SelectItemButtonColor(itemPrefabSpawn.ItemButton, _activeButton);
                    _activeButton = itemPrefabSpawn.ItemButton;
                }
            });
            itemPrefabSpawn.transform.SetParent(_itemContentGroup, false);

            itemPrefabSpawn.ItemName.text = item.ItemName;

            itemPrefabSpawn.AntigravItem = item;

            if (!item.locked)
            {
                _itemsCollected++;
                itemPrefabSpawn.IsLocked.gameObject.SetActive(false);
                // No skin number is passed, so the texture follows the skin in the config at the
                // time the list is built.
                GenerateWingItem(itemPrefabSpawn, item, item.ShipNr);

                itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
                {
                    SaveConfigToPrefs();
                });

            }
            else
            {
                // After a purchase the list is rebuilt, the entry at the same index is selected
                // and clicked, and the stat bars are redrawn.
                itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
                {
                    BuyItem(item);
                    AccountPanel.OnBuyItem = delegate
                    {

                        int spawnItemIndex = _generatedAntigravItems.FindIndex(x => x == spawnItem);

                        GenerateWingList(groupNum);

                        FixSubButtonNavigationAfterClick();
                        FixItemNavigation(AntigravItemType.Wing);
                        _generatedAntigravItems[spawnItemIndex].GetComponent<ItemPrefabSpawner>().ItemButton.Select();
                        _generatedAntigravItems[spawnItemIndex].GetComponent<ItemPrefabSpawner>().ItemButton.onClick.Invoke();
                        RefreshStatsStats();
                    };
                });

            }

            itemPrefabSpawn.ItemImage.sprite = item.ItemImage;
            itemPrefabSpawn.ItemLongImage.sprite = item.ItemLongImage;

            _generatedAntigravItems.Add(spawnItem);
        }

        SetItemHeader(groupNum, _itemsCollected, _itemCollectionTotal);
    }


    /// <summary>
    /// Lists the visible trans parts of the current ship in one column, with the same flow as the
    /// wing list but swapping the trans mesh through GenerateTransItem.
    /// </summary>
    public void GenerateTransList(int groupNum)
    {
        DestroyCurrentSpawns();
        SetLayout(1);
        foreach (var item in _itemData.TransList)
        {
            // Trans items of other ships are skipped, and so are invisible ones; neither counts
            // toward the total.
            if (item.ShipNr != _configShip.CurrentShipConfig.ShipNr)
            {
                continue;
            }

            if (item.IsInvisibleToPlayer)
            {
                continue;
            }

            _itemCollectionTotal++;

            var spawnItem = Instantiate(_itemLongPrefab, Vector3.zero, Quaternion.identity);
            ItemPrefabSpawner itemPrefabSpawn = spawnItem.GetComponent<ItemPrefabSpawner>();     
            
            // The fitted trans starts highlighted and sets the stat baseline.
            if (item.ItemNr == _configShip.CurrentShipConfig.TransNr)
            {
                _activeButton = itemPrefabSpawn.ItemButton;
                SelectItemButtonColor(itemPrefabSpawn.ItemButton, null);
                SetinitialStatValues();
            }

            itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
            {
                if (itemPrefabSpawn.ItemButton != _activeButton)
                {
                    SelectItemButtonColor(itemPrefabSpawn.ItemButton, _activeButton);
                    _activeButton = itemPrefabSpawn.ItemButton;
                }
            });
            itemPrefabSpawn.transform.SetParent(_itemContentGroup, false);

            itemPrefabSpawn.ItemName.text = item.ItemName;

            itemPrefabSpawn.AntigravItem = item;

            if (!item.locked)
            {
                _itemsCollected++;
                itemPrefabSpawn.IsLocked.gameObject.SetActive(false);
                // The texture follows the skin in the config at build time, because no skin number
                // is passed.
                GenerateTransItem(itemPrefabSpawn, item, item.ShipNr);

                itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
                {
                    SaveConfigToPrefs();
                });
            }
            else
            {
                // Same buy flow as the other part lists: after purchase the rebuilt entry at the
                // same index is clicked and the stat bars are redrawn.
                itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
                {
                    BuyItem(item);
                    AccountPanel.OnBuyItem = delegate
                    {

                        int spawnItemIndex = _generatedAntigravItems.FindIndex(x => x == spawnItem);

                        GenerateTransList(groupNum);

                        FixSubButtonNavigationAfterClick();
                        FixItemNavigation(AntigravItemType.Trans);
                        _generatedAntigravItems[spawnItemIndex].GetComponent<ItemPrefabSpawner>().ItemButton.Select();
                        _generatedAntigravItems[spawnItemIndex].GetComponent<ItemPrefabSpawner>().ItemButton.onClick.Invoke();
                        RefreshStatsStats();
                    };
                });
            }

            itemPrefabSpawn.ItemImage.sprite = item.ItemImage;
            itemPrefabSpawn.ItemLongImage.sprite = item.ItemLongImage;

            _generatedAntigravItems.Add(spawnItem);
        }
        SetItemHeader(groupNum, _itemsCollected, _itemCollectionTotal);
    }

    /// <summary>
    /// Lists the visible plating parts of the current ship in one column, with the same flow as the
    /// wing and trans lists but swapping plating through GeneratePlatingItem.
    /// </summary>
    public void GeneratePlatingList(int groupNum)
    {
        DestroyCurrentSpawns();
        SetLayout(1);
        foreach (var item in _itemData.PlatingList)
        {
            // Plating of other ships is skipped, and so is invisible plating; neither counts
            // toward the total.
            if (item.ShipNr != _configShip.CurrentShipConfig.ShipNr)
            {
                continue;
            }

            if (item.IsInvisibleToPlayer)
            {
                continue;
            }

            _itemCollectionTotal++;

            var spawnItem = Instantiate(_itemLongPrefab, Vector3.zero, Quaternion.identity);
            ItemPrefabSpawner itemPrefabSpawn = spawnItem.GetComponent<ItemPrefabSpawner>();     
            
            // The fitted plating starts highlighted and sets the stat baseline.
            if (item.ItemNr == _configShip.CurrentShipConfig.PlatingNr)
            {
                _activeButton = itemPrefabSpawn.ItemButton;
                SelectItemButtonColor(itemPrefabSpawn.ItemButton, null);
                SetinitialStatValues();
            }

            itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
            {
                if (itemPrefabSpawn.ItemButton != _activeButton)
                {
                    SelectItemButtonColor(itemPrefabSpawn.ItemButton, _activeButton);
                    _activeButton = itemPrefabSpawn.ItemButton;
                }
            });

            itemPrefabSpawn.transform.SetParent(_itemContentGroup, false);

            itemPrefabSpawn.ItemName.text = item.ItemName;

            itemPrefabSpawn.AntigravItem = item;

            if (!item.locked)
            {
                _itemsCollected++;
                itemPrefabSpawn.IsLocked.gameObject.SetActive(false);
                // The texture follows the skin in the config at build time, because no skin number
                // is passed.
                GeneratePlatingItem(itemPrefabSpawn, item, item.ShipNr);

                itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
                {
                    SaveConfigToPrefs();
                });
            }
            else
            {
                // Same buy flow as the other part lists, ending with the stat bars redrawn from
                // the config.
                itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
                {
                    BuyItem(item);
                    AccountPanel.OnBuyItem = delegate
                    {

                        int spawnItemIndex = _generatedAntigravItems.FindIndex(x => x == spawnItem);

                        GeneratePlatingList(groupNum);

                        FixSubButtonNavigationAfterClick();
                        FixItemNavigation(AntigravItemType.Plating);
                        _generatedAntigravItems[spawnItemIndex].GetComponent<ItemPrefabSpawner>().ItemButton.Select();
                        _generatedAntigravItems[spawnItemIndex].GetComponent<ItemPrefabSpawner>().ItemButton.onClick.Invoke();
                        RefreshStatsStats();
                    };
                });
            }

            itemPrefabSpawn.ItemImage.sprite = item.ItemImage;
            itemPrefabSpawn.ItemLongImage.sprite = item.ItemLongImage;

            _generatedAntigravItems.Add(spawnItem);
        }

        SetItemHeader(groupNum, _itemsCollected, _itemCollectionTotal);
    }

    /// <summary>
    /// Lists the visible primary colors in four columns, for any ship. Each unlocked entry applies
    /// its color and multiplier and then saves the config.
    /// </summary>
    public void GeneratePrimaryColorList(int groupNum)
    {
        DestroyCurrentSpawns();
        SetLayout(4);

        // For fixed-color skins the method returns after the old grid is cleared, leaving the grid
        // empty and the header texts as they were.
        AntigravSkinItem skin = _itemData.SkinsList[_configShip.CurrentShipConfig.SkinNr];
        if (skin.ColorsNotChangeable)
        {
            return;
        }

        foreach (var item in _itemData.PrimColorsList)
        {
            if (item.IsInvisibleToPlayer)
            {
                continue;
            }

            _itemCollectionTotal++;

            var spawnItem = Instantiate(_itemPrefab, Vector3.zero, Quaternion.identity);
            ItemPrefabSpawner itemPrefabSpawn = spawnItem.GetComponent<ItemPrefabSpawner>();

            // Unlike the part lists, the current color is highlighted without resetting the stat
            // baseline.
            if (item.ItemNr == _configShip.CurrentShipConfig.PrimColorNr)
            {
                _activeButton = itemPrefabSpawn.ItemButton;
                SelectItemButtonColor(itemPrefabSpawn.ItemButton, null);
            }

            itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
            {
                if (itemPrefabSpawn.ItemButton != _activeButton)
                {
                    SelectItemButtonColor(itemPrefabSpawn.ItemButton, _activeButton);
                    _activeButton = itemPrefabSpawn.ItemButton;
                }
            });

            itemPrefabSpawn.transform.SetParent(_itemContentGroup, false);

            itemPrefabSpawn.ItemName.text = item.ItemName;
            // The name is set as text and then handed to the localization component with the name
            // as its term.
            itemPrefabSpawn.ItemName.GetComponent<I2.Loc.Localize>().SetTerm(item.ItemName);
            itemPrefabSpawn.AntigravItem = item;

            if (!item.locked)
            {
                _itemsCollected++;

                itemPrefabSpawn.IsLocked.gameObject.SetActive(false);

                int itemNr = item.ItemNr;
                Color itemColor = item.PrimaryColor;
                float multiplier = item.ColorMultiplier;
                // The color and multiplier were copied into locals above, so the listener applies
                // the values read when the list was built.
                itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
                {
                    _configShip.ChangePrimaryColor(ref itemColor, multiplier, itemNr);
                });

                itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
                {
                    SaveConfigToPrefs();
                });

            }

            // The swatch image is tinted with the color itself, for locked entries as well.
            itemPrefabSpawn.ItemImage.color = item.PrimaryColor;

            

            _generatedAntigravItems.Add(spawnItem);
        }

        SetItemHeader(groupNum, _itemsCollected, _itemCollectionTotal);
    }

    /// <summary>
    /// Lists the visible secondary colors in four columns, with the same flow as the primary color
    /// list.
    /// </summary>
    public void GenerateSecondaryColorList(int groupNum)
    {
        DestroyCurrentSpawns();
        SetLayout(4);

        AntigravSkinItem skin = _itemData.SkinsList[_configShip.CurrentShipConfig.SkinNr];
        // Both fixed-color and flat-color skins return with an empty grid and the header texts as
        // they were, matching the groups CreateNewButtons hides.
        if (skin.ColorsNotChangeable)
        {
            return;
        }

        if (skin.FlatColor)
        {
            return;
        }

        foreach (var item in _itemData.SecColorsList)
        {
            if (item.IsInvisibleToPlayer)
            {
                continue;
            }

            _itemCollectionTotal++;

            var spawnItem = Instantiate(_itemPrefab, Vector3.zero, Quaternion.identity);
            ItemPrefabSpawner itemPrefabSpawn = spawnItem.GetComponent<ItemPrefabSpawner>();

            // The color in the config starts highlighted; the stat baseline is not reset here.
            if (item.ItemNr == _configShip.CurrentShipConfig.SecColorNr)
            {
                _activeButton = itemPrefabSpawn.ItemButton;
                SelectItemButtonColor(itemPrefabSpawn.ItemButton, null);
            }

            itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
            {
                if (itemPrefabSpawn.ItemButton != _activeButton)
                {
                    SelectItemButtonColor(itemPrefabSpawn.ItemButton, _activeButton);
                    _activeButton = itemPrefabSpawn.ItemButton;
                }
            });

            itemPrefabSpawn.transform.SetParent(_itemContentGroup, false);

            itemPrefabSpawn.ItemName.text = item.ItemName;
            itemPrefabSpawn.ItemName.GetComponent<I2.Loc.Localize>().SetTerm(item.ItemName);
            itemPrefabSpawn.AntigravItem = item;

            if (!item.locked)
            {
                _itemsCollected++;

                itemPrefabSpawn.IsLocked.gameObject.SetActive(false);

                int itemNr = item.ItemNr;
                Color itemColor = item.SecondaryColor;
                float multiplier = item.ColorMultiplier;
                itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
                {
                    _configShip.ChangeSecondaryColor(ref itemColor, multiplier, itemNr);
                });

                itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
                {
                    SaveConfigToPrefs();
                });

            }

            // Swatch tinted with the secondary color, for locked entries as well.
            itemPrefabSpawn.ItemImage.color = item.SecondaryColor;

            

            _generatedAntigravItems.Add(spawnItem);


        }
        SetItemHeader(groupNum, _itemsCollected, _itemCollectionTotal);
    }

    /// <summary>
    /// Lists the visible decal colors in four columns, with the same flow as the secondary color
    /// list.
    /// </summary>
    public void GenerateDecalColorList(int groupNum)
    {
        DestroyCurrentSpawns();
        SetLayout(4);

        AntigravSkinItem skin = _itemData.SkinsList[_configShip.CurrentShipConfig.SkinNr];
        // Returns with an empty grid for fixed-color and flat-color skins, the same two checks as
        // the secondary list.
        if (skin.ColorsNotChangeable)
        {
            return;
        }

        if (skin.FlatColor)
        {
            return;
        }

        foreach (var item in _itemData.DecalColorList)
        {
            if (item.IsInvisibleToPlayer)
            {
                continue;
            }

            _itemCollectionTotal++;

            var spawnItem = Instantiate(_itemPrefab, Vector3.zero, Quaternion.identity);
            ItemPrefabSpawner itemPrefabSpawn = spawnItem.GetComponent<ItemPrefabSpawner>();

            // The decal color in the config starts highlighted.
            if (item.ItemNr == _configShip.CurrentShipConfig.DecalNr)
            {
                _activeButton = itemPrefabSpawn.ItemButton;
                SelectItemButtonColor(itemPrefabSpawn.ItemButton, null);
            }

            itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
            {
                if (itemPrefabSpawn.ItemButton != _activeButton)
                {
                    SelectItemButtonColor(itemPrefabSpawn.ItemButton, _activeButton);
                    _activeButton = itemPrefabSpawn.ItemButton;
                }
            });
            itemPrefabSpawn.transform.SetParent(_itemContentGroup, false);

            itemPrefabSpawn.ItemName.text = item.ItemName;
            itemPrefabSpawn.ItemName.GetComponent<I2.Loc.Localize>().SetTerm(item.ItemName);
            itemPrefabSpawn.AntigravItem = item;

            if (!item.locked)
            {
                _itemsCollected++;
                itemPrefabSpawn.IsLocked.gameObject.SetActive(false);

                int itemNr = item.ItemNr;
                Color itemColor = item.DecalColor;
                float multiplier = item.ColorMultiplier;
                itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
                {
                    _configShip.ChangeDecalColor(ref itemColor, multiplier, itemNr);
                });

                itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
                {
                    SaveConfigToPrefs();
                });

            }

            itemPrefabSpawn.ItemImage.color = item.DecalColor;

            _generatedAntigravItems.Add(spawnItem);
        }
        SetItemHeader(groupNum, _itemsCollected, _itemCollectionTotal);
    }

    /// <summary>
    /// Lists the visible dissolve colors in four columns; unlocked entries apply the color without
    /// a multiplier and then save the config.
    /// </summary>
    public void GenerateDisolveColorList(int groupNum)
    {
        DestroyCurrentSpawns();
        SetLayout(4);

        AntigravSkinItem skin = _itemData.SkinsList[_configShip.CurrentShipConfig.SkinNr];
        // Only fixed-color skins return early; flat-color skins still get this list.
        if (skin.ColorsNotChangeable)
        {

            return;
        }

        foreach (var item in _itemData.DisolveColorItems)
        {
            if (item.IsInvisibleToPlayer)
            {
                continue;
            }

            _itemCollectionTotal++;

            var spawnItem = Instantiate(_itemPrefab, Vector3.zero, Quaternion.identity);
            ItemPrefabSpawner itemPrefabSpawn = spawnItem.GetComponent<ItemPrefabSpawner>();

            // The dissolve color in the config starts highlighted.
            if (item.ItemNr == _configShip.CurrentShipConfig.DisolveNr)
            {
                _activeButton = itemPrefabSpawn.ItemButton;
                SelectItemButtonColor(itemPrefabSpawn.ItemButton, null);
            }

            itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
            {
                if (itemPrefabSpawn.ItemButton != _activeButton)
                {
                    SelectItemButtonColor(itemPrefabSpawn.ItemButton, _activeButton);
                    _activeButton = itemPrefabSpawn.ItemButton;
                }
            });
            itemPrefabSpawn.transform.SetParent(_itemContentGroup, false);

            itemPrefabSpawn.ItemName.text = item.ItemName;
            itemPrefabSpawn.ItemName.GetComponent<I2.Loc.Localize>().SetTerm(item.ItemName);
            itemPrefabSpawn.AntigravItem = item;

            if (!item.locked)
            {
                _itemsCollected++;

                itemPrefabSpawn.IsLocked.gameObject.SetActive(false);

                int itemNr = item.ItemNr;
                Color itemColor = item.DisolveColor;
                itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
                {
                    _configShip.ChangeDisolveColor(ref itemColor, itemNr);
                });

                itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
                {
                    SaveConfigToPrefs();
                });

            }

            itemPrefabSpawn.ItemImage.color = item.DisolveColor;
            
            _generatedAntigravItems.Add(spawnItem);
        }

        SetItemHeader(groupNum, _itemsCollected, _itemCollectionTotal);
    }

    /// <summary>
    /// Lists the visible edge glow entries in four columns; each unlocked entry applies color,
    /// pulse speed, multiplier and contrast together and then saves the config.
    /// </summary>
    public void GenerateEdgeColorList(int groupNum)
    {
        DestroyCurrentSpawns();
        SetLayout(4);

        AntigravSkinItem skin = _itemData.SkinsList[_configShip.CurrentShipConfig.SkinNr];
        // Only fixed-color skins return early here, as in the dissolve list.
        if (skin.ColorsNotChangeable)
        {
            return;
        }

        foreach (var item in _itemData.GlowEdgeItems)
        {
            if (item.IsInvisibleToPlayer)
            {
                continue;
            }

            _itemCollectionTotal++;

            var spawnItem = Instantiate(_itemPrefab, Vector3.zero, Quaternion.identity);
            ItemPrefabSpawner itemPrefabSpawn = spawnItem.GetComponent<ItemPrefabSpawner>();

            // The edge entry in the config starts highlighted.
            if (item.ItemNr == _configShip.CurrentShipConfig.GlowEdgeNr)
            {
                _activeButton = itemPrefabSpawn.ItemButton;
                SelectItemButtonColor(itemPrefabSpawn.ItemButton, null);
            }

            itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
            {
                if (itemPrefabSpawn.ItemButton != _activeButton)
                {
                    SelectItemButtonColor(itemPrefabSpawn.ItemButton, _activeButton);
                    _activeButton = itemPrefabSpawn.ItemButton;
                }
            });
            itemPrefabSpawn.transform.SetParent(_itemContentGroup, false);

            itemPrefabSpawn.ItemName.text = item.ItemName;
            itemPrefabSpawn.ItemName.GetComponent<I2.Loc.Localize>().SetTerm(item.ItemName);
            itemPrefabSpawn.AntigravItem = item;

            if (!item.locked)
            {
                _itemsCollected++;

                itemPrefabSpawn.IsLocked.gameObject.SetActive(false);

                int itemNr = item.ItemNr;
                Color glowEdgeColor = item.EdgeGlowColor;
                float glowEdgePulseSpeed = item.EdgeGlowPulseSpeed;
                float glowEdgeMultiplier = item.EdgeGlowMultiplier;
                float glowEdgeContrast = item.EdgeGlowContrast;
                itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
                {
                    _configShip.ChangeGlowEdge(ref glowEdgeColor, glowEdgePulseSpeed, glowEdgeMultiplier, glowEdgeContrast, itemNr);
                });

                itemPrefabSpawn.ItemButton.onClick.AddListener(delegate
                {
                    SaveConfigToPrefs();
                });

            }

            // The swatch shows only the glow color; pulse speed, multiplier and contrast are not
            // shown in the cell.
            itemPrefabSpawn.ItemImage.color = item.EdgeGlowColor;

            _generatedAntigravItems.Add(spawnItem);

        }

        SetItemHeader(groupNum, _itemsCollected, _itemCollectionTotal);
    }

    /// <summary>
    /// Resets the collection counters and destroys all grid items. Every list method calls this
    /// first, so counts start at zero for each list.
    /// </summary>
    private void DestroyCurrentSpawns()
    {
        _itemCollectionTotal = 0;
        _itemsCollected = 0;

        //remove all items in itemgroup currently
        foreach (GameObject i in _generatedAntigravItems)
        {
            // Unity's Destroy takes effect at the end of the frame, while Clear below empties the
            // list at once, so new items start again from index 0.
            Destroy(i);
        }
        _generatedAntigravItems.Clear();
    }

    /// <summary>
    /// Destroys every sub button and empties the list; GenerateButtons calls it before creating the
    /// new row.
    /// </summary>
    private void DestroyCurrentSubButtons()
    {
        //remove all subbuttons in itemgroup currently
        foreach (GameObject i in _generatedSubButtons)
        {
            Destroy(i);
        }
        _generatedSubButtons.Clear();
    }

    /// <summary>
    /// Finds the group by number to get its localized name, and prints both counts with at least
    /// two digits: 3 of 12 shows as 03/12. The group number must exist in AntigravItemGroupList.
    /// </summary>
    private void SetItemHeader(int groupNum, int collected, int total)
    {
        AntigravItemGroup currentGroup = _itemData.AntigravItemGroupList.Find(x => x.GroupNumber == groupNum);
        _itemGroupNameText.GetComponent<I2.Loc.Localize>().SetTerm(currentGroup.GroupName);
        _itemCollectionText.text = string.Format("{0:D2}/{1:D2}", collected, total);
    }

    /// <summary>
    /// Colors a tab or sub button as selected and, when given, restores another one to the normal
    /// colors. ColorBlock is a struct, so it is copied, edited and assigned back.
    /// </summary>
    public void ColorButton(Button selected, Button unSelected)
    {
        ColorBlock cb;

        cb = selected.colors;
        cb.normalColor = _selectedButtonColor;
        cb.highlightedColor = _selectedButtonHighlightColor;
        selected.colors = cb;

        if (unSelected != null)
        {
            cb = unSelected.colors;
            cb.normalColor = _buttonColor;
            cb.highlightedColor = _buttonHighlightColor;
            unSelected.colors = cb;
        }
    }

    /// <summary>
    /// Same as ColorButton but for grid items, whose selected normal color is _itemSelectionColor;
    /// the highlight color is shared with selected tabs and sub buttons.
    /// </summary>
    public void SelectItemButtonColor(Button selected, Button unSelected)
    {
        ColorBlock cb;

        cb = selected.colors;
        cb.normalColor = _itemSelectionColor;
        cb.highlightedColor = _selectedButtonHighlightColor;
        selected.colors = cb;

        if (unSelected != null)
        {
            cb = unSelected.colors;
            cb.normalColor = _buttonColor;
            cb.highlightedColor = _buttonHighlightColor;
            unSelected.colors = cb;
        }
    }

    /// <summary>
    /// With useDelta the value is an offset added to the config's turning speed; without it the
    /// value is used as it is. The bar maps -1 to 1 onto 0 to 1: a config of 0.2 plus a delta of
    /// 0.3 gives 0.5, fills 0.75 and shows green against a baseline of 0.2.
    /// </summary>
    public void SetTurningSpeed(float value, bool useDelta = false)
    {
        if (useDelta)
        {
            value += _configShip.CurrentShipConfig.TurningSpeed;
        }
        

        _handlingBar.SetFillValue((value + 1f) / 2f);

        // Exact float comparison with the baseline picks the color: blue when equal, otherwise
        // green when higher and red when lower.
        if (_initialHandelingValue == value)
        {
            _handlingBar.SetBlueMaterial();
        }
        else
        {
            if (value > _initialHandelingValue)
            {
                _handlingBar.SetGreenMaterial();
            }
            else
            {
                _handlingBar.SetRedMaterial();
            }
        }
    }

    /// <summary>
    /// Same scheme as SetTurningSpeed for acceleration: an optional offset from the config, a bar
    /// fill of (value + 1) / 2, and a color from comparison with the baseline.
    /// </summary>
    public void SetAcceleration(float value, bool useDelta = false)
    {
        if (useDelta)
        {
            value += _configShip.CurrentShipConfig.Acceleration;
        }

        _accelerationBar.SetFillValue((value + 1f) / 2f);
        
        if (_initialAccelerationValue == value)
        {
            _accelerationBar.SetBlueMaterial();
        }
        else
        {
            if (value > _initialAccelerationValue)
            {
                _accelerationBar.SetGreenMaterial();
            }
            else
            {
                _accelerationBar.SetRedMaterial();
            }
        }
    }

    /// <summary>
    /// Same scheme for hull strength; a value of -1 gives an empty bar and 1 a full one.
    /// </summary>
    public void SetHullStrength(float value, bool useDelta = false)
    {
        if (useDelta)
        {
            value += _configShip.CurrentShipConfig.HullStrength;
        }

        _hullStrengthBar.SetFillValue((value + 1f) / 2f);

        if (_initialHullStrengthValue == value)
        {
            _hullStrengthBar.SetBlueMaterial();
        }
        else
        {
            if (value > _initialHullStrengthValue)
            {
                _hullStrengthBar.SetGreenMaterial();
            }
            else
            {
                _hullStrengthBar.SetRedMaterial();
            }
        }
    }

    /// <summary>
    /// Integer pickup count with an optional offset from the config. There is no fill value; the
    /// count goes to the blue, green or red method chosen by comparison with the baseline.
    /// </summary>
    public void SetPickupStorage(int value, bool useDelta = false)
    {
        if (useDelta)
        {
            value += _configShip.CurrentShipConfig.PickupStorage;
        }

        if (_initialPickupsValue == value)
        {
            _pickupStorageBar.SetBluePickups(value);
        }
        else
        {
            if (value > _initialPickupsValue)
            {
                _pickupStorageBar.SetGreenPickups(value);
            }
            else
            {
                _pickupStorageBar.SetRedPickups(value);
            }
        }

    }

    /// <summary>
    /// Shield time uses a wider range: (value + 10) / 20 maps -10 to 10 onto 0 to 1, so 5 fills
    /// 0.75. The offset and the baseline comparison work as in the other stat methods.
    /// </summary>
    public void SetShieldTime(float value, bool useDelta = false)
    {
        if (useDelta)
        {
            value += _configShip.CurrentShipConfig.ShieldTime;
        }

        _shieldBar.SetFillValue((value + 10f)/20f);

        if (_initialShieldValue == value)
        {
            _shieldBar.SetBlueMaterial();
        }
        else
        {
            if (value > _initialShieldValue)
            {
                _shieldBar.SetGreenMaterial();
            }
            else
            {
                _shieldBar.SetRedMaterial();
            }
        }
    }

    /// <summary>
    /// Redraws all five bars from absolute config values; each bar shows blue wherever the config
    /// still equals the baseline.
    /// </summary>
    public void RefreshStatsStats()
    {
        SetTurningSpeed(_configShip.CurrentShipConfig.TurningSpeed, false);
        SetAcceleration(_configShip.CurrentShipConfig.Acceleration, false);
        SetHullStrength(_configShip.CurrentShipConfig.HullStrength, false);
        SetPickupStorage(_configShip.CurrentShipConfig.PickupStorage, false);
        SetShieldTime(_configShip.CurrentShipConfig.ShieldTime, false);
    }

    /// <summary>
    /// Copies the five stats from the current config as the baseline for bar colors. It does
    /// nothing when called before Start has cached ConfigureShip.
    /// </summary>
    private void SetinitialStatValues()
    {
        if (_configShip == null)
        {
            return;
        }

        _initialAccelerationValue = _configShip.CurrentShipConfig.Acceleration;
        _initialHandelingValue = _configShip.CurrentShipConfig.TurningSpeed;
        _initialHullStrengthValue = _configShip.CurrentShipConfig.HullStrength;
        _initialPickupsValue = _configShip.CurrentShipConfig.PickupStorage;
        _initialShieldValue = _configShip.CurrentShipConfig.ShieldTime;
    }



    /// <summary>
    /// Adds a listener that swaps in the ship mesh with textures from a skin's ship texture entry.
    /// The skin is the given one, or, when skinNr is -1 or less, the skin in the config at the time
    /// this runs.
    /// </summary>
    private void GenerateShipItem(ItemPrefabSpawner Prefab, AntigravShipItem Item, int skinNr = -1)
    {
        AntigravSkinItem skin = null;
        if (skinNr > -1)
        {
            skin = _itemData.SkinsList[skinNr];
        }
        else
        {
            skin = _itemData.SkinsList[_configShip.CurrentShipConfig.SkinNr];
        }

        Mesh shipMesh = Item.ShipMesh;
        Texture shipBaseColor = _itemData.TextureItems[skin.ShipTextureNr].BaseColorTexture;
        Texture shipRma = _itemData.TextureItems[skin.ShipTextureNr].RmaTexture;
        Texture shipNormal = _itemData.TextureItems[skin.ShipTextureNr].NormalTexture;
        Texture shipGlowEdgeMask = _itemData.TextureItems[skin.ShipTextureNr].EdgeGlowTexture;
        float shipGlowSelectorValue = _itemData.TextureItems[skin.ShipTextureNr].EdgeGlowValue;
        Prefab.ItemButton.onClick.AddListener(delegate
        {
            _configShip.ChangeShip(ref shipMesh, ref shipBaseColor, ref shipRma, ref shipNormal, ref shipGlowEdgeMask, shipGlowSelectorValue, Item.ItemNr);
        });
    }

    /// <summary>
    /// Adds a listener that swaps the wing mesh and then resets the stat baseline. The skin is
    /// chosen as in GenerateShipItem, and the texture entry is either the wing's own default or
    /// taken from that skin.
    /// </summary>
    private void GenerateWingItem(ItemPrefabSpawner Prefab, AntigravWingItem Item, int shipNr, int skinNr = -1, bool useDefaultTexture = false)
    {
        AntigravSkinItem skin = null;
        if (skinNr > -1)
        {
            skin = _itemData.SkinsList[skinNr];
        }
        else
        {
            skin = _itemData.SkinsList[_configShip.CurrentShipConfig.SkinNr];
        }

        Mesh wingMesh = Item.WingMesh;
        int textureNr;
        if (useDefaultTexture)
        {
            textureNr = Item.DefaultTextureNr;
        }
        else
        {
             // Indexed by wing number minus three times the ship number: for ship 2 and wing 7
             // this reads PartsTextureNr[1].
             textureNr = skin.PartsTextureNr[Item.ItemNr - (shipNr * 3)];
        }
        

        Texture wingBaseColor = _itemData.TextureItems[textureNr].BaseColorTexture;
        Texture wingRma = _itemData.TextureItems[textureNr].RmaTexture;
        Texture wingNormal = _itemData.TextureItems[textureNr].NormalTexture;
        Texture wingGlowEdgeMask = _itemData.TextureItems[textureNr].EdgeGlowTexture;
        float wingGlowEdgeSelectorValue = _itemData.TextureItems[textureNr].EdgeGlowValue;
        Prefab.ItemButton.onClick.AddListener(delegate
        {
            // The baseline is reset after the change, so later stat previews compare against the
            // new wing.
            _configShip.ChangeWings(ref wingMesh, ref wingBaseColor, ref wingRma, ref wingNormal, ref wingGlowEdgeMask, wingGlowEdgeSelectorValue, Item.ItemNr);
            SetinitialStatValues();
        });
    }

    /// <summary>
    /// Adds a listener that swaps the trans mesh and resets the stat baseline, choosing skin and
    /// texture exactly as GenerateWingItem does.
    /// </summary>
    private void GenerateTransItem(ItemPrefabSpawner Prefab, AntigravTransItem Item, int shipNr, int skinNr = -1, bool useDefaultTexture = false)
    {
        AntigravSkinItem skin = null;
        if (skinNr > -1)
        {
            skin = _itemData.SkinsList[skinNr];
        }
        else
        {
            skin = _itemData.SkinsList[_configShip.CurrentShipConfig.SkinNr];
        }

        Mesh transMesh = Item.TransMesh;
        int textureNr;
        if (useDefaultTexture)
        {
            textureNr = Item.DefaultTextureNr;
        }
        else
        {
             // Same index rule as for wings: trans number minus three times the ship number.
             textureNr = skin.PartsTextureNr[Item.ItemNr - (shipNr * 3)];
        }
        
        
        Texture transBaseColor = _itemData.TextureItems[textureNr].BaseColorTexture;
        Texture transRma = _itemData.TextureItems[textureNr].RmaTexture;
        Texture transNormal = _itemData.TextureItems[textureNr].NormalTexture;
        Texture transGlowEdgeMask = _itemData.TextureItems[textureNr].EdgeGlowTexture;
        float transGlowSelectorValue = _itemData.TextureItems[textureNr].EdgeGlowValue;

        Prefab.ItemButton.onClick.AddListener(delegate
        {
            _configShip.ChangeTrans(ref transMesh, ref transBaseColor, ref transRma, ref transNormal, ref transGlowEdgeMask, transGlowSelectorValue, Item.ItemNr);
            SetinitialStatValues();
        });

    }

    /// <summary>
    /// Adds a listener that swaps the plating mesh and resets the stat baseline, choosing skin and
    /// texture exactly as GenerateWingItem does.
    /// </summary>
    private void GeneratePlatingItem(ItemPrefabSpawner Prefab, AntigravPlatingItem Item, int shipNr, int skinNr = -1, bool useDefaultTexture = false)
    {
        AntigravSkinItem skin = null;
        if (skinNr > -1)
        {
            skin = _itemData.SkinsList[skinNr];
        }
        else
        {
            skin = _itemData.SkinsList[_configShip.CurrentShipConfig.SkinNr];
        }

        Mesh platingMesh = Item.PlatingMesh;
        int textureNr;
        if (useDefaultTexture)
        {
            textureNr = Item.DefaultTextureNr;
        }
        else
        {
             // Same index rule: plating number minus three times the ship number.
             textureNr = skin.PartsTextureNr[Item.ItemNr - (shipNr * 3)];
        }
        
        
        Texture platingBaseColor = _itemData.TextureItems[textureNr].BaseColorTexture;
        Texture platingRma = _itemData.TextureItems[textureNr].RmaTexture;
        Texture platingNormal = _itemData.TextureItems[textureNr].NormalTexture;
        Texture platingGlowEdgeMask = _itemData.TextureItems[textureNr].EdgeGlowTexture;
        float platingGlowSelectorValue = _itemData.TextureItems[textureNr].EdgeGlowValue;

        Prefab.ItemButton.onClick.AddListener(delegate
        {

            _configShip.ChangePlating(ref platingMesh, ref platingBaseColor, ref platingRma, ref platingNormal, ref platingGlowEdgeMask, platingGlowSelectorValue, Item.ItemNr);
            SetinitialStatValues();
        });
    }

    /// <summary>
    /// Opens the account panel, then shows the buy confirmation when the cost does not exceed the
    /// credits from SaveManager, so equal credits are enough. Otherwise it shows the warning panel.
    /// </summary>
    private void BuyItem(AntigravItem item)
    {
        AccountPanel.gameObject.SetActive(true);

        if (item.ItemCost <= SaveManager.GetCredits())
        {
            AccountPanel.ShowBuyConfirmationPanel(item);
        }
        else
        {
            AccountPanel.ShowWarningPanel();
        }
    }

    /// <summary>
    /// Moves focus from the scrollbar back to the highlighted sub button; does nothing before any
    /// group has been opened.
    /// </summary>
    public void ScrollBarUnselect() {
        if (_previousSubButton == null) {
            return;
        }
        _previousSubButton.Select();
    }

    /// <summary>
    /// Returns how far value is from the part of the current config that type stands for. For Ship
    /// it subtracts the sum of ship, wing, trans and plating: a value of 3 with 1, 0.5, 0 and -0.5
    /// fitted gives 3 - 1 = 2. Other types subtract only the current item of that kind, and unknown
    /// types return 0.
    /// </summary>
    public float CalculateAccelerationDelta(float value, AntigravItemType type)
    {
        switch (type)
        {
            case AntigravItemType.Ship:
                return value - (_itemData.ShipList[_configShip.CurrentShipConfig.ShipNr].Acceleration + _itemData.WingList[_configShip.CurrentShipConfig.WingNr].Acceleration + _itemData.TransList[_configShip.CurrentShipConfig.TransNr].Acceleration + _itemData.PlatingList[_configShip.CurrentShipConfig.PlatingNr].Acceleration);
                
            case AntigravItemType.Skin:
                return value - _itemData.SkinsList[_configShip.CurrentShipConfig.SkinNr].Acceleration;
                
            case AntigravItemType.Wing:
                return value - _itemData.WingList[_configShip.CurrentShipConfig.WingNr].Acceleration;
                
            case AntigravItemType.Trans:
                return value - _itemData.TransList[_configShip.CurrentShipConfig.TransNr].Acceleration;
                
            case AntigravItemType.Plating:
                return value - _itemData.PlatingList[_configShip.CurrentShipConfig.PlatingNr].Acceleration;
                
            case AntigravItemType.PrimColor:
                return value - _itemData.PrimColorsList[_configShip.CurrentShipConfig.PrimColorNr].Acceleration;
                
            case AntigravItemType.SecColor:
                return value - _itemData.SecColorsList[_configShip.CurrentShipConfig.SecColorNr].Acceleration;
                
            case AntigravItemType.DecalColor:
                return value - _itemData.DecalColorList[_configShip.CurrentShipConfig.DecalNr].Acceleration;
                
            case AntigravItemType.Disolve:
                return value - _itemData.DisolveColorItems[_configShip.CurrentShipConfig.DisolveNr].Acceleration;
                
            case AntigravItemType.Edge:
                return value - _itemData.GlowEdgeItems[_configShip.CurrentShipConfig.GlowEdgeNr].Acceleration;

            default:
                return 0;
        }
    }
    /// <summary>
    /// Same as CalculateAccelerationDelta for turning speed: Ship subtracts the sum over ship and
    /// three parts, other types subtract their single current item, and unknown types give 0.
    /// </summary>
    public float CalculateTurningSpeedDelta(float value, AntigravItemType type)
    {
        switch (type)
        {
            case AntigravItemType.Ship:
                return value - (_itemData.ShipList[_configShip.CurrentShipConfig.ShipNr].TurningSpeed + _itemData.WingList[_configShip.CurrentShipConfig.WingNr].TurningSpeed + _itemData.TransList[_configShip.CurrentShipConfig.TransNr].TurningSpeed + _itemData.PlatingList[_configShip.CurrentShipConfig.PlatingNr].TurningSpeed);
                
            case AntigravItemType.Skin:
                return value - _itemData.SkinsList[_configShip.CurrentShipConfig.SkinNr].TurningSpeed;
                
            case AntigravItemType.Wing:
                return value - _itemData.WingList[_configShip.CurrentShipConfig.WingNr].TurningSpeed;
                
            case AntigravItemType.Trans:
                return value - _itemData.TransList[_configShip.CurrentShipConfig.TransNr].TurningSpeed;
                
            case AntigravItemType.Plating:
                return value - _itemData.PlatingList[_configShip.CurrentShipConfig.PlatingNr].TurningSpeed;
                
            case AntigravItemType.PrimColor:
                return value - _itemData.PrimColorsList[_configShip.CurrentShipConfig.PrimColorNr].TurningSpeed;

            case AntigravItemType.SecColor:
                return value - _itemData.SecColorsList[_configShip.CurrentShipConfig.SecColorNr].TurningSpeed;
                
            case AntigravItemType.DecalColor:
                return value - _itemData.DecalColorList[_configShip.CurrentShipConfig.DecalNr].TurningSpeed;
                
            case AntigravItemType.Disolve:
                return value - _itemData.DisolveColorItems[_configShip.CurrentShipConfig.DisolveNr].TurningSpeed;
                
            case AntigravItemType.Edge:
                return value - _itemData.GlowEdgeItems[_configShip.CurrentShipConfig.GlowEdgeNr].TurningSpeed;

            default:
                return 0;

        }
    }

    /// <summary>
    /// Same scheme for hull strength, subtracting the fitted items' hull values from value.
    /// </summary>
    public float CalculateHullStrengthDelta(float value, AntigravItemType type)
    {
        switch (type)
        {
            case AntigravItemType.Ship:
                return value - (_itemData.ShipList[_configShip.CurrentShipConfig.ShipNr].HullStrength + _itemData.WingList[_configShip.CurrentShipConfig.WingNr].HullStrength + _itemData.TransList[_configShip.CurrentShipConfig.TransNr].HullStrength + _itemData.PlatingList[_configShip.CurrentShipConfig.PlatingNr].HullStrength);
                
            case AntigravItemType.Skin:
                return value - _itemData.SkinsList[_configShip.CurrentShipConfig.SkinNr].HullStrength;
                
            case AntigravItemType.Wing:
                return value - _itemData.WingList[_configShip.CurrentShipConfig.WingNr].HullStrength;
                
            case AntigravItemType.Trans:
                return value - _itemData.TransList[_configShip.CurrentShipConfig.TransNr].HullStrength;
                
            case AntigravItemType.Plating:
                return value - _itemData.PlatingList[_configShip.CurrentShipConfig.PlatingNr].HullStrength;
                
            case AntigravItemType.PrimColor:
                return value - _itemData.PrimColorsList[_configShip.CurrentShipConfig.PrimColorNr].HullStrength;
                
            case AntigravItemType.SecColor:
                return value - _itemData.SecColorsList[_configShip.CurrentShipConfig.SecColorNr].HullStrength;
                
            case AntigravItemType.DecalColor:
                return value - _itemData.DecalColorList[_configShip.CurrentShipConfig.DecalNr].HullStrength;
                
            case AntigravItemType.Disolve:
                return value - _itemData.DisolveColorItems[_configShip.CurrentShipConfig.DisolveNr].HullStrength;
                
            case AntigravItemType.Edge:
                return value - _itemData.GlowEdgeItems[_configShip.CurrentShipConfig.GlowEdgeNr].HullStrength;
                
            default:
                return 0;

        }
    }

    /// <summary>
    /// Same scheme in integer arithmetic for pickup storage: a value of 5 with a ship set summing
    /// to 3 gives 2.
    /// </summary>
    public int CalculatePickUpDelta(int value, AntigravItemType type)
    {
        switch (type)
        {
            case AntigravItemType.Ship:
                return value - (_itemData.ShipList[_configShip.CurrentShipConfig.ShipNr].PickupStorage + _itemData.WingList[_configShip.CurrentShipConfig.WingNr].PickupStorage + _itemData.TransList[_configShip.CurrentShipConfig.TransNr].PickupStorage + _itemData.PlatingList[_configShip.CurrentShipConfig.PlatingNr].PickupStorage);
                
            case AntigravItemType.Skin:
                return value - _itemData.SkinsList[_configShip.CurrentShipConfig.SkinNr].PickupStorage;
                
            case AntigravItemType.Wing:
                return value - _itemData.WingList[_configShip.CurrentShipConfig.WingNr].PickupStorage;
                
            case AntigravItemType.Trans:
                return value - _itemData.TransList[_configShip.CurrentShipConfig.TransNr].PickupStorage;
                
            case AntigravItemType.Plating:
                return value - _itemData.PlatingList[_configShip.CurrentShipConfig.PlatingNr].PickupStorage;
                
            case AntigravItemType.PrimColor:
                return value - _itemData.PrimColorsList[_configShip.CurrentShipConfig.PrimColorNr].PickupStorage;
                
            case AntigravItemType.SecColor:
                return value - _itemData.SecColorsList[_configShip.CurrentShipConfig.SecColorNr].PickupStorage;
                
            case AntigravItemType.DecalColor:
                return value - _itemData.DecalColorList[_configShip.CurrentShipConfig.DecalNr].PickupStorage;
                
            case AntigravItemType.Disolve:
                return value - _itemData.DisolveColorItems[_configShip.CurrentShipConfig.DisolveNr].PickupStorage;
                
            case AntigravItemType.Edge:
                return value - _itemData.GlowEdgeItems[_configShip.CurrentShipConfig.GlowEdgeNr].PickupStorage;
                
            default:
                return 0;

        }
    }

    /// <summary>
    /// Same scheme for shield time, subtracting the fitted items' shield values from value.
    /// </summary>
    public float CalculateShieldDelta(float value, AntigravItemType type)
    {
        switch (type)
        {
            case AntigravItemType.Ship:
                return value - (_itemData.ShipList[_configShip.CurrentShipConfig.ShipNr].ShieldTime + _itemData.WingList[_configShip.CurrentShipConfig.WingNr].ShieldTime + _itemData.TransList[_configShip.CurrentShipConfig.TransNr].ShieldTime + _itemData.PlatingList[_configShip.CurrentShipConfig.PlatingNr].ShieldTime);
                
            case AntigravItemType.Skin:
                return value - _itemData.SkinsList[_configShip.CurrentShipConfig.SkinNr].ShieldTime;
                
            case AntigravItemType.Wing:
                return value - _itemData.WingList[_configShip.CurrentShipConfig.WingNr].ShieldTime;
                
            case AntigravItemType.Trans:
                return value - _itemData.TransList[_configShip.CurrentShipConfig.TransNr].ShieldTime;
                
            case AntigravItemType.Plating:
                return value - _itemData.PlatingList[_configShip.CurrentShipConfig.PlatingNr].ShieldTime;
                
            case AntigravItemType.PrimColor:
                return value - _itemData.PrimColorsList[_configShip.CurrentShipConfig.PrimColorNr].ShieldTime;
                
            case AntigravItemType.SecColor:
                return value - _itemData.SecColorsList[_configShip.CurrentShipConfig.SecColorNr].ShieldTime;
                
            case AntigravItemType.DecalColor:
                return value - _itemData.DecalColorList[_configShip.CurrentShipConfig.DecalNr].ShieldTime;
                
            case AntigravItemType.Disolve:
                return value - _itemData.DisolveColorItems[_configShip.CurrentShipConfig.DisolveNr].ShieldTime;
                
            case AntigravItemType.Edge:
                return value - _itemData.GlowEdgeItems[_configShip.CurrentShipConfig.GlowEdgeNr].ShieldTime;
                
            default:
                return 0;

        }
    }

    /// <summary>
    /// Stores the whole current config as JSON under "ShiConfig" plus the ship number, one entry
    /// per ship, which GenerateShipList reads back to restore that ship's look.
    /// </summary>
    public void SaveConfigToPrefs()
    {
        PlayerPrefs.SetString("ShiConfig" + _configShip.CurrentShipConfig.ShipNr, JsonUtility.ToJson(_configShip.CurrentShipConfig));        
    }

    /// <summary>
    /// Rebuilds the list of the open group without going through ItemGroupClick, so the sub-button
    /// highlight and the dissolve switcher stay as they are. Part groups also set the camera's
    /// refresh state, and navigation is relinked at the end.
    /// </summary>
    public void RefreshHangar()
    {        

        switch (_currentAntigravItemType)
        {
            case AntigravItemType.Ship:
                GenerateShipList((int)_currentAntigravItemType);
                break;

            case AntigravItemType.Skin:
                GenerateSkinsList((int)_currentAntigravItemType);
                break;

            case AntigravItemType.Wing:
                GenerateWingList((int)_currentAntigravItemType);
                _menuScreenCamera.RefreshCamState = camState.ZoomInWingPositioning;
                break;

            case AntigravItemType.Trans:
                GenerateTransList((int)_currentAntigravItemType);
                _menuScreenCamera.RefreshCamState = camState.ZoomInTransPosistioning;
                break;

            case AntigravItemType.Plating:
                GeneratePlatingList((int)_currentAntigravItemType);
                _menuScreenCamera.RefreshCamState = camState.ZoomInPlatingPositioning;
                break;

            case AntigravItemType.PrimColor:
                GeneratePrimaryColorList((int)_currentAntigravItemType);
                break;

            case AntigravItemType.SecColor:
                GenerateSecondaryColorList((int)_currentAntigravItemType);
                break;

            case AntigravItemType.DecalColor:
                GenerateDecalColorList((int)_currentAntigravItemType);
                break;

            case AntigravItemType.Disolve:
                GenerateDisolveColorList((int)_currentAntigravItemType);
                break;

            case AntigravItemType.Edge:
                GenerateEdgeColorList((int)_currentAntigravItemType);
                break;            
        }

        // Both calls need the rebuilt grid to hold at least one item, because sub buttons are
        // pointed at index 0.
        FixSubButtonNavigationAfterClick();
        FixItemNavigation(_currentAntigravItemType);
    }
}

// Job: the hangar: customise the ship's parts and colours, saved per ship; buy locked items.
using System.Linq;
using I2.Loc;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Tests for the hangar's ship customisation: picking parts and colours, saving them per ship, and
/// buying locked items with credits. Each test builds a small item database and a menu by hand,
/// wiring private fields through Host.SetField so ItemManager, ConfigureShip and AccountMenu find
/// the same objects the menu scene would give them. A test then drives the UI as a player would:
/// GenerateButtons, a group button click, then an item button click or pointer event. It asserts on
/// the ship config, part meshes and materials, stat bars, panels and saved data. A scene reload
/// followed by a fresh BuildMenu stands in for leaving the menu and coming back.
/// </summary>
public class HangarTests : WorldTest
{
    /// <summary>
    /// Expected primary colours, compared against the _PrimaryColor each part material reports
    /// after a colour is picked or reloaded.
    /// </summary>
    static readonly Color Red = new Color(1f, 0f, 0f, 1f), Blue = new Color(0f, 0f, 1f, 1f);

    // the menu's hangar objects, as the menu scene holds them
    sealed class Hangar
    {
        public ItemManager Items;
        public ConfigureShip Ship;
        public MeshFilter[] Parts;
        /// <summary>
        /// The acceleration and handling bars are read back from ItemManager after building, so
        /// tests can check their fill and colour.
        /// </summary>
        public StatsSettingBar Acceleration, Handling;
        public AccountMenu Account;
        /// <summary>
        /// AccountMenu toggles these two panels; the buy tests check which one is active after a
        /// locked item is clicked.
        /// </summary>
        public GameObject BuyPanel, WarningPanel;
        public Transform Content, SubButtons;
    }

    /// <summary>
    /// Reuses a matching component already on the new GameObject, such as its Transform, and adds
    /// one otherwise. SetParent is called with worldPositionStays false, so the child keeps its
    /// local values under the parent.
    /// </summary>
    static T Make<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>
    /// Every label also carries a Localize component next to its text, as the menu's UI labels do.
    /// </summary>
    static TextMeshProUGUI Label(string name, Transform parent = null)
    {
        var label = Make<TextMeshProUGUI>(name, parent);
        label.gameObject.AddComponent<Localize>();
        return label;
    }

    // the item database (DontDestroyOnLoad): one ship with three wings (the third locked, 500 credits), one each of
    // transmission/plating/skin, three primary colours, one of each other colour
    static ItemDatabase BuildDatabase()
    {
        // The database is built inside Host.Build and captured through this local, so the caller
        // receives the same instance the lambda created.
        ItemDatabase db = null;
        Host.Build(() =>
        {
            db = Make<ItemDatabase>("ItemData");
            // The third argument of Group splits the groups into two sets: 0 for the ship parts
            // (Ship, Wing, Trans, Plating) and 1 for the skin and the colours. The tests call
            // GenerateButtons with 0 before clicking Wing or Ship, and with 1 before clicking
            // PrimColor.
            Host.SetField(db, "_antigravItemGroupList", new[]
            {
                Group("Ship", AntigravItemType.Ship, 0), Group("Wing", AntigravItemType.Wing, 0), Group("Trans", AntigravItemType.Trans, 0),
                Group("Plating", AntigravItemType.Plating, 0), Group("Skin", AntigravItemType.Skin, 1), Group("Primary", AntigravItemType.PrimColor, 1),
                Group("Secondary", AntigravItemType.SecColor, 1), Group("Decal", AntigravItemType.DecalColor, 1),
                Group("Dissolve", AntigravItemType.Disolve, 1), Group("Edge", AntigravItemType.Edge, 1)
            }.ToList());
            // Four textures numbered 0 to 3, so that every DefaultTextureNr (1, 2, 3) and every
            // skin PartsTextureNr points at an existing entry.
            Host.SetField(db, "_textureItems", Enumerable.Range(0, 4).Select(i => new AntigravSetTexture { TextureNr = i, BaseColorTexture = new Texture() }).ToList());
            // Ship0's Acceleration of 0.1 is the base that wing stats add to. With Wing1 selected,
            // the tests expect 0.1 + 0.5 = 0.6.
            Host.SetField(db, "_shipList", new[] { new AntigravShipItem { ItemNr = 0, ItemName = "Ship0", ShipMesh = new Mesh(), Acceleration = 0.1f },
                new AntigravShipItem { ItemNr = 1, ItemName = "Ship1", ShipMesh = new Mesh() } }.ToList());
            // Wing1 raises acceleration and lowers turning, which gives the green and red bar
            // colours in the preview test. Wing2 is the only locked item, costing 500 under the
            // virtual good name WING2.
            Host.SetField(db, "_wingList", new[]
            {
                new AntigravWingItem { ItemNr = 0, ItemName = "Wing0", WingMesh = new Mesh(), DefaultTextureNr = 1 },
                new AntigravWingItem { ItemNr = 1, ItemName = "Wing1", WingMesh = new Mesh(), DefaultTextureNr = 1, Acceleration = 0.5f, TurningSpeed = -0.5f },
                new AntigravWingItem { ItemNr = 2, ItemName = "Wing2", WingMesh = new Mesh(), DefaultTextureNr = 1, Acceleration = 1f, locked = true, ItemCost = 500, VirtualGoodName = "WING2" }
            }.ToList());
            Host.SetField(db, "_transList", new[] { new AntigravTransItem { ItemNr = 0, TransMesh = new Mesh(), DefaultTextureNr = 2 } }.ToList());
            Host.SetField(db, "_platingList", new[] { new AntigravPlatingItem { ItemNr = 0, PlatingMesh = new Mesh(), DefaultTextureNr = 3 } }.ToList());
            Host.SetField(db, "_skinsList", new[] { new AntigravSkinItem { ItemNr = 0, ItemName = "Skin0", PartsTextureNr = new[] { 1, 2, 3 }, DecalMask = new Texture[4] } }.ToList());
            // Red is the only colour with ColorMultiplier 2, so the _PrimaryMultiplier check tells
            // it apart from the defaults of 1.
            Host.SetField(db, "_primColorsList", new[]
            {
                new AntigravPrimaryColorItem { ItemNr = 0, ItemName = "White", PrimaryColor = Color.white, ColorMultiplier = 1 },
                new AntigravPrimaryColorItem { ItemNr = 1, ItemName = "Red", PrimaryColor = Red, ColorMultiplier = 2 },
                new AntigravPrimaryColorItem { ItemNr = 2, ItemName = "Blue", PrimaryColor = Blue, ColorMultiplier = 1 }
            }.ToList());
            Host.SetField(db, "_secColorsList", new[] { new AntigravSecondaryColorItem { ItemNr = 0, SecondaryColor = Color.white } }.ToList());
            Host.SetField(db, "_decalColorList", new[] { new AntigravDecalColorItem { ItemNr = 0, DecalColor = Color.black } }.ToList());
            Host.SetField(db, "_disolveColorItems", new[] { new AntigravDisolveColorItem { ItemNr = 0, DisolveColor = Color.green } }.ToList());
            Host.SetField(db, "_glowEdgeItems", new[] { new AntigravGlowEdgeItem { ItemNr = 0, EdgeGlowColor = Color.red } }.ToList());
            // A GamesparksManager is created alongside the database, inside the same build step.
            Make<GamesparksManager>("GameSparks");
        });
        return db;
    }

    static AntigravItemGroup Group(string name, AntigravItemType type, int group)
    {
        return new AntigravItemGroup { GroupName = name, AntigravItemType = type, AntigravGroupItemType = (AntigravGroupItemType)group, GroupNumber = (int)type };
    }

    // an item button prefab (kept under an inactive holder, as an asset is out of the scene)
    static GameObject ItemPrefab(Transform holder)
    {
        // Fills every slot of ItemPrefabSpawner the tests read: the button for clicks, the name
        // label for the listed names, and the Locked image whose active state marks locked items.
        // ItemOnMouseOver is added here so the preview test can send pointer events to spawned
        // copies.
        var spawner = Make<ItemPrefabSpawner>("Item", holder);
        spawner.ItemButton = spawner.gameObject.AddComponent<Button>();
        spawner.gameObject.AddComponent<ItemOnMouseOver>();
        spawner.ItemName = Label("Name", spawner.transform);
        spawner.IsLocked = Make<Image>("Locked", spawner.transform);
        spawner.ItemImage = Make<Image>("Image", spawner.transform);
        spawner.ItemLongImage = Make<Image>("LongImage", spawner.transform);
        return spawner.gameObject;
    }

    static Hangar BuildMenu()
    {
        var h = new Hangar();
        Host.Build(() =>
        {
            // The holder is set inactive before any prefab is attached, so the prefabs never run
            // as live scene objects.
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            GameObject item = ItemPrefab(prefabs.transform);
            // Sub-button prefab. ClickGroup later finds its spawned copies by ItemType and invokes
            // their Button.
            var sub = Make<GroupButtonSpawner>("SubButton", prefabs.transform);
            sub.gameObject.AddComponent<Button>();
            sub.gameObject.AddComponent<EventTrigger>();
            sub.ButtonText = Label("Text", sub.transform);

            var shipGo = new GameObject("Ship");
            h.Ship = shipGo.AddComponent<ConfigureShip>();
            shipGo.AddComponent<Dissolve_Behaviour>();
            // The order sets the index in h.Parts: 0 ship, 1 wings, 2 trans, 3 plating. The tests
            // read the wing mesh at Parts[1].
            string[] parts = { "_shipPart", "_wingsPart", "_transPart", "_platingPart" };
            h.Parts = parts.Select(p =>
            {
                var part = Make<MeshFilter>(p, shipGo.transform);
                // Each part gets its own material, so colour and multiplier checks can be made per
                // part.
                part.gameObject.AddComponent<MeshRenderer>().material = new Material((Shader)null);
                Host.SetField(h.Ship, p, part);
                return part;
            }).ToArray();

            // The rotating camera is given the ship's transform and is handed to ItemManager as
            // _rotatingCam.
            var cam = Make<MenuScreenCamera>("RotatingCam");
            Host.SetField(cam, "_ship", shipGo.transform);

            // The buy and warning panels are plain GameObjects; tests check only their activeSelf
            // after a locked item is clicked.
            h.Account = Make<AccountMenu>("AccountPanel");
            h.BuyPanel = new GameObject("BuyPanel");
            h.WarningPanel = new GameObject("WarningPanel");
            Host.SetField(h.Account, "_buyConfirmationPanel", h.BuyPanel);
            Host.SetField(h.Account, "_warningPanel", h.WarningPanel);
            Host.SetField(h.Account, "_itemNameText", Label("ItemName"));
            Host.SetField(h.Account, "_itemCostText", Label("ItemCost"));

            h.Items = Make<ItemManager>("ItemManager");
            h.Content = Make<GridLayoutGroup>("CustomizationContentPanel").transform;
            h.SubButtons = new GameObject("SubButtons").transform;
            // Builds a stats bar with a fill image and its three colours. The tests expect green
            // when a previewed value is higher, red when it is lower, and blue when no preview is
            // active.
            GameObject Bar(string name)
            {
                var bar = Make<StatsSettingBar>(name);
                Host.SetField(bar, "_bar", Make<Image>("Fill", bar.transform));
                Host.SetField(bar, "_blueColor", Color.blue);
                Host.SetField(bar, "_greenColor", Color.green);
                Host.SetField(bar, "_redColor", Color.red);
                return bar.gameObject;
            }
            var pickups = Make<StatsSettingPickups>("PickupStorage");
            Host.SetField(pickups, "_pickups", new[] { Make<Image>("P1", pickups.transform), Make<Image>("P2", pickups.transform) });
            // All four item prefab slots share one prefab, so every spawned item button, whatever
            // its size, exposes the same spawner fields.
            var fields = new (string, object)[]
            {
                ("_itemPrefab", item), ("_itemMidPrefab", item), ("_itemBigPrefab", item), ("_itemLongPrefab", item), ("_subButtonPrefab", sub.gameObject),
                ("_scrollbar", Make<Scrollbar>("Scrollbar")), ("_configButton", Make<Button>("ConfigButton")), ("_appearanceButton", Make<Button>("AppearanceButton")),
                ("_backButton", Make<Button>("CostomizationBackButton")), ("_previewButton", Make<Button>("CostomizationPreviewButton")), ("_ship", shipGo),
                ("_acceleration", Bar("Acceleration")), ("_handling", Bar("Handling")), ("_hullStrength", Bar("Hull")), ("_pickupStorage", pickups.gameObject),
                ("_shieldTime", Bar("Shield")), ("_itemContentGroup", h.Content), ("_subButtonGroup", h.SubButtons),
                ("_itemGroupNameText", Label("GroupName")), ("_itemCollectionText", Label("Collection")), ("_rotatingCam", cam.gameObject)
            };
            // Every field is set on the ItemManager before the build step ends.
            foreach (var (field, value) in fields) Host.SetField(h.Items, field, value);
            // AccountPanel is public, so it is assigned directly rather than through SetField.
            h.Items.AccountPanel = h.Account;
        });
        // Bar returns the GameObject that is stored in ItemManager, so the StatsSettingBar is read
        // back from that stored object.
        h.Acceleration = Host.GetField<GameObject>(h.Items, "_acceleration").GetComponent<StatsSettingBar>();
        h.Handling = Host.GetField<GameObject>(h.Items, "_handling").GetComponent<StatsSettingBar>();
        // One frame passes after building, before any test calls GenerateButtons.
        Host.Frames(1);
        return h;
    }

    static void ClickGroup(Hangar h, AntigravItemType type)
    {
        // Single throws unless exactly one spawned group button has this ItemType. The frame after
        // the click lets the item buttons for that group appear in Content.
        h.SubButtons.GetComponentsInChildren<GroupButtonSpawner>().Single(b => b.ItemType == type).GetComponent<Button>().onClick.Invoke();
        Host.Frames(1);
    }

    static ItemPrefabSpawner ItemButton(Hangar h, int itemNr)
    {
        // Matches by the item's ItemNr, not by its position among the children. Single throws if
        // the number is missing or spawned twice.
        return h.Content.GetComponentsInChildren<ItemPrefabSpawner>().Single(i => i.AntigravItem.ItemNr == itemNr);
    }

    static float Fill(StatsSettingBar bar)
    {
        return Host.GetField<Image>(bar, "_bar").fillAmount;
    }

    /// <summary>
    /// The load enumerator is run to its end before credits are saved, so the credits go to the
    /// loaded user's save. The credits are given after BuildMenu in the buy tests.
    /// </summary>
    static void GiveCredits(int credits)
    {
        var load = SaveManager.SetAndLoadUser("hangar");
        while (load.MoveNext()) { }
        SaveManager.SaveCredits(credits);
    }

    [Fact]
    public void ChoosingAWingAndAPrimaryColourChangesTheShipAndIsLoadedBackAfterLeaving()
    {
        BuildDatabase();
        Hangar h = BuildMenu();

        // The wing group is listed under set 0. After clicking it, all three wings are listed,
        // including the locked Wing2.
        h.Items.GenerateButtons(0);
        Host.Frames(1);
        ClickGroup(h, AntigravItemType.Wing);
        Assert.Equal(new[] { "Wing0", "Wing1", "Wing2" }, h.Content.GetComponentsInChildren<ItemPrefabSpawner>().Select(i => i.ItemName.text));
        ItemButton(h, 1).ItemButton.onClick.Invoke();

        Assert.Equal(1, h.Ship.CurrentShipConfig.WingNr);
        Assert.Same(ItemDatabase.Instance.ItemData.WingList[1].WingMesh, h.Parts[1].mesh);
        // Ship0 0.1 plus Wing1 0.5 gives 0.6, checked to 4 decimals.
        Assert.Equal(0.6f, h.Ship.CurrentShipConfig.Acceleration, 4);
        // The bars map a value in -1..1 onto a fill of 0..1 as (v + 1) / 2. Acceleration 0.6 gives
        // 0.8, and Wing1's handling of -0.5 gives 0.25.
        Assert.Equal((0.6f + 1f) / 2f, Fill(h.Acceleration), 4);
        Assert.Equal((-0.5f + 1f) / 2f, Fill(h.Handling), 4);

        h.Items.GenerateButtons(1);
        Host.Frames(1);
        ClickGroup(h, AntigravItemType.PrimColor);
        ItemButton(h, 1).ItemButton.onClick.Invoke();

        Assert.Equal(1, h.Ship.CurrentShipConfig.PrimColorNr);
        // The primary colour reaches all four part materials, not only the hull.
        Assert.All(h.Parts, p => Assert.Equal(Red, p.GetComponent<Renderer>().material.GetColor("_PrimaryColor")));
        // Red's ColorMultiplier of 2 is passed on to the material as _PrimaryMultiplier.
        Assert.Equal(2f, h.Parts[0].GetComponent<Renderer>().material.GetFloat("_PrimaryMultiplier"));

        // the back press saves the ship; the menu is loaded again
        h.Ship.RemoveSelection();
        // The back press is mirrored in this order: clear the selection, regenerate group 0, then
        // save.
        h.Items.GenerateButtons(0);
        h.Ship.SaveConfig();
        // The scene reload plus a new BuildMenu create a new ConfigureShip, which must restore the
        // wing and colour from the save.
        SceneManager.LoadScene("MenuScene");
        Host.Frames(1);
        Hangar back = BuildMenu();

        Assert.NotSame(h.Ship, back.Ship);
        // The save is JSON under a key ending in the ship number, here 0, holding WingNr and
        // PrimColorNr.
        ShipConfig saved = JsonUtility.FromJson<ShipConfig>(PlayerPrefs.GetString("ShiConfig0"));
        Assert.Equal((1, 1), (saved.WingNr, saved.PrimColorNr));
        Assert.Equal((1, 1), (back.Ship.CurrentShipConfig.WingNr, back.Ship.CurrentShipConfig.PrimColorNr));
        Assert.Same(ItemDatabase.Instance.ItemData.WingList[1].WingMesh, back.Parts[1].mesh);
        // Red is checked on part index 2, the trans part, to show the reloaded colour reaches
        // parts beyond the ship and wings.
        Assert.Equal(Red, back.Parts[2].GetComponent<Renderer>().material.GetColor("_PrimaryColor"));

        // another ship picked, and the menu left without saving: the saved ship comes back as it was saved
        back.Items.GenerateButtons(0);
        Host.Frames(1);
        // Ship1 is picked but SaveConfig is not called before the reload. The rebuilt menu must
        // come back to ship 0 with wing 1 and Red.
        ClickGroup(back, AntigravItemType.Ship);
        ItemButton(back, 1).ItemButton.onClick.Invoke();
        Assert.Equal(1, back.Ship.CurrentShipConfig.ShipNr);
        SceneManager.LoadScene("MenuScene");
        Host.Frames(1);
        Hangar again = BuildMenu();
        Assert.Equal((0, 1, 1), (again.Ship.CurrentShipConfig.ShipNr, again.Ship.CurrentShipConfig.WingNr, again.Ship.CurrentShipConfig.PrimColorNr));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ALockedItemOffersThePurchaseAndBuyingItUnlocksItForItsCredits()
    {
        BuildDatabase();
        Hangar h = BuildMenu();
        // 800 credits covers Wing2's cost of 500, leaving 300 after the purchase.
        GiveCredits(800);
        h.Items.GenerateButtons(0);
        Host.Frames(1);
        ClickGroup(h, AntigravItemType.Wing);
        Assert.True(ItemButton(h, 2).IsLocked.gameObject.activeSelf);

        // Clicking a locked item opens the buy panel without selecting the wing or writing the
        // ship save.
        ItemButton(h, 2).ItemButton.onClick.Invoke();
        Assert.True(h.BuyPanel.activeSelf);
        Assert.False(h.WarningPanel.activeSelf);
        Assert.Equal(0, h.Ship.CurrentShipConfig.WingNr);
        Assert.False(PlayerPrefs.HasKey("ShiConfig0"));

        // ConfirmBuy takes 800 − 500 = 300 credits, clears the locked flag in the shared database,
        // and records one WING2 virtual good. The tests expect the wing to be selected and its
        // lock image hidden.
        h.Account.ConfirmBuy();
        Host.Frames(1);
        Assert.Equal(300, SaveManager.GetCredits());
        Assert.False(ItemDatabase.Instance.ItemData.WingList[2].locked);
        Assert.Equal(1, SaveManager.GetVirtualsGoods()["WING2"]);
        // the hangar selects the bought wing
        Assert.Equal(2, h.Ship.CurrentShipConfig.WingNr);
        Assert.False(ItemButton(h, 2).IsLocked.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void WithoutEnoughCreditsTheWarningShowsAndNothingIsBought()
    {
        BuildDatabase();
        Hangar h = BuildMenu();
        // 100 credits is below Wing2's cost of 500. The warning must show and every value stays as
        // it was.
        GiveCredits(100);
        h.Items.GenerateButtons(0);
        Host.Frames(1);
        ClickGroup(h, AntigravItemType.Wing);

        ItemButton(h, 2).ItemButton.onClick.Invoke();
        Assert.True(h.WarningPanel.activeSelf);
        Assert.False(h.BuyPanel.activeSelf);
        Assert.Equal(100, SaveManager.GetCredits());
        Assert.True(ItemDatabase.Instance.ItemData.WingList[2].locked);
        Assert.Equal(0, h.Ship.CurrentShipConfig.WingNr);
    }

    [Fact]
    public void PointingAtAnItemPreviewsItsStatsAndLeavingItRevertsTheShip()
    {
        BuildDatabase();
        Hangar h = BuildMenu();
        h.Items.GenerateButtons(0);
        Host.Frames(1);
        ClickGroup(h, AntigravItemType.Wing);
        // Wing0 is selected first to set the baseline: acceleration 0.1 gives a fill of (0.1 + 1)
        // / 2 = 0.55.
        ItemButton(h, 0).ItemButton.onClick.Invoke();
        float before = Fill(h.Acceleration);

        var pointer = new PointerEventData(EventSystem.current);
        // Entering a button previews the item without selecting it. The mesh and bars show Wing1,
        // and the static PreviewActive flag is set.
        ItemButton(h, 1).GetComponent<ItemOnMouseOver>().OnPointerEnter(pointer);
        Assert.True(ItemOnMouseOver.PreviewActive);
        Assert.Same(ItemDatabase.Instance.ItemData.WingList[1].WingMesh, h.Parts[1].mesh);
        Assert.Equal((0.6f + 1f) / 2f, Fill(h.Acceleration), 4);
        // Green marks a stat raised by the preview (acceleration 0.6 against 0.1) and red a
        // lowered one (handling −0.5).
        Assert.Equal(Color.green, Host.GetField<Image>(h.Acceleration, "_bar").color);
        Assert.Equal(Color.red, Host.GetField<Image>(h.Handling, "_bar").color);

        // Leaving the button restores the selected Wing0: mesh, fill and the blue bar colour.
        ItemButton(h, 1).GetComponent<ItemOnMouseOver>().OnPointerExit(pointer);
        Assert.False(ItemOnMouseOver.PreviewActive);
        Assert.Equal(0, h.Ship.CurrentShipConfig.WingNr);
        Assert.Same(ItemDatabase.Instance.ItemData.WingList[0].WingMesh, h.Parts[1].mesh);
        Assert.Equal(before, Fill(h.Acceleration), 4);
        Assert.Equal(Color.blue, Host.GetField<Image>(h.Acceleration, "_bar").color);
        Assert.Empty(Host.Errors);
    }
}

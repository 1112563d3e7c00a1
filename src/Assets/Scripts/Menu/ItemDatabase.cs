/*
 * Holds the game's item lists in one persistent instance. Awake hands the lists assigned in the
 * Inspector to an ItemDatabaseData object, and the lookup, unlock and skin queries read that
 * object. SaveDatabase writes the lists as JSON to ItemData.dat under the persistent data path.
 * LoadDatabase reads that file back and replaces both the serialized fields and ItemData.
 * CopyColors rebuilds the secondary and decal colour lists from the primary colours. Unlock
 * changes live only in memory until SaveDatabase is called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ItemDatabase : MonoBehaviour {
    /// <summary>
    /// These lists are filled in the Inspector. After Awake, ItemData refers to the same list
    /// objects, so an edit made through either one is seen by both.
    /// </summary>
    [Header("Items")]
    [SerializeField] List<AntigravItemGroup> _antigravItemGroupList = new List<AntigravItemGroup>();
    [SerializeField] List<AntigravSetTexture> _textureItems = new List<AntigravSetTexture>();
    [SerializeField] List<AntigravShipItem> _shipList = new List<AntigravShipItem>();					// ShipList
    [SerializeField] List<AntigravWingItem> _wingList = new List<AntigravWingItem>();					// WingList
    [SerializeField] List<AntigravTransItem> _transList = new List<AntigravTransItem>();				// TransList
    [SerializeField] List<AntigravPlatingItem> _platingList = new List<AntigravPlatingItem>();			// PlatingList
    [SerializeField] List<AntigravSkinItem> _skinsList = new List<AntigravSkinItem>();					// SkinsList
    [SerializeField] List<AntigravPrimaryColorItem> _primColorsList = new List<AntigravPrimaryColorItem>();	// PrimColorsList
    [SerializeField] List<AntigravSecondaryColorItem> _secColorsList = new List<AntigravSecondaryColorItem>();// SecColorsList
    [SerializeField] List<AntigravDecalColorItem> _decalColorList = new List<AntigravDecalColorItem>();
    [SerializeField] List<AntigravDisolveColorItem> _disolveColorItems = new List<AntigravDisolveColorItem>();
    [SerializeField] List<AntigravGlowEdgeItem> _glowEdgeItems = new List<AntigravGlowEdgeItem>();

    /// <summary>
    /// Set by the first instance to run Awake. Later instances destroy their own game object.
    /// </summary>
    public static ItemDatabase Instance;
    /// <summary>
    /// Null until the first instance's Awake runs. FindVirtualGood, CheckAllUnlocked and
    /// GetRandomSkinForShip read through it, so calling them earlier fails.
    /// </summary>
    public ItemDatabaseData ItemData { get; private set; }

    public void Awake() {
        // This runs before the singleton check. A duplicate is still destroyed just below.
        DontDestroyOnLoad(this);
        if (Instance == null) {
            Instance = this;
            ItemData = new ItemDatabaseData();
            // These assignments copy references, not contents, so ItemData and the fields share
            // each list.
            ItemData.AntigravItemGroupList = _antigravItemGroupList;
            ItemData.TextureItems = _textureItems;
            ItemData.ShipList = _shipList;
            ItemData.WingList = _wingList;
            ItemData.TransList = _transList;
            ItemData.PlatingList = _platingList;
            ItemData.SkinsList = _skinsList;
            ItemData.PrimColorsList = _primColorsList;
            ItemData.SecColorsList = _secColorsList;
            ItemData.DecalColorList = _decalColorList;
            ItemData.DisolveColorItems = _disolveColorItems;
            ItemData.GlowEdgeItems = _glowEdgeItems;

        } else if (Instance != this) {
            // This removes the whole game object, together with any other components on it.
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Searches ship, wing, trans, plating, skins, primary, secondary and decal lists in that
    /// order, and the first name match wins. Texture, group, dissolve and glow lists are not
    /// searched. Returns null when nothing matches.
    /// </summary>
    public AntigravItem FindVirtualGood(string virtualGoodName) {
        AntigravItem item = null;

        if (item == null) {
            item = ItemData.ShipList.Find(x => x.VirtualGoodName.Equals(virtualGoodName));
        }
        if (item == null) {
            item = ItemData.WingList.Find(x => x.VirtualGoodName.Equals(virtualGoodName));
        }
        if (item == null) {
            item = ItemData.TransList.Find(x => x.VirtualGoodName.Equals(virtualGoodName));
        }
        if (item == null) {
            item = ItemData.PlatingList.Find(x => x.VirtualGoodName.Equals(virtualGoodName));
        }
        if (item == null) {
            item = ItemData.SkinsList.Find(x => x.VirtualGoodName.Equals(virtualGoodName));
        }
        if (item == null) {
            item = ItemData.PrimColorsList.Find(x => x.VirtualGoodName.Equals(virtualGoodName));
        }
        if (item == null) {
            item = ItemData.SecColorsList.Find(x => x.VirtualGoodName.Equals(virtualGoodName));
        }
        if (item == null) {
            item = ItemData.DecalColorList.Find(x => x.VirtualGoodName.Equals(virtualGoodName));
        }

        return item;
    }

    /// <summary>
    /// Returns true when none of the same eight lists holds an item that is both locked and visible
    /// to the player. Locked hidden items do not count, and empty lists count as all unlocked.
    /// </summary>
    public bool CheckAllUnlocked() {
        AntigravItem item = null;

        if (item == null) {
            item = ItemData.ShipList.Find(x => x.locked == true && x.IsInvisibleToPlayer == false);
        }
        if (item == null) {
            item = ItemData.WingList.Find(x => x.locked == true && x.IsInvisibleToPlayer == false);
        }
        if (item == null) {
            item = ItemData.TransList.Find(x => x.locked == true && x.IsInvisibleToPlayer == false);
        }
        if (item == null) {
            item = ItemData.PlatingList.Find(x => x.locked == true && x.IsInvisibleToPlayer == false);
        }
        if (item == null) {
            item = ItemData.SkinsList.Find(x => x.locked == true && x.IsInvisibleToPlayer == false);
        }
        if (item == null) {
            item = ItemData.PrimColorsList.Find(x => x.locked == true && x.IsInvisibleToPlayer == false);
        }
        if (item == null) {
            item = ItemData.SecColorsList.Find(x => x.locked == true && x.IsInvisibleToPlayer == false);
        }
        if (item == null) {
            item = ItemData.DecalColorList.Find(x => x.locked == true && x.IsInvisibleToPlayer == false);
        }

        if (item == null) {//no item found. everything unlocked
            return true;
        }
        return false;
    }

    /// <summary>
    /// Also makes a hidden item visible. Nothing is written to disk here.
    /// </summary>
    public void UnlockItem(AntigravItem item) {
        item.IsInvisibleToPlayer = false;
        item.locked = false;
    }

    public void SaveDatabase() {
        // File.Create replaces any existing file, so each save overwrites the whole previous file.
        FileStream file = File.Create(Application.persistentDataPath + "/ItemData.dat");
        // Built from the serialized fields, which after Awake or LoadDatabase are the same lists
        // that ItemData holds.
        ItemDatabaseData data = new ItemDatabaseData();
        data.AntigravItemGroupList = _antigravItemGroupList;
        data.TextureItems = _textureItems;
        data.ShipList = _shipList;
        data.WingList = _wingList;
        data.TransList = _transList;
        data.PlatingList = _platingList;
        data.SkinsList = _skinsList;
        data.PrimColorsList = _primColorsList;
        data.SecColorsList = _secColorsList;
        data.DecalColorList = _decalColorList;
        data.DisolveColorItems = _disolveColorItems;
        data.GlowEdgeItems = _glowEdgeItems;


        // JsonUtility writes only fields that Unity can serialize, so item data outside those
        // fields is not saved.
        string json = JsonUtility.ToJson(data);
        StreamWriter writer = new StreamWriter(file);
        writer.Write(json);
        // Closing the writer also closes the underlying FileStream.
        writer.Close();
    }
    public void LoadDatabase() {
        // With no saved file, the data set up in the Inspector stays in use.
        if (!File.Exists(Application.persistentDataPath + "/ItemData.dat"))
            return;
        FileStream file = File.Open(Application.persistentDataPath + "/ItemData.dat", FileMode.Open);
        StreamReader reader = new StreamReader(file);
        string json = reader.ReadToEnd();

        ItemDatabaseData data = JsonUtility.FromJson<ItemDatabaseData>(json);

        // The fields now point at the freshly read lists. Any caller still holding lists taken
        // from the old ItemData keeps the old data.
        _antigravItemGroupList = data.AntigravItemGroupList;
        _textureItems = data.TextureItems;
        _shipList = data.ShipList;
        _wingList = data.WingList;
        _transList = data.TransList;
        _platingList = data.PlatingList;
        _skinsList = data.SkinsList;
        _primColorsList = data.PrimColorsList;
        _secColorsList = data.SecColorsList;
        _decalColorList = data.DecalColorList;
        _disolveColorItems = data.DisolveColorItems;
        _glowEdgeItems = data.GlowEdgeItems;
        // ItemData becomes the loaded object itself, so fields and ItemData keep sharing the same
        // lists.
        ItemData = data;

        reader.Close();
    }

    /// <summary>
    /// Discards all existing secondary and decal entries, including their lock state. It adds one
    /// secondary and one decal entry per primary colour, with the same number, name, description,
    /// cost, lock and visibility, and the primary colour as its colour. For example, 5 primary
    /// colours give 5 secondary and 5 decal items with matching ItemNr. The edits go to the
    /// serialized lists, which ItemData shares after Awake.
    /// </summary>
    public void CopyColors() {
        _secColorsList.Clear();
        _decalColorList.Clear();

        foreach (AntigravPrimaryColorItem item in _primColorsList) {
            AntigravSecondaryColorItem sItem = new AntigravSecondaryColorItem();
            AntigravDecalColorItem dItem = new AntigravDecalColorItem();

            sItem.ItemGroup = (int)AntigravItemType.SecColor;
            sItem.ItemNr = item.ItemNr;
            sItem.ItemName = item.ItemName;
            sItem.ItemDescription = item.ItemDescription;
            sItem.locked = item.locked;
            sItem.SecondaryColor = item.PrimaryColor;
            sItem.ColorMultiplier = item.ColorMultiplier;
            sItem.IsInvisibleToPlayer = item.IsInvisibleToPlayer;
            sItem.ItemCost = item.ItemCost;

            _secColorsList.Add(sItem);

            dItem.ItemGroup = (int)AntigravItemType.DecalColor;
            dItem.ItemNr = item.ItemNr;
            dItem.ItemName = item.ItemName;
            dItem.ItemDescription = item.ItemDescription;
            dItem.locked = item.locked;
            dItem.DecalColor = item.PrimaryColor;
            dItem.ColorMultiplier = item.ColorMultiplier;
            dItem.IsInvisibleToPlayer = item.IsInvisibleToPlayer;
            dItem.ItemCost = item.ItemCost;

            _decalColorList.Add(dItem);
        }

    }

    /// <summary>
    /// Returns the index of a skin in SkinsList whose ShipNr equals shipNr, and passes out that
    /// skin's colour, dissolve and glow numbers. A random pick is tried first, then an ordered
    /// scan.
    /// </summary>
    public int GetRandomSkinForShip(int shipNr, out int defaultPrimairyColor, out int defaultSecondairyColor, out int defaultDecalColor, out int defaultDisolveColor, out int defaultGlowColor) {
        int amountOfItems = ItemData.SkinsList.Count;
        int rndStart = 0;
        bool gotRandomForShip = false;
        // Limits the random draws, so that a ship with few matching skins falls through to the
        // scan instead of looping.
        int attempts = 40;

        while(attempts > 0 && !gotRandomForShip) {
            attempts--;
            // The integer Range excludes the upper bound, so the index runs from 0 to Count - 1.
            rndStart = UnityEngine.Random.Range(0, amountOfItems);
            if(ItemData.SkinsList[rndStart].ShipNr == shipNr) {
                gotRandomForShip = true;
                defaultPrimairyColor = ItemData.SkinsList[rndStart].PrimaryColorNr;
                defaultSecondairyColor = ItemData.SkinsList[rndStart].SecondaryColorNr;
                defaultDecalColor = ItemData.SkinsList[rndStart].DecalColorNr;
                defaultDisolveColor = ItemData.SkinsList[rndStart].DisolveColorNr;
                defaultGlowColor = ItemData.SkinsList[rndStart].GlowEdgeItemNr;
                return rndStart;
            }
        }

        //couldn't find a random ship, so trying to find a normal one for this ship
        for (int i = 0; i < amountOfItems; i++) {
            // Scans every skin once, starting at the last random index and wrapping around. With
            // 10 skins and rndStart 7, it checks 7, 8, 9, 0, … 6, and returns the first match.
            if (ItemData.SkinsList[((rndStart + i) % amountOfItems)].ShipNr == shipNr) {
                defaultPrimairyColor = ItemData.SkinsList[(rndStart + i) % amountOfItems].PrimaryColorNr;
                defaultSecondairyColor = ItemData.SkinsList[(rndStart + i) % amountOfItems].SecondaryColorNr;
                defaultDecalColor = ItemData.SkinsList[(rndStart + i) % amountOfItems].DecalColorNr;
                defaultDisolveColor = ItemData.SkinsList[(rndStart + i) % amountOfItems].DisolveColorNr;
                defaultGlowColor = ItemData.SkinsList[(rndStart + i) % amountOfItems].GlowEdgeItemNr;
                return ((rndStart + i) % amountOfItems);
            }
        }

        //couldn't find a skin for this ship, so using defaults
        defaultPrimairyColor = -1;
        // When no skin matches the ship, the return value and every out value are -1.
        defaultSecondairyColor = -1;
        defaultDecalColor = -1;
        defaultDisolveColor = -1;
        defaultGlowColor = -1;
        return -1;
    }
}


/// <summary>
/// A plain serializable copy of the twelve lists, used as the JsonUtility payload and as the live
/// ItemData. JsonUtility needs the Serializable attribute and public fields. New instances start
/// with empty lists.
/// </summary>
[System.Serializable]
public class ItemDatabaseData {
    public List<AntigravItemGroup> AntigravItemGroupList = new List<AntigravItemGroup>();
    public List<AntigravSetTexture> TextureItems = new List<AntigravSetTexture>();
    public List<AntigravShipItem> ShipList = new List<AntigravShipItem>();
    public List<AntigravWingItem> WingList = new List<AntigravWingItem>();
    public List<AntigravTransItem> TransList = new List<AntigravTransItem>();
    public List<AntigravPlatingItem> PlatingList = new List<AntigravPlatingItem>();
    public List<AntigravSkinItem> SkinsList = new List<AntigravSkinItem>();
    public List<AntigravPrimaryColorItem> PrimColorsList = new List<AntigravPrimaryColorItem>();//used for PrimairyColors group
    public List<AntigravSecondaryColorItem> SecColorsList = new List<AntigravSecondaryColorItem>();//used for SecondaryColors group
    public List<AntigravDecalColorItem> DecalColorList = new List<AntigravDecalColorItem>();
    public List<AntigravDisolveColorItem> DisolveColorItems = new List<AntigravDisolveColorItem>();
    public List<AntigravGlowEdgeItem> GlowEdgeItems = new List<AntigravGlowEdgeItem>();
}

/*
 * Builds a four-part ship model from item numbers and keeps those numbers, with the summed item
 * stats, in CurrentShipConfig. Each public Change method writes meshes, textures or shader values
 * to the part materials, records its item number and re-sums the stats, so the model and the
 * config change together. ApplyConfig drives the same methods from a whole configuration.
 * LoadConfig feeds it from PlayerPrefs or item defaults, and setCustomJsonConfig feeds it JSON
 * received for online players. Every item lookup goes through GetItem, which gives null for a
 * number outside its list, so missing items are skipped rather than thrown on.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 * class ConfigureShip
 * Puts the chosen parts (meshes and textures), skin and colours on the ship model's four parts and keeps the choice,
 * by item numbers of the ItemDatabase, in CurrentShipConfig with the summed stats of the chosen items.
 * The choice is saved per ship (PlayerPrefs "ShiConfig" + ship number, the ShipConfig JSON) and as the current ship
 * (PlayerPrefs "ShipNr", "WingNr"... as the GameSparks ship config uses them).
 */
public class ConfigureShip : MonoBehaviour
{
    //material properties of the ship shader
    private const string BaseColorTexture = "_MainTex";
    private const string RmaTexture = "_RMA";
    private const string NormalTexture = "_BumpMap";
    private const string EdgeGlowTexture = "_EdgeGlowMask";
    private const string EdgeGlowSelector = "_EdgeGlowSelector";
    private const string DecalMaskTexture = "_DecalMask";
    private const string PrimaryColor = "_PrimaryColor";
    private const string PrimaryMultiplier = "_PrimaryMultiplier";
    private const string SecondaryColor = "_SecondaryColor";
    private const string SecondaryMultiplier = "_SecondaryMultiplier";
    private const string DecalColor = "_DecalColor";
    private const string DecalMultiplier = "_DecalMultiplier";
    private const string DissolveColor = "_DissolveColor";
    private const string EdgeGlowColor = "_EdgeGlowColor";
    private const string EdgeGlowPulseSpeed = "_EdgeGlowPulseSpeed";
    private const string EdgeGlowMultiplier = "_EdgeGlowMultiplier";
    private const string EdgeGlowContrast = "_EdgeGlowContrast";
    private const string Selected = "_Selected";

    /// <summary>
    /// Replaced as a whole by ApplyConfig; the Change methods write single item numbers into it,
    /// and RecalculateStats overwrites its five stat fields.
    /// </summary>
    public ShipConfig CurrentShipConfig;

    [SerializeField]
    [Header("Ship parts")]
    private MeshFilter _shipPart;
    [SerializeField]
    private MeshFilter _wingsPart;
    [SerializeField]
    private MeshFilter _transPart;
    [SerializeField]
    private MeshFilter _platingPart;

    /// <summary>
    /// The ref parameters are only read. The ship number is stored unchecked; a number with no item
    /// in ShipList contributes nothing to the stats.
    /// </summary>
    public void ChangeShip(ref Mesh mesh, ref Texture baseColor, ref Texture rma, ref Texture normal, ref Texture glowEdgeMask, float glowSelectorValue, int shipNr)
    {
        SetPart(_shipPart, mesh, baseColor, rma, normal, glowEdgeMask, glowSelectorValue);
        CurrentShipConfig.ShipNr = shipNr;
        // Re-summed after the number is stored, so the stats include the new item.
        RecalculateStats();
    }

    public void ChangeWings(ref Mesh mesh, ref Texture baseColor, ref Texture rma, ref Texture normal, ref Texture glowEdgeMask, float glowSelectorValue, int wingNr)
    {
        SetPart(_wingsPart, mesh, baseColor, rma, normal, glowEdgeMask, glowSelectorValue);
        CurrentShipConfig.WingNr = wingNr;
        RecalculateStats();
    }

    public void ChangeTrans(ref Mesh mesh, ref Texture baseColor, ref Texture rma, ref Texture normal, ref Texture glowEdgeMask, float glowSelectorValue, int transNr)
    {
        SetPart(_transPart, mesh, baseColor, rma, normal, glowEdgeMask, glowSelectorValue);
        CurrentShipConfig.TransNr = transNr;
        RecalculateStats();
    }

    public void ChangePlating(ref Mesh mesh, ref Texture baseColor, ref Texture rma, ref Texture normal, ref Texture glowEdgeMask, float glowSelectorValue, int platingNr)
    {
        SetPart(_platingPart, mesh, baseColor, rma, normal, glowEdgeMask, glowSelectorValue);
        CurrentShipConfig.PlatingNr = platingNr;
        RecalculateStats();
    }

    //one decal mask per part: ship, wings, transmission, plating
    public void ChangeSkin(ref Texture[] decalMask, int skinNr)
    {
        MeshFilter[] parts = GetParts();
        // Runs to the shorter of the part and mask arrays. With three masks, the plating keeps its
        // old decal mask; with a null array, no texture changes but the skin number is still
        // recorded.
        for (int i = 0; i < parts.Length && decalMask != null && i < decalMask.Length; i++)
        {
            if (parts[i] != null)
            {
                // Renderer.material gives each renderer its own material instance, so these writes
                // do not reach other objects that share the material.
                parts[i].GetComponent<Renderer>().material.SetTexture(DecalMaskTexture, decalMask[i]);
            }
        }
        CurrentShipConfig.SkinNr = skinNr;
        RecalculateStats();
    }

    public void ChangePrimaryColor(ref Color color, float multiplier, int colorNr)
    {
        SetColor(PrimaryColor, color, PrimaryMultiplier, multiplier);
        CurrentShipConfig.PrimColorNr = colorNr;
        RecalculateStats();
    }

    public void ChangeSecondaryColor(ref Color color, float multiplier, int colorNr)
    {
        SetColor(SecondaryColor, color, SecondaryMultiplier, multiplier);
        CurrentShipConfig.SecColorNr = colorNr;
        RecalculateStats();
    }

    public void ChangeDecalColor(ref Color color, float multiplier, int colorNr)
    {
        SetColor(DecalColor, color, DecalMultiplier, multiplier);
        // DecalNr holds the decal colour item number; GetDefaultConfig fills it from the skin's
        // DecalColorNr.
        CurrentShipConfig.DecalNr = colorNr;
        RecalculateStats();
    }

    /// <summary>
    /// Unlike the other colours, dissolve has no multiplier, so it does not go through SetColor.
    /// </summary>
    public void ChangeDisolveColor(ref Color color, int colorNr)
    {
        foreach (MeshFilter part in GetParts())
        {
            if (part != null)
            {
                part.GetComponent<Renderer>().material.SetColor(DissolveColor, color);
            }
        }
        CurrentShipConfig.DisolveNr = colorNr;
        RecalculateStats();
    }

    public void ChangeGlowEdge(ref Color color, float pulseSpeed, float multiplier, float contrast, int glowEdgeNr)
    {
        // The same glow colour, pulse speed, multiplier and contrast go onto all four parts,
        // regardless of each part's own glow mask.
        foreach (MeshFilter part in GetParts())
        {
            if (part != null)
            {
                Material material = part.GetComponent<Renderer>().material;
                material.SetColor(EdgeGlowColor, color);
                material.SetFloat(EdgeGlowPulseSpeed, pulseSpeed);
                material.SetFloat(EdgeGlowMultiplier, multiplier);
                material.SetFloat(EdgeGlowContrast, contrast);
            }
        }
        CurrentShipConfig.GlowEdgeNr = glowEdgeNr;
        RecalculateStats();
    }

    //highlights the part the hangar is showing
    public void SelectPart(SelectedPart part)
    {
        MeshFilter selected = null;
        // Values outside the four cases leave selected null, and nothing is highlighted. Other
        // parts are not cleared here; RemoveSelection sets the flag back to 0 on all four.
        switch (part)
        {
            case SelectedPart.Ship:
                selected = _shipPart;
                break;
            case SelectedPart.Wing:
                selected = _wingsPart;
                break;
            case SelectedPart.Trans:
                selected = _transPart;
                break;
            case SelectedPart.Plating:
                selected = _platingPart;
                break;
        }
        if (selected != null)
        {
            selected.GetComponent<Renderer>().material.SetFloat(Selected, 1);
        }
    }

    public void RemoveSelection()
    {
        foreach (MeshFilter part in GetParts())
        {
            if (part != null)
            {
                part.GetComponent<Renderer>().material.SetFloat(Selected, 0);
            }
        }
    }

    /// <summary>
    /// Loads the current ship ("ShipNr") with the configuration saved for it, else the current-ship keys, else the ship's defaults.
    /// </summary>
    public void LoadConfig()
    {
        // With no saved current ship, ship 0 is loaded.
        int shipNr = PlayerPrefs.HasKey("ShipNr") ? PlayerPrefs.GetInt("ShipNr") : 0;
        ShipConfig config;
        // A per-ship JSON entry wins, e.g. "ShiConfig2" for ship 2.
        if (PlayerPrefs.HasKey("ShiConfig" + shipNr))
        {
            config = JsonUtility.FromJson<ShipConfig>(PlayerPrefs.GetString("ShiConfig" + shipNr));
        }
        else if (PlayerPrefs.HasKey("WingNr"))
        {
            // Only WingNr is tested. Any other flat key that is missing reads as 0, because that
            // is GetInt's default.
            config = new ShipConfig();
            config.ShipNr = shipNr;
            config.WingNr = PlayerPrefs.GetInt("WingNr");
            config.TransNr = PlayerPrefs.GetInt("TransNr");
            config.PlatingNr = PlayerPrefs.GetInt("PlatingNr");
            config.SkinNr = PlayerPrefs.GetInt("SkinNr");
            config.PrimColorNr = PlayerPrefs.GetInt("PrimColorNr");
            config.SecColorNr = PlayerPrefs.GetInt("SecColorNr");
            config.DecalNr = PlayerPrefs.GetInt("DecalNr");
            config.DisolveNr = PlayerPrefs.GetInt("DisolveNr");
            config.GlowEdgeNr = PlayerPrefs.GetInt("GlowEdgeNr");
        }
        else
        {
            // Nothing saved at all: parts and colours come from the ship item and its default
            // skin.
            config = GetDefaultConfig(shipNr);
        }
        ApplyConfig(config);
    }

    public void SaveConfig()
    {
        // The JSON also carries the summed stats, not only the item numbers.
        string json = JsonUtility.ToJson(CurrentShipConfig);
        // Writing both the per-ship key and the flat keys lets LoadConfig find this ship by its
        // own key, while the flat keys always reflect the ship saved last.
        PlayerPrefs.SetString("ShiConfig" + CurrentShipConfig.ShipNr, json);
        PlayerPrefs.SetInt("ShipNr", CurrentShipConfig.ShipNr);
        PlayerPrefs.SetInt("WingNr", CurrentShipConfig.WingNr);
        PlayerPrefs.SetInt("TransNr", CurrentShipConfig.TransNr);
        PlayerPrefs.SetInt("PlatingNr", CurrentShipConfig.PlatingNr);
        PlayerPrefs.SetInt("SkinNr", CurrentShipConfig.SkinNr);
        PlayerPrefs.SetInt("PrimColorNr", CurrentShipConfig.PrimColorNr);
        PlayerPrefs.SetInt("SecColorNr", CurrentShipConfig.SecColorNr);
        PlayerPrefs.SetInt("DecalNr", CurrentShipConfig.DecalNr);
        PlayerPrefs.SetInt("DisolveNr", CurrentShipConfig.DisolveNr);
        PlayerPrefs.SetInt("GlowEdgeNr", CurrentShipConfig.GlowEdgeNr);
        // Flushes PlayerPrefs to disk now, instead of waiting for the application to quit.
        PlayerPrefs.Save();

        // Offline saves stay local only; nothing is queued for upload later.
        if (GamesparksManager.Instance != null && GamesparksManager.Instance.IsOnline)
        {
            GamesparksManager.Instance.SetShipConfig(json);
        }
    }

    //the ship of an online player, from the ShipConfig JSON he sent
    public void ReloadOnlineSkin(int peerID)
    {
        string json;
        // A missing or empty entry leaves the model as it is.
        if (GameSetupScript.Instance.OnlinePlayersSkinsList.TryGetValue(peerID, out json) && !string.IsNullOrEmpty(json))
        {
            setCustomJsonConfig(json);
        }
    }

    public void setCustomJsonConfig(string json)
    {
        // If the ItemDatabase is absent, ApplyConfig keeps the JSON's stat values as they are
        // instead of re-summing them.
        ApplyConfig(JsonUtility.FromJson<ShipConfig>(json));
    }

    private ShipConfig GetDefaultConfig(int shipNr)
    {
        // Without the database or a ship item, only ShipNr is set; every other field keeps what
        // new ShipConfig() gives it.
        ShipConfig config = new ShipConfig();
        config.ShipNr = shipNr;
        if (ItemDatabase.Instance == null)
        {
            return config;
        }
        ItemDatabaseData data = ItemDatabase.Instance.ItemData;
        AntigravShipItem ship = GetItem(data.ShipList, shipNr);
        if (ship == null)
        {
            return config;
        }
        config.WingNr = ship.WingpartNr;
        config.TransNr = ship.TransPartNr;
        config.PlatingNr = ship.PlatingPartNr;
        config.SkinNr = ship.DefaultSkinNr;
        // The colours come from the ship's default skin; if that skin number has no item, the
        // colour numbers stay unset.
        AntigravSkinItem skin = GetItem(data.SkinsList, ship.DefaultSkinNr);
        if (skin != null)
        {
            config.PrimColorNr = skin.PrimaryColorNr;
            config.SecColorNr = skin.SecondaryColorNr;
            config.DecalNr = skin.DecalColorNr;
            config.DisolveNr = skin.DisolveColorNr;
            config.GlowEdgeNr = skin.GlowEdgeItemNr;
        }
        return config;
    }

    //puts a whole configuration on the model, choosing the textures as the hangar does
    private void ApplyConfig(ShipConfig config)
    {
        // Assigned first so that the Change calls below, which record numbers and sum stats, work
        // on this configuration.
        CurrentShipConfig = config;
        // Without the database, the config is stored as given, and neither the model nor the stats
        // change.
        if (ItemDatabase.Instance == null)
        {
            return;
        }
        ItemDatabaseData data = ItemDatabase.Instance.ItemData;
        AntigravShipItem ship = GetItem(data.ShipList, config.ShipNr);
        AntigravSkinItem skin = GetItem(data.SkinsList, config.SkinNr);
        // Without both the ship and the skin, meshes, textures and decal masks are left as they
        // were, but the colours below are still applied.
        if (ship != null && skin != null)
        {
            // Flat-colour and fixed-colour skins bring their own base texture for the hull and
            // their own texture numbers for the other parts.
            bool skinTextures = skin.FlatColor || skin.ColorsNotChangeable;
            AntigravSetTexture shipTexture = GetItem(data.TextureItems, ship.TextureNr);
            // Only the base colour texture can come from the skin. RMA, normal map, glow mask and
            // glow value always stay those of the ship's own texture set.
            AntigravSetTexture shipBase = skinTextures ? GetItem(data.TextureItems, skin.ShipTextureNr) : shipTexture;
            if (shipTexture != null && shipBase != null)
            {
                // Calls SetPart directly instead of ChangeShip, so ShipNr is not rewritten and
                // stats are not summed at this point.
                SetPart(_shipPart, ship.ShipMesh, shipBase.BaseColorTexture, shipTexture.RmaTexture, shipTexture.NormalTexture, shipTexture.EdgeGlowTexture, shipTexture.EdgeGlowValue);
            }

            AntigravWingItem wing = GetItem(data.WingList, config.WingNr);
            if (wing != null)
            {
                // If the chosen texture number has no item, the overload skips the part entirely,
                // including its mesh.
                SetPart(_wingsPart, wing.WingMesh, GetItem(data.TextureItems, GetPartTextureNr(skin, skinTextures, wing.DefaultTextureNr, wing.ItemNr, config.ShipNr)));
            }
            AntigravTransItem trans = GetItem(data.TransList, config.TransNr);
            if (trans != null)
            {
                SetPart(_transPart, trans.TransMesh, GetItem(data.TextureItems, GetPartTextureNr(skin, skinTextures, trans.DefaultTextureNr, trans.ItemNr, config.ShipNr)));
            }
            AntigravPlatingItem plating = GetItem(data.PlatingList, config.PlatingNr);
            if (plating != null)
            {
                SetPart(_platingPart, plating.PlatingMesh, GetItem(data.TextureItems, GetPartTextureNr(skin, skinTextures, plating.DefaultTextureNr, plating.ItemNr, config.ShipNr)));
            }

            Texture[] decalMask = skin.DecalMask;
            // Records skin.ItemNr, the number held by the list element at config.SkinNr.
            ChangeSkin(ref decalMask, skin.ItemNr);
        }

        // The colours are looked up and applied independently of the ship and skin steps above.
        AntigravPrimaryColorItem primary = GetItem(data.PrimColorsList, config.PrimColorNr);
        if (primary != null)
        {
            Color color = primary.PrimaryColor;
            ChangePrimaryColor(ref color, primary.ColorMultiplier, primary.ItemNr);
        }
        AntigravSecondaryColorItem secondary = GetItem(data.SecColorsList, config.SecColorNr);
        if (secondary != null)
        {
            Color color = secondary.SecondaryColor;
            ChangeSecondaryColor(ref color, secondary.ColorMultiplier, secondary.ItemNr);
        }
        AntigravDecalColorItem decal = GetItem(data.DecalColorList, config.DecalNr);
        if (decal != null)
        {
            Color color = decal.DecalColor;
            ChangeDecalColor(ref color, decal.ColorMultiplier, decal.ItemNr);
        }
        AntigravDisolveColorItem dissolve = GetItem(data.DisolveColorItems, config.DisolveNr);
        if (dissolve != null)
        {
            Color color = dissolve.DisolveColor;
            ChangeDisolveColor(ref color, dissolve.ItemNr);
        }
        AntigravGlowEdgeItem glowEdge = GetItem(data.GlowEdgeItems, config.GlowEdgeNr);
        if (glowEdge != null)
        {
            Color color = glowEdge.EdgeGlowColor;
            ChangeGlowEdge(ref color, glowEdge.EdgeGlowPulseSpeed, glowEdge.EdgeGlowMultiplier, glowEdge.EdgeGlowContrast, glowEdge.ItemNr);
        }

        // Assigned and summed once more, so CurrentShipConfig ends up as this config, with stats
        // for its final item numbers.
        CurrentShipConfig = config;
        RecalculateStats();
    }

    //a skin with its own look textures the parts from its list (three parts per ship), else each part has its default texture
    private int GetPartTextureNr(AntigravSkinItem skin, bool skinTextures, int defaultTextureNr, int partNr, int shipNr)
    {
        // Turns the part's item number into a slot of the skin's list. For shipNr 2 and a wing
        // with ItemNr 7, the index is 7 - 6 = 1, so PartsTextureNr[1] is used. A negative index or
        // one past the end, such as a part of another ship, falls back to the part's default
        // texture.
        int index = partNr - (shipNr * 3);
        if (skinTextures && skin.PartsTextureNr != null && index >= 0 && index < skin.PartsTextureNr.Length)
        {
            return skin.PartsTextureNr[index];
        }
        return defaultTextureNr;
    }

    //the stats of the ship are the sums of the stats of its chosen items
    private void RecalculateStats()
    {
        if (ItemDatabase.Instance == null)
        {
            return;
        }
        ItemDatabaseData data = ItemDatabase.Instance.ItemData;
        // One slot per item category; a number with no item gives null and adds nothing.
        AntigravItem[] items =
        {
            GetItem(data.ShipList, CurrentShipConfig.ShipNr),
            GetItem(data.WingList, CurrentShipConfig.WingNr),
            GetItem(data.TransList, CurrentShipConfig.TransNr),
            GetItem(data.PlatingList, CurrentShipConfig.PlatingNr),
            GetItem(data.SkinsList, CurrentShipConfig.SkinNr),
            GetItem(data.PrimColorsList, CurrentShipConfig.PrimColorNr),
            GetItem(data.SecColorsList, CurrentShipConfig.SecColorNr),
            GetItem(data.DecalColorList, CurrentShipConfig.DecalNr),
            GetItem(data.DisolveColorItems, CurrentShipConfig.DisolveNr),
            GetItem(data.GlowEdgeItems, CurrentShipConfig.GlowEdgeNr)
        };

        // The totals start from zero on each call, so calling repeatedly does not accumulate. For
        // example, ship acceleration 3 plus wing 1.5 plus nothing from other items gives 4.5.
        float turningSpeed = 0;
        float acceleration = 0;
        float hullStrength = 0;
        int pickupStorage = 0;
        float shieldTime = 0;
        foreach (AntigravItem item in items)
        {
            if (item != null)
            {
                turningSpeed += item.TurningSpeed;
                acceleration += item.Acceleration;
                hullStrength += item.HullStrength;
                pickupStorage += item.PickupStorage;
                shieldTime += item.ShieldTime;
            }
        }
        // Only reached when the database exists; otherwise the previous stats stay.
        CurrentShipConfig.TurningSpeed = turningSpeed;
        CurrentShipConfig.Acceleration = acceleration;
        CurrentShipConfig.HullStrength = hullStrength;
        CurrentShipConfig.PickupStorage = pickupStorage;
        CurrentShipConfig.ShieldTime = shieldTime;
    }

    private void SetPart(MeshFilter part, Mesh mesh, AntigravSetTexture textures)
    {
        // A null texture set leaves the part untouched, mesh included.
        if (textures != null)
        {
            SetPart(part, mesh, textures.BaseColorTexture, textures.RmaTexture, textures.NormalTexture, textures.EdgeGlowTexture, textures.EdgeGlowValue);
        }
    }

    private void SetPart(MeshFilter part, Mesh mesh, Texture baseColor, Texture rma, Texture normal, Texture glowEdgeMask, float glowSelectorValue)
    {
        // A missing part is ignored, so the config can still record the number for that part.
        if (part == null)
        {
            return;
        }
        // Assigning MeshFilter.mesh swaps the displayed geometry of this part only.
        part.mesh = mesh;
        Material material = part.GetComponent<Renderer>().material;
        material.SetTexture(BaseColorTexture, baseColor);
        material.SetTexture(RmaTexture, rma);
        material.SetTexture(NormalTexture, normal);
        material.SetTexture(EdgeGlowTexture, glowEdgeMask);
        // The glow selector is a float value of the shader, passed with the texture set.
        material.SetFloat(EdgeGlowSelector, glowSelectorValue);
    }

    private void SetColor(string colorProperty, Color color, string multiplierProperty, float multiplier)
    {
        // All four materials use the same property names, so one colour and multiplier pair
        // colours the whole ship.
        foreach (MeshFilter part in GetParts())
        {
            if (part != null)
            {
                Material material = part.GetComponent<Renderer>().material;
                material.SetColor(colorProperty, color);
                material.SetFloat(multiplierProperty, multiplier);
            }
        }
    }

    private MeshFilter[] GetParts()
    {
        // A new array on every call, in the fixed part order that ChangeSkin relies on for mask
        // indices.
        return new MeshFilter[] { _shipPart, _wingsPart, _transPart, _platingPart };
    }

    private static T GetItem<T>(List<T> list, int nr) where T : class
    {
        // The item number is the list index. A null list, a negative number or one at or past
        // Count gives null; for example, 5 in a list of 5 gives null.
        if (list == null || nr < 0 || nr >= list.Count)
        {
            return null;
        }
        return list[nr];
    }
}

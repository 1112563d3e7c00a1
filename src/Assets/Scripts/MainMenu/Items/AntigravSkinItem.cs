/*
 * Skin item for one ship. It holds decal masks, a hangar sort order, ship and part texture
 * numbers, flags for fixed or flat colors, and the item numbers of its default colors and glow
 * edge. The constructor sets Type to Skin.
 */
using UnityEngine;

[System.Serializable]
public class AntigravSkinItem : AntigravItem
{

    public Texture[] DecalMask;

    [Header("Order to appear in Hanger")]
    public int HangarOrderNumber;

    [Header("Ship Settings for Skin")]
    public int ShipNr;
    public int ShipTextureNr;
    public int[] PartsTextureNr;

    [Header("Skin Type Settings")]
    public bool ColorsNotChangeable;
    public bool FlatColor;

    [Header("Default color Settings")]
    public int PrimaryColorNr;
    public int SecondaryColorNr;
    public int DecalColorNr;
    public int DisolveColorNr;
    public int GlowEdgeItemNr;

    public AntigravSkinItem()
    {
        Type = AntigravItemType.Skin;
    }
}

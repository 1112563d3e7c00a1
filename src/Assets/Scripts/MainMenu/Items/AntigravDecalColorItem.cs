/*
 * Decal color item with a color multiplier; its constructor sets Type to DecalColor.
 */
using UnityEngine;

[System.Serializable]
public class AntigravDecalColorItem : AntigravItem
{
    public Color DecalColor;
    public float ColorMultiplier;

    public AntigravDecalColorItem()
    {
        Type = AntigravItemType.DecalColor;
    }
}

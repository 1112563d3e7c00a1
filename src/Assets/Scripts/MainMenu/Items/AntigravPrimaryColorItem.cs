/*
 * Primary color item with a color multiplier; the constructor sets Type to PrimColor.
 */
using UnityEngine;

[System.Serializable]
public class AntigravPrimaryColorItem : AntigravItem
{
    public Color PrimaryColor;
    public float ColorMultiplier;

    public AntigravPrimaryColorItem()
    {
        Type = AntigravItemType.PrimColor;
    }
}

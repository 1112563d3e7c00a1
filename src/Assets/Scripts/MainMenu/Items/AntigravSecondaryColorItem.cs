/*
 * Secondary color item with a color multiplier; the constructor sets Type to SecColor.
 */
using UnityEngine;

[System.Serializable]
public class AntigravSecondaryColorItem : AntigravItem
{
    public Color SecondaryColor;
    public float ColorMultiplier;

    public AntigravSecondaryColorItem()
    {
        Type = AntigravItemType.SecColor;
    }
}

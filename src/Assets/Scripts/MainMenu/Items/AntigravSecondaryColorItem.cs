using UnityEngine;

[System.Serializable]
public class AntigravSecondaryColorItem : AntigravItem
{
    public float ColorMultiplier;

    public AntigravSecondaryColorItem()
    {
        Type = AntigravItemType.SecColor;
    }
}

using UnityEngine;

[System.Serializable]
public class AntigravPrimaryColorItem : AntigravItem
{
    public float ColorMultiplier;

    public AntigravPrimaryColorItem()
    {
        Type = AntigravItemType.PrimColor;
    }
}

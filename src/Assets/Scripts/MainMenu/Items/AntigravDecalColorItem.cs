using UnityEngine;

[System.Serializable]
public class AntigravDecalColorItem : AntigravItem
{
    public float ColorMultiplier;

    public AntigravDecalColorItem()
    {
        Type = AntigravItemType.DecalColor;
    }
}

using UnityEngine;

[System.Serializable]
public class AntigravDisolveColorItem : AntigravItem
{

    public AntigravDisolveColorItem()
    {
        Type = AntigravItemType.Disolve;
    }
}

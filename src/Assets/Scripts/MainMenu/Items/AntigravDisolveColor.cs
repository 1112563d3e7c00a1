/*
 * Dissolve color item; its constructor sets Type to Disolve.
 */
using UnityEngine;

[System.Serializable]
public class AntigravDisolveColorItem : AntigravItem
{
    public Color DisolveColor;

    public AntigravDisolveColorItem()
    {
        Type = AntigravItemType.Disolve;
    }
}

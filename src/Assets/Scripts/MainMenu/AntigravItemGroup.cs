/*
 * Serializable record naming a group of items, its two item types and its number.
 */
using UnityEngine;

[System.Serializable]
public class AntigravItemGroup
{
    public string GroupName;
    public AntigravItemType AntigravItemType;
    public AntigravGroupItemType AntigravGroupItemType;

    public int GroupNumber;
}

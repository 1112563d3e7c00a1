/*
 * Wing item with its mesh, default texture and ship number; constructor sets Type to Wing.
 */
using UnityEngine;

[System.Serializable]
public class AntigravWingItem : AntigravItem
{
    public Mesh WingMesh;
    public int DefaultTextureNr;
    public int ShipNr;

    public AntigravWingItem()
    {
        Type = AntigravItemType.Wing;
    }
}

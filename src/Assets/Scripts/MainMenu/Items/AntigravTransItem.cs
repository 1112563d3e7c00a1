/*
 * Trans item with its mesh, a default texture number and a ship number; the constructor sets Type
 * to Trans.
 */
using UnityEngine;

[System.Serializable]
public class AntigravTransItem : AntigravItem
{
    public Mesh TransMesh;
    public int DefaultTextureNr;
    public int ShipNr;

    public AntigravTransItem()
    {
        Type = AntigravItemType.Trans;
    }
}

/*
 * Plating item with its mesh, a default texture number and a ship number; the constructor sets
 * Type to Plating.
 */
using UnityEngine;

[System.Serializable]
public class AntigravPlatingItem : AntigravItem
{
    public Mesh PlatingMesh;
    public int DefaultTextureNr;
    public int ShipNr;

    public AntigravPlatingItem()
    {
        Type = AntigravItemType.Plating;
    }
}

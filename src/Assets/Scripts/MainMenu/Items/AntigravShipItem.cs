/*
 * Ship item holding its mesh, texture and part numbers, a default skin number, and a size and
 * center for each of two colliders; the constructor sets Type to Ship.
 */
using UnityEngine;

[System.Serializable]
public class AntigravShipItem : AntigravItem
{
    //item numbers

	[Header("ItemsNumbers")]
	[Space(10f)]
    public Mesh ShipMesh;
    public int TextureNr;
    public int WingpartNr;
    public int TransPartNr;
    public int PlatingPartNr;
    public int DefaultSkinNr;

    //collider sizes to balance
	[Header("Colliders")]	
	[Space(10f)]
    public float Collider1Size;
    /// <summary>
    /// Each collider center is stored as three separate X, Y and Z floats.
    /// </summary>
    public float Collider1CenterX;
    public float Collider1CenterY;
    public float Collider1CenterZ;

    public float Collider2Size;
    public float Collider2CenterX;
    public float Collider2CenterY;
    public float Collider2CenterZ;

    public AntigravShipItem()
    {
        Type = AntigravItemType.Ship;
    }

}

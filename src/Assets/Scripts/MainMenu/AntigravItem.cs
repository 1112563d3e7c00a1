using UnityEngine;

/// <summary>
/// Base data for shop items. Each subclass constructor sets Type, so a plain AntigravItem keeps
/// None.
/// </summary>
[System.Serializable]
public class AntigravItem
{

    //Items general info----------------------
    public int ItemNr;

    //if this is true, the player is not able to see and select this item
    public bool IsInvisibleToPlayer;

    public string ItemName;
    public int ItemGroup;
    public Sprite ItemImage;
    public Sprite ItemLongImage;
    public int ItemCost;

    public bool locked;
    public string ItemDescription;

    //if set this item can be unlocked in gamesparks
    public string VirtualGoodName;


    //if this value is not zero, after killing this ship, the player gets this off the value of the other value (Ship features items only)
    [Header("GameValue")]
    [Space(10f)]
    [Range(-2,2)]
    public float TurningSpeed; //(Ship features items only)		
	/// <summary>
	/// Range only bounds the inspector slider. Values assigned in code are not clamped.
	/// </summary>
	[Range(-2, 2)]
    public float Acceleration;//(Ship features items only)
	[Range(-2, 2)]
    public float HullStrength;//(Ship features items only)
    public int PickupStorage;//(Ship features items only)
    [Range(-10,10)]
    public float ShieldTime;//(Ship features items only)

    public AntigravItemType Type = AntigravItemType.None;

}

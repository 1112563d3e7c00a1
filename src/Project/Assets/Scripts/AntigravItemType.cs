//Ship..Edge are the item group numbers 0..9 (ItemManager.ItemGroupClick casts them from int)
public enum AntigravItemType
{
    None = -1,
    Ship,
    Skin,
    Wing,
    Trans,
    Plating,
    PrimColor,
    SecColor,
    DecalColor,
    Disolve,
    Edge
}

using UnityEngine;
using UnityEngine.EventSystems;

/**
 * class ItemOnMouseOver
 * On a hangar item button (beside its ItemPrefabSpawner). While the pointer is over the item the menu ship shows it and the
 * stat bars show the stats it would give (against the current ones); leaving the item reverts the ship to the configuration
 * saved for it. Choosing the item (its click) ends the preview and the bars show the new current stats.
 */
public class ItemOnMouseOver : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public static bool PreviewActive;

    private ItemPrefabSpawner _itemPrefab;

    private void Start()
    {
        _itemPrefab = GetComponent<ItemPrefabSpawner>();
        //added after the hangar's own listeners (they are added when the button is made), so it runs once the choice is made
        _itemPrefab.ItemButton.onClick.AddListener(OnItemChosen);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        ConfigureShip ship = FindObjectOfType<ConfigureShip>();
        AntigravItem item = _itemPrefab.AntigravItem;
        if (ship == null || item == null)
        {
            return;
        }

        ShipConfig config = ship.CurrentShipConfig;
        switch (item.Type)
        {
            case AntigravItemType.Ship:
                AntigravShipItem shipItem = (AntigravShipItem)item;
                config.ShipNr = shipItem.ItemNr;
                config.WingNr = shipItem.WingpartNr;
                config.TransNr = shipItem.TransPartNr;
                config.PlatingNr = shipItem.PlatingPartNr;
                SetSkin(ref config, shipItem.DefaultSkinNr);
                break;
            case AntigravItemType.Skin:
                SetSkin(ref config, item.ItemNr);
                break;
            case AntigravItemType.Wing:
                config.WingNr = item.ItemNr;
                break;
            case AntigravItemType.Trans:
                config.TransNr = item.ItemNr;
                break;
            case AntigravItemType.Plating:
                config.PlatingNr = item.ItemNr;
                break;
            case AntigravItemType.PrimColor:
                config.PrimColorNr = item.ItemNr;
                break;
            case AntigravItemType.SecColor:
                config.SecColorNr = item.ItemNr;
                break;
            case AntigravItemType.DecalColor:
                config.DecalNr = item.ItemNr;
                break;
            case AntigravItemType.Disolve:
                config.DisolveNr = item.ItemNr;
                break;
            case AntigravItemType.Edge:
                config.GlowEdgeNr = item.ItemNr;
                break;
            default:
                return;
        }

        PreviewActive = true;
        ship.setCustomJsonConfig(JsonUtility.ToJson(config));
        RefreshStats();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (PreviewActive)
        {
            RevertPreview();
        }
    }

    public static void RevertPreview()
    {
        PreviewActive = false;
        ConfigureShip ship = FindObjectOfType<ConfigureShip>();
        if (ship != null)
        {
            ship.LoadConfig();
        }
        RefreshStats();
    }

    private void OnItemChosen()
    {
        PreviewActive = false;
        RefreshStats();
    }

    //a skin brings its own colours, as choosing it does
    private static void SetSkin(ref ShipConfig config, int skinNr)
    {
        config.SkinNr = skinNr;
        AntigravSkinItem skin = ItemDatabase.Instance.ItemData.SkinsList[skinNr];
        config.PrimColorNr = skin.PrimaryColorNr;
        config.SecColorNr = skin.SecondaryColorNr;
        config.DecalNr = skin.DecalColorNr;
        config.DisolveNr = skin.DisolveColorNr;
        config.GlowEdgeNr = skin.GlowEdgeItemNr;
    }

    private static void RefreshStats()
    {
        ItemManager itemManager = FindObjectOfType<ItemManager>();
        if (itemManager != null)
        {
            itemManager.RefreshStatsStats();
        }
    }
}

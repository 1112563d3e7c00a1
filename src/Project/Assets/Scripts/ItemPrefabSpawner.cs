using UnityEngine;
using UnityEngine.UI;
using TMPro;

//an item button of the hangar, filled by ItemManager
public class ItemPrefabSpawner : MonoBehaviour
{
    public AntigravItem AntigravItem;
    public int HangarOrder;
    public Button ItemButton;
    public Image ItemImage;
    public Image ItemLongImage;
    public TextMeshProUGUI ItemName;
    public Image IsLocked;
}

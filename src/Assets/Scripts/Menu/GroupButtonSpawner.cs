/*
 * Component holding a label text and an item type, both set in the Inspector.
 */
using UnityEngine;
using TMPro;
using I2.Loc;

public class GroupButtonSpawner : MonoBehaviour {
  public TextMeshProUGUI ButtonText;
  public AntigravItemType ItemType;
}

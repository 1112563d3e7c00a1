/*
 * Holds the three texts a cup summary row shows: position, name and points.
 */
using UnityEngine;
using UnityEngine.UI;

public class IndividualCupSumaryPanel : MonoBehaviour
{
    public Text PositionText;
    public Text NameText;
    public Text PointText;
}

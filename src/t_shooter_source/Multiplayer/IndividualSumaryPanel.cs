/*
 * Holds the text fields for one player's race summary row, plus an XUID string that the click
 * handler only writes to the debug log.
 */
using UnityEngine;
using UnityEngine.UI;

public class IndividualSumaryPanel : MonoBehaviour
{
    public Text PositionText;
    public Text NameText;
    public Text FastestLapText;
    public Text PickupsText;
    public Text AbilitiesText;
    public Text TrapsText;
    public Text DeathsText;
    public Text TracktimeText;
    public string XUID;


    public void OnXBOXUserClick()
    {
        Debug.Log("[IndividualSumaryPanel|OnXBOXUserClick] XUID" +  this.XUID);
    }

}

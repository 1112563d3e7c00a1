/*
 * In countdown races, sets this label and its localization term to "Distance"; other race types
 * keep the existing text.
 */
using UnityEngine;
using TMPro;

public class ChangeToDistance : MonoBehaviour {
	void Start () {
        if (GameSetupScript.Instance.GetRaceType() == GameManager.RaceType.Countdown)
        {
            GetComponent<TextMeshProUGUI>().text = "Distance";
            GetComponent<I2.Loc.Localize>().SetTerm("Distance");
        }
	}
}

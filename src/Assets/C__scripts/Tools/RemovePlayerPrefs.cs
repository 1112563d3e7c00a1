/*
 * Pressing D deletes all saved PlayerPrefs and empties the shared fun names list.
 */
using UnityEngine;

public class RemovePlayerPrefs : MonoBehaviour {

	void Update ()
    {
		if (Input.GetKeyDown(KeyCode.D))
        {
            PlayerPrefs.DeleteAll();
            GameSetupScript.Instance.FunNamesList.Clear();
		}
	}
}

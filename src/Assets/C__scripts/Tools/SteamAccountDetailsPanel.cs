/*
 * On Start, hides the change-display-name object when a SteamManager exists, then removes this
 * component so it runs only once.
 */
using UnityEngine;

public class SteamAccountDetailsPanel : MonoBehaviour {
	
    [SerializeField]
    GameObject ChangeDisplayName = null;

    void Start () {
        if (SteamManager.Instance != null)
        {
            ChangeDisplayName.SetActive(false);
        }

        Destroy(this);
	}
}

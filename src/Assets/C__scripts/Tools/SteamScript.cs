/*
 * At Start, logs the Steam persona name, but only when SteamManager reports that Steam was
 * initialized.
 */
using UnityEngine;
using Steamworks;

public class SteamScript : MonoBehaviour {
    void Start()
    {
        if (SteamManager.Initialized)
        {
            string name = SteamFriends.GetPersonaName();
            Debug.Log(name);
        }
    }
}

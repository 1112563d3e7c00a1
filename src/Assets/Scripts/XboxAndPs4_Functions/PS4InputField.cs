using UnityEngine;
using Rewired;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Tracks whether this object holds the UI selection through the EventSystem select and deselect
/// callbacks, and fetches the first Rewired player at start.
/// </summary>
public class PS4InputField : MonoBehaviour, ISelectHandler, IDeselectHandler {

	bool selected = false;
    Rewired.Player player;

    public uint maxLength = 255;

    void Start () {
        // Index 0 is the first player in Rewired's player list.
        player = ReInput.players.GetPlayer(0);
    }
	
    public void OnSelect(BaseEventData eventData)
    {
        selected = true;
    }

    public void OnDeselect(BaseEventData eventData)
    {
        selected = false;
    }

	// Update is called once per frame
	void Update () {
	}
}

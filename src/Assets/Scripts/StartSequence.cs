using UnityEngine;
using UnityEngine.Playables;
using Rewired;
using GameSparks.Api;

/// <summary>
/// Only exposes a timeline slot to the inspector. Start and Update hold no logic.
/// </summary>
public class StartSequence : MonoBehaviour {

    [SerializeField]
    private PlayableDirector _timeline;
	// Use this for initialization
	void Start () {

    }
	
	// Update is called once per frame
	void Update () {

	}
}

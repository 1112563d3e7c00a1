using FMODUnity;
using UnityEngine;
using UnityEngine.UI;
using FMOD.Studio;

public class PlayFMODSound : MonoBehaviour{

    // Use this for initialization
    private void Start () {
			
		}
		
		// Update is called once per frame
		private void Update () {
			
		}
}

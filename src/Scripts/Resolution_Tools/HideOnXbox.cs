using UnityEngine;
using System.Runtime.CompilerServices;


public class HideOnXbox : MonoBehaviour {

	// Use this for initialization
	void Awake () {
#if UNITY_XBOXONE
        gameObject.SetActive(false);
#endif
	}
	
}

using UnityEngine;

/// <summary>
/// Start and Update are empty, so this component has no effect.
/// </summary>
public class ShakeTestCinemachine : MonoBehaviour {

    // Use this for initialization
    [SerializeField]
	void Start () {

    }
	
	// Update is called once per frame
	void Update () {
		
	}
}

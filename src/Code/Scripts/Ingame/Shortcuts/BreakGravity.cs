/*
 * A trigger zone that tells a Player-tagged vehicle to break gravity with GravityDirection while
 * the vehicle is inside, and to stop when it leaves. The required Rigidbody makes sure this side
 * has the Rigidbody that Unity needs to raise trigger events.
 */
using UnityEngine;

[RequireComponent (typeof(Rigidbody))]
public partial class BreakGravity : MonoBehaviour {
    /// <summary>
    /// Sent unchanged on both enter and exit; VehicleBehaviour.BreakGravity decides how it is
    /// applied.
    /// </summary>
    public Vector3 GravityDirection;

    // Use this for initialization
    void Start ()
    {
    }
	
	// Update is called once per frame
	void Update () {
		
	}
    private void OnTriggerEnter(Collider other)
    {
        // Objects without the Player tag, or without a VehicleBehaviour, are ignored.
        if (other.gameObject.CompareTag("Player"))
        {
            VehicleBehaviour temp = other.gameObject.GetComponent<VehicleBehaviour>();            
            if (temp != null)
            {
                temp.BreakGravity(true, GravityDirection);
            }
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            VehicleBehaviour temp = other.gameObject.GetComponent<VehicleBehaviour>();
            if (temp != null)
            {
                temp.BreakGravity(false, GravityDirection);
            }
        }
    }
}

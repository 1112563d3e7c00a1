/*
 * Plays a tree impact sound for anything that enters. On every physics step that an unshielded
 * vehicle stays inside, it slows the vehicle and tells the optional tree trap which player was
 * hit.
 */
using UnityEngine;

public class SlowDownVolume : MonoBehaviour {

    [SerializeField]
    private TreeTrap _treeTrap;

    private void OnTriggerEnter(Collider other)
    {
        GameObject go = other.gameObject;
        AudioManager.Instance.PlayTrapTreeImpact(ref go, 0);
    }

    private void OnTriggerStay(Collider other)
    {
        VehicleBehaviour vehicleBehaviour = other.GetComponent<VehicleBehaviour>();
        if (vehicleBehaviour != null)
        {
            // A vehicle with its shield on is neither slowed nor reported to the trap.
            if (!vehicleBehaviour.isShieldOn())
            {
                // This runs on every stay step, so the slow hit and the trap report repeat for as
                // long as the vehicle remains inside.
                vehicleBehaviour.SlowHit(2.0f, 0.5f);

                if(_treeTrap != null)
                {
                    _treeTrap.TrapHitPlayer(vehicleBehaviour.GetPLayerID());

                }
            }
        }
    }
}

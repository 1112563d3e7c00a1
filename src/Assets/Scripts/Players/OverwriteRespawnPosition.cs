/*
 * A trigger volume that, while _shouldOverwrite is set, hands any VehicleBehaviour inside it a
 * replacement respawn position and, optionally, rotation. Enter and Stay both apply it, so it is
 * resent on every physics step the vehicle stays inside. Exit sends the position with the flag
 * false, but only for a vehicle whose PlayerCollision reports Alive.
 */
using UnityEngine;

public class OverwriteRespawnPosition : MonoBehaviour
{
    [SerializeField] private Transform _respawnPosition;
    /// <summary>
    /// Switched at runtime through ShouldOverwrite; while it is false, all three trigger handlers
    /// do nothing.
    /// </summary>
    [SerializeField] private bool _shouldOverwrite;
    [SerializeField] private bool _shouldOverwriteRotation;

    public void ShouldOverwrite(bool overwrite) { _shouldOverwrite = overwrite; }

    void OnTriggerEnter(Collider other)
    {
        if (_shouldOverwrite)
        {
            VehicleBehaviour vb = other.gameObject.GetComponent<VehicleBehaviour>();
            if (vb != null)
            {
                // With the rotation override off, the fourth argument is false and a default
                // Quaternion fills the rotation slot.
                if (_shouldOverwriteRotation)
                    vb.OverwritingRespawnPosition(_respawnPosition.position, true, _respawnPosition.rotation, true);
                else
                    vb.OverwritingRespawnPosition(_respawnPosition.position, true, new Quaternion(), false);


            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (_shouldOverwrite)
        {
            VehicleBehaviour vb = other.gameObject.GetComponent<VehicleBehaviour>();
            if (vb != null)
            {
                // Repeating the enter logic on each stay step means a vehicle already inside when
                // overwriting is switched on still receives the position.
                if (_shouldOverwriteRotation)
                    vb.OverwritingRespawnPosition(_respawnPosition.position, true, _respawnPosition.rotation, true);
                else
                    vb.OverwritingRespawnPosition(_respawnPosition.position, true, new Quaternion(), false);
            }
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (_shouldOverwrite)
        {
            VehicleBehaviour vb = other.gameObject.GetComponent<VehicleBehaviour>();
            PlayerCollision pc = other.gameObject.GetComponent<PlayerCollision>();

            if (vb != null)
            {
                // Exit sends false only for live vehicles; a vehicle that leaves while not alive
                // gets no call and keeps the overwritten position state.
                if (pc != null && pc.Alive)
                {
                    vb.OverwritingRespawnPosition(_respawnPosition.position, false, new Quaternion(), false);
                }
            }
        }
    }
}

/*
 * Eases this transform toward player 0's ship pose each physics step, covering smoothSpeed of the
 * remaining gap per step; with 0.125, an 8-unit gap shrinks to 7.
 */
using UnityEngine;

public class SmoothFollowCam : MonoBehaviour{

    public float smoothSpeed = 0.125f;

    private void FixedUpdate() {
        Transform target = ObjectManager.Instance.AllPlayerShips[0].transform;
        Vector3 desiredPosition = target.position;
        Quaternion desiredRot = target.rotation;
        Vector3 smoothedPosition = Vector3.Lerp(transform.position, desiredPosition, smoothSpeed);
        Quaternion smoothedRot = Quaternion.Lerp(transform.rotation, desiredRot, smoothSpeed);

        transform.position = smoothedPosition;
        transform.rotation = smoothedRot;
    }
}

/*
 * Turns this object every frame to face LookAtTarget with world up; with no target it keeps its
 * rotation.
 */
using UnityEngine;

public class CameraLookAtThis : MonoBehaviour
{
    [SerializeField]
    private GameObject LookAtTarget;

    void Start()
    {
    }

    void Update()
    {
        if(LookAtTarget != null)
        {
            transform.rotation = Quaternion.LookRotation((LookAtTarget.transform.position - transform.position));
        }
    }
}

/*
 * On any trigger entry, shakes every live player camera from this object's position using the
 * configured strength and range.
 */
using UnityEngine;

public class MinerHit : MonoBehaviour
{
    [SerializeField, Header("CameraShake")]
    float _shakeStrength = 5f;
    [SerializeField]
    float _shakeRange = 100f;

    void Start()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        GameObject[] cameras = ObjectManager.Instance.AllPlayerCameras;

        // Null slots in the camera array are skipped, so missing players cause no error.
        for (int i = 0; i < cameras.Length; i++)
        {
            if (cameras[i] != null)
            {
                cameras[i].GetComponent<CameraFollow>().StartShakePosition( transform.position, _shakeStrength, _shakeRange );
            }
        }
    }
}

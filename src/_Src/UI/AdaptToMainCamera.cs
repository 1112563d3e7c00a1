/*
 * Copies the top camera's field of view onto this object's Camera every frame so the two stay
 * matched.
 */
using UnityEngine;

public class AdaptToMainCamera : MonoBehaviour
{
    [SerializeField] Camera _topCamera;
    Camera _thisCamera;

    void Start()
    {
        _thisCamera = GetComponent<Camera>();
    }

    void Update()
    {
        _thisCamera.fieldOfView = _topCamera.fieldOfView;
    }
}

/*
 * Each frame while active, stretches and aims this mesh so it spans from this object to
 * _targetObject. It starts deactivated with its renderer off. Activate shows the mesh only after
 * Deactivate(false) has been called, and it does nothing before Start has cached the renderer.
 */
using UnityEngine;

public partial class LaserSettings : MonoBehaviour
{
    private Vector3 _scale;
    [SerializeField]
    private GameObject _targetObject;

    public LaserSettings()
    {
        debugScaler = 70;
        _scale = Vector3.one;
    }

    private float debugScaler;
    private bool _isActive = false;
    private bool _isDeactivated;

    private MeshRenderer _meshRnd;

    void Start()
    {
        _scale.x = 0.1f;
        _scale.z = 0.1f;
        _isDeactivated = true;
        _meshRnd = GetComponent<MeshRenderer>();
        _meshRnd.enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (!_isActive || _isDeactivated)
        {
            return;
        }

        Vector3 direction = (_targetObject.transform.position - transform.position);
        // Length along local y is the distance divided by 70. Example: a target 140 units away
        // gives a y scale of 2, while x and z stay at 0.1.
        _scale.y = direction.magnitude / debugScaler;
        transform.localScale = _scale;
        // The up axis is set along the direction to the target, so the stretched local y axis
        // points at it. The forward vector only needs to be perpendicular to that direction.
        transform.rotation = Quaternion.LookRotation(Vector3.ProjectOnPlane(Vector3.one, direction), direction);
    }

    public void Activate(bool isActive)
    {
        if (_meshRnd != null)
        {
            if (_isDeactivated)
            {
                _meshRnd.enabled = false;
            }
            else
            {
                _meshRnd.enabled = isActive;
                _isActive = isActive;
            }

        }

    }

    public void SetTarget(GameObject targetObj)
    {
        _targetObject = targetObj;
    }

    public void Deactivate(bool deactivate)
    {
        _isDeactivated = deactivate;
    }
}

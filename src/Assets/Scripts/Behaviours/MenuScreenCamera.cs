using UnityEngine;

/**
 * class MenuScreenCamera
 * The menu camera. In MenuRotating it circles the ship; every other state has its own camera position (the hangar overview,
 * the online lobby and the close-ups of the wings, transmission and plating). On a change of state the camera moves to
 * the new position in _moveTime seconds. In the hangar's preview mode it circles the ship at the distance of the close-up.
 */
public class MenuScreenCamera : MonoBehaviour
{
    [SerializeField]
    private Transform _ship;

    [SerializeField]
    [Header("Camera positions")]
    private Transform _customizationPosition;
    [SerializeField]
    private Transform _onlinePosition;
    [SerializeField]
    private Transform _wingPosition;
    [SerializeField]
    private Transform _transPosition;
    [SerializeField]
    private Transform _platingPosition;

    [SerializeField]
    [Header("Movement")]
    private float _moveTime = 1f;
    [SerializeField]
    private float _rotationSpeed = 10f;

    private camState _currentCamState = camState.MenuRotating;
    private Vector3 _rotatingOffset;
    private float _rotationAngle;
    private Vector3 _startPosition;
    private Quaternion _startRotation;
    private float _moveTimer;
    private bool _isAtPosition = true;
    private bool _previewMode;
    private float _previewAngle;

    public camState CurrentCamState
    {
        get { return _currentCamState; }
        set
        {
            if (value != _currentCamState)
            {
                RefreshCamState = value;
            }
        }
    }

    //sets the state and moves the camera to its position again, also when the state does not change
    public camState RefreshCamState
    {
        set
        {
            _currentCamState = value;
            _startPosition = transform.position;
            _startRotation = transform.rotation;
            _moveTimer = 0;
            _isAtPosition = false;
        }
    }

    private void Start()
    {
        _rotatingOffset = transform.position - ShipPosition();
    }

    private void Update()
    {
        Vector3 targetPosition;
        Quaternion targetRotation;
        Transform statePosition = GetStatePosition(_currentCamState);

        if (statePosition == null)
        {
            _rotationAngle += _rotationSpeed * Time.deltaTime;
            targetPosition = ShipPosition() + Quaternion.Euler(0, _rotationAngle, 0) * _rotatingOffset;
            targetRotation = Quaternion.LookRotation(ShipPosition() - targetPosition);
        }
        else if (_previewMode)
        {
            _previewAngle += _rotationSpeed * Time.deltaTime;
            targetPosition = ShipPosition() + Quaternion.Euler(0, _previewAngle, 0) * (statePosition.position - ShipPosition());
            targetRotation = Quaternion.LookRotation(ShipPosition() - targetPosition);
        }
        else
        {
            targetPosition = statePosition.position;
            targetRotation = statePosition.rotation;
        }

        if (!_isAtPosition)
        {
            _moveTimer += Time.deltaTime;
            float t = Mathf.Clamp01(_moveTimer / _moveTime);
            t = t * t * (3 - 2 * t);
            transform.position = Vector3.Lerp(_startPosition, targetPosition, t);
            transform.rotation = Quaternion.Slerp(_startRotation, targetRotation, t);
            _isAtPosition = _moveTimer >= _moveTime;
        }
        else
        {
            transform.position = targetPosition;
            transform.rotation = targetRotation;
        }
    }

    public bool GetCamIsAtPosition()
    {
        return _isAtPosition;
    }

    //back to circling the ship (the menu screens other than the hangar and online)
    public void StartRotation()
    {
        _previewMode = false;
        CurrentCamState = camState.MenuRotating;
    }

    //the hangar's preview button: circle the ship at the distance of the current view
    public void TogglePreviewMode()
    {
        _previewMode = !_previewMode;
        _previewAngle = 0;
        if (_previewMode)
        {
            AudioManager.Instance.PlayPreview(_currentCamState);
        }
        RefreshCamState = _currentCamState;
    }

    public void RemovePreviewModeOnBackPress()
    {
        if (_previewMode)
        {
            _previewMode = false;
            RefreshCamState = _currentCamState;
        }
    }

    private Vector3 ShipPosition()
    {
        return _ship != null ? _ship.position : Vector3.zero;
    }

    private Transform GetStatePosition(camState state)
    {
        switch (state)
        {
            case camState.ZoomOutCustomizationPositioning:
                return _customizationPosition;
            case camState.ZoomOutOnlinePositioning:
                return _onlinePosition;
            case camState.ZoomInWingPositioning:
                return _wingPosition;
            case camState.ZoomInTransPosistioning:
                return _transPosition;
            case camState.ZoomInPlatingPositioning:
                return _platingPosition;
            default:
                return null;
        }
    }
}

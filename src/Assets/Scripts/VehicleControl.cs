using Rewired;
using UnityEngine;

/**
 * class VehicleControl
 * The ship's input: reads the player's Rewired actions into an InputPackage and hands it to VehicleBehaviour every physics step.
 * Throttle drives both engines; each air brake holds back the engine on its side (both together brake), and a double tap
 * of an air brake strafes/barrel rolls to that side (StrafeSequence). "Change Camera" switches the player's chase camera mode.
 */
public class VehicleControl : MonoBehaviour
{
    //the Rewired actions the ship reads
    private const string ThrottleAction = "Throttle";
    private const string SteerAction = "Steer";
    private const string LeftAirbrakeAction = "Left Airbrake";
    private const string RightAirbrakeAction = "Right Airbrake";
    private const string BoostAction = "Boost";
    private const string TrapAction = "Trigger Trap";
    private const string DriftAction = "Drift";
    private const string ChangeCameraAction = "Change Camera";

    public PlayerControls InputMode = PlayerControls.ANTIGRAV_RACER_CONTROL;

    [SerializeField]
    private float _strafeRollTime = 0.5f;

    private VehicleBehaviour _vehicleBehaviour;
    private InputPackage _inputPackage = new InputPackage();
    private StrafeSequence _strafeSequence = new StrafeSequence();
    private Player _player;
    private int _playerID;
    private bool _isControlled = true;
    private float _throttle;
    private bool _boostPressed;
    private bool _trapPressed;
    private float _leftVibration;
    private float _rightVibration;

    private void Awake()
    {
        _vehicleBehaviour = GetComponent<VehicleBehaviour>();
        if (_vehicleBehaviour != null)
        {
            _vehicleBehaviour.SetInputPackage(_inputPackage);
        }
    }

    private void Start()
    {
        _vehicleBehaviour = GetComponent<VehicleBehaviour>();
        _vehicleBehaviour.SetInputPackage(_inputPackage);
        _playerID = GetComponentInParent<PlayerID>().PlayerNumber;
        _player = ReInput.players.GetPlayer(GameSetupScript.Instance.OnlineMode ? 0 : _playerID);
    }

    private void Update()
    {
        if (!IsReadingInput())
        {
            return;
        }

        if (_player.GetButtonDown(BoostAction))
        {
            _boostPressed = true;
        }
        if (_player.GetButtonDown(TrapAction))
        {
            _trapPressed = true;
        }
        if (_player.GetButtonDown(ChangeCameraAction))
        {
            ObjectManager.Instance.AllPlayerCameras[_playerID].GetComponent<CameraFollow>().SwitchCameraMode();
        }

        _strafeSequence.Update(_playerID.ToString(), Time.deltaTime, _player.GetAxis(LeftAirbrakeAction), _player.GetAxis(RightAirbrakeAction));
        bool strafeLeft = _strafeSequence.GetLeft();
        bool strafeRight = _strafeSequence.GetRight();
        if (GameManager.Instance.GameIsStarted && !GameManager.Instance.isInputBlocked(_playerID))
        {
            if (strafeLeft)
            {
                _vehicleBehaviour.StartStrafeRoll(true, _strafeRollTime);
            }
            else if (strafeRight)
            {
                _vehicleBehaviour.StartStrafeRoll(false, _strafeRollTime);
            }
        }
    }

    private void FixedUpdate()
    {
        if (!IsReadingInput())
        {
            return;
        }

        bool blocked = GameManager.Instance.isInputBlocked(_playerID);
        float leftBrake = blocked ? 0 : Mathf.Clamp01(_player.GetAxis(LeftAirbrakeAction));
        float rightBrake = blocked ? 0 : Mathf.Clamp01(_player.GetAxis(RightAirbrakeAction));
        _throttle = blocked ? 0 : Mathf.Clamp01(_player.GetAxis(ThrottleAction));

        _inputPackage.enginePerc = _throttle;
        _inputPackage.engL = _throttle * (1 - leftBrake);
        _inputPackage.engR = _throttle * (1 - rightBrake);
        _inputPackage.breaking = Mathf.Min(leftBrake, rightBrake);
        _inputPackage.horInput = blocked ? 0 : Mathf.Clamp(_player.GetAxis(SteerAction), -1, 1);
        _inputPackage.boost = _boostPressed && !blocked;
        _inputPackage.env = _trapPressed && !blocked;
        _inputPackage.DriftButton = !blocked && _player.GetButton(DriftAction);
        _boostPressed = false;
        _trapPressed = false;

        _vehicleBehaviour.SetInputPackage(_inputPackage);
    }

    //input is read for a local human ship until the race hands it over (finish, AI)
    private bool IsReadingInput()
    {
        return _isControlled && _player != null && _vehicleBehaviour != null && !_vehicleBehaviour.ISAI() && GameManager.Instance.IsControlledPlayer(_playerID);
    }

    public float GetThrottle()
    {
        return _throttle;
    }

    public void SetControlled(bool controlled)
    {
        _isControlled = controlled;
        if (!controlled)
        {
            _throttle = 0;
        }
    }

    //the Rewired stand-in has no vibration motors: the levels asked for are kept here
    public void SetControllerVibration(float left, float right)
    {
        _leftVibration = left;
        _rightVibration = right;
    }
}

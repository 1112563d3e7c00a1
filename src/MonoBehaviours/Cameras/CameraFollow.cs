/*
 * Drives a player's follow camera for a vehicle. Start binds the camera to the target car and its
 * Rewired input player. LateUpdate then runs in a fixed order: it blends field of view and follow
 * distance, widens the view with speed, places the camera for the current mode, and adds the timed
 * and looping shakes and the exposure fade. Other scripts steer it through public calls such as
 * SetPlayer, EnableCamera, StartShake, EnableNarrowFOV, SwitchCameraMode and Finish. Finish hands
 * the view to a Cinemachine timeline built from a prefab.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.Playables;
using Cinemachine;

public partial class CameraFollow : MonoBehaviour
{
    private Vector3 _moveVelocity;
    private Vector3 _playerToCameraVec;


    Rigidbody _carPhysics;
    /// <summary>
    /// Follow distance along the car's forward axis. It is negative, so `forward * Distance` puts
    /// the camera behind the car.
    /// </summary>
    public float Distance = -12;
    /// <summary>
    /// Follow distance the blend reaches while the narrow-FOV state is on. It is closer to the car
    /// than Distance.
    /// </summary>
    [SerializeField]
    float NearDistance = -4;
    /// <summary>
    /// Follow distance used by the mode methods. LateUpdate recomputes it each frame from the FOV
    /// blend.
    /// </summary>
    float _dist = -12;
    public float Height = 5;

    [SerializeField]
    GameObject Player;

    VehicleBehaviour _targetVehicleBehaviour;

    [SerializeField]
    float LookAtOffset = 1;
    [SerializeField]
    float RollFollowPercentage = 0.2f;

    [SerializeField]
    float RotationDampTime = 5;

    public float AngleUpwards;

    Camera _cam;

    [SerializeField]
    Camera _UICamera;

    bool _camDisabled = true;

    public float PositionDampTime;
    string _playerName;

    public float Roll;

    /// <summary>
    /// Lower end of the FOV range. LateUpdate overwrites it every frame as MinStartFov plus a
    /// speed-based increase, so the inspector value only survives through MinStartFov.
    /// </summary>
    [SerializeField]
    float MinFov=100;
    [SerializeField]
    float MaxBoostFov=110;
    [SerializeField]
    float MaxNormalFov=130;
    /// <summary>
    /// Inspector MinFov captured in Start and SetPlayer. It is the fixed base that the speed
    /// increase is added to.
    /// </summary>
    float MinStartFov;

    [SerializeField]
    float FovLerpTime = 0.5f;
    /// <summary>
    /// Counts down from FovLerpTime to 0. Divided by FovLerpTime it gives the blend factor, which
    /// runs from 1 down to 0 after each narrow-FOV toggle.
    /// </summary>
    float _fovLerpTimer;
    bool _narrowFov;

    [SerializeField]
    float pitchAdjustmentStrength = 1;

    float _oldSpeed;
    int _playerID;
    Rewired.Player _player;
    float _maxPlayerSpeed;

    bool _respawn;
    [SerializeField]
    float _finishRotateSpeed = 10;
    [SerializeField]
    float _maxPostFinishAngleUp = 50;

    [SerializeField]
    float _finishFOV = 100;

    [SerializeField]
    float _HeightReductionStrengthLooping = 0.5f;
    float _heightPercentage;

    bool _isFinished;
    float _finishDistanceView;


    [Header("PositionLerping")]
    [SerializeField]
    float _LerpValue = 0.7f;
    [SerializeField]
    float _positionDampingX;
    [SerializeField]
    float _positionDampingY;
    [SerializeField]
    float _positionDampingZ;

    float _rotateAngle;
    [SerializeField]
    float _maxRotateAngle = 10f;
    /// <summary>
    /// Forward and look-back use these flags so that the first frame after a direction change jumps
    /// straight to the target pose. Only later frames use damping.
    /// </summary>
    bool _HasSnappedBack = true;
    bool _HasSnappedForward = true;

    /// <summary>
    /// Timed shakes added by StartShake. Each one decays on its own and is removed after its timer
    /// runs out.
    /// </summary>
    List<ShakeData> _shakeData;
    /// <summary>
    /// Parameters of the looping shake set by SetStaticShake. Its _shakeTimer counts up as elapsed
    /// time instead of down.
    /// </summary>
    ShakeData _statiShakeData;
    /// <summary>
    /// Random factor in the range -1..1 that scales the static shake's range terms. It is eased
    /// toward StaticShakeOffsetRandomMultiplier, which is re-rolled periodically.
    /// </summary>
    float StaticShakeOffsetMultiplier = 1f;
    float StaticShakeOffsetRandomMultiplier = 1f;
    float StaticShakeOffsetTimer = 1f;

    bool _gameWasPauzed = false;

    CameraMode _cameraMode;
    
    [Header("BumperCamera")]
    float _bumperDist = 2.2f;
    float _bumperHeight = 1.2f;
    float _bumperForwardLookDistance = 1;
    float _bumperLerpSpeed = 0.3f;

    [Header("HoodCamera")]
    float _hoodDist = -1;
    float _hoodHeight = 0.6f;
    float _hoodForwardLookDistance = 3;
    float _hoodLerpSpeed = 0.3f;
    float _hoodRotationDampTime = 0.5f;

    [Header("FrontCamera")]
    float _frontDist = -2.5f;
    float _frontHeight = 0.2f;
    float _frontForwardLookDistance = 6;
    float _frontLerpSpeed = 0.3f;
    float _frontRotationDampTime = 0.5f;

    [Header("FarCamera")]
    float _farDist = 6;
    float _farHeight = 1.5f;
    float _farForwardLookDistance = 3;
    float _farLerpSpeed = 0.3f;
    float _farDistanceLookAt = 1;

    public bool _onlyMovementMode;

    /// <summary>
    /// Becomes true only after the game has been paused for CameraPauzeMarginTime, so camera motion
    /// continues briefly into a pause.
    /// </summary>
    bool CameraPaused;
    float CameraPauzeMarginTimer;
    float CameraPauzeMarginTime=0.5f;

    bool _LookingBack;

    PostProcessingProfile _pPProfile;
    /// <summary>
    /// Post-exposure value taken from the profile in Start. AdaptExposure always adds its offset to
    /// this value, so offsets never stack.
    /// </summary>
    float _baseExposure;
    float _exposureMaxOffset;
    /// <summary>
    /// Time left in the exposure fade started by SetExposureOffset. _exposureTime is the fade's
    /// full length.
    /// </summary>
    float _exposureTimer;
    float _exposureTime;

    PlayableDirector _trapDisplayEffectDirector;
    /// <summary>
    /// Seconds the trap-display timeline stays paused once it passes a third of its duration.
    /// </summary>
    float _trapDisplayEffectPauzeTimer;

    /// <summary>
    /// Per-layer cull distances that Start writes into the camera.
    /// </summary>
    [SerializeField]
    [Header("CullLayerDistances")]
    float CullDistanceClose=150;
    [SerializeField]
    float CullDistanceMedium = 300;
    [SerializeField]
    float CullDistanceFar = 450;
    [SerializeField]
    float CullDistanceExtremelyClose = 40;

    [SerializeField]
    GameObject _FinishCameraPrefab;
    PlayableDirector _finishCameraDirector;
    /// <summary>
    /// Time since level load of the last accepted SwitchCameraMode call. It is used to ignore
    /// repeats within 0.1 s.
    /// </summary>
    float _lastCameraSwitchTime;
    /// <summary>
    /// Finish-camera instance created once from _FinishCameraPrefab. Later finishes reuse it.
    /// </summary>
    GameObject VirtualCamObject;

    // Use this for initialization
    void Start()
    {
        // Without a Player, no input or vehicle is bound here. SetPlayer can do this later;
        // LateUpdate reads _targetVehicleBehaviour, so one of the two must run first.
        if (Player != null)
        {
            _playerID = Player.GetComponentInParent<PlayerID>().PlayerNumber;
            // In online mode, the local Rewired player 0 drives the camera whatever the car's
            // PlayerNumber is.
            if (GameSetupScript.Instance.OnlineMode)
            {
                _player = Rewired.ReInput.players.GetPlayer(0);
            }
            else
            {
                _player = Rewired.ReInput.players.GetPlayer(_playerID);
            }
            _carPhysics = Player.GetComponent<Rigidbody>();
            _targetVehicleBehaviour = Player.GetComponent<VehicleBehaviour>();
            _maxPlayerSpeed = _targetVehicleBehaviour.GetTerminalVelocity();
        }
        // Starts at the resting follow distance and seeds MinStartFov before LateUpdate begins
        // changing MinFov.
        _dist = Distance;
        MinStartFov = MinFov;

        _shakeData = new List<ShakeData>();
        _statiShakeData = new ShakeData();
        // All-zero parameters make the static shake add no offset until a caller sets real values.
        SetStaticShake(0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f);

        // Without a Camera component, Start returns early, and the cull distances, post-processing
        // and director setup below are skipped.
        if (_cam == null)
        {
            _cam = GetComponent<Camera>();
            if (_cam == null)
                return;
        }
        // When not assigned, the UI camera is the first child object that has a Camera.
        if (_UICamera == null && !_onlyMovementMode)
        {
            for (int i = 0; i < _cam.gameObject.transform.childCount; i++)
            {
                GameObject go = _cam.gameObject.transform.GetChild(i).gameObject;
                if (go.GetComponent<Camera>() != null)
                {
                    _UICamera = _cam.gameObject.transform.GetChild(i).GetComponent<Camera>();
                    break;
                }
            }
        }
        // Cameras start disabled. EnableCamera turns them on; movement-only mode leaves them as
        // they are.
        if (_camDisabled && !_onlyMovementMode)
        {
            if (_UICamera != null)
                _UICamera.enabled = false;
            _cam.enabled = false;
        }
        // Layers 26 to 29 get their own cull distances. All other entries stay 0, which Unity
        // treats as using the far clip plane.
        float[] distances = new float[32];
        distances[26]= CullDistanceClose;
        distances[27] = CullDistanceMedium;
        distances[28] = CullDistanceFar;
        distances[29] = CullDistanceExtremelyClose;
        _cam.layerCullDistances = distances;

        // Requires PostProcessingBehaviour and Kino.AnalogGlitch components on this object. Their
        // absence would throw here.
        _pPProfile = this.GetComponent<PostProcessingBehaviour>().profile;
        var colorGradingModel = _pPProfile.colorGrading;
        var settings = colorGradingModel.settings;
        _baseExposure = settings.basic.postExposure;

        this.GetComponent<Kino.AnalogGlitch>().enabled=false;

        _trapDisplayEffectDirector = GetComponent<PlayableDirector>();

        // Starts the switch debounce from load time, so a mode switch within the first 0.1 s is
        // ignored.
        _lastCameraSwitchTime = Time.timeSinceLevelLoad;
    }

    void LateUpdate()
    {
        // After Finish, all follow, FOV, shake and exposure work stops; the finish timeline drives
        // the view instead.
        if (_isFinished && !_onlyMovementMode)
        {
            PostFinishMovement();
            return;
        }
        // Unscaled time makes the margin count down even if the pause stops scaled time. Unpausing
        // immediately re-arms the full margin.
        if (GameManager.Instance.GameIsPaused)
        {
            if (!CameraPaused)
            {
                CameraPauzeMarginTimer -= Time.unscaledDeltaTime;
                if (CameraPauzeMarginTimer <= 0)
                {
                    CameraPaused = true;
                }
            }
        }
        else
        {
            CameraPaused = false;
            CameraPauzeMarginTimer = CameraPauzeMarginTime;
        }

        // Example with FovLerpTime 0.5: right after a toggle the timer is 0.5 and lerpPercent is
        // 1, so the blend starts from the other state's resting pose and reaches its own at 0.
        _fovLerpTimer -= Time.deltaTime;
        _fovLerpTimer = Mathf.Clamp(_fovLerpTimer, 0.0f, FovLerpTime);
        float lerpPercent = _fovLerpTimer / FovLerpTime;
        // With narrow on, the pose settles at MaxBoostFov and NearDistance; with it off, at MinFov
        // and Distance. FOV above MinFov adds a small positive amount to the negative distance,
        // which pulls the camera closer.
        if (_narrowFov)
        {
            if (!_onlyMovementMode)
            {
                _cam.fieldOfView = Mathf.Lerp(MaxBoostFov, MinFov, lerpPercent);
                // Example: FOV 10 degrees above MinFov at NearDistance -4 gives _dist = -4 + 0.4 =
                // -3.6.
                _dist = Mathf.Lerp(NearDistance, Distance, lerpPercent) + (_cam.fieldOfView - MinFov) * 0.04f;
            }
            else
            {
                _dist = Mathf.Lerp(NearDistance, Distance, lerpPercent) + (Mathf.Lerp(MaxBoostFov, MinFov, lerpPercent) - MinFov) * 0.04f;
            }
        }
        else
        {
            if (!_onlyMovementMode)
            {
                _cam.fieldOfView = Mathf.Lerp(MinFov, MaxBoostFov, lerpPercent);
                _dist = Mathf.Lerp(Distance, NearDistance, lerpPercent) + (_cam.fieldOfView - MinFov) * 0.05f;
            }
            else
            {
                _dist = Mathf.Lerp(Distance, NearDistance, lerpPercent) + (Mathf.Lerp(MinFov, MaxBoostFov, lerpPercent) - MinFov) * 0.05f;
            }
        }

        // Read before the pause check. Mode placement and the speed FOV freeze only after the
        // pause margin expires.
        float _currentPlayerSpeed = _targetVehicleBehaviour.GetSpeed();

        float speedFovIncrease;
        if (!CameraPaused)
        {
            // The increase is (MaxNormalFov - MinStartFov) times (speed / terminal speed) cubed,
            // clamped. With the defaults at half speed: 30 * 0.125 = 3.75, giving MinFov 103.75;
            // at terminal speed MinFov reaches 130.
            speedFovIncrease = (MaxNormalFov - MinStartFov) * Mathf.Pow(Mathf.Clamp01(1 - ((_maxPlayerSpeed - _currentPlayerSpeed) / _maxPlayerSpeed)), 3);
            _oldSpeed = _currentPlayerSpeed;
            MinFov = MinStartFov + speedFovIncrease;

            // STAY leaves the transform where it is; only shakes are applied on top.
            switch (_cameraMode)
            {
                case CameraMode.NORMAL:
                    CameraMovementNew();
                    break;
                case CameraMode.BUMPER:
                    CameraBumper();
                    break;
                case CameraMode.FAR:
                    CameraFar();
                    break;
                case CameraMode.HOOD:
                    CameraHood();
                    break;
                case CameraMode.FRONT:
                    CameraFront();
                    break;
                case CameraMode.STAY:
                    break;
            }
        }

        // Shakes run only during the countdown or a started, unpaused game. Otherwise timers
        // freeze and no offset is added.
        int shakeDataToRemove = -1;
        if (GameManager.Instance.GameIsStarted || GameManager.Instance.CountdownIsStarted)
        {
            if (!GameManager.Instance.GameIsPaused)
            {
                for (int i = 0; i < _shakeData.Count; ++i)
                {
                    // Each axis is A * exp(-d*t) * cos(f*t + offset), where t = elapsed time (max
                    // timer minus remaining). X moves along forward, Y along up, Z along right.
                    if (_shakeData[i]._shakeTimer > 0)
                    {
                        _shakeData[i]._shakeTimer -= Time.deltaTime;

                        float amountx = _shakeData[i]._shakeAmplitudeX * Mathf.Exp(-_shakeData[i]._shakeDampingX * (_shakeData[i]._shakeMaxTimer - _shakeData[i]._shakeTimer)) * Mathf.Cos(_shakeData[i]._shakeFrequencyX * (_shakeData[i]._shakeMaxTimer - _shakeData[i]._shakeTimer) + _shakeData[i]._shakeOffsetX);
                        float amounty = _shakeData[i]._shakeAmplitudeY * Mathf.Exp(-_shakeData[i]._shakeDampingY * (_shakeData[i]._shakeMaxTimer - _shakeData[i]._shakeTimer)) * Mathf.Cos(_shakeData[i]._shakeFrequencyY * (_shakeData[i]._shakeMaxTimer - _shakeData[i]._shakeTimer) + _shakeData[i]._shakeOffsetY);
                        float amountz = _shakeData[i]._shakeAmplitudeZ * Mathf.Exp(-_shakeData[i]._shakeDampingZ * (_shakeData[i]._shakeMaxTimer - _shakeData[i]._shakeTimer)) * Mathf.Cos(_shakeData[i]._shakeFrequencyZ * (_shakeData[i]._shakeMaxTimer - _shakeData[i]._shakeTimer) + _shakeData[i]._shakeOffsetZ);

                        // The offset goes into the transform itself, so damped follow modes start
                        // the next frame from the shaken position.
                        Vector3 shakePosition = amountx * transform.forward + amounty * transform.up + amountz * transform.right;
                        transform.position += shakePosition;
                    }
                    else
                    {
                        // Only the last expired index found this frame is removed. Other expired
                        // entries are skipped while their timers stay at or below 0, and they go
                        // in later frames.
                        shakeDataToRemove = i;
                    }
                }

                // Elapsed time that drives the static shake's sine and cosine waves.
                _statiShakeData._shakeTimer += Time.deltaTime;
                float _time = _statiShakeData._shakeTimer;
                StaticShakeOffsetTimer += Time.deltaTime;
                // The Y frequency also sets how often the random range factor is re-rolled.
                // Example: frequency 2 re-rolls every 0.5 s and eases toward it at rate 0.6 per
                // second.
                if (_statiShakeData._shakeFrequencyY != 0)
                {
                    if (StaticShakeOffsetTimer >= 1 / _statiShakeData._shakeFrequencyY)
                    {
                        StaticShakeOffsetRandomMultiplier = UnityEngine.Random.Range(-1f, 1f);
                        StaticShakeOffsetTimer -= 1 / _statiShakeData._shakeFrequencyY;
                    }
                    StaticShakeOffsetMultiplier = Mathf.Lerp(StaticShakeOffsetMultiplier, StaticShakeOffsetRandomMultiplier, 0.3f * _statiShakeData._shakeFrequencyY * Time.deltaTime);
                }
                else
                {
                    // With a zero Y frequency, a new factor is rolled each second and applied at
                    // once (lerp factor 1), which avoids dividing by zero.
                    if (StaticShakeOffsetTimer >= 1)
                    {
                        StaticShakeOffsetRandomMultiplier = UnityEngine.Random.Range(-1f, 1f);
                        StaticShakeOffsetTimer -= 1;
                    }
                    StaticShakeOffsetMultiplier = Mathf.Lerp(StaticShakeOffsetMultiplier, StaticShakeOffsetRandomMultiplier, 1);
                }

                // Each axis amplitude is the base amplitude plus the random factor times that axis
                // range. X and Z use sine and Y uses cosine of frequency times elapsed time.
                transform.position += ((_statiShakeData._shakeAmplitudeX + StaticShakeOffsetMultiplier * _statiShakeData._shakeOffsetX) * Mathf.Sin(_statiShakeData._shakeFrequencyX * _time) * transform.forward +
                    (_statiShakeData._shakeAmplitudeY + StaticShakeOffsetMultiplier * _statiShakeData._shakeOffsetY) * Mathf.Cos(_statiShakeData._shakeFrequencyY * _time) * transform.up +
                    (_statiShakeData._shakeAmplitudeZ + StaticShakeOffsetMultiplier * _statiShakeData._shakeOffsetZ) * Mathf.Sin(_statiShakeData._shakeFrequencyZ * _time) * transform.right);

                if (shakeDataToRemove >= 0)
                {
                    _shakeData.RemoveAt(shakeDataToRemove);
                }
            }
        }

        // Linear fade of the exposure offset to zero. Example: offset 2 over 1 s gives +1.5 after
        // 0.25 s.
        if (_exposureTimer > 0)
        {
            _exposureTimer -= Time.deltaTime;
            if(_exposureTime > 0)
            {
                AdaptExposure(_exposureMaxOffset * (_exposureTimer / _exposureTime));
            }
        }
    }

    /// <summary>
    /// While a trap-display pause is pending, the timeline plays normally to one third of its
    /// duration. It then holds paused until the pause timer runs out and resumes.
    /// </summary>
    private void Update()
    {
        if (_trapDisplayEffectPauzeTimer > 0)
        {
            if (_trapDisplayEffectDirector.time > _trapDisplayEffectDirector.duration / 3)
            {
                if (_trapDisplayEffectDirector.state == PlayState.Playing)
                {
                    _trapDisplayEffectDirector.Pause();
                }
                _trapDisplayEffectPauzeTimer -= Time.deltaTime;
                if (_trapDisplayEffectPauzeTimer <= 0)
                {
                    _trapDisplayEffectDirector.Play();
                }
            }
        }
    }

    /// <summary>
    /// Queues a damped shake lasting `time` seconds. It is dropped entirely when the setup's
    /// DisbaleCameraShake flag is on.
    /// </summary>
    public void StartShake(float amplitudeX, float amplitudeY, float amplitudeZ, float time, float shakeFrequencyX = 0.0f, float shakeDampingX = 0.0f, float shakeFrequencyY = 0.0f, float shakeDampingY = 0.0f, float shakeFrequencyZ = 0.0f, float shakeDampingZ = 0.0f, float shakeOffsetX = 0.0f, float shakeOffsetY = 0.0f, float shakeOffsetZ = 0.0f)
    {
        if (GameSetupScript.Instance.DisbaleCameraShake)
        {
            return;
        }
        ShakeData sh = new ShakeData();
        sh._shakeAmplitudeX = amplitudeX;
        sh._shakeAmplitudeY = amplitudeY;
        sh._shakeAmplitudeZ = amplitudeZ;
        sh._shakeTimer = time;
        sh._shakeMaxTimer = time;
        sh._shakeFrequencyX = shakeFrequencyX;
        sh._shakeFrequencyY = shakeFrequencyY;
        sh._shakeFrequencyZ = shakeFrequencyZ;
        sh._shakeDampingX = shakeDampingX;
        sh._shakeDampingY = shakeDampingY;
        sh._shakeDampingZ = shakeDampingZ;
        sh._shakeOffsetX = shakeOffsetX;
        sh._shakeOffsetY = shakeOffsetY;
        sh._shakeOffsetZ = shakeOffsetZ;
        _shakeData.Add(sh);
    }

    /// <summary>
    /// Replaces the looping shake's parameters. The damping values are zeroed because the static
    /// shake never decays, and the range arguments become the offsets that the random factor
    /// scales.
    /// </summary>
    public void SetStaticShake(float amplitudeX, float amplitudeY, float amplitudeZ, float shakeFrequencyX, float shakeFrequencyY, float shakeFrequencyZ, float rangeX, float rangeY, float rangeZ)
    {
        _statiShakeData._shakeAmplitudeX = amplitudeX;
        _statiShakeData._shakeAmplitudeY = amplitudeY;
        _statiShakeData._shakeAmplitudeZ = amplitudeZ;
        _statiShakeData._shakeFrequencyX = shakeFrequencyX;
        _statiShakeData._shakeFrequencyY = shakeFrequencyY;
        _statiShakeData._shakeFrequencyZ = shakeFrequencyZ;
        _statiShakeData._shakeDampingX = 0f;
        _statiShakeData._shakeDampingY = 0f;
        _statiShakeData._shakeDampingZ = 0f;
        _statiShakeData._shakeOffsetX = rangeX;
        _statiShakeData._shakeOffsetY = rangeY;
        _statiShakeData._shakeOffsetZ = rangeZ;
    }

    /// <summary>
    /// Vertical-only shake whose amplitude falls off linearly with distance. Example: strength 10,
    /// range 20, distance 5 gives 10 * 0.75 = 7.5 for 2 s. At or beyond the range, nothing is
    /// queued.
    /// </summary>
    public void StartShakePosition(Vector3 position, float strength, float range)
    {
        float distance = (transform.position - position).magnitude;
        if (distance < range)
        {
            float amplitude = strength * (1 - distance / range);
            StartShake(0, amplitude, 0, 2f, 0f, 0f, 15.0f, 3f, 0f, 0f, 0f, 0f, 0f);
        }
    }

    /// <summary>
    /// Repeat calls with the same value do nothing.
    /// </summary>
    public void EnableNarrowFOV(bool enable)
    {
        if (enable)
        {
            if (!_narrowFov)
            {
                _narrowFov = true;
                // Mirrors the timer so the blend continues from the current value. Example: timer
                // 0.2 of 0.5 is 40% toward boost; after the flip, the timer is 0.3, and
                // Lerp(boost, min, 0.6) gives the same FOV.
                _fovLerpTimer = FovLerpTime - _fovLerpTimer;
            }
        }
        else
        {
            if (_narrowFov)
            {
                _narrowFov = false;
                _fovLerpTimer = FovLerpTime - _fovLerpTimer;
            }
        }
    }

    public void ResetCamera()
    {
        _respawn = true;
    }

    /// <summary>
    /// Repeats Start's player binding for a car assigned at runtime and resets the follow distance
    /// and the base FOV.
    /// </summary>
    public void SetPlayer(GameObject player)
    {
        Player = player;
        if (Player != null)
        {
            _playerID = Player.GetComponentInParent<PlayerID>().PlayerNumber;
            _player = Rewired.ReInput.players.GetPlayer(GameSetupScript.Instance.OnlineMode ? 0 : _playerID);
            _carPhysics = Player.GetComponent<Rigidbody>();
            _targetVehicleBehaviour = Player.GetComponent<VehicleBehaviour>();
            _maxPlayerSpeed = _targetVehicleBehaviour.GetTerminalVelocity();
        }
        _dist = Distance;
        MinStartFov = MinFov;
    }

    void PostFinishMovement()
    {
    }

    /// <summary>
    /// Requires Player and _cam to be set. LateUpdate stops all follow work from the next frame
    /// onward.
    /// </summary>
    public void Finish()
    {
        _isFinished = true;
        // Distance to the car is capped at 20 units.
        _finishDistanceView = (Player.transform.position - transform.position).magnitude;
        _finishDistanceView = Mathf.Min(_finishDistanceView, 20);

        _playerToCameraVec = transform.position - Player.transform.position;
        GetComponent<UnityStandardAssets.ImageEffects.MotionBlur>().blurAmount = 0.2f;
        _cam.fieldOfView = MinFov;
        TriggerFinishCamera();
    }

    /// <summary>
    /// Chase camera placed from the car's own axes. It uses the distance computed in LateUpdate,
    /// plus a yaw offset that leans into steering.
    /// </summary>
    void CameraMovementNew()
    {
        // Example: full steering input with _maxRotateAngle 10 targets -10 degrees, or -15.5 while
        // airbraking. The angle eases toward that at rate 4 per second.
        float targetRotateAngle = -_targetVehicleBehaviour.GetHorizontalInput() * _maxRotateAngle;
        float _speedPercentage = 1;
        if (_targetVehicleBehaviour.IsAirbreaking())
        {
            targetRotateAngle *= 1.55f;
        }
        _rotateAngle = Mathf.Lerp(_rotateAngle, targetRotateAngle, 4f * Time.deltaTime);

        // Holding "Look Back" outside a pause flips the offset to the car's front, because _dist
        // is negative.
        if (!GameManager.Instance.GameIsPaused && _player.GetButton("Look Back"))
        {
            _LookingBack = true;
            // The offset points along the car's forward axis and is yawed about its up axis.
            Vector3 _playerToCameraVecOld = -Player.transform.forward * _dist;
            _playerToCameraVecOld = Quaternion.AngleAxis(_rotateAngle, Player.transform.up) * _playerToCameraVecOld;
            // Height grows as speed drops: the 1 + RollFollowPercentage * (1 - velocity
            // percentage) factor. With Height 5 and 0.2, the height is 6 at standstill and 5 at
            // full velocity percentage.
            _playerToCameraVecOld += Player.transform.up * Height * (1.0f + RollFollowPercentage * (1 - _targetVehicleBehaviour.GetVelocityPercentage()));
            _playerToCameraVecOld += Player.transform.position;

            // The first look-back frame snaps; later frames damp the position with SmoothDamp and
            // the rotation with Slerp.
            if (_HasSnappedBack)
            {
                transform.position = Vector3.SmoothDamp(transform.position, _playerToCameraVecOld, ref _moveVelocity, PositionDampTime);
            }
            else
            {
                transform.position = _playerToCameraVecOld;
            }

            Vector3 up = Player.transform.up;
            Quaternion targetRotation = transform.rotation;
            // The aim point is shifted by one frame of travel, behind the car here because the
            // camera faces back.
            Vector3 lookAtPos = Player.transform.position + Player.transform.up * LookAtOffset - _speedPercentage * Player.transform.forward * _targetVehicleBehaviour.GetSpeed() * Time.deltaTime;
            targetRotation.SetLookRotation(lookAtPos - transform.position, up);

            if (_HasSnappedBack)
            {
                transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * RotationDampTime);

            }
            else
            {
                transform.rotation = targetRotation;
            }

            // Marks look-back as settled and forces the next forward frame to snap.
            _HasSnappedBack = true;
            _HasSnappedForward = false;
        }
        else
        {
            _LookingBack = false;
            // Forward view: the negative _dist puts the camera behind the car, and the aim point
            // leads by one frame of travel.
            Vector3 _playerToCameraVecOld = Player.transform.forward * _dist;
            _playerToCameraVecOld = Quaternion.AngleAxis(_rotateAngle, Player.transform.up) * _playerToCameraVecOld;
            _playerToCameraVecOld += Player.transform.up * Height * (1.0f + RollFollowPercentage * (1 - _targetVehicleBehaviour.GetVelocityPercentage()));
            _playerToCameraVecOld = Player.transform.position + _playerToCameraVecOld;

            if (_HasSnappedForward)
            {
                transform.position = Vector3.SmoothDamp(transform.position, _playerToCameraVecOld, ref _moveVelocity, PositionDampTime);
            }
            else
            {
                transform.position = _playerToCameraVecOld;
            }
            
            Vector3 up = Player.transform.up;
            Quaternion targetRotation = transform.rotation;
            Vector3 lookAtPos = Player.transform.position + Player.transform.up * LookAtOffset + _speedPercentage * Player.transform.forward * _targetVehicleBehaviour.GetSpeed() * Time.deltaTime;
            targetRotation.SetLookRotation(lookAtPos - transform.position, up);

            if (_HasSnappedForward)
            {
                transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * RotationDampTime);
            }
            else
            {
                transform.rotation = targetRotation;
            }
            _respawn = false;
            _HasSnappedBack = false;
            _HasSnappedForward = true;
        }
    }

    /// <summary>
    /// Position is set exactly every frame, 2.2 units back and 1.2 up from the car's pivot. Only
    /// the rotation is smoothed, and only after the forward view has settled.
    /// </summary>
    void CameraBumper()
    {
        transform.position = Player.transform.position - Player.transform.forward* _bumperDist + Player.transform.up * _bumperHeight;

        Vector3 up = Player.transform.up;
        Quaternion targetRotation = transform.rotation;
        Vector3 lookAtPos = Player.transform.position + Player.transform.up * LookAtOffset + _bumperForwardLookDistance* Player.transform.forward * _targetVehicleBehaviour.GetSpeed() * Time.deltaTime;
        targetRotation.SetLookRotation(lookAtPos - transform.position, up);

        if (_HasSnappedForward)
        {
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * RotationDampTime);
        }
        else
        {
            transform.rotation = targetRotation;
        }

    }

    void CameraHood()
    {
        // Subtracting forward times the negative _hoodDist puts the camera 1 unit ahead of the
        // pivot, 0.6 up, aiming 3 units further forward.
        transform.position = Player.transform.position - Player.transform.forward * _hoodDist + Player.transform.up * _hoodHeight;

        Vector3 up = Player.transform.up;
        Quaternion targetRotation = transform.rotation;
        Vector3 lookAtPos = Player.transform.position + Player.transform.up * LookAtOffset + _hoodForwardLookDistance*Player.transform.forward;
        targetRotation.SetLookRotation(lookAtPos - transform.position, up);

        // Rotation always eases at RotationDampTime; position is never damped in this mode.
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * RotationDampTime);
    }

    void CameraFront()
    {
     
        // The negative _frontDist puts the camera 2.5 units ahead of the pivot, 0.2 up, aiming 6
        // units ahead.
        transform.position = Player.transform.position - Player.transform.forward * _frontDist + Player.transform.up * _frontHeight ;

        Vector3 up = Player.transform.up;
        Quaternion targetRotation = transform.rotation;
        Vector3 lookAtPos = Player.transform.position + Player.transform.up * LookAtOffset + _frontForwardLookDistance*Player.transform.forward;
        targetRotation.SetLookRotation(lookAtPos - transform.position, up);

        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * RotationDampTime);
    }

    /// <summary>
    /// Same steering lean and look-back handling as CameraMovementNew, with the far fields used for
    /// the forward pose. The look-back check here does not test for pause.
    /// </summary>
    void CameraFar()
    {
        float targetRotateAngle = -_targetVehicleBehaviour.GetHorizontalInput() * _maxRotateAngle;
        float _speedPercentage = 1;
        if (_targetVehicleBehaviour.IsAirbreaking())
        {
            targetRotateAngle *= 1.55f;
        }
        _rotateAngle = Mathf.Lerp(_rotateAngle, targetRotateAngle, 4f * Time.deltaTime);

        if (_player.GetButton("Look Back"))
        {
            _LookingBack = true;
            Vector3 _playerToCameraVecOld = -Player.transform.forward * _dist;
            _playerToCameraVecOld = Quaternion.AngleAxis(_rotateAngle, Player.transform.up) * _playerToCameraVecOld;
            _playerToCameraVecOld += Player.transform.up * Height * (1.0f + RollFollowPercentage * (1 - _targetVehicleBehaviour.GetVelocityPercentage()));
            _playerToCameraVecOld = Player.transform.position + _playerToCameraVecOld;

            if (_HasSnappedBack)
            {
                transform.position = Vector3.SmoothDamp(transform.position, _playerToCameraVecOld, ref _moveVelocity, PositionDampTime);
            }
            else
            {
                transform.position = _playerToCameraVecOld;
            }

            Vector3 up = Player.transform.up;
            Quaternion targetRotation = transform.rotation;
            Vector3 lookAtPos = Player.transform.position + Player.transform.up * LookAtOffset - _speedPercentage * Player.transform.forward + Player.transform.forward * _targetVehicleBehaviour.GetSpeed() * Time.deltaTime;
            targetRotation.SetLookRotation(lookAtPos - transform.position, up);

            if (_HasSnappedBack)
            {
                transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * RotationDampTime);

            }
            else
            {
                transform.rotation = targetRotation;
            }

            _HasSnappedBack = true;
            _HasSnappedForward = false;
        }
        else
        {
            _LookingBack = false;
            // The positive _farDist places the camera 6 units along the car's forward axis, with
            // _farHeight scaled like Height.
            Vector3 _playerToCameraVecOld = Player.transform.forward * _farDist;
            _playerToCameraVecOld = Quaternion.AngleAxis(_rotateAngle, Player.transform.up) * _playerToCameraVecOld;
            _playerToCameraVecOld += Player.transform.up * _farHeight * (1.0f + RollFollowPercentage * (1 - _targetVehicleBehaviour.GetVelocityPercentage()));
            _playerToCameraVecOld = Player.transform.position+ _playerToCameraVecOld;

            if (_HasSnappedForward)
            {
                transform.position = Vector3.SmoothDamp(transform.position, _playerToCameraVecOld, ref _moveVelocity, PositionDampTime);
            }
            else
            {
                transform.position = _playerToCameraVecOld;
            }

            Vector3 up = Player.transform.up;
            Quaternion targetRotation = transform.rotation;
            // _farForwardLookDistance raises the aim point along the car's up axis.
            // _farDistanceLookAt scales the one-frame lead.
            Vector3 lookAtPos = Player.transform.position + Player.transform.up * _farForwardLookDistance + _farDistanceLookAt * Player.transform.forward * _targetVehicleBehaviour.GetSpeed() * Time.deltaTime;
            targetRotation.SetLookRotation(lookAtPos - transform.position, up);

            if (_HasSnappedForward)
            {
                transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * RotationDampTime);
            }
            else
            {
                transform.rotation = targetRotation;
            }

            _respawn = false;
            _HasSnappedBack = false;
            _HasSnappedForward = true;
        }
    }

    /// <summary>
    /// Cycles NORMAL, BUMPER, FRONT, HOOD and back to NORMAL; STAY goes to NORMAL. A mode without a
    /// case, such as FAR, is left unchanged. Calls within 0.1 s of the last accepted switch are
    /// ignored.
    /// </summary>
    public void SwitchCameraMode()
    {
        if(Time.timeSinceLevelLoad-_lastCameraSwitchTime>0.1f)
        {
            switch (_cameraMode)
            {
                case CameraMode.NORMAL:
                    _cameraMode = CameraMode.BUMPER;
                    break; 
                case CameraMode.BUMPER:
                    _cameraMode = CameraMode.FRONT;
                    break;
                case CameraMode.FRONT:
                    _cameraMode = CameraMode.HOOD;
                    break;
                case CameraMode.HOOD:
                    _cameraMode = CameraMode.NORMAL;
                    break;
                case CameraMode.STAY:
                    _cameraMode = CameraMode.NORMAL;
                    break;
            }
            _lastCameraSwitchTime = Time.timeSinceLevelLoad;
        }
    }

    /// <summary>
    /// Turns the follow and UI cameras on. It searches child objects for a UI camera even in
    /// movement-only mode.
    /// </summary>
    public void EnableCamera()
    {
        Debug.Log("[CameraFollow] Enable camera Player " + _playerID);
        _camDisabled = false;
        if (_cam == null)
        {
            _cam = GetComponent<Camera>();
        }
        _cam.enabled = true;

        if (_UICamera == null)
        {
            for (int i = 0; i < _cam.gameObject.transform.childCount; i++)
            {
                GameObject go = _cam.gameObject.transform.GetChild(i).gameObject;
                if (go.GetComponent<Camera>() != null)
                {
                    _UICamera = _cam.gameObject.transform.GetChild(i).GetComponent<Camera>();
                    break;
                }
            }
        }
        if (_UICamera != null)
            _UICamera.enabled = true;
    }

    public void SetOnlyMovement(bool isOnlyMovement=true)
    {
        _onlyMovementMode = isOnlyMovement;
    }
    /// <summary>
    /// Uses only each shake's decaying envelope, without the cosine. It takes the largest absolute
    /// axis value over active shakes and maps 10 or more to 1. Example: a fresh StartShakePosition
    /// amplitude of 7.5 gives 0.75.
    /// </summary>
    public float GetShakePercentage()
    {
        float maxShake = 0;
        if(_shakeData==null)
        {
            return 0;
        }
        for (int i = 0; i < _shakeData.Count; i++)
        {
            if (_shakeData[i]._shakeTimer > 0)
            {
                float amount = Mathf.Abs(_shakeData[i]._shakeAmplitudeX *Mathf.Exp(-_shakeData[i]._shakeDampingX * (_shakeData[i]._shakeMaxTimer - _shakeData[i]._shakeTimer)));
                if (amount > maxShake)
                {
                    maxShake = amount;
                }
                amount= Mathf.Abs(_shakeData[i]._shakeAmplitudeY * Mathf.Exp(-_shakeData[i]._shakeDampingY * (_shakeData[i]._shakeMaxTimer - _shakeData[i]._shakeTimer)));
                if (amount > maxShake)
                {
                    maxShake = amount;
                }
                amount = Mathf.Abs(_shakeData[i]._shakeAmplitudeZ * Mathf.Exp(-_shakeData[i]._shakeDampingZ * (_shakeData[i]._shakeMaxTimer - _shakeData[i]._shakeTimer)));
                if (amount > maxShake)
                {
                    maxShake = amount;
                }
            }
        }
        return Mathf.Clamp01(maxShake / 10);
    }

    public bool isLookingBack()
    {
        return _LookingBack;
    }

    /// <summary>
    /// Starts the fade that LateUpdate applies: the full offset at first, shrinking linearly to
    /// zero over `time` seconds.
    /// </summary>
    public void SetExposureOffset(float offset,float time)
    {
        _exposureMaxOffset = offset;
        _exposureTime = time;
        _exposureTimer = time;
    }
    /// <summary>
    /// Sets the shared profile's post-exposure to base plus offset. The settings are read, changed,
    /// and written back to the model.
    /// </summary>
    public void AdaptExposure(float PostExposureOffset)
    {
        var colorGradingModel = _pPProfile.colorGrading;
        var settings = colorGradingModel.settings;
        settings.basic.postExposure = _baseExposure + PostExposureOffset;
        colorGradingModel.settings = settings;
    }

    /// <summary>
    /// Changes the reference that later AdaptExposure calls add their offsets to. The current
    /// exposure is not updated here.
    /// </summary>
    public void SetBaseExposure(float exposure)
    {
        _baseExposure = exposure;
    }
    public void SetTrapDisplayEffect()
    {
        _trapDisplayEffectDirector.Play();
    }

    /// <summary>
    /// Takes effect in Update only while the value is positive.
    /// </summary>
    public void SetTrapDisplayEffectPauzeTimer(float TrapDisplayEffectPauzeTimer)
    {
        _trapDisplayEffectPauzeTimer = TrapDisplayEffectPauzeTimer;
    }
    public void TriggerFinishCamera()
    {
        // Later finishes only re-target the existing virtual camera and do not replay its
        // timeline.
        if (VirtualCamObject != null)
        {
            _finishCameraDirector = VirtualCamObject.GetComponent<PlayableDirector>();
            var cam = _finishCameraDirector.gameObject.GetComponent<CinemachineVirtualCamera>();
            cam.Follow = Player.transform;
            cam.LookAt = Player.transform;
            return;
        }
        // The first finish instantiates the prefab and enables its virtual camera and this
        // object's CinemachineBrain.
        VirtualCamObject = Instantiate(_FinishCameraPrefab);
        _finishCameraDirector = VirtualCamObject.GetComponent<PlayableDirector>();
        var cins = _finishCameraDirector.gameObject.GetComponent<CinemachineVirtualCamera>();
        cins.enabled = true;
        var brain = GetComponent<CinemachineBrain>();
        brain.enabled = true;

        string trackName = "Cinemachine Track";
        // Every output whose stream name contains the track name is bound to this brain, and each
        // shot's virtual camera reference is redirected to the new instance.
        foreach (var output in _finishCameraDirector.playableAsset.outputs)
        {
            if (output.streamName.Contains(trackName))
            {
                // The brain updates in LateUpdate, the same phase this component uses to place the
                // camera.
                brain.m_UpdateMethod = CinemachineBrain.UpdateMethod.LateUpdate;
                _finishCameraDirector.SetGenericBinding(output.sourceObject, brain);
                Cinemachine.Timeline.CinemachineTrack track = output.sourceObject as Cinemachine.Timeline.CinemachineTrack;
                foreach (var clip in track.GetClips())
                {
                    Cinemachine.Timeline.CinemachineShot shot = clip.asset as Cinemachine.Timeline.CinemachineShot;
                    _finishCameraDirector.SetReferenceValue(shot.VirtualCamera.exposedName, cins);
                }
            }
        }
        // The virtual camera tracks the finishing car; playback starts once all bindings are set.
        cins.Follow = Player.transform;
        cins.LookAt = Player.transform;
        _finishCameraDirector.Play();
    }
}

/*
 * Simulates one hovering race ship each physics step. It holds the ship at hover height along the
 * floor normal and drives it forward and around with two engine values. It also applies boost-pad,
 * slipstream, slow, broken-engine and no-friction effects, and keeps track of pickups, traps,
 * respawn data and finishing. FixedUpdate calls PhysicsUpdate, which sends either the stored input
 * package (from SetInputPackage) or AI-generated inputs through HandleInteractions, HandleWalls,
 * HandleBoost, Hover, Thrust and SlipStreamEffect. Update counts down the frame-time effect
 * timers. SetUpStandardObjects must run before Hover and Thrust in each step, because both read
 * the cached axes and speed it refreshes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityStandardAssets.ImageEffects;

public partial class VehicleBehaviour : NetworkBehaviour
{
    /// <summary>
    /// Unit floor normal taken from the latest height raycast. It becomes Vector3.up when nothing
    /// is hit or an edge is detected, and becomes _gravityBrokenDirection while gravity is broken.
    /// </summary>
    private Vector3 _floorVec;
    /// <summary>
    /// World axes of the ship, cached by SetUpStandardObjects once per physics step. Hover and
    /// Thrust use them, so they lag behind any rotation applied later in the same step.
    /// </summary>
    private Vector3 _forward;
    private Vector3 _right;
    private Vector3 _up;
    private Vector3 _onlineRespawnPosition;
    private Vector3 _overwriteRespawnPosition;
    /// <summary>
    /// Ring buffer holding the last _nrOfOldVectors hit normals. _lastVectorIndex points at the
    /// next slot to overwrite, which is also the oldest stored sample.
    /// </summary>
    private Vector3[] _oldFloorVectors;
    private Quaternion _overwriteRespawnRotation;
    public Color ExhaustParticleColor;
    public Color BoostExhaustParticleColor;
    private InputPackage _inputPak;
    private VehicleControl _vContr;

    //velocity parameters
    [SerializeField] [Header("Velocity Parameters")]
    private float EngineAcceleration = 25;

    /// <summary>
    /// Read through getEngineAcceleration, which returns EngineAcceleration * (1 + this *
    /// DefaultEngineAccelerationMultiplier * _AIEngineAccelerationMultiplier). With the defaults
    /// 25, 1, 0.1 and 1 that gives 27.5.
    /// </summary>
    private float EngineAccelerationMultiplier = 1;
    private float DefaultEngineAccelerationMultiplier = 0.1f;
    private float _AIEngineAccelerationMultiplier = 1f;
    private float _AIEngineDragMultiplier = 1f;

    [SerializeField] private float _slowDownForceFactor = 30;

    [SerializeField] private float _slowDownForce = 30;
    [SerializeField] private float _BreakingForce = 50;
    [SerializeField] private float _downForceBoostFactor = 3;
    [SerializeField] private float _maxFrictionForceMagnitude;
    [SerializeField] private float _driftingForceControlStrengthForward;
    [SerializeField] private float _driftingForceControlStrengthSideWay;

    /// <summary>
    /// Linear drag coefficient, set in Start to engine acceleration divided by TerminalVelocity.
    /// Drag therefore cancels the engine push exactly at TerminalVelocity: 27.5 / 300 gives about
    /// 0.0917.
    /// </summary>
    private float _drag;
    [SerializeField] private float TerminalVelocity = 300;
    /// <summary>
    /// Current speed ceiling, recomputed by CalculateTerminalVelocity on every Hover call. It is
    /// TerminalVelocity plus the boost-pad bonus scaled by the fraction of boost time left.
    /// </summary>
    private float _tvel;

    [SerializeField] private float MaxVelocityChange;
    private float _accVer;

    [SerializeField] private float StrafeVelocity = 300;
    [SerializeField] private float StrafeAccTime = 0.5f; // time needed to get to StarfeTerminlVelocity

    /// <summary>
    /// Set in Start to StrafeVelocity / StrafeAccTime, which is 300 / 0.5 = 600 with the defaults.
    /// </summary>
    private float _accHor;

    //Slipstream paramaters
    [SerializeField] [Header("SlipStream Parameters")]
    private float _slipMaxDistance = 30;

    [SerializeField] private float _slipMinDistance = 3;
    [SerializeField] private float _slipVelBonus = 300;
    [SerializeField] private float _slipMaxAngle = 15;
    private float _rightness;

    //angularvelocity parameters
    [SerializeField] [Header("Angular Velocity Parameters")]
    private float MaxAngle = 30;

    [SerializeField] private float MaxTorqueRoll = 26;
    [SerializeField] private float MaxTorquePitch = 126;
    private PID _pitchPID;
    private PID _rollPID;

    private float _horEngOffset;
    /// <summary>
    /// Overwritten in Start so that its product with _torqueEngineAcc_NegHorOffset is 0.84. Any
    /// serialized value is replaced there.
    /// </summary>
    [SerializeField] private float TorqueMultiplierEngines = 2f;
    private float TorqueMultiplier = 2f;
    private float DefaultTorqueMultiplier = 1f;
    private float _AIMaxTorqueMultiplier = 1f;
    private int _shipNr;


    [SerializeField] private float MaxAngVel = 2;

    /// <summary>
    /// Multiplies MaxAngVel so the AI can compare it with Vector3.Angle results, which are in
    /// degrees.
    /// </summary>
    private const float RadToDeg = 57.2f;

    //wallcollision parameters
    [SerializeField] [Header("Wall collision Parameters")]
    private float PitchRollOverride = 40;

    [SerializeField] private float WallAngVelMult = 10;
    private float _torqueYawOff;
    [SerializeField] private float WallStrafeMult = 2;
    private float _strafeOff;
    [SerializeField] private float Friction = 0.5f;
    private float _curFric;
    public bool WallColL;
    public bool WallColR;
    private bool _forceVib;

    //floating paramters
    [SerializeField] [Header("Hovering Parameters")]
    private float HovThruAcc = 20;

    [SerializeField] private float _fallingGravity = 50f;
    private float _height;
    [SerializeField] private float _hoverGravity = -209.81f;
    [SerializeField] private float HovHeight = 5;
    [SerializeField] private float _dustMaxSpeed = 20f;
    [SerializeField] private float _trailMinSpeed = 150f;
    /// <summary>
    /// Meant to space out AI raycasts in Hover. It is reset to 0 as soon as it reaches 1, so it is
    /// 0 at the start of every Hover call.
    /// </summary>
    private int _frameCounterTest = 0;
    private float _heightAddon;
    [SerializeField] private float _maxHeight = 2.5f;
    [SerializeField] private float _minHeight = 0.75f;
    [SerializeField] private float _revertHeightSpeed = 0.01f;
    [SerializeField] private float _HeightSpeed = 0.1f;

    [SerializeField] private LayerMask _layerMask;

    //boostpad parameters
    [SerializeField] [Header("BoostPadParameters")]
    private float BP_VelBonus = 100;

    [SerializeField] private float BP_AccBonus = 5;
    [SerializeField] private float BP_Time = 1.5f;
    [SerializeField] private float _bp_MinBoostSpeed = 150;
    /// <summary>
    /// Remaining boost time in seconds, set to BP_Time by manual, start and pad boosts. HandleBoost
    /// counts it down only while the ship is outside a boost pad. Its fraction of BP_Time scales
    /// the speed bonus, the acceleration bonus and the exhaust colour.
    /// </summary>
    private float _bpTimer;
    /// <summary>
    /// True between entering and leaving a trigger tagged BoostPad. While it is set, _bpTimer stays
    /// at its full value.
    /// </summary>
    private bool _inBP;

    //interaction parameters
    [SerializeField] [Header("InteractionParameters")]
    private int BoostCost = 5;

    [SerializeField] private int MaxPickups = 10;
    [SerializeField] private int EnvCost = 15;
    [SerializeField] private float EnvDistance = 200;
    [SerializeField] private float _boostCooldownTime = 0.8f;
    private int _numPickups = 0;
    private bool _trapAvailable = false;
    private bool _trapTriggered = false;
    private string _trapName = string.Empty;
    /// <summary>
    /// Cooldown before the next manual boost. HandleInteractions lowers it by the fixed step, and a
    /// boost is allowed only once it drops below zero.
    /// </summary>
    private float _boostCD = 0;

    private bool _noFriction = false;
    private float _noFrictionTimer = 0;
    private float _noFrictionTime = 0;

    private bool _screenSpaceEffectenabled = false;
    private float _screenSpaceEffectTimer = 0;
    private float _screenSpaceEffectTime = 0;

    private bool _brokenEngineLeft = false;
    private bool _brokenEngineRight = false;
    private float _brokenEngineTimer = 0;
    private float _brokenEngineTime = 0;
    private float _brokenEngine = 0;
    private float _oldEngineValueLeft;
    private float _oldEngineValueRight;

    private ScreenspaceEffect _screenSpaceEffect;
    private float _startAngularDrag;

    [Header("Slow Effect Parameters")]
    private float SlowSpeedMultiplier = 3;

    private float SlowSpeedEffectMultiplier = 1;

    [SerializeField] private float SlowEffectRawTime = 2.5f;

    private bool _isSlowed;
    /// <summary>
    /// Seconds left on a slow hit, counted down on the fixed step in CalculateTerminalVelocity.
    /// </summary>
    private float _slowTimer;

    //Tuning Parameters
    public Vector3 HoverTuning = new Vector3(0.7998f, 0.0002f, 0.2f);

    public Vector3 VelTuning = new Vector3(0.5f, 0.0002f, 0.3f);
    public Vector3 TorqueTuning = new Vector3(0.5f, 0.0002f, 0.1f);
    public Vector3 PitchTorqueTuning = new Vector3(0.5f, 0.0002f, 0.1f);
    public Vector3 YawTuning = new Vector3(0.5f, 0.0002f, 0.1f);

    private PID _hoverPID;

    private PID _yawPID;
    private PID _velXPID;
    private PID _velYPID;

    //Display Parameters
    [SerializeField] [Header("Display Parameters")]
    private float PartLifeTime = 0.15f;

    [SerializeField] private float _partEngLifeTime;
    [SerializeField] private float PartLifeTimeOffset = 0.5f;
    [SerializeField] private float _breakParticleEmmisionRateMinimum = 10;
    [SerializeField] private float _breakParticleEmmisionRateMaximum = 50;
    [SerializeField] private float StrafeRollPower = 2f;
    [SerializeField] private float StrafeRollTimeMult = 2;
    private float _curPartLife;
    private float _strafeRollStartTime;
    private float _strafeRollTimer;
    private float _strafeRollStrength = 3.5f;
    private float _strafeRollStrengthMultiplier = 1f;
    private float _DefaultStrafeRollStrengthMultiplier = 0.5f;
    private bool _strafingLeft;
    private bool _isRolling;
    private bool _rollingLeft;
    private float _starfingStart;
    private Vector3 _strafeDirection = Vector3.zero;

    [SerializeField] private float ClickSoundCD = 0.1f;
    private float _clickSoundTimer = 0;

    public Color BoostColorExhaustLight = Color.red;

    private Color _normalColorExhaustLight = Color.blue;

    private VehicleVisuals _vVis;
    private OnShipUI _onShipUi;

    //components
    [SerializeField] [Header("Components Parameters")]
    private GameObject PSFL;

    [SerializeField] [Header("Components Parameters")]
    private GameObject PSFR;

    [SerializeField] [Header("Components Parameters")]
    private GameObject PSBL;

    [SerializeField] [Header("Components Parameters")]
    private GameObject PSBR;

    [SerializeField] [Header("Components Parameters")]
    private GameObject HeightSensor;

    [SerializeField] private GameObject PS_Engine_L;
    [SerializeField] private GameObject PS_Engine_R;

    [SerializeField] private ParticleSystem PS_Break_L;
    [SerializeField] private ParticleSystem PS_Break_R;

    [SerializeField] private GameObject LeftTrigger;
    [SerializeField] private GameObject RightTrigger;
    [SerializeField] private GameObject ShipBody;
    [SerializeField] private GameObject DustParticles;
    [SerializeField] private GameObject TrailParticles;
    [SerializeField] private GameObject ElectricParticles;
    [SerializeField] private float _dustParticlesForwardDistance = 5;
    private MotionBlur _boostBlurScript;
    [SerializeField] private ReflectionProbe _reflectionProbe;

    [SerializeField] private Light ExhaustLight1;

    private Light ExhaustLight2;

    private ParticleSystem.MainModule _exhaustPSsettingsL;
    private ParticleSystem.MainModule _exhaustPSsettingsR;
    [SerializeField] private AnimationCurve _boostColorCurve;

    private ParticleSystem.MinMaxGradient _normalExhaustParticleColor;

    private float _exhaustLightOnIntensity = 0;

    //Used fields
    private GameObject AttachedCamera;

    private CameraFollow _camF;

    private TriggerState _stateTL;
    private TriggerState _stateTR;
    private PlayerCollision _playerCollision;
    private Animator ShipRollAnimation;

    private SoundScript_Engine _engineAudioScript;

    private Transform ThisTransform;

    [Header("Track Parameters")]
    [SerializeField] private float MaxTrackDist = 100;

    [SerializeField] private float DeathPenaltyT = 2;

    private float _currTrackDist;

    private float _lastContactPercentage;
    private int _lastContactSplineIndex;
    private int _lastContactSubIndex;

    [SerializeField] private float _maxDetectionHeight = 20;
    private float _minDetectionHeight = 0.3f;

    //powerup timer
    private float _trapTimer = 0;

    private PlayerObjectConfiguration _playerObjectConfiguration;
    private float _trackPercentage;
    private Rigidbody _rigBod;

    public float Rightness
    {
        get { return _rightness; }
    }

    public float TrackPercentage
    {
        get { return _trackPercentage; }
    }

    private float pitchAngleOfFloor;
    private bool _hasFinished;
    private VehicleControl _vC;
    private int _playerID;

    private bool _hasRespawnedOnOverwrittenPosition = false;
    private bool _isRespawnPositionOverwritten;
    private bool _isRespawnRotationOverwritten;
    /// <summary>
    /// Counts Update frames the ship has been alive since the respawn override was set. Once it
    /// passes 10, the override is cleared.
    /// </summary>
    private int _isRespawnPositionOverwrittenCount;

    public string GroundTag { get; private set; }

    //AI
    [SerializeField] private bool _AI;

    private float _AIBaseLevel = 2.8f;
    private float _AILevelrangeFront = 2.0f;
    private float _AILevelrangeBack = 2.0f;
    private float _online_AIBaseLevel = 1.5f;
    private float _online_AILevelrangeFront = 1.0f;
    private float _online_AILevelrangeBack = 1.0f;
    private bool _isControlled = true;
    [SerializeField] private float _AIBoostMaxAngle = 35;
    private bool _AIBoostPossible;
    private float _AIBoostTimer = 0;
    [SerializeField] private float _AIBoostTime = 3;
    [SerializeField] private float _AIAirbreakAngle = 35;
    private float _AIBreakFactor = 3;
    [SerializeField] private float _AIBreakFactorMax = 10;
    [SerializeField] private float _AIBreakFactorMin; //not supported
    [SerializeField] private float _reactionSpeedMin = 20;
    [SerializeField] private float _reactionSpeedMax = 100;
    [SerializeField] private float _reactionSpeed;
    private AI_GenerateDirectionVector _directionVectorScript;

    private float horInput = 0;
    private float vertInput = 0;
    private float engL = 1;
    private float engR = 1;

    private float _AIStartReactionTime;
    [SerializeField] private float _startReactionTimeRange = 1;

    [SerializeField] private int _nrOfOldVectors = 5;
    [SerializeField] private float _MaxAngleDifferenceForEdges = 70;
    /// <summary>
    /// Index of the next ring-buffer slot in _oldFloorVectors. It wraps with modulo
    /// _nrOfOldVectors.
    /// </summary>
    private int _lastVectorIndex;

    private bool _isFalling = false;
    private float _fallTimer = 0;
    private bool isAfterFalling;

    private float _downForceTotalBoostEffect = 1;
    private float _trapTriggeredResetTimer;
    private bool _dontSnapAfterFalling;
    private ObjectManager _objectManager;
    private float _disableFrictionTimer;
    public string ZoneTag;
    private GameObject thisObject;
    /// <summary>
    /// Counts online steps in which a remote ship is snapped to its last known pose. Below 20 the
    /// snap is forced, and a non-zero last known position ends the count at once.
    /// </summary>
    private int nrOfFirstOnlineFrames = 0;

    /// <summary>
    /// -1 marks the cached forward speed as stale. SetUpStandardObjects resets it each step and
    /// GetSpeed fills it again.
    /// </summary>
    private float _returnValueSpeed = -1;
    private float _torqueEngineAcc_HorOffset;
    private float _torqueEngineAcc_NegHorOffset;
    private float _pitchPercentage;
    private float _rollPercentage;
    private bool _gameWasPauzed = false;
    private float _speedBeforePauze;
    private bool _gameWasPauzedLastFrame = false;
    private float _gameWasPauzedLastFrameTimer = 0;
    private float _previousFixedUpdateTime;
    private float _previousUpdateTime;
    /// <summary>
    /// True when this client runs the AI for this ship itself rather than following network
    /// positions. It is set by SetAIUnderMyControl, setOnlineAIOverwrite and Finish.
    /// </summary>
    private bool _AIOverwrite = false;
    private bool _onlineShipwasDisconnected = false;
    private bool _gravityBroken;
    private Vector3 _gravityBrokenDirection = Vector3.up;
    private float _strafeStartDuration = 0.02f;

    public bool DebugTurnOn;
    private float _breakingValue = 0;
    private float _breakingPercentage = 0;
    /// <summary>
    /// Set by OverwriteBreakingPercentage. Update uses it to keep _breakingPercentage for one more
    /// frame before clearing it.
    /// </summary>
    private bool _breakingIsOverwritten = false;


    private bool _shieldIsOn = false;
    private Color _shieldColor = Color.blue;
    private Color _shieldColorTrapHit = Color.green;

    private float debugTestHover;

    private bool StartBoost;

    private bool _startBoostHasFailed;
    private int frameswaited;

    [SerializeField] [Header("PickUpEffect")]
    private float _maxPickUpExposure = 1.1f;

    [SerializeField] private float _pickUpExposureTime = 0.7f;

    private bool _controlsAreInverted = false;
    private float _controlsAreInvertedTimer = 0;

    private ParticleSystem PS_Engine_L_Particle;
    private ParticleSystem PS_Engine_R_Particle;
    private ParticleSystem PSFL_Particle;
    private ParticleSystem PSFR_Particle;
    private ParticleSystem PSBL_Particle;
    private ParticleSystem PSBR_Particle;

    private List<int> _deathRaceFollowers;

    [SerializeField] [Header("PureRaceSettings")]
    private float _addPickupTimer = 5;

    private float _pureRaceTimer = 0;

    private void Awake()
    {
        // Nearly every other method reads ThisTransform, so it is cached as early as possible.
        ThisTransform = transform;
    }

    // Use this for initialization
    private void Start()
    {
        _objectManager = ObjectManager.Instance;
        _playerID = this.GetComponentInParent<PlayerID>().PlayerNumber;
        _vVis = GetComponent<VehicleVisuals>();
        _vContr = GetComponent<VehicleControl>();
        _rigBod = GetComponent<Rigidbody>();
        _onShipUi = GetComponentInChildren<OnShipUI>();
        _playerCollision = GetComponent<PlayerCollision>();
        _playerObjectConfiguration = GetComponentInParent<PlayerObjectConfiguration>();
        // Each PID receives its tuning vector's three components and the output limits -1 and 1.
        // Hover and Thrust then scale those outputs by their own maximum torques or accelerations.
        _hoverPID = new PID(HoverTuning.x, HoverTuning.y, HoverTuning.z, -1, 1);
        _pitchPID = new PID(PitchTorqueTuning.x, PitchTorqueTuning.y, PitchTorqueTuning.z, -1, 1);
        _rollPID = new PID(TorqueTuning.x, TorqueTuning.y, TorqueTuning.z, -1, 1);
        _yawPID = new PID(YawTuning.x, YawTuning.y, YawTuning.z, -1, 1);
        _velXPID = new PID(VelTuning.x, VelTuning.y, VelTuning.z, -1, 1);
        _velYPID = new PID(VelTuning.x, VelTuning.y, VelTuning.z, -1, 1);

        // Fills _forward, _up, _right and the speed cache, which the exhaust-light placement and
        // torque setup below rely on.
        SetUpStandardObjects();
        _deathRaceFollowers = new List<int>();

        _curPartLife = PartLifeTime;

        // World-space x distance from the ship origin to the right engine, used as the lever arm
        // for engine yaw torque.
        _horEngOffset = (PS_Engine_R.transform.position - transform.position).x;

        _vC = GetComponent<VehicleControl>();

        // GetTorque returns -pos * force * fixedDeltaTime, so the negative offset gives a positive
        // yaw value. With an offset of 1.5, acceleration 27.5 and a 0.02 step it is 0.825, and the
        // positive offset gives -0.825.
        _torqueEngineAcc_NegHorOffset = GetTorque(getEngineAcceleration(), -_horEngOffset);
        _torqueEngineAcc_HorOffset = GetTorque(getEngineAcceleration(), _horEngOffset);

        // Normalises engine torque so that one full engine contributes 0.84 before
        // TorqueMultiplier and DefaultTorqueMultiplier are applied.
        TorqueMultiplierEngines = 0.84f / _torqueEngineAcc_NegHorOffset;

        // Uses the engine acceleration and TerminalVelocity as they are at Start. Later calls to
        // SetEngineAccelerationMultiplier or SetTerminalVelocity do not recompute it.
        _drag = getEngineAcceleration() / TerminalVelocity;
        _startAngularDrag = _rigBod.angularDrag;
        _accHor = StrafeVelocity / StrafeAccTime;

        _stateTL = LeftTrigger.GetComponent<TriggerState>();
        _stateTR = RightTrigger.GetComponent<TriggerState>();

        // Only a controlled ship has a camera. For AI ships _camF and _boostBlurScript stay null,
        // which is why later camera calls check _isControlled or null first.
        if (_isControlled)
        {
            _camF = AttachedCamera.GetComponent<CameraFollow>();
            _boostBlurScript = _camF.gameObject.GetComponent<MotionBlur>();
        }

        // The inspector intensity is kept as the full-throttle brightness, and Thrust scales it by
        // each engine value.
        _exhaustLightOnIntensity = ExhaustLight1.intensity;

        PSFL_Particle = PSFL.GetComponent<ParticleSystem>();
        PSFR_Particle = PSFR.GetComponent<ParticleSystem>();
        PSBL_Particle = PSBL.GetComponent<ParticleSystem>();
        PSBR_Particle = PSBR.GetComponent<ParticleSystem>();
        PS_Engine_L_Particle = PS_Engine_L.GetComponent<ParticleSystem>();
        PS_Engine_R_Particle = PS_Engine_R.GetComponent<ParticleSystem>();

        // Splits the exhaust light into a pair one unit apart across the ship. The original moves
        // half a unit left, and a copy parented to it sits half a unit right, so Thrust can dim
        // each one with its own engine.
        float distance = 1;
        ExhaustLight1.transform.position -= _right * distance / 2;
        ExhaustLight1.intensity = 0;
        ExhaustLight2 = Instantiate(ExhaustLight1, ExhaustLight1.transform);
        ExhaustLight2.transform.position = ExhaustLight1.transform.position + _right * distance;
        ExhaustLight2.intensity = 0;

        _normalColorExhaustLight = ExhaustLight1.color;

        _exhaustPSsettingsL = PS_Engine_L_Particle.main;
        _exhaustPSsettingsR = PS_Engine_R_Particle.main;
        // Saved so HandleBoost can restore the exhaust colour after a boost ends.
        _normalExhaustParticleColor = _exhaustPSsettingsL.startColor;

        DustParticles.SetActive(false);
        TrailParticles.SetActive(false);
        ElectricParticles.SetActive(false);

        // All thruster particles start invisible. Thrust and UpdateThrustParticles set real
        // lifetimes once the race has started.
        PSFL_Particle.startLifetime = 0;
        PSFR_Particle.startLifetime = 0;
        PSBL_Particle.startLifetime = 0;
        PSBR_Particle.startLifetime = 0;
        PS_Engine_L_Particle.startLifetime = 0;
        PS_Engine_R_Particle.startLifetime = 0;

        ExhaustParticleColor = PS_Engine_L_Particle.startColor;




        ShipRollAnimation = ShipBody.GetComponent<Animator>();

        _directionVectorScript = GetComponent<AI_GenerateDirectionVector>();
        _reactionSpeed = _reactionSpeedMax;


        // Sized from the inspector value at Start, so changing _nrOfOldVectors later does not
        // resize the buffer.
        _oldFloorVectors = new Vector3[_nrOfOldVectors];

        _engineAudioScript = GetComponent<SoundScript_Engine>();
        GroundTag = string.Empty;
        thisObject = gameObject;


        // Random delay of up to _startReactionTimeRange seconds before an AI ship steers or opens
        // its engines.
        _AIStartReactionTime = UnityEngine.Random.Range(0, _startReactionTimeRange);

        if (AttachedCamera != null)
        {
            _screenSpaceEffect = AttachedCamera.GetComponent<ScreenspaceEffect>();
        }
        if (_screenSpaceEffect != null)
        {
            _screenSpaceEffect.SetStrengthPercentage(0);
        }

        // Player 0 keeps the default AI levels. Every other player reads BotsStats at index
        // playerID - 1.
        if (_playerID > 0)
        {
            _AIBaseLevel = GameSetupScript.Instance.BotsStats[_playerID - 1].BaseLevel;
            _AILevelrangeFront = GameSetupScript.Instance.BotsStats[_playerID - 1].InfrontRange;
            _AILevelrangeBack = GameSetupScript.Instance.BotsStats[_playerID - 1].BehindRange;
        }

        // Brake particles are stopped for AI ships, though Thrust still writes their emission
        // rates.
        if (_AI)
        {
            PS_Break_L.Stop();
            PS_Break_R.Stop();
        }
    }

    private void FixedUpdate()
    {
        PhysicsUpdate();
    }

    /// <summary>
    /// Runs one physics step. In the main branch, effect timers and _tvel are updated by
    /// HandleInteractions, HandleBoost and Hover before Thrust applies engine forces.
    /// </summary>
    private void PhysicsUpdate()
    {
        if (GameSetupScript.Instance.OnlineMode)
        {
            if (GameManager.Instance.CountdownIsStarted || GameManager.Instance.GameIsStarted)
            {
                // The controlled ship publishes its transform and the input package every step
                // while the countdown or the race is running.
                if (GameManager.Instance.IsControlledPlayer(_playerID))
                {
                    GameSparksMessages.Instance.SavePLayerTransform();

                    GameSparksMessages.Instance.SendInput(_inputPak, _playerID);
                }
                else
                {
                    // A ship not controlled by this client is switched to AI driving once: it is
                    // placed at its last network pose with zero velocity.
                    if (!_AI)
                    {
                        _AI = true;
                        ThisTransform.position = GameSparksMessages.Instance.GetLastknownPosition(_playerID);
                        ThisTransform.rotation = GameSparksMessages.Instance.GetLastknownRotation(_playerID);
                        SetSpeedVector(Vector3.zero);
                    }
                }
            }

            // Takes over the AI for this ship when the network says this client owns it.
            // _AIOverwrite turns this into a one-time switch.
            if (GameSparksMessages.Instance.IsThisAIUnderMyControl(_playerID) && !_AIOverwrite)
            {
                SetAIUnderMyControl();
            }
        }
        // Before the race starts, a remote ship is pinned every step. It goes to its last network
        // pose if that is within 40 units of its start location, otherwise to the start pose, and
        // no forces run.
        if (GameSetupScript.Instance.OnlineMode && !_AIOverwrite && !GameManager.Instance.IsControlledPlayer(_playerID) && !GameManager.Instance.GameIsStarted)
        {
            if ((_objectManager.PlayerStartLocations[_playerID] - GameSparksMessages.Instance.GetLastknownPosition(_playerID)).magnitude < 40)
            {
                ThisTransform.position = GameSparksMessages.Instance.GetLastknownPosition(_playerID);
                ThisTransform.rotation = GameSparksMessages.Instance.GetLastknownRotation(_playerID);
            }
            else
            {
                ThisTransform.position = _objectManager.PlayerStartLocations[_playerID];
                ThisTransform.rotation = _objectManager.PlayerStartRotation[_playerID];
            }
            return;
        }

        if (GameManager.Instance.GameIsStarted)
        {
            _trackPercentage = _objectManager.RaceTrackManager.GetPlayerTrackPercentage(_playerID);
        }

        // On the first paused step the forward speed is stored. It is reapplied on resume and
        // returned by GetSpeed while paused.
        if (!GameManager.Instance.GameOver && GameManager.Instance.GameIsPaused && !_gameWasPauzed)
        {
            _gameWasPauzed = true;
            _speedBeforePauze = _returnValueSpeed;
        }
        // Full simulation runs when the game is unpaused and either started or, online, this is a
        // network-followed AI, and the ship is alive and unfinished. Finished AI ships also keep
        // simulating.
        if ((!GameManager.Instance.GameIsPaused && (GameManager.Instance.GameIsStarted || (GameSetupScript.Instance.OnlineMode && _AI && !_AIOverwrite)) && (!_hasFinished && _playerCollision.Alive)) || (_hasFinished && _AI))
        {
            _rigBod.isKinematic = false;
            if (_gameWasPauzed)
            {
                _gameWasPauzed = false;
                // Reapplies the stored forward speed along the ship's current facing as an instant
                // velocity change.
                _rigBod.AddForce(ThisTransform.forward * _speedBeforePauze, ForceMode.VelocityChange);
            }
            SetUpStandardObjects();

            if (_AI)
            {
                if (_AIStartReactionTime > 0)
                {
                    _AIStartReactionTime -= Time.deltaTime;
                }
                // The AI level is retuned every step from RaceTrackManager's relative distance
                // value for this ship.
                AdaptAI(_objectManager.RaceTrackManager.GetRelativeDistancePercentage(_playerID, 0));
                //resetting _vibration control

                _vC.SetControllerVibration(0, 0);
                // Positive engine gain for this step. It becomes negative below when the AI has to
                // turn sharply, so the engine on the turning side drops.
                var reaction = _reactionSpeed * Time.deltaTime;
                Vector3 direction = _directionVectorScript.GetDirectionVector(_playerID, _AIOverwrite);

                // During the countdown or race, a network-followed ship does not steer toward this
                // vector. The vector is used to correct position and velocity instead.
                if (GameSetupScript.Instance.OnlineMode && !_AIOverwrite && GameManager.Instance.CountdownIsStarted)
                {
                    // A short vector, a race not yet started, or the first three seconds of race
                    // time pin the ship to its last network pose with zero velocity.
                    if (direction.magnitude < 8 || !GameManager.Instance.GameIsStarted || GameManager.Instance.RaceTime < 3)
                    {
                        direction = Vector3.zero;
                        ThisTransform.position = GameSparksMessages.Instance.GetLastknownPosition(_playerID);
                        ThisTransform.rotation = GameSparksMessages.Instance.GetLastknownRotation(_playerID);
                        SetSpeedVector(direction);

                        return;
                    }

                    // The ship is snapped instead of steered when the vector is longer than 2.5
                    // times the last network speed (clamped to at least 150, so speed 40 gives 150
                    // and speed 100 gives 250), or during the first 20 online steps.
                    if (direction.magnitude >
                        Mathf.Clamp(
                            GameSparksMessages.Instance.GetLatestSpeed(_playerID) * 2.5f, 150, 100000) || !GameManager.Instance.CountdownIsStarted || nrOfFirstOnlineFrames < 20)
                    {
                        ThisTransform.rotation = Quaternion.LookRotation(direction);

                        // Re-bases the vector onto the snapped position so it still ends at the
                        // same point, then uses it as the new velocity.
                        direction -= GameSparksMessages.Instance.GetLastknownPosition(_playerID) - ThisTransform.position;
                        ThisTransform.position = GameSparksMessages.Instance.GetLastknownPosition(_playerID);
                        SetSpeedVector(direction);

                        if (nrOfFirstOnlineFrames < 20 && GameManager.Instance.CountdownIsStarted)
                        {
                            nrOfFirstOnlineFrames++;
                        }


                        Debug.LogError("[VehicleBehaviour|Update] NonControlled reset-> to far");

                        // Once a real network position exists, the snapping grace period ends
                        // immediately.
                        if (GameSparksMessages.Instance.GetLastknownPosition(_playerID) != Vector3.zero)
                        {
                            nrOfFirstOnlineFrames = 20;
                        }
                        return;
                    }
                    // Within range only the speed magnitude is matched; SetSpeed keeps the current
                    // heading.
                    SetSpeed(direction);
                }
                else if (GameSetupScript.Instance.OnlineMode && !_AIOverwrite && !GameManager.Instance.CountdownIsStarted && !GameManager.Instance.GameIsStarted)
                {
                    direction = Vector3.zero;
                    ThisTransform.position = _objectManager.PlayerStartLocations[_playerID];
                    ThisTransform.rotation = _objectManager.PlayerStartRotation[_playerID];
                    SetSpeedVector(direction);
                    return;
                }

                float angleToTurn = Vector3.Angle(direction, _rigBod.velocity);

                // Beyond the airbrake angle the reaction becomes negative, so the engine on the
                // turning side is cut instead of raised.
                if (angleToTurn > _AIAirbreakAngle)
                {
                    reaction = -_reactionSpeed * Time.deltaTime;
                }

                // A boost is only considered when the velocity already points within
                // _AIBoostMaxAngle of the target.
                if (angleToTurn < _AIBoostMaxAngle)
                {
                    _AIBoostPossible = true;
                }
                else
                {
                    _AIBoostPossible = false;
                }

                // The negated triple product is positive when the target lies to the ship's right.
                // For direction equal to _right, Cross(right, forward) is -up, which gives +1.
                // horInput then steps toward +1, the right engine moves by reaction, and the left
                // engine recovers toward 1.
                if (-Vector3.Dot(Vector3.Cross(direction, _forward), _up) > 0)
                {
                    if (horInput < 1)
                    {
                        horInput += _reactionSpeed * Time.deltaTime;
                    }
                    else
                    {
                        horInput = 1;
                    }

                    engR += reaction;
                    if (engL < 1)
                    {
                        engL += _reactionSpeed * Time.deltaTime;
                    }
                }
                else
                {
                    if (horInput > -1)
                    {
                        horInput -= _reactionSpeed * Time.deltaTime;
                    }
                    else
                    {
                        horInput = -1;
                    }

                    engL += reaction;
                    if (engR < 1)
                    {
                        engR += _reactionSpeed * Time.deltaTime;
                    }
                }
                // Engine values are kept in 0..1 and steering in -1..1 after the stepwise changes
                // above.
                if (engL > 1)
                {
                    engL = 1;
                }
                else if (engL < 0)
                {
                    engL = 0;
                }

                if (engR > 1)
                {
                    engR = 1;
                }
                else if (engR < 0)
                {
                    engR = 0;
                }

                if (horInput > 1)
                {
                    horInput = 1;
                }
                if (horInput < -1)
                {
                    horInput = -1;
                }

                // During the start delay, or with no target, steering is held at zero. Engines are
                // zeroed later, after interactions have run.
                if (_AIStartReactionTime > 0 || direction.magnitude < 0.01f)
                {
                    horInput = 0;
                }

                // Both AI decisions are written into the input package so anything reading it sees
                // the AI's choice. They are evaluated again for HandleInteractions.
                _inputPak.boost = AI_Boost();

                _inputPak.env = AI_TriggerTrap();

                HandleInteractions(AI_Boost(), AI_TriggerTrap());
                HandleWalls();
                HandleBoost();
                SlipStreamEffect();

                _inputPak.horInput = horInput;
                Hover(horInput);

                float breaking = 0;
                // Braking starts when the time needed to turn (angle divided by MaxAngVel in
                // degrees per second) exceeds the time to reach the next target. For example, 60
                // degrees with MaxAngVel 2 needs about 0.52 s; 50 units at speed 200 take 0.25 s,
                // so breaking becomes 0.27 times _AIBreakFactor.
                if (angleToTurn / (MaxAngVel * RadToDeg) >
                    _directionVectorScript.GetDistanceToNextTarget() / GetSpeed())
                {
                    breaking = angleToTurn / (MaxAngVel * RadToDeg) -
                               (_directionVectorScript.GetDistanceToNextTarget() / GetSpeed());
                    breaking *= _AIBreakFactor;
                }

                if (_AIStartReactionTime > 0 || direction.magnitude < 0.01f)
                {
                    horInput = 0;
                    engL = 0;
                    engR = 0;
                }

                _inputPak.engL = engL;
                _inputPak.engR = engR;
                _inputPak.vertInput = vertInput;
                _inputPak.breaking = breaking;
                Thrust(engL, engR, horInput, vertInput, breaking);
                CapTerminalVelocity();
                HandleTrack();
            }
            else
            {
                // Player ships apply the stored input package. Here the slipstream comes after
                // Thrust, while in the AI branch it runs before Hover.
                HandleInteractions(_inputPak.boost, _inputPak.env);
                HandleWalls();
                HandleBoost();
                Hover(_inputPak.horInput);
                Thrust(_inputPak.engL, _inputPak.engR, _inputPak.horInput, _inputPak.vertInput, _inputPak.breaking);
                SlipStreamEffect();
                CapTerminalVelocity();
                HandleTrack();
            }

            // Clears the post-pause flag once its 0.2 s grace timer has run out.
            // HandleInteractions ignores the boost button while the flag is set.
            if (_gameWasPauzedLastFrame && _gameWasPauzedLastFrameTimer <= 0)
            {
                _gameWasPauzedLastFrame = false;
                _gameWasPauzedLastFrameTimer = 0;
            }
            else if (_gameWasPauzedLastFrameTimer > 0)
            {
                _gameWasPauzedLastFrameTimer -= Time.fixedDeltaTime;
            }
        }
        else if (!GameManager.Instance.GameIsPaused && !GameManager.Instance.GameIsStarted && GameManager.Instance.EverythingLoadedIn && !_hasFinished && _playerCollision.Alive)
        {
            // Loaded but not yet started: the ship hovers with zero inputs so it settles at its
            // start position.
            _rigBod.isKinematic = false;
            SetUpStandardObjects();
            Hover(0);
            Thrust(0, 0, 0, 0, 0);
        }
        else
        {
            // In every other state the body is frozen as kinematic and the post-pause grace period
            // is armed.
            _rigBod.useGravity = false;
            _rigBod.isKinematic = true;
            _gameWasPauzedLastFrame = true;
            _gameWasPauzedLastFrameTimer = 0.2f;
        }


        // The start-boost window is checked on every step while loaded and waiting for the start.
        if (!GameManager.Instance.GameIsPaused && !GameManager.Instance.GameIsStarted &&
            GameManager.Instance.EverythingLoadedIn && !_hasFinished && _playerCollision.Alive)
        {
            VehicleBoostAtStart();
        }
    }

    /// <summary>
    /// Frame-time side of the ship: network position upkeep, thruster particles, and countdowns for
    /// the timed effects set by the public effect methods.
    /// </summary>
    private void Update()
    {
        if (GameSetupScript.Instance.OnlineMode && !GameManager.Instance.GameIsStarted && GameManager.Instance.IsControlledPlayer(_playerID))
        {
            GameSparksMessages.Instance.DebugApplyOffset(Time.deltaTime);
        }
        if (GameSetupScript.Instance.OnlineMode && !GameManager.Instance.GameIsPaused)
        {
            if (_isControlled)
            {
                GameSparksMessages.Instance.DebugApplyOffset(Time.deltaTime);
            }
            else if (GameSparksMessages.Instance.IsThisAIUnderMyControl(_playerID))
            {
                if (GameManager.Instance.GameIsStarted || GameManager.Instance.CountdownIsStarted)
                {
                    GameSparksMessages.Instance.SetAIPosition(_playerID);
                }
            }
        }
        _previousUpdateTime = Time.timeSinceLevelLoad;

        // Uses the pitch and roll PID outputs stored by the last Hover call.
        UpdateThrustParticles(_pitchPercentage, _rollPercentage);

        // The effect strength fades linearly from 1 to 0 over the duration passed to
        // EnableScreenSpaceEffect. With a 2 s duration and 0.5 s left, it is 0.25.
        if (_screenSpaceEffectenabled)
        {
            _screenSpaceEffectTimer -= Time.deltaTime;
            if (_screenSpaceEffect != null)
            {
                _screenSpaceEffect.SetStrengthPercentage(_screenSpaceEffectTimer/_screenSpaceEffectTime);
            }
            if (_screenSpaceEffectTimer <= 0)
            {
                _screenSpaceEffectenabled = false;
            }
        }

        if (_noFriction)
        {
            _noFrictionTimer -= Time.deltaTime;
            if (_noFrictionTimer <= 0)
            {
                _noFriction = false;
            }
        }

        // Both sides share one timer, so a second SetEngineBroken call restarts it for both
        // engines.
        if (_brokenEngineLeft || _brokenEngineRight)
        {
            _brokenEngineTimer -= Time.deltaTime;
            if (_brokenEngineTimer <= 0)
            {
                _brokenEngineLeft = false;
                _brokenEngineRight = false;
            }
        }

        // The respawn override counts only frames in which the ship is alive, so it lasts until
        // roughly ten frames after the next respawn.
        if (_isRespawnPositionOverwritten && _playerCollision.Alive)
        {
            _isRespawnPositionOverwrittenCount++;
            if (_isRespawnPositionOverwrittenCount > 10)
            {
                _isRespawnPositionOverwritten = false;
                _isRespawnRotationOverwritten = false;
            }
        }

        // Set when GetRespawnPosition returned the override. The next frame asks the track manager
        // to recompute this ship's spline location.
        if (_hasRespawnedOnOverwrittenPosition)
        {
            _hasRespawnedOnOverwrittenPosition = false;
            Debug.Log("[VehicleBehaviour| recalculateSplineLocation player " + _playerID);
            RecalculateSplineLocation();
        }

        // A set braking percentage is kept through the first Update after
        // OverwriteBreakingPercentage and cleared on the next one, unless it is set again in
        // between.
        if (!_breakingIsOverwritten && _breakingPercentage > 0)
        {
            _breakingPercentage = 0;
        }
        else
        {
            _breakingIsOverwritten = false;
        }
        if (GameManager.Instance.GameIsPaused || GameManager.Instance.GameIsPausedOnline)
        {
            _gameWasPauzedLastFrame = true;
            _gameWasPauzedLastFrameTimer = 0.2f;
        }

        if (_controlsAreInvertedTimer > 0)
        {
            _controlsAreInvertedTimer -= Time.deltaTime;
            if (_controlsAreInvertedTimer <= 0)
            {
                _controlsAreInverted = false;
            }
        }
    }

    /// <summary>
    /// Start-boost timing. Holding full throttle while the absolute countdown value lies between
    /// StartBoostValue.y and StartBoostValue.x arms StartBoost. Full throttle outside that window
    /// marks the attempt failed, and only releasing the throttle to 0 clears the failure.
    /// HandleInteractions later fires the armed boost.
    /// </summary>
    private void VehicleBoostAtStart()
    {
        if (_vContr.GetThrottle() >= 1)
        {
            float sinceCDtime = Mathf.Abs(GameManager.Instance.GetCountDownValue());
            if (!_startBoostHasFailed && sinceCDtime < GameSetupScript.Instance.StartBoostValue.x && sinceCDtime > GameSetupScript.Instance.StartBoostValue.y)
            {

                Debug.Log("Boummmm");

                StartBoost = true;
            }
            else
            {
                _startBoostHasFailed = true;
            }
        }
        else if (_vContr.GetThrottle() <= 0)
        {
            _startBoostHasFailed = false;
            StartBoost = false;
        }
    }

    /// <summary>
    /// While grounded, stores the track position that GetDeathInfo later returns, so during a fall
    /// the last grounded values are kept.
    /// </summary>
    private void HandleTrack()
    {
        if (!_isFalling)
        {
            _lastContactPercentage = _trackPercentage;
            _lastContactSplineIndex = _objectManager.RaceTrackManager.GetPlayerSplineIndex(_playerID);
            _lastContactSubIndex = _objectManager.RaceTrackManager.GetPlayerSubSplineIndex(_playerID);

            // Wraps the percentage once into 0..1: -0.05 becomes 0.95 and 1.02 becomes 0.02.
            if (_lastContactPercentage < 0)
            {
                _lastContactPercentage += 1;
            }
            if (_lastContactPercentage > 1)
            {
                _lastContactPercentage -= 1;
            }
        }
    }

    /// <summary>
    /// Checks in order: an explicit override (which also flags a spline recalculation); then, for
    /// online ships run by another client, the position given to SetOnlineRespawnPosition;
    /// otherwise the track manager's spot raised HovHeight along its up vector.
    /// </summary>
    public Vector3 GetRespawnPosition()
    {
        if (_isRespawnPositionOverwritten)
        {
            _hasRespawnedOnOverwrittenPosition = true;
            return _overwriteRespawnPosition;
        }
        else  if (GameSetupScript.Instance.OnlineMode && !GameManager.Instance.IsControlledPlayer(_playerID) && !GameSparksMessages.Instance.IsThisAIUnderMyControl(_playerID))
        {
            Debug.Log("[VehicleBehaviour|GetRespawnPosition] onlineValue");
            return _onlineRespawnPosition;
        }
        else
        {
            Vector3 respawnUp = new Vector3();
            Debug.Log("[VehicleBehaviour|GetRespawnPosition] offlineValue");

            Vector3 position = _objectManager.RaceTrackManager.GetRespawnPosition(_playerID, ref respawnUp);
            return position + respawnUp * HovHeight;
        }
    }
    public bool hasRespawnRotation()
    {
        return _isRespawnRotationOverwritten;
    }

    /// <summary>
    /// Returns identity when no rotation override is set; callers can check hasRespawnRotation
    /// first.
    /// </summary>
    public Quaternion GetRespawnRotation()
    {
        if (_isRespawnRotationOverwritten)
        {
            return _overwriteRespawnRotation;
        }
        else return Quaternion.identity;
    }

    public void SetOnlineRespawnPosition(Vector3 position)
    {
        _onlineRespawnPosition = position;
    }

    public void ResetOnlinePosition()
    {
        ThisTransform.position = GameSparksMessages.Instance.GetLastknownPosition(_playerID);
        ThisTransform.rotation = GameSparksMessages.Instance.GetLastknownRotation(_playerID);
    }

    /// <summary>
    /// Sets controller vibration from wall contact, proportional to the velocity fraction on each
    /// touching side, or a fixed 0.2 on both while a boost is running. _curFric becomes that sum
    /// clamped to 1, times Friction.
    /// </summary>
    private void HandleWalls()
    {
        _torqueYawOff = 0;
        _strafeOff = 0;
        float lp = 0;
        float rp = 0;
        if (WallColL)
        {
            lp = GetVelocityPercentage();
            _strafeOff = 1;
        }
        if (WallColR)
        {
            rp = GetVelocityPercentage();
            _strafeOff = -1;
        }
        _vContr.SetControllerVibration(!_forceVib ? lp : 0.2f, !_forceVib ? rp : 0.2f);

        _curFric = Mathf.Clamp01(lp + rp) * Friction;
        _strafeOff = 0;
        _torqueYawOff = 0;
    }

    /// <summary>
    /// Handles the visual side of boosting. Outside a pad the boost timer runs down; inside a pad
    /// it holds, and a click sound repeats every ClickSoundCD seconds.
    /// </summary>
    private void HandleBoost()
    {
        _clickSoundTimer -= Time.deltaTime;

        if (!_inBP)
        {
            if (_bpTimer > 0)
            {
                _bpTimer -= Time.fixedDeltaTime;
                _forceVib = true;

                if (_isControlled)
                {
                    _camF.EnableNarrowFOV(true);
                    if (_boostBlurScript != null && !GameSetupScript.Instance.DisableMotionBlur)
                    {
                        _boostBlurScript.enabled = true;
                        // Blur tracks the remaining boost fraction but stays within 0.6..0.8: a
                        // full timer gives 0.8, and anything under 60% left gives 0.6.
                        _boostBlurScript.blurAmount = Mathf.Clamp(_bpTimer / BP_Time, 0.6f, 0.8f);
                    }

                    // The exhaust colour moves from the normal toward the boost colour by
                    // _boostColorCurve evaluated at the remaining fraction.
                    var curColor = Color.Lerp(ExhaustParticleColor, BoostExhaustParticleColor, _boostColorCurve.Evaluate( (_bpTimer / BP_Time)));
                    _exhaustPSsettingsL.startColor = curColor;
                    _exhaustPSsettingsR.startColor = curColor;

                    ExhaustLight1.color = BoostColorExhaustLight;
                    ExhaustLight2.color = BoostColorExhaustLight;
                }
            }
            else
            {
                _forceVib = false;
                if (_isControlled)
                {
                    _camF.EnableNarrowFOV(false);
                    if (_boostBlurScript != null)
                    {
                        _boostBlurScript.enabled = false;
                    }
                }
                // With no boost left, the exhaust particles and lights go back to the colours
                // saved in Start.
                _exhaustPSsettingsL.startColor = _normalExhaustParticleColor;
                _exhaustPSsettingsR.startColor = _normalExhaustParticleColor;
                ExhaustLight1.color = _normalColorExhaustLight;
                ExhaustLight2.color = _normalColorExhaustLight;
            }
        }
        else
        {
            if (_clickSoundTimer < 0)
            {
                AudioManager.Instance.PlayClickSound(_playerID);
                _clickSoundTimer = ClickSoundCD;

            }
        }
    }

    /// <summary>
    /// Handles strafe rolls, hover height and floor alignment in one pass. It also refreshes _tvel
    /// through CalculateTerminalVelocity, which Thrust reads later in the same step.
    /// </summary>
    private void Hover(float horInput)
    {
        if (_strafeRollTimer > 0)
        {
            _strafeRollTimer -= Time.deltaTime;

            // Lateral speed along the strafe axis is pushed toward StrafeVelocity for the first
            // _strafeStartDuration (0.02 s) and toward 0 after that, so a roll is a short kick
            // followed by a braking phase. At zero lateral speed with strength 3.5, the kick is
            // 300 * 3.5 = 1050 as acceleration.
            float curVel = Vector3.Dot(_strafeDirection.normalized, _rigBod.velocity);
            float goal;
            if (_starfingStart > 0)
            {
                _starfingStart -= Time.deltaTime;
                goal = 1;
            }
            else
            {
                goal = 0;
            }


            var goalVelocity = goal * StrafeVelocity;
            _velXPID.Seek(goalVelocity, curVel);
            float acceleration = goalVelocity - curVel;

            // _strafeDirection is replaced by the applied force vector; the next step reads only
            // its normalized direction.
            _strafeDirection = _strafeDirection.normalized * acceleration * _strafeRollStrength;
            if (_playerCollision.Alive)
            {
                _rigBod.AddForce(_strafeDirection, ForceMode.Acceleration);
            }



            // The Animator bools set in StartStrafeRoll are cleared from the first Hover step of
            // the roll onward.
            if (_isRolling)
            {
                if (_strafingLeft)
                {
                    ShipRollAnimation.SetBool("IsLeftTriggered", false);
                }
                else
                {
                    ShipRollAnimation.SetBool("IsRightTriggered", false);
                }
            }
        }

        CalculateTerminalVelocity();

        RaycastHit hit;
        float _heightAddon2 = 0f;

        if (_isFalling)
            _dontSnapAfterFalling = true;

        if (!_AI || (_AI && _frameCounterTest == 0))
        {
            // Height is measured from HeightSensor to the hit point. The hit normal goes into the
            // ring buffer and the collider tag becomes GroundTag. Nothing within
            // _maxDetectionHeight, or broken gravity, counts as airborne.
            if (Physics.Raycast(HeightSensor.transform.position, -ThisTransform.up, out hit, _maxDetectionHeight - _heightAddon2, _layerMask) && !_gravityBroken)
            {
                _height = (HeightSensor.transform.position - hit.point).magnitude;
                DustParticles.transform.position = hit.point - transform.forward * _dustParticlesForwardDistance + transform.up * 0.5f;
                _floorVec = hit.normal;
                _floorVec.Normalize();
                _oldFloorVectors[_lastVectorIndex] =_floorVec;
                _lastVectorIndex = (_lastVectorIndex + 1) % _nrOfOldVectors;
                GroundTag = hit.collider.tag;
            }
            else
            {
                // Airborne values: height at maximum and the floor straight up, which sends the
                // step into the falling branch below.
                _height = _maxDetectionHeight;
                _floorVec = Vector3.up;
                GroundTag = string.Empty;

            }
        
        }

        _frameCounterTest++;
        if (_frameCounterTest >= 1)
        {
            _frameCounterTest = 0;
        }
        
        // Compares the new normal with the oldest buffered one. A change of more than
        // _MaxAngleDifferenceForEdges (70 by default) within a few steps is treated as running off
        // an edge, so the ship falls instead of snapping onto the new surface.
        if (Vector3.Angle(_floorVec, _oldFloorVectors[_lastVectorIndex]) > _MaxAngleDifferenceForEdges)
        {
            _height = _maxDetectionHeight;
            _floorVec = Vector3.up;
        }

        if(_gravityBroken)
        {
            _floorVec = _gravityBrokenDirection;
        }

        // PID output in -1..1 comparing the target HovHeight with the measured height. It also
        // scales the corner thruster particle lifetime.
        float DirMultiplier = _hoverPID.Seek(HovHeight, _height);

        _curPartLife = PartLifeTime * DirMultiplier;

        Vector3 force = _floorVec * HovThruAcc * DirMultiplier;

        // After a fall, the downward hover pull is suppressed until the PID first asks for an
        // upward push, so the ship is not pulled hard onto the surface.
        if (_dontSnapAfterFalling && DirMultiplier < 0)
        {
            force = Vector3.zero;
        }
        else if (_dontSnapAfterFalling && DirMultiplier > 0)
        {
            _dontSnapAfterFalling = false;
        }

        // Below 0.3 units, the velocity component into the floor is removed and the ship is lifted
        // back up to 0.3.
        if (_height < _minDetectionHeight)
        {
            _rigBod.AddForce(_floorVec * Vector3.Dot(GetSpeedVector(), -_floorVec.normalized), ForceMode.VelocityChange);
            ThisTransform.position = ThisTransform.position + ThisTransform.up * (_minDetectionHeight - _height);
        }

        if (_height < _maxDetectionHeight)
        {
            _rigBod.AddForce(force, ForceMode.Acceleration);
            // A second acceleration along the floor normal, proportional to height and to
            // _hoverGravity, is added whenever ground is within range.
            _rigBod.AddForce(-_floorVec * _hoverGravity * Mathf.Pow(_height, 1), ForceMode.Acceleration);
            // A fall longer than 0.4 s arms the landing effect. It fires once the ship is within
            // 1.5 * HovHeight of the floor (7.5 with the default), and only a ship with a camera
            // shakes and plays the sound.
            if (_isFalling && _fallTimer > 0.4f)
                isAfterFalling = true;

            _isFalling = false;
            if (isAfterFalling && _height < 1.5f * HovHeight)
            {
                //camera shake, ground hit sound

                if (_camF != null)
                {
                    _camF.StartShake(0, 1, 0, 2, 0, 0, 15, 3, 0, 0, 0, 0, 0);
                    AudioManager.Instance.PlayGroundHitSound(_playerID, GroundTag);
                }

                isAfterFalling = false;

            }
        }
        else
        {
            if (!_isFalling)
            {

                // The fall timer starts at the first airborne step and grows until ground is found
                // again.
                _isFalling = true;
                _fallTimer = 0;

            }
            _fallTimer += Time.deltaTime;

            _rigBod.AddForce(-_floorVec * _fallingGravity, ForceMode.Acceleration);
        }

        Vector3 eulerAngles = transform.rotation.eulerAngles;

        if (_isControlled)
        {
            _camF.Roll = eulerAngles.z;
        }

        // Splits the floor normal into signed components along the ship's right, up and forward
        // axes.
        float xdir = Vector3.Project(_floorVec.normalized, _right).magnitude*Mathf.Sign(Vector3.Dot(_floorVec.normalized, _right));
        float ydir = Vector3.Project(_floorVec.normalized, _up).magnitude*Mathf.Sign(Vector3.Dot(_floorVec.normalized, _up));
        float zdir = Vector3.Project(_floorVec.normalized, _forward).magnitude*Mathf.Sign(Vector3.Dot(_floorVec.normalized, _forward));

        // Signed tilt of the floor relative to the ship: pitch comes from the normal's up-forward
        // part, roll from its up-right part. A floor parallel to the ship gives 0 for both.
        float pitchAngleOfFloor = Mathf.Sign(zdir)*Vector3.Angle(ydir*_up + zdir*_forward, _up); // zAxis 
        float rollAngleOfFloor = -Mathf.Sign(xdir)*Vector3.Angle(xdir*_right + ydir*_up, _up); // xAxis

        // Steering banks the target: full horInput 1 shifts the roll goal by -MaxAngle, which is
        // -30 degrees by default.
        rollAngleOfFloor += horInput * MaxAngle * -1;
        // Each PID seeks its angle from 0. Pitch torque is dropped when the floor is more than 60
        // degrees off in either direction.
        float pitchPower = _pitchPID.Seek(pitchAngleOfFloor, 0);
        float rollPower = _rollPID.Seek(rollAngleOfFloor, 0);
        if (pitchAngleOfFloor > 60 || pitchAngleOfFloor < -60)
        {
            pitchPower = 0;
        }

        _rigBod.AddRelativeTorque(pitchPower * MaxTorquePitch, 0, rollPower * MaxTorqueRoll,
            ForceMode.Acceleration);

        // Stored for UpdateThrustParticles, which runs in Update.
        _pitchPercentage = pitchPower;
        _rollPercentage = rollPower;
    }

    /// <summary>
    /// Applies engine forces, yaw control, sideways grip, braking and the related visuals for one
    /// step. engL and engR are 0..1 engine values, and each adds its own forward push, so both at 1
    /// give twice the net acceleration.
    /// </summary>
    private void Thrust(float engL, float engR, float horInput, float verInput, float breaking)
    {
        // Braking is ignored while a boost is running.
        if (_bpTimer > 0)
        {
            breaking = 0;
        }

        _breakingValue = 0;
        // A broken engine is capped at 1 - timer/time, which rises from 0 to 1 as the effect wears
        // off: a duration of 4 with 3 s left caps it at 0.25. If either engine ends below 0.2,
        // braking becomes 1 - (engL + engR).
        if (_brokenEngineLeft || _brokenEngineRight)
        {
            float leftOld = Mathf.Lerp(_oldEngineValueLeft, UnityEngine.Random.Range(0f, 1f), 0.7f);
            _oldEngineValueLeft = leftOld;
            float rightOld = Mathf.Lerp(_oldEngineValueRight, UnityEngine.Random.Range(0f, 1f), 0.7f);
            _oldEngineValueRight = rightOld;


            if (_brokenEngineLeft)
            {
                engL = Mathf.Clamp(engL, 0, 1 - (_brokenEngineTimer / _brokenEngineTime));
            }
            if(_brokenEngineRight)
            {
                engR = Mathf.Clamp(engR, 0, 1 - (_brokenEngineTimer / _brokenEngineTime));
            }

            if(engL < 0.2f || engR < 0.2)
            {
                breaking = 1 - (engL + engR);
            }
        }
        // A braking override acts as a floor: a percentage of 0.4 turns a braking value of 0.1
        // into 0.4.
        if (_breakingPercentage > 0)
        {
            breaking = Mathf.Clamp(breaking, _breakingPercentage, 1);
        }
        // The braking force applies only while moving forward and not falling.
        if (GetSpeed() > 0 && !_isFalling)
        {

            _rigBod.AddForce(-breaking * _BreakingForce * _forward);
        }

        _breakingValue = breaking;

        if (_height < _maxDetectionHeight)
        {
            float curVel = GetSpeed();
            float antiTVelDecrease = 1;
            // Below 30% of _tvel the boost acceleration bonus is amplified by 3 * 0.3 * _tvel /
            // speed. With _tvel 400 and speed 60 that factor is 6, so BP_AccBonus 5 becomes up to
            // 30.
            if (curVel < _tvel * 0.3f && curVel > 0)
            {
                antiTVelDecrease = 3 * _tvel * 0.3f / curVel;
            }

            float speedperc = 1;
            // A slow hit multiplies drag instead of capping speed: SlowSpeedMultiplier 3 times the
            // hit's own multiplier.
            if (_isSlowed)
            {
                speedperc = SlowSpeedMultiplier * SlowSpeedEffectMultiplier;
            }
            // Net acceleration is engine push plus boost bonus, minus drag times speed clamped to
            // TerminalVelocity. With a push of 27.5 and drag 0.0917 it reaches 0 at speed 300;
            // when slowed (x3) it is already -27.5 at speed 200.
            float acceleration = getEngineAcceleration() + BP_AccBonus * antiTVelDecrease * Mathf.Clamp01(_bpTimer / BP_Time) -
                                 _drag * Mathf.Clamp(GetSpeed(), 0, TerminalVelocity) * speedperc * _AIEngineDragMultiplier;

            _rigBod.AddForce(ThisTransform.forward * (acceleration * engL), ForceMode.Acceleration);
            _rigBod.AddForce(ThisTransform.forward * (acceleration * engR), ForceMode.Acceleration);
            // Each engine also yaws the ship about its lever arm. The left engine uses the
            // negative offset, so equal engine values cancel.
            _rigBod.AddRelativeTorque(new Vector3(0, _torqueEngineAcc_NegHorOffset * getTorqueMultiplierEngines() * engL, 0), ForceMode.Acceleration);
            _rigBod.AddRelativeTorque(new Vector3(0, _torqueEngineAcc_HorOffset * getTorqueMultiplierEngines() * engR, 0), ForceMode.Acceleration);

            // Engine particles are switched on and sized from each engine value only after the
            // race has started.
            if (GameManager.Instance.GameIsStarted)
            {
                if (!PS_Engine_L.activeInHierarchy)
                {
                    PS_Engine_L.transform.parent.gameObject.SetActive(true);
                }
                PS_Engine_L_Particle.startLifetime = _partEngLifeTime * engL;
                if (!PS_Engine_R.activeInHierarchy)
                {
                    PS_Engine_R.transform.parent.gameObject.SetActive(true);
                }
                PS_Engine_R_Particle.startLifetime = _partEngLifeTime * engR;
            }

            // Player ships moving faster than 50 show more brake particles on the side whose
            // engine is lower: rate = min + (1 - eng) * (max - min). With 10, 50 and eng 0.25 that
            // is 40.
            if (!_AI && GetSpeed() > 50 && PS_Break_L != null && PS_Break_R != null && GameManager.Instance.GameIsStarted)
            {
                if(engL == 0 && engR == 0)
                {
                    var emmisionbuffL = PS_Break_L.emission;
                    emmisionbuffL.rateOverTime = _breakParticleEmmisionRateMinimum;
                    var emmisionbuffR = PS_Break_R.emission;
                    emmisionbuffR.rateOverTime = _breakParticleEmmisionRateMinimum;
                }
                else if(engL * engR < 0.9 && engL != engR)
                {
                    var emmisionbuffR = PS_Break_R.emission;
                    emmisionbuffR.rateOverTime = _breakParticleEmmisionRateMinimum + (1-engR) * (_breakParticleEmmisionRateMaximum - _breakParticleEmmisionRateMinimum);
                    var emmisionbuffL = PS_Break_L.emission;
                    emmisionbuffL.rateOverTime = _breakParticleEmmisionRateMinimum + (1-engL) * (_breakParticleEmmisionRateMaximum - _breakParticleEmmisionRateMinimum);
                }
                else
                {
                    var emmisionbuffL = PS_Break_L.emission;
                    emmisionbuffL.rateOverTime = _breakParticleEmmisionRateMinimum;
                    var emmisionbuffR = PS_Break_R.emission;
                    emmisionbuffR.rateOverTime = _breakParticleEmmisionRateMinimum;
                }
            }
            else
            {
                var emmisionbuffL = PS_Break_L.emission;
                emmisionbuffL.rateOverTime = _breakParticleEmmisionRateMinimum;
                var emmisionbuffR = PS_Break_R.emission;
                emmisionbuffR.rateOverTime = _breakParticleEmmisionRateMinimum;
            }
        }

        // The yaw-rate goal combines steering (horInput * MaxAngVel * AI torque multiplier) with
        // the engine difference. Full left engine alone gives 0.84 * TorqueMultiplier, which is
        // 1.68 with the defaults.
        float horEngineYaw = (horInput + _torqueYawOff * WallAngVelMult) * MaxAngVel * _AIMaxTorqueMultiplier;
        float expectedYAngVelocity = ((-(engR - engL)) * _torqueEngineAcc_NegHorOffset * getTorqueMultiplierEngines()) + horEngineYaw;
        Vector3 adjustedLocalRigidbodyAngVel = ThisTransform.InverseTransformDirection(_rigBod.angularVelocity);
        if (!_noFriction)
        {
            // With friction, the local yaw rate is set to the goal in one step as a velocity
            // change, and angular drag stays at its start value.
            _rigBod.AddRelativeTorque(0, (expectedYAngVelocity) - adjustedLocalRigidbodyAngVel.y, 0, ForceMode.VelocityChange);
            _rigBod.angularDrag = _startAngularDrag;

        }
        else
        {

            float maxForceFal = 0.5f;
            _rigBod.AddRelativeTorque(0,
                Mathf.Lerp(0, Mathf.Clamp(expectedYAngVelocity - adjustedLocalRigidbodyAngVel.y, -maxForceFal, maxForceFal),
                    (_noFrictionTime - _noFrictionTimer) / (_noFrictionTime)), 0,
                ForceMode.VelocityChange);
            _rigBod.angularDrag = Mathf.Lerp(0, _startAngularDrag / 2, (_noFrictionTime - _noFrictionTimer) / (_noFrictionTime));
        }

        // Sideways grip: lateral speed divided by the step, applied as acceleration, removes the
        // whole sideways velocity in one step.
        float dot = Vector3.Dot(_rigBod.velocity, _right);
        Vector3 forceSideway = -ThisTransform.right * (dot / Time.fixedDeltaTime);


        // While friction is off, the sideways force ends up zero.
        if (_noFriction)
        {
            forceSideway.Normalize();
            forceSideway *= _maxFrictionForceMagnitude / 3;
            forceSideway = Vector3.zero;
        }

        // Grip is skipped during wall contact, strafe rolls and any disableSideWayFriction period.
        if (!WallColR && !WallColL && _strafeRollTimer <= 0 && _disableFrictionTimer <= 0)
        {
            _rigBod.AddForce(forceSideway, ForceMode.Acceleration);
        }

        if(_disableFrictionTimer > 0)
        {
            _disableFrictionTimer -= Time.deltaTime;
        }

        // Coasting or braking adds drag against forward speed. At speed 150 with the defaults it
        // is -30 - 150/30 = -35.
        if ((engR <= 0 && engL <= 0) || breaking > 0)
        {
            float curVel2 = GetSpeed();
            _rigBod.AddForce(
                (-Mathf.Sign(curVel2) * _slowDownForce - curVel2 / _slowDownForceFactor) * _forward,
                ForceMode.Acceleration);
        }
        ExhaustLight1.intensity = _exhaustLightOnIntensity * engL;
        ExhaustLight2.intensity = _exhaustLightOnIntensity * engR;
        // Dust shows only at low speed with no roll or dissolve; the trail shows only above
        // _trailMinSpeed before finishing.
        if (GetSpeed() > _dustMaxSpeed || _strafeRollTimer > 0 || _vVis.isDissolving())
        {
            DustParticles.SetActive(false);
        }
        else
        {
            DustParticles.SetActive(true);
        }

        if (GetSpeed() > _trailMinSpeed && !_hasFinished)
        {
            TrailParticles.SetActive(true);
        }
        else
        {
            TrailParticles.SetActive(false);
        }
    }

    /// <summary>
    /// Pulls the ship toward the ship just ahead when the gap is between _slipMinDistance and
    /// _slipMaxDistance and the gap lies within _slipMaxAngle of that ship's velocity, which means
    /// this ship is behind it. A negative index means there is no ship ahead.
    /// </summary>
    private void SlipStreamEffect()
    {
        int playerInFrontIndex = _objectManager.RaceTrackManager.GetPlayerIndexInfront(_playerID);
        if (playerInFrontIndex < 0)
        {
            return;
        }
        Vector3 targetPosition = _objectManager.AllPlayerShips[playerInFrontIndex].transform.position;
        Vector3 targetVelocity = _objectManager.AllPlayerVehicleBehaviour[playerInFrontIndex].GetSpeedVector();

        Vector3 targetDirection = targetPosition - ThisTransform.position;
        float magnitude = targetDirection.magnitude;
        if (magnitude < _slipMaxDistance && magnitude > _slipMinDistance &&
            Vector3.Angle(targetDirection, targetVelocity) < _slipMaxAngle && _playerCollision.Alive)
        {
            // The pull grows as the gap shrinks. At 15 of 30 units, with bonus 300 and
            // TerminalVelocity 300, it is 300 * 2 * 3 = 1800 as acceleration.
            _rigBod.AddForce(targetDirection.normalized * _slipVelBonus * _slipMaxDistance / magnitude * (TerminalVelocity * 0.01f)
                ,ForceMode.Acceleration);
        }
    }

    /// <summary>
    /// Also runs the slow-hit timer on the fixed step, holding full vibration until it ends and
    /// then resetting the multiplier. For example, TerminalVelocity 300 and BP_VelBonus 100 with
    /// half the boost left give _tvel 350.
    /// </summary>
    private void CalculateTerminalVelocity()
    {
        float slowEffect = 0;
        float bpVelocity = 0;
        if (_isSlowed)
        {
            _vContr.SetControllerVibration(1, 1);
            _slowTimer -= Time.fixedDeltaTime;
            if (_slowTimer <= 0)
            {
                _isSlowed = false;
                _vContr.SetControllerVibration(0, 0);
                SlowSpeedEffectMultiplier = 1;
            }
        }

        _tvel = slowEffect + TerminalVelocity + bpVelocity + BP_VelBonus * Mathf.Clamp01(_bpTimer / BP_Time);
    }

    private void CapTerminalVelocity()
    {
    }

    /// <summary>
    /// Cross((pos,0,0),(0,0,force)).y is -pos * force; multiplied by fixedDeltaTime it becomes a
    /// per-step yaw value.
    /// </summary>
    private float GetTorque(float force, float pos)
    {
        Vector3 engineAccleration = Vector3.Cross(new Vector3(pos, 0, 0), new Vector3(0, 0, force));
        return (engineAccleration * Time.fixedDeltaTime).y;
    }

    /// <summary>
    /// The lifetimes of the four corner hover jets tilt with the Hover PID outputs: positive pitch
    /// shortens the front jets and lengthens the back ones, and roll does the same left to right.
    /// With offset 0.5 and pitch 0.4, the front jets get 0.8 and the back jets 1.2 times
    /// _curPartLife.
    /// </summary>
    private void UpdateThrustParticles(float pitch, float roll)
    {
        if (!GameManager.Instance.GameIsPaused && GameManager.Instance.GameIsStarted)
        {
            PSFL_Particle.startLifetime = (1 - PartLifeTimeOffset * pitch - PartLifeTimeOffset * roll) * _curPartLife;
            PSFR_Particle.startLifetime = (1 - PartLifeTimeOffset * pitch + PartLifeTimeOffset * roll) * _curPartLife;
            PSBL_Particle.startLifetime = (1 + PartLifeTimeOffset * pitch - PartLifeTimeOffset * roll) * _curPartLife;
            PSBR_Particle.startLifetime = (1 + PartLifeTimeOffset * pitch + PartLifeTimeOffset * roll) * _curPartLife;
        }
        else
        {
            PSFL_Particle.startLifetime = 0;
            PSFR_Particle.startLifetime = 0;
            PSBL_Particle.startLifetime = 0;
            PSBR_Particle.startLifetime = 0;
        }
    }

    /// <summary>
    /// Handles boosts and traps, and does nothing while paused.
    /// </summary>
    private void HandleInteractions(bool boost, bool env)
    {
        if (GameManager.Instance.GameIsPaused || GameManager.Instance.GameIsPausedOnline)
        {
            return;
        }
        bool firstCountDownBoost = false;
        // An armed start boost fires after more than 10 calls here. It is free and bypasses the
        // post-pause and broken-engine checks.
        if (StartBoost)
        {

            frameswaited++;
            if (frameswaited > 10)
            {

                StartBoost = false;
                boost = true;
                firstCountDownBoost = true;
            }
        }
        _boostCD -= Time.fixedDeltaTime;
        // A manual boost needs the post-pause grace to be over, no broken engine, at least
        // BoostCost pickups (5 by default) and an expired cooldown.
        if (boost && !_gameWasPauzedLastFrame && !_brokenEngineLeft && !_brokenEngineRight || firstCountDownBoost)
        {
            if (_numPickups >= BoostCost || firstCountDownBoost)
            {
                if (_boostCD < 0)
                {
                    _bpTimer = BP_Time;
                    AudioManager.Instance.PlayBoostSound(_playerID);
                    _vVis.BoostEffect();
                    if (!firstCountDownBoost)
                    {
                        _numPickups -= BoostCost;
                    }
                    GameManager.Instance.BoostTriggerd(gameObject.GetComponentInParent<PlayerID>().PlayerNumber);
                    if (_isControlled)
                    {
                        _camF.EnableNarrowFOV(true);
                    }
                    _boostCD = _boostCooldownTime;
                    // Boosting below _bp_MinBoostSpeed raises forward speed to it at once: at
                    // speed 90 with a minimum of 150, the kick is 60.
                    if (GetSpeed() < _bp_MinBoostSpeed && _playerCollision.Alive)
                    {
                        _rigBod.AddForce((_bp_MinBoostSpeed - GetSpeed()) * _forward,
                            ForceMode.VelocityChange);
                    }

                    if (_onShipUi != null && !firstCountDownBoost)
                    {
                        _onShipUi.RemovePowerDot(BoostCost);
                    }
                }
            }
            else
            {
                if (!_AI)
                    AudioManager.Instance.PlayBoostFailSound(_playerID);
            }
        }

        // Traps are rescanned on every call. _trapAvailable ends true if any trap is available to
        // this ship and affordable, and _trapName holds the last such trap in array order.
        _trapAvailable = false;
        for (int i = 0; i < _objectManager.AllTraps.Length; i++)
        {
            AbstractTrap trap = _objectManager.AllTraps[i].gameObject.GetComponent<AbstractTrap>();
            if (trap != null && trap.IsAvailable(_playerID) && _numPickups >= trap.GetCost() && !GameManager.Instance.GameOver)
            {
                // Pressing the trap button triggers the first qualifying trap, spends the cost it
                // returns and starts a 1 s cooldown. The cooldown counts down only on calls where
                // a qualifying trap exists.
                if (env && _trapTimer <= 0)
                {
                    _trapTimer = 1f;
                    int trapCost = trap.Trigger(_playerID, false);
                    if (GameManager.Instance.IsControlledPlayer(_playerID))
                    {
                        AchievementManager.UnlockAchievement(Achievement.TriggeredTrap);
                    }
                    _trapTriggered = true;
                    AudioManager.Instance.PlayTrapTriggeredSound(_playerID);
                    _trapTriggeredResetTimer = 1;
                    _numPickups -= trapCost;
                    if (_onShipUi != null)
                    {
                        _onShipUi.RemovePowerDot(trapCost);
                        _onShipUi.SetShield(_shieldColor);
                    }
                    GameManager.Instance.TrapTriggerd(_playerID);
                }
                else if (_trapTimer > 0)
                {
                    _trapTimer -= Time.deltaTime;
                }

                _trapAvailable = true;
                _trapName = _objectManager.AllTraps[i].name;
            }
        }

        // IsTrapTriggered reports true for one second after a trigger.
        if (_trapTriggered)
        {
            _trapTriggeredResetTimer -= Time.deltaTime;
            if (_trapTriggeredResetTimer <= 0)
            {
                _trapTriggered = false;
            }
        }
    }

    private void OnTriggerEnter(Collider hit)
    {
        // A boost pad is ignored within 1 s of the last respawn. Otherwise it gives a full boost
        // timer, raises speed to at least _bp_MinBoostSpeed, and sets _boostCD to 0.1 so a manual
        // boost can follow almost immediately.
        if (hit.tag == "BoostPad")
        {
            if (Time.timeSinceLevelLoad - _playerCollision.LastRespawnTimeStamp < 1)
            {
                //if boostpad is near respawn
                return;
            }
            _bpTimer = BP_Time;
            if (!GameSetupScript.Instance.OnlineMode || GameManager.Instance.IsControlledPlayer(_playerID))
                AudioManager.Instance.PlayBoostpadSound(_playerID);
            _vVis.BoostEffect();
            _boostCD = 0.1f;
            if (GetSpeed() < _bp_MinBoostSpeed && _playerCollision.Alive)
            {
                _rigBod.AddForce((_bp_MinBoostSpeed - GetSpeed()) * _forward,
                    ForceMode.VelocityChange);
            }
            _inBP = true;
        }
    }

    private void OnTriggerExit(Collider hit)
    {
        if (hit.CompareTag("BoostPad"))
        {
            _inBP = false;
        }
    }

    /// <summary>
    /// Inverted controls mirror steering and swap the engines.
    /// </summary>
    public void SetInputPackage(InputPackage ip)
    {
        _inputPak = ip;
        if (_controlsAreInverted)
        {
            _inputPak.horInput = _inputPak.horInput * -1;
            float dump = _inputPak.engL;
            _inputPak.engL = _inputPak.engR;
            _inputPak.engR = dump;
        }
    }

    public float GetHoverHeight()
    {
        return HovHeight;
    }
    /// <summary>
    /// Returns the Hover height percentage
    /// </summary>
    public float GetHoverPercentage()
    {
        // 1 at hover height and 2 at twice that height.
        return _height / HovHeight;
    }
    /// <summary>
    /// Returns the current HeightOfTheShip
    /// </summary>
    public float GetCurrentHoveringHeight()
    {
        return _height;
    }

    /// <summary>
    /// Ignored while paused or dead. The roll lasts time * StrafeRollTimeMult. With useDirection
    /// the direction is flattened onto the ship's plane; otherwise it is the ship's left or right.
    /// Online, a controlled ship sends rolls, but not plain strafes, through GameSparksMessages.
    /// </summary>
    public void StartStrafeRoll(bool left, float time, bool roll = true, bool useDirection = false, Vector3 direction = default(Vector3), float StrengthMultiplier = 3.5f)
    {
        if (GameManager.Instance.GameIsPaused || !_playerCollision.Alive)
        {
            return;
        }

        if (GameSetupScript.Instance.OnlineMode && GameManager.Instance.IsControlledPlayer(_playerID))
        {
            if (roll)
                GameSparksMessages.Instance.SendBarrelroll(left, time);
        }

        _strafeRollStartTime = time * StrafeRollTimeMult;
        _strafeRollTimer = _strafeRollStartTime;
        _strafingLeft = left;
        _rollingLeft = left;
        _starfingStart = _strafeStartDuration;
        _isRolling = roll;
        _strafeRollStrength = StrengthMultiplier;

        if (useDirection)
        {
            _strafeDirection = Vector3.ProjectOnPlane(direction, transform.up);
        }
        else if (left)
        {
            _strafeDirection = -transform.right;
        }
        else
        {
            _strafeDirection = transform.right;
        }

        if (_isRolling)
        {
            AudioManager.Instance.PlayBarrelRolSound(_playerID);
            if (left)
            {
                ShipRollAnimation.SetBool("IsLeftTriggered", true);
            }
            else
            {
                ShipRollAnimation.SetBool("IsRightTriggered", true);
            }
        }
    }

    /// <summary>
    /// Returns whether the pickup was taken. Online ships run by another client report success
    /// without counting. At MaxPickups the pickup is refused and the UI shows it as full.
    /// </summary>
    public bool AddPickup()
    {
        if (GameSetupScript.Instance.OnlineMode && _AI && !_AIOverwrite && !GameSparksMessages.Instance.IsThisAIUnderMyControl(_playerID))
        {
            return true;
        }
        if (_numPickups < MaxPickups)
        {
            _numPickups += 1;
            GameManager.Instance.PickUpCollected(_playerID);
            if (_onShipUi != null)
            {
                _onShipUi.AddPowerDot();
                AudioManager.Instance.PlayPickupSound(_playerID);
            }
            return true;
        }
        else
        {
            if (_onShipUi != null)
            {
                _onShipUi.PickUpsFull();
            }
        }
        return false;
    }

    public int GetNumPickups()
    {
        return _numPickups;
    }

    public void SetMaxPickup(int value)
    {
        MaxPickups = value;
    }

    public float GetVelocityPercentage()
    {
        // Before _tvel is first computed it falls back to TerminalVelocity. The result can exceed
        // 1 while boosting or in a slipstream.
        if (_tvel <= 0)
        {
            return _rigBod.velocity.magnitude / TerminalVelocity;
        }
        return _rigBod.velocity.magnitude / _tvel;
    }
    public float GetDefaultVelocityPercentage()
    {
        return _rigBod.velocity.magnitude / TerminalVelocity;
    }

    /// <summary>
    /// _drag keeps the value computed in Start, so the zero-acceleration speed does not follow this
    /// new value.
    /// </summary>
    public void SetTerminalVelocity(float velocity)
    {
        TerminalVelocity = velocity;
    }

    /// <summary>
    /// player has hit a trap and gets slowed
    /// </summary>
    /// <param name="overwriteTime">overwrite trap time if needed</param>
    public void SlowHit(float EffectMultiplayer = 1f, float overwriteTime = -1)
    {
        // A negative overwriteTime means SlowEffectRawTime is used. A new hit restarts the timer
        // and replaces the multiplier.
        _isSlowed = true;
        if (overwriteTime < 0)
        {
            _slowTimer = SlowEffectRawTime;
        }
        else
        {
            _slowTimer = overwriteTime;
        }
        SlowSpeedEffectMultiplier = EffectMultiplayer;
    }

    /// <summary>
    /// Returns the terminal velocity of the ship in m/s
    /// </summary>
    public float GetTerminalVelocity()
    {
        return TerminalVelocity;
    }

    public bool IsTrapAvailable()
    {
        // False during the 1 s cooldown that follows a trigger.
        return _trapAvailable && !(isTrapOnCooldown());
    }

    public bool IsTrapTriggered()
    {
        return _trapTriggered;
    }

    public string GetTrapName()
    {
        return _trapName;
    }

    public void SetAttachedCam(GameObject cam)
    {
        AttachedCamera = cam;
    }


    /// <summary>
    /// Forward component of velocity, negative when moving backward. While paused (and not game
    /// over) it returns the speed stored at pause. Otherwise it is computed once per step and
    /// cached until SetUpStandardObjects resets it, so forces added later in the step do not change
    /// it.
    /// </summary>
    public float GetSpeed()
    {
        if (GameManager.Instance.GameIsPaused && !GameManager.Instance.GameOver)
        {
            return _speedBeforePauze;
        }

        if (_returnValueSpeed == -1)
        {
            _returnValueSpeed = Vector3.Dot(_rigBod.velocity, _forward );
        }
        return _returnValueSpeed;
    }
    public void SetSpeed(Vector3 speed)
    {
        // Keeps the current direction and sets only the magnitude, as a velocity change. It
        // applies only when the requested speed is under 1 or within 30 degrees of the current
        // velocity; asking for 200 while moving at 180 the same way adds 20.
        if (speed.magnitude < 1 || Mathf.Abs(Vector3.Angle(speed, _rigBod.velocity)) < 30)
        {
            _rigBod.AddForce(_rigBod.velocity.normalized * speed.magnitude - _rigBod.velocity, ForceMode.VelocityChange);
        }
    }

    public void SetAngleTo(Vector3 direction)
    {
        transform.rotation = Quaternion.LookRotation(direction, transform.up);
    }

    public void SetSpeedDifference(float speedDifference)
    {
        // Scales the velocity to the cached forward speed plus the difference, keeping its
        // direction.
        _rigBod.velocity = _rigBod.velocity.normalized * ((GetSpeed() + speedDifference));
    }

    public Vector3 GetSpeedVector()
    {
        return _rigBod.velocity;
    }

    private void SetSpeedVector(Vector3 speedVector)
    {
        _rigBod.velocity = speedVector;
    }

    /// <summary>
    /// position is for singleplayer purposes -1 is fine most of the time.
    /// </summary>
    public void Finish(int position = -1, bool AddRandomTime = false, bool disableObject = false, bool giveExtraTime = false)
    {
        // Only the first call has any effect. It hands the ship to the AI so it keeps driving
        // after the line and restores a dissolved ship outside DeathRace. It then records the time
        // offline and updates the camera, UI and finish messages.
        if (_hasFinished)
        {
            return;
        }
        _hasFinished = true;
        if (_isControlled)
        {
            GetComponent<GhostBehaviour>().SetTimerFromPosition();
        }
        _directionVectorScript.SetClosestTarget();
        _AI = true;
        _AIOverwrite = true;
        if (GameSetupScript.Instance.GetRaceType() != GameManager.RaceType.DeathRace && _vVis.isDissolved())
        {
            _vVis.Dissolve(false, 0.3f, 0f);
            foreach (Collider c in GetComponents<Collider>())
            {
                c.isTrigger = false;
            }
        }
        GameManager.PlayerData playerData = GameManager.Instance.GetPlayerdata(_playerID);
        if (!GameSetupScript.Instance.OnlineMode)
        {
            // Offline only. AddRandomTime records the race time plus 10–30 s. giveExtraTime grows
            // the shared AddedRaceTime by 2–6 s and records the race time plus that total.
            if (AddRandomTime)
            {
                playerData.TotalTimeSeconds = GameManager.Instance.RaceTime + UnityEngine.Random.Range(10f, 30f);
                playerData.TotalTime = PlayerMessageScript.ConvertTimeString(playerData.TotalTimeSeconds);
            }
            else if (giveExtraTime)
            {
                GameManager.Instance.AddedRaceTime += UnityEngine.Random.Range(2f, 6f);
                playerData.TotalTimeSeconds = GameManager.Instance.RaceTime +GameManager.Instance.AddedRaceTime;
                playerData.TotalTime = PlayerMessageScript.ConvertTimeString(playerData.TotalTimeSeconds);
            }
            else
            {
                playerData.TotalTimeSeconds = GameManager.Instance.RaceTime;
                playerData.TotalTime = PlayerMessageScript.ConvertTimeString(GameManager.Instance.RaceTime);
            }
        }
        if (_onShipUi != null)
        {
            _onShipUi.RemoveShield();
        }
        if (_isControlled)
        {
            // In DeathRace the finished ship's camera, and those of everyone following it, switch
            // to the leading unfinished ship, which inherits the followers.
            if (GameManager.Instance.CurrentRaceType == GameManager.RaceType.DeathRace)
            {
                int leadPlayer = GetLeadPlayerNotMeNotFinished();
                if (leadPlayer > -1)
                {
                    GameObject g = ObjectManager.Instance.AllPlayerShips[leadPlayer];
                    for (int i = 0; i < _deathRaceFollowers.Count; i++)
                    {
                        ObjectManager.Instance.AllPlayerVehicleBehaviour[_deathRaceFollowers[i]]
                            .SetPLayerToFollowInDeathrace(g, true);
                        ObjectManager.Instance.AllPlayerVehicleBehaviour[leadPlayer]
                            .AddDeathRaceFollower(_deathRaceFollowers[i]);
                    }
                    SetPLayerToFollowInDeathrace(g);
                    ObjectManager.Instance.AllPlayerVehicleBehaviour[leadPlayer]
                        .AddDeathRaceFollower(_playerID);
                    if (!GameManager.Instance.IsControlledPlayer(leadPlayer))
                    {
                        g.GetComponent<GhostBehaviour>().SetTimerFromPosition();
                    }
                    _deathRaceFollowers.Clear();
                }


            }
            else if (GameManager.Instance.CurrentRaceType != GameManager.RaceType.Countdown)
            {
                AudioManager.Instance.PlayFinishPOsition(_playerID, position);
            }
            _camF.Finish();
            _onShipUi.DisableIcons();
            _onShipUi.gameObject.SetActive(false);
            transform.parent.GetComponent<PlayerObjectConfiguration>().Canvas.FinishInterface();
        }
        else
        {
            // For AI ships in DeathRace only the followers are moved to the leader; the ship
            // itself is not added as a follower.
            if (GameManager.Instance.CurrentRaceType == GameManager.RaceType.DeathRace)
            {
                int leadPlayer = GetLeadPlayerNotMeNotFinished();
                if (leadPlayer > -1)
                {
                    GameObject g = ObjectManager.Instance.AllPlayerShips[leadPlayer];
                    for (int i = 0; i < _deathRaceFollowers.Count; i++)
                    {
                        ObjectManager.Instance.AllPlayerVehicleBehaviour[_deathRaceFollowers[i]]
                            .SetPLayerToFollowInDeathrace(g, true);
                        ObjectManager.Instance.AllPlayerVehicleBehaviour[leadPlayer].AddDeathRaceFollower(_deathRaceFollowers[i]);
                    }
                }
            }
        }

        // disableObject freezes the body and stops AI driving, so the ship stays where it
        // finished.
        if (disableObject)
        {
            _rigBod.velocity = Vector3.zero;
            _rigBod.angularVelocity = Vector3.zero;
            _rigBod.isKinematic = true;
            _AI = false;
        }
        
        _vContr.SetControllerVibration(0, 0);
        _vContr.SetControlled(false);
        DustParticles.SetActive(false);
        TrailParticles.SetActive(false);
        // -1 means the place is taken from the track manager.
        if (position == -1)
            position = ObjectManager.Instance.RaceTrackManager.GetPlace(_playerID);
        if (position == 1)
        {
            transform.parent.GetComponent<PlayerObjectConfiguration>().Canvas.SetControlled(_isControlled, true);
            PlayerCanvas.SetInfo(playerData.PlayerName);
        }
        if (GameManager.Instance.CurrentRaceType == GameManager.RaceType.Single)
        {
            if (GameSetupScript.Instance.OnlineMode)
            {
                GameManager.Instance.CallFinishEvent(true);
            }
            else
            {
                GameManager.Instance.CallFinishEvent(_isControlled);
            }
        }
        if (GameSetupScript.Instance.GetRaceType() != GameManager.RaceType.Countdown)
        {
            PlayerMessageScript.SendFinishPositionMessage(_playerID, position, 20);
        }

    }

    public void HasCollided()
    {

    }

    /// <summary>
    /// Positive differences are scaled by _AILevelrangeBack, other values by _AILevelrangeFront,
    /// and the result is clamped to 0..4. For example, base 2.8, difference 0.1 and range 2 give
    /// 3.0.
    /// </summary>
    private void AdaptAI(float percentagedifference)
    {
        float newAILevel = 2f;
        if (percentagedifference > 0)
        {
            newAILevel = _AIBaseLevel + _AILevelrangeBack * percentagedifference;
            float maxPercDif = 1.3f;
            // For small positive differences under 0.04 while over the speed ceiling, speed is
            // capped at 1.3 times the speed of AllPlayerVehicleBehaviour[0].
            if (percentagedifference < 0.04f && GetVelocityPercentage() > 1f && GetSpeed() > _objectManager.AllPlayerVehicleBehaviour[0].GetSpeed() * maxPercDif)
            {
                SetSpeed(GetSpeedVector().normalized * _objectManager.AllPlayerVehicleBehaviour[0].GetSpeed() * maxPercDif);
            }
        }
        else
        {
            newAILevel = _AIBaseLevel + _AILevelrangeFront * percentagedifference;
        }
        newAILevel = Mathf.Clamp(newAILevel, 0, 4);
        SetAILevel(newAILevel);
    }

    /// <summary>
    /// Has no effect on a ship controlled here. Level 4 gives acceleration x1.4, drag x0.6,
    /// reaction 220, brake factor -10 and torque multiplier 2. Level 2 gives multipliers of 1,
    /// reaction 120, brake factor 0 and torque multiplier 1, since that value is clamped to at
    /// least 1.
    /// </summary>
    private void SetAILevel(float level)
    {
        if (!(GameManager.Instance.IsControlledPlayer(_playerID)))
        {
            if (level >= 3)
            {
                _AIEngineAccelerationMultiplier = 1 + (level - 3) * 0.4f;
                _AIEngineDragMultiplier = 1 - (level - 3) * 0.4f;
            }
            else
            {
                _AIEngineAccelerationMultiplier = 1;
                _AIEngineDragMultiplier = 1;
            }
            _reactionSpeed = 20f + level * 50;
            _AIBreakFactor = 10 - level * 5;
            _AIMaxTorqueMultiplier = level / 2;
            _AIMaxTorqueMultiplier = Mathf.Clamp(_AIMaxTorqueMultiplier, 1, 10000);
        }
    }

    public void SetAIBaseLevel(float baselevel)
    {
        _AIBaseLevel = baselevel;
    }

    public void SetAI(bool AI)
    {
        // AI ships lose their reflection probe and both exhaust lights; the second light exists
        // only after Start.
        _AI = AI;
        _isControlled = !AI;
        if (AI)
        {
            _reflectionProbe.gameObject.SetActive(false);
            ExhaustLight1.gameObject.SetActive(false);
            if (ExhaustLight2 != null)
                ExhaustLight2.gameObject.SetActive(false);
        }
    }

    public bool ISAI()
    {
        return _AI;
    }

    public int GetPLayerID()
    {
        return _playerID;
    }

    public Vector3 GetFloorVector()
    {
        // Returns the oldest buffered normal rather than the latest one.
        return _oldFloorVectors[_lastVectorIndex];
    }

    public float GetHorizontalInput()
    {
        return _inputPak.horInput;
    }

    public bool IsAirbreaking()
    {
        // True when at least one engine is below 1 and the two engine values differ.
        return (_inputPak.engL < 1 || _inputPak.engR < 1) && !(_inputPak.engL == _inputPak.engR);
    }

    public float GetHeightAddon()
    {
        return _heightAddon;
    }

    public void disableSideWayFriction(float time)
    {
        _disableFrictionTimer = time;
    }


    public void SetZoneTag(string Tag)
    {
        ZoneTag = Tag;
    }


    /// <summary>
    /// Must run at the start of each simulated step: it refreshes the cached axes and forces the
    /// speed cache to be recomputed.
    /// </summary>
    private void SetUpStandardObjects()
    {
        _forward = ThisTransform.forward;
        _up = ThisTransform.up;
        _right = ThisTransform.right;
        _returnValueSpeed = -1;
        GetSpeed();
    }
    
    public void GetDeathInfo(ref float lastContactpercentage, ref int splineIndex, ref int subSplineIndex)
    {
        lastContactpercentage = _lastContactPercentage;
        splineIndex = _lastContactSplineIndex;
        subSplineIndex = _lastContactSubIndex;
    }

    private bool AI_Boost()
    {
        // Online AI that only follows the network never boosts. Otherwise at least 3 pickups are
        // needed, not BoostCost, along with a heading within _AIBoostMaxAngle.
        if (GameSetupScript.Instance.OnlineMode && !_AIOverwrite)
        {
            return false;
        }
        if (_AIBoostTimer > 0)
        {
            _AIBoostTimer -= Time.fixedDeltaTime;
        }
        if (_AIBoostPossible && _AIBoostTimer <= 0 && _numPickups >= 3)
        {
            return true;
        }
        return false;
    }

    private bool AI_TriggerTrap()
    {
        // Offline AI fires a trap as soon as one is available and affordable.
        if (GameSetupScript.Instance.OnlineMode || _hasFinished)
        {
            return false;
        }
        if (_trapAvailable)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Restarts the fade-in used by Thrust. The optional impulse of 1.5 spins the ship further in
    /// the direction of its current local yaw.
    /// </summary>
    public void SetNoFriction(float time, bool addStartTorque = false)
    {
        _noFriction = true;
        _noFrictionTimer = time;
        _noFrictionTime = time;

        if (addStartTorque)
        {
            Vector3 adjustedLocalRigidbodyAngVel = ThisTransform.InverseTransformDirection(_rigBod.angularVelocity);
            _rigBod.AddRelativeTorque(0 , Mathf.Sign(adjustedLocalRigidbodyAngVel.y) * 1.5f, 0, ForceMode.Impulse);
        }
    }

    /// <summary>
    /// Both values are kept so Update can fade the strength from 1 to 0 over the whole duration.
    /// </summary>
    public void EnableScreenSpaceEffect(float time)
    {
        _screenSpaceEffectTimer = time;
        _screenSpaceEffectTime = time;
        _screenSpaceEffectenabled = true;
    }

    public void SetEngineBroken(float time, bool isLeftSide)
    {
        if (isLeftSide)
        {
            _brokenEngineLeft = true;
        }
        else
        {
            _brokenEngineRight = true;
        }
        _brokenEngineTimer = time;
        _brokenEngineTime = time;
    }

    /// <summary>
    /// While gravity is broken, Hover skips the ground raycast, treats the ship as airborne and
    /// accelerates it by _fallingGravity along -gravityDirection.
    /// </summary>
    public void BreakGravity(bool breakGravity, Vector3 gravityDirection)
    {
        _gravityBrokenDirection = gravityDirection;
        _gravityBroken = breakGravity;
    }

    public bool IsBarrelRolling()
    {
        if(_isRolling && _strafeRollTimer > 0)
        {
            return true;
        }
        else
        {
            return false;
        }        
    }

    /// <summary>
    /// The override clears itself after more than 10 alive Update frames, so it is meant to be set
    /// shortly before the respawn it should affect.
    /// </summary>
    public void OverwritingRespawnPosition(Vector3 position, bool shouldOverwrite = true, Quaternion rotation = default(Quaternion), bool overwriteRotation = false)
    {
        _overwriteRespawnPosition = position;

        _isRespawnPositionOverwritten = shouldOverwrite;
        _isRespawnPositionOverwrittenCount = 0;

        if (overwriteRotation)
        {
            _isRespawnRotationOverwritten = true;
            _overwriteRespawnRotation = rotation;
        }
        else
        {
            _isRespawnRotationOverwritten = false;
        }
    }
    public void RecalculateSplineLocation()
    {
        ObjectManager.Instance.RaceTrackManager.Recalculate(_playerID);
    }

    /// <summary>
    /// With a ship UI, removal is handed to the UI over 0.6 s; without one, the count is zeroed
    /// directly.
    /// </summary>
    public void DestroyAllPickups()
    {
        if (_onShipUi != null)
        {
            _onShipUi.RemoveActivePowerups(0.6f);
        }
        else
        {
            RemoveAllPickups();
        }
    }

    public void RemoveAllPickups()
    {
        _numPickups = 0;
        if (_onShipUi != null)
        {
            _onShipUi.RemoveAllPowerDot();
        }

    }

    /// <summary>
    /// Enabling it also flattens the AI level range to base 1 with ranges of 1.
    /// </summary>
    public void setOnlineAIOverwrite(bool overwrite)
    {
        _AIOverwrite = overwrite;
        if (overwrite)
        {
            _AIBaseLevel = 1;
            _AILevelrangeFront = 1;
            _AILevelrangeBack = 1;

        }
    }

    /// <summary>
    /// Kills the ship through PlayerCollision and hides its timeline indicator;
    /// IsDisconnectedOnline then reports true.
    /// </summary>
    public void DisconnectedPlayerCleanUp()
    {
        _onlineShipwasDisconnected = true;
        _playerCollision.KillPlayer(true);
        Timeline.DisableIndicator(_playerID);
    }

    public bool IsDisconnectedOnline()
    {
        return _onlineShipwasDisconnected;
    }

    public void setActiveElectricParticle(bool active)
    {
        ElectricParticles.SetActive(active);
    }

    /// <summary>
    /// Has to be called again within two Update frames to stay in effect; Thrust uses it as a
    /// minimum braking value.
    /// </summary>
    public void OverwriteBreakingPercentage(float percentage)
    {
        _breakingPercentage = percentage;
        _breakingIsOverwritten = true;
    }

   
    /// <summary>
    /// Only the thrust term in Thrust picks up the new value; the drag and engine torques computed
    /// in Start keep the old one.
    /// </summary>
    public void SetEngineAccelerationMultiplier(float value)
    {
        EngineAccelerationMultiplier = value;
    }

    private float getEngineAcceleration()
    {
        return EngineAcceleration * (1 + EngineAccelerationMultiplier * DefaultEngineAccelerationMultiplier * _AIEngineAccelerationMultiplier);
    }
    public void SetStrafeRollStrengthMultiplier(float value)
    {
        _strafeRollStrengthMultiplier = value;
    }
    private float getStrafeRollStrength()
    {
        return _strafeRollStrength * (1 + _strafeRollStrengthMultiplier * _DefaultStrafeRollStrengthMultiplier);
    }

    /// <summary>
    /// With the default multipliers 2 and 1, full engine yaw is 0.84 * 2 = 1.68.
    /// </summary>
    private float getTorqueMultiplierEngines()
    {
        return TorqueMultiplierEngines * TorqueMultiplier * DefaultTorqueMultiplier;
    }

    /// <summary>
    /// Sets TorqueMultiplier, not the serialized TorqueMultiplierEngines.
    /// </summary>
    public void SetTorqueMultiplierEngines(float value)
    {
        TorqueMultiplier = value;
    }

    public void SetShipNumber(int shipNr)
    {
        _shipNr = shipNr;
        _engineAudioScript.SetSHipNr(shipNr);
    }
    public void SetShield(bool isOn)
    {
        _shieldIsOn = isOn;
    }

    public bool isShieldOn()
    {
        return _shieldIsOn;
    }

    /// <summary>
    /// Hitting yourself is ignored. Only ships controlled here play the streak sound and update the
    /// UI.
    /// </summary>
    public void YourTrapHitAPlayer(int playerYouHit)
    {
        if(playerYouHit == _playerID)
        {
            return;
        }
        if (GameManager.Instance.IsControlledPlayer(_playerID))
        {
            if (_onShipUi != null)
            {
                AudioManager.Instance.PlayTrappedAPlayer(_playerID, _onShipUi.GetTrapStreak() + 1);
                _onShipUi.TrapHitPlayer(playerYouHit, _shieldColorTrapHit);
            }

        }
    }

    public bool isTrapOnCooldown()
    {
        return _trapTimer > 0f;
    }

    public bool HasFinished()
    {
        return _hasFinished;
    }

    /// <summary>
    /// Walks the places from index 0 and returns the ID of the first other unfinished player, or -1
    /// if there is none.
    /// </summary>
    private int GetLeadPlayerNotMeNotFinished()
    {
        for (int i = 0; i < GameManager.Instance.GetNrofPlayers(); i++)
        {
            int PlID = ObjectManager.Instance.RaceTrackManager.GetPLayerIDOnPLace(i);
            if (PlID == _playerID)
            {
                continue;
            }
            if (!ObjectManager.Instance.AllPlayerVehicleBehaviour[PlID].HasFinished())
            {
                return PlID;
            }

        }

        return -1;


    }

    public void SetInvertedControls(float time)
    {
        _controlsAreInverted = true;
        _controlsAreInvertedTimer = time;
    }


    /// <summary>
    /// Switches to local AI driving with the online level settings and aims at the closest target.
    /// It has no effect if already overwritten or not owned by this client.
    /// </summary>
    public void SetAIUnderMyControl()
    {
        if (GameSparksMessages.Instance.IsThisAIUnderMyControl(_playerID) && !_AIOverwrite)
        {
            Debug.Log("AIOverwrite on player " + _playerID);

            _AI = true;
            _AIOverwrite = true;
            _directionVectorScript.SetClosestTarget();
            _AIBaseLevel = _online_AIBaseLevel;
            _AILevelrangeFront = _online_AILevelrangeFront;
            _AILevelrangeBack = _online_AILevelrangeBack;
        }
    }

    public void AddDeathRaceFollower(int index)
    {
        _deathRaceFollowers.Add(index);
    }

    /// <summary>
    /// Reparents this ship's camera to the leader and optionally plays the finish camera.
    /// </summary>
    public void SetPLayerToFollowInDeathrace(GameObject leader, bool triggerFinishCam = false)
    {
        _camF.transform.parent = leader.transform;
        _camF.SetPlayer(leader);
        if(triggerFinishCam)
            _camF.Finish();
    }

    /// <summary>
    /// Adds one pickup for every _addPickupTimer seconds (5 by default) of unpaused race time.
    /// </summary>
    private void HandlePureRacing()
    {
        if (!GameManager.Instance.GameIsStarted || GameManager.Instance.GameIsPaused) {
            return;
        }
        _pureRaceTimer += Time.deltaTime;
        if (_pureRaceTimer >= _addPickupTimer)
        {
            AddPickup();
            _pureRaceTimer = 0;
        }
    }

    private void UNetVersion()
    {
    }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        return default(bool);
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {

    }
}

/*
 * Drives one player's on-ship race HUD: position, lap or alive-count or distance text, speed, a
 * row of pickup dots, a trap icon timeline, a timed shield, and two edge arrows (player behind,
 * incoming danger). Start finds the player number and vehicle from the parent hierarchy, and the
 * ellipse the arrows sit on is computed once a camera has been passed in through SetCamera. Each
 * Update sets HUD visibility, refreshes the text for the current race type, places both arrows,
 * counts down the shield and advances the trap icon. Other gameplay code pushes events in through
 * the public methods: pickups, shields, trap hits and danger warnings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Rewired;
using UnityEngine.Playables;

public partial class OnShipUI : MonoBehaviour
{
    /// <summary>
    /// Scratch vector shared by CheckPlayersBehind and ShowDanger; within one call it holds the
    /// world offset, then the camera-plane projection, then Euler angles, then the child's local
    /// position.
    /// </summary>
    private Vector3 _distance;
    private Vector3 _scale;
    private Color _iconColor;
    private Color _iconColorStart;
    private Color _redColor;
    /// <summary>
    /// White colour whose alpha alone is rewritten; the behind arrow and the danger indicator both
    /// use it as their tint.
    /// </summary>
    private Color alphamodifier;
    [SerializeField] private Color32 _defaultColor;
    [SerializeField] private Color32 _lastColor;
    [SerializeField] private Color32 _WarningColor;
    private VehicleBehaviour _vB;
    private GameObject _ship;

    [SerializeField] private TextMeshProUGUI _position;
    [SerializeField] private TextMeshProUGUI _laps;
    [SerializeField] private TextMeshProUGUI _speed;
    [SerializeField] private TextMeshProUGUI _kmh;

    [SerializeField] private Image _trapIcon;
    [SerializeField] private List<GameObject> _dotImageList;

    [SerializeField] private HUDonBodyUI _HUDonBodyUI;
    [SerializeField] private Sprite _cubeStackSprite;
    [SerializeField] private Sprite _turretSprite;
    [SerializeField] private Sprite _collapsingtrap;
    [SerializeField] private Sprite _minetrapSprite;
    [SerializeField] private Sprite _icetrapSprite;
    [SerializeField] private Sprite _doortrapSprite;
    [SerializeField] private Sprite _cannontrapSprite;
    [SerializeField] private Sprite _IcicleTrapSprite;
    [SerializeField] private Sprite _EngineFiretrapSprite;
    [SerializeField] private Sprite _ElectrictrapSprite;
    [SerializeField] private Sprite _EMPTrapSprite;
    [SerializeField] private Sprite _OiltrapSprite;
    [SerializeField] private Sprite _ForceFieldTrapSprite;
    [SerializeField] private Sprite _TreeTrapSprite;
    [SerializeField] private Sprite _SquachTrapSprite;
    [SerializeField] private Sprite _FlameThrowerTrapSprite;
    [SerializeField] private Sprite _InvertingTrapSprite;
    [SerializeField] private Sprite _NoTrapImageSprite;

    [SerializeField] private GameObject _playerBehindArrow;
    [SerializeField] private float maxDistance = 60f;

    [SerializeField] private GameObject DangerIndicator;
    [SerializeField] private float _speedMultiplier = 8;
    [SerializeField] private GameObject _trapShield;
    [SerializeField] private PlayableDirector _dangerAnim;
    [SerializeField] private PlayableDirector _PowerDotDirector;

    private MeshRenderer _trapShieldMeshRenderer;
    private float _trapShieldTimer;
    /// <summary>
    /// Default shield duration in seconds; SetShieldTime can replace it, and SetShield copies it
    /// into _trapShieldTimer.
    /// </summary>
    private float _trapShieldTime = 5;

    private List<PowerUIDot> _powerDotList = new List<PowerUIDot>();
    /// <summary>
    /// Number of lit dots, and also the index of the next dot AddPowerDot lights; callers must keep
    /// it between zero and the list size.
    /// </summary>
    private int _ActiveDotCount;
    /// <summary>
    /// Cap applied only while Start fills _powerDotList, so SetMaxPickup changes the dot count only
    /// if it runs before Start.
    /// </summary>
    private int _maxPowerDot = 10;
    private int _playerID;

    private float alphaChangeRate = 10;
    private float _triggeredTimerTime = 1.0f;
    /// <summary>
    /// Counts down the one-second triggered phase of the trap icon; while positive, the timeline is
    /// scrubbed by hand instead of played.
    /// </summary>
    private float _triggeredTimer;

    private ObjectManager _objectManager;
    private GameObject _thisCamera;
    /// <summary>
    /// Ellipse semi-axes in HUD units for the edge arrows; -1 means not yet computed, and Update
    /// fills them once a camera is set.
    /// </summary>
    private float _indicatorEllipsLongAxis = -1;
    private float _indicatorEllipsShortAxis = -1;

    private GameObject _incomingDangerObject;
    private IncomingDangerInfo _incomingDangerInfo;

    private PlayableDirector TrapIconDirector;
    private bool isPlaying = false;
    /// <summary>
    /// Timeline time at which the trap-available pose is held; the triggered animation runs from
    /// here to here plus _triggeredTimerTime.
    /// </summary>
    private float _timeLineOffset = 4.4f;
    private bool shieldDebugTestbool = false;
    /// <summary>
    /// Time of the last trap-available sound; UpdateTrapIcon compares against it so the sound plays
    /// at most once every 3 seconds.
    /// </summary>
    private float TrapAvailableSoundLastTime = 0;
    private CameraFollow _cameraScript;


    [SerializeField] private AnimationCurve _pickupScalingCurve;

    /// <summary>
    /// Last speed shown, returned unchanged while the game is paused so the readout freezes.
    /// </summary>
    private float visualSpeedBeforePauze = 0;
    /// <summary>
    /// Shields in a row that were hit by a trap; _trapHit records a hit during the current shield
    /// so expiry can decide whether to reset the streak.
    /// </summary>
    private int _trapStreak = 0;
    private bool _trapHit = false;

    private void Awake()
    {
        // Hides the whole HUD when setup disables player HUDs; Update never re-enables it in that
        // case.
        if (GameSetupScript.Instance.DisablePlayerHUD)
        {
            CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
            canvasGroup.interactable = false;
            canvasGroup.alpha = 0;
        }
        else
        {
            CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
            canvasGroup.interactable = true;
            canvasGroup.alpha = 1;
        }
    }

    private void Start()
    {
        _playerID = transform.parent.GetComponentInParent<PlayerID>().PlayerNumber;
        _vB = transform.parent.GetComponent<VehicleBehaviour>();
        _ship = _vB.gameObject;

        _iconColorStart = _trapIcon.GetComponent<Image>().color;
        _iconColor = Color.green;

        _objectManager = ObjectManager.Instance;

        _distance = new Vector3();
        _scale = new Vector3();
        alphamodifier = new Color(1, 1, 1, 1);

        // Keeps at most _maxPowerDot dots; any extra dot objects from the inspector list are
        // destroyed.
        foreach (GameObject go in _dotImageList)
        {
            if (_powerDotList.Count < _maxPowerDot)
            {
                _powerDotList.Add(go.GetComponent<PowerUIDot>());
            }
            else
            {
                Destroy(go);
            }
        }

        _trapShieldMeshRenderer = _trapShield.GetComponent<MeshRenderer>();
        _trapShieldMeshRenderer.enabled = false;

        TrapIconDirector = GetComponent<PlayableDirector>();
        TrapIconDirector.playOnAwake = false;

        TrapAvailableSoundLastTime = Time.timeSinceLevelLoad;

        // The camera list is indexed by player number, so it must already hold an entry for this
        // player when Start runs.
        GameObject camera = ObjectManager.Instance.AllPlayerCameras[_playerID];

        if (camera != null)
        {
            _cameraScript = camera.GetComponent<CameraFollow>();
        }
    }

    private void Update()
    {
        // Looking back hides the HUD; otherwise it is shown again, unless HUDs are disabled by
        // setup.
        if (_cameraScript != null && _cameraScript.isLookingBack())
        {
            CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
            canvasGroup.interactable = false;
            canvasGroup.alpha = 0;
        }
        else if (!GameSetupScript.Instance.DisablePlayerHUD)
        {
            CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
            canvasGroup.interactable = true;
            canvasGroup.alpha = 1;
        }

        // Axes are derived from a 500-unit reference height with 16:9 width, scaled by the camera
        // viewport and shrunk to 90%. A full-screen camera gives short 1*0.5*500*0.9 = 225 and
        // long 1*888.9*0.9 = 800; a half-width split-screen camera gives long 400.
        if(_indicatorEllipsLongAxis< 0 && _thisCamera != null)
        {
            float ColumnSpan = 500 * 1.7777778f;
            _indicatorEllipsShortAxis = _thisCamera.GetComponent<Camera>().rect.height * 0.5f * 500 * 0.9f;
            _indicatorEllipsLongAxis = _thisCamera.GetComponent<Camera>().rect.width * ColumnSpan * 0.9f;
        }

        // Text is refreshed while racing or before any countdown, so it stays frozen during the
        // start countdown.
        if (GameManager.Instance.GameIsStarted || (!GameManager.Instance.GameIsStarted && !GameManager.Instance.CountdownIsStarted))
        {
            switch (GameManager.Instance.CurrentRaceType)
            {
                case GameManager.RaceType.Single:
                case GameManager.RaceType.Training:
                    UpdateSingle();
                    break;

                case GameManager.RaceType.DeathRace:
                    UpdateDeathMatch();
                    break;

                case GameManager.RaceType.Countdown:
                    UpdateCountDown();
                    break;
                default:
                    break;
            }

        }

        CheckPlayersBehind();
        ShowDanger();

        // When a running shield expires, the mesh and the vehicle shield turn off. The streak
        // resets only if no trap hit landed during that shield, and the hit flag is cleared for
        // the next one.
        if (_trapShield != null)
        {
            if (_trapShieldTimer > 0)
            {
                _trapShieldTimer -= Time.deltaTime;

                if (_trapShieldTimer <= 0)
                {
                    _trapShieldMeshRenderer.enabled = false;
                    _vB.SetShield(false);

                    if (!_trapHit)
                    {
                        _trapStreak = 0;
                    }

                    _trapHit = false;
                }
            }
            else
            {
                // With no shield running, the mesh is forced off unless the debug flag keeps it
                // visible.
                if (!shieldDebugTestbool)
                {
                    _trapShieldMeshRenderer.enabled = false;
                }
            }
        }

        UpdateTrapIcon();
    }

    private void UpdateSingle()
    {
        int position = ObjectManager.Instance.RaceTrackManager.GetPlace(_playerID);
        _position.text = ToOrdinal(position);

        int laps = ObjectManager.Instance.RaceTrackManager.GetLaps(_playerID);
        // Lap count from the track manager starts at zero, so one is added for display; training
        // shows X as the total.
        laps++;
        string nbrLaps = GameManager.Instance.CurrentRaceType == GameManager.RaceType.Training ? "X" : "" + GameManager.Instance.NumLaps;
        _laps.text = string.Format("{0}/{1}", laps.ToString(), nbrLaps);

        // Speed is truncated to an int and clamped to 0..10000 before display.
        _speed.text = "" + Mathf.Clamp((int)(GetVisualSpeed()), 0, 10000);
    }

    private void UpdateDeathMatch()
    {
        int position = ObjectManager.Instance.RaceTrackManager.GetPlace(_playerID);
        _position.text = ToOrdinal(position);
        // In death races the lap field shows players still alive over total players.
        _laps.text = string.Format("{0}/{1}", ObjectManager.Instance.RaceTrackManager.GetCurrentNumberOfPlayerAlive().ToString(), GameManager.Instance.TotalNumberOfPlayers);
        _speed.text = "" + Mathf.Clamp((int)(GetVisualSpeed()), 0, 100000);

        setColorByPosition(position);
    }

    private void UpdateCountDown()
    {
        int position = ObjectManager.Instance.RaceTrackManager.GetPlace(_playerID);
        _position.text = ToOrdinal(position);
        float distance = GameManager.Instance.GetPlayerdata(_playerID).Distance;

        // Distance is scaled by 0.001 and shown with two decimals and a km suffix, e.g. 12340
        // becomes 12.34 km.
        distance *= 0.001f;

        _laps.text = string.Format("" + string.Format("{0:0.00}", distance) + " km");

        _speed.text = "" + Mathf.Clamp((int)(GetVisualSpeed()), 0, 10000);
    }

    /// <summary>
    /// Last place among alive players gets _lastColor, or _WarningColor once the track manager
    /// reports a removed player; any other place gets _defaultColor. All four text fields are
    /// recoloured together.
    /// </summary>
    private void setColorByPosition(int pos)
    {
        TrackManager trm = ObjectManager.Instance.RaceTrackManager;
        if (pos == trm.GetCurrentNumberOfPlayerAlive())
        {
            if(!trm.PlayerHasBeenRemoved())
            {
                _position.faceColor = _lastColor; _kmh.faceColor = _lastColor; _speed.faceColor = _lastColor; _laps.faceColor = _lastColor;
            }
            else
            {
                _position.faceColor = _WarningColor; _kmh.faceColor = _WarningColor; _speed.faceColor = _WarningColor; _laps.faceColor = _WarningColor;
            }
        }
        else
        {
            _position.faceColor = _defaultColor; _kmh.faceColor = _defaultColor; _speed.faceColor = _defaultColor; _laps.faceColor = _defaultColor; 
        }
    }


    /// <summary>
    /// Lights the dot at the current count, animates its scale, then raises the count and tells the
    /// body HUD. The coroutine starts only while the object is active, because Unity cannot start
    /// coroutines on an inactive object.
    /// </summary>
    public void AddPowerDot()
    {
        _powerDotList[_ActiveDotCount].SetActive();
        if(gameObject.activeSelf)
            StartCoroutine(AddedPickup(_ActiveDotCount, 1));
        _ActiveDotCount++;
        _HUDonBodyUI.SetPickUps(_ActiveDotCount);
    }

    public void PickUpsFull()
    {
        _PowerDotDirector.Stop();
        _PowerDotDirector.Play();
    }

    /// <summary>
    /// Eases the dot's scale through _pickupScalingCurve over time seconds; progress is 1 -
    /// remaining/total, so with time 1, after 0.25 s the curve is read at 0.25.
    /// </summary>
    IEnumerator AddedPickup(int activeDotCount, float time)
    {
        if (time <= 0)
            yield return null;

        float Timer = time;
        while (time > 0)
        {
            time -= Time.deltaTime;

            float scale = _pickupScalingCurve.Evaluate(1 - (time / Timer));
            _powerDotList[activeDotCount].SetScaleOffset(scale);

            yield return null;
        }
    }

    /// <summary>
    /// Turns off dots from the highest lit one downwards, one per count, updating the body HUD
    /// after each.
    /// </summary>
    public void RemovePowerDot(int number = 1)
    {
        for (int i = 0; i < number; i++)
        {
            _powerDotList[_ActiveDotCount - 1].SetInActive();
            _ActiveDotCount--;
            _HUDonBodyUI.SetPickUps(_ActiveDotCount);
        }
    }

    public void RemoveAllPowerDot()
    {
        for (int i = 0; i < _powerDotList.Count; i++)
        {
            _powerDotList[i].SetInActive();
        }
        _ActiveDotCount = 0;
        _HUDonBodyUI.SetPickUps(_ActiveDotCount);
    }

    /// <summary>
    /// Adds an English ordinal suffix; 11 to 13 in each hundred take th, e.g. 1st, 22nd, 13th,
    /// 111th, 103rd. Zero and negatives come back as plain numbers.
    /// </summary>
    public string ToOrdinal(int num)
    {
        if (num <= 0) return num.ToString();

        switch (num % 100)
        {
            case 11:
            case 12:
            case 13:
                return num + "th";
        }

        switch (num % 10)
        {
            case 1:
                return num + "st";
            case 2:
                return num + "nd";
            case 3:
                return num + "rd";
            default:
                return num + "th";
        }
    }

    private void CheckPlayersBehind()
    {
        // The arrow is hidden before the start, after finishing, with no one behind (negative
        // index), when that player is disconnected online, or beyond maxDistance.
        if (!GameManager.Instance.GameIsStarted)
        {

            _playerBehindArrow.SetActive(false);
            return;
        }

        if (_vB.HasFinished())
        {
            _playerBehindArrow.SetActive(false);
            return;
        }

        int playerBehind = _objectManager.RaceTrackManager.GetPlayerIndexBehind(_playerID, 1);

        if (playerBehind < 0)
        {
            _playerBehindArrow.SetActive(false);
            return;
        }

        if (_objectManager.AllPlayerVehicleBehaviour[playerBehind].IsDisconnectedOnline())
        {
            _playerBehindArrow.SetActive(false);
            return;
        }

        _distance = _objectManager.AllPlayerShips[playerBehind].transform.position - _ship.transform.position;

        float distanceBehindMagnitude = _distance.magnitude;

        if (distanceBehindMagnitude > maxDistance)
        {
            _playerBehindArrow.SetActive(false);
            return;
        }

        // Alpha fades linearly with distance: 15 units away with maxDistance 60 gives 0.75.
        alphamodifier.a = 1 - distanceBehindMagnitude / maxDistance;

        _playerBehindArrow.GetComponentInChildren<Image>(true).color = alphamodifier;

        // The offset is flattened onto the camera plane, then measured as an angle from camera up.
        // The sign comes from the cross product with the camera forward axis, giving a signed
        // screen angle in -180..180.
        _distance = Vector3.ProjectOnPlane(_distance, _thisCamera.transform.forward);

        float Angle = Vector3.Angle(_thisCamera.transform.up, _distance) * Mathf.Sign(Vector3.Dot(Vector3.Cross(_thisCamera.transform.up, _distance), _thisCamera.transform.forward));
        _distance.x = 0;
        _distance.y = 0;
        _distance.z = Angle;

        // Only directions more than 95 degrees from screen up, i.e. toward the bottom of the view,
        // show the arrow.
        if (Mathf.Abs(Angle) < 95.0f)
        {
            _playerBehindArrow.SetActive(false);
            return;
        }

        _playerBehindArrow.SetActive(true);
        _playerBehindArrow.transform.localEulerAngles = _distance;

        // Converts the up-based angle into a standard angle from the x axis and wraps it to
        // 0..360, e.g. 180 becomes -90 then 270.
        float angle = Angle;

        angle *= -1;
        angle += 90;

        if (angle < 0)
        { angle += 360; }

        float SinTheta = Mathf.Sin(Mathf.PI / 180 * angle);
        float CosTheta = Mathf.Cos(Mathf.PI / 180 * angle);

        _distance.x = 0;
        // Polar radius of the ellipse, ab / sqrt(a^2 sin^2 + b^2 cos^2). Straight down (270) gives
        // the short axis, e.g. 225, and the child is pushed that far along the rotated parent's
        // up.
        _distance.y = (_indicatorEllipsLongAxis * _indicatorEllipsShortAxis) / Mathf.Sqrt(_indicatorEllipsLongAxis * _indicatorEllipsLongAxis * (SinTheta * SinTheta) + _indicatorEllipsShortAxis * _indicatorEllipsShortAxis * (CosTheta * CosTheta));
        _distance.z = 0;

        _playerBehindArrow.transform.GetChild(0).localPosition = _distance;

    }

    /// <summary>
    /// Only stores the reference; the ellipse axes are computed on the next Update.
    /// </summary>
    public void SetCamera(ref GameObject cameraComponent)
    {
        _thisCamera = cameraComponent;
    }

    public void UpdateTrapIcon()
    {
        // Icon logic runs while a trap is available or triggered, and keeps running until the
        // triggered phase ends.
        if (_vB.IsTrapAvailable() || _vB.IsTrapTriggered() || _triggeredTimer > 0)
        {
            if (TrapIconDirector != null)
            {
                // Starts the intro animation only when it is not already playing, not in the
                // triggered phase, and still before the hold pose.
                if (!isPlaying && _triggeredTimer <= 0 && TrapIconDirector.time < _timeLineOffset - 0.3f)
                {
                    TrapIconDirector.Play();
                    isPlaying = true;

                    if(Time.timeSinceLevelLoad - TrapAvailableSoundLastTime > 3) //To ensure that the Sound doesn't play all the time.
                    {
                        AudioManager.Instance.PlayTrapAvailableSound(_playerID);
                        TrapAvailableSoundLastTime = Time.timeSinceLevelLoad;
                    }
                }

                if (isPlaying)
                {
                    // Once the intro reaches the hold point, the playhead is parked just before it
                    // and paused, so the icon rests in its available pose.
                    if(TrapIconDirector.time >= _timeLineOffset - 0.1f && _triggeredTimer <= 0)
                    {
                        TrapIconDirector.time = _timeLineOffset - 0.2f;
                        TrapIconDirector.Pause();
                        isPlaying = false;
                    }
                }
            }

            string name = _vB.GetTrapName();

            // The sprite is picked by substring match on the trap name, checked top to bottom, so
            // a name containing several keys gets the first matching branch; anything unmatched
            // shows _NoTrapImageSprite.
            if (name.Contains("Turret"))
            {
                _trapIcon.sprite = _turretSprite;
            }
            else if (name.Contains("CubeStackTrap") || name.Contains("StackTrap"))
            {
                _trapIcon.sprite = _cubeStackSprite;
            }
            else if (name.Contains("RockStackTrap"))
            {
                _trapIcon.sprite = _cubeStackSprite;
            }
            else if (name.Contains("CollapsingTunnel"))
            {
                _trapIcon.sprite = _collapsingtrap;
            }
            else if (name.Contains("RockTrackBreakingTrap"))
            {
                _trapIcon.sprite = _collapsingtrap;
            }
            else if (name.Contains("MineTrap"))
            {
                _trapIcon.sprite = _minetrapSprite;
            }
            else if (name.Contains("IcingTrap"))
            {
                _trapIcon.sprite = _icetrapSprite;
            }
            else if(name.Contains("GateTrap"))
            {
                _trapIcon.sprite = _doortrapSprite;
            }
            else if(name.Contains("SpaceCannonTrap"))
            {
                _trapIcon.sprite = _cannontrapSprite;
            }
            else if(name.Contains("IcicleTrap") || name.Contains("TrapIcicle") || name.Contains("Icicle"))
            {
                _trapIcon.sprite = _IcicleTrapSprite;
            }
            else if(name.Contains("EngineFireTrap"))
            {
                _trapIcon.sprite = _EngineFiretrapSprite;
            }
            else if (name.Contains("ElectricTrap"))
            {
                _trapIcon.sprite = _ElectrictrapSprite;
            }
            else if (name.Contains("EmpTrap"))
            {
                _trapIcon.sprite = _EMPTrapSprite;
            }
            else if (name.Contains("OilTrap"))
            {
                _trapIcon.sprite = _OiltrapSprite;
            }
            else if (name.Contains("ForceFieldTrap"))
            {
                _trapIcon.sprite = _ForceFieldTrapSprite;
            }
            else if (name.Contains("TreeTrap"))
            {
                _trapIcon.sprite = _TreeTrapSprite;
            }
            else if (name.Contains("FlameThrower"))
            {
                _trapIcon.sprite = _FlameThrowerTrapSprite;
            }
            else if (name.Contains("SquashingTrap"))
            {
                _trapIcon.sprite = _SquachTrapSprite;
            }
            else if (name.Contains("InvertControl"))
            {
                _trapIcon.sprite = _InvertingTrapSprite;
            }
            else
            {
                _trapIcon.sprite = _NoTrapImageSprite;
            }

            // A trigger starts a one-second phase during which the playhead is set by hand from
            // offset to offset+1: timer 1 gives 4.4, timer 0.5 gives 4.9.
            if (_vB.IsTrapTriggered() && _triggeredTimer <= 0)
            {
                _triggeredTimer = _triggeredTimerTime;
            }

            if (_triggeredTimer > 0)
            {
                TrapIconDirector.time = _timeLineOffset + _triggeredTimerTime - _triggeredTimer;
                _triggeredTimer -= Time.deltaTime;
            }
        }
        else if (_triggeredTimer <= 0)
        {
            // With no trap and no triggered phase left, the timeline is paused and rewound near
            // its start, and the icon object is hidden.
            if (TrapIconDirector != null)
            {
                TrapIconDirector.Pause();
                isPlaying = false;
                TrapIconDirector.time = 0.01f;

                _trapIcon.gameObject.SetActive(false);
            }

            _triggeredTimer = 0.0f;
            alphaChangeRate = Mathf.Abs(alphaChangeRate);
        }
        else
        {
            // The triggered scrub continues even after the vehicle no longer reports a trap, so
            // the animation always finishes.
            TrapIconDirector.time = _timeLineOffset + _triggeredTimerTime - _triggeredTimer;
            _triggeredTimer -= Time.deltaTime;
        }
    }
    public void SetTrapAvailable()
    {
    }

    public void SetTrapUnavailable()
    {
    }

    public void SetTrapTriggered()
    {
    }

    public void ShowIncomingDangerIcon()
    {
        // Skips the call when the warning is already playing so it does not restart from the
        // beginning.
        if ( (_dangerAnim != null) && (_dangerAnim.state != PlayState.Playing))
        {
            _dangerAnim.Play();
        }
    }

    /// <summary>
    /// With useArrow, this object and distance window replace any previous danger for ShowDanger to
    /// track for TimeToShow seconds. The warning animation plays only if it is not already playing.
    /// </summary>
    public void IncomingDanger(ref GameObject dangerObject, float TimeToShow, float MaxDistance = 60, float MinDistance = 0, bool useArrow = false, bool useWarning = true)
    {
        if (useArrow)
        {
            _incomingDangerObject = dangerObject;
            _incomingDangerInfo.MaxDistance = MaxDistance;
            _incomingDangerInfo.MinDistance = MinDistance;
            _incomingDangerInfo.Timer = TimeToShow;
        }
        if (useWarning && _dangerAnim != null && _dangerAnim.state!= PlayState.Playing)
        {
            _dangerAnim.Play();
        }
    }

    private void ShowDanger()
    {
        if (_vB.HasFinished())
        {
            DangerIndicator.SetActive(false);
            return;
        }

        if (_incomingDangerObject == null)
        {
            DangerIndicator.SetActive(false);
            return;
        }

        // When the display time runs out, the tracked object is dropped, so later frames leave the
        // indicator hidden until IncomingDanger is called again.
        if(_incomingDangerInfo.Timer <= 0)
        {
            _incomingDangerObject = null;
            DangerIndicator.SetActive(false);
            return;
        }

        _incomingDangerInfo.Timer -= Time.deltaTime;

        DangerIndicator.SetActive(true);

        _distance = _incomingDangerObject.transform.position - _ship.transform.position;
        float dangerDistance = _distance.magnitude;

        // The timer keeps running while the danger is outside the Min..Max window; the indicator
        // just stays hidden for those frames.
        if (dangerDistance > _incomingDangerInfo.MaxDistance || dangerDistance < _incomingDangerInfo.MinDistance)
        {
            DangerIndicator.SetActive(false);
            return;
        }

        // With min 0 and max 60, a danger 30 away gives factor 0.5, so alpha 0.5 and scale 1.1; at
        // 6 away, alpha 0.9 and scale 1.98. Alpha is clamped to 0.5..1 and scale to 0.2..10.
        alphamodifier.a = Mathf.Clamp(1 - (dangerDistance - _incomingDangerInfo.MinDistance) / (_incomingDangerInfo.MaxDistance), 0.5f, 1);

        DangerIndicator.GetComponentInChildren<Image>().color = alphamodifier;

        _scale.x = Mathf.Clamp(2.2f * (1 - ((dangerDistance - _incomingDangerInfo.MinDistance) / (_incomingDangerInfo.MaxDistance))), 0.2f, 10);
        _scale.y = Mathf.Clamp(2.2f * (1 - ((dangerDistance - _incomingDangerInfo.MinDistance) / (_incomingDangerInfo.MaxDistance))), 0.2f, 10);
        _scale.z = Mathf.Clamp(2.2f * (1 - ((dangerDistance - _incomingDangerInfo.MinDistance) / (_incomingDangerInfo.MaxDistance))), 0.2f, 10);

        DangerIndicator.GetComponentInChildren<Image>().transform.localScale = _scale;

        _distance = Vector3.ProjectOnPlane(_distance, _thisCamera.transform.forward);

        float Angle = Vector3.Angle(_thisCamera.transform.up, _distance) * Mathf.Sign(Vector3.Dot(Vector3.Cross(_thisCamera.transform.up, _distance), _thisCamera.transform.forward));
        _distance.x = 0;
        _distance.y = 0;
        _distance.z = Angle;

        DangerIndicator.transform.localEulerAngles = _distance;

        float angle = Angle;

        angle *= -1;
        angle += 90;

        if (angle < 0)
        { angle += 360; }

        float SinTheta = Mathf.Sin(Mathf.PI / 180 * angle);
        float CosTheta = Mathf.Cos(Mathf.PI / 180 * angle);

        _distance.x = 0;
        // Same ellipse radius as the behind arrow but with the short axis doubled, so straight
        // down places the danger indicator at twice the short axis.
        _distance.y = ((_indicatorEllipsLongAxis * _indicatorEllipsShortAxis) * 2) / Mathf.Sqrt(_indicatorEllipsLongAxis * _indicatorEllipsLongAxis * (SinTheta * SinTheta) + (_indicatorEllipsShortAxis * 2) * (_indicatorEllipsShortAxis * 2) * (CosTheta * CosTheta));
        _distance.z = 0;

        DangerIndicator.transform.GetChild(0).localPosition = _distance;
    }

    /// <summary>
    /// Flashes the lit dots red for timer seconds, then clears every dot and the vehicle's pickups;
    /// the power dot timeline is restarted from the beginning.
    /// </summary>
    public void RemoveActivePowerups(float timer)
    {
        StartCoroutine(FlashandRemoveActivePowerups(timer));
        _PowerDotDirector.Stop();
        _PowerDotDirector.Play();
        _redColor = Color.red;

    }

    IEnumerator FlashandRemoveActivePowerups(float timer)
    {
        while (timer > 0)
        {
            timer -= Time.deltaTime;

            // Recolours every active dot each frame, so dots lit during the flash also turn red.
            for (int i = 0; i < _powerDotList.Count; i++)
            {
                if (_powerDotList[i].IsActive())
                {
                    _powerDotList[i].SetColor(_redColor);
                }
            }

            yield return null;
        }

        for (int i = 0; i < _powerDotList.Count; i++)
        {
            _powerDotList[i].SetInActive();
        }

        _vB.RemoveAllPickups();
    }

    public float GetVisualSpeed()
    {
        // While paused, or before the vehicle is known, the last displayed value is returned;
        // otherwise vehicle speed times _speedMultiplier, e.g. 20 * 8 = 160.
        if (GameManager.Instance.GameIsPaused || _vB == null)
        {
            return visualSpeedBeforePauze;
        }

        visualSpeedBeforePauze = _vB.GetSpeed() * _speedMultiplier;
        return visualSpeedBeforePauze;
    }

    public void SetMaxPickup(int nbr)
    {
        _maxPowerDot = nbr;
    }

    public void SetShield(Color shieldColor)
    {
        // AI vehicles get no visible shield; for players, the timer restarts at _trapShieldTime
        // and the hit flag clears, so the streak depends on this new shield.
        if(!_vB.ISAI())
        {
            _trapShieldMeshRenderer.enabled = true;
            _trapShieldMeshRenderer.material.SetColor("_MainColor", shieldColor);
            _trapShieldTimer = _trapShieldTime;
            _trapHit = false;
            _vB.SetShield(true);
        }
    }

    public void SetShieldTime(float shieldTime)
    {
        _trapShieldTime = shieldTime;
    }

    public void TurnOffShield()
    {
        if (_vB != null && !_vB.ISAI())
        {
            // A tiny positive timer lets the next Update run the normal expiry path: hiding the
            // mesh, clearing the vehicle shield and handling the streak.
            _trapShieldTimer = 0.001f;
        }
    }

    /// <summary>
    /// Recolours the active shield and counts a hit, so the streak survives when this shield
    /// expires.
    /// </summary>
    public void TrapHitPlayer(int playerID, Color shieldColor)
    {
        _trapShieldMeshRenderer.material.SetColor("_MainColor", shieldColor);
        _trapHit = true;
        _trapStreak++;
    }

    public int GetTrapStreak()
    {
        return _trapStreak;
    }

    public void SetShieldMesh(Mesh shieldMesh)
    {
        _trapShield.GetComponent<MeshFilter>().mesh = shieldMesh;
    }

    public void RemoveShield()
    {
        if (_trapShield != null)
        {
            // Once destroyed, Unity's null comparison makes Update skip all shield handling.
            Destroy(_trapShield);
        }
    }

    public void DisableIcons()
    {
        // Hides both indicators for now; the next Update may show them again through
        // CheckPlayersBehind and ShowDanger.
        DangerIndicator.SetActive(false);
        _playerBehindArrow.SetActive(false);
    }
}

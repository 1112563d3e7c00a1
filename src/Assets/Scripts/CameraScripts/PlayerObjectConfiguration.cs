/*
 * Wires up one player object for a race. Setup decides whether the player is locally controlled.
 * If it is, Setup clones the shared camera, gives it a split-screen viewport and UI layer,
 * attaches an FMOD listener and registers the HUD text fields; otherwise it hands the ship to AI
 * and hides the player's UI. Start hides whichever HUD (lap or countdown) the race type doesn't
 * use. Update waits for the countdown or race to begin, then enables the listener, sets the ship's
 * number and switches on any black filler camera; it relies on the player id and listener that
 * Start and Setup fill in.
 */
using UnityEngine;
using UnityEngine.Playables;
using FMODUnity;
using UnityEngine.UI;

using TMPro;

//=================================================================================
//
//	PlayerObjectConfiguration.cs
//	Holds onto important GameObjects related to this player
//	During Player setup the function Setup it will instantiate the correct camera
//	It will configure the viewport corretly depending on the type of multiplayer
//	It will also configure the correct the UI
//
//=================================================================================

public class PlayerObjectConfiguration : MonoBehaviour
{
    // Gameobjects that must be a child of this Player
    [SerializeField]
    [Header("Canvas")]
    private PlayerCanvas _canvas;
    [SerializeField]
    private GameObject _healthOverlay;
    [SerializeField]
    private TextMeshProUGUI _playerMessage;
    [SerializeField]
    private TextMeshProUGUI _playerTimeMessage;
    [SerializeField]
    private TextMeshProUGUI _playerTimeDiffMessage;
    [SerializeField]
    private PlayableDirector _playerMessageTimeLineDirector;

    [SerializeField]
    private GameObject _SingleUI;
    [SerializeField]
    private TextMeshProUGUI _playerTime;
    [SerializeField]
    private TextMeshProUGUI _playerBestLap;
    [SerializeField]
    private TextMeshProUGUI _playerLastLap;
    [SerializeField]
    private GameObject _CountDownUI;
    [SerializeField]
    private TextMeshProUGUI _playerBestDistance;
    [SerializeField]
    private RawImage _playerTrapCam;
    [SerializeField]
    private GameObject _opponentTag;


    [SerializeField]
    [Header("Ship")]
    private GameObject _ship;
    [SerializeField]
    private GameObject _reflectionProbe;
    [SerializeField]
    private GameObject _onShipUI;

    // These GameObjects will be fetched from the Manager of managers
    private GameObject _camera;
    private GameObject _cameraUI;
    public string _name;

    // the player number identifies ship etc, player numer is controller, and the controller is the device thats controls
    private PlayerID playerId;
    /// <summary>
    /// Black filler camera that Setup creates only for the bottom-left player when three players
    /// are controlled; it stays null in every other case.
    /// </summary>
    private GameObject blackBox3waySplitscreen;
    private bool _countDownStarted = false;
    private bool _enableListner = false;
    private StudioListener _listener;

    #region Getters
    public PlayerCanvas Canvas
    {
        get { return _canvas; }
    }

    public GameObject HealthOverlay
    {
        get { return _healthOverlay; }
    }

    public GameObject Ship
    {
        get { return _ship; }
    }

    public GameObject MainCamera
    {
        get { return _camera; }
    }
    #endregion

    private void Awake()
    {
        // The label's inspector text acts as a format string, e.g. "Last {0}" becomes "Last
        // 00:00.000"; a second call would find no placeholder left and change nothing.
        _playerLastLap.text = string.Format(_playerLastLap.text, "00:00.000");
        _playerBestLap.text = string.Format(_playerBestLap.text, "00:00.000");
    }

    private void Start()
    {
        // Only one HUD stays active: countdown races keep _CountDownUI, and every other race type
        // keeps _SingleUI.
        if (GameManager.Instance.CurrentRaceType == GameManager.RaceType.Countdown)
        {
            _SingleUI.SetActive(false);
        }
        else
        {
            _CountDownUI.SetActive(false);
        }
        // Setup fetches this too; either call stores the same component, which Update reads every
        // frame.
        playerId = GetComponent<PlayerID>();
    }

    private void Update()
    {
        // One-shot latch: SetCountdownStarted runs on the first frame where either the countdown
        // or the race is flagged as started, and the flags are re-read each frame until then.
        if (!_countDownStarted)
        {
            if (GameManager.Instance.CountdownIsStarted || GameManager.Instance.GameIsStarted)
            {
                _countDownStarted = true;
                SetCountdownStarted();
            }
        }

        if (GameManager.Instance.GameIsStarted || GameManager.Instance.CountdownIsStarted)
        {
            // Second one-shot latch, so the listener and ship number are applied once. Setup also
            // reads _enableListner, so a Setup that runs after this point creates its listener
            // already enabled.
            if (!_enableListner)
            {
                _enableListner = true;
                // Only controlled players get a StudioListener in Setup; for the others _listener
                // stays null, so the check has to come before the access.
                if (GameManager.Instance.IsControlledPlayer(playerId.PlayerNumber))
                {
                    _listener.enabled = true;
                }
                //the engine of the ship the racer flies: a local player's current ship, an online player's sent one, a bot's the first
                _ship.GetComponent<VehicleBehaviour>().SetShipNumber(GameManager.Instance.IsControlledPlayer(playerId.PlayerNumber) ? PlayerPrefs.GetInt("ShipNr") : _ship.GetComponentInChildren<ConfigureShip>().CurrentShipConfig.ShipNr);
            }
        }
    }

    /// <summary>
    /// PLayer num  CameraNr
    ///     0       0
    ///     1       0
    ///     2       1
    ///     3       1
    /// </summary>
    public void Setup()
    {
        playerId = GetComponent<PlayerID>();

        // Controlled players get a camera, a viewport, a HUD and a listener; the else branch gives
        // the ship to AI instead.
        if (GameManager.Instance.IsControlledPlayer(playerId.PlayerNumber))
        {
            GameObject camera = ObjectManager.Instance.FirstCam;

            // Each controlled player gets its own clone of the shared camera, stored under its
            // player number so that other scripts can find it.
            _camera = Instantiate(camera, camera.transform.position, Quaternion.identity);
            _camera.transform.SetParent(transform);
            ObjectManager.Instance.AllPlayerCameras[playerId.PlayerNumber] = _camera;
            // The UI camera is a separate camera inside the clone. It renders this player's canvas
            // and gets the same viewport rect as the main camera below.
            _cameraUI = _camera.GetComponentInChildren<ActivateThisObject>().CameraUI;

            _canvas.SetControlled(true, false);
            _canvas.SetPlayerID(playerId.PlayerNumber);                      
            _onShipUI.GetComponent<OnShipUI>().SetCamera(ref _camera);

            _listener = _camera.AddComponent<StudioListener>();
            // The listener index matches the player number. It starts disabled unless Update has
            // already seen the race or countdown begin.
            _listener.ListenerNumber = playerId.PlayerNumber;
            _listener.enabled = _enableListner;

            int playerNumber = playerId.PlayerNumber;
            // In online mode every local view uses the player-0 layout, whatever the network
            // player number is. Outside split screen that case sets no rect, so the prefab's rect
            // is kept.
            if (GameSetupScript.Instance.OnlineMode)
            {
                playerNumber = 0;
            }
            switch (playerNumber)
            {
                case 0:// Top Left             
                    #region Top_Left viewport                    
                    if (GameManager.Instance.CurrentGameType == GameManager.GameType.SplitScreenMultiplayer)
                    {
                        // Viewport rects are normalized with the origin at the bottom-left:
                        // (0,0,0.5,1) is the left half for two players, and (0,0.5,0.5,0.5) is the
                        // top-left quarter for three or four.
                        if (GameManager.Instance.NumberOfPlayers == 2)
                        {

                            _camera.GetComponent<Camera>().rect = new Rect(0f, 0f, 0.5f, 1f);
                            _cameraUI.GetComponent<Camera>().rect = new Rect(0f, 0f, 0.5f, 1f);
                        }
                        else if (GameManager.Instance.NumberOfPlayers > 2)
                        {
                            _camera.GetComponent<Camera>().rect = new Rect(0f, 0.5f, 0.5f, 0.5f);
                            _cameraUI.GetComponent<Camera>().rect = new Rect(0f, 0.5f, 0.5f, 0.5f);
                        }
                    }
                    #endregion
                    break;

                case 1:// Top Right
                    #region Top_Right viewport   
                    // Two players get the right half (x from 0.5, full height); more than two get
                    // the top-right quarter (x and y both from 0.5).
                    if (GameManager.Instance.NumberOfPlayers == 2)
                    {
                        _camera.GetComponent<Camera>().rect = new Rect(0.5f, 0f, 0.5f, 1f);
                        _cameraUI.GetComponent<Camera>().rect = new Rect(0.5f, 0f, 0.5f, 1f);
                    }
                    else if (GameManager.Instance.NumberOfPlayers > 2)
                    {
                        _camera.GetComponent<Camera>().rect = new Rect(0.5f, 0.5f, 0.5f, 0.5f);
                        _cameraUI.GetComponent<Camera>().rect = new Rect(0.5f, 0.5f, 0.5f, 0.5f);
                    }

                    // 1 << 12 = 4096, so this UI camera renders only layer 12. Moving the on-ship
                    // UI, the canvas and its children to that layer keeps this player's HUD out of
                    // the other players' UI cameras. Player 0 keeps the prefab's mask and layers.
                    _cameraUI.GetComponent<Camera>().cullingMask = 1 << 12;
                    _onShipUI.layer = 12;
                    _canvas.gameObject.layer = 12;
                    // GetComponentsInChildren includes the canvas's own transform but, by default,
                    // skips inactive children, so those keep their old layer.
                    Transform[] tfp = _canvas.GetComponentsInChildren<Transform>();
                    foreach (Transform tf in tfp)
                    {
                        tf.gameObject.layer = 12;
                    }
                    #endregion
                    break;

                case 2:// Bot Left
                    #region Bot_Left viewport                    
                    // Bottom-left quarter whatever the player count; layer 13 isolates this HUD
                    // the same way as layer 12 above.
                    _camera.GetComponent<Camera>().rect = new Rect(0f, 0f, 0.5f, 0.5f);
                    _cameraUI.GetComponent<Camera>().rect = new Rect(0f, 0f, 0.5f, 0.5f);
                    _cameraUI.GetComponent<Camera>().cullingMask = 1 << 13;

                    _onShipUI.layer = 13;
                    _canvas.gameObject.layer = 13;
                    Transform[] tfb = _canvas.GetComponentsInChildren<Transform>();
                    foreach (Transform tf in tfb)
                    {
                        tf.gameObject.layer = 13;
                    }

                    // With three controlled players the bottom-right quarter has no view. This
                    // camera draws no layers (cullingMask 0) and only clears that quarter to solid
                    // black. It starts disabled, and SetCountdownStarted switches it on.
                    if (GameManager.Instance.GetNrofControlledPlayers() == 3)
                    {
                        Camera newCam = new GameObject().AddComponent<Camera>();
                        newCam.rect = new Rect(0.5f, 0f, 0.5f, 0.5f);
                        newCam.cullingMask = 0;
                        newCam.backgroundColor = Color.black;
                        newCam.clearFlags = CameraClearFlags.SolidColor;
                        newCam.enabled = false;

                        blackBox3waySplitscreen = newCam.gameObject;
                    }
                    #endregion
                    break;

                case 3:// Bot Right
                    #region Bot_Right viewport                                        
                    // Bottom-right quarter, isolated on layer 14 (mask 16384) like the other
                    // quarters.
                    _camera.GetComponent<Camera>().rect = new Rect(0.5f, 0f, 0.5f, 0.5f);
                    _cameraUI.GetComponent<Camera>().rect = new Rect(0.5f, 0f, 0.5f, 0.5f);
                    _cameraUI.GetComponent<Camera>().cullingMask = 1 << 14;
                    _onShipUI.layer = 14;
                    _canvas.gameObject.layer = 14;
                    Transform[] tfc = _canvas.GetComponentsInChildren<Transform>();
                    foreach (Transform tf in tfc)
                    {
                        tf.gameObject.layer = 14;
                    }
                    #endregion
                    break;

            }

            // Start to check this camera and set it up to follow player
            _camera.GetComponentInChildren<CameraFollow>().SetPlayer(_ship);

            //This enables the UIcamera.
            _canvas.GetComponent<Canvas>().worldCamera = _cameraUI.GetComponent<Camera>();
            _cameraUI.GetComponent<Camera>().enabled = true;

            _ship.GetComponent<VehicleBehaviour>().SetAI(false);

            // This makes sure the left side shows the players own information, and the bottom shows the info of other players.
            PlayerMessageScript.AddMessageTextField(playerId.PlayerNumber, _playerMessage, _playerTimeMessage, _playerTimeDiffMessage, _playerMessageTimeLineDirector);
            // Each controlled player registers its message and time fields. Countdown races add a
            // best-distance field, other races add best-lap and last-lap fields, matching the HUD
            // that Start leaves active.
            PlayerMessageScript.AddTimeTextField(playerId.PlayerNumber, _playerTime);
            if (GameManager.Instance.CurrentRaceType == GameManager.RaceType.Countdown)
            {
                PlayerMessageScript.AddBestDistanceTextField(playerId.PlayerNumber, _playerBestDistance);
            }
            else
            {
                PlayerMessageScript.AddBestLapTextField(playerId.PlayerNumber, _playerBestLap);
                PlayerMessageScript.AddLastLapTextField(playerId.PlayerNumber, _playerLastLap);
            }
        }
        else
        {
            // If this is not a controlled player make sure to disable the canvas if not in singleplayer mode.
            _ship.GetComponent<VehicleBehaviour>().SetAI(true);
            // Non-controlled players get no camera, so _camera stays null; their canvas and
            // on-ship UI are deactivated.
            _canvas.gameObject.GetComponent<PlayerCanvas>().SetControlled(false, false);
            _canvas.gameObject.SetActive(false);           
            _onShipUI.SetActive(false);
        }

        // If this is a split screen mode disable ShipReflection probes
        if (GameManager.Instance.CurrentGameType == GameManager.GameType.SplitScreenMultiplayer)
        {
            // In split screen every player's reflection probe is turned off, whether or not the
            // player is controlled.
            _reflectionProbe.SetActive(false);
        }

        // Let this PlayerObject be a 'sibling'
        transform.SetParent(ObjectManager.Instance.PlayersParentObject.transform);

        // Resolve intra Scene references
        transform.GetComponentInChildren<VehicleBehaviour>().SetAttachedCam(_camera);
        // The reparenting and both lookups run for every player; for a non-controlled player the
        // camera passed to SetAttachedCam just above is null.
        transform.GetComponentInChildren<PlayerCollision>().SetPlayerCanvas(_canvas.gameObject);
    }

    public void ResetCamera()
    {

        // Requires Setup to have run for a controlled player, since _camera is null otherwise.
        _camera.GetComponent<CameraFollow>().ResetCamera();
    }

    public GameObject GetShip()
    {
        return _ship;
    }

    /// <summary>
    /// Returns the number of the Player
    /// </summary>
    /// <returns>
    /// example: Player1 returns 0
    ///          Player2 returns 1
    /// </returns>
    public int GetPLayerID()
    {
        return playerId.PlayerNumber;
    }

    public void SetupSwoopingIntro()
    {
        // Intros are built only for controlled players and are stored by player number, as
        // AllPlayerCameras is.
        if (!GameManager.Instance.IsControlledPlayer(playerId.PlayerNumber))
            return;

        if (ObjectManager.Instance.SwoopingIntro == null)
        {
            // The intro template is fetched lazily; if it is still missing afterwards, only a log
            // line results.
            ObjectManager.Instance.GetSwoopingIntro();
        }

        if (ObjectManager.Instance.SwoopingIntro != null)
        {
            // The clone starts at the ship's position and rotation and is activated explicitly, so
            // it runs even when the template object is inactive.
            GameObject swoopingIntro = Instantiate(ObjectManager.Instance.SwoopingIntro.gameObject, Ship.transform.position, Ship.transform.rotation);           
            swoopingIntro.SetActive(true);
            ObjectManager.Instance.AllSwoopingIntros[playerId.PlayerNumber] = swoopingIntro.GetComponent<IntroSwoopingSetup>();
            swoopingIntro.GetComponent<IntroSwoopingSetup>().SetPLayerIndex(playerId.PlayerNumber);
        }
        else
        {
            Debug.Log("[PlayerObjectConfiguration]NoSweepingIntroProvided!!!");
        }


    }

    private void SetCountdownStarted()
    {
        // The camera exists only when Setup built the three-player filler, so the null check makes
        // this a no-op otherwise.
        if (blackBox3waySplitscreen != null && blackBox3waySplitscreen.GetComponent<Camera>() != null)
        {
            blackBox3waySplitscreen.GetComponent<Camera>().enabled = true;
        }
    }
}

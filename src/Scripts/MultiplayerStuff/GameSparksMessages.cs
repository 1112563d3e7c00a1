/*
 * Runs the client side of an online race over a GameSparks real-time session as a scene-persistent
 * singleton. Incoming packets enter through HandlePackages, which reads keyed fields by opcode,
 * replaces missing values with defaults and forwards them to a handler. Outgoing messages are
 * built the same way with RTData keys and sent with SendData. The handlers share one set of state:
 * ring buffers of the local ship's recent transforms, per-ship buffers of the latest remote
 * positions, player-to-peer ID tables, and counters for the level-loaded and level-started
 * handshakes that Update and the polling methods read. A match runs in order: SetupGame loads the
 * race scene, the loaded, started and countdown steps follow, finish and Elo data fill the
 * summary, and GameOverCleanUp resets everything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking.NetworkSystem;
using UnityEngine.SceneManagement;
using GameSparks.Api.Messages;
using GameSparks.RT;

public partial class GameSparksMessages : MonoBehaviour
{
    /// <summary>
    /// Ring buffer of the local ship's world position, one slot per saved frame, written by
    /// SavePLayerTransform at _lastTimeInputIndex and read back by GetPlayerPosition.
    /// </summary>
    private Vector3[] _playerPositionsClient;
    private Quaternion[] _playerQuaternionClient;
    /// <summary>
    /// Per ring slot, the ship's world position minus the track point at its current track
    /// percentage.
    /// </summary>
    private Vector3[] _playerTrackOffset;
    private Vector3[] _appliedRelativeTrackOffsets;
    /// <summary>
    /// Per ship, the second-newest accepted remote position; with the latest position it gives the
    /// speed estimate in MssSendAllNonLocalPLayersTransforms.
    /// </summary>
    private Vector3[] _uncontrolledPlayerOldestPosition;
    private Vector3[] _uncontrolledPlayerLatestPosition;
    private Quaternion[] _uncontrolledPlayerLatestRotation;
    private Vector3[] _uncontrolledPlayerLatestSpeed;
    /// <summary>
    /// Scratch quaternion rebuilt from the Vector4 carried in opcode 201 and 210 packets.
    /// </summary>
    private Quaternion QuaternionRealpool;

    /// <summary>
    /// Singleton reference set by the first instance in Awake; any later copy destroys its own
    /// GameObject.
    /// </summary>
    public static GameSparksMessages Instance;

    //local storage
    private float[] _playerTrackPercentagePositionClient;
    /// <summary>
    /// Ring buffer of Time.timeSinceLevelLoad for each saved frame, aligned slot for slot with the
    /// position buffers.
    /// </summary>
    private float[] _timeStampClient;

    private InputPackage _lastInput;

    private float _latestOffsetRotationAngle;
    private float _latestOffsetTrackPercentage;
    private float _percentageIssues;
    private float _latestOffsetSpeed;

    private float[] _appliedTrackPercentageOffsets;
    private float[] _appliedAngleOffsets;
    private float[] _appliedSpeedOffsets;

    /// <summary>
    /// Local player index; -1 until GameSetupScript supplies it on a scene change or SetupGame
    /// assigns it.
    /// </summary>
    private int _playerIndex = -1;
    private bool _initialisedLocalClient;

    /// <summary>
    /// Number of human players in the match; -1 means unset. NrofActivePlayers - NrofPlayersLost is
    /// the count that every loaded or started quorum is compared against.
    /// </summary>
    private int NrofActivePlayers = -1;
    /// <summary>
    /// Players plus bots; sets the length of every per-ship array in InitialiseThis.
    /// </summary>
    private int NrofShips = -1;
    private int NrofPlayersLost;

    private bool debugTest = true;

    /// <summary>
    /// Length of every ring buffer; indices wrap with % 2500.
    /// </summary>
    private int _nrOfFramesToCheck = 2500;
    /// <summary>
    /// Ring slot written most recently by SavePLayerTransform.
    /// </summary>
    private int _lastTimeInputIndex;
    /// <summary>
    /// Frame counter advanced only by DebugApplyOffset, wrapping at the same ring length.
    /// </summary>
    private int _lastFrameIndex = 0;
    private int _lastFrameOnServerIndex = 0;

    private float _oldTimeStamp;
    private bool _InputRoundTrip = true;
    private bool isFirstPositionSave = true;
    private int frameWaiter;
    private float _roundTripTime = 1f;

    private int _firstPercentageCheckedFrames = 0;

    //client handling of the updated info from other players
    private float[] _uncontrolledPlayerOldestTimeStamp;
    /// <summary>
    /// Timestamp of the newest accepted packet per ship. It starts at -1, so the first packet with
    /// any timestamp above -1 is accepted.
    /// </summary>
    private float[] _uncontrolledPlayerLatestTimeStamp;

    /// <summary>
    /// Time.realtimeSinceStartup at the moment each ship's latest packet was accepted.
    /// </summary>
    float[] _ArrivalLatestTimeStamp;

    /// <summary>
    /// Timestamp of the last position send, reused by SetAIPosition so AI updates carry the same
    /// time as the local player's.
    /// </summary>
    private float _currentTimeStamp;

    private const int LEVELCOUNT = 29;
    /// <summary>
    /// Minimum number of remaining players that Update requires while levels are still loading.
    /// </summary>
    private const int MINNUMBERPLAYERS = 3;

    //CAUTION ranges from 1 player 2 player &4 or 8 player
    private int _nrPlayersReady = 0;
    /// <summary>
    /// Set once SetupGame accepts valid setup data; Update's player-count check only runs while
    /// this is true.
    /// </summary>
    private bool _sessionStarted = false;

    private bool _levelLoadedsSend = false;
    /// <summary>
    /// True once this client has reported its own level as loaded; it blocks repeat reports and
    /// tells PLayerLevelLoadedMessageHandle whether it may declare the quorum.
    /// </summary>
    private bool _gameLevelLoaded = false;
    /// <summary>
    /// True when the local level is loaded and at least the remaining player count have reported a
    /// load.
    /// </summary>
    private bool _allGameLevelsLoaded = false;

    //starting the countdown
    private bool _allStartedGameLevel = false;
    /// <summary>
    /// True once this client has sent its level-started message; it gates the started quorum check.
    /// </summary>
    private bool _startedGameLevel = false;

    private bool _startCountdown = false;
    /// <summary>
    /// Seconds left before the countdown starts; counted down in Update once _startCountdown is
    /// set.
    /// </summary>
    private float _startCountdownTimer = 0;

    private int _levelID = -1;

    /// <summary>
    /// Index of the AI ship this client drives; -1 means none. IsThisAIUnderMyControl compares
    /// against it.
    /// </summary>
    private int _AIIndexInMyControl = -1;

    //ID list for peerIDs
    private int[] _peerIDListInPLayerIDOrder;
    /// <summary>
    /// These three tables, and the peer ID table above them, are indexed by player ID and hold 8
    /// entries; -1 or "-1" marks a slot that has not been filled.
    /// </summary>
    private string[] _GSIDListInPLayerIDOrder;
    private string[] _XUIDListInPLayerIDOrder;
    /// <summary>
    /// Read by SendTimeStamp after each send; when true it ends the repeating send and sets itself
    /// back to false.
    /// </summary>
    private bool TimeStampRoutineStop;

    private GamesparksClientControl _clientConntrol;
    private GameSparksRTUnity _rtSession;

    /// <summary>
    /// Count of level-loaded notices received as opcode 106, including the one for this client if
    /// the session sends it back.
    /// </summary>
    private int _nrOfPlayerLevelLoaded = 0;
    /// <summary>
    /// Count of level-started notices received as opcode 108.
    /// </summary>
    private int _nrOfPlayerLevelStarted = 0;


    /// <summary>
    /// Skin indices for the two AI ships, stored by SetupGame from packet keys 7 and 8.
    /// </summary>
    public int _AISkin1;
    public int _AISkin2;

    /// <summary>
    /// Scratch Vector4 used to pack a rotation into a packet field; reset to zero after each
    /// position send.
    /// </summary>
    private Vector4 Quaternionpool = Vector4.zero;

    private System.DateTime serverClock;

    /// <summary>
    /// Filled by CalculateTimeDelta in milliseconds: roundTrip is the echo delay, latency is half
    /// of it, and timeDelta adds latency to the remote clock offset.
    /// </summary>
    private int timeDelta;
    private int latency;
    private int roundTrip;

    /// <summary>
    /// Seconds left on the active timeout; a negative value means no timeout is running.
    /// </summary>
    private float _timeoutTimer = -1f;
    private TimeOutType _timeOutType;

    /// <summary>
    /// Peer IDs already handled as disconnected, so a repeated notice for the same peer changes
    /// nothing.
    /// </summary>
    List<int> playersLost;

    /// <summary>
    /// Connection watchdog in seconds. It stays -1 until the first timestamp reply arrives, and
    /// each reply resets it to ConnectionCheckTimoutTime.
    /// </summary>
    float ConnectionCheckTimoutTimer = -1f;
    float ConnectionCheckTimoutTime = 25f;


    //for easier main control of game mechanics:
    private bool UseSpeed = false;
    private bool UseTrack = true;
    private bool UseTrackOffset = true;
    /// <summary>
    /// Checked only in DebugApplyOffset.
    /// </summary>
    private bool UseCorrection;

    private bool debugDoOnce = false;

    public static string XBOXSessionURI;
    public static string _sessionName;

    /// <summary>
    /// Prize money from opcode 140; GetCreditsWon splits it.
    /// </summary>
    private float _priceMoney;

    private float _timeSinceGameENedeForSummary;
    /// <summary>
    /// Seconds IsAllPlayerDataIn waits after GameEnded before it reports the summary as complete
    /// anyway.
    /// </summary>
    private float _maxTimeToWaitForSummary = 10f;
    private int _nrPlayerInfoReceived;
    /// <summary>
    /// Player indices whose finish data has arrived, so each player is counted once in
    /// _nrPlayerInfoReceived.
    /// </summary>
    private List<int> _listOfPLayersDataReceived;

    private bool _gameEndedForSummary = false;

    /// <summary>
    /// A friends race gets no bots, is marked unranked, and does not wait for Elo data.
    /// </summary>
    private bool _isFriendsRace;

    /// <summary>
    /// Set when Elo results arrive, or forced by IsAllPlayerDataIn in a friends race.
    /// </summary>
    private bool _EloIsIn = false;

    /// <summary>
    /// Keeps exactly one instance alive across scene loads. Only the instance that survives
    /// subscribes to sceneLoaded, so OnSceneWasChanged runs once per load.
    /// </summary>
    private void Awake()
    {
        if (GameSparksMessages.Instance == null)
        {
            GameSparksMessages.Instance = this;
            DontDestroyOnLoad(this.gameObject);

            SceneManager.sceneLoaded += OnSceneWasChanged;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Runs after each scene load: it re-reads the local index and session, then rebuilds every
    /// buffer through InitialiseThis. GameOverCleanUp only runs outside game and loading scenes,
    /// which is also when InitialiseThis has just recreated the peer ID table that the cleanup
    /// resets.
    /// </summary>
    void OnSceneWasChanged(Scene scene, LoadSceneMode sceneMode)
    {
        _playerIndex = GameSetupScript.Instance.GetClientControlledPlayerIndex();
        _clientConntrol = this.GetComponent<GamesparksClientControl>();
        _rtSession = GameSparksRTUnity.Instance;
        InitialiseThis();

        if (!GameSetupScript.Instance.IsThisAGameSceneOrLoading())
        {
            //if NOT in a scene where you are still in the game itself - CleanUp!!
            GameOverCleanUp();
        }

        RecheckAndRemoveLostPlayers();
    }

    /// <summary>
    /// Fetches the same components as a scene change and allocates the buffers for the first scene.
    /// </summary>
    void Start()
    {
        //successively get components
        _clientConntrol = this.GetComponent<GamesparksClientControl>();
        _rtSession = GameSparksRTUnity.Instance;

        InitialiseThis();

    }

    /// <summary>
    /// Public entry point; it only broadcasts the next-race request.
    /// </summary>
    public void StartNextRaceTimer()
    { SendStartNextRace(); }

    /// <summary>
    /// Runs when opcode 7 arrives. It keeps the session connected by cleaning up with disconnect
    /// false, rebuilds the buffers, and sends the setup request (opcode 1) for the new level.
    /// </summary>
    private void StartNextRace(int levelID)
    {
        Debug.Log("[GamesparksMessages|StartingNextRace]");
        SetLevelID(levelID);

        GameOverCleanUp(false);
        InitialiseThis();
        readyToSetup();
    }

    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so the level ID is 0 to 29. It is
    /// stored locally first, so readyToSetup later sends the same value.
    /// </summary>
    public void SendStartNextRace()
    {
        Debug.Log("[GameSparksMessages|SendingstartNextRace] ");

        SetLevelID(UnityEngine.Random.Range(0, 30));
        using (RTData data = RTData.Get())
        {
            data.SetInt(1, _playerIndex);
            data.SetInt(2, _levelID);
            _rtSession.SendData(7, GameSparksRT.DeliveryIntent.RELIABLE, data, new int[] { });
        }
    }

    /// <summary>
    /// Runs three independent per-frame checks: the start countdown, the player-count check during
    /// loading, and the generic timeout.
    /// </summary>
    void Update()
    {
        //if the game level has been loaded - andthe start countdown counter has been triggered - wait untill finished and start countdown
        if (_gameLevelLoaded && _startCountdown)
        {
            // MssHandleStartCountDown clamps the timer to at least 0.01, so it is positive when
            // the countdown is armed. The inner block then fires once, on the frame it crosses
            // zero, and never again because the outer test fails afterwards.
            if (_startCountdownTimer > 0)
            {
                _startCountdownTimer -= Time.deltaTime;
                if (_startCountdownTimer <= 0)
                {
                    PlayerMessageScript.AllConnected();
                    GameManager.Instance.StartCountDown();
                }
            }
        }

        //local player lost connection before even connecting
        if (_sessionStarted && !_allGameLevelsLoaded && NrofActivePlayers - NrofPlayersLost < MINNUMBERPLAYERS)
        {
            CancelMatch();
        }

        // The timer only ticks while it is positive; CancelTimeOut sets -1 to stop it before
        // TimedOut runs.
        if (_timeoutTimer > 0)
        {
            _timeoutTimer -= Time.deltaTime;

            if (_timeoutTimer < 0)
            {
                TimedOut();
            }
        }
    }

    // for developing and debugging purposes only
    public void DebugApplyOffset(float timeStep)
    {
        Transform shipTransform = ObjectManager.Instance.AllPlayerShips[_playerIndex].transform;

        Dreamteck.Splines.SplineResult trackResult = ObjectManager.Instance.RaceTrackManager.GetPlayerTrackPercentageSplineresult(_playerIndex);

        Vector3 offsets = shipTransform.position;
        offsets.x = Vector3.Dot(shipTransform.position - trackResult.position, trackResult.direction.normalized);
        offsets.y = Vector3.Dot(shipTransform.position - trackResult.position, trackResult.normal.normalized);
        offsets.z = Vector3.Dot(shipTransform.position - trackResult.position, Vector3.Cross(trackResult.direction, trackResult.normal).normalized);

        float trackPercent = ObjectManager.Instance.RaceTrackManager.GetPlayerTrackPercentage(_playerIndex);
        float relativeForward = ObjectManager.Instance.AllPlayerVehicleBehaviour[_playerIndex].GetSpeed();

        _lastFrameIndex = (_lastFrameIndex + 1) % _nrOfFramesToCheck;
        _currentTimeStamp += timeStep;

        MssSendLocalPlayerPositions(shipTransform.position, shipTransform.rotation, _currentTimeStamp);

        if (!UseCorrection)
        { return; }

    }

    /// <summary>
    /// Broadcasts an AI ship's transform on opcode 210, stamped with the most recent local send
    /// time.
    /// </summary>
    public void SetAIPosition(int AIIndex)
    {
        Transform shipTransform = ObjectManager.Instance.AllPlayerShips[AIIndex].transform;
        MssSendAIPlayerPositions(AIIndex, shipTransform.position, shipTransform.rotation, _currentTimeStamp);
    }

    //called by Start, OnSceneWasChanged and StartNextRace
    private void InitialiseThis()
    {
        NrofActivePlayers = GameSetupScript.Instance.NumberOfPlayers;
        NrofShips = GameSetupScript.Instance.NumberOfPlayers + GameSetupScript.Instance.Bots;

        _playerPositionsClient = new Vector3[_nrOfFramesToCheck];
        _playerQuaternionClient = new Quaternion[_nrOfFramesToCheck];

        _playerTrackOffset = new Vector3[_nrOfFramesToCheck];

        _playerTrackPercentagePositionClient = new float[_nrOfFramesToCheck];

        _lastInput = new InputPackage();

        _timeStampClient = new float[_nrOfFramesToCheck];

        _appliedTrackPercentageOffsets = new float[_nrOfFramesToCheck];
        _appliedRelativeTrackOffsets = new Vector3[_nrOfFramesToCheck];
        _appliedSpeedOffsets = new float[_nrOfFramesToCheck];
        _appliedAngleOffsets = new float[_nrOfFramesToCheck];

        _uncontrolledPlayerOldestPosition = new Vector3[NrofShips];
        _uncontrolledPlayerOldestTimeStamp = new float[NrofShips];

        _uncontrolledPlayerLatestPosition = new Vector3[NrofShips];
        _uncontrolledPlayerLatestTimeStamp = new float[NrofShips];
        _uncontrolledPlayerLatestRotation = new Quaternion[NrofShips];
        _uncontrolledPlayerLatestSpeed = new Vector3[NrofShips];

        _ArrivalLatestTimeStamp = new float[NrofShips];

        playersLost = new List<int>();
        _listOfPLayersDataReceived = new List<int>();

        //clean init
        for (int i = 0; i < _nrOfFramesToCheck; i++)
        {
            _playerPositionsClient[i] = Vector3.zero;
            _playerQuaternionClient[i] = Quaternion.identity;

            _playerTrackOffset[i] = Vector3.zero;

            _playerTrackPercentagePositionClient[i] = 0.0f;
            _timeStampClient[i] = 0.0f;

            _appliedTrackPercentageOffsets[i] = 0.0f;
            _appliedRelativeTrackOffsets[i] = Vector3.zero;
            _appliedSpeedOffsets[i] = 0.0f;
            _appliedAngleOffsets[i] = 0.0f;
        }

        // Remote timestamps start at -1 so the first real packet always counts as newer.
        for (int j = 0; j < NrofShips; ++j)
        {
            _uncontrolledPlayerOldestPosition[j] = Vector3.zero;
            _uncontrolledPlayerOldestTimeStamp[j] = -1;
            _uncontrolledPlayerLatestPosition[j] = Vector3.zero;
            _uncontrolledPlayerLatestTimeStamp[j] = -1;
            _uncontrolledPlayerLatestRotation[j] = Quaternion.identity;
            _uncontrolledPlayerLatestSpeed[j] = Vector3.zero;
            _ArrivalLatestTimeStamp[j] = -1;
        }

        //not full onlinescenes, but from there it is needed to keep track of everything
        if(!GameSetupScript.Instance.IsThisAGameSceneOrLoading())
        {
            _peerIDListInPLayerIDOrder = new int[8];
            _GSIDListInPLayerIDOrder = new string[8];
            _XUIDListInPLayerIDOrder = new string[8];
            for (int i = 0; i < _peerIDListInPLayerIDOrder.Length; i++)
            {
                _peerIDListInPLayerIDOrder[i] = -1;     //-1 is for not yet initialised
                _XUIDListInPLayerIDOrder[i] = "-1";
                _GSIDListInPLayerIDOrder[i] = "-1";
            }
        }

    }

    #region handle received messages

    /// <summary>
    /// Dispatches one received packet by opcode. Every nullable field is replaced with a default
    /// before it reaches a handler. Opcodes with an empty case, and unknown ones, have no effect.
    /// </summary>
    public void HandlePackages(RTPacket _packet)
    {
        switch (_packet.OpCode)
        {
            case 1:                        //for master
                Debug.LogError("[GameSparksMessages|HandlePackage] Opcode 1, cloudcode error??");

                // Peer IDs are converted to a 0-based player index: PeerId 3 becomes player 2. A
                // missing PeerId becomes -1 and then -2, which SetupGame rejects as negative.
                int pID = _rtSession.PeerId == null ? -1 : (int)_rtSession.PeerId;
                pID--;
                int nrPlayers = _clientConntrol.GetSessionInfo().GetPlayerList().Count;
                string levelNameOP1 = _packet.Data.GetString(3) == null ? "Desert_01" : _packet.Data.GetString(3);

                // This path always uses 3 laps, a forward track and no AI ship under local
                // control.
                SetupGame(pID, nrPlayers, levelNameOP1, 3, false, -1);
                break;
            
            case 2:          //receive from master
                //for "normal" clients
                Debug.LogError("[GameSparksMessages|HandlePackage] Opcode 2");

                // Keys 1 to 8 carry player ID, player count, level name, laps, the reverse flag (1
                // means reversed), the controlled AI index and two AI skins.
                int playerid = _packet.Data.GetInt(1) == null ? -1 : (int)_packet.Data.GetInt(1);
                int activeplayers = _packet.Data.GetInt(2) == null ? -1 : (int)_packet.Data.GetInt(2);

                string levelName = _packet.Data.GetString(3) == null ? "MenuScene" : _packet.Data.GetString(3);
                int nrOfLaps = _packet.Data.GetInt(4) == null ? 3 : (int)_packet.Data.GetInt(4);
                bool isReverse = _packet.Data.GetInt(5) == null ? false : ((int)_packet.Data.GetInt(5)) == 1;

                int AIInMyControl = _packet.Data.GetInt(6) == null ? -1 : (int)_packet.Data.GetInt(6);

                int AISkin1 = _packet.Data.GetInt(7) == null ? -1 : (int)_packet.Data.GetInt(7);
                int AISkin2 = _packet.Data.GetInt(8) == null ? -1 : (int)_packet.Data.GetInt(8);

                SetupGame(playerid, activeplayers, levelName, nrOfLaps, isReverse, AIInMyControl, AISkin1, AISkin2);
                break;

            case 3:
                break;

            case 4:
                break;

            case 5:
            case 6:
                break;
            
            case 7:
                // A missing level ID falls back to 3.
                int id = _packet.Data.GetInt(1) == null ? 3 : (int)_packet.Data.GetInt(1);
                StartNextRace(id);
                break;

            case 8:
                int nrPlayers2 = _packet.Data.GetInt(1) == null ? -1 : (int)_packet.Data.GetInt(1);
                SetNumberOfPlayers(nrPlayers2);
                break;

            case 9:
                int playerID = _packet.Data.GetInt(1) == null ? -1 : (int)_packet.Data.GetInt(1);
                int peerID = _packet.Data.GetInt(2) == null ? -1 : (int)_packet.Data.GetInt(2);
                // The GS ID is read from key 4; key 3 is not read here.
                string GSID = _packet.Data.GetString(4);
                Debug.Log("[Gamesparks|UPcode 9, peerID: " + peerID + "; playerID: " + playerID + "; GSID: " + GSID);

                HandlePlayervsPeerIDs(playerID, peerID, GSID);
                break;

            case 10:
                break;

            case 12:
                break;

            case 13:
                break;

            case 19:
                break;

            case 20:
                break;

            case 21:
                // Answers by sending opcode 20 back.
                SendGameOver();
                break;

            case 130:
                break;

            case 131:
                Debug.LogError("[GameSparksMessages| received upcode 131] FinishData");
                int finishPlayer = _packet.Data.GetInt(1) == null ? -1 : (int)_packet.Data.GetInt(1);
                int position = _packet.Data.GetInt(2) == null ? -1 : (int)_packet.Data.GetInt(2);

                HandlePlayerFinished(finishPlayer, position);
                break;

            case 132:
                break;

            case 133:
                Debug.LogError("[GameSparksMessages| received upcode 133] playerID: " + _packet.Data.GetInt(1) + "; posSum: " + _packet.Data.GetFloat(2) + "; ceiled: " + _packet.Data.GetInt(3));
                break;

            case 135:
                break;

            case 136:
                // Missing stats become 0. A race time of 0 is shown as "DNF" by HandleFinishData.
                int finishPlayerIndex = _packet.Data.GetInt(1) == null ? 0 : (int)_packet.Data.GetInt(1);
                int nrDeaths = _packet.Data.GetInt(2) == null ? 0 : (int)_packet.Data.GetInt(2);
                int nrPickUps = _packet.Data.GetInt(3) == null ? 0 : (int)_packet.Data.GetInt(3);
                int boosts = _packet.Data.GetInt(4) == null ? 0 : (int)_packet.Data.GetInt(4);
                int traps = _packet.Data.GetInt(5) == null ? 0 : (int)_packet.Data.GetInt(5);
                int raceTime = _packet.Data.GetInt(6) == null ? 0 : (int)_packet.Data.GetInt(6);
                string bestlap = _packet.Data.GetString(7);

                HandleFinishData(finishPlayerIndex, nrDeaths, nrPickUps, boosts, traps, raceTime, bestlap);
                break;

            case 137:
                // Keys 1 to 8 are old ratings, 9 to 16 new ratings, and 17 to 24 integer IDs; a
                // missing field becomes -1.
                HandleELOhData(_packet.Data.GetFloat(1) == null ? -1f : (float)_packet.Data.GetFloat(1)
                    , _packet.Data.GetFloat(2) == null ? -1f : (float)_packet.Data.GetFloat(2)
                    , _packet.Data.GetFloat(3) == null ? -1f : (float)_packet.Data.GetFloat(3)
                    , _packet.Data.GetFloat(4) == null ? -1f : (float)_packet.Data.GetFloat(4)
                    , _packet.Data.GetFloat(5) == null ? -1f : (float)_packet.Data.GetFloat(5)
                    , _packet.Data.GetFloat(6) == null ? -1f : (float)_packet.Data.GetFloat(6)
                    , _packet.Data.GetFloat(7) == null ? -1f : (float)_packet.Data.GetFloat(7)
                    , _packet.Data.GetFloat(8) == null ? -1f : (float)_packet.Data.GetFloat(8)
                    , _packet.Data.GetFloat(9) == null ? -1f : (float)_packet.Data.GetFloat(9)
                    , _packet.Data.GetFloat(10) == null ? -1f : (float)_packet.Data.GetFloat(10)
                    , _packet.Data.GetFloat(11) == null ? -1f : (float)_packet.Data.GetFloat(11)
                    , _packet.Data.GetFloat(12) == null ? -1f : (float)_packet.Data.GetFloat(12)
                    , _packet.Data.GetFloat(13) == null ? -1f : (float)_packet.Data.GetFloat(13)
                    , _packet.Data.GetFloat(14) == null ? -1f : (float)_packet.Data.GetFloat(14)
                    , _packet.Data.GetFloat(15) == null ? -1f : (float)_packet.Data.GetFloat(15)
                    , _packet.Data.GetFloat(16) == null ? -1f : (float)_packet.Data.GetFloat(16)
                    , _packet.Data.GetInt(17) == null ? -1 : (int)_packet.Data.GetInt(17)
                    , _packet.Data.GetInt(18) == null ? -1 : (int)_packet.Data.GetInt(18)
                    , _packet.Data.GetInt(19) == null ? -1 : (int)_packet.Data.GetInt(19)
                    , _packet.Data.GetInt(20) == null ? -1 : (int)_packet.Data.GetInt(20)
                    , _packet.Data.GetInt(21) == null ? -1 : (int)_packet.Data.GetInt(21)
                    , _packet.Data.GetInt(22) == null ? -1 : (int)_packet.Data.GetInt(22)
                    , _packet.Data.GetInt(23) == null ? -1 : (int)_packet.Data.GetInt(23)
                    , _packet.Data.GetInt(24) == null ? -1 : (int)_packet.Data.GetInt(24));

                break;

            case 140:
                // Only key 2 carries the amount; a missing value means no prize money.
                HandlePricePoolMoney(_packet.Data.GetFloat(2) == null ? 0f : (float)_packet.Data.GetFloat(2));
                break;

            case 141: //received msg: request our saved ShipConfig
                break;

            case 142:    //handles the receives ShipConfig
                HandleShip(_packet.Data.GetInt(1) == null ? -1 : (int)_packet.Data.GetInt(1),
                    _packet.Data.GetString(2),
                    _packet.Data.GetString(3),
                    _packet.Data.GetString(4));
                break;

            case 100:
                break;

            case 101:           //send by network master to client
                Debug.LogError("Received Upcode 101: SendSkipIntro?? Error on CloudCode");
                break;

            case 102:           //send by network master to client
                Debug.Log("[Gamesparks|ReceiveStartCountDown");
                MssHandleStartCountDown();
                break;

            case 105:                         //receive fromclient that level is loaded
                Debug.LogError("Received Upcode 105: MssSendLevelLoaded?? Error on CloudCode");
                break;

            case 106:                     //receive from master
                Debug.Log("[Gamesparks|receiveLevelLoaded");
                Debug.Log("DebugTest: _gameLevelLoaded: " + _gameLevelLoaded + " ObjID: " + this.gameObject.GetInstanceID());

                PLayerLevelLoadedMessageHandle();
                break;

            case 107:
                Debug.LogError("Received Upcode 107: MssSendLevelStarted?? Error on CloudCode");
                break;

            case 108:                     //send by master, level started
                Debug.Log("[Gamesparks|receiveLevelStarted");
                PLayerLevelStartdMessageHandle();
                break;

            case 110:
                break;

            case 201:     //hande position message
                // The rotation travels as a Vector4 and is rebuilt into a Quaternion component by
                // component. A missing position defaults to Vector3.zero, which the handler then
                // discards.
                Vector4 fetch = _packet.Data.GetVector4(3) == null ? Vector4.zero : (Vector4)_packet.Data.GetVector4(3);
                Quaternionpool.x = fetch.x;
                Quaternionpool.y = fetch.y;
                Quaternionpool.z = fetch.z;
                Quaternionpool.w = fetch.w;

                QuaternionRealpool = new Quaternion(Quaternionpool.x, Quaternionpool.y, Quaternionpool.z, Quaternionpool.w);

                Vector3 serverPosition = _packet.Data.GetVector3(2) == null ? Vector3.zero : (Vector3)_packet.Data.GetVector3(2);
                Quaternion rotation = QuaternionRealpool;
                int playerIndex = _packet.Data.GetInt(1) == null ? -1 : (int)_packet.Data.GetInt(1);
                float timeStamp = _packet.Data.GetFloat(4) == null ? -1f : (float)_packet.Data.GetFloat(4);

                MssSendAllNonLocalPLayersTransforms(serverPosition, rotation, playerIndex, timeStamp);
                break;

            case 202:                  //handle receiving a kill command to exlode
                int playerIndexOP202 = _packet.Data.GetInt(1) == null ? -1 : (int)_packet.Data.GetInt(1);
                Vector3 resPos = _packet.Data.GetVector3(2) == null ? Vector3.zero : (Vector3)_packet.Data.GetVector3(2);

                MssDieCommand(playerIndexOP202, resPos);
                break;

            case 203:
                int playerResindex = _packet.Data.GetInt(1) == null ? -1 : (int)_packet.Data.GetInt(1);
                Vector3 resPositionOP203 = _packet.Data.GetVector3(2) == null ? Vector3.zero : (Vector3)_packet.Data.GetVector3(2);

                MssSetRespawnPos(playerResindex, resPositionOP203);
                break;

            //BarrelRoLL
            case 205:
                break;

            case 206:
                HandleBarrelRoll(_packet.Data.GetInt(1) == null ? -1 : (int)_packet.Data.GetInt(1),
                    _packet.Data.GetInt(2) == null ? false : (((int)_packet.Data.GetInt(2)) == 1 ? true : false),
                    _packet.Data.GetFloat(3) == null ? 0.25f : (float)_packet.Data.GetFloat(3));
                break;

            case 209:
                break;

            case 210:
                // Same layout and handler as opcode 201; SetAIPosition sends AI ship transforms in
                // this form.
                Vector4 fetch2 = _packet.Data.GetVector4(3) == null ? Vector4.zero : (Vector4)_packet.Data.GetVector4(3);
                Quaternionpool.x = fetch2.x;
                Quaternionpool.y = fetch2.y;
                Quaternionpool.z = fetch2.z;
                Quaternionpool.w = fetch2.w;

                QuaternionRealpool = new Quaternion(Quaternionpool.x, Quaternionpool.y, Quaternionpool.z, Quaternionpool.w);

                Vector3 positionXX = _packet.Data.GetVector3(2) == null ? Vector3.zero : (Vector3)_packet.Data.GetVector3(2);
                Quaternion rotationXX = QuaternionRealpool;
                int playerIndex2 = _packet.Data.GetInt(1) == null ? -1 : (int)_packet.Data.GetInt(1);
                float timeStamp2 = _packet.Data.GetFloat(4) == null ? -1f : (float)_packet.Data.GetFloat(4);

                MssSendAllNonLocalPLayersTransforms(positionXX, rotationXX, playerIndex2, timeStamp2);
                break;

            //respawning players
            case 211:
                HandleRespawnPlayer(_packet.Data.GetInt(1) == null ? -1 : (int)_packet.Data.GetInt(1));
                break;

            //triggering traps
            case 301:
                Debug.Log("GameSparksManager|Message 301] Trap was triggered");
                // Key 1 is the triggering player and key 2 the trap index, which is the layout
                // MssSendTriggerTrap writes.
                int trapindex = _packet.Data.GetInt(2) == null ? -1 : (int)_packet.Data.GetInt(2);
                int triggerPlayerIndex = _packet.Data.GetInt(1) == null ? -1 : (int)_packet.Data.GetInt(1);

                MssHandleTriggerTrap(trapindex, triggerPlayerIndex);

                break;

            case 302:
                int pickupindex = _packet.Data.GetInt(2) == null ? -1 : (int)_packet.Data.GetInt(2);
                int pickupTriggerPlayerIndex = _packet.Data.GetInt(1) == null ? -1 : (int)_packet.Data.GetInt(1);

                MssHandlePickupPickedUp(pickupindex, pickupTriggerPlayerIndex);

                break;

            case 303:
                // Key 2 is the player whose trap hit and key 3 the player who was hit; key 1 is
                // not read.
                int triggerIndex = _packet.Data.GetInt(2) == null ? -1 : (int)_packet.Data.GetInt(2);
                int hitPlayer = _packet.Data.GetInt(3) == null ? -1 : (int)_packet.Data.GetInt(3);

                MssHandleHitPlayerWithTrap(triggerIndex, hitPlayer);
                break;

            case 665:
                Debug.LogError("Message GS CloudCode: " + _packet.Data.GetString(1) + " ; "+ _packet.Data.GetString(2));
                break;
            case 666:
                Debug.LogError("ErrorMessage GS CloudCode: " + _packet.Data.GetString(1));
                break;

            case 121:
                Debug.LogError("[GameSparksMessages| received upcode 121] string1: " + _packet.Data.GetString(1) + "; Num2: " + _packet.Data.GetInt(2) + "; String3: " + _packet.Data.GetString(3) + "; Num4: " + _packet.Data.GetInt(4) + "; float5: " + _packet.Data.GetFloat(5));
                break;

            case 401:
                // Reply to the timestamp sent by SendTimeStamp; it feeds latency and the
                // connection watchdog.
                CalculateTimeDelta(_packet);

                break;

            case 410:
                // A missing reason arrives as null from GetString and then reaches
                // OnOpponentDisconnected's Contains checks.
                int peerIdOP410 = _packet.Data.GetInt(1) == null ? -1 : (int)_packet.Data.GetInt(1);
                string reason = _packet.Data.GetString(2);
                Debug.Log("GameSparksManager|Message 410]KickPlayer: peerID" + peerIdOP410);
                OnOpponentDisconnected(peerIdOP410, reason);
                break;

            case 500:
                Debug.Log("[GameSparksManager|Message 500] " + _packet.Data.GetString(1));
                break;

            default:
                break;
        }
    }

    #endregion

    #region setup message handling 

    /// <summary>
    /// Requests setup on opcode 1 with player index, level ID, an empty level name and the player
    /// count. The session reference is fetched again if it was never set.
    /// </summary>
    public void readyToSetup()
    {
        Debug.Log("[GameSparksMessages] readytosetup");

        if (_rtSession == null)
        {
            Debug.LogError("[GameSparksMessages|readyToSetup] _rtSession is null?");
            _rtSession = GameSparksRTUnity.Instance;
        }

        using (RTData data = RTData.Get())
        {
            string levelName = string.Empty;
            data.SetInt(1, _playerIndex)
                .SetInt(2, _levelID)
                .SetString(3, levelName)
                .SetInt(4, NrofActivePlayers);
            _rtSession.SendData(1, GameSparksRT.DeliveryIntent.RELIABLE, data, new int[] { });
        }
    }

    public void SetLevelID(int index) { _levelID = index; }

    /// <summary>
    /// Zero or negative counts are rejected and the previous value is kept. Otherwise the count is
    /// written both locally and to GameSetupScript.
    /// </summary>
    public void SetNumberOfPlayers(int nrofPlayers)
    {
        Debug.Log("[GamesparksMessages|SetNumberOfPlayers] to "+nrofPlayers);
        if (nrofPlayers <= 0)
        {
            Debug.LogError("[GamesparksMessages|SetNumberOfPlayers] Nrof plyers <0");
            return;
        }
        NrofActivePlayers = nrofPlayers;
        GameSetupScript.Instance.NumberOfPlayers = nrofPlayers;
    }

    /// <summary>
    /// Marks the race as unranked in GameSetupScript. The stored flag also stops SetupGame from
    /// adding bots and IsAllPlayerDataIn from waiting for Elo.
    /// </summary>
    public void SetFriendsRace(bool isFriendsRace)
    {
        _isFriendsRace = isFriendsRace;
        GameSetupScript.Instance.RankedRace = !isFriendsRace;
    }

    //called by player on receive start
    private void SetupGame(int playerID, int nrofActivePLayers, string levelName, int nrOfLaps, bool isreverse, int AIInMyControlIndex, int AISkin1 = 0, int AISkin2 = 0)
    {
        CancelTimeOut();
        TimeStampRoutineStop = false;
        base.StartCoroutine(SendTimeStamp());

        if (playerID < 0 || nrofActivePLayers < 0)
        {
            Debug.LogError("[GameSparksMessage] Setupgame -1 values");
        }
        else
        {
            Debug.LogError("[GameSparksMessage| Setupgame] ID: " + playerID + " nrplayers: " + NrofActivePlayers + "nrplayersReceived: " + nrofActivePLayers);

            _playerIndex = playerID;
            GameSetupScript.Instance.SetClientControlledPlayerIndex(_playerIndex);

            // The locally known player count is kept and the received one is only compared against
            // it.
            if (NrofActivePlayers != nrofActivePLayers)
            {
                Debug.LogError("GamesparksMessages|SetupGame] Receiving different amount of players!!");
            }
            GameSetupScript.Instance.NumberOfPlayers = NrofActivePlayers;



            // Bots fill the grid up to 4 in ranked races: 3 players get 1 bot, 2 players get 2,
            // and 5 or more get none. Friends races always get 0.
            if (NrofActivePlayers < 4 && !_isFriendsRace)
            { GameSetupScript.Instance.Bots = 4 - NrofActivePlayers; }
            else { GameSetupScript.Instance.Bots = 0; }


            GameSetupScript.Instance.Laps = nrOfLaps;
            GameSetupScript.Instance.ReverseTrack = isreverse;

            _sessionStarted = true;

            _AIIndexInMyControl = AIInMyControlIndex;
            Debug.Log("[GameSparksMessages|SetupGame] _AIIndexInMyControl=" + _AIIndexInMyControl);

            LoadingScreenManager.LoadOnlineScene(levelName);
        }

            // The AI skins are stored even when the setup data was rejected.
            _AISkin1 = AISkin1;
            _AISkin2 = AISkin2;
    }

    /// <summary>
    /// Stores an XUID for a player slot in range 0 to 7; the "-1" marker is refused.
    /// </summary>
    private void HandlePlayervsXUIDs(int playerID, string XUID)
    {
        if (playerID >= 0 && playerID < _XUIDListInPLayerIDOrder.Length && !XUID.Equals("-1"))
        {
            _XUIDListInPLayerIDOrder[playerID] = XUID;
        }
        else
        {
            Debug.LogError("[GamesparksMessages|HandlePlayervsPeerIDs] -1 values");
        }
    }

    /// <summary>
    /// Sends opcode 19 with an empty payload.
    /// </summary>
    public void SendRequestPeerIDInfo()
    {
        using (RTData data = RTData.Get())
        {
            _rtSession.SendData(19, GameSparksRT.DeliveryIntent.RELIABLE, data, new int[] { });
        }
    }
    
    /// <summary>
    /// Records the peer ID and GS ID for a player slot; out-of-range slots and negative peers are
    /// refused.
    /// </summary>
    private void HandlePlayervsPeerIDs(int playerID, int peerID, string GSID)
    {
        if (playerID >= 0 && playerID < _peerIDListInPLayerIDOrder.Length && peerID >= 0)
        {
            _peerIDListInPLayerIDOrder[playerID] = peerID;
            _GSIDListInPLayerIDOrder[playerID] = GSID;
        }
        else
        {
            Debug.LogError("[GamesparksMessages|HandlePlayervsPeerIDs] -1 values");
        }
    }

    /// <summary>
    /// No bounds check: playerID must be in 0 to 7. An unfilled slot returns "-1".
    /// </summary>
    public string getGSID(int playerID) { return _GSIDListInPLayerIDOrder[playerID]; }

    /// <summary>
    /// Returns -1 for a slot that has not been filled; the index must be in 0 to 7.
    /// </summary>
    public int GetPeerID(int PlayerID)
    {
        return _peerIDListInPLayerIDOrder[PlayerID];
    }

    /// <summary>
    /// Linear search over the 8 slots; returns the first player index holding this peer, or -1 if
    /// none does.
    /// </summary>
    public int GetPlayerID(int peerID)
    {
        for (int i = 0; i < _peerIDListInPLayerIDOrder.Length; i++)
        {
            if (_peerIDListInPLayerIDOrder[i] == peerID)
            {
                return i;
            }
        }

        return -1;
    }

    public string GetXUID(int playerID)
    {
        return _XUIDListInPLayerIDOrder[playerID];
    }

    public void Disconnect()
    { _clientConntrol.DisconnectFromGame(); }

    /// <summary>
    /// Handles one peer leaving, once per peer. If at most one player would remain, or the peer is
    /// this client, it warns and returns to the menu after 4 s. It then cleans up the departed
    /// ship, records the loss and rechecks the quorums, because the number of players still
    /// required has dropped.
    /// </summary>
    public void OnOpponentDisconnected(int peerId, string reason)
    {
        Debug.Log("[GameSparksMessages|On opponentDisconnected] " + peerId + "because " + reason + "; NrActivePLayers: "+NrofActivePlayers+"; NrofPlayersLost: "+NrofPlayersLost);

        if (playersLost.Contains(peerId))
        { return; }

        // Example: 3 active and 1 already lost gives 3 - 2 = 1, which is at most 1, so this client
        // is the last one left.
        if (NrofActivePlayers - (NrofPlayersLost+1) <= 1)
        {
            Debug.Log("[GameSparksMessages|On opponentDisconnected] Everybody else disconnected");
            PlayerMessageScript.SendMessageToPlayer(_playerIndex, "You are being disconnected!", null, null, null, (int)MessageType.Generic,0f,string.Empty, 3);
            base.StartCoroutine(DisconectinXSeconds(4));
        }



        if (getPlayerIDfromPeerID(peerId) == _playerIndex)
        {
            Debug.Log("[GameSparksMessages|On opponentDisconnected] you are disconnected");
            PlayerMessageScript.SendMessageToPlayer(_playerIndex, "You are being disconnected!" , null, null, null, (int)MessageType.Generic,0f,string.Empty,3);
            base.StartCoroutine(DisconectinXSeconds(4));
        }
        else
        {
            if (GameSetupScript.Instance.IsThisAGameScene())
            {
                string shortName = PlayerMessageScript.ShortName(GameManager.Instance.GetPlayerdata(getPlayerIDfromPeerID(peerId)).PlayerName);
                PlayerMessageScript.SendMessageToPlayer(_playerIndex, "{0} was disconnected!", null, null, null, (int)MessageType.Generic, 0, shortName, 3);

                //if it's a 3 person game, we have an AI, otherwise kick the player
                if (NrofActivePlayers == 3 && getPlayerIDfromPeerID(peerId) == 0 && _playerIndex == 1)
                {
                    _AIIndexInMyControl = 3;
                    ObjectManager.Instance.AllPlayerVehicleBehaviour[3].SetAIUnderMyControl();
                }
            }
        }

        if (GameSetupScript.Instance.IsThisAGameScene())
        { ObjectManager.Instance.AllPlayerVehicleBehaviour[getPlayerIDfromPeerID(peerId)].DisconnectedPlayerCleanUp(); }

        playersLost.Add(peerId);
        NrofPlayersLost++;

        //need to recheck the countdown for remaining players too
        //case in loading screen
        if (GameSetupScript.Instance.IsThisALoadingScene())
        {
            // Example: 4 active and now 1 lost means 3 loaded notices are enough to declare all
            // levels loaded.
            if (_gameLevelLoaded && _nrOfPlayerLevelLoaded >= (NrofActivePlayers - NrofPlayersLost))
            {
                _allGameLevelsLoaded = true;
                Debug.Log("[GamesparksMessages|PLayerLevelLoadedMessageHandle] AllPlayersLevelLoaded=" + _allGameLevelsLoaded);
            }
        }
        else if (GameSetupScript.Instance.IsThisAGameScene() && !_allStartedGameLevel && _startedGameLevel)
        {
            if (_nrOfPlayerLevelStarted >= NrofActivePlayers - NrofPlayersLost)
            {
                CancelTimeOut();
                _allStartedGameLevel = true;
            }
        }

        // The reason text decides which handshake stage to recheck, by substring match.
        if (reason.Contains("GameSetup"))
        {
        }
        else if (reason.Contains("LevelLoaded"))
        {
            if (_nrOfPlayerLevelLoaded >= NrofActivePlayers - NrofPlayersLost)
            {
                _allGameLevelsLoaded = true;
                Debug.Log("[GamesparksMessages|OnOpponentDisconnected] AllPlayersLevelLoaded=" + _allGameLevelsLoaded);
            }
        }
        else if (reason.Contains("LevelStarted"))
        {
            // The started quorum is only declared after this client has sent its own level-started
            // message.
            if (_startedGameLevel)
            {
                if (_nrOfPlayerLevelStarted >= NrofActivePlayers - NrofPlayersLost)
                {
                    CancelTimeOut();
                    _allStartedGameLevel = true;
                }
            }


        }
    }

    /// <summary>
    /// In a game scene, runs the disconnect cleanup again for each lost peer's ship.
    /// MssSendLevelStarted calls it after the race starts so that ships spawned after the
    /// disconnect are also cleaned up.
    /// </summary>
    private void RecheckAndRemoveLostPlayers()
    {
        if (GameSetupScript.Instance.IsThisAGameScene())
        {
            for (int i = 0; i < playersLost.Count; i++)
            {
                ObjectManager.Instance.AllPlayerVehicleBehaviour[getPlayerIDfromPeerID(playersLost[i])].DisconnectedPlayerCleanUp();
            }
        }
    }

    private void CancelMatch()
    {
    }

    /// <summary>
    /// Resets all match and handshake state and sets the player counts back to -1. The timestamp
    /// loop stops at its next check of the flag, after one more send. With disconnect false, for
    /// the next race, the session, online mode, player infos and friends flag are kept; the peer ID
    /// table is cleared in both cases.
    /// </summary>
    private void GameOverCleanUp(bool disconnect = true)
    {
        Debug.LogError("CleanUpOnlineSession, disconnect: " + disconnect);

        _nrPlayersReady = 0;
        _sessionStarted = false;
        _levelLoadedsSend = false;
        _gameLevelLoaded = false;
        _allGameLevelsLoaded = false;
        _startCountdown = false;

        _allStartedGameLevel = false;
        _startedGameLevel = false;

        _nrOfPlayerLevelLoaded = 0;
        _nrOfPlayerLevelStarted = 0;

        _startCountdownTimer = 0f;
        NrofPlayersLost = 0;

        NrofActivePlayers = -1;
        NrofShips = -1;

        _AIIndexInMyControl = -1;

        TimeStampRoutineStop = true;

        {
            playersLost.Clear();
            _listOfPLayersDataReceived.Clear();
            _nrPlayerInfoReceived = 0;
            _gameEndedForSummary = false;
            _EloIsIn = false;
            for (int i = 0; i < _peerIDListInPLayerIDOrder.Length; i++)
            {
                _peerIDListInPLayerIDOrder[i] = -1;     //-1 is for not yet initialised
            }

            if (disconnect)
            {
                _clientConntrol.DisconnectFromGame();
                GameSetupScript.Instance.OnlineMode = false;
                _rtSession.Disconnect();
                GameSetupScript.Instance.PlayerInfos.Clear();
                _isFriendsRace = false;
            }
        }


    }

    #endregion

    private int getPlayerIDfromPeerID(int peerId)
    {
        return GetPlayerID(peerId);
    }

    /// <summary>
    /// Reads a ring slot directly; LastTimeInputIndexServer must be in 0 to 2499.
    /// </summary>
    public Vector3 GetPlayerPosition(float timeStamp, int LastTimeInputIndexServer)
    {
        return _playerPositionsClient[LastTimeInputIndexServer];
    }

    public Quaternion GetPlayerRotation(float timeStamp, int LastTimeInputIndexServer)
    {
        return _playerQuaternionClient[LastTimeInputIndexServer];
    }

    public float GetPlayerTrackPercentage(float timeStamp, int LastTimeInputIndexServer)
    {
        return _playerTrackPercentagePositionClient[LastTimeInputIndexServer];
    }

    public Vector3 GetPlayerTrackOffset(float timeStamp, int LastTimeInputIndexServer)
    {
        return _playerTrackOffset[LastTimeInputIndexServer];
    }

    //for the controlled player, to send out to the rest - send out at a given framerate

    public void SavePLayerTransform()
    {
        if (isFirstPositionSave)
        {
            isFirstPositionSave = false;
            for (int i = 0; i < _nrOfFramesToCheck; i++)
            {
                _timeStampClient[i] = Time.timeSinceLevelLoad;
                _playerPositionsClient[i] = ObjectManager.Instance.AllPlayerShips[_playerIndex].transform.position;
                _playerQuaternionClient[i] = ObjectManager.Instance.AllPlayerShips[_playerIndex].transform.rotation;
                _playerTrackPercentagePositionClient[i] = ObjectManager.Instance.RaceTrackManager.GetPlayerTrackPercentage(_playerIndex);

                _playerTrackOffset[i] = ObjectManager.Instance.AllPlayerShips[_playerIndex].transform.position - ObjectManager.Instance.RaceTrackManager.GetPlayerTrackPercentagePosition(_playerIndex);
            }
        }

        //CAUTION - offset is applied on the "current" - so upcoming - _lasttimeInput
        _lastTimeInputIndex = (_lastTimeInputIndex + 1) % _nrOfFramesToCheck;

        _timeStampClient[_lastTimeInputIndex] = Time.timeSinceLevelLoad;
        _playerPositionsClient[_lastTimeInputIndex] = ObjectManager.Instance.AllPlayerShips[_playerIndex].transform.position;
        _playerQuaternionClient[_lastTimeInputIndex] = ObjectManager.Instance.AllPlayerShips[_playerIndex].transform.rotation;
        _playerTrackPercentagePositionClient[_lastTimeInputIndex] = ObjectManager.Instance.RaceTrackManager.GetPlayerTrackPercentage(_playerIndex);

        _playerTrackOffset[_lastTimeInputIndex] = ObjectManager.Instance.AllPlayerShips[_playerIndex].transform.position - ObjectManager.Instance.RaceTrackManager.GetPlayerTrackPercentagePosition(_playerIndex);
    }

    #region sending input from the controlled player
    /// <summary>
    /// Only input for the locally controlled player is sent.
    /// </summary>
    public void SendInput(InputPackage input, int playerIndex)
    {
        if (_playerIndex == playerIndex)
        {
            MssSendInput(input, playerIndex);
        }
    }

    /// <summary>
    /// Flags are sent as 0 or 1 in keys 2 to 5 and analog values in keys 6 to 12, on opcode 110
    /// with unreliable sequenced delivery and peer 0 as the only target.
    /// </summary>
    private void MssSendInput(InputPackage input, int playerIndex)
    {
        {
            using (RTData data = RTData.Get())
            {
                data.SetInt(1, playerIndex);

                data.SetInt(2, input.boost == true ? 1 : 0);
                data.SetInt(3, input.env == true ? 1 : 0);
                data.SetInt(4, input.jumpInput == true ? 1 : 0);
                data.SetInt(5, input.DriftButton == true ? 1 : 0);
                data.SetFloat(6, input.horInput);
                data.SetFloat(7, input.vertInput);
                data.SetFloat(8, input.strafePerc);
                data.SetFloat(9, input.enginePerc);
                data.SetFloat(10, input.engL);
                data.SetFloat(11, input.engR);
                data.SetFloat(12, input.breaking);

                _rtSession.SendData(110, GameSparksRT.DeliveryIntent.UNRELIABLE_SEQUENCED, data, new int[] { 0 });
            }
        }
    }

    public int GetLocalPlayerIndex() { return _playerIndex; }
    #endregion

    //player transforms
    public bool IsControlledPlayer(int playerIndex)
    {
        if(_playerIndex < 0)
        {
            Debug.LogError("[GameSparkMessage|IsControlledPlayer] playerindex not set!!");
        }

        return playerIndex == _playerIndex;
    }

    #region send and handle player positions
    /// <summary>
    /// Sends the local transform on opcode 201 with the rotation packed into a Vector4 in key 3 and
    /// the timestamp in key 4. It also stores the timestamp so SetAIPosition stamps AI updates with
    /// it.
    /// </summary>
    private void MssSendLocalPlayerPositions(Vector3 playerPositionClient, Quaternion playerRotationCLient, float timeStamp)
    {
        {
            using (RTData data = RTData.Get())
            {
                data.SetInt(1, _playerIndex);
                data.SetVector3(2, playerPositionClient);
                Quaternionpool.x = playerRotationCLient.x;
                Quaternionpool.y = playerRotationCLient.y;
                Quaternionpool.z = playerRotationCLient.z;
                Quaternionpool.w = playerRotationCLient.w;
                data.SetVector4(3, Quaternionpool);
                data.SetFloat(4, timeStamp);

                _rtSession.SendData(201, GameSparksRT.DeliveryIntent.RELIABLE, data, new int[] {  });   
            }
        }

        Quaternionpool = Vector4.zero;
        _currentTimeStamp = timeStamp;
    }

    /// <summary>
    /// Same packing as the local send, but on opcode 210 with the AI ship's index in key 1.
    /// </summary>
    private void MssSendAIPlayerPositions(int AIIndex, Vector3 playerPositionClient, Quaternion playerRotationCLient, float timeStamp)
    {
        {
            using (RTData data = RTData.Get())
            {
                data.SetInt(1, AIIndex);
                data.SetVector3(2, playerPositionClient);
                Quaternionpool.x = playerRotationCLient.x;
                Quaternionpool.y = playerRotationCLient.y;
                Quaternionpool.z = playerRotationCLient.z;
                Quaternionpool.w = playerRotationCLient.w;
                data.SetVector4(3, Quaternionpool);
                data.SetFloat(4, timeStamp);

                _rtSession.SendData(210, GameSparksRT.DeliveryIntent.RELIABLE, data, new int[] { });
            }
        }

        Quaternionpool = Vector4.zero;
        _currentTimeStamp = timeStamp;
    }

    //handle all non-local players
    private void MssSendAllNonLocalPLayersTransforms(Vector3 Serverposition, Quaternion Serverrotation, int playerIndex, float timeStamp)
    {
        if (!GameManager.Instance.CountdownIsStarted)       //no employment yet
        { return; }

        if (Serverposition == Vector3.zero) { return; }

        if (playerIndex >= 0 && playerIndex < _uncontrolledPlayerLatestTimeStamp.Length)   //only handle non-local players here
        {
            if (playerIndex == _playerIndex)
            {
                Debug.Log("Got a message from myself?");
                return;
            }
            else
            {
                if(timeStamp > _uncontrolledPlayerLatestTimeStamp[playerIndex])
                {
                    _uncontrolledPlayerOldestTimeStamp[playerIndex] = _uncontrolledPlayerLatestTimeStamp[playerIndex];
                    _uncontrolledPlayerOldestPosition[playerIndex] = _uncontrolledPlayerLatestPosition[playerIndex];

                    _uncontrolledPlayerLatestRotation[playerIndex] = Serverrotation;
                    _uncontrolledPlayerLatestTimeStamp[playerIndex] = timeStamp;
                    _uncontrolledPlayerLatestPosition[playerIndex] = Serverposition;

                    // Example: latest (0,0,10) at 2.0 and new (0,0,16) at 2.5 gives speed
                    // (0,0,12). On a ship's first packet the oldest sample is the initial zero
                    // position at -1, so the speed is position / (timeStamp + 1).
                    _uncontrolledPlayerLatestSpeed[playerIndex] = (_uncontrolledPlayerLatestPosition[playerIndex] - _uncontrolledPlayerOldestPosition[playerIndex]) / (_uncontrolledPlayerLatestTimeStamp[playerIndex] - _uncontrolledPlayerOldestTimeStamp[playerIndex]);

                    float arrivalSpeed = ((_uncontrolledPlayerLatestPosition[playerIndex] - _uncontrolledPlayerOldestPosition[playerIndex]) / (Time.realtimeSinceStartup - _ArrivalLatestTimeStamp[playerIndex])).magnitude;
                    // Records when this packet was accepted, in local real time.
                    _ArrivalLatestTimeStamp[playerIndex] = Time.realtimeSinceStartup;
                }
            }
             

        }
    }
    #endregion

    /// <summary>
    /// True for indices 0 up to the number of spawned ships minus 1.
    /// </summary>
    private bool IsShipIndex(int index)
    {
        return index >= 0 && index < ObjectManager.Instance.AllPlayerShips.Length;
    }

    private void HandleReceiveBotName(string botName, int botIndex)
    { 

    }

    /// <summary>
    /// Sends opcode 13 with the local index.
    /// </summary>
    public void SendCountdownisDone()
    {
        using (RTData data = RTData.Get())
        {
            data.SetInt(1, _playerIndex);
            _rtSession.SendData(13, GameSparksRT.DeliveryIntent.RELIABLE, data, new int[] { });
        }
    }

    /// <summary>
    /// Sends opcode 6 with the local index.
    /// </summary>
    public void RestartLevel()
    {
        using (RTData data = RTData.Get())
        {
            data.SetInt(1, _playerIndex);
            _rtSession.SendData(6, GameSparksRT.DeliveryIntent.RELIABLE, data, new int[] { });
        }
    }

    /// <summary>
    /// Sends opcode 202, which every receiver handles in MssDieCommand with the same player index
    /// and respawn position.
    /// </summary>
    public void KillPlayer(int playerID, Vector3 pos)
    {
        using (RTData data = RTData.Get())
        {
            data.SetInt(1, playerID);
            data.SetVector3(2, pos);
            _rtSession.SendData(202, GameSparksRT.DeliveryIntent.RELIABLE, data, new int[] { });
        }
    }

    /// <summary>
    /// Applied only after the game has started and for a valid ship index. It kills the ship
    /// without further effects, sets online health to -1 and stores where it will respawn.
    /// </summary>
    private void MssDieCommand(int playerIndex, Vector3 respawnPosition)
    {
        //play nice explosion
        if (GameManager.Instance.GameIsStarted && IsShipIndex(playerIndex))
        {
            Debug.Log("[GameSparksMessages|MssDieCommand] KillPlayer " + playerIndex);
            ObjectManager.Instance.AllPlayerShips[playerIndex].GetComponent<PlayerCollision>().KillPlayer(false);
            ObjectManager.Instance.AllPlayerShips[playerIndex].GetComponent<PlayerCollision>().SetOnlineHealth(-1.0f);
            ObjectManager.Instance.AllPlayerVehicleBehaviour[playerIndex].SetOnlineRespawnPosition(respawnPosition);
        }
    }

    /// <summary>
    /// Respawns only valid ship indices; a missing field arrives as -1 and is ignored.
    /// </summary>
    private void HandleRespawnPlayer(int respawnPLayerID)
    {
        if (respawnPLayerID >= 0 && respawnPLayerID < ObjectManager.Instance.AllPlayerShips.Length)
        { GameManager.Instance.RespawnPlayerOnline(respawnPLayerID); }
    }

    public void SendRespawnPlayer(int playerID)
    {
        using (RTData data = RTData.Get())
        {
            data.SetInt(1, playerID);
            _rtSession.SendData(211, GameSparksRT.DeliveryIntent.RELIABLE, data, new int[] { });
        }
    }

    /// <summary>
    /// Uses unreliable sequenced delivery, unlike the reliable kill and respawn messages.
    /// </summary>
    public void SendRespawnPos(int playerID, Vector3 position)
    {
        using (RTData data = RTData.Get())
        {
            data.SetInt(1, playerID);
            data.SetVector3(2, position);
            _rtSession.SendData(203, GameSparksRT.DeliveryIntent.UNRELIABLE_SEQUENCED, data, new int[] { });
        }
    }

    /// <summary>
    /// Stores a respawn position for a valid ship without killing it.
    /// </summary>
    private void MssSetRespawnPos(int playerIndex, Vector3 respawnPosition)
    {
        if (!IsShipIndex(playerIndex)) { return; }
        ObjectManager.Instance.AllPlayerVehicleBehaviour[playerIndex].SetOnlineRespawnPosition(respawnPosition);
        Debug.LogError("SetRespawnPos to: " + respawnPosition + "pos: "+ ObjectManager.Instance.AllPlayerShips[playerIndex].transform.position);
    }

    //return target point as estimation on where player is going to be based on z seconds
    public Vector3 GetTargetPoint(int playerIndex)
    {
        return _uncontrolledPlayerLatestPosition[playerIndex] + (_uncontrolledPlayerLatestSpeed[playerIndex] * 1f);
    }

    /// <summary>
    /// Magnitude of the last computed speed, in position units per timestamp unit.
    /// </summary>
    public float GetLatestSpeed(int playerIndex)
    {
        return _uncontrolledPlayerLatestSpeed[playerIndex].magnitude;
    }

    /// <summary>
    /// Returns Vector3.zero until a packet for that ship has been accepted.
    /// </summary>
    public Vector3 GetLastknownPosition(int playerIndex)
    {
        return _uncontrolledPlayerLatestPosition[playerIndex];
    }

    /// <summary>
    /// Returns identity until a packet for that ship has been accepted.
    /// </summary>
    public Quaternion GetLastknownRotation(int playerIndex)
    {
        return _uncontrolledPlayerLatestRotation[playerIndex];
    }

    /// <summary>
    /// Sends opcode 301 with the local index in key 1 and the trap index in key 2.
    /// </summary>
    public void MssSendTriggerTrap(int index)
    {
        using (RTData data = RTData.Get())
        {
            data.SetInt(1, _playerIndex);
            data.SetInt(2, index);
            _rtSession.SendData(301, GameSparksRT.DeliveryIntent.RELIABLE, data, new int[] { });
        }
    }

    /// <summary>
    /// Triggers the trap only after the game has started and for an index within the trap list; the
    /// second argument passed to Trigger is true on this path.
    /// </summary>
    private void MssHandleTriggerTrap(int index, int playerIndex)
    {
        if (GameManager.Instance.GameIsStarted && index >= 0 && index < ObjectManager.Instance.AllTraps.Length)
        {
            ObjectManager.Instance.AllTraps[index].gameObject.GetComponent<AbstractTrap>().Trigger(playerIndex,true);
        }
    }

    /// <summary>
    /// Reports that a trap set by triggerplayerIndex hit the local ship; key 3 holds the local
    /// index as the player that was hit.
    /// </summary>
    public void MssSendHitControlledPlayerWithTrap(int triggerplayerIndex)
    {
        using (RTData data = RTData.Get())
        {
            data.SetInt(1, _playerIndex);
            data.SetInt(2, triggerplayerIndex);
            data.SetInt(3, _playerIndex);
            _rtSession.SendData(303, GameSparksRT.DeliveryIntent.RELIABLE, data, new int[] { });
        }
    }

    /// <summary>
    /// Tells the trap owner's vehicle which player its trap hit; the owner index must be a valid
    /// ship.
    /// </summary>
    private void MssHandleHitPlayerWithTrap(int triggerplayerIndex, int hitPlayer)
    {
        if (GameManager.Instance.GameIsStarted && IsShipIndex(triggerplayerIndex))
        {
            ObjectManager.Instance.AllPlayerVehicleBehaviour[triggerplayerIndex].YourTrapHitAPlayer(hitPlayer);
        }
    }

    public void MssSendPickupPickedUp(int index)
    {
    }

    private void MssHandlePickupPickedUp(int index, int playerIndex)
    {
    }

    //level loaded
    public void MssSendLevelLoaded()
    {
        Debug.Log("[Gamesparks|MssSendLevelLoaded");
        if (!_gameLevelLoaded)
        {
            Debug.Log("[Gamesparks|MssSendLevelLoaded ok");
            _gameLevelLoaded = true;
            StartTimoutCheck(TimeOutType.LevelLoading, 30f);
        }
        else { return; }        //prevent SendLevelLoaded more than once

        using (RTData data = RTData.Get())
        {
            data.SetInt(1, _playerIndex);
            _rtSession.SendData(105, GameSparksRT.DeliveryIntent.RELIABLE, data, new int[] { 0 });
        }

        if (_nrOfPlayerLevelLoaded >= NrofActivePlayers - NrofPlayersLost)
        {
            _allGameLevelsLoaded = true;
            Debug.Log("[GamesparksMessages|MssSendLevelLoaded] AllPlayersLevelLoaded=" + _allGameLevelsLoaded);
        }
    }

    /// <summary>
    /// Counts every notice, but only declares the quorum after the local level has loaded; until
    /// then MssSendLevelLoaded makes the check.
    /// </summary>
    private void PLayerLevelLoadedMessageHandle()
    {
        Debug.Log("[GamesparksMessages|PLayerLevelLoadedMessageHandle] _nrof playersbefore: "+ _nrOfPlayerLevelLoaded + " total nr Active players: "+NrofActivePlayers + " NrPlayersLos: "+NrofPlayersLost+ " LevelLoaded=" + _gameLevelLoaded);
        _nrOfPlayerLevelLoaded++;

        if (_gameLevelLoaded)
        {
            if (_nrOfPlayerLevelLoaded >= NrofActivePlayers - NrofPlayersLost)
            {
                _allGameLevelsLoaded = true;
                Debug.Log("[GamesparksMessages|PLayerLevelLoadedMessageHandle] AllPlayersLevelLoaded=" + _allGameLevelsLoaded);
            }
        }
    }

    /// <summary>
    /// Polled each frame; once the quorum holds it also cancels the loading timeout.
    /// </summary>
    public bool AreAllLevelsLoaded()
    {
        if (_allGameLevelsLoaded)
        { CancelTimeOut(); }

        return _allGameLevelsLoaded;
    }

    //level started
    public void MssSendLevelStarted()
    {
        Debug.Log("[Gamesparks|MssSendLevelStarted");
        if (!_startedGameLevel)
        {
            _startedGameLevel = true;
        }
        else { return; }        //prevent SendStarted more than once

        using (RTData data = RTData.Get())
        {
            data.SetInt(1, _playerIndex);
            _rtSession.SendData(107, GameSparksRT.DeliveryIntent.RELIABLE, data, new int[] { 0 });
        }

        RecheckAndRemoveLostPlayers();
    }

    /// <summary>
    /// Counts started notices; once the local level has started and the quorum holds, it cancels
    /// the timeout and marks all levels as started 2 s later.
    /// </summary>
    private void PLayerLevelStartdMessageHandle()
    {
        _nrOfPlayerLevelStarted++;

        if (_startedGameLevel)
        {
            if (_nrOfPlayerLevelStarted >= NrofActivePlayers - NrofPlayersLost)
            {
                CancelTimeOut();
                StartCoroutine(AllStartedLevelEnable(2));
            }
        }
    }

    /// <summary>
    /// The 2 s delay holds back the skip prompt and the skip-and-start permission until the wait
    /// ends.
    /// </summary>
    private IEnumerator AllStartedLevelEnable(int seconds)
    {
        yield return new WaitForSeconds(seconds);
        _allStartedGameLevel = true;
        ObjectManager.Instance.IntroCinematic.EnablePressToSkip(true);
    }

    public bool AreAllLevelsStarted()
    { return _allStartedGameLevel; }

    //skipping and starting
    public bool MssSendSkipAndStartCountDown()
    {
        Debug.Log("[Gamesparks|MssSendSkipAndStartCountDown");
        if (!_allStartedGameLevel) { Debug.Log("[Gamesparks|MssSendSkipAndStartCountDown Not All Started"); return false; }
        using (RTData data = RTData.Get())
        {
            data.SetInt(1, _playerIndex);
            _rtSession.SendData(101, GameSparksRT.DeliveryIntent.RELIABLE, data, new int[] { 0 });
        }
        return true;
    }

    //all players start at the same moment
    private void MssHandleStartCountDown()
    {
        if (!_startCountdown)
        {
            _startCountdownTimer = Mathf.Clamp(((0.5f - (float)latency / 1000)), 0.01f, 1f);
            _startCountdown = true;
            Debug.Log("TriggerCountdown in: " + _startCountdownTimer);
        }

        ObjectManager.Instance.IntroCinematic.EnablePressToSkip(false);

    }

    //GameMechanics
    public void Finished(int finishPlayerIndex,float finishTime)
    {
        Debug.Log("GamesparksMessage|Sending playerFinished: " + finishPlayerIndex);
        using (RTData data = RTData.Get())
        {
            data.SetInt(1, _playerIndex);
            data.SetFloat(2, finishTime);
            data.SetInt(3, finishPlayerIndex);
           _rtSession.SendData(130, GameSparksRT.DeliveryIntent.RELIABLE, data, new int[] { 0 });
        }
    }

    private void HandlePlayerFinished(int finishPlayerIndex, int position)
    {
        Debug.Log("[GameSparksMessages|HandlePlayerFinished] Finished player: " + finishPlayerIndex + " on position: " + position);
        GameManager.Instance.FinishedOnline(finishPlayerIndex, position);
    }

    #region Finish data
    /// <summary>
    /// Sends the player's race stats on opcode 135, with the total and best lap times as strings.
    /// </summary>
    public void SendPLayerFinishedData(int PlayerIndex)
    {
        GameManager.PlayerData playerData = GameManager.Instance.GetPlayerdata(PlayerIndex);

        using (RTData data = RTData.Get())
        {
            data.SetInt(1, PlayerIndex);
            data.SetInt(2, playerData.Deaths);
            data.SetInt(3, playerData.PickupsCollected);
            data.SetInt(4, playerData.BoostsTriggered);
            data.SetInt(5, playerData.TrapsTriggered);
            data.SetString(6, playerData.TotalTime);
            data.SetString(7, playerData.CurrentBestLapTime);

            _rtSession.SendData(135, GameSparksRT.DeliveryIntent.RELIABLE, data, new int[] { 0 });
        }
    }

    
    /// <summary>
    /// Ignored until the game has started. Each player is counted once toward the summary. A
    /// positive race time in milliseconds is converted to seconds (83500 becomes 83.5); zero or
    /// less is shown as "DNF".
    /// </summary>
    private void HandleFinishData(int PlayerIndex, int NrDeaths, int NrPickUps, int Boosts, int Traps, int RaceTime, string FastestLap)
    {
        //total # of deaths - PickupsCollector - BoostsTriggered - TrapsTriggered - total time (min:sec,ms) - fastest lap (min,sec, ms)
        if (GameManager.Instance.GameIsStarted)
        {
            Debug.Log("Finished player: " + PlayerIndex + "Data handled: " + NrDeaths + "; " + NrPickUps + "; " + Boosts + "; " + Traps + "; " + RaceTime + "; " + FastestLap);

            if (!_listOfPLayersDataReceived.Contains(PlayerIndex))
            {
                _listOfPLayersDataReceived.Add(PlayerIndex);
                _nrPlayerInfoReceived++;
            }

            //if the player hasnt finished DNF
            string strOfTotalRacetime = "DNF";
            if (RaceTime > 0)
            {
                strOfTotalRacetime = PlayerMessageScript.ConvertTimeString(RaceTime / 1000f, onlyseconds: false);
            }

            GameManager.Instance.SetPlayerFinishData(PlayerIndex, NrDeaths, NrPickUps, Boosts, Traps, strOfTotalRacetime, FastestLap);
        }
    }
#endregion

    #region scoreboard game ended, waiting for Elodata
    /// <summary>
    /// Records when the summary wait began; later calls keep the first time.
    /// </summary>
    public void GameEnded()
    {
        if (!_gameEndedForSummary)
        {
            _timeSinceGameENedeForSummary = Time.timeSinceLevelLoad;
            _gameEndedForSummary = true;
        }
    }
    
    /// <summary>
    /// Reports whether the summary can be shown: either finish data from every remaining player
    /// plus Elo is in, or more than 10 s have passed since GameEnded. Example: 4 active, 1 lost and
    /// 3 received gives 0, so it returns true once Elo has arrived.
    /// </summary>
    public bool IsAllPlayerDataIn()
    {
        if (_isFriendsRace)
        { _EloIsIn = true; }

        if (NrofActivePlayers - NrofPlayersLost - _nrPlayerInfoReceived <= 0 && _EloIsIn)
        { return true; }
        if(Time.timeSinceLevelLoad - _timeSinceGameENedeForSummary > _maxTimeToWaitForSummary)
        {
            Debug.Log("[GamesparksMessages|IsAllPLayerDataIn] max wait time has passed");
            return true;
        }
        return false;
    }
    #endregion

    #region Elo handling
    /// <summary>
    /// Converts each rating to int by truncation and replaces NaN with -1000. Missing fields reach
    /// this as -1 from HandlePackages, not NaN. The new ratings are passed to GameManager before
    /// the old ones.
    /// </summary>
    private void HandleELOhData(float ELOPlayer1,
                                    float ELOPlayer2,
                                    float ELOPlayer3,
                                    float ELOPlayer4,
                                    float ELOPlayer5,
                                    float ELOPlayer6,
                                    float ELOPlayer7,
                                    float ELOPlayer8,
                                    float newELOPlayer1,
                                    float newELOPlayer2,
                                    float newELOPlayer3,
                                    float newELOPlayer4,
                                    float newELOPlayer5,
                                    float newELOPlayer6,
                                    float newELOPlayer7,
                                    float newELOPlayer8,
                                    int IDPlayer1,
                                    int IDPlayer2,
                                    int IDPlayer3,
                                    int IDPlayer4,
                                    int IDPlayer5,
                                    int IDPlayer6,
                                    int IDPlayer7,
                                    int IDPlayer8)
    {
        int nPlayer1 = !float.IsNaN(ELOPlayer1) ? (int)ELOPlayer1 : -1000;
        int nPlayer2 = !float.IsNaN(ELOPlayer2) ? (int)ELOPlayer2 : -1000;
        int nPlayer3 = !float.IsNaN(ELOPlayer3) ? (int)ELOPlayer3 : -1000;
        int nPlayer4 = !float.IsNaN(ELOPlayer4) ? (int)ELOPlayer4 : -1000;
        int nPlayer5 = !float.IsNaN(ELOPlayer5) ? (int)ELOPlayer5 : -1000;
        int nPlayer6 = !float.IsNaN(ELOPlayer6) ? (int)ELOPlayer6 : -1000;
        int nPlayer7 = !float.IsNaN(ELOPlayer7) ? (int)ELOPlayer7 : -1000;
        int nPlayer8 = !float.IsNaN(ELOPlayer8) ? (int)ELOPlayer8 : -1000;

        int newnPlayer1 = !float.IsNaN(newELOPlayer1) ? (int)newELOPlayer1 : -1000;
        int newnPlayer2 = !float.IsNaN(newELOPlayer2) ? (int)newELOPlayer2 : -1000;
        int newnPlayer3 = !float.IsNaN(newELOPlayer3) ? (int)newELOPlayer3 : -1000;
        int newnPlayer4 = !float.IsNaN(newELOPlayer4) ? (int)newELOPlayer4 : -1000;
        int newnPlayer5 = !float.IsNaN(newELOPlayer5) ? (int)newELOPlayer5 : -1000;
        int newnPlayer6 = !float.IsNaN(newELOPlayer6) ? (int)newELOPlayer6 : -1000;
        int newnPlayer7 = !float.IsNaN(newELOPlayer7) ? (int)newELOPlayer7 : -1000;
        int newnPlayer8 = !float.IsNaN(newELOPlayer8) ? (int)newELOPlayer8 : -1000;
        
        Debug.Log("[HandleELOData: 1: " + ELOPlayer1 +" pos: "+ IDPlayer1 + "; 2:" + ELOPlayer2 + " pos: " + IDPlayer2 + "; 3: " + ELOPlayer3 + " pos: " + IDPlayer3 + "; 4: " + ELOPlayer4 + " pos: " + IDPlayer4 + "; 5:" + ELOPlayer5 +" pos: " +IDPlayer5 + "; 6: " + ELOPlayer6 + " pos: " + IDPlayer6 + "; 7: " + ELOPlayer7 + "; 8: " + ELOPlayer8);
        GameManager.Instance.SetPlayerFinisELODATA(newnPlayer1
            , newnPlayer2
            , newnPlayer3
            , newnPlayer4
            , newnPlayer5
            , newnPlayer6
            , newnPlayer7
            , newnPlayer8
            , nPlayer1
            , nPlayer2
            , nPlayer3
            , nPlayer4
            , nPlayer5
            , nPlayer6
            , nPlayer7
            , nPlayer8, 
            IDPlayer1,
            IDPlayer2,
            IDPlayer3,
            IDPlayer4,
            IDPlayer5,
            IDPlayer6,
            IDPlayer7,
            IDPlayer8);
        // Marks Elo as received so IsAllPlayerDataIn can finish.
        _EloIsIn = true;
    }
    #endregion

    private void HandlePricePoolMoney(float priceMoney)
    {
        Debug.Log("[GSMessages|HandlePricePoolMoney] money: " + priceMoney);
        _priceMoney = priceMoney;
    }

    ///ship config handling
    public void SendGetShipConfig(int peerID)
    {
        using (RTData data = RTData.Get())
        {
            data.SetInt(1, peerID);
            _rtSession.SendData(141, GameSparksRT.DeliveryIntent.RELIABLE, data, new int[] { 0 });
        }
    }
    
    //receive
    private void HandleShip(int peerID, string shipConfig, string name, string ID)
    {
        //stop if error
        if (peerID < 0) { return; }


        if (GameSetupScript.Instance.OnlinePlayersSkinsList.ContainsKey(peerID))
        { GameSetupScript.Instance.OnlinePlayersSkinsList[peerID] = shipConfig; }
        else { GameSetupScript.Instance.OnlinePlayersSkinsList.Add(peerID, shipConfig); }



        GameManager.Instance.UpdatedSKinOnlineRace(GetPlayerID(peerID));

        GameSetupScript.PlayerInfo pi = GameSetupScript.Instance.PlayerInfos.Find(x => x.PeerID == peerID);
        if (pi != null)
        {pi.DisplayName = name;}
        else
        {GamesparksClientControl.Instance.AddPlayer(ID,name,shipConfig,string.Empty,false);}

        GameManager.Instance.UpdateNamesOnlineRace(GetPlayerID(peerID), name);
    }

    /// <summary>
    /// Converts a 1-based finishing position into credits. The pool is money / 8 * player count.
    /// Example: 800 money and 4 players gives a pool of 400, so 1st gets 280 and 2nd 120. With 6
    /// players the pool is 600, split 360/150/90. With fewer than 4 players the winner takes all.
    /// Unpaid places get 0, and the result is truncated to int.
    /// </summary>
    public int GetCreditsWon(int position)
    {
        position--;

        float credits = 0f;

        float prizePool = _priceMoney / 8f * GameSetupScript.Instance.NumberOfPlayers;
        if (position < 4)
        {
            if(GameSetupScript.Instance.NumberOfPlayers < 4)
            {
                if (position == 0)
                { credits = prizePool; }
            }
            else if(GameSetupScript.Instance.NumberOfPlayers == 4)
            {
                if (position == 0)
                { credits = prizePool * 0.7f; }
                else if (position == 1)
                { credits = prizePool * 0.3f; }
            }
            else if(GameSetupScript.Instance.NumberOfPlayers < 8)
            {
                if (position == 0)
                { credits = prizePool * 0.6f; }
                else if (position == 1)
                { credits = prizePool * 0.25f; }
                else if (position == 2)
                { credits = prizePool * 0.15f; }
            }
            else if(GameSetupScript.Instance.NumberOfPlayers == 8)
            {
                if (position == 0)
                { credits = prizePool * 0.5f; }
                else if (position == 1)
                { credits = prizePool * 0.25f; }
                else if (position == 2)
                { credits = prizePool * 0.15f; }
                else if (position == 3)
                { credits = prizePool * 0.1f; }
            }
        }

        return (int)credits;
    }


    /// <summary>
    /// Sends the roll direction as 1 (left) or 0 and its duration on opcode 205.
    /// </summary>
    public void SendBarrelroll(bool toTheLeft, float time)
    {
        using (RTData data = RTData.Get())
        {
            data.SetInt(1, _playerIndex);
            if (toTheLeft)
            { data.SetInt(2, 1); }
            else { data.SetInt(2, 0); }
            data.SetFloat(3, time);
            _rtSession.SendData(205, GameSparksRT.DeliveryIntent.RELIABLE, data, new int[] { 0 });
        }

        Debug.Log("[GameSparksMessages] SendBarrelRoll playerID:" + _playerIndex + " time: " + time);
    }

    /// <summary>
    /// Replays a remote barrel roll once the game has started. The controlled player's own roll is
    /// never replayed, and the final argument passed to StartStrafeRoll is true on this path.
    /// </summary>
    private void HandleBarrelRoll(int playerID, bool toTheLeft, float time)
    {
        if (GameManager.Instance.GameIsStarted && IsShipIndex(playerID))
        {
            Debug.Log("[GameSparksMessages] HandleBarrelRoll playerID:" + playerID);

            if (!GameManager.Instance.IsControlledPlayer(playerID))
            {
                ObjectManager.Instance.AllPlayerVehicleBehaviour[playerID].StartStrafeRoll(toTheLeft, time, true);
                Debug.Log("[GameSparksMessages] HandleBarrelRoll handled playerID:" + playerID+" time: "+time);
            }
        }
    }

    /// <summary>
    /// Sends opcode 209 with the sender's index and the given player.
    /// </summary>
    public void SendReadyToFinish(int playerID)
    {
        using (RTData data = RTData.Get())
        {
            data.SetInt(1, _playerIndex);
            data.SetInt(2, playerID);

            _rtSession.SendData(209, GameSparksRT.DeliveryIntent.UNRELIABLE, data, new int[] { 0 });
        }
    }

    /// <summary>
    /// Sends opcode 132 with the sender's index, the player and their position.
    /// </summary>
    public void SendPlayerNotFinishedPosition(int playerID, int position)
    {
        Debug.Log("GameSparksMessages|SendPlayerNotFinishedPosition]: "+playerID);

        using (RTData data = RTData.Get())
        {
            data.SetInt(1, _playerIndex);
            data.SetInt(2, playerID);
            data.SetInt(3, position);

            _rtSession.SendData(132, GameSparksRT.DeliveryIntent.UNRELIABLE, data, new int[] { 0 });
        }
    }

    //needed for instant client reload when race has been finished!
    public void SendGameOver()
    {
        using (RTData data = RTData.Get())
        {
            data.SetInt(1, _playerIndex);

            _rtSession.SendData(20, GameSparksRT.DeliveryIntent.UNRELIABLE, data, new int[] { 0 });
        }
    }

    /// <summary>
    /// Returns to the menu after the delay and only then disconnects.
    /// </summary>
    private IEnumerator DisconectinXSeconds(int seconds)
    {
        yield return new WaitForSeconds(seconds);
        LoadingScreenManager.LoadMenuScene();
        _clientConntrol.DisconnectFromGame();
    }

    public void QuitMatch()
    {
        Debug.Log("[GamesparksMessages] Quitmatch");

        _clientConntrol.DisconnectFromGame();
        _rtSession.Disconnect();
    }

    private void OnServerDisconnect(UnityEngine.Networking.NetworkConnection conn)
    {
        Debug.Log("[GameSparksMessages] OnServerDisconnect"); 
    }

    /// <summary>
    /// Starts or restarts the single timeout slot; a new call replaces any running timeout and its
    /// type.
    /// </summary>
    public void StartTimoutCheck(TimeOutType timeOutType, float time = 3f)
    { _timeOutType = timeOutType; _timeoutTimer = time; }

    public void CancelTimeOut()
    { _timeoutTimer = -1; }

    private void TimedOut()
    {
        switch (_timeOutType)
        {
            default:
                break;
            case TimeOutType.MatchFinding:
                break;
            case TimeOutType.LevelLoading:
                break;
            case TimeOutType.GettingLevelInfo:
                break;
            case TimeOutType.LevelStarting:
                break;
            case TimeOutType.Finishing:
                break;
        }
    }

    public bool IsThisAIUnderMyControl(int AIindex) { return (AIindex == _AIIndexInMyControl); }

    #region timestamps
    /// <summary>
    /// Sends the current UTC time in milliseconds since 1970 on opcode 401 and repeats every second
    /// by starting a fresh copy of itself. The stop flag is checked after sending, so one more
    /// timestamp goes out after a stop request.
    /// </summary>
    private IEnumerator SendTimeStamp()
    {
        using (RTData data = RTData.Get())
        {
            data.SetLong(1, (long)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0)).TotalMilliseconds);

            _rtSession.SendData(401, GameSparksRT.DeliveryIntent.UNRELIABLE, data, new int[] { 0 });
        }

        if (TimeStampRoutineStop)
        { TimeStampRoutineStop = false; yield break; }
        yield return new WaitForSeconds(1f);

        base.StartCoroutine(SendTimeStamp());
    }

    /// <summary>
    /// Shows the lost-connection message and returns to the menu 3 s later.
    /// </summary>
    private IEnumerator ConnectionTimedOUt()
    {
        PlayerMessageScript.SendMessageToPlayer(_playerIndex, "Lost connection", null, null, null, (int)MessageType.Generic);

        yield return new WaitForSeconds(3f);
        LoadingScreenManager.LoadMenuScene();
    }

    /// <summary>
    /// Counts the watchdog down per frame and starts the lost-connection sequence once, on the
    /// frame the timer drops below 0.
    /// </summary>
    private IEnumerator ConnectionLossTimeout()
    {
        while (ConnectionCheckTimoutTimer > 0)
        {
            ConnectionCheckTimoutTimer -= Time.deltaTime;
            if (ConnectionCheckTimoutTimer < 0)
            { base.StartCoroutine(ConnectionTimedOUt()); }

            yield return null;
        }
    }

    /// <summary>
    /// Updates latency from each timestamp reply. The watchdog coroutine starts when the timer
    /// still holds its initial -1, and every reply pushes it back to 25 s. Example: sent at T,
    /// received at T+200, key 2 = T+250 gives roundTrip 200, latency 100, packageOffset 50 and
    /// timeDelta 150.
    /// </summary>
    public void CalculateTimeDelta(RTPacket _packet)
    {
        if (ConnectionCheckTimoutTimer < -0.9f)
        {
            ConnectionCheckTimoutTimer = ConnectionCheckTimoutTime;
            base.StartCoroutine(ConnectionLossTimeout());
        }

        ConnectionCheckTimoutTimer = ConnectionCheckTimoutTime;

        roundTrip = (int)((long)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0)).TotalMilliseconds - (long)_packet.Data.GetLong(1));
        latency = roundTrip / 2;
        int packageOffset = (int)(_packet.Data.GetLong(2) - (long)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0)).TotalMilliseconds);
        timeDelta = packageOffset + latency;
    }
    #endregion


}

/*
 * Runs one race session as a singleton that lives across scene loads. On each game scene load it
 * spawns every player from a prefab at the level's start locations and names them. It fills the
 * per-player cache arrays it shares with ObjectManager and resets the race flags. Each frame,
 * Update advances race time and respawns dead ships after a delay; once GameOver is set, a timer
 * first force-finishes the remaining players and later shows the summary screen. Finish, stat,
 * lap-time and rating calls from other scripts write into a PlayerData array indexed by player
 * number. In online mode, respawns, finishes and game over are also relayed through
 * GameSparksMessages, and setting GameIsPaused has no effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.PostProcessing;
using UnityEngine.Analytics.Experimental;

/// <summary>
/// Player indices used by every method here run from 0 to TotalNumberOfPlayers - 1 and match
/// PlayerID.PlayerNumber, which InstantiatePlayers sets on each spawned prefab.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Available Game Types
    /// </summary>
    public enum GameType { SinglePlayer, SplitScreenMultiplayer, OnlineMultiplayer, Count}
    /// <summary>
    /// Available Game Modes
    /// </summary>
    public enum GameMode { NotSelected, QuickRace, Tournament, Count }
    /// <summary>
    /// Available RaceTypes
    /// </summary>
    public enum RaceType { Single, DeathRace, Training,Countdown, Count }
    /// <summary>
    /// Assigned by the first Awake; many methods read state through Instance rather than this, so
    /// that object must be the one that received the race calls.
    /// </summary>
    public static GameManager Instance;

    /// <summary>
    /// Sizes every per-player array built in SetUpNrOfPlayerDependentArrays; InstantiatePlayers
    /// lowers it when the level has fewer start locations than players.
    /// </summary>
    [SerializeField]
    private int _totalNrOfPLayers = 1;    // All players inluding AI
    /// <summary>
    /// Offline, player indices below this count are the locally controlled ships and the rest are
    /// AI; Awake forces it to 1 for any game type other than split screen.
    /// </summary>
    [SerializeField]
    private int _nrOfPlayableShips = 1; //Players that are controlled by user input
    [SerializeField]
    [Header("Prefabs")]
    private GameObject _playerPrefab;
    [SerializeField]
    [Header("Global Settings")]
    private GameType _currentGameType = GameType.SplitScreenMultiplayer;
    [SerializeField]
    private GameMode _currentGameMode = GameMode.QuickRace;
    [SerializeField]
    private RaceType _currentRaceType = RaceType.Single; //this loads the type of racing

    [Header("Race Settings")]
    float _waitToGameOver = 3.0f;
    /// <summary>
    /// Active delay between GameOver and force-finishing the remaining players, chosen from the
    /// offline or online value in Start and on each scene load.
    /// </summary>
    float _waitToShowPosition = 5.0f;
    float _waitToShowPositionOffline = 5.0f;
    float _waitToShowPositionOnline = 30.0f;
    /// <summary>
    /// Working copy of the delay that Update and GetRestartTime compare against; Finished can
    /// shorten it to 1 second, and each scene load restores it.
    /// </summary>
    float _waitToShowPositionTimer = 0f;
    /// <summary>
    /// Seconds a dead ship waits in Update, counted per player in _respawnTimerArr, before it is
    /// respawned.
    /// </summary>
    [SerializeField]
    float _playerRespawnTime = 1.0f;
    [SerializeField]
    int _numLaps = 3;
    string _raceWinner = string.Empty;
    /// <summary>
    /// -1 means the local online index has not been fetched yet; IsControlledPlayer fills it on
    /// first use.
    /// </summary>
    int _onlinePlayerIndex = -1;
    /// <summary>
    /// Name pool for offline players other than player 0, indexed by player number; it holds eight
    /// entries, so higher indices fall back to "Player_" names in InstantiatePlayers.
    /// </summary>
    public string[] FunNamesReserve = { "Andy", "Szuby", "Dovy", "Micky", "Pietro", "Cindy", "Evy", "Freddy"};
    [SerializeField]
    private bool _disableGameStartSequence = false;


    private bool _hasInstantiatedPlayers;
    /// <summary>
    /// Set through AllOnlinePLayersFinished; lets Update show the summary without waiting for the
    /// game-over timer.
    /// </summary>
    private bool _AllOnlinePlayersFinished = false;

    public float AddedRaceTime;

    float _originalCountDown = 60f;
    float _additionalTimePerCheckpoint = 10f;

    public float BiasTimePerLaps = 0.5f;
    public List<float> CheckpointPositions = new List<float>();

    private bool _gameIsStarted = false;

    /// <summary>
    /// One entry per player index, recreated on every array setup and player spawn, so references
    /// held from a previous race become stale.
    /// </summary>
    public PlayerData[] _playerData;

    public bool GameOver = false;
    public bool FinishedRemainingPLayers = false;
    public bool FirstPlayerHasFinished = false;

    bool _gameIsPaused = false;
    bool _gameIsPausedOnline = false;

    /// <summary>
    /// Set when a respawn timer fires and when the summary opens, cleared when RespawnPlayer
    /// completes; read by other scripts through isInputBlocked.
    /// </summary>
    bool[] _playerInputIsBlocked;

    ObjectManager _objectManager;

    // Players cache
    GameObject[] _playerShipsArr;
    /// <summary>
    /// Parallel to _playerShipsArr: entry i is the PlayerCollision of ship i, refreshed in Start,
    /// on scene load and in SetPlayer1.
    /// </summary>
    PlayerCollision[] _allPlayerCollisionScriptsArr;
    float _gameRestartTimer = 0.0f;     // Restart timer to show the rankings
    float[] _respawnTimerArr;
    bool _summaryScreenIsVisible = false;
    bool _allPlayerFinished = false;
    bool _gameOverSendOnline = false;
    /// <summary>
    /// Seconds to wait before respawning a remote online player locally if no respawn arrived for
    /// it in the meantime.
    /// </summary>
    float _onlineRespawnBackupTime = 2.0f;
    float[] _distancePercentagePlayer;
    int _currentPlayerNumber = 0;

    public GameObject CheckpointObject;

    public bool PauzeTheGameTrigger = false;
    private int framecounter = 0;

    public bool EverythingLoadedIn = false;

    /// <summary>
    /// Counts from -6 up to 0 in StartCountdownAtStart and is read through GetCountDownValue.
    /// </summary>
    private float _countDownDuration = 0;

    private int _numberOfFinishedPlayers;

    public bool GameIsPaused
    {
        get { return _gameIsPaused; }
        // Ignored in online mode. Offline it drives both the cursor and Time.timeScale, except
        // after GameOver, when time keeps running so the end-of-race timers in Update still
        // advance.
        set
        {
            if (!GameSetupScript.Instance.OnlineMode)
            {
                Cursor.visible = value;
                _gameIsPaused = value;
                if (!GameOver)
                {
                    Time.timeScale = (value) ? 0 : 1;
                }
            }
        }
    }
    public bool GameIsPausedOnline
    {
        get { return _gameIsPausedOnline; }
        // Also clears the offline pause flag directly, bypassing the GameIsPaused setter, so
        // Time.timeScale is left untouched.
        set
        {
            Cursor.visible = value;
            _gameIsPausedOnline = value;
            _gameIsPaused = false;
        }
    }
    public float RaceTime
    {
        get; private set;
    }
    
    public bool GameIsStarted
    {
        get { return _gameIsStarted; }
        // Music starts, and online the countdown-done message is sent, only on a false-to-true
        // change; setting true again while started, or setting false, has no side effect.
        set
        {
            if (!_gameIsStarted)
            {
                if (value)
                {
                    AudioManager.Instance.StartBackgroundMusic();
                    if (GameSetupScript.Instance.OnlineMode)
                    {
                        GameSparksMessages.Instance.SendCountdownisDone();
                    }
                }
            }
            _gameIsStarted = value;
        }
    }

    public bool CountdownIsStarted { get; set; }

    public int NumLaps
    {
        get { return _numLaps; }
        set { _numLaps = value; }
    }

    /*Game Setup Settings*/
    //Gametype: Single, Multiplayer, Online
    public GameType CurrentGameType
    {
        get { return _currentGameType; }
        set { _currentGameType = value; }
    }

    public GameMode CurrentGameMode
    {
        get { return _currentGameMode; }
        set { _currentGameMode = value; }
    }

    public RaceType CurrentRaceType
    {
        get { return _currentRaceType; }
        set {
            _currentRaceType = value;
        }
    }

    public string RaceWinner
    {
        get { return _raceWinner; }
        set { _raceWinner = value; }
    }
    /// <summary>
    /// Number of players controlled by user input
    /// </summary>
    public int NumberOfPlayers
    {
        get { return _nrOfPlayableShips; }
        set { _nrOfPlayableShips = value; }
    }
    /// <summary>
    /// Total Player, this includes AI
    /// </summary>
    public int TotalNumberOfPlayers
    {
        get { return _totalNrOfPLayers; }
        set { _totalNrOfPLayers = value; }
    }
    /// <summary>
    /// this is true when overwriting the swoopingIn from the start of the game
    /// </summary>
    public bool DisableStartSequence {
        get { return _disableGameStartSequence;}
        set { _disableGameStartSequence = value;}
    }

    public float AdditionalTimePerCheckpoint
    {
        get { return _additionalTimePerCheckpoint; }
        set { _additionalTimePerCheckpoint = value; }
    }

    public float OriginalCountDown
    {
        get { return _originalCountDown; }
        set { _originalCountDown = value; }
    }


    #region GameEvents
    public delegate void GameEvent();
    public static event GameEvent ControlledPlayerHasFinished;
    public static event GameEvent PlayerHasFinished;


    #endregion

    /*Events that the GameManager is tracking*/
    #region Generic Methods
    void Awake()
    {
        // The first instance becomes the singleton; any later copy destroys its own GameObject.
        if (Instance == null)
            Instance = this;
        else if (Instance != this)
            Destroy(gameObject);

        // The manager survives scene loads, so per-race state is reset in OnSceneWasChanged rather
        // than in Awake or Start.
        DontDestroyOnLoad(gameObject);
        SceneManager.sceneLoaded += OnSceneWasChanged;
        _objectManager = ObjectManager.Instance;
        GameIsPaused = false;
        GameIsPausedOnline = false;
        RaceTime = 0;
        // Also creates _finishedPlayers, which Finished and HasPlayerFinished rely on before any
        // scene event has run.
        SetUpNrOfPlayerDependentArrays();

        // Only split screen can have more than one local ship, so the serialized count is
        // overridden for the other game types.
        if (_currentGameType != GameType.SplitScreenMultiplayer)
            _nrOfPlayableShips = 1;
    }

    // Use this for initialization
    void Start()
    {
        // Start runs once per component; later race scenes go through OnSceneWasChanged, which
        // repeats this ship setup.
        if (GameSetupScript.Instance.IsThisAGameScene())
        {
            if (!GameSetupScript.Instance.IsServer)
            {
                for (int i = 0; i < _playerShipsArr.Length; i++)
                {
                    _allPlayerCollisionScriptsArr[i] = _playerShipsArr[i].GetComponent<PlayerCollision>();
                    _allPlayerCollisionScriptsArr[i].Respawn();
                }
                _objectManager.RaceSummaryScreen.SetActive(false);
                _summaryScreenIsVisible = false;
            }
            Cursor.visible = false;
        }
        else
        {
            Cursor.visible = true;
        }

        // Online games wait 30 seconds before force-finishing stragglers, offline games 5, and the
        // working timer copy starts from that value.
        if (GameSetupScript.Instance.OnlineMode)
        {
            _waitToShowPosition = _waitToShowPositionOnline;
        }
        else
        {
            _waitToShowPosition = _waitToShowPositionOffline;
        }
        _waitToShowPositionTimer = _waitToShowPosition;
    }

    private void OnSceneWasChanged(Scene scene, LoadSceneMode sceneMode)
    {
        // Cleared before InstantiatePlayers runs, so ArePlayersInstantiated reports false for the
        // whole time the new scene is being populated.
        _hasInstantiatedPlayers = false;
        if (!GameSetupScript.Instance.IsServer)
        {
            // Analytics level-start event: mode is "SinglePlayer" for one local player, otherwise
            // "Splitscreen: n", and AIPlayers is total minus controlled, e.g. 4 total with 2 local
            // gives 2.
            Dictionary<string, object> eventData;
            if (GetNrofControlledPlayers() == 1)
            {
                eventData = new Dictionary<string, object>() { { "Mode", "SinglePlayer" }, { "AIPlayers", GetNrofPlayers() - GetNrofControlledPlayers() } };
            }
            else
            {
                eventData = new Dictionary<string, object>() { { "Mode", "Splitscreen: " + GetNrofControlledPlayers() }, { "AIPlayers", GetNrofPlayers() - GetNrofControlledPlayers() } };
            }
            Scene sceneData = SceneManager.GetActiveScene();
            UnityEngine.Analytics.Experimental.AnalyticsEvent.LevelStart(sceneData.buildIndex, SceneManager.GetActiveScene().name, eventData);


            /*Do eventual thingies*/
            if (this == Instance && GameSetupScript.Instance.IsThisAGameScene())
            {
                // Spawns fresh players and then clears every race flag, so nothing from the
                // previous race carries over into this scene.
                InstantiatePlayers();
                GameIsPaused = false;
                GameIsPausedOnline = false;
                GameOver = false;
                FinishedRemainingPLayers = false;
                // Goes through the setter with false, so no music or online message is triggered
                // here.
                GameIsStarted = false;
                CountdownIsStarted = false;
                _gameOverSendOnline = false;
                _allPlayerFinished = false;
                _gameRestartTimer = 0.0f;
                RaceTime = 0f;
                _raceWinner = string.Empty;
                FirstPlayerHasFinished = false;
                _numberOfFinishedPlayers = 0;

                // Ship references come from InstantiatePlayers just above; each ship is put into
                // its alive state before the race.
                for (int i = 0; i < _playerShipsArr.Length; i++)
                {
                    _allPlayerCollisionScriptsArr[i] = _playerShipsArr[i].GetComponent<PlayerCollision>();
                    _allPlayerCollisionScriptsArr[i].Respawn();
                }
                _objectManager.RaceSummaryScreen.SetActive(false);
                _summaryScreenIsVisible = false;
                PlayerMessageScript.ClearMessageList();
                Cursor.visible = false;
            }
            else
            {
                Cursor.visible = true;
            }

            if (GameSetupScript.Instance.OnlineMode)
            {
                _waitToShowPosition = _waitToShowPositionOnline;
            }
            else
            {
                _waitToShowPosition = _waitToShowPositionOffline;
            }
            _waitToShowPositionTimer = _waitToShowPosition;

        }
    }

    // Update is called once per frame
    void Update()
    {
        // Race logic runs only on clients in a game scene; the server instance skips it and only
        // the cursor handling at the end of Update applies.
        if (GameSetupScript.Instance.IsThisAGameScene() && !GameSetupScript.Instance.IsServer)
        {
            // Race time is frozen before the start and while offline-paused.
            if (!GameIsPaused && GameIsStarted)
                RaceTime += Time.deltaTime;

            /*Checks if the players should respawn*/
            for (int i = 0; i < _playerShipsArr.Length; i++)
            {
                // Add time to Player respawn timers
                if (!_allPlayerCollisionScriptsArr[i].Alive && _allPlayerCollisionScriptsArr[i].CanRespawn)
                {
                    // The timer grows only while the ship is dead and its collision script allows
                    // a respawn; it is reset to 0 once it reaches _playerRespawnTime, e.g. 1
                    // second.
                    _respawnTimerArr[i] += Time.deltaTime;
                    if (_respawnTimerArr[i] >= _playerRespawnTime)
                    {
                        // Input stays blocked from this point until RespawnPlayer finishes, which
                        // on the online backup path is up to 2 seconds later.
                        _playerInputIsBlocked[i] = true;
                        _respawnTimerArr[i] = 0.0f;
                        if (GameSetupScript.Instance.OnlineMode)
                        {
                            // Online, only the owner of a ship, meaning the local player or an AI
                            // this client controls, respawns it and broadcasts the respawn; other
                            // ships get a delayed local fallback.
                            if (IsControlledPlayer(i) || GameSparksMessages.Instance.IsThisAIUnderMyControl(i))
                            {
                                RespawnPlayer(i);
                                GameSparksMessages.Instance.SendRespawnPlayer(i);
                            }
                            else
                            {
                                // RespawnPlayerOnline checks Alive, so if the owner's respawn
                                // message arrives first, this backup does nothing.
                                StartCoroutine(OnlineRespawnBackUp(i));
                            }
                        }
                        else
                        {
                            RespawnPlayer(i);
                        }
                    }
                }
            }

            /*If the game is over*/
            if (GameOver)
            {
                // The first threshold after GameOver: once the position delay has passed, the
                // players still racing are force-finished, once.
                if (_gameRestartTimer > _waitToShowPositionTimer && !_allPlayerFinished)
                {
                    Debug.Log("[GameManager: GameOver; Timer over");
                    _allPlayerFinished = true;
                    FinishRemainingPLayers();
                }

                // Online, game over is sent halfway into the extra wait, e.g. 1.5 + 30 = 31.5
                // seconds, which is before the summary threshold.
                if (GameSetupScript.Instance.OnlineMode && !_gameOverSendOnline && _gameRestartTimer > ((_waitToGameOver / 2) + _waitToShowPositionTimer))
                {
                    _gameOverSendOnline = true;
                    Debug.Log("[GameManager| Send GameOver]");
                    GameSparksMessages.Instance.SendGameOver();
                }

                //Check if the race is over
                float factor = 1.0f;
                if (GameSetupScript.Instance.OnlineMode)
                {
                    // Online, the extra wait is stretched by 1.6, so 3 seconds becomes 4.8.
                    factor = 1.6f;
                }
                // Summary threshold: offline 3 + 5 = 8 seconds after GameOver, online 4.8 + 30 =
                // 34.8 seconds, or 3 + 1 = 4 seconds offline when Finished shortened the delay.
                if (_gameRestartTimer > _waitToGameOver * factor + _waitToShowPositionTimer || _AllOnlinePlayersFinished)
                {
                    // Online, the summary is held back each frame until every player's finish data
                    // has been received.
                    bool readyToViewSumamrY = true;
                    if (GameSetupScript.Instance.OnlineMode)
                    {
                        if (!GameSparksMessages.Instance.IsAllPlayerDataIn())
                            readyToViewSumamrY = false;
                    }
                    // The flag keeps the summary from being opened again on later frames, because
                    // this branch keeps being entered once the threshold has passed.
                    if (!_summaryScreenIsVisible)
                    {
                        if (readyToViewSumamrY)
                        {
                            ShowSumaryScreen();

                            if (CurrentRaceType == RaceType.Single)
                                ObjectManager.Instance.RaceTrackManager.CheckCloseCallAchievement();

                            CheckTrapsCalled();
                        }
                    }
                }
                else
                {
                    // The timer advances only until the summary threshold is reached, so
                    // GetRestartTime and the earlier checks see a value that stops there.
                    _gameRestartTimer += Time.deltaTime;
                }
            }
        }
        /*Set the mouse dependig on the state of the game*/
        if (GameIsPaused || GameIsPausedOnline)
        {
            // Cursor visibility is set here every frame, which overrides the cursor changes made
            // elsewhere in this class.
            Cursor.visible = true;
        }
        else
        {
            Cursor.visible = false;
        }
    }

    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneWasChanged;
    }

    /// <summary>
    /// Each event is invoked and then cleared, so every subscriber hears at most one finish per
    /// subscription; InstantiatePlayers also clears both events at the start of each race.
    /// </summary>
    public void CallFinishEvent(bool isControlledPlayer)
    {
        if (isControlledPlayer)
        {
            if (ControlledPlayerHasFinished != null)
            {
                ControlledPlayerHasFinished();
            }
            ControlledPlayerHasFinished = null;
        }

        if (PlayerHasFinished != null)
        {
            PlayerHasFinished();
        }
        PlayerHasFinished = null;
    }


    /// <summary>
    /// The first completion of the "Tutorial" scene stores a PlayerPrefs flag and returns straight
    /// to the menu instead of showing the summary; later completions show it normally.
    /// </summary>
    void ShowSumaryScreen()
    {
       
        if (SceneManager.GetActiveScene().name.Equals("Tutorial") && !PlayerPrefs.GetString("TutorialPlayed").Equals("true"))
        {
            PlayerPrefs.SetString("TutorialPlayed", "true");

            LoadingScreenManager.LoadMenuScene();
        }
        else
        {
            // For every player, local ships get controller vibration stopped, their HUD disabled
            // and input blocked, and then every ship, AI included, is stopped and finished.
            for (int i = 0; i < _totalNrOfPLayers; i++)
            {
                if (i < GetNrofControlledPlayers()) //local player
                {
                    _playerShipsArr[i].GetComponent<VehicleControl>().SetControllerVibration(0, 0);
                    if (_objectManager.AllPlayers[i].GetComponentInChildren<PlayerCanvas>() != null)
                    {
                        _objectManager.AllPlayers[i].GetComponentInChildren<PlayerCanvas>().DisableInterface();
                        _playerInputIsBlocked[i] = true; //block player control
                    }
                }

                // block movement
                Rigidbody rb = _playerShipsArr[i].GetComponent<Rigidbody>();
                // Velocities are zeroed before Finish so ships do not keep drifting behind the
                // summary screen.
                rb.velocity = Vector3.zero;
                rb.angularVelocity = Vector3.zero;
                _playerShipsArr[i].GetComponent<VehicleBehaviour>().Finish();
            }

            _objectManager.RaceSummaryScreen.SetActive(true);
            _summaryScreenIsVisible = true;
            _objectManager.RaceSummaryScreen.GetComponent<RaceSummary>().ActivateSummary();

            //pause Game
            GameIsPaused = true;
            // Called only from Update's GameOver branch, so the GameIsPaused setter leaves
            // Time.timeScale unchanged; the online flag is what keeps the cursor visible through
            // Update's per-frame check.
            GameIsPausedOnline = true;
            Cursor.visible = true;
        }
    }

    /// <summary>
    /// Seconds left until the remaining players are force-finished, e.g. online 30 - 12.5 = 17.5
    /// formatted; empty once the delay has passed.
    /// </summary>
    public string GetRestartTime()
    {
        float remainingTime = _waitToShowPositionTimer - _gameRestartTimer;
        if (remainingTime >= 0)
        {
            return PlayerMessageScript.ConvertTimeString(remainingTime, false, true);
        }

        return string.Empty;
    }

    #endregion

    #region Finished
    /*Called when a player finishes the race, will end the game if the player is a controlled player*/
    public void Finished(int playerNum)
    {
        // Called once per finishing player; the first call fixes the race winner, and a later call
        // that meets the end conditions sets GameOver and starts the Update timers.
        Debug.Log("[GameManager|Finshed]");

        //Save the player who finished first
        if (!FirstPlayerHasFinished)
        {
            FirstPlayerHasFinished = true;
            RaceWinner = ObjectManager.Instance.AllPlayers[playerNum].GetComponent<PlayerObjectConfiguration>()._name;
            if (GameSetupScript.Instance.GetRaceType() != RaceType.Countdown)
            {
                PlayerMessageScript.SendWinMessage(playerNum);
            }
        }
        // Indices are appended without a duplicate check; HasPlayerFinished only tests membership.
        _finishedPlayers.Add(playerNum);


        // In offline Single and Training races an AI finishing does not end the race, and only a
        // local player does; in every other case any finisher triggers GameOver.
        bool callFinished = true;
        if (!GameSetupScript.Instance.OnlineMode)
            if (CurrentRaceType == RaceType.Single || CurrentRaceType == RaceType.Training)
                if (!Instance.IsControlledPlayer(playerNum))
                    callFinished = false;

        if (!GameOver)
        {
            if (callFinished)
            {
                GameOver = true;
                // Restarting the timer from 0 makes the Update thresholds count from this moment.
                _gameRestartTimer = 0.0f;

                Dictionary<string, object> eventData;
                if (GetNrofControlledPlayers() == 1)
                {
                    eventData = new Dictionary<string, object>() { { "Mode", "SinglePlayer" }, { "AIPlayers", GetNrofPlayers() - GetNrofControlledPlayers() } };
                }
                else
                {
                    eventData = new Dictionary<string, object>() { { "Mode", "Splitscreen: " + GetNrofControlledPlayers() }, { "AIPlayers", GetNrofPlayers() - GetNrofControlledPlayers() } };
                }
                Scene sceneData = SceneManager.GetActiveScene();
                UnityEngine.Analytics.Experimental.AnalyticsEvent.LevelComplete(sceneData.buildIndex, SceneManager.GetActiveScene().name, eventData);

                // In these cases the delay drops to 1 second, so the remaining players are
                // force-finished almost at once and an offline summary follows about 4 seconds
                // later.
                if ((CurrentRaceType == RaceType.DeathRace && ObjectManager.Instance.RaceTrackManager.GetleadPlayer() != ObjectManager.Instance.GetPlayer1Ship()) || CurrentRaceType == RaceType.Countdown || CurrentRaceType == RaceType.Training || (!GameSetupScript.Instance.OnlineMode && CurrentRaceType == RaceType.Single && GetNrofControlledPlayers() == 1))
                {
                    _waitToShowPositionTimer = 1;//Finish offAll other players
                }

            }
        }
        // Music fades for each local finisher, even when GameOver was already set by someone else.
        if (IsControlledPlayer(playerNum))
        {
            AudioManager.Instance.FadeOutBackGroundMusic();
        }
           
    }

    /// <summary>
    /// Online finish: the server-given position is recorded before Finished runs, and the finish
    /// data is sent only by the client that owns the player or AI.
    /// </summary>
    public void FinishedOnline(int playerNum,int position)
    {
        Debug.Log("[GameManager|FinshedOnline]");
        ObjectManager.Instance.RaceTrackManager.FinishedOnPosition(playerNum, position);
        Finished(playerNum);
        // Only the owning client reports, so each player's finish data is sent once and not by
        // every client.
        if (GameSparksMessages.Instance.IsControlledPlayer(playerNum) || GameSparksMessages.Instance.IsThisAIUnderMyControl(playerNum))
        {
            GameSparksMessages.Instance.SendPLayerFinishedData(playerNum);
            if (GameSparksMessages.Instance.IsControlledPlayer(playerNum) && position == 1)
            {
                AchievementManager.UnlockAchievement(Achievement.WonOnline);
            }
        }
    }

    /// <summary>
    /// Reached once from Update after the position delay. Offline it finishes every ship, with
    /// arguments chosen by the race type and tournament mode; online it tells the server the game
    /// ended and reports current places.
    /// </summary>
    private void FinishRemainingPLayers()
    {
        if (!GameSetupScript.Instance.OnlineMode)
        {
            // DeathRace, tournament Single and other races each use different Finish arguments, so
            // a new race type or mode needs its own branch here.
            if (CurrentRaceType == RaceType.DeathRace)
            {
                for (int i = 0; i < _playerShipsArr.Length; i++)
                {
                    ObjectManager.Instance.AllPlayerVehicleBehaviour[i].Finish(-1, true);
                }
            }
            else
                if (CurrentGameMode == GameMode.Tournament && CurrentRaceType == RaceType.Single)
            {
                for (int i = 0; i < _playerShipsArr.Length; i++)
                {
                    ObjectManager.Instance.AllPlayerVehicleBehaviour[i].Finish(-1, false, false, true);
                }
            }
            else
            {
                for (int i = 0; i < _playerShipsArr.Length; i++)
                {
                    ObjectManager.Instance.AllPlayerVehicleBehaviour[i].Finish();
                }
            }
        }
        else
        {
            //Send message to server, the game has ended due to timeout
            GameSparksMessages.Instance.GameEnded();
            //Report the position of every player that has not finished
            for (int i = 0; i < _totalNrOfPLayers; i++)
            {
                // Players who already finished are skipped, because their final position was
                // already reported through FinishedOnline.
                if (!ObjectManager.Instance.RaceTrackManager.HasFinished(i))
                {
                    GameSparksMessages.Instance.SendPlayerNotFinishedPosition(i, ObjectManager.Instance.RaceTrackManager.GetPlace(i));
                }
            }
        }

        // From here on SetBestLapTime and SetCurrentBestLapTime refuse updates, which keeps the
        // times of players finished by force unchanged.
        FinishedRemainingPLayers = true;
    }


    private List<int> _finishedPlayers;
    /// <summary>
    /// True once Finished has run for the index in this race; the list is emptied on every array
    /// setup.
    /// </summary>
    public bool HasPlayerFinished(int playerID)
    {
        return _finishedPlayers.Contains(playerID);
    }

    #endregion

    #region PlayerRelated
    /*Respawns the player at the current checkpoint*/
    private void RespawnPlayer(int PlayerID)
    {
        // Only the upper bound is checked, so callers must pass a non-negative index.
        if (PlayerID >= _totalNrOfPLayers)
        {
            Debug.LogError("PlayerIndex Out of Range: GameManager_RespawnPLayer");
            return;
        }

        VehicleBehaviour vehicleBehaviour = _playerShipsArr[PlayerID].GetComponent<VehicleBehaviour>();
        PlayerObjectConfiguration playerObjectConfiguration = _objectManager.AllPlayers[PlayerID].GetComponent<PlayerObjectConfiguration>();

        var meshRenderers = _playerShipsArr[PlayerID].GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer mesh in meshRenderers)
        {
            mesh.enabled = true;
        }

        // Deaths are counted only during the race; a respawn after GameOver leaves the stats
        // alone.
        if (!Instance.GameOver)
            Instance.GetPlayerdata(PlayerID).Deaths++;
        
        if(IsControlledPlayer(PlayerID))
        {
            playerObjectConfiguration.ResetCamera();
            playerObjectConfiguration.Canvas.gameObject.SetActive(true);
        }
        _allPlayerCollisionScriptsArr[PlayerID].Respawn();

        Vector3 selectedPOs = vehicleBehaviour.GetRespawnPosition();

        // Four AddPickup calls give an AI its pickups back on respawn.
        if (vehicleBehaviour.ISAI())
        {
            vehicleBehaviour.AddPickup(); // reset triple shot for ai
            vehicleBehaviour.AddPickup(); // reset triple shot for ai
            vehicleBehaviour.AddPickup(); // reset triple shot for ai
            vehicleBehaviour.AddPickup(); // reset triple shot for ai
        }

        //recalculate Respawn position when another player is there.
        bool recalculate = false;
        // Nudges the spawn point away from other ships: when a ship is within 2 units (squared
        // distance below 4), the point moves 4 units along the vector from the point to that ship
        // and the scan restarts. It stops after a clean scan or after at most 11 passes.
        int recalculateAttempt = 10;
        while (!recalculate)
        {
            int i = 0;
            for (i = 0; i < _playerShipsArr.Length; i++)
            {
                if (i == PlayerID)
                    continue;

                Vector3 space = _playerShipsArr[i].transform.position - selectedPOs;
                if (space.sqrMagnitude < 4f)
                {
                    selectedPOs += (space.normalized * 4f);
                    i = -1;
                    break;
                }
            }
            // After a clean scan i equals the ship count, so the loop ends; after a nudge i is -1
            // and another pass runs until the attempt counter runs out.
            if (i > 0 || recalculateAttempt <= 0)
            {
                recalculate = true;
            }
            recalculateAttempt--;
        }

        _playerShipsArr[PlayerID].transform.position = selectedPOs;
        //Recalculate the race position
        Debug.Log("[GameManager|Respawn] Recalculate player: " + PlayerID);
        // Race position is recalculated after the move, because the respawn point can lie at a
        // different track distance than where the ship died.
        _objectManager.RaceTrackManager.Recalculate(PlayerID);

        if (vehicleBehaviour.hasRespawnRotation())
        {
            _playerShipsArr[PlayerID].transform.rotation = vehicleBehaviour.GetRespawnRotation();
        }
        else
        {
            _objectManager.RaceTrackManager.Reorient(PlayerID);
        }

        // Unblocks the input that Update blocked when the respawn timer fired.
        _playerInputIsBlocked[PlayerID] = false;

        VehicleVisuals visuals = _playerShipsArr[PlayerID].GetComponent<VehicleVisuals>();
        visuals.Dissolve(false);
        visuals.SetDirectionIgnore();

        // Velocities are cleared so the ship does not keep the momentum it had when it was
        // destroyed.
        Rigidbody rb = _playerShipsArr[PlayerID].GetComponent<Rigidbody>();
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        
        AudioManager.Instance.setReverbVolume(0f);  // Inside checkpoint have less reverb that outside 
    }


    /// <summary>
    /// Applied on receipt of an online respawn and by the local backup; the Alive check makes a
    /// second call for the same death do nothing.
    /// </summary>
    public void RespawnPlayerOnline(int playerID)
    {
        Debug.Log("[GameManager|RespawnOnlinePlayer] " + playerID);
        // The online position of the vehicle is reset before respawning, so the respawn does not
        // depend on a checkpoint that was never registered on this client.
        if (!ObjectManager.Instance.AllPlayerShips[playerID].GetComponent<PlayerCollision>().Alive)
        {
            //Force the vehicleBheaviour of the ai to true, the checkpoint hasn't been passed
            ObjectManager.Instance.AllPlayerVehicleBehaviour[playerID].ResetOnlinePosition();
            RespawnPlayer(playerID);
        }
    }

    /// <summary>
    /// Fallback for ships this client does not own: waits _onlineRespawnBackupTime, 2 seconds, then
    /// respawns the ship if it is still dead.
    /// </summary>
    IEnumerator OnlineRespawnBackUp(int playerID)
    {
        yield return new WaitForSeconds(_onlineRespawnBackupTime);
        RespawnPlayerOnline(playerID);
    }


    /// <summary>
    /// Lets Update skip the remaining game-over wait and show the summary as soon as the online
    /// player data is complete.
    /// </summary>
    public void AllOnlinePLayersFinished()
    {
        _AllOnlinePlayersFinished = true;
    }

    /*Gamestats info that are stored per player*/
    public void TrapTriggerd(int playerNum)
    {
        // Stat counters stop changing once GameOver is set, so the summary shows values as of the
        // end of the race.
        if (Instance.GameOver)
            return;

        if (playerNum < _totalNrOfPLayers)
        {
            _playerData[playerNum].TrapsTriggered++;
        }
        else
        {
            Debug.LogError("PlayerIndex Out of Range: GameManager_TrapTriggered");
        }
    }

    public void BoostTriggerd(int playerNum)
    {
        if (Instance.GameOver)
            return;

        if (playerNum < _totalNrOfPLayers)
        {
            _playerData[playerNum].BoostsTriggered++;
        }
        else
        {
            Debug.LogError("PlayerIndex Out of Range: GameManager_BoostTriggered");
        }
    }

    public void PickUpCollected(int playerNum)
    {
        if (Instance.GameOver)
            return;

        if (playerNum < _totalNrOfPLayers)
        {
            _playerData[playerNum].PickupsCollected++;
        }
        else
        {
            Debug.LogError("PlayerIndex Out of Range: GameManager_PickUp");
        }
    }

    public void SetBestLapTime(int playerNum, float lapTime)
    {
        // Stores the time both as formatted strings and as raw seconds; BestTime is what
        // CheckHighScore compares. Updates are rejected once the remaining players were
        // force-finished.
        if (playerNum < _totalNrOfPLayers && !Instance.FinishedRemainingPLayers)
        {
            _playerData[playerNum].BestLapTime = PlayerMessageScript.ConvertTimeString(lapTime, true, false);
            _playerData[playerNum].CurrentBestLapTime = PlayerMessageScript.ConvertTimeString(lapTime, true, false);
            _playerData[playerNum].BestTime = lapTime;
        }
        else
        {
            Debug.LogError("PlayerIndex Out of Range: GameManager_SetBestLapTime");
        }
    }

    /// <summary>
    /// Updates only the display string; BestTime stays unchanged, so high scores are not affected.
    /// </summary>
    public void SetCurrentBestLapTime(int playerNum, string lapTime)
    {
        if (playerNum < _totalNrOfPLayers && !Instance.FinishedRemainingPLayers)
        {
            _playerData[playerNum].CurrentBestLapTime = lapTime;
        }
        else
        {
            Debug.LogError("PlayerIndex Out of Range: GameManager_SetBestLapTime");
        }
    }


    /// <summary>
    /// Replaces slot 0 with a given ship and refreshes its cached collision script, putting the
    /// ship into its alive state.
    /// </summary>
    public void SetPlayer1(GameObject player)
    {
        _playerShipsArr[0] = player;
        _allPlayerCollisionScriptsArr[0] = _playerShipsArr[0].transform.GetComponent<PlayerCollision>();
        _allPlayerCollisionScriptsArr[0].Respawn();
        _playerShipsArr[0].GetComponent<VehicleVisuals>().SetDirectionIgnore(3.5f);
    }

    /// <summary>
    /// Returns null, and logs, for an index at or above the player count.
    /// </summary>
    public PlayerData GetPlayerdata(int playerNum)
    {
        if (playerNum < _totalNrOfPLayers)
        {
            return _playerData[playerNum];
        }
        Debug.LogError("PlayerIndex Out of Range: GameManager_GetPlayerData");
        return null;
    }

    /// <summary>
    /// Returns the live array, not a copy, so it reflects later updates but is replaced when the
    /// arrays are rebuilt.
    /// </summary>
    public PlayerData[] GetPlayersDatas() { return _playerData; }

    public void SetPlayerData(int playerNum, PlayerData data)
    {
        if (playerNum < _totalNrOfPLayers)
        {
            _playerData[playerNum] = data;
        }
        else
        {
            Debug.LogError("PlayerIndex Out of Range: GameManager_SetPlayerData");
        }
    }

    /*Intended for when finishing a race online*/
    public void SetPlayerFinishData(int playerNum, int NrDeaths, int NrPickUps, int boosts ,int Traps, string RaceTime, string FastestLap)
    {
        // Online finish data overwrites the locally counted stats and time strings for that
        // player; BestTime is left as it was.
        if (playerNum < _totalNrOfPLayers)
        {
            _playerData[playerNum].Deaths = NrDeaths;
            _playerData[playerNum].PickupsCollected = NrPickUps;
            _playerData[playerNum].BoostsTriggered = boosts;
            _playerData[playerNum].TrapsTriggered = Traps;
            _playerData[playerNum].TotalTime = RaceTime;
            _playerData[playerNum].CurrentBestLapTime = FastestLap;
        }
        else
        {
            Debug.LogError("PlayerIndex Out of Range: GameManager_SetPlayerData");
        }
    }
    #endregion

    /// <summary>
    /// Slot k of the parameters carries a score, a change and the index of the player it belongs
    /// to, so results need not arrive in player order. Slots beyond the player count, or with a
    /// negative ID, are ignored.
    /// </summary>
    public void SetPlayerFinisELODATA(int ELOPlayer1, int ELOPlayer2, int ELOPlayer3, int ELOPlayer4, int ELOPlayer5, int ELOPlayer6, int ELOPlayer7, int ELOPlayer8, int ELOChangePlayer1, int ELOChangePlayer2, int ELOChangePlayer3, int ELOChangePlayer4, int ELOChangePlayer5, int ELOChangePlayer6, int ELOChangePlayer7, int ELOChangePlayer8  ,int IDPlayer1, int IDPlayer2, int IDPlayer3, int IDPlayer4, int IDPlayer5, int IDPlayer6, int IDPlayer7, int IDPlayer8)
    {
        Debug.Log("[GameManager|SetPlayerFinishELOData] ELOPlayer2 " + ELOPlayer2 + "ELOChangePlayer2 " + ELOChangePlayer2 + "ELOPlayer3 " + ELOPlayer3 + "ELOChangePlayer3 " + ELOChangePlayer3 + "ELOPLayer4 " + ELOPlayer4 + "ELOPChangeLayer4 " + ELOChangePlayer4);

        int totalPlayers = Instance._totalNrOfPLayers;


        //reset ELO Data
        for (int i = 0; i < totalPlayers; i++)
        {
            // -1000 marks "no rating received" for every player before the slots are applied.
            _playerData[i].NewELOScore = -1000;
            _playerData[i].ELOScoreChange = -1000;
        }


        //set data per player
        if (totalPlayers > 0)
        {
            // Writes go to the player given by the slot's ID, e.g. IDPlayer1 = 3 puts ELOPlayer1
            // and ELOChangePlayer1 into player 3's data.
            if (IDPlayer1 >= 0)
            {
                _playerData[IDPlayer1].NewELOScore = ELOPlayer1;
                _playerData[IDPlayer1].ELOScoreChange = ELOChangePlayer1;
            }
        }
        if (totalPlayers > 1)
        {
            if (IDPlayer2 >= 0)
            {
                _playerData[IDPlayer2].NewELOScore = ELOPlayer2;
                _playerData[IDPlayer2].ELOScoreChange = ELOChangePlayer2;
            }
        }
        if (totalPlayers > 2)
        {
            if (IDPlayer3 >= 0)
            {
                _playerData[IDPlayer3].NewELOScore = ELOPlayer3;
                _playerData[IDPlayer3].ELOScoreChange = ELOChangePlayer3;
            }
        }
        if (totalPlayers > 3)
        {
            if (IDPlayer4 >= 0)
            {
                _playerData[IDPlayer4].NewELOScore = ELOPlayer4;
                _playerData[IDPlayer4].ELOScoreChange = ELOChangePlayer4;
            }
        }
        if (totalPlayers > 4)
        {
            if (IDPlayer5 >= 0)
            {
                _playerData[IDPlayer5].NewELOScore = ELOPlayer5;
                _playerData[IDPlayer5].ELOScoreChange = ELOChangePlayer5;
            }
        }
        if (totalPlayers > 5)
        {
            if (IDPlayer6 >= 0)
            {
                _playerData[IDPlayer6].NewELOScore = ELOPlayer6;
                _playerData[IDPlayer6].ELOScoreChange = ELOChangePlayer6;
            }
        }
        if (totalPlayers > 6)
        {
            if (IDPlayer7 >= 0)
            {
                _playerData[IDPlayer7].NewELOScore = ELOPlayer7;
                _playerData[IDPlayer7].ELOScoreChange = ELOChangePlayer7;
            }
        }
        if (totalPlayers > 7)
        {
            if (IDPlayer8 >= 0)
            {
                _playerData[IDPlayer8].NewELOScore = ELOPlayer8;
                _playerData[IDPlayer8].ELOScoreChange = ELOChangePlayer8;
            }
        }
    }


    #region Instantiating Methods

    /// <summary>
    /// Rebuilds the per-player arrays and spawns one prefab per player. Each player is named, a
    /// fresh PlayerData is created, the ship references are cached here and in ObjectManager, and
    /// post-processing is set up for local cameras.
    /// </summary>
    private void InstantiatePlayers()
    {
        SetUpNrOfPlayerDependentArrays();

        if (_objectManager == null) Debug.LogError("GameManager.InstantiatePlayers() _objectManager is Null");

        if (_objectManager.PlayerStartLocations == null)
        {
            Debug.LogError("unable to spawn Players in single player mode! Startlocation not found in scene!");
        }

        // With fewer start locations than players, the player count is lowered to the number of
        // locations and the arrays are rebuilt at that size; e.g. 4 players on a 3-location level
        // become 3.
        if (_objectManager.PlayerStartLocations.Length < _totalNrOfPLayers)
        {
            Debug.LogError("Not enough startLocations in Level;");
            Debug.LogError("Adjusting Nr of Player to Nr of start Locations;");
            _totalNrOfPLayers = _objectManager.PlayerStartLocations.Length;
            SetUpNrOfPlayerDependentArrays();
        }

        // Clears subscribers left from the previous race so finish events do not reach objects
        // from the old scene.
        ControlledPlayerHasFinished = null;
        PlayerHasFinished = null;

        // Select player name
        for (int i = 0; i < _totalNrOfPLayers; i++)
        {
            // Exposes the index being built through GetCurrentPlayerNumber while the prefab is
            // instantiated and set up.
            _currentPlayerNumber = i; //fix for teleportRPC
            GameObject PlayerObject = Instantiate(_playerPrefab, _objectManager.PlayerStartLocations[i], _objectManager.PlayerStartRotation[i]);
            //overwrite ID:
            PlayerID pID = PlayerObject.GetComponent<PlayerID>();
            pID.PlayerNumber = i;
            
            //Get Object Configuration Values
            PlayerObjectConfiguration playerConfiguration = PlayerObject.GetComponent<PlayerObjectConfiguration>();
            // Setup runs before the Ship and MainCamera references are read further down in this
            // loop.
            playerConfiguration.Setup();

            _playerInputIsBlocked[i] = false;
            _playerData[i] = new PlayerData();
            _playerData[i].BestLapTime = "-";
            _playerData[i].playerId = i;
            _playerData[i].totalDamage = 0;

            // Names come from the pool only for indices below its length; beyond that, offline
            // non-host players get "Player_" plus the index, e.g. "Player_9".
            if (i < FunNamesReserve.Length)
            {
                if (GameSetupScript.Instance.OnlineMode)
                {
                    int peerID = GameSparksMessages.Instance.GetPeerID(i);
                    string GS_ID = GameSparksMessages.Instance.getGSID(i);
                    Debug.Log("[GameManager|InstantiatePlayers] player " + i + " with peerID:" + peerID);
                    // Online names are matched by peer ID first, then by the GS ID, and last by a
                    // peer ID of index + 1.
                    GameSetupScript.PlayerInfo match = GameSetupScript.Instance.PlayerInfos.Find(x => x.PeerID == peerID);
                    if (match == null)
                    {
                        match = GameSetupScript.Instance.PlayerInfos.Find(x => x.ID.Equals(GS_ID) );
                    }

                    if (match == null)
                    {
                        match = GameSetupScript.Instance.PlayerInfos.Find(x => x.PeerID == (i +1));
                    }
                    if (match != null)
                    {
                        playerConfiguration._name = match.DisplayName;
                        _playerData[i].PlayerName = match.DisplayName;
                    }
                    else
                    {
                        Debug.Log("[GameManager|InstantiatePlayers] player " + i + " with peerID:" + peerID + " info not found");
                        // With no match, a reserve name from GameSetupScript at offset 10 + index
                        // is used.
                        playerConfiguration._name = GameSetupScript.Instance.FunNamesReserve[10 + i];
                        _playerData[i].PlayerName =GameSetupScript.Instance.FunNamesReserve[10 + i];
                    }
                    
                }
                else
                {
                    // Offline, player 0 takes the saved display name and the others take the pool
                    // name at their own index.
                    if (i == 0)
                    {
                        playerConfiguration._name = SaveManager.GetDisplayName();
                        _playerData[i].PlayerName = playerConfiguration._name;
                    }
                    else
                    {
                        playerConfiguration._name = FunNamesReserve[i];
                        _playerData[i].PlayerName = FunNamesReserve[i];
                    }
                }
            }
            else
            {
                if (i == 0)
                {
                    playerConfiguration._name = SaveManager.GetDisplayName();
                    _playerData[i].PlayerName = playerConfiguration._name;
                }
                else
                {
                    playerConfiguration._name = "Player_" + i;
                    _playerData[i].PlayerName = "Player_" + i;
                }
            }


            // Save cache data
            _objectManager.AllPlayers[i] = PlayerObject;
            // The ship object, not the root prefab, goes into the ship caches; the root goes into
            // AllPlayers.
            _playerShipsArr[i] = playerConfiguration.Ship;
            _objectManager.AllPlayerShips[i] = playerConfiguration.Ship;
            _objectManager.AllPlayerVehicleBehaviour[i] = playerConfiguration.Ship.GetComponent<VehicleBehaviour>();
            _playerShipsArr[i].GetComponent<VehicleVisuals>().Dissolve(false, 1);


            //Initiate post processing
            if (i < _nrOfPlayableShips && IsControlledPlayer(i))
            {
                // Only local cameras get a post-processing profile, selected by player index.
                _objectManager.PPBehaviours[i] = playerConfiguration.MainCamera.GetComponent<PostProcessingBehaviour>();
                _objectManager.PPBehaviours[i].profile = playerConfiguration.MainCamera.GetComponent<PostProcessSetup>().GetProfile(i);
            }
        }

        // Reports players as ready only after every cache slot has been filled, and turns off the
        // scene's first camera.
        _hasInstantiatedPlayers = true;
        _objectManager.FirstCam.SetActive(false);
    }

    public GameObject[] GetPlayerObjects()
    {
        return _playerShipsArr;
    }

    /// <summary>
    /// When the player count is unchanged, the existing arrays are cleared in place; otherwise new
    /// arrays sized to _totalNrOfPLayers replace them. Either way every PlayerData is new and the
    /// finished list is emptied.
    /// </summary>
    private void SetUpNrOfPlayerDependentArrays()
    {
        // Clearing in place keeps the same array objects, so holders of GetPlayerObjects keep a
        // valid reference.
        if (_playerShipsArr != null && _playerShipsArr.Length == _totalNrOfPLayers)
        {
            for (int i = 0; i < _totalNrOfPLayers; i++)
            {
                _playerShipsArr[i] = null;
                _allPlayerCollisionScriptsArr[i] = null;
                _respawnTimerArr[i] = 0.0f;
                _playerInputIsBlocked[i] = false;
                _playerData[i] = new PlayerData();
                _distancePercentagePlayer[i] = 0;

            }
        }
        else
        {
            // New arrays start with null ships and null collision scripts until InstantiatePlayers
            // or Start fill them.
            _playerShipsArr = new GameObject[_totalNrOfPLayers];
            _allPlayerCollisionScriptsArr = new PlayerCollision[_totalNrOfPLayers];
            _respawnTimerArr = new float[_totalNrOfPLayers];
            _playerInputIsBlocked = new bool[_totalNrOfPLayers];
            _playerData = new PlayerData[_totalNrOfPLayers]; ;
            _distancePercentagePlayer = new float[_totalNrOfPLayers]; ;

            for (int i = 0; i < _totalNrOfPLayers; i++)
            {
                _respawnTimerArr[i] = 0.0f;
                _playerInputIsBlocked[i] = false;
                _playerData[i] = new PlayerData();
                _distancePercentagePlayer[i] = 0;
            }
        }
        // The finished list is created on the first call and emptied on later ones.
        if (_finishedPlayers == null)
        {
            _finishedPlayers = new List<int>();
        }
        else
        {
            _finishedPlayers.Clear();
        }
    }

    #endregion
    #region Getters & Setters
    public int GetNrofPlayers()
    {
        return _totalNrOfPLayers;
    }
    public int GetNrofControlledPlayers()
    {
        return _nrOfPlayableShips;
    }

    /// <summary>
    /// Online, the answer comes from GameSparksMessages, and the local index is only fetched and
    /// stored on the first call. Offline, the lowest indices are local, e.g. 2 playable ships out
    /// of 4 makes 0 and 1 controlled.
    /// </summary>
    public bool IsControlledPlayer(int playerIndex)
    {
        if (GameSetupScript.Instance.OnlineMode)
        {
            if (_onlinePlayerIndex < 0)
            {
                _onlinePlayerIndex = GameSparksMessages.Instance.GetLocalPlayerIndex();
            }
            return GameSparksMessages.Instance.IsControlledPlayer(playerIndex);
        }
        return playerIndex < _nrOfPlayableShips; 
    }

    public int GetCurrentPlayerNumber()
    {
        return _currentPlayerNumber;
    }

    /// <summary>
    /// Returns 0 when no index is controlled.
    /// </summary>
    public int GetFirstControlledPlayerIndex()
    {
        for(int i = 0; i < _totalNrOfPLayers; i++)
        {
            if (IsControlledPlayer(i))
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// An index at or above the player count logs an error and reports the input as not blocked.
    /// </summary>
    public bool isInputBlocked(int PLayerID)
    {
        if (PLayerID >= _totalNrOfPLayers)
        {
            Debug.LogError("PlayerIndex Out of Range: GameManager_isInputBlocked");
            return false;
        }
        return _playerInputIsBlocked[PLayerID];
    }

    public bool ArePlayersInstantiated()
    {
        return _hasInstantiatedPlayers;
    }
    #endregion


    /// <summary>
    /// Starts each local player's intro timeline and fades in every ship. The countdown coroutine
    /// is started only when none is already running.
    /// </summary>
    public void StartCountDown(bool skipIntro = false)
    {
        if (skipIntro)
        {
            ObjectManager.Instance.IntroCinematic.SkipSequence(true);
        }
        for (int i = 0; i < GetNrofPlayers(); i++)
        {
            if (IsControlledPlayer(i))
            {
                if (ObjectManager.Instance.AllSwoopingIntros[i] == null)
                {
                    Debug.LogError("[GameManager|StartCountDown] No swoopingintrofound for player " + i);
                }
                else
                {
                    ObjectManager.Instance.AllSwoopingIntros[i].StartTimeLine();
                }
            }
            // Every ship, AI included, is faded in, regardless of whether it has an intro.
            ObjectManager.Instance.AllPlayerShips[i].GetComponent<VehicleVisuals>().Dissolve(false, 1.5f, 0f);
        }
             
        CountdownIsStarted = true;
        
        PlayerMessageScript.StartCountdown = true;

        // The flag is cleared when the coroutine ends, so a second call during the 6-second count
        // does not start a parallel countdown.
        if(!_countdownCoroutineHasBeenCreated)
        {
            _countdownCoroutineHasBeenCreated = true;
            StartCoroutine(StartCountdownAtStart());
        }
    }

    /// <summary>
    /// Online, level start is announced first. Then the race either starts immediately, when the
    /// start sequence is disabled or no intro camera exists, or hands over to the intro cinematic.
    /// </summary>
    public void StartSequence()
    {
        if (GameSetupScript.Instance.OnlineMode)
        {
            GameSparksMessages.Instance.MssSendLevelStarted();
        }
        // Direct start: the countdown message is suppressed and GameIsStarted is set, which starts
        // the music, before the player cameras are enabled.
        if (_disableGameStartSequence)
        {
            PlayerMessageScript.StartCountdown = false;
            GameIsStarted = true;
            var cameras = ObjectManager.Instance.AllPlayerCameras;
            AudioManager.Instance.setReverbVolume(0f);
            // Enable the cameras
            for (int i = 0; i < cameras.Length; i++)
            {
                if (cameras[i] != null) // bots have no camera (as IntroCinematics skips them)
                cameras[i].GetComponent<CameraFollow>().EnableCamera();
            }
        }
        else if (ObjectManager.Instance.IntroCinematic != null)
        {
            // The intro takes over from here, and GameIsStarted is not set on this path.
            ObjectManager.Instance.IntroCinematic.StartIntroSequence();
            AudioManager.Instance.setReverbVolume(0f);  // Outside have more reverb
        }
        else
        {
            // Fallback when the level has no intro cinematic: same direct start as the
            // disabled-sequence branch.
            Debug.LogError("[GameManager] IntroCinematicCamera not found");

            PlayerMessageScript.StartCountdown = false;
            GameIsStarted = true;
            var cameras = ObjectManager.Instance.AllPlayerCameras;
            AudioManager.Instance.setReverbVolume(0f);  // Outside have more reverb
            // Enable the cameras
            for (int i = 0; i < cameras.Length; i++)
            {
                cameras[i].GetComponent<CameraFollow>().EnableCamera();
            }
        }
    }

    /// <summary>
    /// Only raises a flag; nothing in this class reads it.
    /// </summary>
    public void PauzeGame()
    {
        PauzeTheGameTrigger = true;
    }

    void CheckTrapsCalled()
    {
        for(int i = 0; i < GetNrofControlledPlayers(); i++)
        {
        }
    }
    
    /// <summary>
    /// Counts six seconds of scaled time from -6 to 0, one frame at a time, so an offline pause
    /// with timeScale 0 halts the count.
    /// </summary>
    IEnumerator StartCountdownAtStart()
    {
        Debug.LogError("start countdown : -6");
        _countDownDuration = -6;

        // E.g. two seconds in, GetCountDownValue returns about -4.
        while(_countDownDuration < 0)
        {
            _countDownDuration += Time.deltaTime;
            yield return 0;
        }
        _countDownDuration = 0;
        // Snaps the value to exactly 0 and lets StartCountDown start a new countdown.
        _countdownCoroutineHasBeenCreated = false;
        Debug.LogError("start countdown : 0");
    }

    /// <summary>
    /// Negative while the start countdown runs, 0 before the first run and after it ends.
    /// </summary>
    public float GetCountDownValue() { return _countDownDuration; }

    bool _countdownCoroutineHasBeenCreated;

    /// <summary>
    /// -1 picks a random pool entry; any other value is used directly as the index, so it must be
    /// within the pool length.
    /// </summary>
    private string GetRandomName(int playerIndex = -1)
    {
        int randIndex;
        if (playerIndex == -1)
        {
            randIndex = Random.Range(0, FunNamesReserve.Length);
        }
        else
        {
            randIndex = playerIndex;
        }
        return FunNamesReserve[randIndex];
    }

    /// <summary>
    /// Inserts a dot every three digits from the right; an empty string is returned unchanged.
    /// </summary>
    public static string AddDotsToCredits(string credits)
    {
        string newCredits = credits;
        if (newCredits.Length <= 0)
        return newCredits;

        // One dot per full group of three, minus one when the length is an exact multiple of
        // three, e.g. 7 characters need 2 dots and 6 need 1.
        int nrOfDotsRequired = Mathf.FloorToInt(newCredits.Length / 3);
        nrOfDotsRequired = (newCredits.Length % 3 == 0) ? nrOfDotsRequired - 1 : nrOfDotsRequired;

        for (int i = 1; i <= nrOfDotsRequired; i++)
        {
            // Earlier dots shift the positions, hence the extra i - 1: "1234567" gets a dot at 4,
            // giving "1234.567", then at 8 - 7 = 1, giving "1.234.567".
            newCredits = newCredits.Insert(newCredits.Length - (3 * i + (i - 1)), ".");
        }

        return newCredits;
    }

    /// <summary>
    /// Does nothing without a positive best time. Records are keyed by the race type's name; timed
    /// races keep the lowest time and Countdown keeps the largest distance.
    /// </summary>
    public void CheckHighScore(LevelData level, string raceName, PlayerData playerData)
    {
        if(playerData.BestTime <= 0)
        {
            return;
        }
        // DeathRace records nothing, so it has no high score here.
        switch (CurrentRaceType)
        {
            case RaceType.DeathRace:
                break;
            case RaceType.Single:
            case RaceType.Training:
                // A stored value of 0 or less means no record yet, so any positive time becomes
                // the new personal best; the world record is checked separately with the same
                // rule.
                if(level.PBRecord[CurrentRaceType.ToString()] <= 0 || playerData.BestTime < level.PBRecord[CurrentRaceType.ToString()])
                {
                    StartCoroutine(GamesparksManager.Instance.SavePersonnalRecord(raceName, CurrentRaceType.ToString(), playerData.BestTime, level.IsReverseLevel));
                    level.PBRecord[CurrentRaceType.ToString()] = playerData.BestTime;
                    CampaignDatabase.Instance.SaveCampaign();
                }

                if (level.WRRecord[CurrentRaceType.ToString()] <= 0 || playerData.BestTime < level.WRRecord[CurrentRaceType.ToString()])
                {
                    StartCoroutine(GamesparksManager.Instance.SaveWorldRecord(raceName, CurrentRaceType.ToString(), playerData.BestTime, level.IsReverseLevel));
                    level.WRRecord[CurrentRaceType.ToString()] = playerData.BestTime;
                    CampaignDatabase.Instance.SaveCampaign();
                }

                    break;
            case RaceType.Countdown:
                // Distance is truncated to an integer for the comparison and the upload, e.g.
                // 123.9 counts as 123, while the untruncated value is what gets stored locally.
                if((int)playerData.Distance > level.PBRecord[CurrentRaceType.ToString()])
                {
                    StartCoroutine(GamesparksManager.Instance.SavePersonnalRecord(raceName, CurrentRaceType.ToString(), (int)playerData.Distance, level.IsReverseLevel));
                    level.PBRecord[CurrentRaceType.ToString()] = playerData.Distance;
                    CampaignDatabase.Instance.SaveCampaign();
                }

                if ((int)playerData.Distance > level.WRRecord[CurrentRaceType.ToString()])
                {
                    StartCoroutine(GamesparksManager.Instance.SaveWorldRecord(raceName, CurrentRaceType.ToString(), (int)playerData.Distance, level.IsReverseLevel));
                    level.WRRecord[CurrentRaceType.ToString()] = playerData.Distance;
                    CampaignDatabase.Instance.SaveCampaign();
                }
                    break;
            default:
                break;
        }
    }

    /// <summary>
    /// Per-player race stats for the summary screen and the online result exchange, indexed by
    /// player number in _playerData.
    /// </summary>
    public class PlayerData
    {
        public string PlayerName;
        public float TotalTimeSeconds;
        public string BestLapTime = string.Empty;
        public string CurrentBestLapTime = string.Empty;
        /// <summary>
        /// Stays "DNF" unless finish data or other code sets a total time.
        /// </summary>
        public string TotalTime = "DNF";
        public float BestTime;
        public float Distance;
        public int BoostsTriggered;
        public int PickupsCollected;
        public int TrapsTriggered;
        public int Deaths;
        public bool HasFinishRace;
        public int playerId;
        public float totalDamage;
        /// <summary>
        /// Set to -1000 by SetPlayerFinisELODATA when no rating was received for this player.
        /// </summary>
        public int NewELOScore;
        public int ELOScoreChange;
    }

    public void UpdatedSKinOnlineRace(int playerID)
    {

        if (playerID < 0 || playerID > GetNrofPlayers())
            return;

        // The skin is reloaded using the peer ID that GameSparksMessages gives for this player
        // index.
        ConfigureShip newMesh = ObjectManager.Instance.AllPlayerShips[playerID].GetComponentInChildren<ConfigureShip>();
        newMesh.ReloadOnlineSkin(GameSparksMessages.Instance.GetPeerID(playerID));
    }

    /// <summary>
    /// Changes only the name on the player's configuration component; the PlayerName in _playerData
    /// keeps its old value.
    /// </summary>
    public void UpdateNamesOnlineRace(int playerID, string playerName)
    {
        ObjectManager.Instance.AllPlayers[playerID].GetComponent<PlayerObjectConfiguration>()._name = playerName;
    }
}

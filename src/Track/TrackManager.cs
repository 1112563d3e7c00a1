/*
 * Tracks each racer's progress round a closed track and turns it into laps, checkpoints, places,
 * respawn points and per-mode results. The track is a ring of main splines, and each one holds
 * parallel sub-splines. Start sizes the per-player arrays, measures the track, places the finish
 * line and starts a background worker. Each frame Update, under a shared lock, swaps data with the
 * worker's _THREAD arrays, then clears TreadFinished so the worker runs one TrackPlayers pass that
 * projects ships, counts checkpoints and laps and re-sorts _playerOrder. Track percentages are
 * kept relative to the finish line, so spline lookups add _finishLineTrackPos back and wrap into 0
 * to 1.
 */
using System.Collections.Generic;
using Dreamteck.Splines;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Threading;

public partial class TrackManager : MonoBehaviour
{
    /// <summary>
    /// Ship positions that Update captures for the worker. TrackPlayers reads only this snapshot
    /// and never the ship transforms, so Unity objects are touched only on the main thread.
    /// </summary>
    private volatile Vector3[] _playerShipsPositions_THREAD;
    /// <summary>
    /// Scratch vector for main-thread projections, passed by ref because the projection methods
    /// take a ref Vector3.
    /// </summary>
    private Vector3 _tempVector;
    /// <summary>
    /// Scratch vector used only inside TrackPlayers on the worker, kept apart from _tempVector so
    /// the two threads never write the same field.
    /// </summary>
    private Vector3 _tempVectorThread;
    #region PrivateVariables
    [SerializeField] private GameObject _finishLineposition;
    [SerializeField] private GameObject _reversefinishLineposition;
    /// <summary>
    /// Ring of main track pieces in driving order. Each entry's _List holds sub-splines, and a
    /// piece's share of the track comes from its longest sub-spline. ReverseTrack swaps in the
    /// reverse list for reversed races when _reverseListSet is true.
    /// </summary>
    [SerializeField] private SplineList[] _listofSplineComputer;
    [SerializeField] private bool _reverseListSet;
    /// <summary>
    /// Replaces _listofSplineComputer only when the race is reversed and _reverseListSet is true.
    /// </summary>
    [SerializeField] private SplineList[] _reverseListofSplineComputer;

    /// <summary>
    /// Gap in metres between successive grid rows. GetStartLocation divides it by TrackLength to
    /// get a percentage step.
    /// </summary>
    private float _startPositionDistance = 12;
    /// <summary>
    /// Laps needed to finish; Start overwrites it from GameManager.
    /// </summary>
    private volatile int _lapCount = 1;

    //Player Arrays
    private volatile int[] _elapsedLaps;  //Heeft de speler de start lijn overschreven
    /// <summary>
    /// Worker-side lap count used for ordering. When a removed player's main count is set to -1,
    /// Update copies -1 here, which puts that player's total below any racer with a non-negative
    /// lap count.
    /// </summary>
    private volatile int[] _elapsedLaps_THREAD;  //Heeft de speler de start lijn overschreven

    /// <summary>
    /// Set when a player's result is settled. QuickRaceUpdate and CountDownUpdate do nothing for a
    /// player with it set, and HasFinished exposes it.
    /// </summary>
    private volatile bool[] _hasPlayerFinished;
    /// <summary>
    /// Checkpoints passed in the current lap, from 0 to _nrOfCheckpoints. The worker writes it and
    /// resets it to 0 on each counted lap, and Update reads it to decide when a player may finish.
    /// </summary>
    private volatile int[] _nrCheckpointsTriggered_THREAD;
    /// <summary>
    /// -1 until the first projection, and the getters treat a negative value as not yet tracked.
    /// </summary>
    private volatile float[] _playerTrackPosition; //Hoe ver de player op de track is. Range: 0.0 - 1.0
    private volatile float[] _playerTrackPosition_THREAD; //Hoe ver de player op de track is. Range: 0.0 - 1.0
    /// <summary>
    /// Track position capped at the boundary of the last checkpoint reached (see
    /// GetSecureTrackPosition_Thread), so skipping a checkpoint cannot raise a player's place or
    /// distance.
    /// </summary>
    private volatile float[] _playerSecureTrackPosition;    //the real used player trackposition
    private volatile float[] _playerSecureTrackPosition_THREAD;    //the real used player trackposition
    /// <summary>
    /// Spline sample at the player's track position. SecurityCheckPosition uses it to measure how
    /// far the ship has strayed.
    /// </summary>
    private volatile SplineResult[] _playerTrackPercentagePosition; //Locatie van spelerwagen op track
    private volatile SplineResult[] _playerTrackPercentagePosition_THREAD; //Locatie van spelerwagen op track
    private volatile GameObject[] _playerShips;
    /// <summary>
    /// Sample offset from the local client's track point by the camera's requested percentage. Only
    /// the player in _localClientPlayerIndex gets one.
    /// </summary>
    private volatile SplineResult[] _playerPositionOffsetPercentage_THREAD; //offset van de positie
    private volatile SplineResult[] _playerPositionOffsetPercentage;        //offset van de positie
    /// <summary>
    /// Percentage offset requested by the camera methods; Update copies it to the worker's array
    /// each frame.
    /// </summary>
    private volatile float[] _playerOffsetPercentageDifference;             //laatste verschil wat bij de positie werd opgeteld
    private volatile float[] _playerOffsetPercentageDifference_THREAD;
    /// <summary>
    /// Set by the worker when a lap completes and cleared by Update after it handles the crossing,
    /// so each crossing is acted on once.
    /// </summary>
    private volatile bool[] _hascrossedFinshLine_THREAD;

    /// <summary>
    /// Number of evenly spaced virtual checkpoints per lap. With 3, the triggers sit at 0.25, 0.5
    /// and 0.75 of the lap, and the lap line is at 0/1.
    /// </summary>
    private volatile int _nrOfCheckpoints = 3;
    private volatile bool[] _hasLapped_THREAD;
    private volatile int _nrofPlayers;
    /// <summary>
    /// Players still alive in a DeathRace. After decrementing it, DeathMatchUpdate takes
    /// _playerOrder[_currentNbrOfPlayerAlive] as the player to eliminate.
    /// </summary>
    private volatile int _currentNbrOfPlayerAlive;
    /// <summary>
    /// Race order by player index, leader first. RecheckOrder_THREAD rebuilds it step by step on
    /// the worker, and GetPlace and the other place getters read it.
    /// </summary>
    private volatile List<int> _playerOrder;

    //Track Arrays
    private volatile float _finishLineTrackPos = -1;    //waar de finishlijn is in 0 - 1.0 range
    private volatile float TrackLength = -1;    //totale baan lengte in meters
    /// <summary>
    /// Guards TrackLengthSetUp so the lengths and the finish position are computed once, even
    /// though GetStartLocation may call it again.
    /// </summary>
    private bool _trackLengthCalculated;        // om TrackLength te calculeren met midden lijn
    /// <summary>
    /// Best lap per player: seconds in timed modes and metres in Countdown. Start replaces
    /// non-positive records with 0 or 1,000,000 depending on the mode.
    /// </summary>
    private volatile float[] _plrBestLap;       //Snelste ronde opgenomen door user
    /// <summary>
    /// Fastest lap within this race; -1 until the first lap is timed.
    /// </summary>
    private volatile float[] _currentBestTime;  // huidige snelste rondetijd
    /// <summary>
    /// Each player's completed lap durations in order. Their sum is subtracted from race time to
    /// get the current lap's time.
    /// </summary>
    private volatile List<float>[] _playerLapsArr;
    /// <summary>
    /// Length in metres of each main piece, taken from its longest sub-spline.
    /// </summary>
    private volatile float[] _listOfLengthsSpline;
    /// <summary>
    /// Absolute track percentage at which each main piece starts, ascending from 0.
    /// CalculatePercentage and CalculateLocalPercentage use it to convert between local and
    /// whole-track values.
    /// </summary>
    private volatile float[] _listOfStartPercentagesSpline;

    /// <summary>
    /// Main-thread copies of the piece and sub-spline each player was last projected onto, exposed
    /// through GetPlayerSplineIndex and GetPlayerSubSplineIndex.
    /// </summary>
    private volatile int[] _playerCurrentSplineIndex;
    private volatile int[] _playerCurrentSubSplineIndex;

    /// <summary>
    /// Worker copies. TrackPlayers projects against these first and moves them when the player
    /// nears either end of a piece.
    /// </summary>
    private volatile int[] _playerCurrentSplineIndex_Thread;
    private volatile int[] _playerCurrentSubSplineIndex_Thread;

    private volatile ObjectManager _objectManagerInstance;

    /// <summary>
    /// True when the last pass moved the player to a neighbouring piece; SecurityCheckPosition
    /// skips its distance test for that frame.
    /// </summary>
    private volatile bool[] _isBetweenSplines_THREAD;
    private volatile bool[] _isBetweenSplines;

    /// <summary>
    /// The current worker. Update may replace it after a stall, and an old worker returns once it
    /// sees it is no longer this thread.
    /// </summary>
    private volatile Thread _trackThread;
    /// <summary>
    /// Handshake flag: Update sets it false to request a pass, and the worker sets it true when the
    /// pass ends. While it is false, Update waits and the _OnlyInStart projections return -1.
    /// </summary>
    private volatile bool TreadFinished = true;
    /// <summary>
    /// Count of completed worker passes, incremented inside the lock.
    /// </summary>
    private volatile int counterTHREAD = 0;
    /// <summary>
    /// Asks the worker loop to stop; set by OnDestroy or EndSplineThread.
    /// </summary>
    private volatile bool EndThread = false;
    /// <summary>
    /// Set by the worker after its loop exits, which lets Update join it.
    /// </summary>
    private volatile bool ThreadEnded = false;

    //Race Specific
    private volatile int[] _finishList;  //lijst van positie
    /// <summary>
    /// Players whose result is fixed. In offline Single races it is also the next free slot in
    /// _finishList.
    /// </summary>
    private volatile int _finishedPlayersNumber;
    /// <summary>
    /// Controlled players still racing; when it reaches 0, the elimination modes end the race.
    /// </summary>
    private volatile int _controlledPlayerAliveNumber;
    /// <summary>
    /// Set by RemovePlayerFromDeathMatch. DeathMatchUpdate then eliminates nobody until a crossing
    /// player's place is at least _currentNbrOfPlayerAlive - 1, which clears it.
    /// </summary>
    private volatile bool _playerHasBeenRemoved = false;
    /// <summary>
    /// Index into _nextCheckpoint. When the player's track percentage lies between this entry and
    /// the following one, the index advances and bonus time is added.
    /// </summary>
    private volatile int[] _nextCheckpointIndex;    //next boost position
    /// <summary>
    /// Countdown checkpoint track percentages filled by SpawnCheckpoints, plus one trailing entry
    /// taken from an empty CheckPointsData.
    /// </summary>
    private volatile float[] _nextCheckpoint;       //array with spline-positions of checkpoints
    /// <summary>
    /// Bonus seconds a player has earned from Countdown checkpoints; they are added back onto the
    /// countdown.
    /// </summary>
    private volatile float[] _TotalCheckpointTime;
    /// <summary>
    /// Seconds granted per checkpoint. Each time the checkpoint index wraps to 0 it drops by
    /// BiasTimePerLaps, and it never goes below 0.
    /// </summary>
    private volatile float[] _additionalTimePerCheckpoint;
    private volatile float _biasTimePerlaps = 4;
    private volatile int _numberCheckpoint = 8;

    /// <summary>
    /// Request from SetUpForRespawn to compute a respawn point. Update hands it to the worker and
    /// clears it.
    /// </summary>
    private volatile bool[] _calculateRespawnInfo;
    private volatile bool[] _calculateRespawnInfo_THREAD;
    /// <summary>
    /// Last track position the ship touched, stored with its piece and sub-spline by
    /// SetUpForRespawn.
    /// </summary>
    private volatile float[] _lastContactPercentage;
    private volatile int[] _lastContactSpline;
    private volatile int[] _lastContactSubSpline;

    private volatile float[] _lastContactPercentage_THREAD;
    private volatile int[] _lastContactSubSpline_THREAD;
    private volatile int[] _lastContactSpline_THREAD;

    /// <summary>
    /// Spline sample to respawn at. Update copies the worker's result every frame, and Reorient and
    /// GetRespawnPosition read it.
    /// </summary>
    private volatile SplineResult[] _respawnInfo;   //stores position info for all players
    private volatile SplineResult[] _respawnInfo_THREAD;   //stores position info for all players

    /// <summary>
    /// Set by Recalculate. The worker then re-projects the player over the whole track instead of
    /// tracking from its current piece.
    /// </summary>
    private volatile bool[] _playerPercentageIsDirty;           // recalculates the players percentage
    private volatile bool[] _playerPercentageIsDirty_THREAD;    // recalculates the players percentage
    /// <summary>
    /// Consecutive frames the ship was farther than _maxDistanceFromTrack from its track sample.
    /// </summary>
    private int[] _playerfailedCheckCount;

    /// <summary>
    /// Shown only in forward races.
    /// </summary>
    [SerializeField] private GameObject _hideInReverse;
    /// <summary>
    /// Shown only in reversed races.
    /// </summary>
    [SerializeField] private GameObject _showInReverse;
    #endregion
    #region PublicVariables
    /// <summary>
    /// Guards the data exchange between Update and TrackPlayers. It is created after the worker
    /// starts, and the worker takes it only once _startTracking is set, which happens in a later
    /// Update.
    /// </summary>
    private object ThreadLock;
    /// <summary>
    /// Becomes true on the second player iteration of Update's exchange loop, or on the second
    /// frame when there is only one player, and is never reset.
    /// </summary>
    public bool HasCheckedPlayers = false;
    public bool HasCheckedPlayersdoubleCheck = false;
    #endregion
    #region private temp variables

    /// <summary>
    /// Player whose camera offset sample is computed; the camera offset methods set it, and -1
    /// means none.
    /// </summary>
    private int _localClientPlayerIndex = -1;
    /// <summary>
    /// Seconds Update has waited on an unfinished pass; beyond 3 a new worker is started.
    /// </summary>
    private float _threadFailSafeCounter = 0;

    /// <summary>
    /// Lowest and highest sampled track heights, used by GetHeightPercentage.
    /// </summary>
    private float _minTrackHeight;
    private float _maxTrackHeight;
    /// <summary>
    /// Lets ReverseTrack run only once, since Start and TrackLengthSetUp both call it.
    /// </summary>
    private bool _hasCheckedReverse = false;

    /// <summary>
    /// Metres a ship may be from its track sample before SecurityCheckPosition counts a failure.
    /// </summary>
    private float _maxDistanceFromTrack = 125;
    /// <summary>
    /// Makes the next recalculation project the ship's real position rather than its respawn point.
    /// </summary>
    private volatile bool[] _recalculateWithRealPosition_Thread;
    private volatile bool[] _recalculateWithRealPosition;

    /// <summary>
    /// Seconds a lapped, last-place DeathRace player has stayed more than 1.05 laps behind;
    /// reaching _maxOverpassTime eliminates them.
    /// </summary>
    private float[] _overpassTime;
    private float _maxOverpassTime = 1.0f;

    /// <summary>
    /// Player and data from the previous SetLastLap call, used to report time gaps between
    /// consecutive line crossings.
    /// </summary>
    private int _playerFinishedPreviouslyIndex = -1;
    private float _playerFinishedPreviouslyDiff = -1;
    string _playerFinishedPreviouslyLapTime = string.Empty;
    private int _playerFinishedPreviouslyPreviouslyIndex = -1;
    float _playerFinishedPreviouslyTime = 0;
    #endregion
    //Thread debugging
    #region ThreadDebugging
    private volatile int _threadDebuggingPosition = 0;
    /// <summary>
    /// Progress markers written through TrackPlayers and logged by Update while it waits, showing
    /// which player and step a stalled pass reached.
    /// </summary>
    private volatile int _threadPlayerDebuggingPosition = 0;
    #endregion

    /// <summary>
    /// False until the players, AI targets and ObjectManager's PPVolumesInitialised are all ready.
    /// It gates both the worker's passes and Update's exchange.
    /// </summary>
    public bool _startTracking { get; private set; }
    //:--------------------------SETUP FUNCTIONS--------------------------
    #region SetupFunctions
    void Start()
    {
        // Runs before the track is measured, so the reverse spline list is already in place when
        // the lengths are computed.
        ReverseTrack(GameSetupScript.Instance.ReverseTrack);
        _objectManagerInstance = ObjectManager.Instance;
        _lapCount = GameManager.Instance.NumLaps;
        _nrofPlayers = GameManager.Instance.GetNrofPlayers();

        // Every per-player array below shares this size, and indices 0..n-1 are player indices
        // throughout the class.
        int _arraySize = GameManager.Instance.GetNrofPlayers();
        _currentNbrOfPlayerAlive = _arraySize;
        _elapsedLaps = new int[_arraySize];
        _elapsedLaps_THREAD = new int[_arraySize];
        _hasPlayerFinished = new bool[_arraySize];
        _nrCheckpointsTriggered_THREAD = new int[_arraySize];
        _playerTrackPosition = new float[_arraySize];
        _playerTrackPosition_THREAD = new float[_arraySize];
        _playerSecureTrackPosition = new float[_arraySize];
        _playerSecureTrackPosition_THREAD = new float[_arraySize];
        _playerTrackPercentagePosition = new SplineResult[_arraySize];
        _playerTrackPercentagePosition_THREAD = new SplineResult[_arraySize];
        _playerPositionOffsetPercentage = new SplineResult[_arraySize];
        _playerPositionOffsetPercentage_THREAD = new SplineResult[_arraySize];
        _playerOffsetPercentageDifference = new float[_arraySize];
        _playerOffsetPercentageDifference_THREAD = new float[_arraySize];
        _playerCurrentSplineIndex = new int[_arraySize];
        _playerCurrentSubSplineIndex = new int[_arraySize];
        _playerCurrentSplineIndex_Thread = new int[_arraySize];
        _playerCurrentSubSplineIndex_Thread = new int[_arraySize];
        _playerShipsPositions_THREAD = new Vector3[_arraySize];

        _hascrossedFinshLine_THREAD = new bool[_arraySize];
        _finishList = new int[_arraySize];
        _calculateRespawnInfo = new bool[_arraySize];
        _calculateRespawnInfo_THREAD = new bool[_arraySize];
        _respawnInfo = new SplineResult[_arraySize];
        _respawnInfo_THREAD = new SplineResult[_arraySize];
        _recalculateWithRealPosition_Thread = new bool[_arraySize];
        _recalculateWithRealPosition = new bool[_arraySize];
        _lastContactPercentage = new float[_arraySize];
        _lastContactSubSpline = new int[_arraySize];
        _lastContactSpline = new int[_arraySize];
        _lastContactPercentage_THREAD = new float[_arraySize];
        _lastContactSubSpline_THREAD = new int[_arraySize];
        _lastContactSpline_THREAD = new int[_arraySize];
        _playerPercentageIsDirty = new bool[_arraySize];
        _playerPercentageIsDirty_THREAD = new bool[_arraySize];
        _playerfailedCheckCount = new int[_arraySize];
        _plrBestLap = new float[_arraySize];
        _isBetweenSplines = new bool[_arraySize];
        _isBetweenSplines_THREAD = new bool[_arraySize];
        _currentBestTime = new float[_arraySize];
        _playerLapsArr = new List<float>[_arraySize];
        _controlledPlayerAliveNumber = GameManager.Instance.NumberOfPlayers;
        _additionalTimePerCheckpoint = new float[_arraySize];
        _TotalCheckpointTime = new float[_arraySize];
        _nextCheckpointIndex = new int[_arraySize];
        _hasLapped_THREAD = new bool[_arraySize];
        _overpassTime = new float[_arraySize];
        _startTracking = false;

        _playerOrder = new List<int>();

        for (int i = 0; i < _arraySize; i++)
        {
            _finishList[i] = i; //lijst maken voor wie er wint
            _elapsedLaps[i] = 0;
            _elapsedLaps_THREAD[i] = 0;
            _hasPlayerFinished[i] = false;
            _nrCheckpointsTriggered_THREAD[i] = 0;
            // -1 marks a position that has not been projected yet. TrackPlayers takes its
            // first-pass branch while the worker copy is negative, and the getters return 0.
            _playerTrackPosition[i] = -1;
            _playerTrackPosition_THREAD[i] = -1;
            _playerSecureTrackPosition[i] = -1;
            _playerSecureTrackPosition_THREAD[i] = -1;
            _playerPositionOffsetPercentage[i] = new SplineResult();
            _playerPositionOffsetPercentage_THREAD[i] = new SplineResult();
            _playerOffsetPercentageDifference[i] = 0;
            _playerOffsetPercentageDifference_THREAD[i] = 0;
            _playerTrackPercentagePosition[i] = new SplineResult();
            _playerTrackPercentagePosition_THREAD[i] = new SplineResult();

            //Highscore/PB
            LevelData CurrentPBLevelData = LevelDatabase.Instance.LevelDataList.Find(x => x.BuildName == UnityEngine.SceneManagement.SceneManager.GetActiveScene().name && x.IsReverseLevel == GameSetupScript.Instance.ReverseTrack);
            // Personal best for this scene and direction, keyed by the race type's name; 1000 is
            // used when no level data matches.
            _plrBestLap[i] = CurrentPBLevelData == null ? 1000 : CurrentPBLevelData.PBRecord[GameSetupScript.Instance.GetRaceType().ToString()];
            if (GameManager.Instance.CurrentRaceType == GameManager.RaceType.Countdown)
            {
                // Countdown stores the best distance in metres and shows kilometres, so 2500 shows
                // as 2.50 KM.
                PlayerMessageScript.SetBestDistance(i, _plrBestLap[i] > 0 ? (_plrBestLap[i] / 1000f).ToString("0.00") + " KM" : "0.0");
                if (_plrBestLap[i] <= 0)
                    _plrBestLap[i] = 0f;
            }
            else
            {
                PlayerMessageScript.SetBestLap(i, PlayerMessageScript.ConvertTimeString(_plrBestLap[i], true, false));
                // A non-positive record means none exists. 1,000,000 lets any real lap count as a
                // new best in SetLastLap.
                if (_plrBestLap[i] <= 0)
                    _plrBestLap[i] = 1000000f;
            }
            _currentBestTime[i] = -1;
            _playerLapsArr[i] = new List<float>();

            // -1 until Update's first projection fills them in.
            _playerCurrentSplineIndex[i] = -1;
            _playerCurrentSubSplineIndex[i] = -1;
            _playerCurrentSplineIndex_Thread[i] = -1;
            _playerCurrentSubSplineIndex_Thread[i] = -1;
            _playerShipsPositions_THREAD[i] = Vector3.zero;

            _hascrossedFinshLine_THREAD[i] = false;
            _calculateRespawnInfo[i] = false;
            _calculateRespawnInfo_THREAD[i] = false;
            _respawnInfo[i] = new SplineResult();
            _respawnInfo_THREAD[i] = new SplineResult();
            _recalculateWithRealPosition_Thread[i] = false;
            _recalculateWithRealPosition[i] = false;
            _lastContactPercentage[i] = -1;
            _lastContactSpline[i] = -1;
            _lastContactSubSpline[i] = -1;
            _lastContactPercentage_THREAD[i] = -1;
            _lastContactSpline_THREAD[i] = -1;
            _lastContactSubSpline_THREAD[i] = -1;
            _playerPercentageIsDirty[i] = false;
            _playerPercentageIsDirty_THREAD[i] = false;
            _playerfailedCheckCount[i] = 0;

            // Every player starts with the same per-checkpoint bonus, which CountDownUpdate
            // shrinks lap by lap.
            _additionalTimePerCheckpoint[i] = GameManager.Instance.AdditionalTimePerCheckpoint;
            _nextCheckpointIndex[i] = 0;
            _TotalCheckpointTime[i] = 0;
            _isBetweenSplines[i] = false;
            _isBetweenSplines_THREAD[i] = false;
            _hasLapped_THREAD[i] = false;
            // The initial order is by player index until the worker re-sorts it.
            _playerOrder.Add(i);
            GameManager.Instance.GetPlayerdata(i).HasFinishRace = false;
        }
        // Must run before the worker starts, because TrackPlayers relies on the piece start
        // percentages and the finish position.
        TrackLengthSetUp();
        _trackThread = new Thread(PlayerUpdate);
        _trackThread.IsBackground = true;
        // The worker loops from here but does no work until _startTracking is true and Update
        // clears TreadFinished.
        _trackThread.Start();
        ThreadLock = new object();
        Debug.Log("ThreadLockInitialised");
        // Samples whichever spline list ReverseTrack left in place.
        SetupHeightLimits();
        Debug.Log("player : " + GameManager.Instance.GetFirstControlledPlayerIndex());
    }
    #endregion
    #region ThreadFunctions
    /// <summary>
    /// Worker loop. It polls without sleeping, and each time TreadFinished is false it runs one
    /// TrackPlayers pass under the lock, then sets the flag back to hand control to Update.
    /// </summary>
    private void PlayerUpdate()
    {
        Debug.Log("ThreadStarted");
        while (!EndThread)
        {
            if (_trackThread != Thread.CurrentThread)
                return; // replaced by Update's failsafe: this thread ends here, as Thread.Abort (unsupported on .NET) ended it
            if (_startTracking && !TreadFinished)
            {
                lock (ThreadLock)
                {
                    TrackPlayers();
                    counterTHREAD++;
                }
                // Set outside the lock. Update sees it on a later frame and only then takes the
                // lock to read the results.
                TreadFinished = true;
            }
        }
        // Left true on exit, so the spin in GetStartLocation and the _OnlyInStart guards do not
        // block on a worker that no longer runs.
        TreadFinished = true; ;
        ThreadEnded = true;
        Debug.Log("Thread Terminating_TrackManager");
    }
    #endregion

    void OnDestroy()
    {
        // Stops the worker loop at its next check. The thread is a background thread, so it does
        // not keep the process alive.
        EndThread = true;
    }

    public void EndSplineThread()
    {
        EndThread = true;
    }

    /// <summary>
    /// called every frame
    /// </summary>
    void Update()
    {
        //:-------------------TIMER/START/END-----------------

        if (!_startTracking)
        {
            // All three must be ready, because the ship list and the first projections need
            // spawned ships.
            if (GameManager.Instance.ArePlayersInstantiated() && ObjectManager.Instance.AITargetInitialised() && ObjectManager.Instance.PPVolumesInitialised)
            {
                _startTracking = true;
                // Seeds each player's piece and sub-spline by projecting onto every sub-spline.
                // Later passes search only from these indices.
                _playerShips = _objectManagerInstance.AllPlayerShips;
                for (int i = 0; i < _playerCurrentSplineIndex.Length; i++)
                {
                    //get player track
                    _tempVector = _playerShips[i].transform.position;
                    int SplineIndex = -1;
                    int SubSplineIndex = -1;
                    if (GameSetupScript.Instance.ReverseTrack)
                    {
                        // Reverse races store 1 minus the forward value.
                        _playerTrackPosition[i] = 1 - ProjectAll_Thread(ref _tempVector, ref SplineIndex, ref SubSplineIndex);
                    }
                    else
                        _playerTrackPosition[i] = ProjectAll_Thread(ref _tempVector, ref SplineIndex, ref SubSplineIndex);
                    _playerCurrentSplineIndex[i] = SplineIndex;
                    _playerCurrentSubSplineIndex[i] = SubSplineIndex;

                    _playerCurrentSplineIndex_Thread[i] = SplineIndex;
                    _playerCurrentSubSplineIndex_Thread[i] = SubSplineIndex;
                }

                for (int i = 0; i < _listofSplineComputer.Length; i++)
                {
                    // Calls Setup on each piece list that is assigned.
                    if (_listofSplineComputer[i] != null)
                        _listofSplineComputer[i].Setup();
                }
            }
        }
        else if (_startTracking)
        {
            // A pass is still running, so the exchange is skipped this frame. After more than 3 s
            // of waiting a new worker is started and the flag forced true; the old worker returns
            // at its next loop check because _trackThread no longer names it.
            if (!TreadFinished)
            {
                Debug.Log("Waiting for Thread, player: " + _threadPlayerDebuggingPosition + "; at pos " + _threadDebuggingPosition + "_threadfailsafe counter " + _threadFailSafeCounter);
                _threadFailSafeCounter += Time.deltaTime;
                if (_threadFailSafeCounter > 3)
                {
                    _trackThread = new Thread(PlayerUpdate);
                    _trackThread.IsBackground = true;
                    _trackThread.Start();
                    TreadFinished = true;
                    Debug.Log("Restarting Thread");
                }
                return;
            }
            else if (ThreadEnded)
            {
                Debug.Log("Thread has been ended");
                // The worker has stopped, and Join waits for it to exit before the exchange below.
                _trackThread.Join();
            }
            lock (ThreadLock)
            {
                // A non-zero counter means this frame ends a wait.
                if (_threadFailSafeCounter != 0)
                {
                    Debug.Log("Waiting for Thread done");
                }
                _threadFailSafeCounter = 0;
                // The exchange: inputs (positions, requests, camera offsets, last contacts) go to
                // the worker's arrays and its results come back. Request flags are cleared on the
                // main side once copied, so each request reaches the worker once.
                for (int i = 0; i < _playerShipsPositions_THREAD.Length; i++)
                {
                    _playerShipsPositions_THREAD[i] = _playerShips[i].transform.position;
                    _playerTrackPosition[i] = _playerTrackPosition_THREAD[i];
                    _playerSecureTrackPosition[i] = _playerSecureTrackPosition_THREAD[i];
                    _playerPositionOffsetPercentage[i] = _playerPositionOffsetPercentage_THREAD[i];
                    // This one flows from the main side to the worker, unlike the results copied
                    // around it.
                    _playerOffsetPercentageDifference_THREAD[i] = _playerOffsetPercentageDifference[i];
                    _playerTrackPercentagePosition[i] = _playerTrackPercentagePosition_THREAD[i];
                    _calculateRespawnInfo_THREAD[i] = _calculateRespawnInfo[i];
                    _calculateRespawnInfo[i] = false;
                    _lastContactPercentage_THREAD[i] = _lastContactPercentage[i];
                    _lastContactSpline_THREAD[i] = _lastContactSpline[i];
                    _lastContactSubSpline_THREAD[i] = _lastContactSubSpline[i];
                    _playerCurrentSplineIndex[i] = _playerCurrentSplineIndex_Thread[i];
                    _playerCurrentSubSplineIndex[i] = _playerCurrentSubSplineIndex_Thread[i];
                    _isBetweenSplines[i] = _isBetweenSplines_THREAD[i];
                    _playerPercentageIsDirty_THREAD[i] = _playerPercentageIsDirty[i];
                    _playerPercentageIsDirty[i] = false;
                    _recalculateWithRealPosition_Thread[i] = _recalculateWithRealPosition[i];
                    _recalculateWithRealPosition[i] = false;
                    _respawnInfo[i] = new SplineResult(_respawnInfo_THREAD[i]);
                    if (_elapsedLaps[i] == -1)  //on death, set on -1
                        _elapsedLaps_THREAD[i] = -1;
                    // Checks each player against the sample just copied back.
                    SecurityCheckPosition(i);
                    if (!HasCheckedPlayers)
                    {
                        if (HasCheckedPlayersdoubleCheck)
                        {
                            HasCheckedPlayers = true;
                            HasCheckedPlayersdoubleCheck = false;
                        }
                        else
                        {
                            HasCheckedPlayersdoubleCheck = true;
                        }

                    }

                    if (GameManager.Instance.CurrentRaceType == GameManager.RaceType.Countdown)
                    {
                        // Countdown checkpoints are spawned on the first exchange.
                        if (_nextCheckpoint == null)
                        {
                            SpawnCheckpoints();
                        }
                        // In Countdown the lap counter only feeds the lap timer, and
                        // CountDownUpdate runs every frame for every player.
                        if (_hascrossedFinshLine_THREAD[i])
                        {
                            _elapsedLaps[i]++;
                            SetLastLap(i);
                            _hascrossedFinshLine_THREAD[i] = false;
                        }

                        CountDownUpdate(i);

                    }
                    else if (_hascrossedFinshLine_THREAD[i])
                    {
                        _elapsedLaps[i]++;
                        _hascrossedFinshLine_THREAD[i] = false;
                        _nrCheckpointsTriggered_THREAD[i] = 0;
                        SetLastLap(i);

                        switch (GameManager.Instance.CurrentRaceType)
                        {
                            case GameManager.RaceType.Single:
                                QuickRaceUpdate(i);
                                break;
                            case GameManager.RaceType.DeathRace:
                                DeathMatchUpdate(i);
                                break;
                            case GameManager.RaceType.Training:
                                TrainingUpdate(i);
                                break;
                            case GameManager.RaceType.Count:
                                break;
                            default:
                                break;
                        }
                    }

                    //check if player is behind
                    if (GameManager.Instance.CurrentRaceType == GameManager.RaceType.DeathRace)
                    {
                        // Only a player who has not died and is last among the living can be
                        // lapped out.
                        if (GameManager.Instance.GetPlayerdata(i).Deaths == 0 && GetPlace(i) == _currentNbrOfPlayerAlive)
                        {
                            // Example: leader at 3.4 laps and this player at 2.3 gives a gap of
                            // 1.1 > 1.05, so the overpass timer runs. After _maxOverpassTime (1
                            // s), Damage(2) is applied with respawning disabled.
                            float diff = GetDistanceFromPercentageFromStartLine(GetLeadPlayerIndex()) - GetDistanceFromPercentageFromStartLine(i);
                            if (diff > 1.05f)
                            {
                                if (_overpassTime[i] >= _maxOverpassTime)
                                {
                                    PlayerCollision collision = _playerShips[i].GetComponent<PlayerCollision>();
                                    collision.CanRespawn = false;
                                    collision.Damage(2);
                                    Timeline.DisableIndicator(i);
                                    Debug.Log("[TrackManager] DathRace, playerLapped, diff" + diff);
                                }
                                else
                                {
                                    _overpassTime[i] += Time.deltaTime;
                                }
                            }
                            else
                            {
                                _overpassTime[i] = 0;
                            }

                        }
                    }
                    // Final lap with all but one checkpoint passed: ReadyToFinish notifies online
                    // play, and it runs every frame while the condition holds.
                    if (_elapsedLaps[i] == (_lapCount - 1) && _nrCheckpointsTriggered_THREAD[i] >= (_nrOfCheckpoints - 1))
                    {
                        ReadyToFinish(i);
                    }
                }
            }
            // Requests the next worker pass, which uses the positions just written.
            TreadFinished = false;
        }
    }

    /// <summary>
    /// Handles the track, lap counter and place per connected player
    /// </summary>
    private void TrackPlayers()
    {
        // Runs on the worker under ThreadLock. For each player it handles pending recalculation
        // and respawn requests, projects the ship onto its current sub-spline, moves to a
        // neighbouring piece near either end, converts to a finish-relative percentage, then
        // updates checkpoints, laps and order.
        _threadPlayerDebuggingPosition = 0;
        //iterate every player
        for (int i = 0; i < _playerShipsPositions_THREAD.Length; i++)
        {
            _threadPlayerDebuggingPosition = i;
            _threadDebuggingPosition = 0;
            // A dirty player is re-projected over the whole track first, which resets its piece
            // indices before the local projection below.
            if (_playerPercentageIsDirty_THREAD[i])
            {
                _playerPercentageIsDirty_THREAD[i] = false;
                Recalculate_Thread(i);
            }
            _threadDebuggingPosition = 10;

            // Evaluates the respawn point from the last contact that Update handed over.
            if (_calculateRespawnInfo_THREAD[i])
            {
                _calculateRespawnInfo_THREAD[i] = false;
                EvaluateRespawnPosition_THREAD(i);
            }
            _threadDebuggingPosition = 20;

            int SplinePartIndex = -1;
            int SubSplinePartIndex = -1;

            _tempVectorThread = _playerShipsPositions_THREAD[i];
            // One projection onto the current sub-spline gives a local 0..1, instead of searching
            // every sub-spline as ProjectAll_Thread does.
            float percentage = (float)_listofSplineComputer[_playerCurrentSplineIndex_Thread[i]]._List[_playerCurrentSubSplineIndex_Thread[i]].Project(_tempVectorThread);

            _threadDebuggingPosition = 30;
            // Near the end of the piece: advance to the next piece, wrapping from the last piece
            // to 0, and pick its closest sub-spline. That call already returns a finish-relative
            // value.
            if (percentage > 0.99f)
            {
                _threadDebuggingPosition = 40;
                _playerCurrentSplineIndex_Thread[i] = (_playerCurrentSplineIndex_Thread[i] + 1) % _listofSplineComputer.Length;
                _tempVectorThread = _playerShipsPositions_THREAD[i];
                percentage = ProjectAllSubSplines_Thread(ref _tempVectorThread, _playerCurrentSplineIndex_Thread[i], i);
                _isBetweenSplines_THREAD[i] = true;
                _threadDebuggingPosition = 41;
            }
            else if (percentage < 0.001f)
            {
                // Near the start of the piece: step back one piece, wrapping -1 to the last piece.
                _threadDebuggingPosition = 50;
                _playerCurrentSplineIndex_Thread[i]--;
                if (_playerCurrentSplineIndex_Thread[i] < 0)
                {
                    _playerCurrentSplineIndex_Thread[i] += _listofSplineComputer.Length;
                }
                _tempVectorThread = _playerShipsPositions_THREAD[i];
                percentage = ProjectAllSubSplines_Thread(ref _tempVectorThread, _playerCurrentSplineIndex_Thread[i], i);
                _isBetweenSplines_THREAD[i] = true;
                _threadDebuggingPosition = 51;
            }
            else
            {
                _threadDebuggingPosition = 60;
                // Example with pieces starting at 0, 0.3 and 0.8 and the finish at 0.1: local 0.5
                // on piece 1 becomes 0.3 + 0.5 × 0.5 = 0.55, then 0.45 relative to the finish.
                percentage = CalculatePercentage(percentage, _playerCurrentSplineIndex_Thread[i], _playerCurrentSubSplineIndex_Thread[i]);
                percentage -= _finishLineTrackPos;
                _isBetweenSplines_THREAD[i] = false;
                _threadDebuggingPosition = 61;
            }
            // Wraps the value into 0..1; one step is enough because the inputs lie within one lap
            // of that range.
            if (percentage > 1)
            {
                percentage--;
            }
            else if (percentage < 0)
            {
                percentage++;
            }

            if (GameSetupScript.Instance.ReverseTrack)
            {
                // Reverse races count forward as decreasing spline percentage.
                percentage = 1 - percentage;
            }
            _threadDebuggingPosition = 70;

            //if it is the first recheck
            if (_playerTrackPosition_THREAD[i] < 0)
            {
                // The first value only seeds the position and the order, so no checkpoint or lap
                // can trigger without a previous value.
                _playerTrackPosition_THREAD[i] = percentage;

                RecheckOrder_THREAD(i);
            }
            else
            {
                _threadDebuggingPosition = 80;
                // All checkpoints passed: a drop larger than one checkpoint spacing means the
                // player wrapped over the line. With 3 checkpoints the spacing is 0.25, so going
                // from 0.97 to 0.03 (a drop of 0.94) counts a lap.
                if (_nrCheckpointsTriggered_THREAD[i] == _nrOfCheckpoints)
                {
                    _threadDebuggingPosition = 90;
                    //Finish line triggered
                    //Check if the player has jumped over the finish finish;
                    if ((_playerTrackPosition_THREAD[i] - percentage) > (1.0f / (_nrOfCheckpoints + 1)))
                    {
                        _hascrossedFinshLine_THREAD[i] = true;
                        _elapsedLaps_THREAD[i]++;
                        _nrCheckpointsTriggered_THREAD[i] = 0;
                    }
                    _threadDebuggingPosition = 91;
                }
                else
                {
                    _threadDebuggingPosition = 100;
                    // Next trigger is the spacing times (passed + 1); with 3 checkpoints and 1
                    // passed, it is 0.5.
                    float nextCheckpointTrigger = (1.0f / (_nrOfCheckpoints + 1)) * (_nrCheckpointsTriggered_THREAD[i] + 1);

                    // Counts only a step from below the trigger to above it, and the 0.5 limit
                    // rejects jumps across the 0/1 wrap. Reversing from 0.02 to 0.98 crosses 0.25
                    // but differs by 0.96, so it is not counted.
                    if (percentage > nextCheckpointTrigger && _playerTrackPosition_THREAD[i] < nextCheckpointTrigger)
                    {
                        if (Mathf.Abs(percentage - _playerTrackPosition_THREAD[i]) < 0.5f)
                            _nrCheckpointsTriggered_THREAD[i]++;
                    }
                }
                _playerTrackPosition_THREAD[i] = percentage;
                _threadDebuggingPosition = 101;
                // The new position is stored first, so the spline sample and the re-sort both use
                // it.
                EvaluatePlayerPosition_THREAD(i);
                RecheckOrder_THREAD(i);
                _threadDebuggingPosition = 200;
                // Refreshes every player's secure position after each player's step, not only this
                // player's.
                for (int player = 0; player < _nrofPlayers; player++)
                {
                    _playerSecureTrackPosition_THREAD[player] = GetSecureTrackPosition_Thread(player);
                }
            }
        }
    }

    /// <summary>
    /// DeathMatch Game Mode
    /// </summary>
    /// <param name="playerID"></param>
    private void DeathMatchUpdate(int playerID)
    {
        // Called when playerID crosses the lap line in a DeathRace. While a removal is pending,
        // nobody is eliminated; the flag clears once the crossing player's place is
        // _currentNbrOfPlayerAlive - 1 or later.
        if (_playerHasBeenRemoved)
        {
            if (GetPlace(playerID) >= (_currentNbrOfPlayerAlive - 1))
            {
                _playerHasBeenRemoved = false;
            }
            return;
        }

        // A crossing from the second-to-last living place eliminates the last. Example: with 4
        // alive, the player in place 3 crosses, the count becomes 3, and _playerOrder[3], the
        // fourth, is eliminated.
        if (GetPlace(playerID) == _currentNbrOfPlayerAlive - 1)
        {
            Debug.Log("player id : " + playerID + " has beeen destroyed | place : " + GetPlace(playerID));
            _currentNbrOfPlayerAlive--;

            int lastPlayedID = _playerOrder[_currentNbrOfPlayerAlive];
            GameManager.Instance.GetPlayerdata(lastPlayedID).Deaths++;
            // Stores the race time at elimination as formatted text.
            GameManager.Instance.GetPlayerdata(lastPlayedID).TotalTime = PlayerMessageScript.ConvertTimeString(GameManager.Instance.RaceTime, true, false);
            if (GameManager.Instance.IsControlledPlayer(lastPlayedID))
            {
                _controlledPlayerAliveNumber--;
            }

            //send message
            string targetName = GameManager.Instance.GetPlayerdata(lastPlayedID).PlayerName;
            for (int i = 0; i < GameManager.Instance.NumberOfPlayers; i++)
            {
                if (i != playerID)
                {
                    PlayerMessageScript.SendPlayerDeathMessage(i, targetName);
                }
            }

            //disable the player
            var collision = _playerShips[lastPlayedID].GetComponent<PlayerCollision>();
            // Respawning is disabled before the damage, so the ship does not come back.
            collision.CanRespawn = false;
            collision.Damage(2);
            Timeline.DisableIndicator(lastPlayedID);

            if (!_hasPlayerFinished[lastPlayedID])    //get his rank
            {
                _hasPlayerFinished[lastPlayedID] = true;
                // Finish is called with the eliminated player's current place.
                _playerShips[lastPlayedID].GetComponent<VehicleBehaviour>().Finish(GetPlace(lastPlayedID), false, true);
            }


            //if one player is left, fill in ranking and declare victory
            if (_currentNbrOfPlayerAlive == 1 || _controlledPlayerAliveNumber <= 0)
            {
                //lijst maken voor wie er wint
                for (int i = 0; i < _playerOrder.Count; i++)
                {
                    _finishList[i] = _playerOrder[i];
                }

                //check if we have a winner
                if (_currentNbrOfPlayerAlive == 1)
                {
                    _hasPlayerFinished[_playerOrder[0]] = true;
                    if (GameManager.Instance.IsControlledPlayer(_playerOrder[0]))
                    {
                        _playerShips[_playerOrder[0]].GetComponent<VehicleBehaviour>().Finish(1, false);
                    }
                    else
                    {
                        _playerShips[_playerOrder[0]].GetComponent<VehicleBehaviour>().Finish(1, true);
                    }

                }

                // GameManager is told the current leader, whether or not a sole survivor exists.
                GameManager.Instance.Finished(_playerOrder[0]);
            }
        }
    }

    public IEnumerator RemovePlayerFromDeathMatch(int playerID)
    {
        // Coroutine for a player removed outside a lap crossing. It marks the removal, updates
        // counters and messages, and for a controlled player shows a fail message and waits 1.5 s
        // before hiding their canvas.
        _playerHasBeenRemoved = true;
        _currentNbrOfPlayerAlive--;
        GameManager.Instance.GetPlayerdata(playerID).Deaths++;

        //disable the player
        var collision = _playerShips[playerID].GetComponent<PlayerCollision>();
        collision.CanRespawn = false;
        Timeline.DisableIndicator(playerID);
        //send message
        string targetName = GameManager.Instance.GetPlayerdata(playerID).PlayerName;
        for (int i = 0; i < GameManager.Instance.NumberOfPlayers; i++)
        {
            if (i != playerID)
            {
                PlayerMessageScript.SendPlayerDeathMessage(i, targetName);
            }
        }
        if (GameManager.Instance.IsControlledPlayer(playerID))
        {
            PlayerMessageScript.SendFailMessage(playerID);
            yield return new WaitForSeconds(1.5f);
            _controlledPlayerAliveNumber--;
            ObjectManager.Instance.AllPlayers[playerID].GetComponent<PlayerObjectConfiguration>().Canvas.gameObject.SetActive(false);
        }
        // Update copies -1 laps to the worker's lap array next frame, which sorts this player
        // behind everyone with a non-negative lap count.
        _elapsedLaps[playerID] = -1;
        if (!_hasPlayerFinished[playerID])    //get his rank
        {
            _hasPlayerFinished[playerID] = true;
            // Waits one frame before Finish reads the player's place.
            yield return null;
            _playerShips[playerID].GetComponent<VehicleBehaviour>().Finish(GetPlace(playerID), false, true, false);
        }

        //if one player is left, fill in ranking and declare victory
        if (_currentNbrOfPlayerAlive == 1 || _controlledPlayerAliveNumber <= 0)
        {

            //lijst maken voor wie er wint
            for (int i = 0; i < _playerOrder.Count; i++)
            {
                _finishList[i] = _playerOrder[i];
            }

            _hasPlayerFinished[_playerOrder[0]] = true;
            Debug.LogError("First Player ID : " + _playerOrder[0]);
            if (GameManager.Instance.IsControlledPlayer(_playerOrder[0]))
            {
                _playerShips[_playerOrder[0]].GetComponent<VehicleBehaviour>().Finish(1, false);
            }
            else
            {
                _playerShips[_playerOrder[0]].GetComponent<VehicleBehaviour>().Finish(1, true);
            }
            GameManager.Instance.Finished(_playerOrder[0]);
        }
        else
        {
            Debug.Log("nb of player alive : " + _currentNbrOfPlayerAlive + " | controlled player alive : " + _controlledPlayerAliveNumber);
        }
    }

    public void FinishedOnPosition(int playerID, int position)
    {
        Debug.Log("[GameManager|Finshed]");
        // Converts the 1-based position to a slot; 0 or less is logged and ignored.
        position--;
        if (position < 0)
        {
            Debug.LogError("[TrackManager|FinishedOnPosition] position <1");
            return;
        }
        // Online only: swaps the player into the reported slot. Example: list [0,1,2,3] with
        // player 2 at position 1 becomes [2,1,0,3].
        if (GameSetupScript.Instance.OnlineMode)
        {
            //swap
            int finishPlayer = _finishList[position];
            int finishIndex = Array.IndexOf(_finishList, playerID);
            _finishList[position] = playerID;
            _finishList[finishIndex] = finishPlayer;
            _finishedPlayersNumber++;
            _playerShips[playerID].GetComponent<VehicleBehaviour>().Finish(position + 1);
            GameManager.Instance.GetPlayerdata(playerID).HasFinishRace = true;
            GameManager.Instance.Finished(playerID);
        }
    }

    // Quick Race
    private void QuickRaceUpdate(int index)
    {
        ///If the player has completed all laps, update their rank
        if (_elapsedLaps[index] == _lapCount && !_hasPlayerFinished[index])
        {
            // Set before the swap, so later crossings by this player are skipped.
            _hasPlayerFinished[index] = true;
            if (!GameSetupScript.Instance.OnlineMode)
            {
                // Offline ranking swaps the player into the next free slot. Example: [0,1,2,3]
                // with one finisher; player 3 finishing swaps with slot 1, giving [0,3,2,1] and
                // place 2.
                int finishPlayer = _finishList[_finishedPlayersNumber];
                int finishIndex = Array.IndexOf(_finishList, index);
                _finishList[_finishedPlayersNumber] = index;
                _finishList[finishIndex] = finishPlayer;
                _finishedPlayersNumber++;
                _playerShips[index].GetComponent<VehicleBehaviour>().Finish(_finishedPlayersNumber);
                CrossedFinishlineQuickRace(index);
                CheckMinSpeedAchievement(index);
                if (!GameManager.Instance.FinishedRemainingPLayers)
                {
                    GameManager.Instance.GetPlayerdata(index).HasFinishRace = true;
                }
                GameManager.Instance.Finished(index);
            }
            else
            {
                // Online, the race time is reported, and the ranking later arrives through
                // FinishedOnPosition.
                GameSparksMessages.Instance.Finished(index, GameManager.Instance.RaceTime);
            }
        }
    }

    private void TrainingUpdate(int index)
    {
        // Only player 0 is checked, and only once it has a positive best time.
        if (index != 0)
            return;
        GameManager.PlayerData pData = GameManager.Instance.GetPlayerdata(0);
        if (pData.BestTime <= 0)
            return;

        LevelData currentLevel = GameSetupScript.Instance.GetCurrentLevel();
        GameManager.Instance.CheckHighScore(currentLevel, currentLevel.BuildName, pData);
    }

    private void CountDownUpdate(int playerID)
    {
        // Runs every frame per player in Countdown, but only after the game starts and while the
        // player's result is open.
        if (!GameManager.Instance.GameIsStarted)
        {
            return;
        }
        if (_hasPlayerFinished[playerID])
        {
            return;
        }

        // Distance in metres is (laps + secure percentage) × TrackLength; for example, 2.4 × 1500
        // = 3600.
        GameManager.Instance.GetPlayerdata(playerID).Distance = GetDistanceFromPercentageFromStartLine(playerID) * GetTotalTrackLength(); // laps are in it already
        //check if player is at End
        if (GameManager.Instance.OriginalCountDown - (GameManager.Instance.RaceTime - _TotalCheckpointTime[playerID]) < 0)
        {
            // Example: countdown 60, race time 80 and bonus 25 give 60 - (80 - 25) = 5 s left; a
            // negative result removes the player. The coroutine sets _hasPlayerFinished before its
            // first yield, so later frames return early.
            StartCoroutine(RemovePlayerFromCountdown(playerID));
        }

        // The next index wraps to 0 after the last entry, and a 0 in the next entry is read as 1,
        // the end of the lap.
        int newIndex = (_nextCheckpointIndex[playerID] + 1) % _nextCheckpoint.Count();
        var nextPercentage = _nextCheckpoint[newIndex] != 0 ? _nextCheckpoint[newIndex] : 1;

        // The player lies between the current checkpoint and the next one, so the current
        // checkpoint counts as passed.
        if (GetPlayerTrackPercentage(playerID) >= _nextCheckpoint[_nextCheckpointIndex[playerID]] && GetPlayerTrackPercentage(playerID) <= nextPercentage)
        {
            _nextCheckpointIndex[playerID] = newIndex;
            _TotalCheckpointTime[playerID] += _additionalTimePerCheckpoint[playerID];
            if (_nextCheckpointIndex[playerID] == 0)
            {
                // Each wrap to index 0 shrinks the bonus: 10 s with a bias of 2 becomes 8, and it
                // never goes below 0.
                _additionalTimePerCheckpoint[playerID] = Mathf.Max(_additionalTimePerCheckpoint[playerID] - GameManager.Instance.BiasTimePerLaps, 0);
            }

            if (GameManager.Instance.IsControlledPlayer(playerID))
            {
                PlayerMessageScript.SendPlayerCheckpointMessage(playerID, _additionalTimePerCheckpoint[playerID], 1.5f, Color.green);
            }
        }

    }

    private IEnumerator RemovePlayerFromCountdown(int playerID)
    {
        // Coroutine that ends a player's Countdown run, with places filling from the back. With 4
        // players, the first out gets place 4 and the second gets place 3.
        _finishedPlayersNumber++;
        _hasPlayerFinished[playerID] = true;
        _elapsedLaps[playerID] = -1;
        if (GameManager.Instance.IsControlledPlayer(playerID))
        {
            _controlledPlayerAliveNumber--;
            PlayerMessageScript.SendFailMessage(playerID);
            yield return new WaitForSeconds(1.5f);
        }

        //message send
        string targetName = GameManager.Instance.GetPlayerdata(playerID).PlayerName;
        for (int i = 0; i < GameManager.Instance.NumberOfPlayers; i++)
        {
            if (i != playerID)
            {
                PlayerMessageScript.SendPlayerDeathMessage(i, targetName);
            }
        }
        Timeline.DisableIndicator(playerID);
        _playerShips[playerID].GetComponent<VehicleBehaviour>().Finish(GameManager.Instance.GetNrofPlayers() - (_finishedPlayersNumber - 1));

        // The run ends when everyone is out or no controlled player remains; the winner is the top
        // entry of SortByDistance.
        if (_finishedPlayersNumber == _finishList.Count() || _controlledPlayerAliveNumber <= 0)
        {
            GameManager.Instance.Finished(SortByDistance()[0].playerId);
        }
        yield return null;
    }

    public bool PlayerHasBeenRemoved()
    {
        return _playerHasBeenRemoved;
    }

    public int GetCurrentNumberOfPlayerAlive()
    {
        return _currentNbrOfPlayerAlive;
    }

    /// <summary>
    /// Rechecks the player between the other players, so 2 players wont have the same rank
    /// </summary>
    /// <param name="PLayerID">The player number that has passed the percentage</param>
    private void RecheckOrder_THREAD(int PLayerID)
    {
        // Keeps _playerOrder sorted by laps plus secure position, leader first, by moving only
        // this player. The first loop swaps it toward the front while its bound holds and the
        // entry ahead has a smaller total; the second swaps it back while the entry behind has a
        // larger total.
        int indexOfPlayer = _playerOrder.FindIndex(x => x == PLayerID);
        while (((indexOfPlayer - 1 > 0)) && (GetSecureTrackPosition_Thread(_playerOrder[indexOfPlayer - 1]) + _elapsedLaps_THREAD[_playerOrder[indexOfPlayer - 1]]) < (GetSecureTrackPosition_Thread(PLayerID) + _elapsedLaps_THREAD[PLayerID]))
        {
            int temp = _playerOrder[indexOfPlayer - 1];
            _playerOrder[indexOfPlayer - 1] = _playerOrder[indexOfPlayer];
            _playerOrder[indexOfPlayer] = temp;
            indexOfPlayer--;
        }
        while (((indexOfPlayer + 1 < _playerOrder.Count)) && (GetSecureTrackPosition_Thread(_playerOrder[indexOfPlayer + 1]) ) + _elapsedLaps_THREAD[_playerOrder[indexOfPlayer + 1]] > (GetSecureTrackPosition_Thread(PLayerID) + _elapsedLaps_THREAD[PLayerID]))
        {
            int temp = _playerOrder[indexOfPlayer + 1];
            _playerOrder[indexOfPlayer + 1] = _playerOrder[indexOfPlayer];
            _playerOrder[indexOfPlayer] = temp;
            indexOfPlayer++;
        }
    }
    /// <summary>
    /// Secures the track position between checkpoints
    /// </summary>
    private float GetSecureTrackPosition_Thread(int playerindex)
    {
        // Example with 3 checkpoints and 1 passed: the next trigger is 0.5, so 0.6 is reported as
        // 0.25 until the 0.5 checkpoint counts, while 0.4 is reported unchanged.
        float nextCheckpointTrigger = (1.0f / (_nrOfCheckpoints + 1)) * (_nrCheckpointsTriggered_THREAD[playerindex] + 1);
        float position = _playerTrackPosition_THREAD[playerindex];
        if (position > nextCheckpointTrigger)
        {
            return (1.0f / (_nrOfCheckpoints + 1)) * (_nrCheckpointsTriggered_THREAD[playerindex]);
        }
        else
            return _playerTrackPosition_THREAD[playerindex];
    }

    public List<GameManager.PlayerData> SortByDistance()
    {
        // Also rewrites _finishList to match the returned order.
        List<GameManager.PlayerData> newOrder = GameManager.Instance.GetPlayersDatas().OrderByDescending(x => x.Distance).ToList();

        for (int i = 0; i < newOrder.Count; i++)
        {
            _finishList[i] = newOrder[i].playerId;
        }
        return newOrder;

    }

    public List<GameManager.PlayerData> SortByTime()
    {
        // Sorts by total seconds, descending, with ties broken by current place; also rewrites
        // _finishList.
        List<GameManager.PlayerData> newOrder = GameManager.Instance.GetPlayersDatas().OrderByDescending(x => x.TotalTimeSeconds).ThenBy(x => GetPlace(x.playerId)).ToList();

        for (int i = 0; i < newOrder.Count; i++)
        {
            _finishList[i] = newOrder[i].playerId;
        }
        return newOrder;

    }

    //:---------------GETTERS Player Specific------------

    /// <summary>
    /// Gets the Players Track Percentage position on Track
    /// </summary>
    /// <param name="PlayerID">player id number]</param>
    /// <returns>returns the player track percentage positions</returns>
    public float GetPlayerTrackPercentage(int PlayerID)
    {
        // A negative value means not yet projected; 0 is returned with an error log.
        if (_playerTrackPosition[PlayerID] < 0)
        {
            Debug.LogError("[Trackmanager|GetPlayerTrackPercentage] percentage smaler than ZERO?");
            return 0;
        }
        return _playerTrackPosition[PlayerID];
    }

    public float GetPlayerSecureTrackPercentage(int PlayerID)
    {
        if (_playerSecureTrackPosition[PlayerID] < 0)
        {
            Debug.LogError("[Trackmanager|GetPlayerSecureTrackPercentage] percentage smaler than ZERO?");
            return 0;
        }
        return _playerSecureTrackPosition[PlayerID];
    }

    //returns position
    public Vector3 GetPlayerTrackPercentagePosition(int PlayerID)
    {
        // Position of the spline sample from the last exchange.
        return _playerTrackPercentagePosition[PlayerID].position;
    }

    //returns sline result 
    public SplineResult GetPlayerTrackPercentageSplineresult(int PlayerID)
    {
        return _playerTrackPercentagePosition[PlayerID];
    }

    /// <summary>
    /// overload function
    /// Gets the track percentage of a position in the track, it is just getting the closest position on the track, so needs to be placed on the Track 
    /// </summary>
    /// <param name="position">input position of a car </param>
    /// <returns>the track percentage</returns>
    public float GetTrackPercentage_OnlyInStart(ref Vector3 position)
    {
        // -1 is the unset marker for the finish position, so -1 is returned before
        // TrackLengthSetUp has run.
        if (_finishLineTrackPos == -1)    //if not calculated, return -1
        {
            return -1;
        }
        int index = 0;
        int index2 = 0;
        return GetTrackPercentage_OnlyInStart(ref position, ref index, ref index2);
    }
    /// <summary>
    /// overload function, where splineindex and subsplineindex can be passed to the function
    /// </summary>
    /// <param name="position">input position of a car</param>
    /// <param name="splineIndex">splineindex of the track, filled in by function</param>
    /// <param name="subSplineIndex">subsplinindex of the track, filled in by function</param>
    /// <returns>The track percentage</returns>
    public float GetTrackPercentage_OnlyInStart(ref Vector3 position, ref int splineIndex, ref int subSplineIndex)
    {
        // Returns -1 while a pass is pending, so callers get a projection only between worker
        // passes.
        if (TreadFinished == false)
        {
            Debug.LogError("Thread Not Finished_GetTrackPercentage_OnlyInStart");
            return -1;
        }
        if (_finishLineTrackPos == -1) //if not calculated, return -1
        {
            return -1;
        }
        // ProjectAll_Thread already wraps once; the checks below wrap again before the reverse
        // flip.
        float resultPercentage = ProjectAll_Thread(ref position, ref splineIndex, ref subSplineIndex);

        if (resultPercentage < 0)
        {
            resultPercentage++;
        }
        if (resultPercentage > 1)
        {
            resultPercentage--;
        }
        if (GameSetupScript.Instance.ReverseTrack)
        {
            resultPercentage = 1 - resultPercentage;
        }
        return resultPercentage;
    }

    public float ProjectAll_OnlyInStart(ref Vector3 position)
    {
        if (TreadFinished == false)
        {
            Debug.LogError("Thread Not Finished_ProjectAll_OnlyInStart");
            return -1;
        }
        int i = 0;
        int i2 = 0;
        return ProjectAll_OnlyInStart(ref position, ref i, ref i2);
    }

    public void SetUpForRespawn(int playerID, float lastContactPercentage, int lastContactSpline, int lastContactSubspline)
    {
        // The request reaches the worker in the next Update exchange, and _respawnInfo changes
        // only when a later exchange copies the result back.
        _calculateRespawnInfo[playerID] = true;
        _lastContactPercentage[playerID] = lastContactPercentage;
        _lastContactSpline[playerID] = lastContactSpline;
        _lastContactSubSpline[playerID] = lastContactSubspline;
    }

    public float ProjectAll_OnlyInStart(ref Vector3 position, ref int SplinePartIndex, ref int SplineSubPartIndex)
    {
        // Like GetTrackPercentage_OnlyInStart without the finish-position check; reverse races get
        // 1 minus the value.
        if (TreadFinished == false)
        {
            Debug.LogError("Thread Not Finished_ProjectAll_OnlyInStart");
            return -1;
        }
        if (GameSetupScript.Instance.ReverseTrack)
        {
            return 1 - ProjectAll_Thread(ref position, ref SplinePartIndex, ref SplineSubPartIndex);
        }
        else
            return ProjectAll_Thread(ref position, ref SplinePartIndex, ref SplineSubPartIndex);
    }

    /// <summary>
    /// Projects all Splines on a position, returning the percentage on the track. works threadsafe
    /// </summary>
    /// <param name="position">Position of input</param>
    /// <param name="SplinePartIndex">Index of the spline main parent</param>
    /// <param name="SplineSubPartIndex">Index of the spline sub child</param>
    /// <returns>Percentage of the position on the track</returns>
    private float ProjectAll_Thread(ref Vector3 position, ref int SplinePartIndex, ref int SplineSubPartIndex)
    {
        // Nearest-point search: projects onto every sub-spline of every piece, keeps the one whose
        // evaluated point has the smallest squared distance, and writes its indices to the ref
        // arguments before converting to a finish-relative percentage.
        float closestPos = -1;
        float result = -1;
        for (int i = 0; i < _listofSplineComputer.Length; i++)  //iterate through the main parent splines
        {
            for (int j = 0; j < _listofSplineComputer[i]._List.Length; j++)  //iterate through the sub splines
            {
                float SplineResult = (float)_listofSplineComputer[i]._List[j].Project(position);
                Vector3 results = _listofSplineComputer[i]._List[j].EvaluatePosition(SplineResult);
                float distance = (results - position).sqrMagnitude;

                if (closestPos < 0 || closestPos > distance)
                {
                    closestPos = distance;
                    SplinePartIndex = i;
                    SplineSubPartIndex = j;
                    result = SplineResult;
                }
            }
        }

        ///Adjusts the result since _finishLinePosition is not at 0.0f 
        result = CalculatePercentage(result, SplinePartIndex, SplineSubPartIndex) - _finishLineTrackPos;
        if (result < 0)			//if negative, add one
        {
            result += 1;
        }
        else if (result > 1)	//if too large, subtract one
        {
            result -= 1;
        }
        return result;
    }

    private float ProjectAllSubSplines_Thread(ref Vector3 position, int SplinePartIndex, int _playerIndex)
    {
        // Nearest sub-spline within one given piece. It stores the chosen index straight into the
        // player's worker array, and unlike ProjectAll_Thread it wraps only negative values.
        float distance = -1;
        float result = -1;
        for (int i = 0; i < _listofSplineComputer[SplinePartIndex]._List.Length; i++)
        {
            float SplineResult = (float)_listofSplineComputer[SplinePartIndex]._List[i].Project(position);
            Vector3 results = _listofSplineComputer[SplinePartIndex]._List[i].EvaluatePosition(SplineResult);
            float tempDistance = (results - position).sqrMagnitude;
            if (tempDistance < distance || distance < 0)
            {
                distance = tempDistance;
                _playerCurrentSubSplineIndex_Thread[_playerIndex] = i;
                result = SplineResult;
            }
        }

        result = CalculatePercentage(result, SplinePartIndex, _playerCurrentSubSplineIndex_Thread[_playerIndex]) - _finishLineTrackPos;
        if (result < 0)			//if negative, add one
        {
            result += 1;
        }
        return result;
    }


    private float CalculatePercentage(float percentage, int SplinePartIndex, int SplineSubPartIndex = 0)
    {
        // Converts a local 0..1 on a piece to an absolute track percentage, interpolating between
        // this piece's start and the next, with the last piece ending at 1. With starts 0, 0.3 and
        // 0.8, local 0.5 on piece 2 is 0.8 + 0.5 × 0.2 = 0.9. The sub-spline index is not used.
        if (SplinePartIndex + 1 < _listOfStartPercentagesSpline.Length)
        {
            float spline1Perc = _listOfStartPercentagesSpline[SplinePartIndex] + percentage * (_listOfStartPercentagesSpline[SplinePartIndex + 1] - _listOfStartPercentagesSpline[SplinePartIndex]);
            return spline1Perc;
        }
        else
        {
            float spline2Perc = _listOfStartPercentagesSpline[SplinePartIndex] + percentage * (1 - _listOfStartPercentagesSpline[SplinePartIndex]);
            return spline2Perc;
        }
    }

    private float CalculateLocalPercentage(float percentage, int SplinePartIndex, int SplineSubPartIndex = 0)
    {
        // Inverse of CalculatePercentage: (0.55 - 0.3) / (0.8 - 0.3) = 0.5 on piece 1. Inputs are
        // wrapped into 0..1 first. A value past the next piece's start is replaced by this piece's
        // start, giving local 0, unless the next piece has wrapped to 0.
        if (percentage == 1)
        {
            Debug.Log("[TrackManager|CalculateLocalPercentage] percentage is 1??");
        }
        if (percentage < 0)			//if negative, add one
        {
            percentage += 1;
        }
        else if (percentage > 1)	//if too large, subtract one
        {
            percentage -= 1;
        }
        int index = SplinePartIndex + 1;
        if (index >= _listOfStartPercentagesSpline.Length)
        {
            index = 0;
        }

        if (percentage > _listOfStartPercentagesSpline[index] && index != 0)
        {
            Debug.Log("[TrackManager|CalculateLocalPercentage] percentage " + percentage + " bigger then end percentage spline " + _listOfStartPercentagesSpline[index]);
            percentage = _listOfStartPercentagesSpline[SplinePartIndex];
        }
        if (SplinePartIndex + 1 < _listOfStartPercentagesSpline.Length)
        {
            float spline1Perc = (percentage - _listOfStartPercentagesSpline[SplinePartIndex]) / (_listOfStartPercentagesSpline[SplinePartIndex + 1] - _listOfStartPercentagesSpline[SplinePartIndex]);
            return spline1Perc;
        }
        else
        {
            float spline2Perc = (percentage - _listOfStartPercentagesSpline[SplinePartIndex]) / (1 - _listOfStartPercentagesSpline[SplinePartIndex]);
            return spline2Perc;
        }
    }

    /// <summary>
    /// Returns position on track percentage absolute
    /// </summary>
    private void CalculatePosByPercentage(float perc, ref List<SplineResult> results)
    {

        //apply finish offset
        perc += _finishLineTrackPos;
        // Converts the finish-relative input back to absolute spline space.
        if (perc < 0)			//if negative, add one
        {
            perc += 1;
        }
        else if (perc > 1)	//if too large, subtract one
        {
            perc -= 1;
        }

        int index = 0;
        //Find in which spline this percentage is

        for (int i = 0; i < _listOfStartPercentagesSpline.Length; i++)
        {
            // Picks the piece with the greatest start below perc, defaulting to piece 0.
            if (_listOfStartPercentagesSpline[i] < perc && _listOfStartPercentagesSpline[index] < _listOfStartPercentagesSpline[i])
            {
                index = i;
            }
        }

        //apply offset
        int count = _listofSplineComputer[index]._List.Count();
        // Adds one sample per sub-spline of that piece, so a checkpoint spans every parallel
        // sub-spline.
        for (int i = 0; i < count; i++)
        {
            results.Add( _listofSplineComputer[index]._List[i].Evaluate(CalculateLocalPercentage(perc, index, i)));
        }
    }


    /// <summary>
    /// Recalculates a specific players percentage position, after the master thread is finished
    /// </summary>
    /// <param name="playerID">the player index</param>
    public void Recalculate(int playerID)
    {
        // Only sets a flag; the worker re-projects during the pass after Update copies it.
        _playerPercentageIsDirty[playerID] = true;
    }

    private void Recalculate_Thread(int playerID)
    {
        // Re-projects over the whole track from the respawn point, or from the ship's real
        // position when a security check asked for it, and resets the worker's piece indices. The
        // result is written to the main-side _playerTrackPosition.
        Vector3 lastKnownPosition = _respawnInfo_THREAD[playerID].position;

        if (_recalculateWithRealPosition_Thread[playerID])
        {
            lastKnownPosition = _playerShipsPositions_THREAD[playerID];
        }
        int SplineIndex = 0;
        int SubSplineIndex = 0;
        if (GameSetupScript.Instance.ReverseTrack)
        {
            _playerTrackPosition[playerID] = 1 - ProjectAll_Thread(ref lastKnownPosition, ref SplineIndex, ref SubSplineIndex);
        }
        else
            _playerTrackPosition[playerID] = ProjectAll_Thread(ref lastKnownPosition, ref SplineIndex, ref SubSplineIndex);
        _playerCurrentSplineIndex_Thread[playerID] = SplineIndex;
        _playerCurrentSubSplineIndex_Thread[playerID] = SubSplineIndex;
    }

    /// <summary>
    /// Reorients the ship for a specific player, make sure the recheck player, so the ship is on the right track
    /// </summary>
    /// <param name="playerIndex">the player index</param>
    public void Reorient(int playerIndex)
    {
        // Turns the ship to face along the track at its respawn sample, using the sample's normal
        // as up; reverse races face the opposite direction.
        SplineResult spline = _respawnInfo[playerIndex];
        ///Replaces the ships rotation to the location on the track's rotation
        if (GameSetupScript.Instance.ReverseTrack)
        {
            _playerShips[playerIndex].transform.LookAt(_playerShips[playerIndex].transform.position - spline.direction, spline.normal);
        }
        else
            _playerShips[playerIndex].transform.LookAt(_playerShips[playerIndex].transform.position + spline.direction, spline.normal);
    }

    /// <summary>
    /// Gets the respawn position for a specific player and the right up angle for his ship
    /// </summary>
    /// <param name="playerID">the player index</param>
    /// <param name="Up">the up vector</param>
    /// <returns>the spawn position on the track</returns>
    public Vector3 GetRespawnPosition(int playerID, ref Vector3 Up)
    {
        Up = _respawnInfo[playerID].normal;
        return _respawnInfo[playerID].position;
    }

    //!!! INVOERD vanwege racetrack
    private void EvaluateRespawnPosition_THREAD(int playerIndex)
    {
        int SplinepartIndex = 0;
        // Converts the finish-relative contact percentage back to absolute spline space before
        // sampling.
        float percentage = _lastContactPercentage_THREAD[playerIndex];
        if (GameSetupScript.Instance.ReverseTrack)
        {
            percentage = 1 - percentage;
        }
        int SubSplineIndex = _lastContactSubSpline_THREAD[playerIndex];
        int MainSplineindex = _lastContactSpline_THREAD[playerIndex];

        //apply offset
        percentage += _finishLineTrackPos;
        if (percentage > 1)     //if too large, subtract one
        {
            percentage -= 1;
        }
        else if (percentage < -0.01f)   //if negative, add one
        {
            // Values between -0.01 and 0 are left unwrapped.
            percentage += 1;
        }

        Debug.Log("[TrackManager|Thread] EvaluateRespawnPosition_THREAD Player:" + playerIndex + "Spline " + MainSplineindex + ", subspline " + SubSplineIndex + ", percentage: " + percentage);
        SplinepartIndex = MainSplineindex;
        try
        {
            // Out-of-range indices fall back to 0 and mark the player dirty, so the next pass
            // re-projects it over the whole track.
            if (_listofSplineComputer.Length <= SplinepartIndex)
            {
                Debug.LogError("[TrackManager|Thread] EvaluateRespawnPosition_THREAD SplineIndexToHigh_Handled: index " + SplinepartIndex);

                SplinepartIndex = 0;
                _playerPercentageIsDirty_THREAD[playerIndex] = true;
            }
            if (_listofSplineComputer[SplinepartIndex]._List.Length <= SubSplineIndex)
            {
                Debug.LogError("[TrackManager|Thread] EvaluateRespawnPosition_THREAD SubsplineIndexToHigh_Handled: index " + SubSplineIndex);
                SubSplineIndex = 0;
                _playerPercentageIsDirty_THREAD[playerIndex] = true;
            }

            float localPercentage = CalculateLocalPercentage(percentage, SplinepartIndex, SubSplineIndex);
            Debug.Log("[TrackManager|Thread] EvaluateRespawnPosition_THREAD Player:" + playerIndex + ", localPercentage: " + localPercentage);
            _respawnInfo_THREAD[playerIndex] = _listofSplineComputer[SplinepartIndex]._List[SubSplineIndex].Evaluate(localPercentage);
        }
        catch
        {
            // A failure only logs, and the previous respawn point is kept.
            Debug.LogError("[TrackManager|Thread] EvaluateRespawnPosition_THREAD error in assigning");
        }

    }

    private void EvaluatePlayerPosition_THREAD(int playerIndex)
    {
        // Turns the stored track position back into an absolute spline percentage and samples the
        // current sub-spline there.
        float percentage = _playerTrackPosition_THREAD[playerIndex];
        if (GameSetupScript.Instance.ReverseTrack)
        {
            percentage = 1 - percentage;
        }
        int SubSplineIndex = _playerCurrentSubSplineIndex_Thread[playerIndex];
        int MainSplineindex = _playerCurrentSplineIndex_Thread[playerIndex];
        //apply offset of the finishline
        percentage += _finishLineTrackPos;
        if (percentage >= 1)     //if too large, subtract one
        {
            percentage -= 1;
        }
        else if (percentage < 0)   //if negative, add one
        {
            percentage += 1;
        }

        _playerTrackPercentagePosition_THREAD[playerIndex] = _listofSplineComputer[MainSplineindex]._List[SubSplineIndex].Evaluate(CalculateLocalPercentage(percentage, MainSplineindex, SubSplineIndex));

        // Only the camera's player also gets an offset sample. The offset is added in absolute
        // space and clamped to 0..1 rather than wrapped.
        if (playerIndex == _localClientPlayerIndex)
        {
            percentage += _playerOffsetPercentageDifference_THREAD[playerIndex];
            //apply clamp
            percentage = Mathf.Clamp(percentage, 0, 1);

            _playerPositionOffsetPercentage_THREAD[playerIndex] = _listofSplineComputer[MainSplineindex]._List[SubSplineIndex].Evaluate(CalculateLocalPercentage(percentage, MainSplineindex, SubSplineIndex));
        }
    }
    /// <summary>
    /// Calculates the difference of two percentages, it makesure the shortest way is chosen
    /// </summary>
    /// <param name="a">first percentage</param>
    /// <param name="b">second percentage</param>
    /// <returns>difference in percentage</returns>
    public float GetCorrectedPercentageDifference(float a, float b)
    {
        // Returns b - a, reducing magnitudes above 1 to their fractional part: a = 0.2 and b = 2.5
        // give 0.3, and a = 2.5 and b = 0.2 give -0.3. Differences already within -1..1 pass
        // through unchanged.
        float p2p1 = b - a;
        if (p2p1 > 1f)
        {
            p2p1 -= Mathf.Floor(p2p1);
        }
        else if (p2p1 < -1f)
        {
            p2p1 -= Mathf.Ceil(p2p1);
        }
        return p2p1;
    }

    /// <summary>
    /// Returns the track length in meters between two track percentages
    /// </summary>
    /// <param name="aPercentage">the track percentage of a car</param>
    /// <param name="bPercentage">the track percentage of a car</param>
    public float GetTrackLength(float aPercentage, float bPercentage)
    {
        // Measures the shorter way round the loop. Absolute positions 0.1 and 0.9 give 0.8 one way
        // and 0.2 the other, so the result is 0.2 × TrackLength.
        aPercentage += _finishLineTrackPos;
        if (aPercentage > 1)
        {
            aPercentage--;
        }
        bPercentage += _finishLineTrackPos;
        if (bPercentage > 1)
        {
            bPercentage--;
        }

        float result1 = bPercentage - aPercentage;
        float result2 = aPercentage - bPercentage;

        if (result1 < 0)
        {
            result1 += 1;
        }
        if (result2 < 0)
        {
            result2 += 1;
        }
        float resultMin = Mathf.Min(result1, result2);

        return resultMin * GetTotalTrackLength();
    }

    /// <summary>
    /// gets the track length of the whole track, used to convert to meters
    /// </summary>
    public float GetTotalTrackLength()
    {
        // Sum of the longest sub-spline per piece; -1 before setup.
        return TrackLength;
    }

    /// <summary>
    /// checks the trackmanager if the player is not correctly on track, it recalculates for that case
    /// </summary>
    /// <param name="playerID">The player index</param>
    private void SecurityCheckPosition(int playerID)
    {
        // Does nothing until the countdown or the race has started.
        if (!GameManager.Instance.GameIsStarted && !GameManager.Instance.CountdownIsStarted)
        {
            return;
        }

        // The counter rises each frame the ship is more than 125 m from its sample, except on a
        // frame after a piece switch, and any frame within range resets it.
        if (!_isBetweenSplines[playerID] && Vector3.Magnitude(_playerTrackPercentagePosition[playerID].position - _playerShips[playerID].transform.position) > _maxDistanceFromTrack)
        {
            _playerfailedCheckCount[playerID]++;
        }
        else
        {
            _playerfailedCheckCount[playerID] = 0;
        }
        // The first failure asks the worker to re-project from the real position. If the ship is
        // still off on the third consecutive frame it is killed and the counter reset.
        if (_playerfailedCheckCount[playerID] == 1)
        {
            _recalculateWithRealPosition[playerID] = true;
            Debug.Log("[TrackManager|SecurityCheck] recalculate");
            Recalculate(playerID);
        }
        else if (_playerfailedCheckCount[playerID] == 3)
        {
            _playerShips[playerID].GetComponent<PlayerCollision>().KillPlayer(false);
            _playerfailedCheckCount[playerID] = 0;
            Debug.Log("[TrackManager|SecurityCheck] destroy");
        }
    }

    //Returns if a player has finished their last lap
    public bool WillFinish(int playerNumber)
    {
        // Stricter than IsReadyToFinishOrFinshed: it needs every checkpoint on the final lap.
        if (playerNumber < 0 || playerNumber >= GameManager.Instance.GetNrofPlayers())
        {
            Debug.LogError("Playernumber out of bounds:" + playerNumber);
            return false;
        }
        //if on the final lap and past the last checkpoint
        if (_elapsedLaps[playerNumber] == (_lapCount - 1) && _nrCheckpointsTriggered_THREAD[playerNumber] == _nrOfCheckpoints)
        {
            return true;
        }
        //other conditions
        else
        {
            return false;
        }
    }

    public float GetFinishPercentage()
    {
        return _finishLineTrackPos;
    }

    //Returns how many laps a player has finished. Range: 1 - NUM_LAPS
    public int GetLaps(int PlayerID)
    {
        if (PlayerID < 0 || PlayerID >= _elapsedLaps.Length)
        {
            Debug.LogError("PlayerIndex out of range: TrackManager_GetLaps");
            return 0;
        }
        return _elapsedLaps[PlayerID];
    }

    /// <summary>
    /// Returns a player's place in the race. Range: 1 - NUM_PLAYERS
    /// </summary>
    public int GetPlace(int playerID)
    {
        // 1-based index in _playerOrder; a player not in the list gives 0.
        return _playerOrder.FindIndex(x => x == playerID) + 1;
    }

    public int GetPLayerIDOnPLace(int place)
    {
        if (_playerOrder == null)
        {
            return -1;
        }
        if (place > GameManager.Instance.GetNrofPlayers())
        {
            return -1;
        }
        // place is used as a zero-based index, so 0 returns the leader.
        return _playerOrder[place];
    }

    public int GetLeadPlayerIndex()
    {
        if (_playerOrder == null)
        {
            return -1;
        }
        return _playerOrder[0];
    }

    public int GetPlayerFinishPosition(int pos)
    {
        if (_finishList == null)
        {
            return -1;
        }
        return _finishList[pos];
    }

    public GameObject GetleadPlayer()
    {
        if (_playerShips == null)
        {
            return null;
        }
        return _playerShips[_playerOrder[0]];
    }

    public int GetPlayerIndexInfront(int playerID)
    {
        int index = _playerOrder.FindIndex(x => x == playerID);
        // -1 for the leader.
        if (index == 0)
        {
            return -1;
        }
        return _playerOrder[index - 1];
    }

    public int GetPlayerIndexBehind(int playerID, int positionsbehind = 1)
    {
        int index = _playerOrder.FindIndex(x => x == playerID);
        // -1 when fewer than positionsbehind players trail this one.
        if (index + positionsbehind >= _playerOrder.Count)
        {
            return -1;
        }
        return _playerOrder[index + positionsbehind];
    }
    #region DifferencePlayers
    //gets the different distance between two players. distance is in percentage of track length! ( could be in distance? )
    public float GetTotalDistancePercentage(int playerNumber1, int playerNumber2)
    {
        if (playerNumber1 >= 0 && playerNumber2 >= 0 && playerNumber1 < GameManager.Instance.GetNrofPlayers() && playerNumber2 < GameManager.Instance.GetNrofPlayers())
        {
            // Laps plus position of player 2 minus those of player 1, with no wrap correction: (3
            // + 0.2) - (2 + 0.9) = 0.3.
            return (_elapsedLaps[playerNumber2] - _elapsedLaps[playerNumber1] + (_playerTrackPosition[playerNumber2] - _playerTrackPosition[playerNumber1]));
        }
        else
        {
            Debug.LogError("PlayerIndex out of range: TrackManager_GetDistacePercentage");
            return 0;
        }
    }

    //player 1 - player 2
    public float GetRelativeDistancePercentage(int playerNumber1, int playerNumber2)
    {
        if (playerNumber1 >= 0 && playerNumber2 >= 0 && playerNumber1 < GameManager.Instance.GetNrofPlayers() && playerNumber2 < GameManager.Instance.GetNrofPlayers())
        {
            // The same totals passed through GetCorrectedPercentageDifference, so gaps larger than
            // a lap keep only their fractional part.
            return GetCorrectedPercentageDifference(_playerTrackPosition[playerNumber1] + _elapsedLaps[playerNumber1], _playerTrackPosition[playerNumber2] + _elapsedLaps[playerNumber2]);
        }
        else
        {
            Debug.LogError("PlayerIndex out of range: TrackManager_GetDistacePercentage");
            return 0;
        }
    }

    public float GetDistanceFromPercentageFromStartLine(int player)
    {
        if (player >= 0 && player < GameManager.Instance.GetNrofPlayers())
        {
            // Laps plus secure percentage, so 2 laps at 0.4 gives 2.4. DeathRace lapping and
            // Countdown distance both use it.
            return _elapsedLaps[player] + GetPlayerSecureTrackPercentage(player);
        }
        else
        {
            Debug.LogError("PlayerIndex out of range: TrackManager_GetDistacePercentage");
            return 0;
        }
    }
    #endregion

    private void SetLastLap(int playerID)
    {
        // An out-of-range index is only logged; the method continues.
        if (playerID < 0 || playerID > GameManager.Instance.GetNrofPlayers())
        {
            Debug.LogError("PlayerIndexO out of range: PlayerMessageScript_SetLastLap");
        }

        //Calculates the lap time
        float playerCurrentTime = GameManager.Instance.RaceTime;
        float CurrentLapTime;
        //get how long all previous laps took
        if (_playerLapsArr[playerID].Count > 0)
        {
            float previousLapsTime = 0f;
            for (int j = 0; j < _playerLapsArr[playerID].Count; j++)
            {
                previousLapsTime += _playerLapsArr[playerID][j];
            }
            CurrentLapTime = playerCurrentTime - previousLapsTime;
        }
        else
        {
            CurrentLapTime = playerCurrentTime;
        }

        /*Display last lap time and best lap*/
        string CurrentLaptimestring = PlayerMessageScript.ConvertTimeString(CurrentLapTime, true, false);
        // Non-controlled players, and everyone in Countdown, only track their race-best lap; the
        // first lap always sets it.
        if (!GameManager.Instance.IsControlledPlayer(playerID) || GameSetupScript.Instance.GetRaceType() == GameManager.RaceType.Countdown)    //AI or other player
        {
            if (GetLaps(playerID) < 2 || CurrentLapTime < _currentBestTime[playerID])
            {
                _currentBestTime[playerID] = CurrentLapTime;
                GameManager.Instance.SetCurrentBestLapTime(playerID, CurrentLaptimestring);
            }

            _playerLapsArr[playerID].Add(CurrentLapTime);
        }
        else if (GameSetupScript.Instance.GetRaceType() != GameManager.RaceType.Countdown)
        {
            // Lap messages are sent only in Training or in a Single race with one player in total.
            bool isTotalNumberOfPlayersOne = false; // to make sure the message for single player messages works.
            if (GameSetupScript.Instance.GetRaceType() == GameManager.RaceType.Training || GameSetupScript.Instance.GetRaceType() == GameManager.RaceType.Single && GameManager.Instance.TotalNumberOfPlayers == 1)
            {
                isTotalNumberOfPlayersOne = true;
            }

            PlayerMessageScript.SetLastLap(playerID, CurrentLapTime);
            _playerLapsArr[playerID].Add(CurrentLapTime);

            // The first lap always sets the race best. A new personal best is also sent to
            // GameManager, saved in PlayerPrefs under the scene name, and shown on the HUD.
            if (GetLaps(playerID) < 2)//FIRSTLAP
            {
                //Check of dit de nieuwe snelste lap time
                if (CurrentLapTime < _plrBestLap[playerID] || _plrBestLap[playerID] <= 0)
                {
                    if (isTotalNumberOfPlayersOne)
                    {
                        PlayerMessageScript.SendLapMessage(playerID, CurrentLaptimestring, false, (_plrBestLap[playerID] - CurrentLapTime) < 0, -(_currentBestTime[playerID] - CurrentLapTime), true);
                    }
                    GameManager.Instance.SetBestLapTime(playerID, CurrentLapTime);
                    GameManager.Instance.SetCurrentBestLapTime(playerID, CurrentLaptimestring);

                    _plrBestLap[playerID] = CurrentLapTime;
                    _currentBestTime[playerID] = CurrentLapTime;

                    Scene scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
                    PlayerPrefs.SetFloat(scene.name + "_BestLapTime", CurrentLapTime);

                    PlayerMessageScript.SetBestLap(playerID, PlayerMessageScript.ConvertTimeString(_plrBestLap[playerID], true, false));
                }
                else
                {
                    if (isTotalNumberOfPlayersOne)
                    {
                        PlayerMessageScript.SendLapMessage(playerID, CurrentLaptimestring, false, false, 0, true);
                    }
                    _currentBestTime[playerID] = CurrentLapTime;
                    GameManager.Instance.SetCurrentBestLapTime(playerID, CurrentLaptimestring);
                }
            }
            else
            {
                //Check of dit overall snelste level rondtijd
                if (CurrentLapTime < _plrBestLap[playerID])
                {
                    if (isTotalNumberOfPlayersOne)
                    {
                        PlayerMessageScript.SendLapMessage(playerID, CurrentLaptimestring, true, (_plrBestLap[playerID] - CurrentLapTime) < 0, -(_currentBestTime[playerID] - CurrentLapTime));
                    }
                    GameManager.Instance.SetBestLapTime(playerID, CurrentLapTime);
                    _plrBestLap[playerID] = CurrentLapTime;

                    Scene scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
                    PlayerPrefs.SetFloat(scene.name + "_BestLapTime", CurrentLapTime);

                    PlayerMessageScript.SetBestLap(playerID, PlayerMessageScript.ConvertTimeString(_plrBestLap[playerID], true, false));

                    _currentBestTime[playerID] = CurrentLapTime;
                    GameManager.Instance.SetCurrentBestLapTime(playerID, CurrentLaptimestring);
                }
                //Check of de beste rondtijd
                else if (CurrentLapTime < _currentBestTime[playerID])
                {
                    if (isTotalNumberOfPlayersOne)
                    {
                        PlayerMessageScript.SendLapMessage(playerID, CurrentLaptimestring, false, (_currentBestTime[playerID] - CurrentLapTime) < 0, -(_currentBestTime[playerID] - CurrentLapTime));
                    }
                    _currentBestTime[playerID] = CurrentLapTime;
                    GameManager.Instance.SetCurrentBestLapTime(playerID, CurrentLaptimestring);
                }
                else
                {
                    if (isTotalNumberOfPlayersOne)
                    {
                        PlayerMessageScript.SendLapMessage(playerID, CurrentLaptimestring, false, (_currentBestTime[playerID] - CurrentLapTime) < 0, -(_currentBestTime[playerID] - CurrentLapTime));
                    }
                }
            }

        }


        /* Manage Finshed lap difference messages */
        if (GameSetupScript.Instance.GetRaceType() != GameManager.RaceType.Countdown && GameSetupScript.Instance.GetRaceType() != GameManager.RaceType.Training && GameManager.Instance.TotalNumberOfPlayers != 1)
        {
            // Gap to the previous line crosser: previous crossing time minus now, so 50 - 52 = -2
            // s. Each controlled player involved gets the mirrored value.
            int indexInfrontOfCurrentPlayer = GetPlayerIndexInfront(playerID);
            if (indexInfrontOfCurrentPlayer >= 0)
            {
                //difference in time
                float CurrentLapDifferenceInTime = _playerFinishedPreviouslyTime - playerCurrentTime;

                if (GameManager.Instance.IsControlledPlayer(playerID))
                {
                    PlayerMessageScript.SendLapTimeDifferences(playerID, _playerFinishedPreviouslyIndex, CurrentLapDifferenceInTime, CurrentLaptimestring, _playerFinishedPreviouslyDiff, _playerFinishedPreviouslyPreviouslyIndex);
                }
                if (GameManager.Instance.IsControlledPlayer(_playerFinishedPreviouslyIndex))
                {
                    PlayerMessageScript.SendLapTimeDifferences(_playerFinishedPreviouslyIndex, playerID, -CurrentLapDifferenceInTime, _playerFinishedPreviouslyLapTime, _playerFinishedPreviouslyDiff, _playerFinishedPreviouslyPreviouslyIndex);
                }

                _playerFinishedPreviouslyDiff = CurrentLapDifferenceInTime;
                _playerFinishedPreviouslyLapTime = CurrentLaptimestring;
                _playerFinishedPreviouslyPreviouslyIndex = _playerFinishedPreviouslyIndex;
            }
            else
            {
                // When the leader crosses, the chain of gaps restarts.
                _playerFinishedPreviouslyPreviouslyIndex = -1;
                _playerFinishedPreviouslyDiff = -1;
                _playerFinishedPreviouslyLapTime = CurrentLaptimestring;
                PlayerMessageScript.SendLapTimeDifferences(playerID, -1, -1, CurrentLaptimestring, -1, -1);
            }
        }

        ///Safe last player and time
        _playerFinishedPreviouslyIndex = playerID;
        _playerFinishedPreviouslyTime = playerCurrentTime;
        ///----
    }

    public void ResetBestLapTimes()
    {
        // Reloads from PlayerPrefs, where a missing key reads as 0, which is then replaced by
        // 1,000,000 so any lap beats it. Creates the array if it does not exist yet.
        if (_plrBestLap == null)
        {
            _plrBestLap = new float[GameManager.Instance.GetNrofPlayers()];
        }
        for (int i = 0; i < _plrBestLap.Length; i++)
        {
            //Best lap recording
            _plrBestLap[i] = PlayerPrefs.GetFloat(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "_BestLapTime");
            PlayerMessageScript.SetBestLap(i, PlayerMessageScript.ConvertTimeString(_plrBestLap[i], true, false));
            if (_plrBestLap[i] == 0)
                _plrBestLap[i] = 1000000f;
        }
    }
    public int GetPlayerSplineIndex(int playerID)
    {
        return _playerCurrentSplineIndex[playerID];
    }

    public int GetPlayerSubSplineIndex(int playerID)
    {
        return _playerCurrentSubSplineIndex[playerID];
    }

    public float GetCurrentLapTime(int playerID)
    {
        // Same derivation as SetLastLap, live: race time minus the laps already completed.
        float temp = 0f;

        if (_playerLapsArr[playerID].Count > 0)
        {
            for (int j = 0; j < _playerLapsArr[playerID].Count; j++)
            {
                temp += _playerLapsArr[playerID][j];
            }
        }
        return GameManager.Instance.RaceTime - temp;
    }

    public float GetCurrentCountDown(int playerID)
    {
        // Remaining countdown including bonus time, clamped at 0.
        return Math.Max(0, GameManager.Instance.OriginalCountDown - (GameManager.Instance.RaceTime - _TotalCheckpointTime[playerID]));

    }

    /// <summary>
    /// Gets the position and rotation at the start of a race for a single player
    /// </summary>
    /// <param name="PlayerIndex">the player index</param>
    /// <param name="returnPosition">the start position</param>
    /// <param name="returnRotation">the start rotation</param>
    public void GetStartLocation(int PlayerIndex, out Vector3 returnPosition, out Quaternion returnRotation)
    {
        // Spins until a pending pass finishes, so the projections below do not run while a pass is
        // in progress.
        if (_startTracking)
        {
            //cheating with threads but safe
            while (TreadFinished == false)
            {
                Debug.Log("Waiting for Thread in Trackmanager::GetStartLocation");
            }
        }
        // Measures the track on demand while TrackLength still holds -1.
        if (TrackLength < 0)
        {
            TrackLengthSetUp();
        }

        //start locs
        float lateralOffset = 3f;
        float verticalOffset = 2.7f;
        // The grid pairs players into rows of two. With an odd count every index shifts by one,
        // leaving one side of the first row empty: with 5 players, player 0 takes slot 1 (row 1,
        // right) and player 1 takes slot 2 (row 2, left).
        if (GameManager.Instance != null && GameManager.Instance.GetNrofPlayers() % 2 == 1)
        {
            PlayerIndex++;
        }

        int realIndex = PlayerIndex / 2 + 1;

        // Row offset as a percentage: row 2 with 12 m spacing on a 1200 m track is 0.02.
        float BehindFirstPlayer = realIndex * _startPositionDistance / TrackLength;

        int index = -1;

        // Measured from the finish line; reverse races subtract, and the result is then wrapped
        // into 0..1.
        if (GameSetupScript.Instance.ReverseTrack)
        {
            BehindFirstPlayer = _finishLineTrackPos - BehindFirstPlayer;
        }
        else
            BehindFirstPlayer = _finishLineTrackPos + BehindFirstPlayer;
        if (BehindFirstPlayer > 1)
        {
            BehindFirstPlayer--;
        }

        else if (BehindFirstPlayer < 0)
        {
            BehindFirstPlayer++;
        }

        //Find in which spline this percentage is

        for (int j = 0; j < _listOfStartPercentagesSpline.Length; j++)
        {
            // Starts ascend, so the last match is the piece containing the value.
            if (_listOfStartPercentagesSpline[j] < BehindFirstPlayer)
            {
                index = j;
            }
        }
        // Only sub-spline 0 of the piece is sampled.
        SplineResult spRes = _listofSplineComputer[index]._List[0].Evaluate(CalculateLocalPercentage(BehindFirstPlayer, index, 0));
        returnPosition = spRes.position;
        // The slot is raised 2.7 m along the normal and shifted 3 m sideways: even slots go left,
        // odd slots go right.
        returnPosition += spRes.normal * verticalOffset;
        if (PlayerIndex % 2 == 0)
        {
            returnPosition -= spRes.right * lateralOffset;
        }
        else
            returnPosition += spRes.right * lateralOffset;
        returnRotation = spRes.rotation;
        if (GameSetupScript.Instance.ReverseTrack)
        {
            returnRotation.SetLookRotation(-spRes.direction, spRes.normal);
        }
        else
            returnRotation.SetLookRotation(spRes.direction, spRes.normal);
    }


    #region SettingsAndTrack
    /// <summary>
    /// Calculates the track length, not using the middle from the track, it is an estimated guess
    /// </summary>
    private void TrackLengthSetUp()
    {
        ///Checks if track is set to reverse, in that case finishlineposition needs to be at the right position
        if (_trackLengthCalculated)
        {
            return;
        }
        // Makes sure the reverse list is in place before lengths are measured.
        ReverseTrack(GameSetupScript.Instance.ReverseTrack);
        TrackLength = 0f;
        int amountOfPoints = _listofSplineComputer.Length;
        _listOfStartPercentagesSpline = new float[amountOfPoints];
        _listOfLengthsSpline = new float[amountOfPoints];
        for (int i = 0; i < amountOfPoints; i++)
        {
            if (_listofSplineComputer.Length == 0)
            {
                Debug.LogError("No spline parts entered at position " + i);
            }
            else
            {
                // A piece's length is its longest sub-spline.
                float longestLengthSubSpline = _listofSplineComputer[i]._List[0].CalculateLength();
                for (int j = 1; j < _listofSplineComputer[i]._List.Length; j++)
                {
                    float CurrentLength = _listofSplineComputer[i]._List[j].CalculateLength();
                    if (longestLengthSubSpline < CurrentLength)
                    {
                        longestLengthSubSpline = CurrentLength;
                    }
                }
                //calculate track length to the first parent spline point
                _listOfLengthsSpline[i] = longestLengthSubSpline;
                TrackLength += longestLengthSubSpline;
            }

        }
        float com = 0;
        for (int i = 0; i < _listOfStartPercentagesSpline.Length; i++)
        {
            // Example: lengths 300, 500 and 200 give TrackLength 1000 and starts 0, 0.3 and 0.8.
            _listOfStartPercentagesSpline[i] = com / TrackLength;
            com += _listOfLengthsSpline[i];
        }

        //The track is calculated by the start till finish, to get the position of the finishline, calculate the position in reverse
        if (GameSetupScript.Instance.ReverseTrack)
        {
            if (_reversefinishLineposition != null)
                _tempVector = _reversefinishLineposition.transform.position;
            else
                _tempVector = _finishLineposition.transform.position;
            // _finishLineTrackPos still holds -1 here, and ProjectAll_Thread subtracts it, so for
            // a marker at absolute p above 0 both branches land on p. Forward: p + 1 wraps to p,
            // then p - 1 wraps back to p. Reverse: 1 - ((1 - p) - 1) = 1 + p, which wraps to p.
            _finishLineTrackPos = 1 - (ProjectAll_OnlyInStart(ref _tempVector) + _finishLineTrackPos);
        }
        else
        {
            _tempVector = _finishLineposition.transform.position;
            _finishLineTrackPos = ProjectAll_OnlyInStart(ref _tempVector) + _finishLineTrackPos;
        }

        if (_finishLineTrackPos > 1)
        {
            _finishLineTrackPos--;
        }
        else if (_finishLineTrackPos < 0)
        {
            _finishLineTrackPos++;
        }

        _trackLengthCalculated = true;

    }

    public bool isReverseTrack()
    {
        return GameSetupScript.Instance.ReverseTrack;
    }

    /// <summary>
    /// if track is reversed, objects are changed locations
    /// </summary>
    /// <param name="isReverse">is the track reverse</param>
    private void ReverseTrack(bool isReverse)
    {
        // Runs once, since Start and TrackLengthSetUp both call it.
        if (_hasCheckedReverse)
        {
            return;
        }
        if (_hideInReverse != null)
        {
            _hideInReverse.SetActive(!isReverse);
        }
        if (_showInReverse != null)
        {
            _showInReverse.SetActive(isReverse);
        }
        if (isReverse)
        {
            //Change main Spline
            if (_reverseListSet)
            {
                // Reversed races use the reverse piece list for everything after this.
                _listofSplineComputer = _reverseListofSplineComputer;
            }

            // Arrow signs placed by an ObjectController get their y rotation offset negated and a
            // scale offset of (1, 1, -1).
            IEnumerable<GameObject> allObjects = GameObject.FindObjectsOfType<GameObject>().Where(g => g.name.Contains("ArrowSign") && (g.GetComponent<Dreamteck.Splines.ObjectController>() != null));
            Vector3 scaling = new Vector3(1, 1, -1);

            int i = 0;
            foreach (GameObject g in allObjects)
            {
                Dreamteck.Splines.ObjectController objectController = g.GetComponent<Dreamteck.Splines.ObjectController>();
                Vector3 rotations = objectController.rotationOffset;
                Vector3 scales = objectController.scaleOffset;
                rotations.y = -rotations.y;
                objectController.rotationOffset = rotations;
                objectController.applyOffsetRotation = true;
                objectController.scaleOffset = scaling;
                objectController.applyOffsetScale = true;
                Debug.Log("TrackManager|ReverseTrack] Switch1 Arrow " + i);
                i++;
            }

            i = 0;
            // Childless arrow signs and childless BoostPad-tagged objects get a local scale of (1,
            // 1, -1) directly.
            IEnumerable<GameObject> allSingleArrowsObjects = GameObject.FindObjectsOfType<GameObject>().Where(g => g.name.Contains("ArrowSign") && g.transform.childCount == 0);
            foreach (GameObject g in allSingleArrowsObjects)
            {
                g.transform.localScale = scaling;
                Debug.Log("TrackManager|ReverseTrack] Switch2 Arrow " + i);
                i++;
            }

            IEnumerable<GameObject> allSingleBoostPads = GameObject.FindObjectsOfType<GameObject>().Where(g => g.tag.Contains("BoostPad") && g.transform.childCount == 0);
            foreach (GameObject g in allSingleBoostPads)
            {
                g.transform.localScale = scaling;
            }
        }
        _hasCheckedReverse = true;
    }
    #endregion

    /// <summary>
    /// Used for the camera percentage boundaries, to bend the track forward
    /// </summary>
    /// <param name="percentagedifference">the amount in percentage</param>
    /// <param name="playerIndex">the Player index</param>
    /// <returns>the localized forward vector</returns>
    public Vector3 PositionDifferenceOffsetTrackPercentageLastFrame(float percentagedifference, int playerIndex)
    {
        // Stores the request for the worker's next pass and returns the vector between samples
        // computed from an earlier request, so the result trails the request by at least one
        // frame.
        _localClientPlayerIndex = playerIndex;
        _playerOffsetPercentageDifference[playerIndex] = percentagedifference;
        return _playerPositionOffsetPercentage[playerIndex].position - _playerTrackPercentagePosition[playerIndex].position;
    }

    /// <summary>
    /// gets the position with added percentage, used to calculate the localized forward vector for the camera physics
    /// </summary>
    /// <param name="percentagedifference">The percentage to add</param>
    /// <param name="playerIndex">the Player index</param>
    /// <returns></returns>
    public SplineResult ResultOffsetTrackPercentageLastFrame(float percentagedifference, int playerIndex)
    {
        // Same request path as PositionDifferenceOffsetTrackPercentageLastFrame, but returns the
        // whole offset sample.
        _localClientPlayerIndex = playerIndex;
        _playerOffsetPercentageDifference[playerIndex] = percentagedifference;
        return _playerPositionOffsetPercentage[playerIndex];
    }

    /// <summary>
    /// Calculates the top and bottom point of the track, used on the height percentage
    /// </summary>
    private void SetupHeightLimits()
    {
        // Takes 100 samples per sub-spline, at 0, 0.01, … 0.99, and keeps the extreme heights.
        int percision = 100;
        _minTrackHeight = float.PositiveInfinity;
        _maxTrackHeight = float.NegativeInfinity;

        for (int i = 0; i < _listofSplineComputer.Length; i++)  //iterate through the main parent splines
        {
            for (int j = 0; j < _listofSplineComputer[i]._List.Length; j++)  //iterate through the sub splines
            {
                for (int percents = 0; percents < percision; percents++)
                {
                    float height = _listofSplineComputer[i]._List[j].EvaluatePosition((double)percents / percision).y;
                    if (height > _maxTrackHeight)
                    {
                        _maxTrackHeight = height;
                    }
                    if (height < _minTrackHeight)
                    {
                        _minTrackHeight = height;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Gets the height limits of the track
    /// </summary>
    /// <param name="minHeight">the minimum track height</param>
    /// <param name="maxheight">the maximum track height</param>
    public void GetHeightLimits(out float minHeight, out float maxheight)
    {
        minHeight = _minTrackHeight;
        maxheight = _maxTrackHeight;
    }

    /// <summary>
    /// Gets the players percentage over the track
    /// </summary>
    /// <param name="playerID"></param>
    /// <returns></returns>
    public float GetHeightPercentage(int playerID)
    {
        // Example: min 10, max 50 and ship height 30 give 0.5, clamped to 0..1.
        float trackheight = _playerShips[playerID].transform.position.y;
        return Mathf.Clamp01((trackheight - _minTrackHeight) / (_maxTrackHeight - _minTrackHeight));
    }

    public void SpawnCheckpoints()
    {
        // Builds _nextCheckpoint from the setup's checkpoint data plus one trailing empty entry.
        // For each real checkpoint it places the prefab on every sub-spline at that track
        // percentage; at the trailing entry only Positions is stored and the loop returns.
        List<CheckPointsData> CheckPoints = new List<CheckPointsData>();
        for (int i = 0; i < GameSetupScript.Instance.GetCheckpointData().Count() ; i++)
        {
            CheckPoints.Add(GameSetupScript.Instance.GetCheckpointData()[i]);
        }
        CheckPoints.Add(new CheckPointsData());

        _nextCheckpoint = new float[CheckPoints.Count];
        for (int i = 0; i < _nextCheckpoint.Count(); i++ )
        {
            _nextCheckpoint[i] = CheckPoints[i].Positions;
            if(i == _nextCheckpoint.Count() - 1 )
            {
                return;
            }

            List<SplineResult> spline = new List<SplineResult>();
            if (!isReverseTrack())
            {
                CalculatePosByPercentage(_nextCheckpoint[i], ref spline);
            }
            else
                CalculatePosByPercentage(1 - _nextCheckpoint[i], ref spline);

            for (int k = 0; k < spline.Count; k++)
            {
                Vector3 position = new Vector3();

                Vector3 posSplineLayer = spline[k].position + spline[k].normal * 6; // Raycast from 6 units up to avoid clipping below ground
                RaycastHit hitInfo = new RaycastHit();
                // The hit point within 10 units below is used, or the spline point if nothing is
                // hit. Offset.y goes along the normal and Offset.x along the normal crossed with
                // world right.
                if (Physics.Raycast(posSplineLayer, -spline[k].normal, out hitInfo, 10.0f))
                {
                    Vector3 CombinedOffset1 = spline[k].normal * CheckPoints[i].Offset.y;
                    Vector3 CombinedOffset2 = Vector3.Cross(spline[k].normal, Vector3.right);
                    CombinedOffset1 += CombinedOffset2.normalized * CheckPoints[i].Offset.x;

                    position = hitInfo.point + CombinedOffset1;
                }
                else
                {
                    Vector3 CombinedOffset1 = spline[k].normal * CheckPoints[i].Offset.y;
                    Vector3 CombinedOffset2 = Vector3.Cross(spline[k].normal, Vector3.right);
                    CombinedOffset1 += CombinedOffset2.normalized * CheckPoints[i].Offset.x;

                    position = spline[k].position + CombinedOffset1;
                }

                Quaternion rotation = spline[k].rotation;
                if (GameSetupScript.Instance.ReverseTrack)
                {
                    // Reverse races turn the prefab 180° about its local up axis.
                    rotation *= Quaternion.Euler(Vector3.up * 180);
                }

                if (CheckPoints[i].Prefabs != null)
                {
                    // Instantiated only when a prefab is set, and named by checkpoint and
                    // sub-spline index.
                    GameObject checkpointObject = Instantiate(CheckPoints[i].Prefabs, position, rotation);
                    checkpointObject.transform.name = "Checkpoint_" + i +"_"+ k;
                }
            }
        }
    }

    public bool HasFinished(int playerID)
    {
        return _hasPlayerFinished[playerID];
    }

    private void ReadyToFinish(int playerID)
    {
        // Offline this does nothing.
        if (GameSetupScript.Instance.OnlineMode)
        {
            GameSparksMessages.Instance.SendReadyToFinish(playerID);
        }
    }

    public bool IsReadyToFinishOrFinshed(int playerID)
    {
        // With 3 laps and 3 checkpoints, true at 2 laps with 2 or more checkpoints, or at 3 laps.
        if (_elapsedLaps[playerID] == (_lapCount - 1) && _nrCheckpointsTriggered_THREAD[playerID] >= (_nrOfCheckpoints - 1))
        {
            return true;
        }
        else if (_elapsedLaps[playerID] == _lapCount)
        {
            return true;
        }
        return false;
    }

    public void CheckCloseCallAchievement()
    {
        if (_finishList.Length > 1 && GameManager.Instance.IsControlledPlayer(_finishList[0])) // a race alone has no runner-up
        {
            GameManager.PlayerData player = GameManager.Instance.GetPlayerdata(_finishList[0]);
            GameManager.PlayerData secondPlayer = GameManager.Instance.GetPlayerdata(_finishList[1]);
            // Unlocks the achievement when the controlled winner and the runner-up finish within
            // 0.5 s total time.
            if (Mathf.Abs(secondPlayer.TotalTimeSeconds - player.TotalTimeSeconds) < 0.5)
            {
                AchievementManager.UnlockAchievement(Achievement.WonRaceHalfSecondAhead);
            }
        }
    }

    private void CheckMinSpeedAchievement(int playerID)
    {
        // Only for controlled players whose ship never dropped below the achievement speed.
        if (GameManager.Instance.IsControlledPlayer(playerID))
        {
            VehicleVisuals vehicleVisuals = ObjectManager.Instance.AllPlayerShips[playerID].GetComponent<VehicleVisuals>();
            if (!vehicleVisuals.HasGoneBelowMinimumAchievementSpeed())
            {
                AchievementManager.UnlockAchievement(Achievement.SpeedStayedAbove400);
            }
        }
    }

    private void CrossedFinishlineQuickRace(int playerID)
    {
        // Controlled players only. The first-race achievement is not unlocked in the scene named
        // Tutorial; the no-death and no-damage achievements follow the player's stats.
        if (GameManager.Instance.IsControlledPlayer(playerID))
        {
            if (!UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("Tutorial"))
            {
                AchievementManager.UnlockAchievement(Achievement.FirstRaceFinished);
            }
            if (GameManager.Instance.GetPlayerdata(playerID).Deaths <= 0)
            {
                AchievementManager.UnlockAchievement(Achievement.DidNotDie);
            }
            if (GameManager.Instance.GetPlayerdata(playerID).totalDamage == 0)
            {
                AchievementManager.UnlockAchievement(Achievement.DidNotTakeDamage);
            }
        }
    }
}

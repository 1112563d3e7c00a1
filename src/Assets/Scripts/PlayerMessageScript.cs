/*
 * Drives the per-player on-screen race text: a pre-race countdown played through a
 * PlayableDirector, a queue of timed messages that each play a timeline on one player's message
 * field, and running lap, best-lap and best-distance labels. Other scripts register each player's
 * TextMeshPro fields through the static Add*TextField methods, and InitialiseArrays sizes the
 * shared arrays by player count before anything is stored. Start copies inspector settings into
 * static fields so the static Send* methods can build DisplayMessages without an instance. Senders
 * append to the static queue through AddMessage, which expires older entries for the same player.
 * Every unpaused frame after the countdown, Update walks the queue, shows or expires entries, and
 * refreshes each controlled player's race clock.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class PlayerMessageScript : MonoBehaviour
{
    /// <summary>
    /// Start replaces this with (0, 100, 0) when more than two players race, together with a
    /// smaller lap font.
    /// </summary>
    [SerializeField]
    private Vector3 _lapMessagePosition;
    [SerializeField]
    private Vector3 _defaultMessagePosition;
    /// <summary>
    /// Copied into the static _lMessageColor in Start; lap messages use it both as text colour and
    /// as the colour of the lap time.
    /// </summary>
    [SerializeField]
    private Color _lapMessageColor;
    [SerializeField]
    private Color _lapOutlineColor;
    [SerializeField]
    private Color _slowLapMessageColor;
    [SerializeField]
    private Color _slowLapOutlineColor;
    [SerializeField]
    private Color _fastLapMessageColor;
    [SerializeField]
    private Color _fastLapOutlineColor;
    [SerializeField]
    private Color _bestLapMessageColor;
    [SerializeField]
    private Color _bestLapOutlineColor;
    [SerializeField]
    private Color _defaultMessageColor;
    [SerializeField]
    private Color _defaultMessageOutlineColor;
    /// <summary>
    /// Static mirrors of the inspector values, filled in Start so the static senders can use them.
    /// Until the first Start runs they hold zeroed defaults, and afterwards they keep whatever the
    /// last Start copied, even across scenes.
    /// </summary>
    private static Vector3 _lMessagePos;
    private static Vector3 _defaultStaticMessagePosition;
    private static Color _lMessageColor;
    private static Color _lOutlineColor;
    private static Color _defaultStaticColor;
    /// <summary>
    /// Declared as Color32, so the Color fields assigned to it and read from it convert implicitly.
    /// </summary>
    private static Color32 _defaultStaticOurtlineColor;
    private static Color _staticSlowLapMessageColor;
    private static Color _staticSlowLapOutlineColor;
    private static Color _staticFastLapMessageColor;
    private static Color _staticFastLapOutlineColor;
    private static Color _staticBestLapMessageColor;
    private static Color _staticBestLapOutlineColor;
    /// <summary>
    /// Per-player outline colour: AddMessageTextField stores the field's original outline here, and
    /// ClearMessageForAll resets the entry.
    /// </summary>
    private static Color[] _messageOutlineList;
    [HeaderAttribute("UI Settings")]
    [SerializeField]
    private int _defaultMessageFontSize = 80;

    /// <summary>
    /// Not serialized despite the header. Start adds COUNTDOWNOFFSET, so the default gives 2 + 3 =
    /// 5 countdown ticks.
    /// </summary>
    [HeaderAttribute("Race Settings")]
    private int _countDownFrom = 3;

    private string _raceReadyMessage = "get ready!";
    private string _raceStartMessage = "Graviate!";
    /// <summary>
    /// Win and lose texts; Start picks one lose text per race type into the static
    /// _raceLoseMessage.
    /// </summary>
    private string _raceWinMessageText = "1st place!";
    private string _raceSingleLoseMessageText = "You lose!";
    private string _raceCountDownLoseMessageText = "Out of time!";
    private string _raceDeathMatchLoseMessageText = "You have been eliminated";
    [HeaderAttribute("Lap Message Config")]
    [SerializeField]
    private float _lapDisplayTime = 2f;
    [SerializeField]
    private int _lapMessageFontSize = 48;

    public static NetworkRaceManager NetworkRaceManager;

    public static bool StartOnlineRace = false;

    private static bool OnineAllCOnnected = false;

    public partial class DisplayMessages
    {
        /// <summary>
        /// One queued message for a single player, holding the main text plus optional lap-time and
        /// time-difference texts, each with its own colour.
        /// </summary>
        public Color Color;
        public Color32 OutlineColor;
        public Color LapTimeColor;
        public Color LapTimeDiffColor;
        public Vector3 Position;
        public string Message;
        public string PlayerKill;
        /// <summary>
        /// Seconds the entry stays up. A value of 0 makes Update write the text at once, before any
        /// timeline starts. When the timeline starts, Update replaces this with the timeline's
        /// duration.
        /// </summary>
        public float MessageDisplayTime;
        /// <summary>
        /// Seconds since the entry's timeline started. It stays exactly 0 until the first
        /// processing frame, which is how Update detects a new entry. AddMessage sets it to
        /// MessageDisplayTime to make the entry expire.
        /// </summary>
        public float Timer;
        public int PlayerNumber;
        public int FontSize;
        /// <summary>
        /// Index into _timelineArray. Lap messages use 2, death and checkpoint messages use 3, and
        /// the other senders use 0 unless a value is passed.
        /// </summary>
        public int TimeLineIndex;
        /// <summary>
        /// When true, the entry owns the lap-time and time-difference fields: it writes them and
        /// clears them on expiry.
        /// </summary>
        public bool LapTimeAdded;
        public string LapTime;
        public string LapTimeDiff;
    }


    /// <summary>
    /// Queue shared by all players and walked in insertion order. Several entries for one player
    /// can coexist while older ones wait to be expired.
    /// </summary>
    private static List<DisplayMessages> _messageDisplayList = new List<DisplayMessages>();
    /// <summary>
    /// Entries are removed after the walk, because removing from a List inside its own foreach
    /// throws InvalidOperationException.
    /// </summary>
    private List<DisplayMessages> _deleteMessageList = new List<DisplayMessages>();
    private static float _raceTime = 0;

    private static TextMeshProUGUI[] _bestLapList;
    private static TextMeshProUGUI[] _lastLapList;
    private static TextMeshProUGUI[] _bestDistanceList;

    private static TextMeshProUGUI[] _messageTextFields;
    private static TextMeshProUGUI[] _messageTimeTextFields;
    private static TextMeshProUGUI[] _messageTimeDiffTextFields;

    private static UnityEngine.Playables.PlayableDirector[] _messageTextFieldsDirector;

    private static TextMeshProUGUI[] _timeTextFields;

    /// <summary>
    /// Seconds since the last countdown tick. It is reset to 0 at each tick.
    /// </summary>
    private float _startMessageDisplayTimer = 0f;
    private int _countDownValue = 0;
    /// <summary>
    /// Countdown ticks done so far, compared against _countDownValue.
    /// </summary>
    private int _countDownStartValue = 0;
    private const int COUNTDOWNOFFSET = 2; //including get ready
    /// <summary>
    /// While true, Update runs only the countdown branch. Update sets it false after the last tick,
    /// which hands control to the message queue.
    /// </summary>
    public static bool StartCountdown { get; set; }
    /// <summary>
    /// Latch set once the ready time has elapsed. Before it, the first tick waits longer than 2
    /// seconds; after it, ticks come every time the timer passes 1 second.
    /// </summary>
    private bool _firstTreshhold = false;

    private static int _defaultStaticFontSize;

    private static string _raceWinMessage;
    private static string _raceLoseMessage;

    private static float DEFAULTMESSAGEDISPLAYTIME = 1f;
    private static float DEFAULTREADYDISPLAYTIME = 2f;
    private static float DEFAULTCAMDIPLAYTIME = 4f;
    private static int _lFontSize;
    private static float _lDisplayTime;
    /// <summary>
    /// Serves both as the display time of lap-difference messages and as the cutoff in
    /// SendLapTimeDifferences for attaching a winner's difference.
    /// </summary>
    private static float _lapDifferenceDisplayTime = 6f;

    private bool _readyMessagePlayed = false;
    private int _nrOfPLayers;
    /// <summary>
    /// Maximum number of name characters kept by ShortName before it appends a dot.
    /// </summary>
    private const int _maxLengthName = 6;

    /// <summary>
    /// Runs whenever Unity creates the component. It resets StartCountdown and gives every array
    /// eight slots until InitialiseArrays replaces them with arrays sized by the real player count.
    /// </summary>
    public PlayerMessageScript()
    {
        StartCountdown = false;
        _bestLapList = new TextMeshProUGUI[8];
        _lastLapList = new TextMeshProUGUI[8];
        _messageTextFields = new TextMeshProUGUI[8];
        _messageTextFieldsDirector = new UnityEngine.Playables.PlayableDirector[8];
        _messageTimeTextFields = new TextMeshProUGUI[8];
        _messageTimeDiffTextFields = new TextMeshProUGUI[8];
        _timeTextFields = new TextMeshProUGUI[8];
        _messageOutlineList = new Color[8];
    }

    /// <summary>
    /// Clears the guard so that the first InitialiseArrays call after Awake allocates fresh arrays
    /// for this scene's player count. That call may come from a registration method or from Start;
    /// later calls keep the registered fields.
    /// </summary>
    private void Awake()
    {
        _areArraysInitialised = false;
    }

    /// <summary>
    /// Clears the guard again so that the next scene reallocates instead of reusing arrays that
    /// hold destroyed fields.
    /// </summary>
    private void OnDestroy()
    {
        _areArraysInitialised = false;
    }

    /// <summary>
    /// Plays the pre-race countdown timeline. Update pauses it while the game is paused and replays
    /// it to resume.
    /// </summary>
    [SerializeField]
    UnityEngine.Playables.PlayableDirector _countdownDirector;
    [SerializeField]
    UnityEngine.Playables.PlayableAsset[] _timelineArray;

    public static bool EnableTutorial = false;
    /// <summary>
    /// Static guard for InitialiseArrays. It is shared by every instance and static caller.
    /// </summary>
    private static bool _areArraysInitialised = false;

    // Use this for initialization
    void Start()
    {
        // With more than two local players the lap messages get a smaller font and a higher
        // position before these values are copied to the statics below.
        if (GameManager.Instance.NumberOfPlayers > 2)
        {
            _lapMessageFontSize = 12;
            _lapMessagePosition = new Vector3(0, 100, 0);
        }

        // Total ticks Update counts through; for example 2 + 3 = 5.
        _countDownValue = COUNTDOWNOFFSET + _countDownFrom;

        // Static senders read these copies. A message built before this Start runs gets the
        // previous values, or zeroed ones.
        _lFontSize = _lapMessageFontSize;
        _lMessagePos = _lapMessagePosition;
        _lMessageColor = _lapMessageColor;
        _staticSlowLapMessageColor = _slowLapMessageColor;
        _staticSlowLapOutlineColor = _slowLapOutlineColor;
        _staticFastLapMessageColor = _fastLapMessageColor;
        _staticFastLapOutlineColor = _fastLapOutlineColor;
        _staticBestLapMessageColor = _bestLapMessageColor;
        _staticBestLapOutlineColor = _bestLapOutlineColor;
        _lDisplayTime = _lapDisplayTime;
        _lOutlineColor = _lapOutlineColor;
        _defaultStaticColor = _defaultMessageColor;
        _defaultStaticMessagePosition = _defaultMessagePosition;
        _defaultStaticFontSize = _defaultMessageFontSize;
        _defaultStaticOurtlineColor = _defaultMessageOutlineColor;

        // Race types without a case leave _raceLoseMessage at its previous static value, which is
        // null on the first run.
        switch (GameManager.Instance.CurrentRaceType)
        {
            case GameManager.RaceType.Single: _raceLoseMessage = _raceSingleLoseMessageText; break;

            case GameManager.RaceType.DeathRace: _raceLoseMessage = _raceDeathMatchLoseMessageText; break;

            case GameManager.RaceType.Training: _raceLoseMessage = _raceSingleLoseMessageText; break;

            case GameManager.RaceType.Countdown: _raceLoseMessage = _raceCountDownLoseMessageText; break;
        }
        _raceWinMessage = _raceWinMessageText;

        // Returns early if a registration method already allocated the arrays after Awake, so
        // fields registered earlier are kept.
        InitialiseArrays();
        _nrOfPLayers = GameManager.Instance.TotalNumberOfPlayers;
        // Only logs. The loops in Update and ClearMessageForAll then run zero times.
        if (_nrOfPLayers < 0)
        {
            Debug.LogError("PlayerMessageScript.Start()._nrOfPlayers<0");
        }
        // Reset on every Start. Another script must set it after this point for the tutorial texts
        // to appear.
        EnableTutorial = false;
    }

    /// <summary>
    /// Allocates every per-player UI array at TotalNumberOfPlayers slots, but only once per guard
    /// reset. Each registration and label setter calls it first, so whichever call comes first
    /// allocates. Without the guard, a later call would replace the arrays and drop the fields
    /// already stored.
    /// </summary>
    private static void InitialiseArrays()
    {
        if (_areArraysInitialised)
        {
            return;
        }
        _bestLapList = new TextMeshProUGUI[GameManager.Instance.TotalNumberOfPlayers];
        _lastLapList = new TextMeshProUGUI[GameManager.Instance.TotalNumberOfPlayers];
        // Besides this allocation, only AddBestDistanceTextField and SetBestDistance use this
        // array; the constructor does not create it.
        _bestDistanceList = new TextMeshProUGUI[GameManager.Instance.TotalNumberOfPlayers];
        _messageTextFields = new TextMeshProUGUI[GameManager.Instance.TotalNumberOfPlayers];
        _messageTextFieldsDirector = new UnityEngine.Playables.PlayableDirector[GameManager.Instance.TotalNumberOfPlayers];
        _messageTimeTextFields = new TextMeshProUGUI[GameManager.Instance.TotalNumberOfPlayers];
        _messageTimeDiffTextFields = new TextMeshProUGUI[GameManager.Instance.TotalNumberOfPlayers];
        _timeTextFields = new TextMeshProUGUI[GameManager.Instance.TotalNumberOfPlayers];
        _messageOutlineList = new Color[GameManager.Instance.TotalNumberOfPlayers];
        _areArraysInitialised = true;
    }

    // Update is called once per frame
    void Update()
    {
        // While paused, the whole update is skipped; only a running countdown is paused.
        if (!GameManager.Instance.GameIsPaused)
        {
            if (StartCountdown)
            {
                if (!GameManager.Instance.GameIsStarted)
                {
                    // The timer is 0 on the first countdown frame and on the frame after each tick
                    // reset, so Play is issued then. Play is also issued when the pause branch has
                    // left the director paused.
                    if (_startMessageDisplayTimer <= 0 || _countdownDirector.state == UnityEngine.Playables.PlayState.Paused)
                    {
                        _countdownDirector.Play();
                    }
                }

                _startMessageDisplayTimer += Time.deltaTime;

                // Worked example with a countdown of 5: tick 1 fires just after 2 seconds, because
                // 2 > 1 holds at the same moment. Ticks 2, 3 and 4 follow about every second, and
                // tick 4 (equal to 5 − 1) starts the race. Tick 5 falls into the else branch and
                // ends the countdown.
                if (_startMessageDisplayTimer > DEFAULTREADYDISPLAYTIME)
                {
                    _firstTreshhold = true;
                }

                if (_startMessageDisplayTimer > DEFAULTMESSAGEDISPLAYTIME && _firstTreshhold)
                {
                    _startMessageDisplayTimer = 0f;
                    _countDownStartValue++;
                    if (_countDownStartValue < _countDownValue)
                    {
                        if (_countDownStartValue == _countDownValue - 1)
                        {
                            // Race start: gameplay is enabled, reverb is turned down, and an
                            // achievement is recorded. The level index comes from matching the
                            // active scene name to a BuildName, and FindIndex gives −1 when
                            // nothing matches.
                            GameManager.Instance.GameIsStarted = true;
                            AudioManager.Instance.setReverbVolume(0f);
                            if (LevelDatabase.Instance != null)
                            {
                                AchievementManager.StartedRace(GameManager.Instance.CurrentRaceType, LevelDatabase.Instance.LevelDataList.FindIndex(x => x.BuildName.Equals(SceneManager.GetActiveScene().name)));
                            }
                        }
                    }
                    else
                    {
                        StartCountdown = false;
                    }
                }
                else if (!_firstTreshhold && !_readyMessagePlayed)
                {
                    AudioManager.Instance.PlayCountdownSound();
                    _readyMessagePlayed = true;
                }
            }
            else   //normal race functionality
            {
                if (_messageDisplayList.Count > 0)
                {
                    foreach (var displayMessage in _messageDisplayList)
                    { 
                        // Immediate path for entries with display time 0 on an empty field. The
                        // text is shown without a timeline. On the next frame the field is no
                        // longer empty, so the entry moves to the else branch, where it gets its
                        // timeline and expiry.
                        if (displayMessage.MessageDisplayTime == 0f && _messageTextFields[displayMessage.PlayerNumber].text == string.Empty)
                        {
                            if (_messageTextFields[displayMessage.PlayerNumber] == null)
                            {
                                Debug.LogError("PlayerMessageScript|Update]: playerNumber" + displayMessage.PlayerNumber);
                            }
                            _messageTextFields[displayMessage.PlayerNumber].fontSize = displayMessage.FontSize;
                            _messageTextFields[displayMessage.PlayerNumber].color = displayMessage.Color;
                            _messageTextFields[displayMessage.PlayerNumber].outlineColor = displayMessage.OutlineColor;
                            _messageTextFields[displayMessage.PlayerNumber].text = displayMessage.Message;
                            // The message string is also handed to the localization component as
                            // its term, and the text is formatted again afterwards to fill the {0}
                            // slot with PlayerKill.
                            _messageTextFields[displayMessage.PlayerNumber].GetComponent<I2.Loc.Localize>().SetTerm(displayMessage.Message);
                            if (displayMessage.PlayerKill != null && displayMessage.PlayerKill != string.Empty)
                            {
                                _messageTextFields[displayMessage.PlayerNumber].text = string.Format(_messageTextFields[displayMessage.PlayerNumber].text, displayMessage.PlayerKill);
                            }

                            if (displayMessage.LapTimeAdded)
                            {
                                _messageTimeTextFields[displayMessage.PlayerNumber].color = displayMessage.LapTimeColor;
                                _messageTimeTextFields[displayMessage.PlayerNumber].outlineColor = displayMessage.OutlineColor;
                                _messageTimeTextFields[displayMessage.PlayerNumber].text = displayMessage.LapTime;
                                _messageTimeDiffTextFields[displayMessage.PlayerNumber].color = displayMessage.LapTimeDiffColor;
                                _messageTimeDiffTextFields[displayMessage.PlayerNumber].outlineColor = displayMessage.OutlineColor;
                                _messageTimeDiffTextFields[displayMessage.PlayerNumber].text = displayMessage.LapTimeDiff;
                            }
                        }
                        else
                        {
                            // First processing frame of the entry. The director is stopped before
                            // its asset is swapped, so the new timeline starts from the beginning.
                            // Each output whose stream name contains "Animation Track" is bound to
                            // this player's message object, so the timeline animates that player's
                            // text.
                            if (displayMessage.Timer == 0f)
                            {
                                _messageTextFieldsDirector[displayMessage.PlayerNumber].Stop();
                                _messageTextFieldsDirector[displayMessage.PlayerNumber].playableAsset = _timelineArray[displayMessage.TimeLineIndex];
                                string binding = "Animation Track";
                                foreach (var pb in _messageTextFieldsDirector[displayMessage.PlayerNumber].playableAsset.outputs)
                                {
                                    if (pb.streamName.Contains(binding))
                                    { 
                                        _messageTextFieldsDirector[displayMessage.PlayerNumber].SetGenericBinding(pb.sourceObject, _messageTextFields[displayMessage.PlayerNumber].gameObject);
                                    }
                                }
                                _messageTextFieldsDirector[displayMessage.PlayerNumber].Play();
                                // Duration is a double on PlayableDirector. Whatever display time
                                // the sender passed is replaced here.
                                displayMessage.MessageDisplayTime = (float)_messageTextFieldsDirector[displayMessage.PlayerNumber].duration;
                            }
                            displayMessage.Timer += Time.deltaTime;
                            if (displayMessage.Timer < displayMessage.MessageDisplayTime)
                            {
                                // Writes the text when the field is empty. This happens on the
                                // first frame of an entry, or after an older entry for the same
                                // player cleared the field earlier in this same walk.
                                if (_messageTextFields[displayMessage.PlayerNumber].text == string.Empty)
                                {
                                    _messageTextFields[displayMessage.PlayerNumber].fontSize = displayMessage.FontSize;
                                    _messageTextFields[displayMessage.PlayerNumber].color = displayMessage.Color;
                                    _messageTextFields[displayMessage.PlayerNumber].outlineColor = displayMessage.OutlineColor;
                                    _messageTextFields[displayMessage.PlayerNumber].text = displayMessage.Message;
                                    _messageTextFields[displayMessage.PlayerNumber].GetComponent<I2.Loc.Localize>().SetTerm(displayMessage.Message);
                                    if (displayMessage.PlayerKill != string.Empty)
                                    {
                                        _messageTextFields[displayMessage.PlayerNumber].text = string.Format(_messageTextFields[displayMessage.PlayerNumber].text, displayMessage.PlayerKill);
                                    }

                                    if (displayMessage.LapTimeAdded)
                                    {
                                        _messageTimeTextFields[displayMessage.PlayerNumber].color = displayMessage.LapTimeColor;
                                        _messageTimeTextFields[displayMessage.PlayerNumber].outlineColor = displayMessage.OutlineColor;
                                        _messageTimeTextFields[displayMessage.PlayerNumber].text = displayMessage.LapTime;
                                        _messageTimeDiffTextFields[displayMessage.PlayerNumber].color = displayMessage.LapTimeDiffColor;
                                        _messageTimeDiffTextFields[displayMessage.PlayerNumber].outlineColor = displayMessage.OutlineColor;
                                        _messageTimeDiffTextFields[displayMessage.PlayerNumber].text = displayMessage.LapTimeDiff;
                                    }
                                }
                                // Picks up a difference that AddTimeDiff attached after the entry
                                // was already showing, as long as the difference field is still
                                // empty.
                                if (_messageTimeDiffTextFields[displayMessage.PlayerNumber].text == string.Empty)
                                {
                                    _messageTimeDiffTextFields[displayMessage.PlayerNumber].color = displayMessage.LapTimeDiffColor;
                                    _messageTimeDiffTextFields[displayMessage.PlayerNumber].outlineColor = displayMessage.OutlineColor;
                                    _messageTimeDiffTextFields[displayMessage.PlayerNumber].text = displayMessage.LapTimeDiff;
                                }
                            }
                            else
                            {
                                // Expiry. The lap-time fields are cleared only if this entry
                                // filled them, and the entry is queued for removal after the walk.
                                _messageTextFields[displayMessage.PlayerNumber].text = string.Empty;
                                if (displayMessage.LapTimeAdded)
                                {
                                    _messageTimeTextFields[displayMessage.PlayerNumber].text = string.Empty;
                                    _messageTimeDiffTextFields[displayMessage.PlayerNumber].text = string.Empty;
                                }

                                _deleteMessageList.Add(displayMessage);
                            }
                        }
                    }

                    foreach (var messageToDelete in _deleteMessageList)
                    {
                        _messageDisplayList.Remove(messageToDelete);
                    }

                    _deleteMessageList.Clear();
                }
                else  //no messages in queue
                {
                    // With an empty queue, every controlled player's message field is reset to the
                    // default colour and size each frame, as soon as it holds any text.
                    ClearMessageForAll();
                }

                // The race clock is refreshed for each controlled player: Countdown races show the
                // remaining countdown time, all other race types show the current lap time, both
                // as mm:ss.fff.
                _raceTime = GameManager.Instance.RaceTime;
                for (int i = 0; i < _nrOfPLayers; i++)
                {
                    if (GameManager.Instance.IsControlledPlayer(i))
                    {
                        if (GameManager.Instance.CurrentRaceType == GameManager.RaceType.Countdown)
                        {
                            _timeTextFields[i].text = ConvertTimeString(ObjectManager.Instance.RaceTrackManager.GetCurrentCountDown(i));
                        }
                        else
                        {
                            _timeTextFields[i].text = ConvertTimeString(ObjectManager.Instance.RaceTrackManager.GetCurrentLapTime(i));
                        }
                    }
                }
            }
        }
        else  //game is paused
        {
            if (StartCountdown)
            {
                // Only the countdown director is paused; queued message timelines are left as they
                // are.
                _countdownDirector.Pause();
            }
        }
    }

    /// <summary>
    /// Resets each controlled player's message, time and difference fields when the message field
    /// is non-empty, and restores the default colour, size and stored outline entry.
    /// </summary>
    private void ClearMessageForAll()
    {
        for (int i = 0; i < _nrOfPLayers; i++)
        {
            if (GameManager.Instance.IsControlledPlayer(i))
            {
                if (_messageTextFields[i].text.Length > 0)
                {
                    _messageTextFields[i].text = string.Empty;
                    _messageTextFields[i].color = _defaultStaticColor;
                    _messageTextFields[i].fontSize = _defaultStaticFontSize;
                    _messageTimeTextFields[i].text = string.Empty;
                    _messageTimeDiffTextFields[i].text = string.Empty;
                    _messageOutlineList[i] = _defaultMessageOutlineColor;
                }
            }
        }
    }

    /// <summary>
    /// Attaches a difference text to the oldest queued entry for the player, which is the one Find
    /// returns first. It does nothing if that player has no entry. A null colour gives green.
    /// Update shows the text once the difference field is empty.
    /// </summary>
    public static void AddTimeDiff(int playerID, string message, object messageColor)
    {
        var displayMessage = _messageDisplayList.Find(x => x.PlayerNumber == playerID);
        if (displayMessage != null)
        {
            displayMessage.LapTimeDiff = message;

            if (messageColor != null)
            {
                displayMessage.LapTimeDiffColor = (Color)messageColor;
            }
            else
            {
                displayMessage.LapTimeDiffColor = Color.green;
            }
        }
    }

    /// <summary>
    /// Builds one message and queues it, returning it so the caller can later pass it to
    /// RemoveMessageFromQueue. Because &amp;&amp; binds tighter than ||, null is returned for
    /// non-controlled players and for finished players unless isFinishMessage is set. The optional
    /// colours and position are typed object so that null means "use the default". A non-null value
    /// must be a boxed Color (or Vector3 for position); anything else throws InvalidCastException
    /// when unboxed.
    /// </summary>
    public static DisplayMessages SendMessageToPlayer(int playerID, string message, object messageColor, object outlineColor, object position,
        int fontSize = 0, float messageDisplayTime = -1, string playerKill = "", int timeLineIndex = 0, 
        bool laptimeAdded = false, string lapTime = "", object laptimeColor=null, string lapTimeDiff="", object lapTimeDiffColor=null,bool isFinishMessage=false)
    {
        if (!GameManager.Instance.IsControlledPlayer(playerID) || ObjectManager.Instance.AllPlayerVehicleBehaviour[playerID].HasFinished() && !isFinishMessage)
        {
            return null;
        }

        DisplayMessages displayMessage = new DisplayMessages();
        displayMessage.Message = message;
        displayMessage.PlayerNumber = playerID;
        displayMessage.Timer = 0f;

        // An empty playerKill leaves the field null, and the immediate path in Update then skips
        // the formatting step.
        if (playerKill != string.Empty)
        {
            displayMessage.PlayerKill = playerKill;
        }

        if (position != null)
        {
            displayMessage.Position = (Vector3)position;
        }
        else
        {
            displayMessage.Position = _defaultStaticMessagePosition;
        }

        // A font size of 0 selects the default size.
        if (fontSize != 0)
        {
            displayMessage.FontSize = fontSize;
        }
        else
        {
            displayMessage.FontSize = _defaultStaticFontSize;
        }

        if (messageColor != null)
        {
            displayMessage.Color = (Color)messageColor;
        }
        else
        {
            displayMessage.Color = _defaultStaticColor;
        }
        if (outlineColor != null)
        {
            displayMessage.OutlineColor = (Color)outlineColor;
        }
        else
        {
            displayMessage.OutlineColor = _defaultStaticOurtlineColor;
        }

        // Only the exact value −1 selects the default time. Update later replaces the time with
        // the timeline duration anyway.
        if (messageDisplayTime == -1)
        {
            displayMessage.MessageDisplayTime = DEFAULTMESSAGEDISPLAYTIME;
        }
        else
        {
            displayMessage.MessageDisplayTime = messageDisplayTime;
        }

        displayMessage.TimeLineIndex = timeLineIndex; 
        displayMessage.LapTimeAdded = laptimeAdded;
        displayMessage.LapTime = lapTime;
        displayMessage.LapTimeDiff = lapTimeDiff;
        if (laptimeColor != null)
        {
            displayMessage.LapTimeColor = (Color)laptimeColor;
        }
        else
        {
            // Lap-time and difference colours fall back to grey when not given.
            displayMessage.LapTimeColor = Color.grey;
        }
        if (lapTimeDiffColor != null)
        {
            displayMessage.LapTimeDiffColor = (Color)lapTimeDiffColor;
        }
        else
        {
            displayMessage.LapTimeDiffColor = Color.grey;
        }

        // Expires any older entries for the same player before this one is added.
        AddMessage(displayMessage);
        return displayMessage;
    }

    //end on race
    public static void SendWinMessage(int player, int timeLineIndex = 0)
    {
        // Queues a win message only for the given player, and only if that player is controlled.
        // It uses display time 0 so the text appears immediately. OutlineColor stays
        // default(Color32), with all components zero, and the finished check in
        // SendMessageToPlayer does not apply.
        for (int i = 0; i < GameManager.Instance.TotalNumberOfPlayers; i++)
        {
            if (!GameManager.Instance.IsControlledPlayer(i))
            {
                continue;
            }
            DisplayMessages displayMessage = new DisplayMessages();
            // In tutorial mode the completion text replaces the race win text.
            if (EnableTutorial)
            {
                if (i == player)
                {
                    displayMessage.Message = "Tutorial completed";
                    displayMessage.PlayerNumber = i;
                    displayMessage.Timer = 0f;

                    displayMessage.MessageDisplayTime = 0f;

                    displayMessage.Color = _defaultStaticColor;
                    displayMessage.FontSize = _defaultStaticFontSize;
                    displayMessage.Position = _defaultStaticMessagePosition;
                    displayMessage.TimeLineIndex = timeLineIndex;
                    AddMessage(displayMessage);
                }
            }
            else
            {
                if (i == player)
                {
                    displayMessage.Message = _raceWinMessage;
                    displayMessage.PlayerNumber = i;
                    displayMessage.Timer = 0f;

                    displayMessage.MessageDisplayTime = 0f;

                    displayMessage.Color = _defaultStaticColor;
                    displayMessage.FontSize = _defaultStaticFontSize;
                    displayMessage.Position = _defaultStaticMessagePosition;
                    displayMessage.TimeLineIndex = timeLineIndex;
                    AddMessage(displayMessage);
                }
            }
        }
    }

    //end on race
    public static void SendFailMessage(int player)
    {
        // Red lose text for the race type chosen in Start. The 3-second time is replaced by the
        // timeline duration once it plays.
        SendMessageToPlayer(player, _raceLoseMessage, Color.red, _staticBestLapOutlineColor, _defaultStaticMessagePosition, _defaultStaticFontSize, 3f);
    }

    //end on race
    public static void NetworkWinMessage()
    {
        // Always targets player slot 1's fields and goes straight to AddMessage, skipping the
        // controlled and finished checks.
        DisplayMessages displayMessage = new DisplayMessages();
        displayMessage.Message = _raceWinMessage;
        displayMessage.PlayerNumber = 1;
        displayMessage.Timer = 0f;

        displayMessage.MessageDisplayTime = 0f;

        displayMessage.Color = _defaultStaticColor;
        displayMessage.FontSize = _defaultStaticFontSize;
        displayMessage.Position = _defaultStaticMessagePosition;

        AddMessage(displayMessage);
    }

    //end on race
    public static void NetworkLoseMessage()
    {
        // Same as NetworkWinMessage but with the lose text, also fixed to slot 1.
        DisplayMessages displayMessage = new DisplayMessages();
        displayMessage.Message = _raceLoseMessage;
        displayMessage.PlayerNumber = 1;
        displayMessage.Timer = 0f;

        displayMessage.MessageDisplayTime = 0f;

        displayMessage.Color = _defaultStaticColor;
        displayMessage.FontSize = _defaultStaticFontSize;
        displayMessage.Position = _defaultStaticMessagePosition;

        AddMessage(displayMessage);
    }

    /// <summary>
    /// Drops every queued entry without touching the text fields. Update's empty-queue branch
    /// clears the fields on the next unpaused frame after the countdown.
    /// </summary>
    public static void ClearMessageList()
    {
        _messageDisplayList.Clear();
    }

    /// <summary>
    /// Pre-empts existing entries for the same player by setting each Timer to its display time. On
    /// the next Update that Timer exceeds the limit, so the entry is cleared and removed. The new
    /// entry comes later in the list and is shown in the same walk.
    /// </summary>
    private static void AddMessage(DisplayMessages displayMessage)
    {
        foreach (var messageDisplay in _messageDisplayList)
        {
            if (messageDisplay.PlayerNumber == displayMessage.PlayerNumber)
            {
                messageDisplay.Timer = messageDisplay.MessageDisplayTime;
            }
        }
        _messageDisplayList.Add(displayMessage);
    }

    /// <summary>
    /// The range check only logs and execution continues. For a controlled player the localized
    /// "Last lap: {0}" template is restored and then filled, so that 83.5 seconds shows as
    /// "01:23.500".
    /// </summary>
    public static void SetLastLap(int playerID, float currentLap) //sets last lap
    {
        if (playerID < 0 || playerID > GameManager.Instance.GetNrofPlayers())
        {
            Debug.LogError("PlayerIndexO out of range: PlayerMessageScript_SetLastLap");
        }
        if (GameManager.Instance.IsControlledPlayer(playerID))
        {
            _lastLapList[playerID].GetComponent<I2.Loc.Localize>().SetTerm("Last lap: {0}");
            _lastLapList[playerID].text = string.Format(_lastLapList[playerID].text, ConvertTimeString(currentLap));
        }
    }

    /// <summary>
    /// Nothing is sent once the player has finished or is about to finish. On the first lap, the
    /// lap time goes into the separate time field, with "New record" added if it is the best lap.
    /// Later laps show the signed difference to the best lap.
    /// </summary>
    public static void SendLapMessage(int playerID, string time, bool isBestLap, bool isSlowerThanBestTime = false, float timeDifference = 0f, bool isFirstlap = false)
    {
        if (ObjectManager.Instance.AllPlayerVehicleBehaviour[playerID].HasFinished() || ObjectManager.Instance.RaceTrackManager.IsReadyToFinishOrFinshed(playerID))
        {
            return;
        }

        if (isFirstlap)
        {
            if (isBestLap)
            {
                SendMessageToPlayer(playerID, "New record: {0}", _lMessageColor, _lOutlineColor, _lMessagePos, _lFontSize, _lDisplayTime, string.Empty, 2, true, time, _staticBestLapMessageColor);
            }
            SendMessageToPlayer(playerID, "Laptime: {0}", _lMessageColor, _lOutlineColor, _lMessagePos, _lFontSize, _lDisplayTime, string.Empty, 2, true, time, _lMessageColor);

            return;
        }

        Color mesColor;
        Color mesOutlineColor;

        // A best lap gets a "Best Time:" label with a green difference. Any other lap gets an
        // empty main text, and its difference is coloured with the slow or fast colour depending
        // on isSlowerThanBestTime.
        if (isBestLap)
        {
            mesColor = _staticBestLapMessageColor;
            mesOutlineColor = _staticBestLapOutlineColor;
            SendMessageToPlayer(playerID, "Best Time:", _lMessageColor, mesOutlineColor, _lMessagePos, _lFontSize, _lDisplayTime, string.Empty, 2, true, time, _lMessageColor, ConvertTimeDifferenceString(timeDifference), Color.green);
        }
        else
        {
            if (isSlowerThanBestTime)
            {
                mesColor = _staticSlowLapMessageColor;
                mesOutlineColor = _staticSlowLapOutlineColor;
            }
            else
            {
                mesColor = _staticFastLapMessageColor;
                mesOutlineColor = _staticFastLapOutlineColor;
            }
            SendMessageToPlayer(playerID, string.Empty, mesColor, mesOutlineColor, _lMessagePos, _lFontSize, _lDisplayTime, string.Empty, 2, true, time, _lMessageColor, ConvertTimeDifferenceString(timeDifference), mesColor);
        }
    }

    /// <summary>
    /// Compares a lap against another player. A negative otherplayer sends just the lap text for
    /// the lap-difference display time.
    /// </summary>
    public static void SendLapTimeDifferences(int playerID, int otherplayer, float timeDifference, string laptime, float oldtimeDifference=-1, int oldOtherplayer=-1)
    {
       if (ObjectManager.Instance.AllPlayerVehicleBehaviour[playerID].HasFinished() || !GameManager.Instance.IsControlledPlayer(playerID) || ObjectManager.Instance.RaceTrackManager.IsReadyToFinishOrFinshed(playerID))
        {
            return;
        }
       
        if (otherplayer < 0)
        {
            SendMessageToPlayer(playerID, laptime, _lMessageColor, _lOutlineColor, _lMessagePos, _lFontSize, _lapDifferenceDisplayTime, string.Empty, 2, true);
            return; // we were not the loser so easy out
        }

        // The short name plus signed difference, so that "Speedster" at −1.25 seconds becomes
        // "Speeds.: -00:01.250".
        string timeDiffName = ShortName(GameManager.Instance.GetPlayerdata(otherplayer).PlayerName) + ": " + ConvertTimeDifferenceString(timeDifference);
        string oldTimeDiffName = string.Empty;

        if (oldOtherplayer >= 0)
        {
            string oldTimeDiffPlayerName = ShortName(GameManager.Instance.GetPlayerdata(oldOtherplayer).PlayerName);
            oldTimeDiffName = oldTimeDiffPlayerName + ":" + ConvertTimeDifferenceString(oldtimeDifference);
        }

        Color mesColor;
        // When ahead, the difference is only attached to an already queued message, and only when
        // it is below the lap-difference display time. When behind, a new message is sent; its
        // lapTime slot carries the name and difference in the slow colour, with an empty
        // difference text.
        if (timeDifference > 0) //winner
        {
            if (timeDifference < _lapDifferenceDisplayTime) //add text only if first message does not block
            {
                mesColor = _staticFastLapMessageColor;
                AddTimeDiff(playerID, timeDiffName, mesColor);
            }
        }
        else  //loser
        {
            mesColor = _staticSlowLapMessageColor;
            SendMessageToPlayer(playerID, laptime, _lMessageColor, _lOutlineColor, _lMessagePos, _lFontSize, _lapDifferenceDisplayTime, string.Empty, 2, true, timeDiffName, mesColor, string.Empty, _staticFastLapMessageColor);
        }
    }

    /// <summary>
    /// isFinishMessage is passed so that the finished check in SendMessageToPlayer does not block
    /// the placing text. For example, position 2 gives "2nd place". The tutorial branch does not
    /// pass it.
    /// </summary>
    public static void SendFinishPositionMessage(int playerID, int position, float displayTime)
    {
        if (EnableTutorial)
        {
            SendMessageToPlayer(playerID, "Tutorial completed", _defaultStaticColor, _staticBestLapOutlineColor, _defaultStaticMessagePosition, _defaultStaticFontSize, displayTime);
        }
        else
        {
            SendMessageToPlayer(playerID, string.Format(AddOrdinal(position) + " place"), _defaultStaticColor, _staticBestLapOutlineColor, _defaultStaticMessagePosition, _defaultStaticFontSize, displayTime, string.Empty, 0, false, string.Empty,null, string.Empty,null,true);
        }
    }

    /// <summary>
    /// The {0} in the template is filled with playerDestroy by Update after localization, using
    /// timeline 3. A display time of −1 selects the default.
    /// </summary>
    public static void SendPlayerDeathMessage(int playerID, string playerDestroy, float displayTime = -1)
    {
        SendMessageToPlayer(playerID, "{0} has been eliminated", _defaultStaticColor, _staticBestLapOutlineColor, _defaultStaticMessagePosition, _defaultStaticFontSize, displayTime, playerDestroy, 3);
    }

    /// <summary>
    /// Shows the checkpoint time with a plus sign, so 5 seconds gives "+ 00:05.000", in the
    /// caller's colour with timeline 3.
    /// </summary>
    public static void SendPlayerCheckpointMessage(int playerID, float CheckpointTime, float displayTime, Color MessageColor)
    {
        SendMessageToPlayer(playerID, "+ " + ConvertTimeString(CheckpointTime), MessageColor, _staticBestLapOutlineColor, _defaultStaticMessagePosition, _defaultStaticFontSize, displayTime, string.Empty, 3);
    }

    /// <summary>
    /// Cancels a message returned by SendMessageToPlayer. A field it already filled keeps its text
    /// until another entry expires or the queue empties.
    /// </summary>
    public static void RemoveMessageFromQueue(DisplayMessages message)
    {
        _messageDisplayList.Remove(message);
    }

    /// <summary>
    /// Can run before Start, hence the InitialiseArrays call. The template is re-set so that any
    /// earlier filled value is replaced.
    /// </summary>
    public static void SetBestLap(int playerID, string BestLapTime)
    {
        InitialiseArrays();
        if (GameManager.Instance.IsControlledPlayer(playerID))
        {
            _bestLapList[playerID].GetComponent<I2.Loc.Localize>().SetTerm("Best lap: {0}");
            _bestLapList[playerID].text = string.Format(_bestLapList[playerID].text, BestLapTime);
        }
    }

    public static void SetBestDistance(int playerID, string BestDistanceValue)
    {
        InitialiseArrays();
        if (GameManager.Instance.IsControlledPlayer(playerID))
        {
            // Re-applies the localized term so that the text holds its {0} template again before
            // formatting.
            _bestDistanceList[playerID].GetComponent<I2.Loc.Localize>().OnLocalize(true);
            _bestDistanceList[playerID].text = string.Format(_bestDistanceList[playerID].text, BestDistanceValue);
        }
    }

    /// <summary>
    /// With milliseconds the format is mm:ss.fff, so 83.5 gives Floor(1.39)=01, 83 % 60 = 23 and
    /// 83500 % 1000 = 500, producing "01:23.500". Negative times get a leading minus and are
    /// formatted on the absolute value. Minutes above 99 simply print more digits.
    /// </summary>
    public static string ConvertTimeString(float time, bool useMilliseconds = true, bool onlyseconds = false)
    {
        if (useMilliseconds)
        {
            if (time < 0)
            {
                return string.Format("-{0:00}:{1:00}.{2:000}", Mathf.Floor(-time / 60), Mathf.Floor(-time) % 60, Mathf.Floor(-time * 1000) % 1000);
            }
            else
            {
                return string.Format("{0:00}:{1:00}.{2:000}", Mathf.Floor(time / 60), Mathf.Floor(time) % 60, Mathf.Floor(time * 1000) % 1000);
            }
        }
        // Seconds-only output is considered only without milliseconds and below 99 seconds, so 7.9
        // gives "07". Otherwise the format is mm:ss.
        if (onlyseconds && Mathf.Abs(time) < 99)
        {
            if (time < 0)
            {
                return string.Format("-{0:00}", Mathf.Floor(-time));
            }
            else
            {
                return string.Format("{0:00}", Mathf.Floor(time));
            }
        }
        if (time < 0)
        {
            return string.Format("-{0:00}:{1:00}", Mathf.Floor(-time / 60), Mathf.Floor(-time) % 60);
        }
        else
        {
            return string.Format("{0:00}:{1:00}", Mathf.Floor(time / 60), Mathf.Floor(time) % 60);
        }
    }

    /// <summary>
    /// Always signed, so 1.25 gives "+00:01.250"; the last group is the millisecond remainder.
    /// </summary>
    public static string ConvertTimeDifferenceString(float time)
    {
        if (time < 0)
        {
            return string.Format("-{0:00}:{1:00}.{2:00}", Mathf.Floor(-time / 60), Mathf.Floor(-time) % 60, Mathf.Floor(-time * 1000) % 1000);
        }
        else
        {
            return string.Format("+{0:00}:{1:00}.{2:00}", Mathf.Floor(time / 60), Mathf.Floor(time) % 60, Mathf.Floor(time * 1000) % 1000);
        }
    }

    /// <summary>
    /// Registers one player's message, lap-time and difference fields together with that player's
    /// director. The field's original outline colour is saved into _messageOutlineList, and then
    /// the outline and text colour are set to the static defaults that the last Start copied.
    /// </summary>
    public static void AddMessageTextField(int playerIndex, TextMeshProUGUI playerMsgField, TextMeshProUGUI playerMsgTimeField, TextMeshProUGUI playerMsgTimeDiffField, UnityEngine.Playables.PlayableDirector director)
    {
        InitialiseArrays();

        if (playerIndex < 0 || playerIndex > _bestLapList.Length)
        {
            Debug.LogError("playerIndexOutof range: PlayerMessageScript.AddMessageTextField()");
            return;
        }
        _messageTextFields[playerIndex] = playerMsgField;
        _messageTimeTextFields[playerIndex] = playerMsgTimeField;
        _messageTimeDiffTextFields[playerIndex] = playerMsgTimeDiffField;
        _messageTextFieldsDirector[playerIndex] = director;
        TextMeshProUGUI temp = playerMsgField.gameObject.GetComponent<TextMeshProUGUI>();
        _messageOutlineList[playerIndex] = temp.outlineColor;
        temp.outlineColor = _defaultStaticOurtlineColor;
        playerMsgField.color = _defaultStaticColor;
    }

    /// <summary>
    /// Registers the field Update writes the running lap or countdown clock into.
    /// </summary>
    public static void AddTimeTextField(int playerIndex, TextMeshProUGUI playerTimeField)
    {
        InitialiseArrays();

        if (playerIndex < 0 || playerIndex > _bestLapList.Length)
        {
            Debug.LogError("playerIndexOutof range: PlayerMessageScript.AddTimeTextField()");
            return;
        }
        _timeTextFields[playerIndex] = playerTimeField;
    }

    /// <summary>
    /// Sets the localized template and fills it with a zero time before storing the field, so the
    /// label reads as zero until SetBestLap runs.
    /// </summary>
    public static void AddBestLapTextField(int playerIndex, TextMeshProUGUI bestLapTextField)
    {
        InitialiseArrays();

        if (playerIndex < 0 || playerIndex > _bestLapList.Length)
        {
            Debug.LogError("playerIndexOutof range: PlayerMessageScript.AddBestLapTextField()");
            return;
        }
        bestLapTextField.GetComponent<I2.Loc.Localize>().SetTerm("Best lap: {0}");
        bestLapTextField.text = string.Format(bestLapTextField.text, "00:00.000");
        _bestLapList[playerIndex] = bestLapTextField;
    }

    /// <summary>
    /// The bounds check uses _bestDistanceList, and the text is left unchanged until
    /// SetBestDistance formats it.
    /// </summary>
    public static void AddBestDistanceTextField(int playerIndex, TextMeshProUGUI bestDistanceTextField)
    {
        InitialiseArrays();

        if (playerIndex < 0 || playerIndex > _bestDistanceList.Length)
        {
            Debug.LogError("playerIndexOutof range: PlayerMessageScript.AddBestDistanceTextField()");
            return;
        }
        _bestDistanceList[playerIndex] = bestDistanceTextField;
    }

    /// <summary>
    /// Same pattern as the best-lap field, starting at a zero time until SetLastLap fills it.
    /// </summary>
    public static void AddLastLapTextField(int playerIndex, TextMeshProUGUI lastlapTextField)
    {
        InitialiseArrays();

        if (playerIndex < 0 || playerIndex > _bestLapList.Length)
        {
            Debug.LogError("playerIndexOutof range: PlayerMessageScript.AddLastLapTextField()");
            return;
        }
        lastlapTextField.GetComponent<I2.Loc.Localize>().SetTerm("Last lap: {0}");
        lastlapTextField.text = string.Format(lastlapTextField.text, "00:00.000");
        _lastLapList[playerIndex] = lastlapTextField;
    }

    /// <summary>
    /// Sets the static connected flag, logging through the error channel.
    /// </summary>
    public static void AllConnected()
    {
        Debug.LogError("PlayerMessageScript_AllConnected()_675");
        OnineAllCOnnected = true;
    }

    /// <summary>
    /// Teens 11–13 always take "th" (113 gives "113th"); otherwise the last digit decides, so 1
    /// gives "1st" and 22 gives "22nd". Zero and negative numbers come back without a suffix.
    /// </summary>
    public static string AddOrdinal(int num)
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

    /// <summary>
    /// A null name gives "NONAME". Names longer than six characters are cut to six and get a dot,
    /// so "Speedster" becomes "Speeds.".
    /// </summary>
    public static string ShortName(string name)
    {
        if (name == null)
        {
            Debug.LogError("[PlayerMessageScript|ShortName] name==null????");
            return "NONAME";
        }

        if (name.Length > _maxLengthName)
        {
            return name.Substring(0, _maxLengthName) + ".";
        }
        else
        {
            return name;
        }
    }
}

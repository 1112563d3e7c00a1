/*
 * Keeps one object alive across scene loads that holds race setup, option settings and a list of
 * eight player names, and hands these to `GameManager.Instance` whenever a scene loads. `Awake`
 * makes the first instance the singleton, destroys any later copy, loads settings, bot skills and
 * names from `PlayerPrefs`, and subscribes `OnSceneWasChanged` to `SceneManager.sceneLoaded`. On
 * each load, the active scene is checked against `MenuScenes`. If it is a game scene, laps, player
 * counts, game mode and names are pushed into `GameManager`, with `setupByRaceType` adjusting them
 * from `_currentLevel`. `Update` compares the names and post-processing flags with private
 * snapshots and raises `OnNameChange` or `OnSettingsChange` when they differ. `OnDestroy` writes
 * the eight names back to `PlayerPrefs`.
 */
using UnityEngine;
using System.Collections.Generic;
using Barebones.MasterServer;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using Prototype.NetworkLobby;
using PostFX;
using I2.Loc;


//This script manage the awake and destroy of the singleton object carrying game info between the differents scenes
public partial class GameSetupScript : MonoBehaviour {
    /// <summary>
    /// Set in the inspector and only handed out through `GetSummaryColor`.
    /// </summary>
    [SerializeField]
    private Color _summaryColor;
    //delegate variable for the event OnNameChange
    public delegate void OnVariableChangeDelegate(List<string> newList);

    //delegate variable for the event OnSettingsChange
    public delegate void OnPostrProcessingSettingChange(bool antiAlliasing,
                                                        bool motionBlur,
                                                        bool bloom,
                                                        bool ambient,
                                                        bool chroma);



    #region Information to carry to next scene
    public string PlayerCountry; // 2 letters abreviation for country

    [Header("Online invitation")]
    public InvitationPanel RequestPanel;
    public string ChallengeID; //we join a challenge using its ID (gamesparks)

    /// <summary>
    /// Filled in `Awake` by `GameObject.Find("ItemData")`, which yields null when no active object
    /// has that name. It can be replaced later through `setItemData`.
    /// </summary>
    [Header("Settings")]
    private GameObject ItemData;
    /// <summary>
    /// Every scene whose name is not in this array counts as a game scene. The entry at
    /// `loadingsceneIndexInList` is the loading scene, and `IsThisAGameSceneOrLoading` and
    /// `IsThisALoadingScene` treat it apart from the rest.
    /// </summary>
    public SceneField[] MenuScenes;

    [Header("Game Settings")]
    public bool UseSkinsValues;
    public bool DisableBackToMenu;     //Option to disable the Back to menu button at the end of a race
    public bool DisablePickupsInPureMode;

    /// <summary>
    /// Copied into `GameManager.CurrentGameMode` on local game scene loads. When `OnlineMode` is
    /// set, it is ignored in favour of `QuickRace`.
    /// </summary>
    [SerializeField]
    private GameManager.GameMode GameMode;


    /// <summary>
    /// Only stored and returned through `setFindMatchTime` and `GetFindMatchTime`.
    /// </summary>
    private float _findMatchTime;
    /// <summary>
    /// Read by `setupByRaceType` and the countdown getters. An empty `BuildName` makes
    /// `setupByRaceType` fall back to plain player, bot and lap counts.
    /// </summary>
    [SerializeField]
    private LevelData _currentLevel;


    /// <summary>
    /// When true, every game or loading scene load forces `QuickRace`, `Single` and `SinglePlayer`
    /// into `GameManager`, whatever `GameMode` holds.
    /// </summary>
    public bool OnlineMode;      //very important to know if it's an online game
    public bool RankedRace;      //Is this ranked mode
    public bool IsServer;
    private bool _hasBeenDisconnected;        //was the player disconnected from the server

    public bool ReverseTrack;


    public GameInputManager.KeyboardLayouts CurrentKeyboardLayout;

    public Vector2 StartBoostValue;
    #endregion

    #region Option Settings
    /// <summary>
    /// These five fields are the last flag values `Update` reported. `Update` compares them with
    /// the public `Disable*` properties to detect a change and raise `OnSettingsChange`.
    /// </summary>
    private bool _disableAntiAlliasing;         //should the anti-alliasing be disabled (for performance boost on low end hardwares)
    private bool _disableMotionBlur;            //should the motionblur be disabled (for performance boost on low end hardwares)
    private bool _disableBloom;                 //should the bloom be disabled (for performance boost on low end hardwares)
    private bool _disableAmbient;
    private bool _disableChroma;
    #endregion

    /// <summary>
    /// Raised from `Update` with the whole `FunNamesList` whenever one of its entries differs from
    /// the snapshot in `_namesList`.
    /// </summary>
    public event OnVariableChangeDelegate OnNameChange;
    /// <summary>
    /// Raised at most once per frame from `Update`, and only while a subscriber exists, when any of
    /// the five post-processing flags changed.
    /// </summary>
    public event OnPostrProcessingSettingChange OnSettingsChange;


    /// <summary>
    /// Both notification flags are loaded in `Awake` from `PlayerPrefs` ints. A stored 1 means
    /// true, any other stored value means false, and a missing key means true.
    /// </summary>
    public bool EnableChallengeNotifications;
    public bool EnableChallengeNotificationsInGame;

    public int DebugNumberofSkinsReceived;

    /// <summary>
    /// Drawn by `OnGUI` as "Version 5.11" (with the default value) on every scene that is neither a
    /// game nor the loading scene.
    /// </summary>
    public float VersionNumber = 5.11f;


    #region skill Level Settings
    /// <summary>
    /// `SetSkillValue` maps skill 0, 1 and 2 to the level 1, 2 and 3 triples of base value,
    /// in-front range and behind range. For example, skill 1 gives 2.5, 1.5 and 1 with the
    /// defaults.
    /// </summary>
    [SerializeField]
    [Header("skill Level Settings")]
    private float _baselevel1Value = 2f;
    [SerializeField]
    private float _baselevel2Value = 2.5f;
    [SerializeField]
    private float _baselevel3Value = 3f;


    [SerializeField]
    private float _level1InfrontRange = 1f;
    [SerializeField]
    private float _level1BehindRange = 1f;


    [SerializeField]
    private float _level2InfrontRange = 1.5f;
    [SerializeField]
    private float _level2BehindRange = 1;


    [SerializeField]
    private float _level3InfrontRange = 1f;
    [SerializeField]
    private float _level3BehindRange = 1f;
    #endregion

    /// <summary>
    /// Setting true while "MenuScene" is the active scene reactivates `AccountMenu` and shows its
    /// disconnect panel, if that menu exists. Setting false, or setting true in any other scene,
    /// only stores the value.
    /// </summary>
    public bool HasBeenDisconnected
    {
        get
        {
            return _hasBeenDisconnected;
        }
        set
        {
            _hasBeenDisconnected = value;

            if (_hasBeenDisconnected)
            {
                if (SceneManager.GetActiveScene().name.Equals("MenuScene"))
                {
                    if (AccountMenu.Instance != null)
                    {
                        AccountMenu.Instance.gameObject.SetActive(true);
                        AccountMenu.Instance.DisplayDisconnectPanel();
                    }
                }
            }
        }
    }

    #region in game data to carry to new scene
    //in game data
    public bool PlayOnline { get; set; }
    /// <summary>
    /// Starts at 3 in `Awake` and is copied to `GameManager.NumLaps` on each game scene load.
    /// `setupByRaceType` may then replace it for death race, training or countdown levels.
    /// </summary>
    public int Laps { get; set; }
    /// <summary>
    /// Added to `NumberOfPlayers` to give `GameManager.TotalNumberOfPlayers`, except in training
    /// levels.
    /// </summary>
    public int Bots { get; set; }
    /// <summary>
    /// On a local game scene load, a value above 1 selects split screen and exactly 1 selects
    /// single player. Zero or below leaves the game type untouched.
    /// </summary>
    public int NumberOfPlayers { get; set; }
    public bool DisablePlayerTags { get; set; }     //should name tag above player be disable on gameplay
    public bool DisablePlayerHUD { get; set; }      //should hud on player be enable?
    public bool DisableRaceHUD { get; set; }        //should race hud on player be enable?
    public bool DisbaleCameraShake { get; set; }        //should camera shake be disabled?
    /// <summary>
    /// The six post-processing and vibration flags below persist across scenes.
    /// `LoadOptionSettings` reads only motion blur, anti-aliasing and bloom from `PlayerPrefs`, so
    /// the others start false.
    /// </summary>
    public bool DisableMotionBlur { get; set; }
    public bool DisableAntiAlliasing { get; set; }
    public bool DisableBloom { get; set; }
    public bool DisableVibration { get; set; }
    public bool DisableAmbient { get; set; }
    public bool DisableChroma { get; set; }


    public bool EnableTutorial { get; set; }
    #endregion

    //Script info to tracklevels and gameMode in game manager (we don't lose the info)
    public static GameSetupScript Instance = null;

    public int GameSceneStartIndex = 3;        //we use it to know wheter or not to load Game Manager

    /// <summary>
    /// Index into `MenuScenes` of the loading scene. At -1 no entry matches, so
    /// `IsThisAGameSceneOrLoading` gives the same answer as `IsThisAGameScene`, and
    /// `IsThisALoadingScene` returns false.
    /// </summary>
    [SerializeField]
    private int loadingsceneIndexInList = -1;

    public int MinNumberOfDeathMatchPlayers = 4;

    private float FPSDeltaTime;
    private bool ShowFPS;

    private bool _comingFromMenu;

    /// <summary>
    /// Snapshot of `FunNamesList` that `Update` compares against to spot renamed entries.
    /// </summary>
    private List<string> _namesList = new List<string>();                //to save the name list on option menu of the game
    /// <summary>
    /// Holds eight names, filled in `Awake` from `PlayerPrefs` keys `FunNames0` to `FunNames7`,
    /// copied into `GameManager.FunNamesReserve` on game scene loads, and saved back in
    /// `OnDestroy`.
    /// </summary>
    public List<string> FunNamesList = new List<string>();
    /// <summary>
    /// Pool that `GenerateRandomName` draws from at a uniformly random index.
    /// </summary>
    public string[] FunNamesReserve = { "Zion", "Szuby", "Dovy", "Micky", "Pietro", "Cindy", "Evy", "Muxo", "Spike", "Walker",
                                         "Frag", "Abacus", "Mavrick", "Walker", "Striker", "Whirlewind", "Elvira", "Trish", "Anton", "Vicky",
                                         "Ace", "white", "Glass", "Alpha", "Alloy", "Gundar", "Kappa", "Cos", "Crystal", "Crush",
                                         "Candy", "Smash", "Root", "Volt", "Zero", "Torque", "Yaw", "Pitch", "Roll", "Triple",
                                         "Duvel", "Luna", "Len", "Mats", "Tsunami", "Flood", "Lightning", "Flame", "Seth", "Trig",
                                         "Winter", "Ivy", "Sparks", "Brad", "Jules", "Techno", "Rock", "Alterego", "Speed", "Reck",
                                         "Zed", "Langly", "Fry", "Freeze", "Cyber", "Wally", "Whitney", "Scars", "Wound", "Aster",
                                         "Mega", "Boiled", "Bullet", "Trash", "Ingrid", "Zulu", "Zimmer", "Lino", "Rick", "Regis",
                                         "Bill", "Brass", "Iron", "Diamond", "Ruby", "Emerald", "Spider", "Croc", "Mouse", "Unicorn",
                                         "Lion", "Zebra", "Panda", "Ant", "Lynx", "Eagle", "Wings", "Paw", "Catty", "Telly",
                                         "Quad", "Quinton", "Gasoline", "Steam" };


    /// <summary>
    /// Counter behind `AssignOnlinePlayerIndex`. It is reset to 0 in `Awake` and on every scene
    /// load, so indices restart at 0 in each scene.
    /// </summary>
    private int nrOfOnlinePlayers;
    public Dictionary<int, string> OnlinePlayersSkinsList = new Dictionary<int, string>();

    /// <summary>
    /// Starts at -2 in `Awake`. It changes only through `SetClientControlledPlayerIndex`.
    /// </summary>
    private int _onlineClientControlledPlayerIndex;

    private bool _disableStartSequence;

    /// <summary>
    /// Searched by ID in `IsFriendAlreadyInChallenge`.
    /// </summary>
    public List<PlayerInfo> PlayerInfos = new List<PlayerInfo>();


    /// <summary>
    /// Set once to `Time.realtimeSinceStartup` when the singleton is created, and shared
    /// statically.
    /// </summary>
    public static float StartTimerCheck;

    /// <summary>
    /// The headlight values are inspector defaults with plain getters and setters, so any change
    /// made through the setters lasts across scenes with this object.
    /// </summary>
    [SerializeField]
    private float _maxIntensity = 3f;
    [SerializeField]
    private float _headLightRange = 1;

    [SerializeField]
    private bool _headLightAlwaysOn;

    public bool GoToQuickRace;

    public bool DisableEditButton;
    public bool DisablePrevieuwButton;

    /// <summary>
    /// Filled by `LoadBotStats` in `Awake` with one entry per key `Bot1Skill` to `Bot7Skill`, in
    /// that order. An entry is null when its stored skill is outside 0 to 2.
    /// </summary>
    public List<BotStats> BotsStats = new List<BotStats>();
    public List<LobbyMainMenu.FriendsInfo> InvitationReceivedDuringRace = new List<LobbyMainMenu.FriendsInfo>();


    /// <summary>
    /// Only the first instance initialises. A later copy, for example from reloading a scene that
    /// contains this object, destroys its own game object, so the settings loaded here survive.
    /// </summary>
    private void Awake()
    {
        //if no instance of this script than this one is the singleton
        if (Instance == null)
        {
            Instance = this;
            // Captured once, when the singleton is first created.
            StartTimerCheck = Time.realtimeSinceStartup;

            PlayOnline = false;
            Laps = 3;
            NumberOfPlayers = 1;
            Bots = 0;

            EnableTutorial = false;

            // Must run before the snapshot copies below so that `_disable*` match the loaded
            // values. Otherwise `Update` would see a difference and raise `OnSettingsChange` on
            // the first frame a subscriber exists.
            LoadOptionSettings();
            LoadBotStats();
            //we dont want to destroy this singleton between scene load
            DontDestroyOnLoad(this.gameObject);

            //event used to know when a new scene has been loaded
            SceneManager.sceneLoaded += OnSceneWasChanged;
            nrOfOnlinePlayers = 0;
            // Starts at -2 until `SetClientControlledPlayerIndex` assigns a real index.
            _onlineClientControlledPlayerIndex = -2;

            // Only three of the five snapshots are copied. The ambient and chroma snapshots keep
            // their default false, which matches their properties since neither is loaded.
            _disableAntiAlliasing = DisableAntiAlliasing;
            _disableMotionBlur = DisableMotionBlur;
            _disableBloom = DisableBloom;

            //Fun name loading
            if (PlayerPrefs.HasKey("FunNames0"))
            {
                // The list is emptied first so the eight saved slots replace any names set in the
                // inspector.
                FunNamesList.Clear();
                for (int i = 0; i < 8; i++)
                {
                    // `GetString` returns an empty string for a missing key, so a gap in the saved
                    // keys takes the random-name branch instead of being added as a blank.
                    string n = PlayerPrefs.GetString("FunNames" + i);

                    if (n.Equals(string.Empty))
                    {
                        bool BeenChose = false;

                        while (!BeenChose)
                        {
                            string name = GenerateRandomName();
                            // `Exists` compares exactly and case-sensitively, while
                            // `GenerateRandomName` already rejects names matching
                            // case-insensitively. The loop repeats until a name not yet in the
                            // list is found.
                            if (!FunNamesList.Exists(x => x.Equals(name)))
                            {
                                FunNamesList.Add(name);
                                BeenChose = true;
                            }
                        }
                        
                    }
                    else
                    {
                        FunNamesList.Add(n);
                    }
                }
            }
            else
            {
                // No saved names exist, so eight distinct random names are drawn from
                // `FunNamesReserve`.
                FunNamesList.Clear();
                for (int i = 0; i < 8; i++)
                {
                    bool BeenChose = false;

                    while (!BeenChose)
                    {
                        string name = GenerateRandomName();
                        if (!FunNamesList.Exists(x => x.Equals(name)))
                        {
                            FunNamesList.Add(name);
                            BeenChose = true;
                        }
                    }
                }
            }

            ItemData = GameObject.Find("ItemData");

            // The stored int is 1 for enabled. Any other stored value disables the notifications,
            // and a missing key leaves them enabled.
            if (PlayerPrefs.HasKey("EnableChallengeNotifications"))
                EnableChallengeNotifications = PlayerPrefs.GetInt("EnableChallengeNotifications") == 1 ? true : false;
            else
                EnableChallengeNotifications = true;

            if (PlayerPrefs.HasKey("EnableChallengeNotificationsInGame"))
                EnableChallengeNotificationsInGame = PlayerPrefs.GetInt("EnableChallengeNotificationsInGame") == 1 ? true : false;
            else
                EnableChallengeNotificationsInGame = true;
        }
        else if (Instance != this)
        {
            //else, we destroy the new script as we already have one so they are no duplicate
            Destroy(gameObject);
        }
    }

    // Use this for initialization
    void Start ()
    {
        // Starts the user save coroutine, then restores the language saved under "I2 Language",
        // but only if `LocalizationManager` has that language. Otherwise the current language
        // stays.
        StartCoroutine(SaveManager.SetAndLoadUser());
        string preLang = PlayerPrefs.GetString("I2 Language");

        if (LocalizationManager.HasLanguage(preLang))
            LocalizationManager.CurrentLanguage = preLang;
    }
	
	// Update is called once per frame
	void Update ()
    {
        //we need a starting fun name list
        if (_namesList.Count != FunNamesList.Count)
        {
            // When the counts differ, every entry of `FunNamesList` is appended. For example, on
            // the first frame `_namesList` goes from 0 to 8 entries.
            for (int i = 0; i < FunNamesList.Count; i++)
            {
                _namesList.Add(FunNamesList[i]);
            }
        }

        //check if the name list changes.
        if (OnNameChange != null)
        {
            // Each index that differs updates its snapshot and raises the event separately.
            // Renaming two entries in one frame therefore raises `OnNameChange` twice, each time
            // with the full list.
            for (int i = 0; i < FunNamesList.Count; i++)
            {
                if (_namesList[i] != FunNamesList[i])
                {
                    _namesList[i] = FunNamesList[i];
                    OnNameChange(FunNamesList);
                }
            }
        }

        // Skipped entirely without a subscriber, so the snapshots stay stale. A subscriber added
        // later is notified on its first frame if the flags changed in the meantime.
        if (OnSettingsChange != null)
        {
            if (_disableMotionBlur != DisableMotionBlur ||
                _disableAntiAlliasing != DisableAntiAlliasing ||
                _disableBloom != DisableBloom ||
                _disableAmbient != DisableAmbient ||
                _disableChroma != DisableChroma)
            {
                _disableAntiAlliasing = DisableAntiAlliasing;
                _disableMotionBlur = DisableMotionBlur;
                _disableBloom = DisableBloom;
                _disableAmbient = DisableAmbient;
                _disableChroma = DisableChroma;

                // Arguments follow the delegate order: anti-aliasing, motion blur, bloom, ambient,
                // chroma.
                OnSettingsChange(DisableAntiAlliasing, DisableMotionBlur, DisableBloom, DisableAmbient, DisableChroma);
            }
        }
    }


    //event called when a new scene has been loaded
    void OnSceneWasChanged(Scene scene, LoadSceneMode sceneMode)
    {
        // Runs on every scene load, before the singleton check.
        Time.timeScale = 1;

        if (this == Instance)
        {
            nrOfOnlinePlayers = 0;

            // True only for the loading scene, since every other menu scene fails the second test.
            // With `loadingsceneIndexInList` at -1 this branch is never taken. It requires
            // `GameManager.Instance` to exist in the loading scene.
            if (!IsThisAGameScene() && IsThisAGameSceneOrLoading())
            {
                if (OnlineMode)
                {
                    GameManager.Instance.CurrentGameMode = GameManager.GameMode.QuickRace;
                    GameManager.Instance.CurrentRaceType = GameManager.RaceType.Single;
                    GameManager.Instance.CurrentGameType = GameManager.GameType.SinglePlayer;
                }
            }

            // `GameManager.FunNamesReserve` must have at least as many slots as `FunNamesList`,
            // eight after `Awake`, or the copy throws.
            if (IsThisAGameScene())
            {
                GameManager.Instance.NumLaps = Laps;

                for (int i = 0; i < FunNamesList.Count; i++)
                {
                    GameManager.Instance.FunNamesReserve[i] = FunNamesList[i];
                }
            }

            // Branch order sets priority: online first, then split screen for more than one
            // player, then single player for exactly one. The online branch never calls
            // `setupByRaceType`, so the level's race type is not applied there.
            if (IsThisAGameScene() && OnlineMode)
            {
                //in online so it has to be single player game type
                GameManager.Instance.DisableStartSequence = _disableStartSequence;
                GameManager.Instance.CurrentGameType = GameManager.GameType.SinglePlayer;
                GameManager.Instance.NumberOfPlayers = NumberOfPlayers;
                // Online totals count bots too. For example, 1 player and 3 bots give 4.
                GameManager.Instance.TotalNumberOfPlayers = NumberOfPlayers + Bots;
                GameManager.Instance.CurrentGameMode = GameManager.GameMode.QuickRace;
                GameManager.Instance.NumLaps = Laps;
                GameManager.Instance.CurrentRaceType = GameManager.RaceType.Single;

            }
            else if (IsThisAGameScene() && NumberOfPlayers > 1)
            {
                //if NumberofPlayers >1 it's always split screen multiplayer
                GameManager.Instance.DisableStartSequence = _disableStartSequence;
                // Split screen is chosen purely from `NumberOfPlayers`. `GameMode` comes from the
                // stored local value.
                GameManager.Instance.CurrentGameType = GameManager.GameType.SplitScreenMultiplayer;
                GameManager.Instance.NumberOfPlayers = NumberOfPlayers;
                GameManager.Instance.CurrentGameMode = GameMode;

                // May overwrite `NumLaps` and the player totals set above, according to
                // `_currentLevel`.
                setupByRaceType();
            }
            else if (IsThisAGameScene() && NumberOfPlayers == 1)
            {
                //need to know wheter or not we should add bot to race setup
                GameManager.Instance.DisableStartSequence = _disableStartSequence;
                GameManager.Instance.CurrentGameType = GameManager.GameType.SinglePlayer;
                GameManager.Instance.NumberOfPlayers = 1;
                GameManager.Instance.CurrentGameMode = GameMode;

                setupByRaceType();
            }
        }

        // Cleared after every scene load, whichever branch ran, so it holds only until the next
        // load.
        PlayOnline = false;
    }

    /// <summary>
    /// Only the singleton unsubscribes and saves. Destroyed duplicates return at once and leave
    /// `PlayerPrefs` alone.
    /// </summary>
    void OnDestroy()
    {
        if (Instance != this)
        {
            return;
        }

        SceneManager.sceneLoaded -= OnSceneWasChanged;

        // Pads the list to eight entries and replaces each empty entry with a unique random name
        // before saving it as `FunNames{i}`. For example, a list of 6 gets two new names, in slots
        // 6 and 7. Entries beyond index 7 are not saved.
        for (int i = 0; i < 8; i++)
        {
            if (FunNamesList.Count <= i)
            {
                FunNamesList.Add(string.Empty);
            }

            if (FunNamesList[i].Equals(string.Empty))
            {
                bool BeenChose = false;

                while (!BeenChose)
                {
                    string name = GenerateRandomName();
                    if (!FunNamesList.Exists(x => x.Equals(name)))
                    {
                        FunNamesList[i] = name;
                        BeenChose = true;
                    }
                }
            }
            
            PlayerPrefs.SetString("FunNames" + i, FunNamesList[i]);
        }
    }

    void OnGUI()
    {
        int screeWidth = Screen.width;
        int screenHeight = Screen.height;

        if (!IsThisAGameSceneOrLoading())
        {
            //we need to know the height size to apply percentage correctly
            GUIStyle StyleLap = new GUIStyle();
            // Position and height are fractions of the screen. On a 1920×1080 screen the label
            // starts near x 1709.8, y 1036.8, and the font size is 1080 / 80 = 13 by integer
            // division.
            Rect RectUI = new Rect(0.8905f * screeWidth, 0.960f * screenHeight, screeWidth, 4.0f / 100.0f * screenHeight);
            StyleLap.fontSize = screenHeight / 80;
            StyleLap.normal.textColor = new Color(1, 1, 1, 1);

            string SplitPosText = string.Format("Version " + VersionNumber);
            GUI.Label(RectUI, SplitPosText, StyleLap);
        }

        if (ShowFPS)
        {
            GUIStyle StyleLap = new GUIStyle();
            // The FPS label sits at the bottom-left, with a font size of 5% of the screen height,
            // for example 54 on a 1080-pixel screen.
            Rect RectUI = new Rect(0f, 0.95f * screenHeight, screeWidth, 2.0f / 100.0f * screenHeight);
            StyleLap.alignment = TextAnchor.LowerLeft;
            StyleLap.fontSize = (int)((float)(screenHeight * 5) / 100.0f);
            StyleLap.normal.textColor = new Color(1, 1, 0, 1);

            // `FPSDeltaTime` is in seconds. For example, 0.02 shows "20.0 ms (50 fps)". At 0 the
            // float division gives infinity rather than an exception.
            float msec = FPSDeltaTime * 1000.0f;
            float fps = 1.0f / FPSDeltaTime;
            string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
            GUI.Label(RectUI, text, StyleLap);
        }
    }

    //check wheter or not we are in a gamescene
    public bool IsThisAGameScene()
    {
        // Exact, case-sensitive name match. If `MenuScenes` is empty, every scene counts as a game
        // scene.
        string scene = SceneManager.GetActiveScene().name;

        for (int i = 0; i < MenuScenes.Length; i++)
        {
            if (scene.Equals(MenuScenes[i].SceneName))
            {
                return false;
            }
        }

        return true;
    }

    //check wheter or not we are in a gamescene or the loading scene
    public bool IsThisAGameSceneOrLoading()
    {
        string scene = SceneManager.GetActiveScene().name;

        for (int i = 0; i < MenuScenes.Length; i++)
        {
            // Skips the loading scene's entry, so the loading scene counts as "game or loading"
            // and the other menu scenes do not.
            if (i != loadingsceneIndexInList && scene.Equals(MenuScenes[i].SceneName))
            {
                return false;
            }
        }

        return true;
    }

    //check wheter or not we are in the loading scene
    public bool IsThisALoadingScene()
    {
        string scene = SceneManager.GetActiveScene().name;

        for (int i = 0; i < MenuScenes.Length; i++)
        {
            // Matches only the entry at `loadingsceneIndexInList`, so an index outside the array
            // always gives false.
            if (i == loadingsceneIndexInList && scene.Equals(MenuScenes[i].SceneName))
            {
                return true;
            }
        }

        return false;
    }

    //online player needs to be assigned an index
    public int AssignOnlinePlayerIndex()
    {
        // The counter is incremented before the subtraction, so after a reset the calls return 0,
        // 1, 2 and so on.
        nrOfOnlinePlayers++;

        return nrOfOnlinePlayers - 1;
    }

    //set index of player controlled by number of player in split screen
    public void SetClientControlledPlayerIndex(int index)
    {
        _onlineClientControlledPlayerIndex = index;
    }

    //get index of player controlled by number of player in split screen
    public int GetClientControlledPlayerIndex()
    {
        return _onlineClientControlledPlayerIndex;
    }

    /// <summary>
    /// Setup the Game manager stuff depending on level data
    /// </summary>
    private void setupByRaceType()
    {
        // A level with no build name gets plain counts: the player count plus bots, and the stored
        // `Laps`. `CurrentRaceType` is left unchanged.
        if (_currentLevel.BuildName == string.Empty)
        {
            GameManager.Instance.NumberOfPlayers = NumberOfPlayers;
            GameManager.Instance.TotalNumberOfPlayers = Bots + NumberOfPlayers;
            GameManager.Instance.NumLaps = Laps;
        }
        else
        {
            switch (_currentLevel.RaceMode)
            {
                case GameManager.RaceType.Single:

                    GameManager.Instance.NumberOfPlayers = NumberOfPlayers;
                    GameManager.Instance.TotalNumberOfPlayers = Bots + NumberOfPlayers;
                    GameManager.Instance.NumLaps = Laps;
                    break;
                case GameManager.RaceType.DeathRace:

                    //if we are in a deathrace make sure the numlaps will end race accordingly
                    GameManager.Instance.NumberOfPlayers = NumberOfPlayers;
                    GameManager.Instance.TotalNumberOfPlayers = Bots + NumberOfPlayers;
                    // A death race ends after one lap per opponent. For example, 1 player and 3
                    // bots give a total of 4 and `NumLaps` 3.
                    GameManager.Instance.NumLaps = GameManager.Instance.TotalNumberOfPlayers - 1;


                    break;
                case GameManager.RaceType.Training:

                    // Training uses a very large lap count so the race doesn't end on laps. Bots
                    // are left out of the total.
                    GameManager.Instance.NumLaps = 10000;
                    GameManager.Instance.NumberOfPlayers = NumberOfPlayers;
                    GameManager.Instance.TotalNumberOfPlayers = GameManager.Instance.NumberOfPlayers;
                    break;
                case GameManager.RaceType.Countdown:

                    // A countdown race runs one lap, with its timing values taken from the level
                    // data.
                    GameManager.Instance.NumLaps = 1;
                    GameManager.Instance.NumberOfPlayers = NumberOfPlayers;
                    GameManager.Instance.TotalNumberOfPlayers = GameManager.Instance.NumberOfPlayers + Bots;

                    GameManager.Instance.OriginalCountDown = _currentLevel.originalCountDown;
                    GameManager.Instance.AdditionalTimePerCheckpoint = _currentLevel.AdditionalTimePerCheckpoint;
                    GameManager.Instance.BiasTimePerLaps = _currentLevel.BiasTimePerLaps;
                    break;
            }

            // Set only when level data exists. Otherwise `GameManager` keeps its previous race
            // type.
            GameManager.Instance.CurrentRaceType = _currentLevel.RaceMode;
        }
    }

    /// <summary>
    /// get CheckpointsData from Current Level
    /// </summary>
    public List<CheckPointsData> GetCheckpointData()
    {
        return _currentLevel.CheckpointDatas;
    }

    //set new ItemData
    public void setItemData(GameObject newItemData)
    {
        ItemData = newItemData;
    }

    //get item data
    public GameObject GetItemData()
    {
        return ItemData;
    }

    /// <summary>
    /// Get headlight intensity (private _maxIntensity from Car itme)
    /// </summary>
    public float HeadLightIntensity()
    {
        return _maxIntensity;
    }

    /// <summary>
    /// Get headlight range  (private _headLightRange from Car itme)
    /// </summary>
    public float HeadLightRange()
    {
        return _headLightRange;
    }

    public bool IsHeadLightAlwaysOn()
    {
        return _headLightAlwaysOn;
    }

    //set headlight intensity
    public void SetHeadLightIntensity(float intensity)
    {
        _maxIntensity = intensity;
    }

    //set headlight range
    public void SetHeadLightRange(float range)
    {
        _headLightRange = range;
    }

    //set headlight always on
    public void SetHeadLightAlwaysOn(bool isalwaysOn)
    {
        _headLightAlwaysOn = isalwaysOn;
    }

    public float GetAdditionalTimePerCheckpoint()
    {
        return _currentLevel.AdditionalTimePerCheckpoint;
    }

    public float GetOriginalCountDown()
    {
        return _currentLevel.originalCountDown;
    }

    public float GetBiasTimePerLaps()
    {
        return _currentLevel.BiasTimePerLaps;
    }

    //gets the time to find match
    public float GetFindMatchTime()
    {
        return _findMatchTime;
    }

    //set thetime to find match
    public void setFindMatchTime(float value)
    {
        _findMatchTime = value;
    }

    //get game mode
    public GameManager.GameMode GetGameMode()
    {
        return GameMode;
    }

    //set game mode
    public void SetGameMode(GameManager.GameMode newMode)
    {
        GameMode = newMode;
    }

    //get race type
    public GameManager.RaceType GetRaceType()
    {
        // Reads `GameManager`, not `_currentLevel`, so it returns whatever the last setup wrote.
        // It requires `GameManager.Instance` to exist.
        return GameManager.Instance.CurrentRaceType;
    }

    public LevelData GetCurrentLevel()
    {
        return _currentLevel;
    }

    public void SetCurrentLevel(LevelData value)
    {
        _currentLevel = value;
    }

    //generate a random name from the reserve list
    public string GenerateRandomName()
    {
        // The int overload of `Random.Range` excludes the upper bound, so the index always lies
        // within `FunNamesReserve`.
        int index = UnityEngine.Random.Range(0, FunNamesReserve.Length);
        string name = FunNamesReserve[index];

        int tryCount = 0;
        // Draws again while `NameIsTaken` finds the name in `FunNamesList`, ignoring case.
        while (tryCount < 50 && NameIsTaken(name))
        {
            index = UnityEngine.Random.Range(0, FunNamesReserve.Length);
            name = FunNamesReserve[index];
        }

        return name;
    }

    //check if a given name is taken in the list of name
    public bool NameIsTaken(string name)
    {
        for (int i = 0; i < FunNamesList.Count; i++)
        {
            // Case-insensitive compare through `ToLower`. The loop bound comes from this
            // instance's list but reads the singleton's list, and the two are the same object once
            // `Awake` has run.
            if (GameSetupScript.Instance.FunNamesList[i].ToLower().Equals(name.ToLower()))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A stored 0 means the feature is switched off, so the matching `Disable` flag becomes true.
    /// Any other stored value, or a missing key, leaves it false.
    /// </summary>
    private void LoadOptionSettings()
    {
        //PlayerTag
        if (PlayerPrefs.HasKey("PlayerTagSetting"))
            DisablePlayerTags = PlayerPrefs.GetInt("PlayerTagSetting") == 0 ? true : false;
        else
            DisablePlayerTags = false;

        //PlayerHUD
        if (PlayerPrefs.HasKey("PlayerHudSetting"))
            DisablePlayerHUD = PlayerPrefs.GetInt("PlayerHudSetting") == 0 ? true : false;
        else
            DisablePlayerHUD = false;

        //RaceHUD
        if (PlayerPrefs.HasKey("RaceHudSetting"))
            DisableRaceHUD = PlayerPrefs.GetInt("RaceHudSetting") == 0 ? true : false;
        else
            DisableRaceHUD = false;

        //CameraShake
        if (PlayerPrefs.HasKey("CameraShakeSetting"))
            DisbaleCameraShake = PlayerPrefs.GetInt("CameraShakeSetting") == 0 ? true : false;
        else
            DisbaleCameraShake = false;

        //MotionBlur
        if (PlayerPrefs.HasKey("MotionBlurSetting"))
            DisableMotionBlur = PlayerPrefs.GetInt("MotionBlurSetting") == 0 ? true : false;
        else
            DisableMotionBlur = false;

        //Anti Alliasing
        if (PlayerPrefs.HasKey("AntiAliasing"))
            DisableAntiAlliasing = PlayerPrefs.GetInt("AntiAliasing") == 0 ? true : false;
        else
            DisableAntiAlliasing = false;

        //Bloom
        if (PlayerPrefs.HasKey("BloomSetting"))
            DisableBloom = PlayerPrefs.GetInt("BloomSetting") == 0 ? true : false;
        else
            DisableBloom = false;
    }

    //initialize the botsStat from the saved player prefs
    private void LoadBotStats()
    {
        // Seven keys, `Bot1Skill` to `Bot7Skill`, are read in order, so `BotsStats[0]` belongs to
        // bot 1. A missing key is written as 1 and mapped the same way.
        if (PlayerPrefs.HasKey("Bot1Skill"))
        {
            int value = PlayerPrefs.GetInt("Bot1Skill");
            BotsStats.Add(SetSkillValue(value));
        }
        else
        {
            PlayerPrefs.SetInt("Bot1Skill", 1);
            BotsStats.Add(SetSkillValue(1));
        }

        if (PlayerPrefs.HasKey("Bot2Skill"))
        {
            int value = PlayerPrefs.GetInt("Bot2Skill");
            BotsStats.Add(SetSkillValue(value));
        }
        else
        {
            PlayerPrefs.SetInt("Bot2Skill", 1);
            BotsStats.Add(SetSkillValue(1));
        }

        if (PlayerPrefs.HasKey("Bot3Skill"))
        {
            int value = PlayerPrefs.GetInt("Bot3Skill");
            BotsStats.Add(SetSkillValue(value));
        }
        else
        {
            PlayerPrefs.SetInt("Bot3Skill", 1);
            BotsStats.Add(SetSkillValue(1));
        }

        if (PlayerPrefs.HasKey("Bot4Skill"))
        {
            int value = PlayerPrefs.GetInt("Bot4Skill");
            BotsStats.Add(SetSkillValue(value));
        }
        else
        {
            PlayerPrefs.SetInt("Bot4Skill", 1);
            BotsStats.Add(SetSkillValue(1));
        }

        if (PlayerPrefs.HasKey("Bot5Skill"))
        {
            int value = PlayerPrefs.GetInt("Bot5Skill");
            BotsStats.Add(SetSkillValue(value));
        }
        else
        {
            PlayerPrefs.SetInt("Bot5Skill", 1);
            BotsStats.Add(SetSkillValue(1));
        }

        if (PlayerPrefs.HasKey("Bot6Skill"))
        {
            int value = PlayerPrefs.GetInt("Bot6Skill");
            BotsStats.Add(SetSkillValue(value));
        }
        else
        {
            PlayerPrefs.SetInt("Bot6Skill", 1);
            BotsStats.Add(SetSkillValue(1));
        }

        if (PlayerPrefs.HasKey("Bot7Skill"))
        {
            int value = PlayerPrefs.GetInt("Bot7Skill");
            BotsStats.Add(SetSkillValue(value));
        }
        else
        {
            PlayerPrefs.SetInt("Bot7Skill", 1);
            BotsStats.Add(SetSkillValue(1));
        }
    }

    //get time depending on skill level
    public BotStats SetSkillValue(int skillLevel)
    {
        // `BaseLevel` starts at 0 and acts as the failure marker.
        BotStats newBotStats = new BotStats();
        newBotStats.BaseLevel = 0;
        newBotStats.PrefsValue = skillLevel;

        switch (skillLevel)
        {
            case 0:
                newBotStats.BaseLevel = _baselevel1Value;
                newBotStats.InfrontRange = _level1InfrontRange;
                newBotStats.BehindRange = _level1BehindRange;
                break;
            case 1:
                newBotStats.BaseLevel = _baselevel2Value;
                newBotStats.InfrontRange = _level2InfrontRange;
                newBotStats.BehindRange = _level2BehindRange;
                break;
            case 2:
                newBotStats.BaseLevel = _baselevel3Value;
                newBotStats.InfrontRange = _level3InfrontRange;
                newBotStats.BehindRange = _level3BehindRange;
                break;
        }

        // Skill values other than 0, 1 or 2, for example 3, leave `BaseLevel` at 0, log an error
        // and return null. A valid skill whose inspector base value is 0 returns null as well.
        if (newBotStats.BaseLevel == 0)
        {
            Debug.LogError("Unable to assign skill value to BOT!");
            return null;
        }
        else
        {
            return newBotStats;
        }
    }

    public Color GetSummaryColor()
    {
        return _summaryColor;
    }

    //check is a friend is already in challenger list
    public bool IsFriendAlreadyInChallenge(string friendID)
    {
        // Matches on `ID` with `==`, an ordinal string comparison.
        if(PlayerInfos.Exists(x => x.ID == friendID))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Plain data holder for one entry of `PlayerInfos`. It has no behaviour of its own.
    /// </summary>
    public class PlayerInfo
    {
        public GameObject Player;
        public Transform transform;
        public IndividualFriendPanel InfoPanel;

        public int PeerID;
        public string ID;
        public string Skins;
        public string DisplayName;

        public bool isReady;
        public bool IsChallenger;
    }

}

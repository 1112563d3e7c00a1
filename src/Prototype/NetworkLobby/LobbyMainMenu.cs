/*
 * Drives the online lobby menu: one MonoBehaviour switches between the selection, friends and
 * ranked panels, starts and cancels ranked matchmaking through GameSparksClientControl, and builds
 * the friend, challenger and lobby-player panel lists with explicit controller navigation between
 * their buttons. Update runs every frame off one shared _time accumulator, which serves as the
 * matchmaking elapsed clock and the force-start countdown, so any method that resets _time changes
 * whichever display is showing. Incoming invitations in Challenges and the static FriendsConnected
 * list feed GenerateChallengersPanel and GenerateFriendsPanel, which destroy and rebuild their
 * rows on every call; a coroutine started in Start repeats this every five seconds for whichever
 * list is flagged active. IDs of players already invited are kept in InvitesIDList so the friends
 * list can show their invite buttons as inactive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking.Match;
using UnityEngine.Networking;
using TMPro;
using I2.Loc;
using UnityEngine.EventSystems;

namespace Prototype.NetworkLobby
{
    public partial class LobbyMainMenu : MonoBehaviour
    {
        /// <summary>
        /// Button colours for the two list tabs: the selected pair marks the tab whose list is
        /// shown and the plain pair marks the other; RefreshFriendsPanel and
        /// RefreshChallengersPanel swap them between _friendsListButton and _challengersListButton.
        /// </summary>
        [SerializeField]
        private Color _buttonColor;
        [SerializeField]
        private Color _buttonHighlightColor;
        [SerializeField]
        private Color _selectedButtonColor;
        [SerializeField]
        private Color _selectedButtonHighlightColor;
        /// <summary>
        /// One entry per friend or incoming challenge. DisplayPanel decides whether
        /// GenerateFriendsPanel creates a row, and ChallengeID links a challenge entry to the
        /// decline and removal lookups. Because this is a struct, Find hands back a copy, and
        /// List.Remove matches an entry by comparing every field, so the value passed to Remove
        /// must be the one just found.
        /// </summary>
        public struct FriendsInfo
        {
            public string PlayerName;
            public string PlayerID;
            public string ChallengeID;
            public DateTime TimeStamp;
            public bool DisplayPanel;
            public InvitationPanel InvitationPanel;
        }

        /// <summary>
        /// Static, so it is shared by every LobbyMainMenu and kept for as long as the type is
        /// loaded; this class only reads it, in GenerateFriendsPanel.
        /// </summary>
        public static List<FriendsInfo> FriendsConnected = new List<FriendsInfo>();

        /// <summary>
        /// Panels for the players in the current lobby or match, in join order. Index 0 is treated
        /// as the controlled player: CleanPlayerPanelExceptControlledPlayer keeps it, and each
        /// Position label is the index plus one.
        /// </summary>
        [HideInInspector]
        public List<IndividualFriendPanel> PlayerPanels = new List<IndividualFriendPanel>();
        /// <summary>
        /// Received invitations. Lookups by PlayerID or by ChallengeID act on the first matching
        /// entry only.
        /// </summary>
        public List<FriendsInfo> Challenges = new List<FriendsInfo>();

        /// <summary>
        /// Singleton reference set by the first instance to run Awake; any later instance destroys
        /// its own GameObject.
        /// </summary>
        [HeaderAttribute("Lobby")]
        public static LobbyMainMenu Instance = null;

        public LobbyManager lobbyManager;

        public RectTransform lobbyServerList;
        public RectTransform lobbyPanel;

        [SpaceAttribute(10)]
        [HeaderAttribute("Panel")]
        [SerializeField]
        private GameObject LeavingSessionPanel;
        [SerializeField]
        private GameObject SelectionPanel;
        [SerializeField]
        private GameObject FriendsPanel;
        [SerializeField]
        private GameObject RankedPanel;

        [SpaceAttribute(10)]
        public UnityEngine.UI.Button _rankedPanelButton;
        public UnityEngine.UI.Button _friendsPanelButton;
        [SerializeField]
        private UnityEngine.UI.Button _selectionPanelBackButton;
        [SerializeField]
        private UnityEngine.UI.Button _friendsPanelBackButton;

        [SpaceAttribute(10)]
        [HeaderAttribute("Text")]
        public TextMeshProUGUI CountDown;
        public TextMeshProUGUI NoFoundMessage;
        public TextMeshProUGUI EloText;

        private TextMeshProUGUI _forceStartText;

        [HideInInspector]
        public GamesparksClientControl GameSparksClientControl;

        [HeaderAttribute("Buttons")]
        [SerializeField]
        [SpaceAttribute(10)]
        private UnityEngine.UI.Button _findMatchButton;
        [SerializeField]
        private UnityEngine.UI.Button _cancelMatchButton;
        [SerializeField]
        private UnityEngine.UI.Button _leaderBoardButton;
        [SerializeField]
        private UnityEngine.UI.Button _rankedBackButton;
        [SerializeField]
        private UnityEngine.UI.Button _regionButton;
        [SerializeField]
        private UnityEngine.UI.Button _topButton;
        [SerializeField]
        private UnityEngine.UI.Button _globalButton;

        [SpaceAttribute(10)]
        [HeaderAttribute("Player's info")]
        public Transform FriendPlayerPanelParent;
        public Transform RankedPlayerPanelParent;

        [SpaceAttribute(10)]
        [SerializeField]
        private IndividualFriendPanel _friendInfoPrefab;
        [SerializeField]
        private IndividualFriendPanel _rankedInfoPrefab;

        [SpaceAttribute(10)]
        [HeaderAttribute("Friend's info")]
        public Transform InvitationPanel;
        public Transform FriendsPanelParent;
        [SerializeField]
        private IndividualFriendPanel _friendPrefab;

        public GameObject LeaderBoardPanel;

        public TextMeshProUGUI TimeText;

        [SerializeField]
        [SpaceAttribute(10)]
        private UnityEngine.UI.Button _friendsListButton;
        [SerializeField]
        private UnityEngine.UI.Button _challengersListButton;
        [SerializeField]
        private UnityEngine.UI.Button _refreshButton;
        [SerializeField]
        private UnityEngine.UI.Button _startButton;
        [SerializeField]
        private UnityEngine.UI.Button _readyButton;
        [SerializeField]
        private UnityEngine.UI.Button _friendsBackButton;

        /// <summary>
        /// Handle of the running GenerateFriendsPanel coroutine, or null when none is running.
        /// RefreshFriendsPanel refuses to start a second rebuild while it is set, and
        /// OnCLickRefreshButton uses it to pick which list to refresh.
        /// </summary>
        private Coroutine _friendsCoroutine = null;

        /// <summary>
        /// Rows of the friends list and of the challengers list. Both are parented to
        /// FriendsPanelParent, and each generator destroys both lists before filling its own, so at
        /// most one holds rows at a time.
        /// </summary>
        private List<IndividualFriendPanel> _friendsPanel = new List<IndividualFriendPanel>();
        private List<IndividualFriendPanel> _challengersPanel = new List<IndividualFriendPanel>();

        /// <summary>
        /// Either flag makes Update run the force-start countdown. When time runs out, ForceStart
        /// starts the race with friends, while DisplayForceStart alone waits three seconds and then
        /// leaves the challenge if no game scene has loaded.
        /// </summary>
        [HideInInspector]
        public bool ForceStart = false;
        public bool DisplayForceStart = false;

        /// <summary>
        /// Seconds that _time must reach before Update acts on a force start; with 10, TimeText
        /// counts down from 10.0 to 0.0.
        /// </summary>
        public float ForceStartDuration = 10.0f;
        /// <summary>
        /// IDs of players already invited from the friends list, kept free of duplicates by
        /// AddPlayerInvite. Awake creates it, ClearPlayerInvite empties it on leaving the friends
        /// panel, and PlayerAlreadyInvited reads it when rows are built.
        /// </summary>
        public List<string> InvitesIDList;

        private EventSystem _eventSystem;
        private OnlineSummary _onlineSummary;
        private GameManager.RaceType _raceType;

        /// <summary>
        /// Navigation is a value type, so changes to these copies take effect only once they are
        /// assigned back to a button's navigation property. _leaderBoardButtonNav is read once in
        /// Start and then kept between SetFindNavigation and SetCancelNavigation; the other three
        /// are read fresh from their buttons on each call.
        /// </summary>
        UnityEngine.UI.Navigation _leaderBoardButtonNav;
        UnityEngine.UI.Navigation _regionButtonNav;
        UnityEngine.UI.Navigation _topButtonNav;
        UnityEngine.UI.Navigation _globalButtonNav;

        /// <summary>
        /// Shared elapsed-time accumulator. DisplayCountDown and DisplayForceStartCountDown advance
        /// it by Time.deltaTime each frame, and the matchmaking, force-start and race-time methods
        /// reset it.
        /// </summary>
        private float _time = 0;

        /// <summary>
        /// Which list, if any, the five-second refresh loop rebuilds. _RankedListActive also backs
        /// IsInCasual and gates QuitRankedPanel.
        /// </summary>
        private bool _friendsListActive;
        private bool _ChallengerListActive;
        private bool _RankedListActive;

        /// <summary>
        /// Only the first instance caches its references and clears the player list held by
        /// GameSetupScript. Destroy is deferred to the end of the frame, so a duplicate still runs
        /// the last two lines before it goes.
        /// </summary>
        void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
                _eventSystem = EventSystem.current;
                _onlineSummary = GetComponentInChildren<OnlineSummary>(true);
                // Requires _startButton to be assigned and to have a TextMeshProUGUI somewhere
                // under it.
                _forceStartText = _startButton.GetComponentInChildren<TextMeshProUGUI>();
                GameSetupScript.Instance.PlayerInfos.Clear();
            }
            else
                Destroy(gameObject);

            DisplayForceStart = false;
            InvitesIDList = new List<string>();
        }

        /// <summary>
        /// Runs after every Awake, so GameSparksMessages.Instance and GameSetupScript.Instance are
        /// read only once the other objects have had their Awake. It resets online mode, caches the
        /// leaderboard navigation used by SetFindNavigation and SetCancelNavigation, and starts the
        /// refresh loop.
        /// </summary>
        void Start()
        {
            GameSparksClientControl = GameSparksMessages.Instance.GetComponent<GamesparksClientControl>();
            GameSetupScript.Instance.OnlineMode = false;
            NoFoundMessage.gameObject.SetActive(false);
            _leaderBoardButtonNav = _leaderBoardButton.navigation;
            EloText.color = GameSetupScript.Instance.GetSummaryColor();
            DisplayForceStart = false;

            // Invitations that arrived during a race are moved into Challenges and then cleared
            // from GameSetupScript, so the next time the menu starts they are not added a second
            // time.
            if (GameSetupScript.Instance.InvitationReceivedDuringRace.Count > 0)
            {
                Challenges.AddRange(GameSetupScript.Instance.InvitationReceivedDuringRace);
                GameSetupScript.Instance.InvitationReceivedDuringRace.Clear();
            }

            StartCoroutine(UpdateFriendslist());
        }

        /// <summary>
        /// Sets the localised term "Elo" and puts the score in the suffix; a score of 1200 shows
        /// the translated term followed by " : 1200".
        /// </summary>
        public void RefreshElo()
        {
            Localize EloTextLocalize = EloText.GetComponent<Localize>();

            EloTextLocalize.SetTerm("Elo");
            EloTextLocalize.TermSuffix = " : " + PlayerDetailsCanvas.Instance.EloScore;
        }

        /// <summary>
        /// The branches below run in priority order: a force-start countdown wins, then the
        /// matchmaking elapsed timer while Cancel is shown and clickable, then a blank label while
        /// a cancel is pending, shown by Cancel being visible but not clickable.
        /// </summary>
        void Update()
        {
            if (DisplayForceStart || ForceStart)
            {
                DisplayForceStartCountDown();

                // Example with ForceStartDuration 10: once about ten seconds of frames have added
                // up, _time is at least 10. The ForceStart path does not reset _time, so if
                // DisplayForceStart is also set, the very next frame falls into the else branch.
                if (_time >= ForceStartDuration)
                {
                    if (ForceStart)
                    {
                        GamesparksManager.Instance.StartRaceWithFriends();
                        ForceStart = false;
                    }
                    else
                    {
                        // A display-only countdown has run out: WaitingFOrmatchToStart gives the
                        // match three seconds to load. Clearing the flag and _time here means the
                        // coroutine is started only once.
                        StartCoroutine(WaitingFOrmatchToStart(3));

                        DisplayForceStart = false;
                        _time = 0;
                    }
                }
            }
            else if (_cancelMatchButton.gameObject.activeSelf && _cancelMatchButton.interactable)
            {
                DisplayCountDown();
            }
            else if (_cancelMatchButton.gameObject.activeSelf && !_cancelMatchButton.interactable)
            {
                DisplayCancelingCountDown();
            }

            // Checked separately from the branches above. When a cancel is pending and the client
            // control no longer reports a cancel in progress, RenableMatchmaking brings back the
            // Find button and hides Cancel, which makes this condition false.
            if (_cancelMatchButton.gameObject.activeSelf && !_cancelMatchButton.interactable && !GameSparksClientControl.IsCancelingMatch())
            {
                    RenableMatchmaking();
            }
        }

        /// <summary>
        /// Every five seconds it rebuilds whichever list is flagged active, then starts a fresh
        /// copy of itself instead of looping. The chain stops for good once a game or loading scene
        /// is current, or when the coroutines of this component stop.
        /// </summary>
        IEnumerator UpdateFriendslist()
        {
            yield return new WaitForSeconds(5f);

            RefreshFriendsPanelIfActive();
            RefreshChallengersPanelIfActive();
            if (!GameSetupScript.Instance.IsThisAGameSceneOrLoading())
            {
                StartCoroutine(UpdateFriendslist());
            }
        }

        /// <summary>
        /// After the given delay it abandons the force-start wait only if no game or loading scene
        /// has come up by then: it clears both flags and leaves the current challenge.
        /// </summary>
        IEnumerator WaitingFOrmatchToStart(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            if (!GameSetupScript.Instance.IsThisAGameSceneOrLoading())
            {
                DisplayForceStart = false;
                ForceStart = false;
                GamesparksManager.Instance.LeaveCurrentChallenge(true, false);
            }
        }

        /// <summary>
        /// Shows elapsed matchmaking time as mm:ss, capped at GetFindMatchTime. For example _time
        /// 75.4 with a cap of 120 gives Floor(75.4/60)=1 and 75%60=15, so "01:15"; with a cap of 60
        /// it stays at "01:00". The value is read before _time is advanced, so the first frame
        /// shows "00:00".
        /// </summary>
        public void DisplayCountDown()
        {
            float time = Mathf.Min(GameSetupScript.Instance.GetFindMatchTime(), _time);

            CountDown.text = string.Format("{0:00}:{1:00}", Mathf.Floor(time / 60), Mathf.Floor(time) % 60);
            _time = _time + Time.deltaTime;
        }

        /// <summary>
        /// Cleared while a cancel is pending, because the elapsed time no longer means anything.
        /// </summary>
        public void DisplayCancelingCountDown()
        {
            CountDown.text = string.Empty;
        }

        /// <summary>
        /// Shows the seconds left to one decimal and never below zero: _time 7.66 with a duration
        /// of 10 gives 2.34, shown as "2.3", and _time 10.2 gives -0.2, shown as "0.0".
        /// </summary>
        void DisplayForceStartCountDown()
        {
            float time = ForceStartDuration - _time;
            TimeText.text = string.Format("{0:0.0}", Mathf.Max(time, 0));

            _time = _time + Time.deltaTime;
        }

        public void OnClickHost()
        {
            lobbyManager.StartHost();
        }

        /// <summary>
        /// Joining is refused while the client control reports a challenge in progress. Otherwise
        /// it switches to the lobby panel, starts the client, makes the back action stop that
        /// client, and shows the connecting state for lobbyManager.networkAddress.
        /// </summary>
        public void OnClickJoin()
        {
            // Can't join if in a challenge
            if (GameSparksClientControl.IsInAChallenge)
                return;

            lobbyManager.ChangeTo(lobbyPanel);
            lobbyManager.StartClient();

            lobbyManager.backDelegate = lobbyManager.StopClientClbk;
            lobbyManager.DisplayIsConnecting();

            lobbyManager.SetServerInfo("Connecting...", lobbyManager.networkAddress);
        }

        /// <summary>
        /// No panel is shown for a dedicated server, since ChangeTo receives null, and the back
        /// action stops the server.
        /// </summary>
        public void OnClickDedicated()
        {
            lobbyManager.ChangeTo(null);
            lobbyManager.StartServer();

            lobbyManager.backDelegate = lobbyManager.StopServerClbk;

            lobbyManager.SetServerInfo("Dedicated Server", lobbyManager.networkAddress);
        }

        /// <summary>
        /// The match maker is started before the server list panel is shown, and back returns
        /// without stopping anything.
        /// </summary>
        public void OnClickOpenServerList()
        {
            lobbyManager.StartMatchMaker();
            lobbyManager.backDelegate = lobbyManager.SimpleBackClbk;
            lobbyManager.ChangeTo(lobbyServerList);
        }

        /// <summary>
        /// The typed text is ignored. It joins only if Return went down in this frame, so leaving
        /// the field any other way does not join.
        /// </summary>
        void onEndEditIP(string text)
        {
            if (Input.GetKeyDown(KeyCode.Return))
            {
                OnClickJoin();
            }
        }

        #region Online

        /// <summary>
        /// Sets both online flags, sends the match request, swaps Find for Cancel and resets _time
        /// so that Update's DisplayCountDown counts up from 00:00.
        /// </summary>
        public void OnClickStartMatchmakingGame()
        {
            // Should not happen
            if (GameSparksClientControl.IsFindingMatch() || GameSparksClientControl.IsInAChallenge)
                return;


            GameSetupScript.Instance.OnlineMode = true;
            GameSetupScript.Instance.RankedRace = true;

            GameSparksClientControl.StartMatchRequest();

            _findMatchButton.gameObject.SetActive(false);
            _cancelMatchButton.gameObject.SetActive(true);
            _cancelMatchButton.GetComponentInChildren<Localize>().SetTerm("Cancel match");
            // The Find button has just been made inactive, so the selection moves to Cancel to
            // keep controller focus on a visible button.
            _eventSystem.SetSelectedGameObject(_cancelMatchButton.gameObject);
            _rankedBackButton.gameObject.SetActive(false);
            _time = 0;

            NoFoundMessage.gameObject.SetActive(false);

            // The back button is hidden during matchmaking, so the leaderboard row is relinked
            // around it.
            SetCancelNavigation();
        }

        /// <summary>
        /// Acts only while OnlineMode is set, and does nothing if the client control's
        /// GetCancelMatch is true. Clearing OnlineMode also makes a second call a no-op.
        /// </summary>
        public void OnClickQuitMatchmakingGame(bool displayNoFoundMessage = false)
        {
            if (GameSetupScript.Instance.OnlineMode)
            {
                if (GameSparksClientControl.GetCancelMatch())
                {
                    return;
                }

                _cancelMatchButton.GetComponentInChildren<Localize>().SetTerm("Cancelling");
                GameSetupScript.Instance.OnlineMode = false;
                GameSparksClientControl.QuitMatchMaking();

                if (displayNoFoundMessage)
                    NoFoundMessage.gameObject.SetActive(true);

                CountDown.text = string.Empty;
                // Making Cancel non-clickable moves Update to the blank-label branch and arms its
                // check that calls RenableMatchmaking once IsCancelingMatch turns false.
                _cancelMatchButton.interactable = false;
                _time = GameSparksClientControl.CancelTime;
            }
        }

        /// <summary>
        /// Returns the ranked panel to its pre-search state: Find is shown and selected, Cancel is
        /// hidden and made clickable again, ranked mode is cleared and every player panel except
        /// the controlled player's is removed.
        /// </summary>
        void RenableMatchmaking()
        {
            _cancelMatchButton.interactable = true;
            CountDown.text = string.Empty;
            _findMatchButton.gameObject.SetActive(true);
            _cancelMatchButton.gameObject.SetActive(false);
            GameSetupScript.Instance.RankedRace = false;

            _eventSystem.SetSelectedGameObject(_findMatchButton.gameObject);
            _rankedBackButton.gameObject.SetActive(true);

            SetFindNavigation();

            CleanPlayerPanelExceptControlledPlayer();
        }

        /// <summary>
        /// Find state: the leaderboard button links up to Find and down to the ranked back button.
        /// The region, top and global buttons lose their upward link, because leaderboard's down
        /// link now goes to the back button. It relies on _leaderBoardButtonNav having been cached
        /// in Start.
        /// </summary>
        void SetFindNavigation()
        {
            _leaderBoardButtonNav.selectOnUp = _findMatchButton;
            _leaderBoardButtonNav.selectOnDown = _rankedBackButton;
            _leaderBoardButtonNav.selectOnLeft = null;
            _leaderBoardButtonNav.selectOnRight = null;
            _leaderBoardButton.navigation = _leaderBoardButtonNav;

            _regionButtonNav = _regionButton.navigation;
            _regionButtonNav.selectOnUp = null;
            _regionButton.navigation = _regionButtonNav;

            _topButtonNav = _topButton.navigation;
            _topButtonNav.selectOnUp = null;
            _topButton.navigation = _topButtonNav;

            _globalButtonNav = _globalButton.navigation;
            _globalButtonNav.selectOnUp = null;
            _globalButton.navigation = _globalButtonNav;
        }

        /// <summary>
        /// Cancel state: the back button is hidden, so leaderboard links down to the region button,
        /// and region, top and global all link back up to leaderboard.
        /// </summary>
        void SetCancelNavigation()
        {
            _leaderBoardButtonNav.selectOnUp = _cancelMatchButton;
            _leaderBoardButtonNav.selectOnDown = _regionButton;
            _leaderBoardButtonNav.selectOnLeft = null;
            _leaderBoardButtonNav.selectOnRight = null;
            _leaderBoardButton.navigation = _leaderBoardButtonNav;

            _regionButtonNav = _regionButton.navigation;
            _regionButtonNav.selectOnUp = _leaderBoardButton;
            _regionButton.navigation = _regionButtonNav;

            _topButtonNav = _topButton.navigation;
            _topButtonNav.selectOnUp = _leaderBoardButton;
            _topButton.navigation = _topButtonNav;

            _globalButtonNav = _globalButton.navigation;
            _globalButtonNav.selectOnUp = _leaderBoardButton;
            _globalButton.navigation = _globalButtonNav;
        }


        /// <summary>
        /// Toggles the leaderboard. The panel type and race type are set on every click, but a
        /// summary is generated only when the panel has just been opened.
        /// </summary>
        public void OnCLickLeaderBoard()
        {
            LeaderBoardPanel.SetActive(!LeaderBoardPanel.activeSelf);
            _onlineSummary.CurrentPanelType = OnlineSummary.PanelType.PanelType_Default;

            _onlineSummary.SetRaceType(GameManager.RaceType.Single);

            if (LeaderBoardPanel.activeSelf)
            {
                _onlineSummary.GeneratedSummary();
            }
        }

        /// <summary>
        /// The global, region and top tabs each set the panel type and regenerate the summary for
        /// the race type already set.
        /// </summary>
        public void OnCLickGlobal()
        {
            _onlineSummary.CurrentPanelType = OnlineSummary.PanelType.PanelType_Default;
            _onlineSummary.GeneratedSummary();
        }

        public void OnCLickRegion()
        {
            _onlineSummary.CurrentPanelType = OnlineSummary.PanelType.PanelType_Region;
            _onlineSummary.GeneratedSummary();
        }

        public void OnCLickTop()
        {
            _onlineSummary.CurrentPanelType = OnlineSummary.PanelType.PanelType_TopPanel;
            _onlineSummary.GeneratedSummary();
        }

        /// <summary>
        /// Only the challenge creator can start, and not while a force start is already running.
        /// When everyone is ready the race starts at once; otherwise a force-start message is sent
        /// instead.
        /// </summary>
        public void OnClickStartRaceWithFriends()
        {
            if (!ForceStart && GameSparksClientControl.ChallengeCreator)
            {
                GameSetupScript.Instance.OnlineMode = true;

                if (GameSparksClientControl.AreThePlayersReady())
                {
                    GamesparksManager.Instance.StartRaceWithFriends();
                }
                else
                {
                    GamesparksManager.Instance.SendForceStartMessage();
                }
            }
        }

        /// <summary>
        /// Toggles the controlled player, PlayerInfos[0], through ChangePlayerState before sending,
        /// so the value sent is the new state. PlayerInfos must not be empty.
        /// </summary>
        public void OnClickReadybutton()
        {
            ChangePlayerState(GameSetupScript.Instance.PlayerInfos[0], !GameSetupScript.Instance.PlayerInfos[0].isReady);
            GamesparksManager.Instance.PlayerIsReady(GameSetupScript.Instance.PlayerInfos[0].ID, GameSetupScript.Instance.PlayerInfos[0].isReady);
        }

        /// <summary>
        /// Returns early when the state is unchanged, unless AtSpawn asks for the animation and
        /// colours to be applied anyway. The player's first child must carry an Animator.
        /// </summary>
        public void ChangePlayerState(GameSetupScript.PlayerInfo playerInfo, bool IsReady, bool AtSpawn = false)
        {
            // Do nothing if the state hasn't changed
            if (playerInfo.isReady == IsReady && !AtSpawn)
                return;

            //Should be Player's child
            Animator animator = playerInfo.transform.GetChild(0).GetComponent<Animator>();

            // Exactly one of the two bools ends up true: ready sets FlyUp true and FlyDown false,
            // and not ready does the reverse.
            animator.SetBool(IsReady ? "FlyDown" : "FlyUp", false);
            animator.SetBool(!IsReady ? "FlyDown" : "FlyUp", true);

            playerInfo.isReady = IsReady;

            if (playerInfo.isReady)
            {
                // Only the controlled player's change relabels the Ready button; the panel colour
                // changes for any player.
                if (playerInfo == GameSetupScript.Instance.PlayerInfos[0])
                    _readyButton.GetComponentInChildren<Localize>().SetTerm("Unready");

                playerInfo.InfoPanel.PanelImage.color = playerInfo.InfoPanel.ReadyColor;
            }
            else
            {
                if (playerInfo == GameSetupScript.Instance.PlayerInfos[0])
                    _readyButton.GetComponentInChildren<Localize>().SetTerm("Ready");

                playerInfo.InfoPanel.PanelImage.color = playerInfo.InfoPanel.DefaultColor;
            }
        }



        public void OnClickQuickRaceLeaderBoard()
        {
            _onlineSummary.SetRaceType(GameManager.RaceType.Single);
            _onlineSummary.GeneratedSummary();
        }

        /// <summary>
        /// Returns the existing panel if one already has this playerID, so a player is never listed
        /// twice; the host crown check still runs.
        /// </summary>
        public IndividualFriendPanel AddPlayerPanel(string playerName, string playerID, Color playerColor, string ChallengerId = "")
        {
            IndividualFriendPanel panel = PlayerPanels.Find(x => x.ID == playerID);

            if (panel == null)
            {
                if (FriendsPanel.activeSelf)
                {
                    // On the friends panel, the challenge creator gets _friendInfoPrefab for every
                    // player after the first, while the first panel (the controlled player) and
                    // every panel seen by a non-creator get _rankedInfoPrefab.
                    if (PlayerPanels.Count > 0 && GameSparksClientControl.ChallengeCreator)
                        panel = Instantiate(_friendInfoPrefab, FriendPlayerPanelParent);
                    else
                        panel = Instantiate(_rankedInfoPrefab, FriendPlayerPanelParent);
                }
                else
                {
                    panel = Instantiate(_rankedInfoPrefab, RankedPlayerPanelParent);
                }

                PlayerPanels.Add(panel);
                panel.DisplayName.text = playerName;
                // Numbered by the count after the add, so the third panel shows "3.".
                panel.Position.text = PlayerPanels.Count + ".";
                panel.PlayerImage.color = playerColor;
                panel.ID = playerID;
                refreshPlayerPanelNavigation();
            }

            // Display the host crown on the player
            for (int i = 0; i < PlayerPanels.Count; i++)
            {
                // The crown goes on whichever existing panel matches ChallengerId, not only a new
                // one. With the default empty ChallengerId it matches only a panel whose ID is
                // empty.
                if (ChallengerId == PlayerPanels[i].ID)
                {
                    PlayerPanels[i].HostIcon.gameObject.SetActive(true);

                    break;
                }
            }

            return panel;
        }

        /// <summary>
        /// Links the kick buttons as a two-row grid: even indices link up to the next odd index and
        /// odd indices link down to the previous even one, while left and right step two places to
        /// the neighbour in the same row. With four panels: 0 goes up to 1 and right to 2; 1 goes
        /// down to 0 and right to 3; 2 goes up to 3, left to 0 and right to refresh; 3 goes down to
        /// 2, left to 1, and right to refresh from the block below.
        /// </summary>
        private void refreshPlayerPanelNavigation()
        {
            UnityEngine.UI.Navigation nav;

            for (int i = 0; i < PlayerPanels.Count; i++)
            {
                // A panel without a kick button is skipped and keeps the navigation it already
                // had. Links that are not set below also keep their previous values, because each
                // struct starts as a copy of the button's current navigation.
                if (PlayerPanels[i].KickButton == null)
                    continue;

                nav = PlayerPanels[i].KickButton.navigation;
                nav.mode = Navigation.Mode.Explicit;

                if (i % 2 == 0)
                {
                    if (i + 1 < PlayerPanels.Count && PlayerPanels[i + 1] != null)
                        nav.selectOnUp = PlayerPanels[i + 1].KickButton;
                }
                else
                {
                    if (i - 1 >= 0)
                        nav.selectOnDown = PlayerPanels[i - 1].KickButton;
                }

                if (i - 2 >= 0)
                {
                    // Assign 2 panel before if there is one
                    if (PlayerPanels[i - 2] != null && PlayerPanels[i - 2].KickButton != null)
                        nav.selectOnLeft = PlayerPanels[i - 2].KickButton;
                    // Else, there is no panel two place before
                    else
                    {
                        // When the panel two places back has no kick button, left falls back to
                        // the previous panel's kick button, which may itself be null.
                        if (PlayerPanels[i - 1] != null)
                            nav.selectOnLeft = PlayerPanels[i - 1].KickButton;
                    }
                }

                if (i + 2 < PlayerPanels.Count && PlayerPanels[i + 2] != null)
                {
                    nav.selectOnRight = PlayerPanels[i + 2].KickButton;
                }
                else
                {
                    if (i + 1 < PlayerPanels.Count && PlayerPanels[i + 1] != null)
                    {
                        // Refresh button is at ther right of the last kick button panel
                        if (i % 2 == 0 && i == PlayerPanels.Count - 2)
                            nav.selectOnRight = _refreshButton;
                        else
                            nav.selectOnRight = PlayerPanels[i + 1].KickButton;
                    }
                }


                PlayerPanels[i].KickButton.navigation = nav;
            }

            // Assign navigation to operator button
            if (PlayerPanels.Count > 0 && PlayerPanels[PlayerPanels.Count - 1] != null && PlayerPanels[PlayerPanels.Count - 1].KickButton != null)
            {
                nav = _refreshButton.navigation;
                nav.mode = Navigation.Mode.Explicit;
                nav.selectOnLeft = PlayerPanels[PlayerPanels.Count - 1].KickButton;
                _refreshButton.navigation = nav;

                nav = _readyButton.navigation;
                nav.mode = Navigation.Mode.Explicit;
                nav.selectOnLeft = PlayerPanels[PlayerPanels.Count - 1].KickButton;
                _readyButton.navigation = nav;

                nav = _startButton.navigation;
                nav.mode = Navigation.Mode.Explicit;
                nav.selectOnLeft = PlayerPanels[PlayerPanels.Count - 1].KickButton;
                _startButton.navigation = nav;

                nav = _friendsBackButton.navigation;
                nav.mode = Navigation.Mode.Explicit;
                nav.selectOnLeft = PlayerPanels[PlayerPanels.Count - 1].KickButton;
                _friendsBackButton.navigation = nav;

                nav = PlayerPanels[PlayerPanels.Count - 1].KickButton.navigation;
                nav.selectOnRight = _refreshButton;
                PlayerPanels[PlayerPanels.Count - 1].KickButton.navigation = nav;
            }
        }

        /// <summary>
        /// Renumbers the panels from 1 in list order, so removing the second of three turns "3."
        /// into "2.".
        /// </summary>
        public void RefreshPlayersPosition()
        {
            for (int i = 0; i < PlayerPanels.Count; i++)
            {
                PlayerPanels[i].Position.text = (i + 1) + ".";
            }
        }

        /// <summary>
        /// An unknown ID changes nothing except the renumbering. Kick-button navigation is not
        /// rebuilt here.
        /// </summary>
        public void RemovePlayerPanel(string ID)
        {
            IndividualFriendPanel panel = PlayerPanels.Find(x => x.ID == ID);

            if (panel != null)
            {
                PlayerPanels.Remove(panel);
                Destroy(panel.gameObject);
            }

            RefreshPlayersPosition();
        }

        /// <summary>
        /// Destroy only takes effect at the end of the frame, but the list is cleared at once, so
        /// no stale entry is reached afterwards.
        /// </summary>
        private void CleanPlayerPanel()
        {
            for (int i = 0; i < PlayerPanels.Count; i++)
            {
                Destroy(PlayerPanels[i].gameObject);
            }

            PlayerPanels.Clear();
        }

        private void CleanPlayerPanelExceptControlledPlayer()
        {
            if (PlayerPanels.Count <= 1)
                return;

            // Walks backward from the end so each removal leaves the indices still to be visited
            // unchanged; index 0 is never touched.
            for (int i = PlayerPanels.Count - 1; i >= 1; i--)
            {
                IndividualFriendPanel panel = PlayerPanels[i];

                Destroy(PlayerPanels[i].gameObject);
                PlayerPanels.Remove(panel);
            }
        }

        /// <summary>
        /// Registers the local player with the client control, using the saved ID and display name
        /// and empty third and fourth arguments, and routes the menu's back action to
        /// QuitFriendsPanel.
        /// </summary>
        public void ShowFriendsPanel()
        {
            SelectionPanel.SetActive(false);
            FriendsPanel.SetActive(true);
            _friendsPanelBackButton.Select();
            GameSparksClientControl.AddPlayer(SaveManager.GetPlayerID(), SaveManager.GetDisplayName(), string.Empty, string.Empty);

            MainMenuScreenBehaviour.Instance.backDelegate = QuitFriendsPanel;
        }

        /// <summary>
        /// Stops list refreshes, cancels any force start, leaves the challenge and clears every
        /// player panel and visual before handing back to the selection panel.
        /// </summary>
        public void QuitFriendsPanel()
        { 
            DeactivateFriendOrChallenegerPanels();
            ForceStart = false;
            // HideRaceTimePanel shows the start button and selects Ready, and ResetBackNavigation
            // then hides both again. Focus ends on _friendsPanelButton, which is selected later in
            // this method.
            HideRaceTimePanel();
            FriendsPanel.SetActive(false);
            SelectionPanel.SetActive(true);
            GamesparksManager.Instance.LeaveCurrentChallenge(true, false);

            CleanPlayerPanel();
            GameSparksClientControl.removeAllPlayersVisual();

            ResetBackNavigation();

            GameSetupScript.Instance.OnlineMode = false;
            MainMenuScreenBehaviour.Instance.backDelegate =  MainMenuScreenBehaviour.Instance.OnlineBackPress;
            _friendsPanelButton.Select();
            GameSparksClientControl.IsInAChallenge = false;
            ClearPlayerInvite();
            // The leaving dialog is closed last, so ResetBackNavigation above skips selecting the
            // back button while the dialog is still open.
            LeavingSessionPanel.SetActive(false);
        }

        public void ShowRankedPanel()
        {
            _RankedListActive = true;
            SelectionPanel.SetActive(false);
            RankedPanel.SetActive(true);
            _findMatchButton.Select();
            GameSparksClientControl.AddPlayer(SaveManager.GetPlayerID(), SaveManager.GetDisplayName(), string.Empty, string.Empty);

            MainMenuScreenBehaviour.Instance.backDelegate = QuitRankedPanel;

            RefreshElo();
        }

        /// <summary>
        /// Refuses while the ranked panel is not open or while Cancel is visible, which covers both
        /// an active search and a pending cancel, so back cannot leave in the middle of
        /// matchmaking.
        /// </summary>
        public void QuitRankedPanel()
        {
            if (!_RankedListActive || _cancelMatchButton.gameObject.activeSelf)
                return;

            // When GamesparksManager is not online, matchmaking is quit and the buttons and cancel
            // flag are reset on this side alone.
            if (!GamesparksManager.Instance.IsOnline)
            {
                // Quit matchmaking and refresh the buttons
                GameSparksClientControl.QuitMatchMaking();

                CountDown.text = string.Empty;
                _findMatchButton.gameObject.SetActive(true);
                _cancelMatchButton.gameObject.SetActive(false);
                _time = 0f;
                RenableMatchmaking();
                GameSparksClientControl.SetCancelMatch(false);
            }

            _RankedListActive = false;
            DeactivateFriendOrChallenegerPanels();
            RankedPanel.SetActive(false);
            SelectionPanel.SetActive(true);
            GameSparksClientControl.removeAllPlayersVisual();
            CleanPlayerPanel();

            _rankedPanelButton.Select();
            GameSetupScript.Instance.OnlineMode = false;
            MainMenuScreenBehaviour.Instance.backDelegate =  MainMenuScreenBehaviour.Instance.OnlineBackPress;
            LeavingSessionPanel.SetActive(false);
        }


        public void DeactivateFriendOrChallenegerPanels()
        {
            _friendsListActive = false;
            _ChallengerListActive = false;
        }

        /// <summary>
        /// True whenever the ranked panel is not open, which includes the selection screen.
        /// </summary>
        public bool IsInCasual()
        {
            return !_RankedListActive;
        }

        /// <summary>
        /// Builds a vertical chain refresh, start, ready, back when the start button is visible, or
        /// refresh, ready, back otherwise, then selects Ready. Each struct is a copy of another
        /// button's navigation, so mode and left or right links come from that button.
        /// </summary>
        public void ShowReadyPanelButton()
        {
            _readyButton.gameObject.SetActive(true);

            UnityEngine.UI.Navigation nav = _friendsBackButton.navigation;

            // Navigation when starting button is active
            if (_startButton.gameObject.activeSelf)
            {
                nav.selectOnUp = _refreshButton;
                nav.selectOnDown = _readyButton;
                _startButton.navigation = nav;

                nav.selectOnUp = _startButton;
                nav.selectOnDown = _friendsBackButton;
                _readyButton.navigation = nav;

                nav = _refreshButton.navigation;
                nav.selectOnDown = _startButton;
                _refreshButton.navigation = nav;
            }
            // Navigation when starting button is inactive
            else
            {
                _startButton.gameObject.SetActive(false);
                nav.selectOnUp = _refreshButton;
                nav.selectOnDown = _friendsBackButton;
                _readyButton.navigation = nav;

                nav = _refreshButton.navigation;
                nav.selectOnUp = null;
                nav.selectOnDown = _readyButton;
                _refreshButton.navigation = nav;
            }

            // At this point nav holds the copy last read from the refresh button, so the back
            // button takes its mode and left and right links from refresh.
            nav.selectOnUp = _readyButton;
            nav.selectOnDown = null;
            _friendsBackButton.navigation = nav;

            _readyButton.Select();
        }

        /// <summary>
        /// Shows Start labelled "Start Race" and clears ForceStart before rebuilding the button
        /// chain through ShowReadyPanelButton.
        /// </summary>
        public void DisplayStartRaceButton()
        {
            _startButton.gameObject.SetActive(true);

            ForceStart = false;

            _startButton.GetComponentInChildren<Localize>().SetTerm("Start Race");

            ShowReadyPanelButton();
        }

        /// <summary>
        /// Hides Start, then rebuilds the chain without it.
        /// </summary>
        public void HideStartRaceButton()
        {
            _startButton.gameObject.SetActive(false);

            ShowReadyPanelButton();
        }

        /// <summary>
        /// Only resets the countdown and relabels the start button; it does not make the button
        /// visible.
        /// </summary>
        public void DisplayForceStartRaceButton()
        {
            _time = 0;
            ForceStart = false;

            _startButton.GetComponentInChildren<Localize>().SetTerm("Force start race");
        }

        /// <summary>
        /// Shows the countdown panel (the parent of TimeText) and hides Start, Ready and Back.
        /// Ready's links are set while it is hidden, so they are already correct when it is shown
        /// again.
        /// </summary>
        public void ShowRaceTimePanel()
        {
            _time = 0;

            TimeText.transform.parent.gameObject.SetActive(true);
            _startButton.gameObject.SetActive(false);

            UnityEngine.UI.Navigation nav = _friendsBackButton.navigation;
            nav.selectOnUp = _refreshButton;
            nav.selectOnDown = null;
            _readyButton.navigation = nav;

            nav = _refreshButton.navigation;
            nav.selectOnUp = null;
            nav.selectOnDown = _readyButton;
            _refreshButton.navigation = nav;

            _readyButton.gameObject.SetActive(false);
            _friendsBackButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Reverses ShowRaceTimePanel and rebuilds the full refresh, start, ready, back chain.
        /// _time is reset, so a later countdown starts from the full duration.
        /// </summary>
        public void HideRaceTimePanel()
        {
            _time = 0;

            _startButton.gameObject.SetActive(true);
            TimeText.transform.parent.gameObject.SetActive(false);

            UnityEngine.UI.Navigation nav = _friendsBackButton.navigation;
            nav.selectOnUp = _refreshButton;
            nav.selectOnDown = _readyButton;
            _startButton.navigation = nav;

            nav.selectOnUp = _startButton;
            nav.selectOnDown = _friendsBackButton;
            _readyButton.navigation = nav;

            nav = _refreshButton.navigation;
            nav.selectOnUp = null;
            nav.selectOnDown = _startButton;
            _refreshButton.navigation = nav;

            nav.selectOnUp = _readyButton;
            nav.selectOnDown = null;
            _friendsBackButton.navigation = nav;

            _readyButton.Select();

        }

        /// <summary>
        /// Reduces the column to refresh and back only, and hides Ready and Start.
        /// </summary>
        public void ResetBackNavigation()
        {
            UnityEngine.UI.Navigation nav = _friendsBackButton.navigation;
            nav.selectOnUp = _refreshButton;
            nav.selectOnDown = null;
            _friendsBackButton.navigation = nav;

            nav = _refreshButton.navigation;
            nav.selectOnDown = _friendsBackButton;
            _refreshButton.navigation = nav;

            _readyButton.gameObject.SetActive(false);
            _startButton.gameObject.SetActive(false);

            // Focus is not taken while the leaving dialog is open, so the dialog keeps its own
            // selection.
            if (!LeavingSessionPanel.activeSelf)
                _friendsBackButton.Select();
        }

        /// <summary>
        /// Removes the challenger row and then declines the challenge found by PlayerID. If no
        /// entry matches, Find returns a default FriendsInfo whose IDs are null, and those nulls
        /// are passed on.
        /// </summary>
        public void DeclineChallenge(string playerID)
        {
            // Removing the panel form the challenges panel list
            IndividualFriendPanel panel = _challengersPanel.Find(x => x.ID == playerID);
            if (panel != null)
            {
                _challengersPanel.Remove(panel);
                Destroy(panel.gameObject);
            }

            // Removing the corresponding invitation listing in the invitations list
            FriendsInfo friend = Challenges.Find(x => x.PlayerID == playerID);

            // If it is the current challengers' home
            if (GamesparksManager.Instance.isCurrentChallenge(friend.ChallengeID))
            {
                GamesparksManager.Instance.LeaveCurrentChallenge(true, false);
            }

            GamesparksManager.Instance.SendDeclineChallenge(friend.ChallengeID, friend.PlayerID);
            Challenges.Remove(friend);
        }

        /// <summary>
        /// Maps a challenge ID to its sender, then declines by player ID through DeclineChallenge.
        /// </summary>
        public void DeclineChallengeFromChallengeID(string ChallengeID)
        {
            if (Challenges.Exists(x => x.ChallengeID.Equals(ChallengeID)))
            {
                FriendsInfo info = Challenges.Find(x => x.ChallengeID.Equals(ChallengeID));

                DeclineChallenge(info.PlayerID);
            }
        }

        /// <summary>
        /// Removes the entry and its row on this side only. Unlike DeclineChallenge, it sends no
        /// decline and does not leave the challenge.
        /// </summary>
        public void RemoveChallenge(string ChallengeID)
        {
            if (Challenges.Exists(x => x.ChallengeID.Equals(ChallengeID)))
            {
                FriendsInfo challenger = Challenges.Find(x => x.ChallengeID.Equals(ChallengeID));
                IndividualFriendPanel panel = _challengersPanel.Find(x => x.ID == challenger.PlayerID);

                if (panel != null)
                {
                    _challengersPanel.Remove(panel);
                    Destroy(panel.gameObject);
                }

                Challenges.Remove(challenger);
            }
        }


        /// <summary>
        /// Picks the list by whether a friends rebuild is running, not by which tab is shown, and
        /// each branch still does nothing unless its own list flag is set.
        /// </summary>
        public void OnCLickRefreshButton()
        {
            // Friend list has to be refreshed
            if (_friendsCoroutine == null)
                RefreshFriendsPanelIfActive();
            // Challengers list has to be refreshed
            else
                RefreshChallengersPanelIfActive();
        }

        public void RefreshFriendsPanelIfActive()
        {
            if(_friendsListActive)
                RefreshFriendsPanel();
        }

        /// <summary>
        /// Ignored while a rebuild is already running. Otherwise it flags the friends list active,
        /// gives its tab the selected colours and starts GenerateFriendsPanel, keeping its handle
        /// so that no second rebuild overlaps.
        /// </summary>
        public void RefreshFriendsPanel()
        {
            if (_friendsCoroutine == null)
            {
                _friendsListActive = true;
                _ChallengerListActive = false;

                ColorBlock friendButtonColor = _friendsListButton.colors;
                friendButtonColor.normalColor = _selectedButtonColor;
                friendButtonColor.highlightedColor = _selectedButtonHighlightColor;
                _friendsListButton.colors = friendButtonColor;

                ColorBlock challengerButtonColor = _challengersListButton.colors;
                challengerButtonColor.normalColor = _buttonColor;
                challengerButtonColor.highlightedColor = _buttonHighlightColor;
                _challengersListButton.colors = challengerButtonColor;

                _friendsCoroutine = StartCoroutine(GenerateFriendsPanel());
            }
        }

        public void RefreshChallengersPanelIfActive()
        {
            if(_ChallengerListActive)
                RefreshChallengersPanel();
        }

        /// <summary>
        /// Runs at once and without the guard used for friends: it flags the challengers list
        /// active, gives its tab the selected colours and rebuilds the rows.
        /// </summary>
        public void RefreshChallengersPanel()
        {
            _ChallengerListActive = true;
            _friendsListActive = false;

            ColorBlock friendButtonColor = _friendsListButton.colors;
            friendButtonColor.normalColor = _buttonColor;
            friendButtonColor.highlightedColor = _buttonHighlightColor;
            _friendsListButton.colors = friendButtonColor;

            ColorBlock challengerButtonColor = _challengersListButton.colors;
            challengerButtonColor.normalColor = _selectedButtonColor;
            challengerButtonColor.highlightedColor = _selectedButtonHighlightColor;
            _challengersListButton.colors = challengerButtonColor;

            GenerateChallengersPanel();
        }

        /// <summary>
        /// Waits for GamesparksManager to refresh the friends data, notes by ID which friend row
        /// holds focus so the focus can survive the rebuild, destroys both lists and creates one
        /// row for each friend marked for display.
        /// </summary>
        IEnumerator GenerateFriendsPanel()
        {
            // Preparing to select the disired friend
            yield return StartCoroutine(GamesparksManager.Instance.RefreshFriendsList());

            string selectedFriendID = string.Empty;

            GameObject selection = EventSystem.current.currentSelectedGameObject;

            if (selection != null)
            {
                IndividualFriendPanel SelectedFriend = selection.GetComponentInParent<IndividualFriendPanel>();
                
                if (SelectedFriend != null)
                    selectedFriendID = SelectedFriend.ID;
            }

            // Destroying any friend pannel already existing before
            for (int i = 0; i < _challengersPanel.Count; i++)
            {
                if (_challengersPanel[i] != null)
                    Destroy(_challengersPanel[i].gameObject);
            }

            for (int i = 0; i < _friendsPanel.Count; i++)
            {
                if (_friendsPanel[i] != null)
                    Destroy(_friendsPanel[i].gameObject);
            }

            // Preparing to fill the new panel with GameSparks' friends
            _friendsPanel.Clear();
            _challengersPanel.Clear();

            for (int i = 0; i < FriendsConnected.Count; i++)
            {
                FriendsInfo infos = FriendsConnected[i];

                // Entries whose DisplayPanel is false get no row.
                if (!infos.DisplayPanel)
                    continue;

                IndividualFriendPanel panel = Instantiate(_friendPrefab, FriendsPanelParent);

                panel.DisplayName.text = FriendsConnected[i].PlayerName;
                panel.ID = FriendsConnected[i].PlayerID;

                // The controlled player can't re-invite the player
                if((GameSparksClientControl.IsInAChallenge && GameSetupScript.Instance.IsFriendAlreadyInChallenge(FriendsConnected[i].PlayerID)) || PlayerAlreadyInvited(panel.ID))
                    panel.DisplayInactiveInviteButton();
                else
                    panel.DisplayInviteButton();

                _friendsPanel.Add(panel);
            }


            UnityEngine.UI.Navigation nav;

            // No friends, set navigation for the refresh and 2 call buttons
            if (_friendsPanel == null || _friendsPanel.Count == 0)
            {
                nav = _friendsListButton.navigation;
                nav.selectOnDown = _refreshButton;
                _friendsListButton.navigation = nav;

                nav = _challengersListButton.navigation;
                nav.selectOnDown = _refreshButton;
                _challengersListButton.navigation = nav;

                nav = _refreshButton.navigation;
                nav.selectOnUp = _friendsListButton;
                _refreshButton.navigation = nav;
            }
            // There are friends, set the navigation for the friends buttons
            else
            {
                for (int i = 0; i < _friendsPanel.Count; i++)
                {
                    nav = _friendsPanel[i].InviteButton.navigation;
                    nav.mode = Navigation.Mode.Explicit;

                    // The row that held focus before the rebuild gets it back, and clearing the ID
                    // records that it was found.
                    if (_friendsPanel[i].ID.Equals(selectedFriendID))
                    {
                        // Select it in the UI
                        _friendsPanel[i].InviteButton.Select();
                        selectedFriendID = string.Empty;

                    }

                    // The first row links up to the friends tab and down to the next row, or to
                    // refresh when it is the only row; both tabs then link down to it. With three
                    // rows the chain is tab, 0, 1, 2, refresh.
                    if (i == 0)
                    {
                        nav.selectOnUp = _friendsListButton;
                        nav.selectOnDown = i != _friendsPanel.Count - 1 ? _friendsPanel[i + 1].InviteButton : _refreshButton;
                        nav.selectOnLeft = null;
                        nav.selectOnRight = null;
                        _friendsPanel[i].InviteButton.navigation = nav;

                        nav = _friendsListButton.navigation;
                        nav.selectOnDown = _friendsPanel[i].InviteButton;
                        _friendsListButton.navigation = nav;

                        nav = _challengersListButton.navigation;
                        nav.selectOnDown = _friendsPanel[i].InviteButton;
                        _challengersListButton.navigation = nav;
                    }
                    else if (i == _friendsPanel.Count - 1)
                    {
                        nav.selectOnUp = i != 0 ? _friendsPanel[i - 1].InviteButton : _friendsListButton;
                        nav.selectOnDown = _refreshButton;
                        nav.selectOnLeft = null;
                        nav.selectOnRight = null;
                        _friendsPanel[i].InviteButton.navigation = nav;
                    }
                    else
                    {
                        nav.selectOnUp = _friendsPanel[i - 1].InviteButton;
                        nav.selectOnDown = _friendsPanel[i + 1].InviteButton;
                        nav.selectOnLeft = null;
                        nav.selectOnRight = null;
                        _friendsPanel[i].InviteButton.navigation = nav;
                    }
                }

                // Refresh links back up to the last row.
                if (_friendsPanel.Count > 0)
                {
                    nav = _refreshButton.navigation;
                    nav.selectOnUp = _friendsPanel[_friendsPanel.Count - 1].InviteButton;
                    _refreshButton.navigation = nav;
                }
            }

            // The handle is cleared before any fallback selection, so RefreshFriendsPanel can
            // start a new rebuild from this point on.
            _friendsCoroutine = null;

            // A non-empty ID means the row that had focus is gone, so focus falls back to the
            // friends tab.
            if (!selectedFriendID.Equals(string.Empty))
            {
                _friendsListButton.Select();
            }
        }

        /// <summary>
        /// Rebuilds the challengers list from Challenges without waiting for anything: both row
        /// lists are destroyed, and each entry gets a row with a Join button that carries its
        /// ChallengeID.
        /// </summary>
        void GenerateChallengersPanel()
        {
            string selectedFriendID = string.Empty;

            // Destroying any player pannel already existing before
            for (int i = 0; i < _friendsPanel.Count; i++)
            {
                if (_friendsPanel[i] != null)
                    Destroy(_friendsPanel[i].gameObject);
            }

            for (int i = 0; i < _challengersPanel.Count; i++)
            {
                if (_challengersPanel[i] != null)
                    Destroy(_challengersPanel[i].gameObject);
            }

            // Preparing to fill the new panel with GameSparks' challengers
            _friendsPanel.Clear();
            _challengersPanel.Clear();


            for (int i = 0; i < Challenges.Count; i++)
            {
                IndividualFriendPanel challenger = Instantiate(_friendPrefab, FriendsPanelParent);

                challenger.DisplayName.text = Challenges[i].PlayerName;
                challenger.ID = Challenges[i].PlayerID;
                challenger.ChallengeID = Challenges[i].ChallengeID;

                challenger.DisplayJoinButton();

                _challengersPanel.Add(challenger);
            }


            UnityEngine.UI.Navigation nav;

            // No challengers, set navigation for the refresh and 2 call buttons
            if (_challengersPanel == null || _challengersPanel.Count == 0)
            {
                nav = _challengersListButton.navigation;
                nav.selectOnDown = _refreshButton;
                _challengersListButton.navigation = nav;

                nav = _friendsListButton.navigation;
                nav.selectOnDown = _refreshButton;
                _friendsListButton.navigation = nav;

                nav = _refreshButton.navigation;
                nav.selectOnUp = _challengersListButton;
                _refreshButton.navigation = nav;
            }
            // There are challengers, set the navigation for the challengers buttons
            else
            {
                for (int i = 0; i < _challengersPanel.Count; i++)
                {
                    nav = _challengersPanel[i].JoinButton.navigation;
                    nav.mode = Navigation.Mode.Explicit;

                    if (_challengersPanel[i].ID.Equals(selectedFriendID))
                    {
                        // Select it in the UI
                        _challengersPanel[i].JoinButton.Select();
                        selectedFriendID = string.Empty;

                    }

                    if (i == 0)
                    {
                        nav.selectOnUp = _challengersListButton;
                        nav.selectOnDown = i != _challengersPanel.Count - 1 ? _challengersPanel[i + 1].JoinButton : _refreshButton;
                        _challengersPanel[i].JoinButton.navigation = nav;
                        // The Decline button gets the same navigation as Join, so up and down from
                        // either one move between the Join buttons of neighbouring rows.
                        _challengersPanel[i].DeclineButton.navigation = nav;

                        nav = _challengersListButton.navigation;
                        nav.selectOnDown = _challengersPanel[i].JoinButton;
                        _challengersListButton.navigation = nav;

                        nav = _friendsListButton.navigation;
                        nav.selectOnDown = _challengersPanel[i].JoinButton;
                        _friendsListButton.navigation = nav;
                    }
                    else if (i == _challengersPanel.Count - 1)
                    {
                        nav.selectOnUp = i != 0 ? _challengersPanel[i - 1].JoinButton : _challengersListButton;
                        nav.selectOnDown = _refreshButton;
                        _challengersPanel[i].JoinButton.navigation = nav;
                        _challengersPanel[i].DeclineButton.navigation = nav;

                        nav = _refreshButton.navigation;
                        nav.selectOnUp = _challengersPanel[i].JoinButton;
                        _refreshButton.navigation = nav;
                    }
                    else
                    {
                        nav.selectOnUp = _challengersPanel[i - 1].JoinButton;
                        nav.selectOnDown = _challengersPanel[i + 1].JoinButton;
                        _challengersPanel[i].JoinButton.navigation = nav;
                        _challengersPanel[i].DeclineButton.navigation = nav;
                    }
                }

                if (_challengersPanel.Count > 0)
                {
                    nav = _refreshButton.navigation;
                    nav.selectOnUp = _challengersPanel[_challengersPanel.Count - 1].JoinButton;
                    _refreshButton.navigation = nav;
                }
            }

            if (!selectedFriendID.Equals(string.Empty))
            {
                _friendsListButton.Select();
            }
        }

        /// <summary>
        /// Adds an ID only once, which keeps the list free of duplicates.
        /// </summary>
        public void AddPlayerInvite(string ID)
        {
            if (!InvitesIDList.Contains(ID))
            {
                InvitesIDList.Add(ID);
            }
        }

        /// <summary>
        /// Removes the one stored occurrence; an unknown ID is ignored.
        /// </summary>
        public void RemovePlayerInvite(string ID)
        {
            if (InvitesIDList.Contains(ID))
            {
                InvitesIDList.Remove(ID);
            }
        }

        public void ClearPlayerInvite()
        {
            InvitesIDList.Clear();
        }

        /// <summary>
        /// Read when friend rows are built, to show the invite button of an already invited player
        /// as inactive.
        /// </summary>
        public bool PlayerAlreadyInvited(string ID)
        {
            return InvitesIDList.Contains(ID);
        }

        /// <summary>
        /// Drops the first Challenges entry for this player and the given row. The panel must not
        /// be null, since its GameObject is destroyed.
        /// </summary>
        public void RemoveChallengePanel(IndividualFriendPanel panel, string ID)
        {
            FriendsInfo friend = Challenges.Find(x => x.PlayerID == ID);
            Challenges.Remove(friend);
            _challengersPanel.Remove(panel);

            Destroy(panel.gameObject);
        }

        /// <summary>
        /// Shown only while the friends panel is open; focus moves to the first active Button under
        /// the dialog.
        /// </summary>
        public void DisplayLeavingPanel()
        {
            if (FriendsPanel.activeSelf)
            {
                LeavingSessionPanel.SetActive(true);
                LeavingSessionPanel.GetComponentInChildren<UnityEngine.UI.Button>().Select();
            }
        }

        /// <summary>
        /// Focus returns to the friends back button only if the friends panel is still open.
        /// </summary>
        public void HideLeavingPanel()
        {
            LeavingSessionPanel.SetActive(false);
            if (FriendsPanel.activeSelf)
                _friendsBackButton.Select();
        }
        #endregion
    }
}

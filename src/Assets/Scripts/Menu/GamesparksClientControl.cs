using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Prototype.NetworkLobby;
using GameSparks;
using GameSparks.Api;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Api.Messages;
using GameSparks.Core;
using GameSparks.RT;

public class GamesparksClientControl : MonoBehaviour
{
    public static GamesparksClientControl Instance;

    [SerializeField]
    UnetRoomConnector roomConnector;

    GSTypedResponse Response;

    bool _isGameReady;
    int _port;
    string _iD = string.Empty;

    Dictionary<string, string> _propereties;
    string _token;

    bool _checkForGame = true;
    string _IP = string.Empty;

    public int spawnID = -1;

    public GameObject DefaultModel;
    public List<Transform> ModelsPositions;
    int _nrOfPlayers = -1;
    string _playerID;


    //GameSparks
    GameSparksMessages _gameSparksMessages;
    GameSparksRTUnity gameSparksRTUnity;
    bool _sessionStarted;
    bool _isOpenForMatch = false;
    bool _isCancelingMatch = false;
    string _platformType = "Desktop";
    RTSessionInfo sessionInfo;

    bool _findingMatch = false;
    bool _cancelMatch = false;
    public float CancelTime = 3f;

    bool _isInitialized = false;

    public bool IsInAChallenge = false;

    int _randomLevelIndexInFriendsMode = -1;

    public GameSparksRTUnity GetRTSession()
    {
        return gameSparksRTUnity;
    }

    public RTSessionInfo GetSessionInfo()
    {
        return sessionInfo;
    }

    public bool ChallengeCreator
    {
        get
        {
            return GamesparksManager.Instance.DidICreateTheCurrentChallenge();
        }
        set
        {

        }
    }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;

            DontDestroyOnLoad(gameObject);

            SceneManager.sceneLoaded += OnSceneWasChanged;

            Initialize();
#if UNITY_STANDALONE_WIN || UNITY_WEBGL
            _platformType = "Desktop";
#else
            _platformType = "Mobile";
#endif
        }
        else
            Destroy(this);
    }

    void Initialize()
    {
        if (!_isInitialized)
        {
            ChallengeJoinedMessage.Listener += ChallengeJoinedMessageHandler;
            ChallengeWithdrawnMessage.Listener += ChallengeWithdrawnMessageHandler;
            ChallengeExpiredMessage.Listener += ChallengeExpiredMessageHandler;
            MatchUpdatedMessage.Listener += MatchUpdatedMessageHandler;
            MatchFoundMessage.Listener += MatchFoundMessageHandler;
            MatchNotFoundMessage.Listener += MatchNotFoundMessageHandler;
            ScriptMessage.Listener += GetMessagesHandler;
            _isInitialized = true;
        }
    }

    void OnSceneWasChanged(Scene scene, LoadSceneMode sceneMode)
    {
        _gameSparksMessages = GameSparksMessages.Instance;
        gameSparksRTUnity = GameSparksRTUnity.Instance;

        _cancelMatch = false;
        _findingMatch = false;

        LobbyMainMenu.Instance.ClearPlayerInvite();

        IsInAChallenge = false;
    }

    void Start()
    {
        _gameSparksMessages = GameSparksMessages.Instance;

        _propereties = new Dictionary<string, string>();
        _propereties.Add("msf.mapName", "RealScene");
        _propereties.Add(" msf.sceneName", "MenuSceneMulit");

        _token = "YOUR_ROOM_TOKEN";
        LoadOnlineAccount();
    }

    #region ChallengesMessageHandlers
    void ChallengeJoinedMessageHandler(ChallengeJoinedMessage _message)
    {
        if (!GamesparksManager.Instance.isCurrentChallenge(_message.Challenge.ChallengeId))
        {
            Debug.Log("GamesparksClientControl|ChallengeJoinedMessageHandler] Sombody joined the not current Challenge");
            GamesparksManager.Instance.LeaveChallenge(_message.Challenge.ChallengeId, true, false);

            foreach (var player in _message.Challenge.Accepted)
            {
                GamesparksManager.Instance.KickPlayer(player.Id, GamesparksManager.Instance.CurrentChallengeID, true, true, false);
            }
        }
        else
        {
            Debug.LogError("[GamesparksClientControl] ChallengeJoinedMessage handled");
            Debug.LogError("Who : " + _message.Who);
            List<GSData> participants = _message.BaseData.GetGSData("challenge").GetGSDataList("accepted");
            List<GSData> scriptData = _message.ScriptData.GetGSDataList("ShipConfigs");

            StartCoroutine(ResfrehPlayersVisual(participants, null, scriptData, _message.Challenge.Challenger.Id));

            if (ChallengeCreator)
            {
                LobbyMainMenu.Instance.ShowReadyPanelButton();
            }

            GamesparksManager.Instance.PlayerIsReady(GameSetupScript.Instance.PlayerInfos[0].ID, GameSetupScript.Instance.PlayerInfos[0].isReady);
        }
    }

    void ChallengeWithdrawnMessageHandler(ChallengeWithdrawnMessage _message)
    {
        Debug.LogError("[GamesparksClientControl] ChallengeWithdrawnMessage handled");

        GamesparksManager.Instance.LeaveChallenge(_message.Challenge.ChallengeId, false, false);
        LobbyMainMenu.Instance.DisplayLeavingPanel();
    }

    void ChallengeExpiredMessageHandler(ChallengeExpiredMessage _message)
    {
        Debug.LogError("[GamesparksClientControl] ChallengeExpiredMessage handled");

        GamesparksManager.Instance.LeaveChallenge(_message.Challenge.ChallengeId, false, false);
        LobbyMainMenu.Instance.DisplayLeavingPanel();
    }

    void MatchUpdatedMessageHandler(MatchUpdatedMessage _message)
    {
            Debug.LogError("Update : " + _message.JSONString);
        
            StartCoroutine(ResfrehPlayersVisual(_message.BaseData.GetGSDataList("participants"), _message.BaseData.GetStringList("removedPlayers"), _message.ScriptData.GetGSDataList("ShipConfigs")));
    }

    void MatchFoundMessageHandler(MatchFoundMessage _message)
    {
        Debug.Log("[GamesparksClientControl] MatchFound, Id:" + _message.MatchId);

        if (!_isOpenForMatch)
            return;

        List<GSData> scriptData = _message.ScriptData.GetGSDataList("ShipConfigs");
        
        SetPeerId(_message.BaseData.GetGSDataList("participants"), scriptData);
        
        StartNewRTSession(_message);

        GameSparksMessages.Instance.CancelTimeOut();

        if (LobbyMainMenu.Instance != null)
        {
            if (LobbyMainMenu.Instance.Challenges.Count > 0)
            {
                GameSetupScript.Instance.InvitationReceivedDuringRace.AddRange(LobbyMainMenu.Instance.Challenges);
            }
        }

    }

    public void MatchDetailsRequestHandler(MatchDetailsResponse _message)
    {
        Debug.Log("[GamesparksClientControl] MatchFound, Id:" + _message.MatchId);

        List<GSData> scriptData = _message.ScriptData.GetGSDataList("ShipConfigs");

        SetPeerId(_message.ScriptData.GetGSDataList("participants"), scriptData);

        StartNewRTSession(_message);

        GameSparksMessages.Instance.CancelTimeOut();

        GamesparksManager.Instance.CurrentChallengeID = string.Empty;
        GamesparksManager.Instance.WithdrawChallenge(false,false);

        if (LobbyMainMenu.Instance != null)
        {
            if (LobbyMainMenu.Instance.Challenges.Count > 0)
            {
                GameSetupScript.Instance.InvitationReceivedDuringRace.AddRange(LobbyMainMenu.Instance.Challenges);
            }
        }
    }

    void MatchNotFoundMessageHandler(MatchNotFoundMessage _message)
    {
        Debug.Log("[GamesparksClientControl] Match not found, " + _message.Summary);

        if (LobbyMainMenu.Instance != null)
            LobbyMainMenu.Instance.OnClickQuitMatchmakingGame(true);

        GameSparksMessages.Instance.CancelTimeOut();
    }

    void GetMessagesHandler(ScriptMessage _message)
    {
        Debug.LogError("[GamesparksClientControl] GetMessagesHandler handled " + _message.ExtCode);

        if (_message.ExtCode.Equals("Invitation"))
        {
            Debug.Log("Invitated");
            string playerChallengerName = _message.Data.GetString("ChallengerName");
            if (playerChallengerName.Equals(SaveManager.GetDisplayName()))
            {
                Debug.Log("Challenge sended");
                return;
            }

            string ChallengeID = _message.Data.GetString("ChallengeID");
            string challengerID = _message.Data.GetString("ChallengerID");

            
            int challengeIndex = LobbyMainMenu.Instance.Challenges.FindIndex(x => x.ChallengeID.Equals(ChallengeID));

            LobbyMainMenu.FriendsInfo friend = challengeIndex > -1 ? LobbyMainMenu.Instance.Challenges[challengeIndex] : new LobbyMainMenu.FriendsInfo();

            friend.ChallengeID = ChallengeID;

            if (friend.InvitationPanel != null)
            {
                return;
            }

            if(LobbyMainMenu.Instance.ForceStart || LobbyMainMenu.Instance.DisplayForceStart)
            {
                return;
            }

            if(!MainMenuScreenBehaviour.Instance.MenuHasBeenLoaded())
            {
                return;
            }

            if (!GameSetupScript.Instance.IsThisAGameSceneOrLoading() && GameSetupScript.Instance.EnableChallengeNotifications)
            {
                friend.InvitationPanel = Instantiate(GameSetupScript.Instance.RequestPanel, LobbyMainMenu.Instance.InvitationPanel);
            }
            else if (GameSetupScript.Instance.IsThisAGameScene() && GameSetupScript.Instance.EnableChallengeNotificationsInGame)
            {
                friend.InvitationPanel = Instantiate(GameSetupScript.Instance.RequestPanel, MenuBehaviour.Instance.InvitationPanel);
            }
            else if (GameSetupScript.Instance.IsThisAGameSceneOrLoading() && !GameSetupScript.Instance.IsThisAGameScene() && GameSetupScript.Instance.EnableChallengeNotificationsInGame)
            {
                friend.InvitationPanel = Instantiate(GameSetupScript.Instance.RequestPanel, LoadingScreenManager.Instance.InvitationPanel);
            }

            if (friend.InvitationPanel != null)
            {
                friend.InvitationPanel.ChallengeID = ChallengeID;
                friend.InvitationPanel.ID = challengerID;
                friend.InvitationPanel.ChallengerName = playerChallengerName;
            }


            if (friend.PlayerID == challengerID)
            {
                LobbyMainMenu.Instance.Challenges[challengeIndex] = friend;
                return;
            }

            friend.PlayerID = challengerID;
            friend.PlayerName = playerChallengerName;

            if (!GameSetupScript.Instance.IsThisAGameSceneOrLoading())
            {
                if (challengeIndex == -1)
                {
                    LobbyMainMenu.Instance.Challenges.Add(friend);
                }
                else
                {
                    LobbyMainMenu.Instance.Challenges[challengeIndex] = friend;
                }
                LobbyMainMenu.Instance.RefreshChallengersPanel();
            }
            else
            {
                GameSetupScript.Instance.InvitationReceivedDuringRace.Add(friend);
            }
        }
        else if (_message.ExtCode.Equals("PlayerKicked"))
        {
            if (GameSetupScript.Instance.IsThisAGameScene()||GamesparksManager.Instance.CurrentChallengeID ==null || GamesparksManager.Instance.CurrentChallengeID.Equals(string.Empty))
            {
                GamesparksManager.Instance.CurrentChallengeID = string.Empty;
                return;
            }

            Debug.LogError("[GamesparksClientControl] PlayerKicked handled");
            string PlayerKickedID = _message.Data.GetString("PlayerKickedID");
            Debug.LogError(" kickplayer playerID : " + PlayerKickedID);

            if(PlayerKickedID != SaveManager.GetPlayerID())
            {
                GamesparksManager.Instance.KickPlayer(PlayerKickedID, GamesparksManager.Instance.CurrentChallengeID, false,false,false);
            }
            else
            {
                GamesparksManager.Instance.LeaveCurrentChallenge(false, true);
                LobbyMainMenu.Instance.DisplayLeavingPanel();
            }
            
        }
        else if (_message.ExtCode.Equals("PlayerIsReady"))
        {
            string PlayerID = _message.Data.GetString("playerID") ?? string.Empty;
            bool isReady = _message.Data.GetInt("isReady") == 1 ? true : false;

            GameSetupScript.PlayerInfo playerInfo = GameSetupScript.Instance.PlayerInfos.Find(x => x.ID == PlayerID);

            if (playerInfo != null)
            {
                LobbyMainMenu.Instance.ChangePlayerState(playerInfo, isReady, false);
            }

            if (AreThePlayersReady() && ChallengeCreator)
            {
                LobbyMainMenu.Instance.DisplayStartRaceButton();
            }
            else
            {
                LobbyMainMenu.Instance.HideStartRaceButton();
            }
        }
        else if (_message.ExtCode.Equals("RaceStarted"))
        {
            string matchID = _message.Data.GetString("matchID")??string.Empty;

            GamesparksManager.Instance.SendMatchDetailRequest(matchID);

            _randomLevelIndexInFriendsMode = _message.Data.GetInt("Random_Level") ?? 0;
        }
        else if(_message.ExtCode.Equals("ForceStart"))
        {
            bool forceStart = _message.Data.GetBoolean("ForceStart") ?? false;
            if (forceStart != LobbyMainMenu.Instance.ForceStart)
            {
                if (forceStart)
                {
                    LobbyMainMenu.Instance.ShowRaceTimePanel();
                }
                else
                {
                    LobbyMainMenu.Instance.HideRaceTimePanel();
                }

                LobbyMainMenu.Instance.DisplayForceStart = true;

            }
        } else if (_message.ExtCode.Equals("ChallengeWithdrawn"))
        {
            string ChallengeWithdrawnID = _message.Data.GetString("ChallengeID");

            if (LobbyMainMenu.Instance.Challenges.Exists(x=>x.ChallengeID.Equals(ChallengeWithdrawnID)))
            {
                LobbyMainMenu.FriendsInfo friend = LobbyMainMenu.Instance.Challenges.Find(x => x.ChallengeID.Equals(ChallengeWithdrawnID));
                if (friend.InvitationPanel != null)
                {
                    friend.InvitationPanel.HideInvite();
                }
            }

            LobbyMainMenu.Instance.DeclineChallengeFromChallengeID(ChallengeWithdrawnID);
            LobbyMainMenu.Instance.RefreshChallengersPanelIfActive();
        }
        else if(_message.ExtCode.Equals("ChallengeDeclined"))
        {
            string challengeID = _message.Data.GetString("ChallengeID");
            string DeclinerID = _message.Data.GetString("DeclinerID");

            if (GamesparksManager.Instance.CurrentChallengeID.Equals(challengeID))
            {
                LobbyMainMenu.Instance.RemovePlayerInvite(DeclinerID);
                LobbyMainMenu.Instance.RefreshFriendsPanelIfActive();
            }
        }
    }
    #endregion

    #region MatchHandlers

    public void StartNewRTSession(MatchFoundMessage message)
    {
        if (!_sessionStarted)
        {
            Debug.Log("[GamesparksClientControl] Creating New RT Session Instance...");

            sessionInfo = new RTSessionInfo(message);
            _nrOfPlayers = sessionInfo.GetPlayerList().Count;

            gameSparksRTUnity = GameSparksRTUnity.Instance;

            GSRequestData requestData = new GSRequestData();

            requestData
                .AddNumber("port", (double)message.Port)
                .AddString("host", message.Host)
                .AddString("accessToken", message.AccessToken);

            gameSparksRTUnity.Configure(new FindMatchResponse(requestData),
                (peerId) => OnPlayerConnectedToGame(peerId),
                (peerId) => OnPlayerDisconnected(peerId),
                (ready) => OnRTReady(ready),
                (packet) => OnPacketReceived(packet));

            gameSparksRTUnity.Connect();
            _sessionStarted = true;

            int randomLevelIndex = message.ScriptData.GetInt("Random_Level") ?? 0;

            _gameSparksMessages.SetLevelID(randomLevelIndex);
            _gameSparksMessages.SetNumberOfPlayers(_nrOfPlayers);
            _gameSparksMessages.SetFriendsRace(false);

        }
        else
        {
            Debug.LogError("Session Already Started");
        }



    }

    public void StartNewRTSession(MatchDetailsResponse message)
    {
        if (!_sessionStarted)
        {
            Debug.Log("[GamesparksClientControl] Creating New RT Session Instance...");

            sessionInfo = new RTSessionInfo(message);
            _nrOfPlayers = sessionInfo.GetPlayerList().Count;

            gameSparksRTUnity = GameSparksRTUnity.Instance;

            GSRequestData requestData = new GSRequestData();

            requestData
                .AddNumber("port", (double)message.Port)
                .AddString("host", message.Host)
                .AddString("accessToken", message.AccessToken);

            gameSparksRTUnity.Configure(new FindMatchResponse(requestData),
                (peerId) => OnPlayerConnectedToGame(peerId),
                (peerId) => OnPlayerDisconnected(peerId),
                (ready) => OnRTReady(ready),
                (packet) => OnPacketReceived(packet));

            gameSparksRTUnity.Connect();
            _sessionStarted = true;

            int randomLevelIndex = _randomLevelIndexInFriendsMode != -1 ? _randomLevelIndexInFriendsMode : 3;

            _gameSparksMessages.SetLevelID(randomLevelIndex);
            _gameSparksMessages.SetNumberOfPlayers(_nrOfPlayers);
            _gameSparksMessages.SetFriendsRace(true);
        }
        else
        {
            Debug.LogError("Session Already Started");
        }



    }

    void OnPlayerConnectedToGame(int _peerId)
    {
        Debug.Log("GSM| Player " + _peerId + " Connected");
    }

    void OnPlayerDisconnected(int _peerId)
    {
        Debug.Log("GSM| Player " + _peerId + " Disconnected");
        _gameSparksMessages.OnOpponentDisconnected(_peerId, string.Empty);
    }

    void OnRTReady(bool _isReady)
    {
        if (_isReady)
        {
            _isOpenForMatch = false;
            Debug.Log("GSM| RT Session Connected...");
            _gameSparksMessages.readyToSetup();
        }
    }

    void OnPacketReceived(RTPacket _packet)
    {
        _gameSparksMessages.HandlePackages(_packet);
    }

    public void DisconnectFromGame()
    {
        _sessionStarted = false;
        _nrOfPlayers = -1;
    }

    #endregion

    #region Old
    void Update()
    {

        if (!_isGameReady && !_checkForGame)
        {
            _checkForGame = true;
            Debug.Log("[GameSparkClientControl] Update(StartGetGameInfo())");
            StartCoroutine(GetGameInfo());
        }
    }

    IEnumerator GetGameInfo()
    {
        Debug.Log("[GamesparksClientControl] GetGameInfo_SpawnID: " + _iD);
        GSTypedResponse ResponseClientMatchCheck=null;
        new LogEventRequest().SetEventKey("ClientMatchCheck").SetEventAttribute("spawnID", _iD).Send((response) =>
        {
            ResponseClientMatchCheck = response;
            if(ResponseClientMatchCheck==null)
            {
                Debug.Log("[GameSparkClientControl] ClientMatchCheck Response ==null");
            }
            else
            {
                if (ResponseClientMatchCheck.HasErrors)
                {
                    Debug.Log("[GameSparkClientControl] ClientMatchCheck has Errors");
                    _checkForGame = false;
                }
                else
                {
                    if (ResponseClientMatchCheck.ScriptData.GetBoolean("GameReady") ?? false)
                    {
                        Debug.Log("[GameSparkClientControl] ClientMatchCheck Game IsReady");
                        _isGameReady = true;
                        _checkForGame = false;

                        _IP = ResponseClientMatchCheck.ScriptData.GetString("IP");
                        _port = ResponseClientMatchCheck.ScriptData.GetInt("Port") ?? -1;
                        if (_port != -1)
                        {
                            SetIP_Port();
                        }
                        else
                        {
                            Debug.Log("[GameSparkClientControl] ClientMatchCheck Game wrong IP");
                        }
                    }
                    else
                    {
                        Debug.Log("[GameSparkClientControl] ClientMatchCheck Game Is Not Ready");
                        _checkForGame = false;
                    }
                }
            }
        });
        yield return new WaitWhile(() => ResponseClientMatchCheck == null);
    }



    void StartLookingForGame()
    {
        _checkForGame = true;
        _isGameReady = false;
        StartCoroutine(GetGameInfo());
    }



    public void SetIP_Port()
    {
        
        Debug.Log("[GamesparksClientControl] SettingIPPOrt: " + _iD);
        roomConnector.SetRoomIP(_IP, _port, 0, _propereties, "MenuSceneMulit", _token);


    }

    #region Accounts

    IEnumerator AuthenticateAccount(string userName, string password)
    {
        bool authenticateSucces = true;

        GamesparksManager.Instance.AuthenticatePlayer(userName,password);
        
        yield return new WaitWhile(() => GamesparksManager.Instance.Response == null);

        if (GamesparksManager.Instance.Response.Errors != null)
        {
            authenticateSucces = false;
            var errors = GamesparksManager.Instance.Response.Errors.GetString("error");
            var details = GamesparksManager.Instance.Response.Errors.GetString("DETAILS");
            if (errors != null)
            {
                if (errors.Contains("timeout"))
                {
                    Debug.Log("[GamesparksClientControl|AuthenticateAccount] Connection Timeout...");
                }
                else
                {
                    Debug.Log("[GamesparksClientControl|AuthenticateAccount] Unknown Error...");
                }
            }

            if (details != null)
            {
                Debug.Log("Wrong User or Password...");
            }
        }

        if (authenticateSucces)
        {
            yield return StartCoroutine(GetAccountDetails(userName));
            GamesparksManager.Instance.IsOnline = true;
            GamesparksManager.Instance.StartCheckConnection();
            StartCoroutine(GamesparksManager.Instance.LoadGameInfo());
        }
    }

    void LoadOnlineAccount()
    {
        string username=SaveManager.GetUserName() ?? string.Empty;
        string password=SaveManager.GetPassword() ?? string.Empty;

            
            Debug.Log("private void LoadOnlineAccount()");
            StartCoroutine(AuthenticateAccount(username, password));
        
    }

    void LoadAccount(string username, string password)
    {
        StartCoroutine(AuthenticateAccount(username, password));
        
    }

    IEnumerator GetAccountDetails(string username)
    {
        Debug.Log("GetAccountDetails | GameCleintControl");
        bool getDetailsSucces = true;

        yield return GamesparksManager.Instance.GetAccountDetails();

        if (GamesparksManager.Instance.AccountResponse.Errors != null)
        {
            getDetailsSucces = false;
            var errors = GamesparksManager.Instance.AccountResponse.Errors.GetString("error");

            if (errors != null)
            {
                if (errors.Contains("timeout"))
                {
                    Debug.Log("[GamesparksClientControl|GetAccountDetails] Connection Timeout...");
                }
                else
                {
                    Debug.Log("[GamesparksClientControl|GetAccountDetails]Unknown Error...");
                }
            }

        }

        if (getDetailsSucces)
        {
            AccountDetailsResponse response = (AccountDetailsResponse)GamesparksManager.Instance.AccountResponse;

            foreach (var vg in response.VirtualGoods.BaseData)
            {
                AntigravItem item = ItemDatabase.Instance.FindVirtualGood(vg.Key);
                ItemDatabase.Instance.UnlockItem(item);
            }
            GamesparksManager.Instance.IsOnline = true;

            Debug.Log("Account Login Succesfull");
        }
    }

    #endregion

    #region Match Requests
    public void StartMatchRequest()
    {
        if (_isCancelingMatch)
            return;

        _isOpenForMatch = true;
        GameSetupScript.Instance.OnlinePlayersSkinsList.Clear();
        Debug.Log("[GamesparksClientControl] MatchRequestSend");
        _findingMatch = true;
        new LogEventRequest().SetEventKey("FindMatch")
                             .SetEventAttribute("MatchType", "MULTI_MATCH")
                             .SetEventAttribute("PlatformType", _platformType)
                             .Send((response) =>
                             {
                                 Response = response;

                                 if (!response.HasErrors)
                                 {
                                     Debug.LogError("Add main player");
                                 }
                                 else
                                 {
                                     Debug.LogError("[GameSparksClientcontrol|SetRoomID] Error when sending GameStarted" + response.Errors);
                                 }
                             });
    }
    #endregion

    #endregion

    #region setPlayersVisual
    public IEnumerator ResfrehPlayersVisual(List<GSData> Participants, List<string> RemovedPlayers, List<GSData> ShipsConfigs, string ChallengerId = "")
    {
        if (RemovedPlayers != null)
        {
            for (int i = 0; i < RemovedPlayers.Count; i++)
            {
                RemovePlayerByID(RemovedPlayers[i]);
                yield return null;
            }
        }

        if (Participants != null)
        {
            for (int i = 0; i < Participants.Count; i++)
            {
                AddPlayer(Participants[i].GetString("id"),
                    Participants[i].GetString("displayName") == null ? Participants[i].GetString("name") : Participants[i].GetString("displayName"),
                    ShipsConfigs[i].JSON, ChallengerId);
            }
        }
    }

    void SetPeerId(List<GSData> Participants, List<GSData> ShipsConfigs)
    {
        Debug.Log("GamesparksClientControl|SetPeerID] Number of participants received: " + Participants.Count + "shipConfigs: " + ShipsConfigs.Count);
        if (Participants != null)
        {

            GameSetupScript.Instance.OnlinePlayersSkinsList.Clear();
            GameSetupScript.Instance.DebugNumberofSkinsReceived = 0;
            for (int i = 0; i < Participants.Count; i++)
            {
                Debug.Log("GamesparksClientControl|SetPeerID] Adding player " + i + " info " + Participants[i]);
                Debug.Log("GamesparksClientControl|SetPeerID] " + Participants[i].GetString("id")
                    + "; " + Participants[i].GetString("displayName") == null ? Participants[i].GetString("name")
                    + "; " + ShipsConfigs[i].JSON : Participants[i].GetString("displayName"));
                AddPlayer(Participants[i].GetString("id"),
                    Participants[i].GetString("displayName") == null ? Participants[i].GetString("name") : Participants[i].GetString("displayName"),
                    ShipsConfigs[i].JSON);

                string id = Participants[i].GetString("id") ?? string.Empty;
                Debug.Log("[GameSparksClientControl|SetPeerID] finding playerInfo");
                GameSetupScript.PlayerInfo p = GameSetupScript.Instance.PlayerInfos.Find(x => x.ID == id);

                if (p != null)
                {
                    Debug.Log("[GameSparksClientControl|SetPeerID] Participant " + Participants[i].GetString("displayName") + "found with peerID" + p.PeerID + " and name " + p.DisplayName);
                    p.PeerID = Participants[i].GetInt("peerId") ?? -1;
                    Debug.Log("[GameSparksClientControl|SetPeerID] PlayerInfoPeerId==" + p.PeerID);
                    p.DisplayName = Participants[i].GetString("displayName") ?? "fail";
                    GameSetupScript.Instance.OnlinePlayersSkinsList.Add(p.PeerID, p.Skins);
                    GameSetupScript.Instance.DebugNumberofSkinsReceived = GameSetupScript.Instance.DebugNumberofSkinsReceived + 1;
                }
                else
                {
                    Debug.Log("[GameSparksClientControl|SetPeerID] PlayerInfo == null for ID " + id);
                }
            }
        }
    }

    void setSkin(GameObject player, string skins)
    {
        if (skins == string.Empty)
            return;

        ConfigureShip configuration = player.GetComponentInChildren<ConfigureShip>();

        configuration.setCustomJsonConfig(skins);
    }

    public bool AreThePlayersReady()
    {
        bool arePlayersReady = true;

        if(GameSetupScript.Instance.PlayerInfos.Exists(x=>x.isReady==false))
        {
            arePlayersReady = false;
        }

        return arePlayersReady;
    }


    public void AddPlayer(string ID, string DisplayName, string skins = "", string ChallengerId = "", bool fillInFirstPlayer = false)
    {
        Debug.Log("GamesparksClientControl|AddPlayer] Player " + DisplayName + " and skins " + skins + "will be added");

        if (GameSetupScript.Instance.PlayerInfos.Count <= 0 && !fillInFirstPlayer)
        {
            AddPlayer(SaveManager.GetPlayerID(), SaveManager.GetDisplayName(), string.Empty, string.Empty, true);
        }

        if (GameSetupScript.Instance.PlayerInfos.Exists(x => x.ID.Equals(ID)))
        {
            Debug.Log("GamesparksClientControl|AddPlayer] Player " + DisplayName + " alreadyIn");
            return;
        }

        GameSetupScript.PlayerInfo infos = new GameSetupScript.PlayerInfo();
        infos.Player = Instantiate(DefaultModel, Vector3.zero, Quaternion.identity);

        int i = 0;

        while (i < ModelsPositions.Count)
        {
            if (!GameSetupScript.Instance.PlayerInfos.Exists(x => x.transform.position == ModelsPositions[i].position))
                break;
            i++;
        }

        Transform playerTransform = infos.Player.transform;

        playerTransform.position = ModelsPositions[i].position;
        playerTransform.rotation = ModelsPositions[i].rotation;

        infos.ID = ID;
        playerTransform.name = ID;
        infos.transform = playerTransform;
        infos.Skins = skins;
        infos.DisplayName = DisplayName;
        infos.isReady = false;
        infos.IsChallenger = (ChallengerId == ID) ? true : false;

        setSkin(infos.Player, skins);
        Destroy(infos.Player.GetComponent<ItemShipRotation>());
        Dissolve_Behaviour dissolve_Behaviour = infos.Player.GetComponentInChildren<Dissolve_Behaviour>();
        dissolve_Behaviour.hideAtStart = true;
        dissolve_Behaviour.Dissolve(false, 1.5f);
        GameSetupScript.Instance.PlayerInfos.Add(infos);
        Debug.LogError("player : " + DisplayName + " ID : " + ID);
        if (skins != string.Empty)
        {
            int primNr = JsonUtility.FromJson<ShipConfig>(skins).PrimColorNr;
            infos.InfoPanel = LobbyMainMenu.Instance.AddPlayerPanel(DisplayName, ID, ItemDatabase.Instance.ItemData.PrimColorsList[primNr].PrimaryColor, ChallengerId);
        }
        else
        {
            int primNr = PlayerPrefs.HasKey("PrimColorNr") ? PlayerPrefs.GetInt("PrimColorNr") : 0;
            infos.InfoPanel = LobbyMainMenu.Instance.AddPlayerPanel(DisplayName, ID, ItemDatabase.Instance.ItemData.PrimColorsList[primNr].PrimaryColor, ChallengerId);
        }

        if(LobbyMainMenu.Instance.IsInCasual())
        {
            LobbyMainMenu.Instance.ChangePlayerState(infos, false, true);
        }
    }

    public void removeAllPlayersVisual()
    {
        for (int i = 0; i < GameSetupScript.Instance.PlayerInfos.Count; i++)
        {
            LobbyMainMenu.Instance.RemovePlayerPanel(GameSetupScript.Instance.PlayerInfos[i].ID);

            Destroy(GameSetupScript.Instance.PlayerInfos[i].Player);
        }
        GameSetupScript.Instance.PlayerInfos.Clear();
    }

    public void removeAllPlayersVisualExceptControlledPlayer()
    {
        if (GameSetupScript.Instance.PlayerInfos.Count <= 1)
            return;

        for (int i = GameSetupScript.Instance.PlayerInfos.Count-1; i >=1; i--)
        {
            LobbyMainMenu.Instance.RemovePlayerPanel(GameSetupScript.Instance.PlayerInfos[i].ID);

            GameObject player = GameSetupScript.Instance.PlayerInfos[i].Player;
            GameSetupScript.Instance.PlayerInfos.Remove(GameSetupScript.Instance.PlayerInfos[i]);
            Destroy(player);
        }
    }

    public void RemovePlayerByID(string ID)
    {
        GameSetupScript.PlayerInfo m = GameSetupScript.Instance.PlayerInfos.Find(x => x.ID == ID);

        if (m == null)
            return;

        if (m.Player != null)
            Destroy(m.Player);

        if(GamesparksManager.Instance.DidICreateTheCurrentChallenge())
            LobbyMainMenu.Instance.RemovePlayerInvite(m.ID);

        LobbyMainMenu.Instance.RemovePlayerPanel(m.ID);

        GameSetupScript.Instance.PlayerInfos.Remove(m);
    }


    #endregion

    public void QuitMatchMaking()
    {
        _isOpenForMatch = false;
        _isCancelingMatch = true;
        StartCoroutine(CancelMatchRequest());
    }

    public bool IsCancelingMatch()
    {
        return _isCancelingMatch;
    }

    public void QuitMatch()
    {
        
        gameSparksRTUnity.Disconnect();
    }


    IEnumerator CancelMatchRequest()
    {
        GSTypedResponse Response = null;

        _cancelMatch = true;

        new MatchmakingRequest().SetAction("cancel")
                                .SetMatchShortCode("MULTI_MATCH")
                                .SetMatchGroup(_platformType)
                                .Send((response) => {
                                    Response = response;
                                    if (!response.HasErrors)
                                    {

                                        removeAllPlayersVisualExceptControlledPlayer();

                                        Debug.Log("Match has been cancel");
                                        StartCoroutine(RenableMatchmaking(CancelTime));

                                        
                                    }
                                    else
                                    {
                                        Debug.Log("Match cancel had errors: " + Response);
                                    }

                                });
        yield return new WaitWhile(() => GamesparksManager.Instance.Response == null);
    }

    public void CleanOnlineLobby()
    {
        _findingMatch = false;
        if (MainMenuScreenBehaviour.Instance.backDelegate == new MainMenuScreenBehaviour.BackButtonDelegate(LobbyMainMenu.Instance.QuitRankedPanel)||
            MainMenuScreenBehaviour.Instance.backDelegate == new MainMenuScreenBehaviour.BackButtonDelegate(LobbyMainMenu.Instance.QuitFriendsPanel))
            MainMenuScreenBehaviour.Instance.backDelegate();

        removeAllPlayersVisual();
    }

    IEnumerator RenableMatchmaking(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        _cancelMatch = false;
        _findingMatch = false;
        _isCancelingMatch = false;
    }

    public bool GetCancelMatch()
    {
        return _cancelMatch;
    }

    public void SetCancelMatch(bool value)
    {
        _cancelMatch = value;
    }

    public bool IsFindingMatch()
    {
        return _findingMatch;
    }

    public IEnumerator AcceptChallenge(string challengeID, string playerID)
    {
        float waitTime = 0f;
        if (IsInAChallenge)
        {
            GamesparksManager.Instance.LeaveCurrentChallenge(true, false);
            waitTime = .5f;
        }

        IsInAChallenge = true;
        StartCoroutine(GamesparksManager.Instance.AcceptChallengeRequest(challengeID, playerID,waitTime));
        yield return null;

    }
}

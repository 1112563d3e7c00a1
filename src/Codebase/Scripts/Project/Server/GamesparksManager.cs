/*
 * Keeps one persistent object that sends this game's GameSparks requests and copies their replies
 * into local saves, PlayerPrefs, campaign and level data, and lobby UI. Each request is sent with
 * a callback that fills a response slot. The coroutine methods then poll until that slot is set,
 * so callers can yield on them and run steps in a fixed order, as LoadGameInfo and SaveGameInfo
 * do. Most methods reset and fill the one shared Response property, which is why those chains
 * finish each step before starting the next. Friend-lobby play runs through CurrentChallengeID and
 * the list of challenges created here. SendInvitationToFriend or AcceptChallengeRequest set the
 * ID, and LeaveChallenge, KickPlayer and WithdrawChallenge undo it, with LobbyMainMenu's
 * force-start flags deciding whether leaving goes ahead.
 */
using UnityEngine;
using UnityEngine.Networking;
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;
using GameSparks.Core;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine.SceneManagement;
using Prototype.NetworkLobby;

/// <summary>
/// Single-instance MonoBehaviour: the first copy claims Instance in Awake and survives scene loads,
/// and later copies destroy their own GameObject.
/// </summary>
public class GamesparksManager : MonoBehaviour
{
    /// <summary>
    /// Set true by a successful connection ping or PS4 login, and set false when a ping's reply
    /// reports errors.
    /// </summary>
    public bool IsOnline { get; set; }
    public bool IsReadyToPlay { get; set; }
    public static GamesparksManager Instance;
    public static DateTime GSTimeStamp;
    public GSTypedResponse SteamAccountResponse;
    /// <summary>
    /// Shared reply slot for most requests below: each method sets it to null, sends, and the
    /// callback stores the reply; coroutines then loop until it is non-null again, so two requests
    /// in flight at once share this one slot.
    /// </summary>
    public GSTypedResponse Response { get; private set; }
    public GSTypedResponse AccountResponse { get; private set; }
    /// <summary>
    /// Kept apart from Response so the repeating connection ping waits on its own slot and never
    /// clears or fills the slot other requests are polling.
    /// </summary>
    public GSTypedResponse ConnectionResponse { get; private set; }
    /// <summary>
    /// Empty string means no current friend challenge; it is set when a challenge is created or
    /// joined and reset to empty by LeaveChallenge.
    /// </summary>
    public string CurrentChallengeID = string.Empty;
    /// <summary>
    /// Filled from the GameVersion value in a login reply's script data, falling back to 0 when the
    /// reply carries none.
    /// </summary>
    public float OnlineVersionNumber;
    private string _endpointUrl = string.Empty;
    /// <summary>
    /// Set true at the start of LoadGameInfo and cleared by any load step that fails or finds its
    /// manager or database missing, so after the chain it tells whether those steps all got their
    /// data.
    /// </summary>
    public bool LoadSucceded;
    /// <summary>
    /// IDs of challenges this instance created, added only in SendInvitationToFriend and kept for
    /// the object's lifetime; DidICreateThisChallenge checks membership here to pick withdraw
    /// versus self-kick.
    /// </summary>
    private List<string> _createdChallenges;
    /// <summary>
    /// Guards GetEndpointUrl: while false, callers receive the literal NOTSET instead of the stored
    /// URL.
    /// </summary>
    private bool _endpointUrlSet = false;
    private struct RegionFilter
    {
        public string country;
    }

    public bool XBOXLoginCompleted = false;
    public bool XBOXLoginSuccesfull = false;

    /// <summary>
    /// Handle of the first CheckConnection coroutine; non-null blocks StartCheckConnection from
    /// starting a second ping chain, and it is reset to null only when a ping fails.
    /// </summary>
    Coroutine _isCheckingConnection;

    /// <summary>
    /// A duplicate manager arriving with a new scene destroys itself, so Instance always points at
    /// the first one, which DontDestroyOnLoad keeps alive across scenes.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
            Destroy(gameObject);

        _createdChallenges = new List<string>();
    }
    void Update()
    {
    }

    /// <summary>
    /// On teardown, a challenge this client created and is still in gets withdrawn first, then
    /// LeaveCurrentChallenge clears the lobby state and server membership for the current ID.
    /// </summary>
    void OnDestroy()
    {
        if (LobbyMainMenu.Instance.GameSparksClientControl.IsInAChallenge && DidICreateThisChallenge(CurrentChallengeID))
            WithdrawChallenge();
        LeaveCurrentChallenge();
    }

    /// <summary>
    /// Starts the ping loop only when none is recorded, so repeated calls while online do not stack
    /// parallel loops.
    /// </summary>
    public void StartCheckConnection()
    {
        if (_isCheckingConnection == null)
            _isCheckingConnection = StartCoroutine(CheckConnection());
    }

    /// <summary>
    /// Each pass waits two seconds and sends one CheckConnection event. A good reply starts a fresh
    /// pass and this one ends, giving roughly one ping every two seconds plus round-trip time. A
    /// failed reply ends the chain and tears down the online state.
    /// </summary>
    IEnumerator CheckConnection()
    {
        yield return new WaitForSeconds(2f);
        // Cleared before sending so the WaitWhile at the end blocks until this ping's own reply
        // has arrived.
        ConnectionResponse = null;
        new LogEventRequest().SetEventKey("CheckConnection").Send((response) =>
        {
            ConnectionResponse = response;
            if (!response.HasErrors)
            {
                Debug.Log("Connected");
                IsOnline = true;
                // A new coroutine is started instead of looping here; _isCheckingConnection still
                // holds the first handle, so the chain stays marked as running.
                StartCoroutine(CheckConnection());
            }
            else
            {
                Debug.LogError(response.Errors.JSON);
                Debug.LogError("Has been disconnected");
                IsOnline = false;
                // On failure the match is quit, then the UI path depends on context: in the menu
                // (details canvas present) an online lobby is cleaned and backed out and the
                // canvas refreshes; in an online game scene the lost-connection panel is shown.
                GameSparksMessages.Instance.QuitMatch();
                if (PlayerDetailsCanvas.Instance != null)
                {
                    if (GameSetupScript.Instance.PlayOnline)
                    {
                        GamesparksClientControl.Instance.CleanOnlineLobby();
                        MainMenuScreenBehaviour.Instance.OnlineBackPress();
                    }
                    StartCoroutine(PlayerDetailsCanvas.Instance.RefreshUI());
                }
                else if (GameSetupScript.Instance != null && GameSetupScript.Instance.IsThisAGameScene() && GameSetupScript.Instance.OnlineMode)
                {
                    MenuBehaviour.Instance.DisplayLostConnectionPanel();
                }
                // Clearing the handle lets a later StartCheckConnection begin a new ping chain
                // after reconnecting.
                _isCheckingConnection = null;
                GameSetupScript.Instance.HasBeenDisconnected = true;
            }
        });

        // Keeps this pass alive until its reply is stored; the callback then either starts the
        // next pass or stops the chain.
        yield return new WaitWhile(() => ConnectionResponse == null);
    }

    /// <summary>
    /// Sends the new account and, once it succeeds, stores a local PlayerDetails with the server's
    /// display name and user ID plus the user name and password given here; callers can watch
    /// Response becoming non-null to know the reply came back.
    /// </summary>
    public void RegisterPlayer(string displayName, string userName, string password)
    {
        Response = null;
        new RegistrationRequest().SetDisplayName(displayName).SetPassword(password).SetUserName(userName).Send((response) =>
        {
            Response = response;
            if (!response.HasErrors)
            {
                Debug.Log("Player Registered…");
                PlayerDetails playerDetail = new PlayerDetails();
                playerDetail.DisplayName = response.DisplayName;
                playerDetail.UserName = userName;
                playerDetail.OnlinePassword = password;
                playerDetail.PlayerID = response.UserId;
                // Saved only on success, so a failed registration leaves the previous local player
                // details in place.
                SaveManager.SavePlayerDetails(playerDetail);
            }
            else
            {
                Debug.Log("Error Registering Player…");
            }
        });
    }

    /// USES SESSION TOKEN TO LOGIN
    public void AuthenticateSteamPlayer()
    {
        // Logs in with the session ticket from SteamManager. The display name is synced from that
        // login, and the result is not linked to any player already signed in. The reply is kept
        // in SteamAccountResponse rather than Response.
        Debug.Log("Requesting Steam session ticket...");


        new SteamConnectRequest()
        .SetSessionTicket(SteamManager.Instance.GetSessionTicket())
        .SetSyncDisplayName(true)
        .SetDoNotLinkToCurrentPlayer(true)
        .Send((response) =>
        {
            bool newplayer = true;
            SteamAccountResponse = response;
            if (!response.HasErrors)
            {
                Debug.Log("Player Authenticated ON STEAM..." + response.DisplayName);
                SaveManager.SaveDisplayName(response.DisplayName);
                SaveManager.savePlayerID(response.UserId);

                // newplayer is fixed at true, so this compares the reply's NewPlayer flag against
                // true: the details canvas is refreshed only for a first-time account, and only
                // when that canvas exists.
                if (response.NewPlayer == newplayer)
                {
                    if (PlayerDetailsCanvas.Instance != null)
                        StartCoroutine(PlayerDetailsCanvas.Instance.RefreshUI());
                }
                // The ?? fallback gives 0 when the server sends no GameVersion value.
                OnlineVersionNumber = response.ScriptData.GetFloat("GameVersion") ?? 0;
            }
            else
            {
                Debug.LogError("GamesparksAuthentication: Steam: " + response.Errors);
            }
        });
    }

    /// <summary>
    /// Updates the static FriendsConnected list from the server's friend list and waits on a local
    /// reply variable, so the shared Response is left untouched.
    /// </summary>
    public IEnumerator RefreshFriendsList()
    {
        GSTypedResponse localResponse = null;
        new ListGameFriendsRequest().Send((response) =>
        {
            localResponse = response;
            if (!response.HasErrors)
            {
                foreach (var data in response.Friends)
                {
                    // Position of this friend in the local list by player ID, or -1 when not yet
                    // tracked; the branches below add, update or remove by that index.
                    int indexInFriendList = LobbyMainMenu.FriendsConnected.FindIndex(x => x.PlayerID == data.Id);
                    if (data.Online == true)
                    {
                        if (indexInFriendList >= 0)
                        {
                            // A friend becomes eligible for display only after being seen online
                            // for five seconds. For example, first seen at t=0, a refresh at t=3
                            // changes nothing and a refresh at t=6 sets DisplayPanel.
                            if (DateTime.Now.Subtract(LobbyMainMenu.FriendsConnected[indexInFriendList].TimeStamp).TotalSeconds >= 5)
                            {
                                LobbyMainMenu.FriendsInfo _currentFriend = LobbyMainMenu.FriendsConnected[indexInFriendList];
                                _currentFriend.DisplayPanel = true;
                                // The entry is read, changed and stored back at the same index so
                                // the list holds the updated DisplayPanel value.
                                LobbyMainMenu.FriendsConnected[indexInFriendList] = _currentFriend;
                            }
                        }
                        else
                        {
                            // A newly seen online friend starts hidden, with the current time as
                            // the start of the five-second window checked above.
                            LobbyMainMenu.FriendsInfo newFriend = new LobbyMainMenu.FriendsInfo();
                            newFriend.PlayerName = data.DisplayName;
                            newFriend.PlayerID = data.Id;
                            newFriend.TimeStamp = DateTime.Now;
                            newFriend.DisplayPanel = false;
                            LobbyMainMenu.FriendsConnected.Add(newFriend);
                        }
                    }
                    else
                    {
                        // A friend reported offline is dropped from the list, so coming back
                        // online restarts the five-second window.
                        if (indexInFriendList >= 0)
                            LobbyMainMenu.FriendsConnected.Remove(LobbyMainMenu.FriendsConnected[indexInFriendList]);
                    }
                }
                GSData scriptData = response.ScriptData;
            }
        });

        while (localResponse == null)
            yield return null;
    }

    //Creates room
    public IEnumerator SendInvitationToFriend(string playerID)
    {
        // Creates or reuses a friend challenge, then sends the invite event. Creation happens only
        // when there is no current challenge, so later invites go into the same room. It allows up
        // to eight players and ends thirty minutes after the request.
        const int participantsNumber = 8;
        DateTime endTime = DateTime.Now.AddMinutes(30);

        // Marked as in a challenge before the server replies, so OnDestroy and other lobby checks
        // already treat the client as in a room while creation is pending.
        LobbyMainMenu.Instance.GameSparksClientControl.IsInAChallenge = true;

        //if i'm creating a new challenge
        if (CurrentChallengeID == null || CurrentChallengeID.Equals(string.Empty))
        {
            GSTypedResponse localResponse = null;
            new CreateChallengeRequest()
              .SetAccessType("PUBLIC")
              .SetChallengeShortCode("FriendsRequestChallenge")
              .SetMaxPlayers(participantsNumber)
              .SetEndTime(endTime)
              .Send((response) =>
              {
                  localResponse = response;
                  if (!response.HasErrors)
                  {
                      CurrentChallengeID = response.ChallengeInstanceId;
                      // Recording the new ID here is what later makes LeaveChallenge withdraw the
                      // room instead of kicking the local player from it.
                      _createdChallenges.Add(response.ChallengeInstanceId);
                      Debug.LogError("Challenge instance ID : " + CurrentChallengeID);
                      GSData scriptData = response.ScriptData;
                      LobbyMainMenu.Instance.GameSparksClientControl.ChallengeCreator = true;
                  }
              });

            // The invite below needs CurrentChallengeID, so the coroutine waits for the create
            // reply before sending it.
            while (localResponse == null)
                yield return null;
        }



        Debug.LogError("Challenge Friend ID : " + playerID);
        // The invite carries the friend's ID, the local display name and the challenge ID; the
        // coroutine ends as soon as it is sent, without waiting for the reply.
        new LogEventRequest()
            .SetEventKey("InviteFriends")
            .SetEventAttribute("Friend", playerID)
            .SetEventAttribute("ChallengerName", SaveManager.GetDisplayName())
            .SetEventAttribute("ChallengeID", CurrentChallengeID)

            .Send((response) =>
            {
                if (!response.HasErrors)
                {
                    Debug.LogError("User invited ");
                }
                else
                {
                    Debug.LogError("User not invited ");
                }
            });
    }

    //accept a challenge
    public IEnumerator AcceptChallengeRequest(string challengeID, string playerID, float waitTime = 0)
    {
        // An optional delay in seconds before joining; zero or negative joins at once.
        if (waitTime > 0)
            yield return new WaitForSeconds(waitTime);

        GSTypedResponse localResponse = null;
        new JoinChallengeRequest().SetChallengeInstanceId(challengeID).Send((response) =>
        {
            localResponse = response;
            if (!response.HasErrors)
            {
                LobbyMainMenu.Instance.GameSparksClientControl.ChallengeCreator = false;
                GSData scriptData = response.ScriptData;
                // The roster from the reply replaces every slot except the local player's, using
                // the reply's participant list, ship configs and challenger ID.
                LobbyMainMenu.Instance.GameSparksClientControl.removeAllPlayersVisualExceptControlledPlayer();

                StartCoroutine(LobbyMainMenu.Instance.GameSparksClientControl.ResfrehPlayersVisual(scriptData.GetGSDataList("Participants"),
                                                                                    null,
                                                                                     scriptData.GetGSDataList("ShipConfigs"),
                                                                                    scriptData.GetString("ChallengerId")));
                // The ID is stored only after a successful join, so a failed join leaves the
                // previous CurrentChallengeID as it was.
                CurrentChallengeID = challengeID;

                // A joiner is not the host, so the host icon on the first panel is hidden and the
                // ready button is offered instead.
                LobbyMainMenu.Instance.PlayerPanels[0].HostIcon.gameObject.SetActive(false);
                LobbyMainMenu.Instance.ShowReadyPanelButton();
                GameSetupScript.Instance.OnlineMode = true;
                Debug.LogError("Challenge joined : " + response.Joined);
            }
            else
            {
                Debug.LogError("Challenge NOT joined : " + response.Errors);
            }
        });

        while (localResponse == null)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Asks the server to force-start the current challenge. On success LobbyMainMenu.ForceStart is
    /// set, and that flag later makes KickPlayer and LeaveChallenge stop unless their override
    /// argument is true.
    /// </summary>
    public void SendForceStartMessage()
    {
        new LogEventRequest()
        .SetEventKey("ForceStartRace")
        .SetEventAttribute("ChallengeID", CurrentChallengeID)
        .SetEventAttribute("ForceStart", 1)
        .Send((response) =>
        {
            if (!response.HasErrors)
            {
                LobbyMainMenu.Instance.ForceStart = true;
                LobbyMainMenu.Instance.ShowRaceTimePanel();
                Debug.LogError("ForceStart Message sended");
            }
            else
            {
                Debug.LogError("ForceStart Message not sended");
            }
        });
    }

    /// <summary>
    /// Starts an unranked race for the current challenge. The reply's MatchID is passed to
    /// SendMatchDetailRequest, which hands the match details to the client control.
    /// </summary>
    public void StartRaceWithFriends()
    {
        GameSetupScript.Instance.RankedRace = false;

        new LogEventRequest()
          .SetEventKey("StartRaceWithFriends")
          .SetEventAttribute("ChallengeID", CurrentChallengeID)
          .Send((response) =>
          {
              if (!response.HasErrors)
              {
                  SendMatchDetailRequest(response.ScriptData.GetString("MatchID"));
                  GameSetupScript.Instance.RankedRace = false;
              }
              else
              {
                  Debug.LogError("Race not started");
              }
          });
    }

    /// <summary>
    /// Requests the match with realtime enabled and passes a good reply to
    /// MatchDetailsRequestHandler; errors are only logged.
    /// </summary>
    public void SendMatchDetailRequest(string matchID)
    {
        new MatchDetailsRequest()
        .SetMatchId(matchID)
        .SetRealtimeEnabled(true)
        .Send((response) =>
        {
            if (!response.HasErrors)
            {
                LobbyMainMenu.Instance.GameSparksClientControl.MatchDetailsRequestHandler(response);
            }
            else
            {
                Debug.LogError("MatchDetail response : error");
            }
        });
    }

    /// <summary>
    /// Convenience wrapper applying LeaveChallenge to CurrentChallengeID with the same flags.
    /// </summary>
    public void LeaveCurrentChallenge(bool removeControlledPlayerVisual = true, bool overwriteForceSTart = false)
    {
        LeaveChallenge(CurrentChallengeID, removeControlledPlayerVisual, overwriteForceSTart);
    }

    /// <summary>
    /// Always clears the in-challenge flag and removes the challenge from the lobby list first. The
    /// server side is then handled only for a non-empty ID: a challenge this client created is
    /// withdrawn, any other is left by kicking the local player. ChallengeID must not be null
    /// because Equals is called on it.
    /// </summary>
    public void LeaveChallenge(string ChallengeID, bool removeControlledPlayerVisual = true, bool overwriteForceSTart = false)
    {
        LobbyMainMenu.Instance.GameSparksClientControl.IsInAChallenge = false;
        LobbyMainMenu.Instance.RemoveChallenge(ChallengeID);

        if (!ChallengeID.Equals(string.Empty))
        {
            if (DidICreateThisChallenge(ChallengeID))
            {
                WithdrawChallenge(true, removeControlledPlayerVisual);
                // CurrentChallengeID is reset even when a challenge other than the current one was
                // passed in.
                CurrentChallengeID = string.Empty;
            }
            else
            {
                // Leaving a joined room is done as a self-kick. Its visual flag is false, so the
                // local player's slot is kept, and the force-start override is passed through.
                KickPlayer(SaveManager.GetPlayerID(), ChallengeID, false, false, overwriteForceSTart);
                CurrentChallengeID = string.Empty;
            }
        }

        // While a force start is active or shown, nothing more happens unless the override is set;
        // with the override the friends panel is closed.
        if ((LobbyMainMenu.Instance.ForceStart || LobbyMainMenu.Instance.DisplayForceStart) && !overwriteForceSTart)
            return;
        else if (LobbyMainMenu.Instance.ForceStart || LobbyMainMenu.Instance.DisplayForceStart)
        {
            if (overwriteForceSTart)
            {
                LobbyMainMenu.Instance.QuitFriendsPanel();
            }
        }
    }

    public bool DidICreateTheCurrentChallenge()
    {
        return DidICreateThisChallenge(CurrentChallengeID);
    }

    /// <summary>
    /// True only for IDs created by this instance through SendInvitationToFriend; an empty ID or
    /// one joined through AcceptChallengeRequest gives false.
    /// </summary>
    bool DidICreateThisChallenge(string ChallengeID)
    {
        return _createdChallenges.Contains(ChallengeID);
    }

    /// <summary>
    /// Removes a player from a challenge through a server event. It is ignored during a force start
    /// unless OverwriteForceStart is true, and ChallengeWasWithdrawn is sent as 1 or 0.
    /// </summary>
    public void KickPlayer(string playerID, string challengeID, bool removeControlledPlayerVisual = true, bool ChallengeWasWithdrawn = false, bool OverwriteForceStart = false)
    {
        if (LobbyMainMenu.Instance.ForceStart || LobbyMainMenu.Instance.DisplayForceStart)
        {
            if (!OverwriteForceStart)
                return;
        }
        Debug.LogError(" kickplayer playerID :" + playerID);
        new LogEventRequest()
            .SetEventKey("KickPlayer")
            .SetEventAttribute("ChallengeID", challengeID)
            .SetEventAttribute("PlayerID", playerID)
            .SetEventAttribute("ChallengeWasWithdrawn", ChallengeWasWithdrawn ? 1 : 0)
            .Send((response) =>
            {
                if (!response.HasErrors)
                {
                    // Kicking someone else removes only that player's slot and re-evaluates the
                    // start button. Kicking the local player clears the roster, keeping or
                    // dropping the local slot according to removeControlledPlayerVisual.
                    if (playerID != SaveManager.GetPlayerID())
                    {
                        LobbyMainMenu.Instance.GameSparksClientControl.RemovePlayerByID(playerID);

                        // The start button is shown only when every player is ready and this
                        // client created the current challenge; otherwise it is hidden.
                        if (LobbyMainMenu.Instance.GameSparksClientControl.AreThePlayersReady() && DidICreateThisChallenge(CurrentChallengeID))
                            LobbyMainMenu.Instance.DisplayStartRaceButton();
                        else
                            LobbyMainMenu.Instance.HideStartRaceButton();
                    }
                    else
                    {
                        if (removeControlledPlayerVisual)
                            LobbyMainMenu.Instance.GameSparksClientControl.removeAllPlayersVisual();
                        else
                            LobbyMainMenu.Instance.GameSparksClientControl.removeAllPlayersVisualExceptControlledPlayer();
                    }

                    // With one local player info left, navigation resets and that player is set
                    // back to its default state, hiding the race timer when a force start was
                    // pending.
                    if (GameSetupScript.Instance.PlayerInfos.Count == 1)
                    {
                        LobbyMainMenu.Instance.ResetBackNavigation();
                        LobbyMainMenu.Instance.ChangePlayerState(GameSetupScript.Instance.PlayerInfos[0], false, false);

                        if (LobbyMainMenu.Instance.ForceStart || LobbyMainMenu.Instance.DisplayForceStart)
                            LobbyMainMenu.Instance.HideRaceTimePanel();
                    }
                }
                else
                {
                    Debug.LogError("Player not kicked from challenge: " + response.Errors.JSON);
                }
            });
    }

    /// <summary>
    /// Reports a player's ready state for the current challenge as 1 or 0. These attribute keys use
    /// lower-case first letters, unlike ChallengeID and PlayerID in the other events.
    /// </summary>
    public void PlayerIsReady(string playerID, bool isReady)
    {
        new LogEventRequest()
        .SetEventKey("PlayerIsReady")
        .SetEventAttribute("challengeID", CurrentChallengeID)
        .SetEventAttribute("playerID", playerID)
        .SetEventAttribute("isReady", isReady ? 1 : 0)
        .Send((response) =>
        {
            if (!response.HasErrors)
            {
            }
            else
            {
                Debug.LogError("Error : Player not set");
            }
        });
    }

    /// <summary>
    /// Tells each invited player that the current challenge is withdrawn, then withdraws it on the
    /// server. The reply optionally resets the lobby, and it always clears the force-start flag.
    /// </summary>
    public void WithdrawChallenge(bool CleanLobby = true, bool removeControlledPlayerVisual = true)
    {
        // One WithdrawChallenge event per invited ID; with an empty invite list only the withdraw
        // request below is sent.
        for (int i = 0; i < LobbyMainMenu.Instance.InvitesIDList.Count; i++)
        {
            new LogEventRequest().SetEventKey("WithdrawChallenge")
                 .SetEventAttribute("ChallengeID", CurrentChallengeID)
                 .SetEventAttribute("PlayerID", LobbyMainMenu.Instance.InvitesIDList[i])
                 .Send((response) =>
                 {
                 });
        }

        // The cleanup inside this callback runs for any reply, whether or not it reports errors.
        new WithdrawChallengeRequest().SetChallengeInstanceId(CurrentChallengeID).Send((response) =>
        {
            string challengeInstanceId = response.ChallengeInstanceId;
            GSData scriptData = response.ScriptData;
            // CleanLobby false keeps all slots and OnlineMode as they are; true clears the roster
            // (sparing the local slot when requested), resets the first player's state if any, and
            // leaves online mode.
            if (CleanLobby)
            {
                if (removeControlledPlayerVisual)
                    LobbyMainMenu.Instance.GameSparksClientControl.removeAllPlayersVisual();
                else
                    LobbyMainMenu.Instance.GameSparksClientControl.removeAllPlayersVisualExceptControlledPlayer();

                if (GameSetupScript.Instance.PlayerInfos != null && GameSetupScript.Instance.PlayerInfos.Count > 0)
                    LobbyMainMenu.Instance.ChangePlayerState(GameSetupScript.Instance.PlayerInfos[0], false, false);
                GameSetupScript.Instance.OnlineMode = false;
            }
            // The race timer is hidden before ForceStart is cleared, since the flag is what says
            // the timer was shown.
            if (LobbyMainMenu.Instance.ForceStart)
                LobbyMainMenu.Instance.HideRaceTimePanel();
            LobbyMainMenu.Instance.ForceStart = false;
        });
    }

    /// <summary>
    /// Reports a declined invite with the local player as decliner and the given challenger; the
    /// reply is not examined.
    /// </summary>
    public void SendDeclineChallenge(string ChallengeID, string ChallenegerID)
    {
        new LogEventRequest()
          .SetEventKey("DeclineInvite")
          .SetEventAttribute("ChallengeID", ChallengeID)
          .SetEventAttribute("DeclinerID", SaveManager.GetPlayerID())
          .SetEventAttribute("ChallengerID", ChallenegerID)
          .Send((response) =>
          {
          });

    }

    /// <summary>
    /// Exact string match against the current ID; with no current challenge this is true only for
    /// an empty string.
    /// </summary>
    public bool isCurrentChallenge(string ChallengeId)
    {
        return CurrentChallengeID.Equals(ChallengeId);
    }

    /// <summary>
    /// Username and password login. On success the display name, user name, player ID and password
    /// are saved, then SaveAll runs, and the server's game version is read; Response becomes
    /// non-null when the reply arrives.
    /// </summary>
    public void AuthenticatePlayer(string userName, string password)
    {
        Response = null;
        new AuthenticationRequest().SetUserName(userName).SetPassword(password).Send((response) =>
        {
            Response = response;
            if (!response.HasErrors)
            {
                Debug.Log("Player Authenticated...");
                SaveManager.SaveDisplayName(response.DisplayName);
                SaveManager.SaveUserName(userName);
                SaveManager.savePlayerID(response.UserId);
                SaveManager.SavePassword(password);
                SaveManager.SaveAll();
                // Defaults to 0 when the reply's script data has no GameVersion.
                OnlineVersionNumber = response.ScriptData.GetFloat("GameVersion") ?? 0;
            }
            else
            {
                Debug.Log("Error Authenticating Player...");
            }
        });
    }

    /// <summary>
    /// Logs in with PS4Manager's auth code and waits on a local reply variable, not Response. On
    /// success it marks the client online and saves a PlayerDetails holding only display name and
    /// user ID.
    /// </summary>
    public IEnumerator AuthenticatePS4Player()
    {
        GSTypedResponse localResponse = null;
        new PSNConnectRequest().SetAuthorizationCode(PS4Manager.Instance.AuthCode).Send((response) =>
        {
            Debug.LogError("PSNConnectRequest");
            Debug.Log("errors ? " + response.HasErrors);
            Debug.Log("response.UserId " + response.UserId);
            Debug.Log("response.DisplayName" + response.DisplayName);
            Debug.Log("response.NewPlayer " + response.NewPlayer);
            localResponse = response;

            if (!response.HasErrors)
            {
                Debug.LogError("gs login success! " + response.DisplayName);
                IsOnline = true;

                PlayerDetails playerDetail = new PlayerDetails();
                playerDetail.DisplayName = response.DisplayName;
                playerDetail.PlayerID = response.UserId;
                // The details canvas is refreshed only for a first-time account and only when that
                // canvas exists.
                if (response.NewPlayer == true)
                    if (PlayerDetailsCanvas.Instance != null)
                        StartCoroutine(PlayerDetailsCanvas.Instance.RefreshUI());
                SaveManager.SavePlayerDetails(playerDetail);

                OnlineVersionNumber = response.ScriptData.GetFloat("GameVersion") ?? 0;
            }
            else
            {
                Debug.LogError("Error Authenticating Player...");
                Debug.LogError(response.Errors);
            }
        });
        while (localResponse == null)
        {
            yield return null;
        }
    }

    public bool isXboxEndPointSet()
    {
        return _endpointUrlSet;
    }

    /// <summary>
    /// Callers receive the literal NOTSET until _endpointUrlSet is true, so they should check for
    /// it before using the value as a URL.
    /// </summary>
    public string GetEndpointUrl()
    {
        if (_endpointUrlSet == false)
        {
            return "NOTSET";
        }
        return _endpointUrl;
    }

    /// <summary>
    /// Changes the user name on the server and saves it locally only after a good reply.
    /// </summary>
    public void ChangeUserName(string userName)
    {
        Response = null;
        new GameSparks.Api.Requests.ChangeUserDetailsRequest().SetUserName(userName).Send((response) =>
        {
            Response = response;
            if (!response.HasErrors)
            {
                Debug.Log("Username Changed...");
                SaveManager.SaveUserName(userName);
            }
            else
            {
                Debug.Log("Error changing username...");
            }
        });
    }

    /// <summary>
    /// Changes the display name on the server and saves it locally only after a good reply.
    /// </summary>
    public void ChangeDisplayName(string displayName)
    {
        Response = null;
        new GameSparks.Api.Requests.ChangeUserDetailsRequest().SetDisplayName(displayName).Send((response) =>
        {
            Response = response;
            if (!response.HasErrors)
            {
                Debug.Log("Displayname changed...");
                SaveManager.SaveDisplayName(displayName);
            }
            else
            {
                Debug.Log("Error changing displayname...");
            }
        });
    }

    /// <summary>
    /// The server checks the old password; only on success is the new one saved locally.
    /// </summary>
    public void ChangePassword(string oldPas, string newPas)
    {
        Response = null;
        new GameSparks.Api.Requests.ChangeUserDetailsRequest().SetOldPassword(oldPas).SetNewPassword(newPas).Send((response) =>
        {
            Response = response;
            if (!response.HasErrors)
            {
                Debug.Log("Password changed...");
                SaveManager.SavePassword(newPas);
            }
            else
            {
                Debug.Log("Error changing displayname...");
            }
        });
    }

    /// <summary>
    /// Loads display name, Elo score (from Currency6), credits (from Currency1) and country into
    /// local state, waiting on AccountResponse rather than the shared Response.
    /// </summary>
    public IEnumerator GetAccountDetails()
    {
        Debug.LogError("GetAccountDetails auth " + GS.Authenticated);
        AccountResponse = null;
        new AccountDetailsRequest().SetDurable(false).Send((response) =>
        {
            AccountResponse = response;

            if (!response.HasErrors)
            {
                Debug.Log("Account Details Found..." + response.DisplayName);
                SaveManager.SaveDisplayName(response.DisplayName);
                // The currency values are cast to int before saving.
                SaveManager.SaveEloScore((int)response.Currency6.Value);
                SaveManager.SaveCredits((int)response.Currency1.Value);
                GameSetupScript.Instance.PlayerCountry = response.Location.Country;
            }
            else
            {
                // When details can't be read, fixed defaults are saved instead: 10000 Elo and 1000
                // credits.
                SaveManager.SaveEloScore(10000);
                SaveManager.SaveCredits(1000);
                Debug.LogWarning("No account details found!");
            }
        });

        while (AccountResponse == null)
            yield return null;
    }

    /// <summary>
    /// Refreshes local credits and Elo from the server and saves them, waiting on a local reply
    /// variable so it can run while another request is using Response.
    /// </summary>
    public IEnumerator GetCurrency()
    {
        GSTypedResponse _response = null;
        new AccountDetailsRequest().Send((response) =>
        {
            _response = response;
            if (!response.HasErrors)
            {
                Debug.Log("Currency Found...");
                SaveManager.SaveCredits((int)response.Currency1);
                SaveManager.SaveEloScore((int)response.Currency6);
                SaveManager.SaveAll();
            }
            else
            {
                Debug.LogWarning("No currency found!");
            }
        });

        yield return new WaitWhile(() => _response == null);
    }

    /// <summary>
    /// Pushes the local credit balance to the server by sending only the difference. For example,
    /// 1500 locally and 1200 on the server sends +300, and 1000 locally sends -200. AddCurrency
    /// resets Response, so the wait below lasts until that add reply too.
    /// </summary>
    public IEnumerator UpdateOnlineCurrency()
    {
        Response = null;
        new AccountDetailsRequest().Send((response) =>
        {
            Response = response;
            if (!response.HasErrors)
            {
                Debug.Log("Currency GamesparkIsOutOfDate...");
                int difference = SaveManager.GetCredits() - (int)response.Currency1;
                if (difference != 0)
                    AddCurrency(difference);
            }
            else
            {
                Debug.LogWarning("No currency found!");
            }
        });

        yield return new WaitWhile(() => Response == null);
    }

    public IEnumerator UpdateOnlineVirtualGoods()
    {
        // Only the keys of the locally saved virtual goods are sent, as a list of names.
        List<string> virtualGoods = SaveManager.GetVirtualsGoods().Keys.ToList<string>();
        Response = null;
        new GameSparks.Api.Requests.LogEventRequest()
            .SetEventKey("UpdateVirtualGoods")
            .SetEventAttribute("VirtualGoods", virtualGoods)
            .Send((response) =>
            {
                Response = response;

                if (!response.HasErrors)
                {
                    Debug.Log("virtual goods updated");
                }
                else
                {
                    Debug.Log("virtuals goods not updated");
                }
            });

        while (Response == null)
            yield return null;
    }

    public void RequestPasswordReset(string userName)
    {
        Response = null;
        var data = new GSRequestData()
           .AddString("action", "passwordRecoveryRequest");

        // Starts password recovery through an authentication request: the password is sent empty
        // and the action goes in script data under the "action" key.
        new AuthenticationRequest().SetUserName(userName).SetPassword(string.Empty).SetScriptData(data).Send((response) =>
        {
            Response = response;
            if (response.HasErrors)
            {
                Debug.Log("Mailing user token...");
                SaveManager.SaveUserName(userName);
            }
        });
    }

    public void ResetPassword(string userName, string password, string token)
    {
        Response = null;
        // Reset details travel as script data: the action name, the new password and the token,
        // with an empty password field on the request itself.
        var data = new GSRequestData();
        data.AddString("action", "resetPassword");
        data.AddString("password", password);
        data.AddString("token", token);

        new AuthenticationRequest().SetUserName(userName).SetPassword(string.Empty).SetScriptData(data).Send((response) =>
        {
            Response = response;
            if (response.HasErrors)
            {
                Debug.Log("Reseting Password...");
                SaveManager.SaveUserName(userName);
                SaveManager.SavePassword(password);
            }
        });
    }

    /// <summary>
    /// Loads the saved ship configuration from the server into PlayerPrefs and waits on the shared
    /// Response.
    /// </summary>
    public IEnumerator GetShipConfig()
    {
        Response = null;
        new LogEventRequest().SetEventKey("Get_ShipConfig")
            .Send((response) =>
            {
                Response = response;
                if (!response.HasErrors)
                {
                    Debug.Log("Ship config loaded from GameSparks...");
                    GSData _data = response.ScriptData.GetGSData("ShipConfig");

                    if (_data != null)
                    {
                        // Each key takes the server value when present, otherwise keeps its
                        // current PlayerPrefs value, which is 0 when that key was never set.
                        PlayerPrefs.SetInt("ShipNr", _data.GetInt("ShipNr") ?? PlayerPrefs.GetInt("ShipNr"));
                        PlayerPrefs.SetInt("WingNr", _data.GetInt("WingNr") ?? PlayerPrefs.GetInt("WingNr"));
                        PlayerPrefs.SetInt("TransNr", _data.GetInt("TransNr") ?? PlayerPrefs.GetInt("TransNr"));
                        PlayerPrefs.SetInt("PlatingNr", _data.GetInt("PlatingNr") ?? PlayerPrefs.GetInt("PlatingNr"));
                        PlayerPrefs.SetInt("SkinNr", _data.GetInt("SkinNr") ?? PlayerPrefs.GetInt("SkinNr"));
                        PlayerPrefs.SetInt("PrimColorNr", _data.GetInt("PrimColorNr") ?? PlayerPrefs.GetInt("PrimColorNr"));
                        PlayerPrefs.SetInt("SecColorNr", _data.GetInt("SecColorNr") ?? PlayerPrefs.GetInt("SecColorNr"));
                        PlayerPrefs.SetInt("DecalNr", _data.GetInt("DecalNr") ?? PlayerPrefs.GetInt("DecalNr"));
                        PlayerPrefs.SetInt("DisolveNr", _data.GetInt("DisolveNr") ?? PlayerPrefs.GetInt("DisolveNr"));
                        PlayerPrefs.SetInt("GlowEdgeNr", _data.GetInt("GlowEdgeNr") ?? PlayerPrefs.GetInt("GlowEdgeNr"));
                    }
                }
                else
                {
                    Debug.Log("Something went wrong loading the ship configuration!");
                }
            });

        while (Response == null)
            yield return null;
    }

    /// <summary>
    /// Sends the configuration string as given and logs the reply JSON on success; nothing waits on
    /// this reply.
    /// </summary>
    public void SetShipConfig(string config)
    {
        Response = null;
        new LogEventRequest()
            .SetEventKey("Set_ShipConfig")
            .SetEventAttribute("Config", config)
            .Send((response) =>
            {
                Response = response;
                if (!response.HasErrors)
                {
                    Debug.Log("Ship config saved to GameSparks...");
                    Debug.Log(Response.JSONString);
                }
                else
                {
                    Debug.Log("Something went wrong saving the ship configuration!");
                }
            });
    }

    /// <summary>
    /// Zero is ignored so no event is sent. Any other amount, positive or negative, is sent, and a
    /// good reply starts GetCurrency to pull the new balance into local saves.
    /// </summary>
    public void AddCurrency(int amount)
    {
        if (amount == 0)
        {
            return;
        }

        Response = null;
        new LogEventRequest().SetEventKey("Add_Currency1")
            .SetEventAttribute("Currency", amount)
            .Send((response) =>
            {
                Response = response;
                if (!response.HasErrors)
                {
                    Debug.Log("Currency Added...");
                    StartCoroutine(GetCurrency());
                }
                else
                {
                    Debug.LogWarning("Something went wrong adding currency!");
                }
            });
    }

    /// <summary>
    /// Sends an experience amount as given; the reply is only logged.
    /// </summary>
    public void AddExperience(int amount)
    {
        Response = null;
        new LogEventRequest().SetEventKey("Add_Experience")
            .SetEventAttribute("Experience", amount)
            .Send((response) =>
            {
                Response = response;
                if (!response.HasErrors)
                {
                    Debug.Log("Experience Added...");
                }
                else
                {
                    Debug.LogWarning("Something went wrong adding experience!");
                }
            });
    }

    /// <summary>
    /// Sends an item code to unlock; the reply is only logged.
    /// </summary>
    public void ItemUnlock(string code)
    {
        Response = null;
        new LogEventRequest()
            .SetEventKey("Unlock_Item")
            .SetEventAttribute("Code", code)
            .Send((response) =>
            {
                Response = response;
                if (!response.HasErrors)
                {
                    Debug.Log("item unlocked...");
                }
                else
                {
                    Debug.Log("Unable to Unlock...");
                }
            });
    }

    public IEnumerator BuyItem(string item)
    {
        Response = null;
        // Buys one unit of the item using currency type 1.
        new BuyVirtualGoodsRequest()
            .SetCurrencyType(1)
            .SetQuantity(1)
            .SetShortCode(item)
            .Send((response) =>
            {
                Response = response;
                if (!response.HasErrors)
                {
                    // SetTimeStamp sets Response back to null and sends its own event, so on
                    // success the loop below keeps waiting until the timestamp reply arrives too.
                    SetTimeStamp();
                    Debug.Log("item buy...");
                }
                else
                {
                    Debug.Log($"Unable to buy item...{response.Errors.JSON}");
                }
            });

        while (Response == null)
            yield return null;

        // Credits are refreshed after the reply whether or not the purchase succeeded;
        // PlayerDetailsCanvas.Instance must exist here.
        yield return StartCoroutine(PlayerDetailsCanvas.Instance.RefreshCredits());
    }
    public void SetTimeStamp()
    {
        DateTime myDateTime;

        // The stored stamp is now plus ten seconds, sent as DateTime.ToString() text, which
        // follows the current culture's date format.
        myDateTime = DateTime.SpecifyKind(DateTime.Now.AddSeconds(10), DateTimeKind.Local);
        Response = null;
        new LogEventRequest()
            .SetEventKey("SetTimeStamp")
            .SetEventAttribute("Date", myDateTime.ToString())
            .Send((response) =>
            {
                Response = response;
                if (!response.HasErrors)
                {
                    Debug.Log("TimeStamp has been set");

                }
                else
                {
                    Debug.LogError(response.Errors);
                }
            });


    }

    public IEnumerator LoadGameInfo()
    {
        // Starts as success; each failing step below clears it. Steps run strictly one after
        // another because each waits on the shared Response before the next one resets it.
        LoadSucceded = true;
        yield return StartCoroutine(LoadPlayer());
        yield return StartCoroutine(LoadCampaign());
        yield return StartCoroutine(LoadWolrdRecord());
        yield return StartCoroutine(LoadPersonnalRecord());
        yield return StartCoroutine(LoadHangarItem());
        yield return StartCoroutine(GetShipConfig());
        yield return StartCoroutine(GetMatchGlobalInfo());
        // One request per campaign cup and then per campaign bot, indexed 0 to Count-1 in list
        // order; CampaignData.Instance must exist for these counts.
        for (int i = 0; i < CampaignData.Instance.CampaignCups.Count; ++i)
        {
            yield return StartCoroutine(LoadCup(i));
        }
        for (int i = 0; i < CampaignData.Instance.CampaignBots.Count; ++i)
        {
            yield return StartCoroutine(LoadBot(i));
        }
    }

    public IEnumerator GetMatchGlobalInfo()
    {
        // Without a lobby menu in the scene, nothing is requested and the coroutine ends at once.
        if (LobbyMainMenu.Instance != null)
        {
            Response = null;
            new LogEventRequest()
            .SetEventKey("Get_Match_Global_Info")
            .Send((response) =>
            {
                Response = response;
                if (!response.HasErrors)
                {
                    GSData _newdata = response.ScriptData.GetGSData("MatchGlobalInfo");
                    if (_newdata != null)
                    {
                        // The match-finding time defaults to 10 when the server data has no
                        // FindMatchTime.
                        GameSetupScript.Instance.setFindMatchTime(_newdata.GetInt("FindMatchTime") ?? 10);
                    }
                }
            });

            while (Response == null)
                yield return null;
        }
    }

    /// <summary>
    /// Needs CampaignManager; when it is missing, LoadSucceded is cleared and nothing is requested.
    /// </summary>
    public IEnumerator LoadCampaign()
    {
        if (CampaignManager.Instance != null)
        {
            Response = null;
            new LogEventRequest()
              .SetEventKey("Get_Campaign")
              .Send((response) =>
              {
                  Response = response;
                  if (!response.HasErrors)
                  {
                      GSData _data = response.ScriptData.GetGSData("Campaign");
                      if (_data != null)
                      {
                          // Picks the cup whose CupName equals the server's Current_Cup, or the
                          // empty string when absent; with no match Find returns the type's
                          // default, and that value is passed to SetCurrentCup.
                          CampaignManager.Instance.SetCurrentCup(CampaignData.Instance.CampaignCups.Find(x => x.CupName == (_data.GetString("Current_Cup") ?? string.Empty)));
                      }
                  }
                  else
                  {
                      Debug.Log("Unable to load campaign info...");
                      LoadSucceded = false;
                  }
              });
            while (Response == null)
                yield return null;
        }
        else
        {
            LoadSucceded = false;
            yield return null;
        }
    }

    IEnumerator LoadPlayer()
    {
        if (CampaignManager.Instance != null)
        {
            // The player object is taken before sending and filled in the callback with name,
            // position and score, defaulting to empty and 0.
            CampaignContestant player = CampaignManager.Instance.Player;
            Response = null;
            new LogEventRequest()
              .SetEventKey("Get_Player")
              .Send((response) =>
            {
                Response = response;
                if (!response.HasErrors)
                {

                    GSData _data = response.ScriptData.GetGSData("Player");


                    if (_data != null)
                    {
                        player.Name = _data.GetString("Name") ?? string.Empty;
                        player.Position = _data.GetInt("Position") ?? 0;
                        player.Score = _data.GetInt("Score") ?? 0;
                    }
                }
                else
                {
                    Debug.Log("Unable to load player cup...");
                    LoadSucceded = false;
                }
            });

            while (Response == null)
                yield return null;
        }
        else
        {
            LoadSucceded = false;
            yield return null;
        }
    }

    IEnumerator LoadCup(int index)
    {
        // Cleared before the null check, so when CampaignData is missing Response stays null until
        // another request fills it.
        Response = null;
        if (CampaignData.Instance != null)
        {
            // index must be within CampaignCups; the server request uses the same index to choose
            // the cup.
            CampaignCup cup = CampaignData.Instance.CampaignCups[index];
            new LogEventRequest()
              .SetEventKey("Get_Cup")
              .SetEventAttribute("Cup", index)
              .Send((response) =>
              {
                  Response = response;
                  if (!response.HasErrors)
                  {
                      GSData _data = response.ScriptData.GetGSData("Cup");
                      if (_data != null)
                      {
                          // Missing values default to unlocked (false) and level 0.
                          cup.IsLocked = _data.GetBoolean("IsLocked") ?? false;
                          cup.currentLevel = _data.GetInt("CurrentLevel") ?? 0;
                      }
                  }
                  else
                  {
                      Debug.Log("Unable to load " + index + " cup...");
                      LoadSucceded = false;
                  }
              });

            while (Response == null)
                yield return null;
        }
        else
        {
            LoadSucceded = false;
            yield return null;
        }
    }

    IEnumerator LoadBot(int index)
    {
        Response = null;
        if (CampaignData.Instance != null)
        {
            // index must be within CampaignBots; the server request uses the same index to choose
            // the bot.
            CampaignBot bot = CampaignData.Instance.CampaignBots[index];
            new LogEventRequest()
              .SetEventKey("Get_Bot")
              .SetEventAttribute("Bot", index)
              .Send((response) =>
              {
                  Response = response;
                  if (!response.HasErrors)
                  {
                      GSData _data = response.ScriptData.GetGSData("Bot");
                      if (_data != null)
                      {
                          bot.Score = _data.GetInt("Score") ?? 0;
                          bot.Position = _data.GetInt("Position") ?? 0;
                          // The ?? applies to the whole concatenation, so a missing name becomes
                          // "bot_" plus the index, such as "bot_2" for index 2.
                          bot.Name = _data.GetString("Name") ?? "bot_" + index;
                      }
                  }
                  else
                  {
                      Debug.Log("Unable to load Bot " + index + " cup...");
                      LoadSucceded = false;
                  }
              });

            while (Response == null)
                yield return null;
        }
        else
        {
            LoadSucceded = false;
            yield return null;
        }
    }

    ///load all local world records
    public IEnumerator LoadWolrdRecord()
    {
        // Fills each level's WRRecord per race type. A reply with errors is only logged here; only
        // a missing LevelDatabase clears LoadSucceded.
        Response = null;
        if (LevelDatabase.Instance != null)
        {
            new LogEventRequest()
              .SetEventKey("Get_World_Record")
              .Send((response) =>
              {
                  List<LevelData> levels = LevelDatabase.Instance.LevelDataList;
                  Response = response;
                  if (!response.HasErrors)
                  {
                      GSData _data = response.ScriptData.GetGSData("Records");

                      if (_data != null)
                      {


                          // Walks every RaceType value below Count and uses the enum name as the
                          // key of that race type's record group.
                          for (int raceTypeIndex = 0; raceTypeIndex < (int)GameManager.RaceType.Count; raceTypeIndex++)
                          {
                              string raceTypeName;
                              raceTypeName = ((GameManager.RaceType)raceTypeIndex).ToString();
                              GSData _recordUnit = _data.GetGSData(raceTypeName);

                              if (_recordUnit != null)
                              {
                                  foreach (var level in _recordUnit.BaseData)
                                  {
                                      string levelName = level.Key;
                                      // A key ending in _Reversed maps to the reverse variant of
                                      // the base level. For example, a key "Canyon_Reversed"
                                      // matches the level with BuildName "Canyon" and
                                      // IsReverseLevel true. Plain keys match by BuildName alone.
                                      if (level.Key.Contains("_Reversed"))
                                      {
                                          var l = levels.Find(x => x.BuildName == levelName.Replace("_Reversed", string.Empty) && x.IsReverseLevel);
                                          if (l != null)
                                              l.WRRecord[raceTypeName] = _recordUnit.GetFloat(level.Key) ?? 0;
                                      }
                                      else
                                      {
                                          var l = levels.Find(x => x.BuildName == level.Key);
                                          if (l != null)
                                              l.WRRecord[raceTypeName] = _recordUnit.GetFloat(level.Key) ?? 0;
                                      }
                                  }
                              }
                          }
                      }
                  }
                  else
                  {
                      Debug.Log("Unable to World record ");
                  }
              });

            while (Response == null)
                yield return null;
        }
        else
        {
            LoadSucceded = false;
            yield return null;
        }
    }

    ///load player records from gamesparks
    public IEnumerator LoadPersonnalRecord()
    {
        // Same walk as LoadWolrdRecord but filling each level's PBRecord from the player's own
        // records; errors are only logged and only a missing LevelDatabase clears LoadSucceded.
        Response = null;
        if (LevelDatabase.Instance != null)
        {
            new LogEventRequest()
              .SetEventKey("Get_Personnal_Record")
              .Send((response) =>
              {
                  List<LevelData> levels = LevelDatabase.Instance.LevelDataList;
                  Response = response;
                  if (!response.HasErrors)
                  {
                      GSData _data = response.ScriptData.GetGSData("Records");

                      if (_data != null)
                      {
                          // Each race type's enum name selects one group of per-level times; a
                          // missing group is skipped.
                          for (int raceTypeIndex = 0; raceTypeIndex < (int)GameManager.RaceType.Count; raceTypeIndex++)
                          {
                              string raceTypeName;
                              raceTypeName = ((GameManager.RaceType)raceTypeIndex).ToString();
                              GSData _recordUnit = _data.GetGSData(raceTypeName);


                              if (_recordUnit != null)
                              {
                                  foreach (var level in _recordUnit.BaseData)
                                  {
                                      string levelName = level.Key;
                                      // A key ending in _Reversed is matched to the reverse level
                                      // with the base build name, mirroring the suffix
                                      // SavePersonnalRecord appends.
                                      if (level.Key.Contains("_Reversed"))
                                      {
                                          var l = levels.Find(x => x.BuildName == levelName.Replace("_Reversed", string.Empty) && x.IsReverseLevel);
                                          if (l != null)
                                              l.PBRecord[raceTypeName] = _recordUnit.GetFloat(level.Key) ?? 0;
                                      }
                                      else
                                      {
                                          var l = levels.Find(x => x.BuildName == level.Key);
                                          if (l != null)
                                              l.PBRecord[raceTypeName] = _recordUnit.GetFloat(level.Key) ?? 0;
                                      }
                                  }
                              }
                          }
                      }
                  }
                  else
                  {
                      Debug.Log("Unable to personnal record ");
                  }
              });

            while (Response == null)
                yield return null;
        }
        else
        {
            LoadSucceded = false;
            yield return null;
        }
    }

    /// <summary>
    /// Unlocks and reveals owned hangar items from the account's virtual goods, then saves the
    /// whole virtual-goods map locally. ItemDatabase.Instance must exist.
    /// </summary>
    public IEnumerator LoadHangarItem()
    {
        Response = null;
        new AccountDetailsRequest()
            .Send((response) =>
            {
                Response = response;
                if (!response.HasErrors)
                {
                    ItemDatabaseData itemDatabase = ItemDatabase.Instance.ItemData;
                    if (itemDatabase != null)
                    {
                        // Each owned good is looked up by VirtualGoodName in skins, ships, wings,
                        // transmissions and platings, in that order; the first match is unlocked
                        // and continue skips the rest, and a name matching none is ignored.
                        foreach (var item in response.VirtualGoods.BaseData)
                        {
                            AntigravItem currentItem = itemDatabase.SkinsList.Find(x => x.VirtualGoodName == item.Key.ToString());
                            if (currentItem != null)
                            {
                                currentItem.IsInvisibleToPlayer = false;
                                currentItem.locked = false;
                                continue;
                            }
                            currentItem = itemDatabase.ShipList.Find(x => x.VirtualGoodName == item.Key.ToString());
                            if (currentItem != null)
                            {
                                currentItem.IsInvisibleToPlayer = false;
                                currentItem.locked = false;
                                continue;
                            }

                            currentItem = itemDatabase.WingList.Find(x => x.VirtualGoodName == item.Key.ToString());
                            if (currentItem != null)
                            {
                                currentItem.IsInvisibleToPlayer = false;
                                currentItem.locked = false;
                                continue;
                            }

                            currentItem = itemDatabase.TransList.Find(x => x.VirtualGoodName == item.Key.ToString());
                            if (currentItem != null)
                            {
                                currentItem.IsInvisibleToPlayer = false;
                                currentItem.locked = false;
                                continue;
                            }

                            currentItem = itemDatabase.PlatingList.Find(x => x.VirtualGoodName == item.Key.ToString());
                            if (currentItem != null)
                            {
                                currentItem.IsInvisibleToPlayer = false;
                                currentItem.locked = false;
                                continue;
                            }
                        }
                        // The full virtual-goods map is saved, including entries that matched no
                        // item.
                        SaveManager.SaveVirtualsGoods(response.VirtualGoods.BaseData);
                    }
                }
                else
                {
                    Debug.Log("can't load hangar's items");
                }
            });

        while (Response == null)
            yield return null;
    }

    /// <summary>
    /// Reads the server's save timestamp. A missing or empty date marks the online save as out of
    /// date; any other value is handed to SaveManager.CompareSaveVersions.
    /// </summary>
    public IEnumerator CheckTimeStamps()
    {
        Response = null;
        new LogEventRequest()
            .SetEventKey("GetTimeStamp")
            .Send((response) =>
            {
                Response = response;
                if (!response.HasErrors)
                {
                    string _date = response.ScriptData.GetString("Date");
                    if (_date == null || _date == string.Empty)
                    {
                        Debug.LogError("Date is empty");
                        SaveManager.GamesparkIsOutOfDate = true;
                    }
                    else
                        SaveManager.CompareSaveVersions(_date);
                }
                else
                {
                    Debug.LogError(response.Errors);
                }
            });

        while (Response == null)
            yield return null;
    }

    /// <summary>
    /// Sends the new account's name and waits on the shared Response; a failure is only logged.
    /// </summary>
    public IEnumerator InitNewPlayer(string name)
    {
        Response = null;

        new LogEventRequest()
            .SetEventKey("InitNewAccount")
            .SetEventAttribute("Name", name)
            .Send((response) =>
            {
                Response = response;
                if (response.HasErrors)
                    Debug.Log("Unable to init new player");
            });

        yield return new WaitWhile(() => Response == null);
    }

    /// <summary>
    /// Saves player, campaign, every cup, then every bot, each waiting for its reply, and finally
    /// stamps the save time; that last request is not waited on.
    /// </summary>
    public IEnumerator SaveGameInfo()
    {
        yield return StartCoroutine(SavePlayer());
        yield return StartCoroutine(SaveCampaign());
        for (int i = 0; i < CampaignData.Instance.CampaignCups.Count; ++i)
        {
            yield return StartCoroutine(SaveCup(i));
        }
        for (int i = 0; i < CampaignData.Instance.CampaignBots.Count; ++i)
        {
            yield return StartCoroutine(SaveBot(i));
        }
        SetTimeStamp();
    }

    /// <summary>
    /// Fetches the first ten entries of the leaderboard named by RaceType and appends them to the
    /// caller's list in reply order.
    /// </summary>
    public IEnumerator GetLeaderBoardTopPlayer(List<OnlineSummary.Info> entries, string RaceType)
    {
        Response = null;
        new LeaderboardDataRequest().SetEntryCount(10).SetLeaderboardShortCode(RaceType).Send((response) =>
        {
            Response = response;
            if (!response.HasErrors)
            {
                GSEnumerable<LeaderboardDataResponse._LeaderboardData> _enumerator = response.Data;
                foreach (var individualStats in _enumerator)
                {
                    OnlineSummary.Info _slotInfo;
                    _slotInfo = new OnlineSummary.Info();

                    _slotInfo.RankText = individualStats.Rank.ToString();
                    _slotInfo.NameText = individualStats.UserName;
                    _slotInfo.CountryText = individualStats.Country;
                    _slotInfo.EloText = individualStats.GetNumberValue("SCORER").ToString();
                    // XUID falls back to the GameSparks user ID when the entry has no XUID value.
                    _slotInfo.XUID = individualStats.GetStringValue("XUID") == null ? individualStats.UserId : individualStats.GetStringValue("XUID");

                    entries.Add(_slotInfo);
                }
            }
            else
            {
                Debug.Log(response.Errors.ToString());
            }

        });
        yield return new WaitWhile(() => Response == null);

    }

    public IEnumerator GetLeaderBoardPlayerByRegion(List<OnlineSummary.Info> entries, string RaceType, string Country)
    {
        // The RaceType passed in is replaced: the short code is built from the country, so "DE"
        // gives "Single_Country.COUNTRY.DE".
        RaceType = "Single_Country" + ".COUNTRY." + Country;
        Response = null;
        new AroundMeLeaderboardRequest().SetEntryCount(9).SetLeaderboardShortCode(RaceType).Send((response) =>
        {
            Response = response;
            if (!response.HasErrors)
            {
                GSEnumerable<AroundMeLeaderboardResponse._LeaderboardData> _enumerator = response.Data;
                foreach (var individualStats in _enumerator)
                {

                    OnlineSummary.Info entry;
                    entry = new OnlineSummary.Info();

                    entry.RankText = individualStats.Rank.ToString();
                    entry.NameText = individualStats.UserName;
                    entry.CountryText = individualStats.Country;
                    entry.EloText = individualStats.GetNumberValue("SCORER").ToString();
                    entry.XUID = individualStats.GetStringValue("XUID") == null ? individualStats.UserId : individualStats.GetStringValue("XUID");

                    entries.Add(entry);
                    // Stops once the caller's list holds ten entries, counting any that were in it
                    // before. With four already present, at most six replies are added.
                    if (entries.Count == 10)
                        break;
                }
            }
            else
            {
                Debug.Log(response.Errors.ToString());
            }

        });
        yield return new WaitWhile(() => Response == null);

    }

    /// <summary>
    /// Same around-me query as the regional method but with the caller's short code unchanged;
    /// results are appended up to a list size of ten.
    /// </summary>
    public IEnumerator GetLeaderBoard(List<OnlineSummary.Info> entries, string RaceType)
    {
        Response = null;

        Debug.Log(RaceType);
        new AroundMeLeaderboardRequest().SetEntryCount(9).SetLeaderboardShortCode(RaceType).Send((response) =>
        {
            Response = response;
            if (!response.HasErrors)
            {
                GSEnumerable<AroundMeLeaderboardResponse._LeaderboardData> _enumerator = response.Data;
                foreach (var individualStats in _enumerator)
                {

                    OnlineSummary.Info entry;
                    entry = new OnlineSummary.Info();

                    entry.RankText = individualStats.Rank.ToString();
                    entry.NameText = individualStats.UserName;
                    entry.CountryText = individualStats.Country;
                    entry.EloText = individualStats.GetNumberValue("SCORER").ToString();
                    entry.XUID = individualStats.GetStringValue("XUID") == null ? individualStats.UserId : individualStats.GetStringValue("XUID");

                    entries.Add(entry);
                    if (entries.Count == 10)
                        break;
                }
            }
            else
            {
                Debug.Log(response.Errors.ToString());
            }

        });
        yield return new WaitWhile(() => Response == null);

    }

    /// <summary>
    /// Sends the score under the SCORER key, the same key the leaderboard readers take Elo values
    /// from.
    /// </summary>
    public void SetEloValue(string Leaderboard, int value)
    {
        Response = null;
        new GameSparks.Api.Requests.LogEventRequest()
            .SetEventKey("Set_Elo_Score")
            .SetEventAttribute("Leaderboard", Leaderboard)
            .SetEventAttribute("SCORER", value)
            .Send((response) =>
            {
                Response = response;
                if (!response.HasErrors)
                {
                    Debug.Log("elo has been set...");
                }
                else
                {
                    Debug.Log("Unable to set the player's elo...");
                }
            });
    }

    /// <summary>
    /// Saves the campaign player's name, position and score; without CampaignManager nothing is
    /// sent.
    /// </summary>
    IEnumerator SavePlayer()
    {
        if (CampaignManager.Instance != null)
        {
            CampaignContestant player = CampaignManager.Instance.Player;
            Response = null;
            new LogEventRequest()
              .SetEventKey("Set_Player")
              .SetEventAttribute("Name", player.Name)
              .SetEventAttribute("Position", player.Position)
              .SetEventAttribute("Score", player.Score)
              .Send((response) =>
              {
                  Response = response;
                  if (!response.HasErrors)
                  {
                  }
                  else
                  {
                      Debug.Log("Unable to save player");
                  }
              });

            yield return new WaitWhile(() => Response == null);
        }
        else
        {
            yield return null;
        }
    }

    /// <summary>
    /// Saves one cup by index; the lock flag goes out as 1 or 0 through Convert.ToInt32, and
    /// CampaignData.Instance is read directly.
    /// </summary>
    IEnumerator SaveCup(int index)
    {
        if (CampaignManager.Instance != null)
        {
            CampaignCup cup = CampaignData.Instance.CampaignCups[index];
            Response = null;
            new LogEventRequest()
              .SetEventKey("Set_Cup")
              .SetEventAttribute("Cup", index)
              .SetEventAttribute("IsLocked", Convert.ToInt32(cup.IsLocked))
              .SetEventAttribute("CurrentLevel", cup.currentLevel)
              .Send((response) =>
              {
                  Response = response;
                  if (!response.HasErrors)
                  {
                  }
                  else
                  {
                      Debug.Log("Unable to save cup " + index);
                  }
              });

            yield return new WaitWhile(() => Response == null);
        }
        else
        {
            yield return null;
        }
    }

    /// <summary>
    /// Saves one bot's score, position and name by index, waiting on the shared Response.
    /// </summary>
    IEnumerator SaveBot(int index)
    {
        if (CampaignManager.Instance != null)
        {
            CampaignBot bot = CampaignData.Instance.CampaignBots[index];
            Response = null;
            new LogEventRequest()
              .SetEventKey("Set_Bot")
              .SetEventAttribute("Bot", index)
              .SetEventAttribute("Score", bot.Score)
              .SetEventAttribute("Position", bot.Position)
              .SetEventAttribute("Name", bot.Name)
              .Send((response) =>
              {
                  Response = response;
                  if (!response.HasErrors)
                  {
                  }
                  else
                  {
                      Debug.Log("Unable to save Bot " + index);
                  }
              });
            yield return new WaitWhile(() => Response == null);
        }
        else
        {
            yield return null;
        }
    }

    IEnumerator SaveCampaign()
    {
        if (CampaignManager.Instance != null)
        {
            // An empty name is sent when there is no current cup, and LoadCampaign then finds no
            // cup with that name.
            string name = CampaignManager.Instance.GetCurrentCup() == null ? string.Empty : CampaignManager.Instance.GetCurrentCup().CupName;
            Response = null;
            new LogEventRequest()
              .SetEventKey("Set_Campaign")
              .SetEventAttribute("Current_Cup", name)
              .Send((response) =>
              {
                  Response = response;
                  if (!response.HasErrors)
                  {
                  }
                  else
                  {
                      Debug.Log("Unable to save campaign");
                  }
              });

            yield return new WaitWhile(() => Response == null);
        }
        else
        {
            yield return null;
        }
    }

    /// <summary>
    /// The time is sent in thousandths as an integer, truncated. For example, 83.4567 becomes
    /// 83456. Reversed levels get the _Reversed suffix that LoadPersonnalRecord strips.
    /// </summary>
    public IEnumerator SavePersonnalRecord(string levelName, string RaceType, float value, bool isReversed)
    {
        if (isReversed)
            levelName += "_Reversed";
        int iValue = (int)(value * 1000);
        Response = null;
        new LogEventRequest()
            .SetEventKey("Set_Personnal_Record")
            .SetEventAttribute("RaceType", RaceType)
            .SetEventAttribute("Level", levelName)
            .SetEventAttribute("Value", iValue)
            .Send((response) =>
            {
                Response = response;
                if (response.HasErrors)
                {
                    Debug.Log("Unable to save record");
                }
                else
                {
                    // SetTimeStamp clears Response again, so the WaitWhile below also waits for
                    // the timestamp reply after a good save.
                    SetTimeStamp();
                }
            });

        yield return new WaitWhile(() => Response == null);
    }

    /// <summary>
    /// Same encoding as SavePersonnalRecord (value times 1000, truncated, _Reversed suffix) but for
    /// the world record event; a good save also waits for the timestamp reply.
    /// </summary>
    public IEnumerator SaveWorldRecord(string levelName, string RaceType, float value, bool isReversed)
    {
        if (isReversed)
            levelName += "_Reversed";
        int iValue = (int)(value * 1000);
        Response = null;
        new LogEventRequest()
            .SetEventKey("Set_World_Record")
            .SetEventAttribute("RaceType", RaceType)
            .SetEventAttribute("Level", levelName)
            .SetEventAttribute("Value", iValue)
            .Send((response) =>
            {
                Response = response;
                if (response.HasErrors)
                {
                    Debug.Log("Unable to save record");
                }
                else
                {
                    SetTimeStamp();

                }
            });

        yield return new WaitWhile(() => Response == null);
    }

    /// <summary>
    /// Requests the friend list and only logs the reply, leaving FriendsConnected unchanged.
    /// </summary>
    public void TestFriendsList()
    {
        Response = null;

        new ListGameFriendsRequest().Send((response) =>
        {
            Response = response;
            if (!response.HasErrors)
            {
                Debug.Log("Gotten friendList: " + Response);
            }
            else
            {
                Debug.Log("Error Getting friendlist..." + Response);

            }
        });
    }
}

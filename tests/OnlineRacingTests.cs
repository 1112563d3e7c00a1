// Jobs: online racing — ranked matchmaking, the friends lobby, the race kept in step (GameSparksMessages), the race messages (PlayerMessageScript).
using System.Collections.Generic;
using System.Linq;
using GameSparks.Core;
using I2.Loc;
using Prototype.NetworkLobby;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static OnlineScene;

public class OnlineRacingTests : WorldTest
{
    /// <summary>
    /// Red belongs to item 0 (ItemNr left at its default) and Blue to item 1. FoundMatch gives the
    /// second participant PrimColorNr 1, so that player's panel must turn Blue.
    /// </summary>
    static readonly Color Red = new Color(1f, 0f, 0f, 1f), Blue = new Color(0f, 0f, 1f, 1f);

    // the menu with the lobby ships: the item database (two primary colours), the lobby's ship model and its four places
    static void StartInLobby()
    {
        StartInMenu();
        // The primary colour list is put into the item database's private field inside the world
        // build, together with creating the database.
        Host.Build(() =>
        {
            var items = new GameObject("ItemData").AddComponent<ItemDatabase>();
            Host.SetField(items, "_primColorsList", new List<AntigravPrimaryColorItem> { new AntigravPrimaryColorItem { PrimaryColor = Red }, new AntigravPrimaryColorItem { ItemNr = 1, PrimaryColor = Blue } });
        });
        // The lobby's default ship model is a parent with the rotation script and a child "Ship"
        // that carries the animator, configuration and dissolve components.
        var model = new GameObject("LobbyShip");
        var ship = new GameObject("Ship");
        ship.transform.SetParent(model.transform);
        ship.AddComponent<Animator>();
        ship.AddComponent<ConfigureShip>();
        ship.AddComponent<Dissolve_Behaviour>();
        model.AddComponent<ItemShipRotation>();
        Client.DefaultModel = model;
        // Four places 10 units apart on x: Place i sits at (i*10, 0, 0). The third player is
        // therefore expected at (20, 0, 0).
        Client.ModelsPositions = Enumerable.Range(0, 4).Select(i => new GameObject("Place" + i) { transform = { position = new Vector3(i * 10, 0, 0) } }.transform).ToList();
        // The local player is "me"/"Me". This ID matches the first participant in FoundMatch and
        // the decliner in the invitation test.
        SaveManager.savePlayerID("me");
        SaveManager.SaveDisplayName("Me");
    }

    static GSData Participant(string id, string name, int peerId)
    {
        // peerId is stored as a long, the form GSData numbers take in the other answers.
        return Data(("id", id), ("displayName", name), ("peerId", (long)peerId));
    }

    static void FoundMatch()
    {
        // Three participants, the local player first with peer 1. The host, port and access token
        // must end up in the real-time configuration. The scriptData carries the level number and
        // one ship config per participant, in participant order.
        GSHost.Deliver(new GameSparks.Api.Messages.MatchFoundMessage(Data(
            ("matchId", "m-1"), ("host", "rt.example"), ("port", 5123L), ("accessToken", "tok"),
            ("participants", new List<object> { Participant("me", "Me", 1), Participant("p2", "Bob", 2), Participant("p3", "Eve", 3) }),
            ("scriptData", Data(("Random_Level", 4L), ("ShipConfigs", new List<object> { Data(("PrimColorNr", 0L)), Data(("PrimColorNr", 1L)), Data(("PrimColorNr", 0L)) }))))));
        // One frame lets the delivered message be handled before the caller asserts.
        Host.Frames(1);
    }

    /// <summary>
    /// Each packet is a fresh RTData taken from the library's pool and filled with the Set calls.
    /// </summary>
    static GameSparks.RT.RTData Packet() { return GameSparks.RT.RTData.Get(); }

    [Fact]
    public void RankedMatchmakingFindsAMatchAndLoadsTheServersLevel()
    {
        StartInLobby();
        Lobby.ShowRankedPanel();
        Lobby.OnClickStartMatchmakingGame();
        Host.Frames(1);

        // Matchmaking is a LogEventRequest with eventKey FindMatch. It must carry the MULTI_MATCH
        // type and the Desktop platform.
        GSData find = LastSent("LogEventRequest", "FindMatch");
        Assert.Equal("MULTI_MATCH", find.GetString("MatchType"));
        Assert.Equal("Desktop", find.GetString("PlatformType"));
        // While a search runs, only the cancel button is shown.
        Assert.True(CancelMatchButton.gameObject.activeSelf);
        Assert.False(FindMatchButton.gameObject.activeSelf);

        FoundMatch();

        Assert.Equal("rt.example", GSHost.RTConfiguration.BaseData.GetString("host"));
        Assert.Equal(5123L, GSHost.RTConfiguration.BaseData.GetNumber("port"));
        Assert.Equal("tok", GSHost.RTConfiguration.BaseData.GetString("accessToken"));
        // A match found opens the real-time session with the configuration taken from the message.
        Assert.True(GSHost.RTConnected);
        Assert.Equal(3, Setup.NumberOfPlayers);
        Assert.Equal(new[] { "me", "p2", "p3" }, Setup.PlayerInfos.Select(p => p.ID));
        // The local player is first in PlayerInfos. The other players keep the peer IDs from the
        // match message (2 and 3).
        Assert.Equal(new[] { 2, 3 }, Setup.PlayerInfos.Skip(1).Select(p => p.PeerID));
        Assert.Equal(new[] { "Me", "Bob", "Eve" }, Lobby.PlayerPanels.Select(p => p.DisplayName.text));
        Assert.Equal(Blue, Lobby.PlayerPanels[1].PlayerImage.color);
        Assert.Equal(Client.ModelsPositions[2].position, Setup.PlayerInfos[2].transform.position);

        GSHost.RTReady(true);
        // Once the session reports ready, a packet with op code 1 goes out. Its int key 2 holds 4,
        // the same value as Random_Level in the match's scriptData.
        var setupRequest = GSHost.SentPackets.Last(p => p.OpCode == 1).Data;
        Assert.Equal(4, setupRequest.GetInt(2));
        // The answer packet (op code 2) names the scene "Desert1". Handling it moves the game to
        // LoadingScene, with Desert1 as the scene the loading screen will load next.
        GSHost.DeliverPacket(2, Packet().SetInt(1, 1).SetInt(2, 3).SetString(3, "Desert1").SetInt(4, 2).SetInt(5, 1).SetInt(6, -1));
        Host.Frames(2);

        Assert.Equal("LoadingScene", SceneManager.GetActiveScene().name);
        Assert.Equal("Desert1", LoadingScreenManager.sceneToLoadName);
        Assert.False(Thrown(), string.Join("\n", Host.Errors));
    }

    [Fact]
    public void SetupAndPositionPacketsKeepTheRaceInStep()
    {
        StartInLobby();
        Lobby.ShowRankedPanel();
        Lobby.OnClickStartMatchmakingGame();
        FoundMatch();
        GSHost.RTReady(true);

        // The same setup packet as in the ranked test. Its values must end as 2 laps, a reversed
        // track, one bot and local player index 1.
        GSHost.DeliverPacket(2, Packet().SetInt(1, 1).SetInt(2, 3).SetString(3, "Desert1").SetInt(4, 2).SetInt(5, 1).SetInt(6, -1));
        Host.Frames(2);

        Assert.Equal(2, Setup.Laps);
        Assert.True(Setup.ReverseTrack);
        Assert.Equal(1, Setup.Bots);
        Assert.Equal(1, Setup.GetClientControlledPlayerIndex());
        Assert.Equal(1, Messages.GetLocalPlayerIndex());

        var before = new Vector3(5, 1, 2);
        // A position packet (op code 201) that arrives before the countdown has started is
        // dropped, so player 2's last known position stays zero.
        GSHost.DeliverPacket(201, Packet().SetInt(1, 2).SetVector3(2, before).SetVector4(3, new Vector4(0, 0, 0, 1)).SetFloat(4, 0.5f));
        Assert.Equal(Vector3.zero, Messages.GetLastknownPosition(2));

        GameManager.Instance.CountdownIsStarted = true;
        var rotation = Quaternion.Euler(0, 90, 0);
        // Worked case once the countdown runs. The 201 packet for player 2 is stored with its
        // position and rotation. The 210 packet for player 2, with x = 99, must not overwrite that
        // position. The 201 packet for player 1, the local index, is not stored at all.
        GSHost.DeliverPacket(201, Packet().SetInt(1, 2).SetVector3(2, new Vector3(10, 0, 5)).SetVector4(3, new Vector4(rotation.x, rotation.y, rotation.z, rotation.w)).SetFloat(4, 1f));
        GSHost.DeliverPacket(210, Packet().SetInt(1, 2).SetVector3(2, new Vector3(99, 0, 0)).SetVector4(3, new Vector4(0, 0, 0, 1)).SetFloat(4, 0.8f));
        GSHost.DeliverPacket(201, Packet().SetInt(1, 1).SetVector3(2, new Vector3(7, 7, 7)).SetVector4(3, new Vector4(0, 0, 0, 1)).SetFloat(4, 1f));

        Assert.Equal(new Vector3(10, 0, 5), Messages.GetLastknownPosition(2));
        Assert.Equal(rotation, Messages.GetLastknownRotation(2));
        Assert.Equal(Vector3.zero, Messages.GetLastknownPosition(1));
        Assert.False(Thrown(), string.Join("\n", Host.Errors));
    }

    [Fact]
    public void DeclinedInvitationLeavesTheLobbyUnchanged()
    {
        StartInLobby();
        // The lobby shows invitations only once the menu counts as loaded, so the private flag is
        // set directly.
        Host.SetField(MainMenuScreenBehaviour.Instance, "_menuHasBeenLoaded", true);
        Lobby.InvitationPanel = new GameObject("Invitations").transform;
        // The invitation panel template is a child of an inactive object, so it stays inactive in
        // the hierarchy while the panel instantiates copies of it.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        var prefab = new GameObject("InvitationPanel");
        prefab.transform.SetParent(prefabs.transform);
        new GameObject("Anim").AddComponent<Animator>().transform.SetParent(prefab.transform);
        var text = Label("Challenger");
        text.transform.SetParent(prefab.transform);
        // The template's private fields are the challenger text and the join and decline buttons.
        Setup.RequestPanel = prefab.AddComponent<InvitationPanel>();
        Host.SetField(Setup.RequestPanel, "ChallengerText", text);
        Host.SetField(Setup.RequestPanel, "_joinChallenge", new GameObject("Join").AddComponent<Button>());
        Host.SetField(Setup.RequestPanel, "_declineChallenge", new GameObject("Decline").AddComponent<Button>());
        Lobby.ShowRankedPanel();
        Host.Frames(1);

        // An "Invitation" script message adds one challenge (c-1 from p2). The lobby shows it as a
        // panel under InvitationPanel.
        GSHost.Deliver(new GameSparks.Api.Messages.ScriptMessage(Data(("extCode", "Invitation"),
            ("data", Data(("ChallengerName", "Bob"), ("ChallengeID", "c-1"), ("ChallengerID", "p2"))))));
        Host.Frames(1);
        var invitation = Lobby.InvitationPanel.GetComponentInChildren<InvitationPanel>();
        Assert.Equal(new[] { "c-1" }, Lobby.Challenges.Select(c => c.ChallengeID));
        Assert.Equal("p2", invitation.ID);

        invitation.DeclineChallenge();
        Host.Frames(1);

        // Declining sends a DeclineInvite event naming the challenge, the local decliner and the
        // challenger. It also drops the challenge from the list without joining it, so the lobby
        // still holds only the local player.
        GSData decline = LastSent("LogEventRequest", "DeclineInvite");
        Assert.Equal("c-1", decline.GetString("ChallengeID"));
        Assert.Equal("me", decline.GetString("DeclinerID"));
        Assert.Equal("p2", decline.GetString("ChallengerID"));
        Assert.Empty(Lobby.Challenges);
        Assert.DoesNotContain(GSHost.Sent, s => s.Type == "JoinChallengeRequest");
        Assert.Equal(new[] { "me" }, Setup.PlayerInfos.Select(p => p.ID));
        Assert.Equal(new[] { "Me" }, Lobby.PlayerPanels.Select(p => p.DisplayName.text));
        Assert.Equal(string.Empty, Manager.CurrentChallengeID);
        Assert.False(Client.IsInAChallenge);
        Assert.False(Thrown(), string.Join("\n", Host.Errors));
    }
}

// The online scene as the game's scenes hold it: the persistent objects of the first scene (GameSetup, the GameSparks
// managers on one object), a fresh save, then the menu scene with the lobby (and its leaderboard), the header and the account panel.
internal static class OnlineScene
{
    /// <summary>
    /// These statics are shared by both test classes. Each StartInMenu call replaces them, and the
    /// menu parts are filled in by BuildMenu when MenuScene loads.
    /// </summary>
    public static GameSetupScript Setup;
    public static GamesparksManager Manager;
    public static GameSparksMessages Messages;
    public static GamesparksClientControl Client;
    public static LobbyMainMenu Lobby;
    public static PlayerDetailsCanvas Header;
    public static AccountMenu Account;
    public static GameObject DisconnectPanel, LeaderboardRow;
    public static Transform StatParent;
    public static Button OnlineButton, FindMatchButton, CancelMatchButton;
    public static Image ConnectedImage;
    public static Sprite ConnectedSprite, DisconnectedSprite;
    /// <summary>
    /// Orange. It is written into GameSetupScript's _summaryColor and later compared against the
    /// highlighted leaderboard name.
    /// </summary>
    public static readonly Color SummaryColor = new Color(1f, 0.5f, 0f, 1f);

    public static void StartInMenu()
    {
        // The persistent objects are built first, and the GamesparksManager is found among them.
        // The real-time message and client components are added together on one "GameSparks"
        // object.
        Host.Build(() =>
        {
            Setup = Scenes.BuildPersistentObjects();
            Host.SetField(Setup, "_summaryColor", SummaryColor);
            Manager = UnityEngine.Object.FindObjectOfType<GamesparksManager>();
            var gameSparks = new GameObject("GameSparks");
            Messages = gameSparks.AddComponent<GameSparksMessages>();
            Client = gameSparks.AddComponent<GamesparksClientControl>();
        });
        // The save is unloaded and then loaded again by running the SetAndLoadUser enumerator to
        // its end on the spot, so every test starts from a fresh save without waiting for frames.
        SaveManager.Unload();
        for (var load = SaveManager.SetAndLoadUser(); load.MoveNext();) { }
        // The menu parts are built when MenuScene is loading. The two frames that follow let the
        // scene load and its components start.
        Host.SceneLoading += scene => { if (scene.name == "MenuScene") BuildMenu(); };
        SceneManager.LoadScene("MenuScene");
        Host.Frames(2);
    }

    static void BuildMenu()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        // The main menu behaviour is added but disabled, so its own update code does not run in
        // these tests.
        new GameObject("MainCanvas").AddComponent<MainMenuScreenBehaviour>().enabled = false;
        new GameObject("GameManager").AddComponent<GameManager>();

        var lobbyObject = new GameObject("Lobby");
        Lobby = lobbyObject.AddComponent<LobbyMainMenu>();
        FindMatchButton = Btn("FindMatch");
        CancelMatchButton = Btn("CancelMatch");
        // Only the find button is visible at first. The matchmaking test checks that the two swap.
        CancelMatchButton.gameObject.SetActive(false);
        Host.SetField(Lobby, "_findMatchButton", FindMatchButton);
        Host.SetField(Lobby, "_cancelMatchButton", CancelMatchButton);
        foreach (string button in new[] { "_startButton", "_leaderBoardButton", "_rankedBackButton", "_regionButton", "_topButton", "_globalButton",
                                          "_refreshButton", "_readyButton", "_friendsBackButton", "_friendsListButton", "_challengersListButton" })
            Host.SetField(Lobby, button, Btn(button));
        Lobby.CountDown = Label("CountDown");
        Lobby.NoFoundMessage = Label("NoFound");
        Lobby.EloText = Label("Elo");
        Lobby.TimeText = Label("Time");
        foreach (string panel in new[] { "LeavingSessionPanel", "SelectionPanel", "FriendsPanel", "RankedPanel" })
        {
            var panelObject = new GameObject(panel);
            // Of the four lobby panels, only SelectionPanel starts active.
            panelObject.SetActive(panel == "SelectionPanel");
            Host.SetField(Lobby, panel, panelObject);
        }
        Lobby.RankedPlayerPanelParent = new GameObject("RankedPlayers").transform;
        Lobby.FriendPlayerPanelParent = new GameObject("FriendPlayers").transform;
        Host.SetField(Lobby, "_rankedInfoPrefab", PlayerPanel("RankedInfo"));
        Host.SetField(Lobby, "_friendInfoPrefab", PlayerPanel("FriendInfo"));
        Host.SetField(Lobby, "_friendPrefab", PlayerPanel("Friend"));
        Lobby.FriendsPanelParent = new GameObject("Friends").transform;

        // The leaderboard panel starts hidden under the lobby. Its OnlineSummary gets a row
        // template with four texts and a separate StatParent to fill with row copies.
        Lobby.LeaderBoardPanel = new GameObject("LeaderBoard");
        Lobby.LeaderBoardPanel.transform.SetParent(lobbyObject.transform);
        Lobby.LeaderBoardPanel.SetActive(false);
        var summary = new GameObject("OnlineSummary").AddComponent<OnlineSummary>();
        summary.transform.SetParent(Lobby.LeaderBoardPanel.transform);
        LeaderboardRow = new GameObject("StatRow");
        var row = LeaderboardRow.AddComponent<IndividualLeaderboardSummaryPanel>();
        row.RankText = Text("Rank"); row.EloText = Text("Elo"); row.NameText = Text("Name"); row.CountryText = Text("Country");
        foreach (Text text in new[] { row.RankText, row.EloText, row.NameText, row.CountryText })
            text.transform.SetParent(LeaderboardRow.transform);
        StatParent = new GameObject("Stats").transform;
        Host.SetField(summary, "_individualstatsPanel", LeaderboardRow);
        Host.SetField(summary, "_statParent", StatParent);

        var accountObject = new GameObject("AccountPanel");
        Account = accountObject.AddComponent<AccountMenu>();
        DisconnectPanel = new GameObject("DisconnectPanel");
        DisconnectPanel.SetActive(false);
        Host.SetField(Account, "_accountDetailsPanel", new GameObject("AccountDetails"));
        Host.SetField(Account, "_disconnectPanel", DisconnectPanel);
        Host.SetField(Account, "_displayNameText", Label("AccountName"));

        // Two distinct sprites, so the tests can tell which one the connection image shows by
        // reference.
        ConnectedSprite = new Sprite();
        DisconnectedSprite = new Sprite();
        var connected = new GameObject("Connected");
        ConnectedImage = connected.AddComponent<Image>();
        // The switcher and the Image sit on the same object that the header gets as
        // _connectedImage.
        var switcher = connected.AddComponent<ConnectionImageSwitcher>();
        Host.SetField(switcher, "_connectedImage", ConnectedSprite);
        Host.SetField(switcher, "_disconnectedImage", DisconnectedSprite);
        OnlineButton = Btn("Online");
        Header = new GameObject("PlayerDetails").AddComponent<PlayerDetailsCanvas>();
        Host.SetField(Header, "_onlineButton", OnlineButton);
        Host.SetField(Header, "_accountPanel", accountObject);
        Host.SetField(Header, "_mainCanvas", new GameObject("MainCanvas"));
        Host.SetField(Header, "_displayNameText", Text("DisplayName"));
        Host.SetField(Header, "_creditsText", Label("Credits"));
        Host.SetField(Header, "_levelText", Label("Level"));
        Host.SetField(Header, "_connectedImage", connected);
        // The header's Elo field is the Localize component of a label, not the text itself.
        Host.SetField(Header, "_elo", Label("HeaderElo").GetComponent<Localize>());
    }

    public static TextMeshProUGUI Label(string name)
    {
        // Every label gets a Localize component next to its text.
        var label = new GameObject(name).AddComponent<TextMeshProUGUI>();
        label.gameObject.AddComponent<Localize>();
        return label;
    }

    public static Text Text(string name)
    {
        return new GameObject(name).AddComponent<Text>();
    }

    static Button Btn(string name)
    {
        var button = new GameObject(name).AddComponent<Button>();
        // Each button gets a child label named after it.
        Label(name + "Label").transform.SetParent(button.transform);
        return button;
    }

    static IndividualFriendPanel PlayerPanel(string name)
    {
        var panel = new GameObject(name).AddComponent<IndividualFriendPanel>();
        panel.Position = Text("Position"); panel.DisplayName = Text("Name");
        panel.PlayerImage = new GameObject("Image").AddComponent<Image>();
        panel.HostIcon = new GameObject("Host").AddComponent<Image>();
        panel.PanelImage = new GameObject("Panel").AddComponent<Image>();
        // Invite sits under its own parent, while join and decline share a second one, so the
        // panel can show either group by toggling its parent.
        var invite = new GameObject("InviteParent").transform;
        var join = new GameObject("JoinParent").transform;
        panel.InviteButton = Btn("Invite");
        panel.JoinButton = Btn("Join");
        panel.DeclineButton = Btn("Decline");
        panel.InviteButton.transform.SetParent(invite);
        panel.JoinButton.transform.SetParent(join);
        panel.DeclineButton.transform.SetParent(join);
        Host.SetField(panel, "InviteParent", invite);
        Host.SetField(panel, "JoinParent", join);
        foreach (Component part in new Component[] { panel.Position, panel.DisplayName, panel.PlayerImage, panel.HostIcon, panel.PanelImage, invite, join })
            part.transform.SetParent(panel.transform);
        return panel;
    }

    public static GSData Data(params (string Key, object Value)[] values)
    {
        // ToDictionary throws on a repeated key, so each key may appear only once in a call.
        return new GSData(values.ToDictionary(v => v.Key, v => v.Value));
    }

    /// <summary>
    /// Only logged errors that start with "Exception" count. Errors the game logs itself do not
    /// fail a test.
    /// </summary>
    public static bool Thrown() { return Host.Errors.Any(e => e.StartsWith("Exception")); }

    public static GSData LastSent(string type, string eventKey = null)
    {
        // Finds the newest sent request of the type, and of the event key when one is given; a
        // null key matches any. Last throws when nothing matches, which fails the test.
        return GSHost.Sent.Last(s => s.Type == type && (eventKey == null || s.Data.GetString("eventKey") == eventKey)).Data;
    }
}

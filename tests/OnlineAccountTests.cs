// Jobs: the online account — sign-in, the menu header, leaderboards, the connection watchdog (GamesparksManager, PlayerDetailsCanvas, OnlineSummary).
using System.Collections.Generic;
using System.Linq;
using GameSparks.Core;
using StandIn;
using UnityEngine;
using Xunit;
using static OnlineScene;

/// <summary>
/// Tests the online account against GameSparks requests: sign-in, the menu header, leaderboards and
/// the connection watchdog. Each test starts in the menu, queues answers per request type with
/// GSHost.Answer, then acts through OnlineScene members such as Manager, Header and Lobby. It
/// checks the request actually sent with LastSent, then the save data, manager state and header UI,
/// and that nothing was thrown.
/// </summary>
public class OnlineAccountTests : WorldTest
{
    [Fact]
    public void SignInWithUserNameAndPasswordReachesTheSaveAndTheHeader()
    {
        StartInMenu();
        GSHost.Answer("AuthenticationRequest", Data(("displayName", "Ace"), ("userId", "u-1")));
        // The header is expected to show currency1 as Credits (2500) and currency6 as EloScore
        // (1200).
        GSHost.Answer("AccountDetailsRequest", Data(("displayName", "Ace"), ("currency1", 2500L), ("currency6", 1200L)));

        Manager.AuthenticatePlayer("pilot", "secret");
        Manager.StartCheckConnection();
        // The 2.1 seconds of run time come before the header refresh, and the test then expects
        // both the manager and the header to be online.
        Host.RunSeconds(2.1f);
        Manager.StartCoroutine(Header.RefreshUI());
        Host.Frames(2);

        GSData request = LastSent("AuthenticationRequest");
        Assert.Equal("pilot", request.GetString("userName"));
        Assert.Equal("secret", request.GetString("password"));
        Assert.Equal("Ace", SaveManager.GetDisplayName());
        Assert.Equal("u-1", SaveManager.GetPlayerID());
        Assert.True(Manager.IsOnline);
        Assert.Equal("Ace", Header.DisplayName);
        Assert.Equal("Ace", Host.GetField<UnityEngine.UI.Text>(Header, "_displayNameText").text);
        Assert.True(Header.IsOnline);
        Assert.Same(ConnectedSprite, ConnectedImage.sprite);
        Assert.True(OnlineButton.interactable);
        Assert.Equal(2500, Header.Credits);
        Assert.Equal(1200, Header.EloScore);
        Assert.False(Thrown());
    }

    [Fact]
    public void WrongPasswordLeavesThePlayerOffline()
    {
        StartInMenu();
        // This answer carries only error data. The test expects nothing saved, the offline sprite
        // and a disabled online button, and no AccountDetailsRequest sent.
        GSHost.Answer("AuthenticationRequest", null, Data(("DETAILS", "UNRECOGNISED")));

        Manager.AuthenticatePlayer("pilot", "wrong");
        Manager.StartCoroutine(Header.RefreshUI());
        Host.Frames(2);

        Assert.True(Manager.Response.HasErrors);
        Assert.Null(SaveManager.GetDisplayName());
        Assert.Null(SaveManager.GetPlayerID());
        Assert.False(Manager.IsOnline);
        Assert.False(Header.IsOnline);
        Assert.Same(DisconnectedSprite, ConnectedImage.sprite);
        Assert.False(OnlineButton.interactable);
        Assert.DoesNotContain(GSHost.Sent, s => s.Type == "AccountDetailsRequest");
        Assert.False(Thrown());
    }

    static GSData Board(params (string Id, string Name, long Rank, long Elo)[] rows)
    {
        // Builds a leaderboard answer as a "data" list of rows, each with userId, userName, rank,
        // a fixed country and the score under SCORER.
        return Data(("data", rows.Select(r => (object)Data(("userId", r.Id), ("userName", r.Name), ("rank", r.Rank), ("country", "BE"), ("SCORER", r.Elo))).ToList()));
    }

    static List<IndividualLeaderboardSummaryPanel> Rows()
    {
        // Reads one panel per child of StatParent. A child without the panel gives null, which the
        // board-switch test filters out.
        return Enumerable.Range(0, StatParent.childCount).Select(i => StatParent.GetChild(i).GetComponent<IndividualLeaderboardSummaryPanel>()).ToList();
    }

    [Fact]
    public void LeaderboardFillsOneRowPerEntryAndHighlightsThePlayer()
    {
        StartInMenu();
        // Saving u-2 as the player ID makes the second row the one that must take SummaryColor.
        SaveManager.savePlayerID("u-2");
        GSHost.Answer("AroundMeLeaderboardRequest", Board(("u-1", "Ace", 4, 1500), ("u-2", "Me", 5, 1400), ("u-3", "Zed", 6, 1300)));

        Lobby.OnCLickLeaderBoard();
        Host.Frames(2);

        GSData request = LastSent("AroundMeLeaderboardRequest");
        Assert.Equal("Single", request.GetString("leaderboardShortCode"));
        // The around-me board asks for 9 entries, while the top board asks for 10.
        Assert.Equal(9, request.GetInt("entryCount"));
        var rows = Rows();
        Assert.Equal(new[] { "Ace", "Me", "Zed" }, rows.Select(r => r.NameText.text));
        Assert.Equal(new[] { "4", "5", "6" }, rows.Select(r => r.RankText.text));
        Assert.Equal("1400", rows[1].EloText.text);
        Assert.Equal(SummaryColor, rows[1].NameText.color);
        Assert.NotEqual(SummaryColor, rows[0].NameText.color);
        Assert.NotEqual(SummaryColor, rows[2].NameText.color);

        Manager.SetEloValue("Single", 1450);           // the player's score on that board
        GSData elo = LastSent("LogEventRequest", "Set_Elo_Score");
        Assert.Equal("Single", elo.GetString("Leaderboard"));
        Assert.Equal(1450, elo.GetInt("SCORER"));
        Assert.False(Thrown());
    }

    [Fact]
    public void TopAndRegionButtonsAskTheirBoardsAndReplaceTheRows()
    {
        StartInMenu();
        // The region board's short code is built from this country: "Single_Country.COUNTRY.BE".
        Setup.PlayerCountry = "BE";
        GSHost.Answer("AroundMeLeaderboardRequest", Board(("u-1", "Ace", 4, 1500), ("u-2", "Me", 5, 1400)));
        GSHost.Answer("LeaderboardDataRequest", Board(("u-7", "Top", 1, 3000)));
        Lobby.OnCLickLeaderBoard();
        Host.Frames(2);

        Lobby.OnCLickTop();
        Host.Frames(2);
        Assert.Equal(10, LastSent("LeaderboardDataRequest").GetInt("entryCount"));
        // After switching boards, only the rows from the newest answer may remain.
        Assert.Equal(new[] { "Top" }, Rows().Where(r => r != null).Select(r => r.NameText.text));

        Lobby.OnCLickRegion();
        Host.Frames(2);
        Assert.Equal("Single_Country.COUNTRY.BE", LastSent("AroundMeLeaderboardRequest").GetString("leaderboardShortCode"));
        Assert.Equal(new[] { "Ace", "Me" }, Rows().Where(r => r != null).Select(r => r.NameText.text));
        Assert.False(Thrown());
    }

    [Fact]
    public void LostConnectionSetsThePlayerOfflineAndShowsTheDisconnectionPanel()
    {
        StartInMenu();
        Manager.StartCheckConnection();
        Host.RunSeconds(2.1f);
        Assert.True(Manager.IsOnline);
        Assert.False(DisconnectPanel.activeSelf);

        // Only the CheckConnection answer fails here; the previous check passed online.
        GSHost.Answer("CheckConnection", null, Data(("error", "timeout")));
        Host.RunSeconds(2.1f);

        Assert.Equal("CheckConnection", LastSent("LogEventRequest").GetString("eventKey"));
        Assert.False(Manager.IsOnline);
        Assert.True(Setup.HasBeenDisconnected);
        Assert.True(DisconnectPanel.activeSelf);
        Assert.False(Header.IsOnline);
        Assert.Same(DisconnectedSprite, ConnectedImage.sprite);
        // Once offline, no more CheckConnection events are sent over the next 5 seconds, so the
        // count stays the same.
        int checks = GSHost.Sent.Count(s => s.Data.GetString("eventKey") == "CheckConnection");
        Host.RunSeconds(5f);
        Assert.Equal(checks, GSHost.Sent.Count(s => s.Data.GetString("eventKey") == "CheckConnection"));
        Assert.False(Thrown());
    }
}

// Jobs: Steam start behind the ownership check (SteamManager), achievements and stats (AchievementManager), the master-server address (SetIP).
using System.Linq;
using System.Reflection;
using Barebones.MasterServer;
using StandIn;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Starts the persistent managers with or without a SteamManager. It checks what AchievementManager
/// sends to Steam, as recorded by SteamHost, and what it writes to the save. It also checks that
/// SetIP copies typed address fields into ConnectionToMaster.
/// </summary>
public class SteamAchievementsTests : WorldTest
{
    // the persistent managers of the first scene, a fresh save, and AchievementManager as a new process starts it
    static SteamManager StartGame(bool withSteam)
    {
        SteamManager steam = null;
        Host.Build(() =>
        {
            new GameObject("GamesparksManager").AddComponent<GamesparksManager>();
            // Without a SteamManager in the world, the tests below expect nothing to reach Steam.
            if (withSteam)
                steam = new GameObject("SteamManager").AddComponent<SteamManager>();
        });
        // The save is unloaded, then SetAndLoadUser's enumerator is stepped to its end in place,
        // so the load finishes before this returns.
        SaveManager.Unload();
        for (var load = SaveManager.SetAndLoadUser(); load.MoveNext();) { }
        // _hasLoadedIn is static and so outlives a test; resetting it to false makes the next use
        // load again.
        typeof(AchievementManager).GetField("_hasLoadedIn", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        return steam;
    }

    /// <summary>
    /// True when any logged error begins with "Exception".
    /// </summary>
    static bool Thrown() { return Host.Errors.Any(e => e.StartsWith("Exception")); }

    [Fact]
    public void SteamManagerQuitsAtTheOwnershipCheck()
    {
        SteamManager steam = StartGame(true);

        // In this world the ownership check fails. SteamManager therefore asks to quit and stays
        // uninitialized, though its Instance is still set and its session ticket is empty.
        Assert.True(Host.QuitRequested);
        Assert.False(SteamManager.Initialized);
        Assert.Same(steam, SteamManager.Instance);
        Assert.Equal(string.Empty, steam.GetSessionTicket());
        Assert.False(Thrown());
    }

    [Fact]
    public void AchievementsAndStatsGoToSteamAndTheSave()
    {
        StartGame(true);

        AchievementManager.UnlockAchievement(Achievement.FirstRaceFinished);
        AchievementManager.UnlockAchievement(Achievement.TriggeredTrap);
        // TriggeredTrap is unlocked twice, and each call adds to the trap stat: 2 in Steam's stats
        // and 2 in the saved achievement data.
        AchievementManager.UnlockAchievement(Achievement.TriggeredTrap);

        Assert.Contains("FirstRaceFinished", SteamHost.Achievements);
        Assert.Equal(2, SteamHost.Stats["TrapsTriggered"]);
        Assert.Equal(2, SaveManager.LoadAchievementData().NrOfTriggeredTraps);
        Assert.False(Thrown());
    }

    [Fact]
    public void WithoutSteamManagerNothingIsSent()
    {
        StartGame(false);

        AchievementManager.UnlockAchievement(Achievement.FirstRaceFinished);
        AchievementManager.UnlockAchievement(Achievement.TriggeredTrap);

        Assert.Empty(SteamHost.Achievements);
        Assert.Empty(SteamHost.Stats);
        // Without SteamManager the saved trap count also stays 0 in this case.
        Assert.Equal(0, SaveManager.LoadAchievementData().NrOfTriggeredTraps);
        Assert.False(Thrown());
    }

    [Fact]
    public void StartedRaceCountsRacesOfItsTypeAndEachLevelOnce()
    {
        StartGame(true);

        // Two quick races on level 3 and one countdown on level 5. The per-type counters read 2
        // and 1. MapsRaced counts distinct levels, 2, and the save keeps each level index once, in
        // the order first raced.
        AchievementManager.StartedRace(GameManager.RaceType.Single, 3);
        AchievementManager.StartedRace(GameManager.RaceType.Single, 3);
        AchievementManager.StartedRace(GameManager.RaceType.Countdown, 5);

        Assert.Equal(2, SteamHost.Stats["QuickRacesWon"]);
        Assert.Equal(1, SteamHost.Stats["CountDownRacesWon"]);
        Assert.Equal(2, SteamHost.Stats["MapsRaced"]);
        var saved = SaveManager.LoadAchievementData();
        Assert.Equal(2, saved.NrQuickRacesStarted);
        Assert.Equal(new[] { 3, 5 }, saved.PlayedLevelsIndexList);
        Assert.False(Thrown());
    }

    [Fact]
    public void SetIPSendsTheTypedAddressToTheMasterServerConnection()
    {
        SetIP setIP = null;
        ConnectionToMaster connector = null;
        InputField ipField = null, portField = null;
        Host.Build(() =>
        {
            var go = new GameObject("SetIP");
            connector = go.AddComponent<ConnectionToMaster>();
            ipField = new GameObject("IP").AddComponent<InputField>();
            portField = new GameObject("Port").AddComponent<InputField>();
            // SetIP's private references are set by reflection after the components and fields
            // exist.
            setIP = go.AddComponent<SetIP>();
            Host.SetField(setIP, "_quickAuthUI", go.AddComponent<QuickAuthUi>());
            Host.SetField(setIP, "_connector", connector);
            Host.SetField(setIP, "_IPField", ipField);
            Host.SetField(setIP, "_portField", portField);
        });
        // Two frames run the components' start code before any text is typed.
        Host.Frames(2);
        ipField.text = "10.1.2.3";
        portField.text = "7777";

        // The port text "7777" reaches the connector as the integer 7777, and the IP as the same
        // string.
        setIP.SetIP_Port();

        Assert.Equal("10.1.2.3", connector.ServerIp);
        Assert.Equal(7777, connector.ServerPort);
        Assert.False(Thrown());
    }
}

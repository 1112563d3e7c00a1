// Job: the encrypted save file (player details, achievements, campaign) loaded at the game's start and written back;
// what the game saved comes back at its next start: the campaign, the bought hangar items, the online account.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameSparks.Core;
using StandIn;
using TMPro;
using UnityEngine;
using Xunit;
using static OnlineScene;

public class SaveTests : WorldTest, IDisposable
{
    readonly string _folder = Path.Combine(Path.GetTempPath(), "antigrav-save-" + Guid.NewGuid().ToString("N"));
    readonly string _previous = Environment.GetEnvironmentVariable("ANTIGRAV_PERSISTENT");
    List<LevelData> _levels;

    public SaveTests()
    {
        Environment.SetEnvironmentVariable("ANTIGRAV_PERSISTENT", _folder);
        StartGame();
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("ANTIGRAV_PERSISTENT", _previous);
        Host.NewWorld();
        if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
    }

    string SaveFile => Path.Combine(_folder, "SaveFile2.dat");

    // a new start of the game on the same folder: fresh objects and the save manager's statics as a new process has them;
    // `server` registers the online server's answers before the start. The cups race the two levels; one wing is for sale.
    void StartGame(Action server = null)
    {
        Host.NewWorld();
        Host.SetBuildScenes(Scenes.BuildList());
        server?.Invoke();
        SaveManager.Unload();
        _levels = Enumerable.Range(0, 2).Select(i => new LevelData { BuildName = "Urban" + (i + 1), BuildIndex = i }).ToList();
        Host.Build(() =>
        {
            var setup = Scenes.BuildPersistentObjects();
            Host.SetField(new GameObject("LevelDatabase").AddComponent<LevelDatabase>(), "_levelDataList", _levels);
            var data = new GameObject("CampaignData").AddComponent<CampaignData>();
            data.CampaignCups = Enumerable.Range(0, 2).Select(i => new CampaignCup { CupNr = i, CupName = "Cup" + i, IsLocked = i > 0,
                CampaignLevelList = _levels.Select(l => new CampaignLevel { LevelDataIndex = l.BuildIndex }).ToList(), BotDifficulties = new List<BotDifficulty>() }).ToList();
            data.CampaignBots = Enumerable.Range(1, 7).Select(i => new CampaignBot { Name = "Bot" + i }).ToList();
            new GameObject("CampaignDatabase").AddComponent<CampaignDatabase>();
            new GameObject("CampaignManager").AddComponent<CampaignManager>().Player = new CampaignPlayer();
            var wing = new AntigravWingItem { ItemName = "Wing1", locked = true, ItemCost = 500, VirtualGoodName = "WING1" };
            Host.SetField(new GameObject("ItemData").AddComponent<ItemDatabase>(), "_wingList", new List<AntigravWingItem> { wing });
            var gameSparks = new GameObject("GameSparks");
            gameSparks.AddComponent<GameSparksMessages>();
            gameSparks.AddComponent<GamesparksClientControl>();
        });
        Host.Frames(1);
    }

    // the hangar's buy panel: the item's button shows it, its confirm button buys
    static void BuyOffline(AntigravItem item)
    {
        AccountMenu account = null;
        Host.Build(() =>
        {
            account = new GameObject("AccountPanel").AddComponent<AccountMenu>();
            foreach (string panel in new[] { "_buyConfirmationPanel", "_warningPanel" }) Host.SetField(account, panel, new GameObject(panel));
            foreach (string text in new[] { "_itemNameText", "_itemCostText" }) Host.SetField(account, text, new GameObject(text).AddComponent<TextMeshProUGUI>());
        });
        account.ShowBuyConfirmationPanel(item);
        account.ConfirmBuy();
    }

    [Fact]
    public void DetailsCampaignInProgressAndBoughtItemsAreReadBackAtTheNextStart()
    {
        Assert.True(File.Exists(SaveFile));           // the first start makes the file
        Assert.Null(CampaignManager.Instance.GetCurrentCup());   // and a fresh save has no cup in progress
        SaveManager.SaveDisplayName(new string('x', 2000));
        SaveManager.SaveAll();                         // a longer save first: the later, shorter one must still read back

        SaveManager.SaveDisplayName("Pilot");
        SaveManager.SaveCredits(750);
        SaveManager.SaveEloScore(1234);
        SaveManager.SaveAchievementData(new AchievementData { NrOfTriggeredTraps = 3, PlayedLevelsIndexList = { 0, 1 } });
        BuyOffline(ItemDatabase.Instance.ItemData.WingList[0]);
        _levels[1].PBRecord["Single"] = 61.5f;
        CampaignManager.Instance.StartNewCup(0);       // the cup's first race, scored as the race summary does
        var level = new GameObject("GameManager");     // the level's, not woken: the race itself is another job
        level.SetActive(false);
        GameManager.Instance = level.AddComponent<GameManager>();
        CampaignTests.FinishRace(3, 0, 5, 1, 7, 2, 6, 4);
        var standings = CampaignManager.Instance.ContestantLeaderboardInfo.Select(c => (c.Name, c.Score, c.Position)).ToList();

        StartGame();
        Host.Frames(10);
        Assert.Equal(("Pilot", 250, 1234), (SaveManager.GetDisplayName(), SaveManager.GetCredits(), SaveManager.GetEloScore()));
        Assert.Equal(3, SaveManager.LoadAchievementData().NrOfTriggeredTraps);
        Assert.False(ItemDatabase.Instance.ItemData.WingList[0].locked);
        Assert.Equal(61.5f, _levels[1].PBRecord["Single"]);
        var manager = CampaignManager.Instance;
        Assert.Same(CampaignData.Instance.CampaignCups[0], manager.GetCurrentCup());
        manager.ContinueCup(0);                        // the menu's Continue: the cup's second race, with the standings so far
        Assert.Same(_levels[1], GameSetupScript.Instance.GetCurrentLevel());
        Assert.Equal(standings, manager.ContestantLeaderboardInfo.Select(c => (c.Name, c.Score, c.Position)));
        Assert.DoesNotContain(Host.Errors, e => e.StartsWith("Exception"));
    }

    static void ServerKnowsThePilot()
    {
        GSHost.Answer("AuthenticationRequest", Data(("displayName", "Ace"), ("userId", "u-1")));
        GSHost.Answer("AccountDetailsRequest", Data(("displayName", "Ace"), ("currency1", 2500L), ("currency6", 1200L)));
    }

    [Fact]
    public void AnAccountSignedInIsSignedInAgainAtTheNextStart_WithoutOneTheGameStaysOffline()
    {
        StartGame();                                   // no account saved: the sign-in at the start is refused
        Host.RunSeconds(2.1f);
        Assert.False(GamesparksManager.Instance.IsOnline);
        Assert.DoesNotContain(GSHost.Sent, s => s.Type == "AccountDetailsRequest" || s.Data.GetString("eventKey") == "CheckConnection");

        ServerKnowsThePilot();
        GamesparksManager.Instance.AuthenticatePlayer("pilot", "secret");

        StartGame(ServerKnowsThePilot);
        Host.RunSeconds(2.1f);
        GSData request = LastSent("AuthenticationRequest");
        Assert.Equal(("pilot", "secret"), (request.GetString("userName"), request.GetString("password")));
        Assert.True(GamesparksManager.Instance.IsOnline);
        Assert.Equal(2500, SaveManager.GetCredits());  // the account's details
        Assert.Contains(GSHost.Sent, s => s.Data.GetString("eventKey") == "CheckConnection");
        Assert.Contains(GSHost.Sent, s => s.Data.GetString("eventKey") == "Get_Campaign");   // the server's data
        Assert.False(Thrown());
    }

    [Fact]
    public void AnUnreadableFileIsNotWrittenOverAtStartAndTheNextSaveReplacesIt()
    {
        SaveManager.SaveCredits(500);
        SaveManager.SaveAll();
        byte[] damaged = Enumerable.Range(0, 333).Select(i => (byte)(i * 7)).ToArray();
        File.WriteAllBytes(SaveFile, damaged);

        StartGame();
        Assert.Equal(0, SaveManager.GetCredits());
        Assert.True(SaveManager.hasLoadedSaveFile());
        Assert.DoesNotContain(Host.Errors, e => e.StartsWith("Exception"));
        Assert.Equal(damaged, File.ReadAllBytes(SaveFile));   // no blank save over it

        SaveManager.SaveCredits(40);
        SaveManager.SaveAll();
        StartGame();                                   // the replaced file reads back
        Assert.Equal(40, SaveManager.GetCredits());
        Assert.DoesNotContain("Error: errorReading SaveFile", Host.Errors);
    }

    [Fact]
    public void OnlineSaveIsOutOfDateOnlyWhenClearlyOlderThanTheFile()
    {
        SaveManager.SaveAll();
        DateTime saved = SaveManager.GetTimeStamp();
        SaveManager.CompareSaveVersions(saved.AddSeconds(-60).ToString("yyyy-MM-ddTHH:mm:ss"));
        Assert.True(SaveManager.GamesparkIsOutOfDate);
        SaveManager.CompareSaveVersions(saved.AddSeconds(-10).ToString("yyyy-MM-ddTHH:mm:ss"));
        Assert.False(SaveManager.GamesparkIsOutOfDate);
        SaveManager.CompareSaveVersions(saved.AddSeconds(60).ToString("yyyy-MM-ddTHH:mm:ss"));
        Assert.False(SaveManager.GamesparkIsOutOfDate);
    }
}

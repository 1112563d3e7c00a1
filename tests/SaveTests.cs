// Job: the encrypted save file (player details, achievements, campaign) loaded at the game's start and written back (issue 9).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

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

    // a new start of the game on the same folder: fresh objects and the save manager's statics as a new process has them
    void StartGame()
    {
        Host.NewWorld();
        Host.SetBuildScenes(Scenes.BuildList());
        SaveManager.Unload();
        _levels = Enumerable.Range(0, 2).Select(i => new LevelData { BuildName = "Urban" + (i + 1), BuildIndex = i }).ToList();
        Host.Build(() =>
        {
            var setup = Scenes.BuildPersistentObjects();
            Host.SetField(new GameObject("LevelDatabase").AddComponent<LevelDatabase>(), "_levelDataList", _levels);
            var data = new GameObject("CampaignData").AddComponent<CampaignData>();
            data.CampaignCups = Enumerable.Range(0, 2).Select(i => new CampaignCup { CupNr = i, CupName = "Cup" + i, IsLocked = i > 0 }).ToList();
            data.CampaignBots = Enumerable.Range(1, 7).Select(i => new CampaignBot { Name = "Bot" + i }).ToList();
            new GameObject("CampaignDatabase").AddComponent<CampaignDatabase>();
            new GameObject("CampaignManager").AddComponent<CampaignManager>().Player = new CampaignPlayer();
        });
        Host.Frames(1);
    }

    [Fact]
    public void DetailsAndCampaignInProgressAreReadBackAtTheNextStart()
    {
        Assert.True(File.Exists(SaveFile));           // the first start makes the file
        SaveManager.SaveDisplayName(new string('x', 2000));
        SaveManager.SaveAll();                         // a longer save first: the later, shorter one must still read back

        SaveManager.SaveDisplayName("Pilot");
        SaveManager.SaveCredits(750);
        SaveManager.SaveEloScore(1234);
        SaveManager.SaveVirtualsGoods(new Dictionary<string, object> { { "Ship2", 1 } });
        SaveManager.SaveAchievementData(new AchievementData { NrOfTriggeredTraps = 3, PlayedLevelsIndexList = { 0, 1 } });
        var manager = CampaignManager.Instance;
        var cups = CampaignData.Instance.CampaignCups;
        cups[0].HasWon = true;
        cups[1].IsLocked = false;
        cups[1].currentLevel = 1;
        manager.SetCurrentCup(cups[1]);
        CampaignData.Instance.CampaignBots[2].Score = 15;
        (manager.Player.Name, manager.Player.Score, manager.Player.Position) = ("Pilot", 12, 2);
        _levels[1].PBRecord["Single"] = 61.5f;
        manager.SaveCampaign();

        StartGame();
        Assert.Equal(("Pilot", 750, 1234), (SaveManager.GetDisplayName(), SaveManager.GetCredits(), SaveManager.GetEloScore()));
        Assert.Equal(1, SaveManager.GetVirtualsGoods()["Ship2"]);
        Assert.Equal(3, SaveManager.LoadAchievementData().NrOfTriggeredTraps);

        manager = CampaignManager.Instance;
        cups = CampaignData.Instance.CampaignCups;
        Assert.True(cups[1].IsLocked);                 // the scene's values until the campaign is taken from the save
        manager.LoadCampaign();
        Host.Frames(10);
        Assert.Same(cups[1], manager.GetCurrentCup());
        Assert.Equal((true, false, 1), (cups[0].HasWon, cups[1].IsLocked, cups[1].currentLevel));
        Assert.Equal(15, CampaignData.Instance.CampaignBots[2].Score);
        Assert.Equal(("Pilot", 12, 2), (manager.Player.Name, manager.Player.Score, manager.Player.Position));
        Assert.Equal(61.5f, _levels[1].PBRecord["Single"]);
        Assert.DoesNotContain(Host.Errors, e => e.StartsWith("Exception"));
    }

    [Fact]
    public void DamagedFileIsReplacedByANewSave()
    {
        SaveManager.SaveCredits(500);
        SaveManager.SaveAll();
        File.WriteAllBytes(SaveFile, Enumerable.Range(0, 333).Select(i => (byte)(i * 7)).ToArray());

        StartGame();
        Assert.Equal(0, SaveManager.GetCredits());
        Assert.True(SaveManager.hasLoadedSaveFile());
        Assert.DoesNotContain(Host.Errors, e => e.StartsWith("Exception"));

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

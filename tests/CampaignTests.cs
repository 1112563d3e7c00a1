// Job: the campaign — choose a cup, pay its fee, race it, score per place, standings, prize and next cup.
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The test class creates the persistent objects and campaign data in its constructor. It loads the
/// menu scene through OpenMenu, and BuildMenu assembles the menu's hierarchy on each load. Tests
/// then call the tournament UI and CampaignManager directly, with FinishRace in place of a raced
/// result.
/// </summary>
public class CampaignTests : WorldTest
{
    /// <summary>
    /// These three fields are reassigned by BuildMenu on every MenuScene load, so after each
    /// OpenMenu they point at the new menu's objects. Before the first OpenMenu they are null.
    /// </summary>
    TournamentSelection _selection;
    TournamentInfo _info;
    CampaignInfo _popup;
    /// <summary>
    /// This is the only sprite in the popup's cup image list. The full-cup test checks that the
    /// popup shows this same instance after cup 0 is won.
    /// </summary>
    readonly Sprite _cupSprite = new Sprite();
    /// <summary>
    /// The position in this list is the LevelDataIndex that the cups use. Cup 0 races levels 0 and
    /// 1, and cup 1 races levels 2 and 3.
    /// </summary>
    readonly List<LevelData> _levels = new List<LevelData>();
    /// <summary>
    /// The sceneLoaded handler appends every loaded scene name here in load order, the menu
    /// included, so tests can compare the whole sequence.
    /// </summary>
    readonly List<string> _loaded = new List<string>();

    static CampaignManager Manager => CampaignManager.Instance;
    static List<CampaignCup> Cups => CampaignData.Instance.CampaignCups;

    public CampaignTests()
    {
        // BuildName is the scene that a race loads. For example, cup 0's first race ends with
        // "Urban1" loaded.
        string[] names = { "Urban1", "Urban2", "Desert1", "Desert2" };
        for (int i = 0; i < 4; i++)
            _levels.Add(new LevelData { LevelName = "Level" + i, BuildName = names[i], BuildIndex = i, XBOXBuildIndex = 3 + i });
        SaveManager.Unload();
        // The scene is matched by name first, then by build index. The menu gets its UI, the
        // loading scene gets its objects, and any scene with build index 3 or more gets an
        // inactive GameManager.
        Host.SceneLoading += scene =>
        {
            if (scene.name == "MenuScene") BuildMenu();
            else if (scene.name == "LoadingScene") Scenes.BuildLoadingScene(1f);
            else if (scene.buildIndex >= 3)
            {
                // the level's GameManager, not woken here (the race itself is another job): GameSetupScript hands it the set-up
                var go = new GameObject("GameManager");
                go.SetActive(false);
                // The full-cup test reads this instance back through GameManager.Instance once the
                // level has loaded.
                GameManager.Instance = go.AddComponent<GameManager>();
            }
        };
        SceneManager.sceneLoaded += (scene, mode) => _loaded.Add(scene.name);
        Host.Build(() =>
        {
            var setup = Scenes.BuildPersistentObjects();
            // The list itself is handed over, so GetCurrentLevel returns these same LevelData
            // objects. That is why Assert.Same can compare them.
            Host.SetField(new GameObject("LevelDatabase").AddComponent<LevelDatabase>(), "_levelDataList", _levels);
            var data = new GameObject("CampaignData").AddComponent<CampaignData>();
            // Cup 0 is open with a fee of 100 and cup 1 is locked with a fee of 500. Winning cup 0
            // is expected to unlock cup 1.
            data.CampaignCups = new List<CampaignCup> { Cup(0, false, 100, 0, 1), Cup(1, true, 500, 2, 3) };
            // There are seven bots, ship1 to ship7. With the player that makes eight contestants,
            // one per standings row that BuildMenu creates.
            data.CampaignBots = Enumerable.Range(1, 7).Select(i => new CampaignBot { VehicleConfig = "ship" + i }).ToList();
            new GameObject("CampaignDatabase").AddComponent<CampaignDatabase>();
            new GameObject("CampaignManager").AddComponent<CampaignManager>().Player = new CampaignPlayer();
        });
        // One frame lets the newly built objects start before the save is written.
        Host.Frames(1);
        // "Pilot" is the name that Score and the leaderboard assertions look up for the player.
        SaveManager.SaveDisplayName("Pilot");
    }

    /// <summary>
    /// Prize holds the first, second and third prizes, and the first grows with the cup number: cup
    /// 0 pays 1000, cup 1 pays 2000. The first race is Single and the second is DeathRace. There is
    /// one difficulty per bot, in bot order.
    /// </summary>
    static CampaignCup Cup(int nr, bool locked, int fee, int firstLevel, int secondLevel)
    {
        return new CampaignCup
        {
            CupNr = nr, CupName = "Cup" + nr, IsLocked = locked, CupEntryFee = fee, Prize = new[] { 1000 * (nr + 1), 500, 250 },
            CampaignLevelList = new List<CampaignLevel>
            {
                new CampaignLevel { LevelDataIndex = firstLevel, RaceMode = GameManager.RaceType.Single },
                new CampaignLevel { LevelDataIndex = secondLevel, RaceMode = GameManager.RaceType.DeathRace }
            },
            BotDifficulties = new List<BotDifficulty> { BotDifficulty.Easy, BotDifficulty.Medium, BotDifficulty.Hard, BotDifficulty.Easy,
                                                        BotDifficulty.Medium, BotDifficulty.Hard, BotDifficulty.Hard }
        };
    }

    /// <summary>
    /// When parent is null the object stays at the scene root. Otherwise it is parented without
    /// keeping its world position.
    /// </summary>
    static T Ui<T>(string name, Component parent) where T : Component
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// The label carries a Localize component. Fields that want a Localize, such as the Elo and
    /// fee-confirmation texts, take it from here.
    /// </summary>
    static TextMeshProUGUI Label(string name, Component parent)
    {
        var label = Ui<TextMeshProUGUI>(name, parent);
        label.gameObject.AddComponent<Localize>();
        return label;
    }

    /// <summary>
    /// The panel starts inactive, so tests can tell it was opened by checking activeSelf. Its OK
    /// button child has no TextMeshProUGUI.
    /// </summary>
    static GameObject Panel(string name, Component parent)
    {
        var panel = Ui<RectTransform>(name, parent);
        Ui<Button>("OK", panel);
        panel.gameObject.SetActive(false);
        return panel.gameObject;
    }

    /// <summary>
    /// Each (name, value) pair is written into the private field of that name, in the order given.
    /// </summary>
    static void Set(object target, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields) Host.SetField(target, field, value);
    }

    /// <summary>
    /// This runs on every MenuScene load, so each OpenMenu builds a fresh hierarchy. The component
    /// fields are filled through Host.SetField before the scene's objects run.
    /// </summary>
    void BuildMenu()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        // The full-cup test later reads PlayerDetailsCanvas.Instance.Credits from this canvas.
        var details = new GameObject("PlayerDetailsCanvas").AddComponent<PlayerDetailsCanvas>();
        Set(details, ("_accountPanel", new GameObject("Account")), ("_mainCanvas", new GameObject("MainCanvas")),
            ("_connectedImage", new GameObject("Connected")), ("_elo", Label("Elo", details).GetComponent<Localize>()),
            ("_creditsText", Ui<TextMeshProUGUI>("Credits", details)));

        var lobby = Ui<Prototype.NetworkLobby.LobbyMainMenu>("Lobby", null);  // the online lobby is another job: its Elo label only
        // Disabling the component stops Unity from calling its Update.
        lobby.enabled = false;
        lobby.EloText = Label("Elo", lobby);
        Host.SetField(lobby, "_startButton", Ui<Button>("ForceStart", lobby));

        var popup = new GameObject("CampaignInfo");       // the result popup, shown by the menu hub when DisplayInfo is set
        // The popup stays hidden until the full-cup test activates it, after checking DisplayInfo.
        popup.SetActive(false);
        _popup = popup.AddComponent<CampaignInfo>();
        // The suffix is a Localize on a legacy Text. Its Term is checked after a win, where
        // "First" is expected for first place.
        var suffix = Ui<Text>("Suffix", _popup).gameObject.AddComponent<Localize>();
        Set(_popup, ("_topText", Label("Top", _popup)), ("_info", Label("Info", _popup)), ("_closeButton", Ui<Button>("Close", _popup)),
            ("_cupImage", Ui<Image>("Cup", _popup)), ("_CupImages", new List<Sprite> { _cupSprite }), ("_suffix", suffix),
            ("_disconnectionPanel", Panel("Disconnected", _popup)));

        var root = Ui<RectTransform>("TournamentPanel", null);
        _selection = Ui<TournamentSelection>("TournamentSelection", root);
        _info = Ui<TournamentInfo>("TournamentInfo", root);
        var races = Ui<RectTransform>("Races", _info);
        // There are two race images, each with a mode label, matching the two CampaignLevels in
        // each cup.
        for (int i = 0; i < 2; i++) Label("Mode", Ui<Image>("Race" + i, races));
        var standings = Ui<RectTransform>("Standings", _info);
        // There are eight rows, one per contestant. The in-progress test reads the first two rows
        // after one race.
        for (int i = 0; i < 8; i++)
        {
            var row = Ui<IndividualCupSumaryPanel>("Row" + i, standings);
            (row.PositionText, row.NameText, row.PointText) = (Ui<Text>("Pos", row), Ui<Text>("Name", row), Ui<Text>("Points", row));
        }
        var newCup = Ui<RectTransform>("NewCup", _info);
        (_info.RaceImagesParent, _info.NewCupParent, _info.CurrentCupParent) = (races.gameObject, newCup.gameObject, standings.gameObject);
        // For cup 0 these texts are expected to read "100 <sprite=8>" for the fee and "1 : 1.000
        // <sprite=8>" for the first prize.
        Set(_info, ("_tournamentSelection", _selection), ("_currentFeeValue", Label("Fee", newCup)),
            ("_currentFirstPrizeValues", Ui<TextMeshProUGUI>("First", newCup)), ("_currentSecondPrizeValues", Ui<TextMeshProUGUI>("Second", newCup)),
            ("_currentThirdPrizeValues", Ui<TextMeshProUGUI>("Third", newCup)));

        var image = Ui<Image>("CupImage", root);
        image.gameObject.AddComponent<Button>();
        // The FeeText label is the panel's only TextMeshProUGUI child. GetComponentInChildren
        // therefore finds it when the full-cup test reads "Pay 100 entrance fee".
        var feePanel = Panel("FeeConfirmation", root);
        Set(_selection, ("_tournamentImage", image), ("_tournamentText", Label("CupName", root)), ("_tournamentLockImage", new GameObject("Lock")),
            ("_tournamentNextButton", Ui<Button>("NextCup", root).gameObject), ("_tournamentPrevButton", Ui<Button>("PrevCup", root).gameObject),
            ("_tournamentStartButton", Ui<Button>("Start", root)), ("_tournamentContinueButton", Ui<Button>("Continue", root)),
            ("_tournamentLeaveButton", Ui<Button>("Leave", root)), ("_tournamentBackButton", Ui<Button>("Back", root)),
            ("_tournamentInfo", _info), ("_feeConfirmationPanel", feePanel), ("_noCreditsPanel", Panel("NoCredits", root)),
            ("_feeConfirmationLocalize", Label("FeeText", feePanel.transform).GetComponent<Localize>()));
    }

    /// <summary>
    /// Credits and Elo are saved before the scene load, so the menu built on load reads them. Three
    /// frames let the load complete and the new objects run.
    /// </summary>
    void OpenMenu(int credits)
    {
        SaveManager.SaveCredits(credits);
        SaveManager.SaveEloScore(1500);
        SceneManager.LoadScene("MenuScene");
        Host.Frames(3);
    }

    // what RaceSummary does with a campaign race's finishing order (player ids; 0 is the player, n the bot n-1)
    internal static void FinishRace(params int[] order)
    {
        // Each player is given a place equal to its index plus one, so order[0] finishes first.
        // The points per place are 15, 12, 10, 8, 6, 4, 2 and 1, as the assertions trace.
        for (int i = 0; i < order.Length; i++)
            Manager.IncreasePlayersScores(new GameManager.PlayerData { playerId = order[i] }, i + 1);
        // The standings are sorted before SavePrize, and the prize then goes to the player ranked
        // first, as the full-cup test shows.
        Manager.SortPlayerScores();
        // If another race remains, the next level is set up. After the last race the prize is paid
        // and the campaign reset. SaveCampaign runs in both cases.
        if (Manager.HadNextRace()) Manager.SetNextLevel();
        else
        {
            Manager.SavePrize();
            Manager.ResetCampaign();
        }
        Manager.SaveCampaign();
    }

    /// <summary>
    /// LINQ Single throws if the name is missing or appears more than once.
    /// </summary>
    static int Score(string name) => Manager.ContestantLeaderboardInfo.Single(c => c.Name == name).Score;

    [Fact]
    public void PayingTheFeeStartsTheCupAndTwoRacesScoreUpToThePrizeAndTheNextCup()
    {
        // With 300 credits the fee of 100 can be paid, leaving 200.
        OpenMenu(300);
        Assert.Equal("100 <sprite=8>", Host.GetField<TextMeshProUGUI>(_info, "_currentFeeValue").text);
        Assert.Equal("1 : 1.000 <sprite=8>", Host.GetField<TextMeshProUGUI>(_info, "_currentFirstPrizeValues").text);

        // The click only opens the fee confirmation panel. StartTournament, the panel's
        // confirmation, is what pays and starts the cup.
        _selection.StartTournamentClick();
        var feePanel = Host.GetField<GameObject>(_selection, "_feeConfirmationPanel");
        Assert.True(feePanel.activeSelf);
        Assert.Equal("Pay 100 entrance fee", feePanel.GetComponentInChildren<TextMeshProUGUI>().text);
        _selection.StartTournament();

        var setup = GameSetupScript.Instance;
        var bots = CampaignData.Instance.CampaignBots;
        Assert.Equal(200, SaveManager.GetCredits());
        // The bot names are the setup's FunNamesList with its first entry skipped, taking the next
        // seven.
        Assert.Equal(setup.FunNamesList.Skip(1).Take(7), bots.Select(b => b.Name));
        Assert.Equal((7, 1, 3, GameManager.GameMode.Tournament), (setup.Bots, setup.NumberOfPlayers, setup.Laps, setup.GetGameMode()));
        // Easy, Medium and Hard map to 0, 1 and 2, giving 0, 1, 2, 0, 1, 2, 2 for cup 0's
        // difficulty list.
        Assert.Equal(new[] { 0, 1, 2, 0, 1, 2, 2 }, setup.BotsStats.Select(s => s.PrefsValue));
        Assert.Same(_levels[0], setup.GetCurrentLevel());
        Host.RunSeconds(3f);
        // The race goes from the menu through the loading scene to the first level's BuildName.
        Assert.Equal(new[] { "MenuScene", "LoadingScene", "Urban1" }, _loaded);
        Assert.True(GameManager.Instance.IsControlledPlayer(0));

        // Place 1 is id 3 (bots[2], 15 points), place 2 the player (12), then id 5 (10), id 1 (8),
        // id 7 (6), id 2 (4), id 6 (2) and id 4 (1).
        FinishRace(3, 0, 5, 1, 7, 2, 6, 4);
        int[] points = { 12, 8, 4, 15, 1, 10, 2, 6 };   // player, then bots 1..7
        Assert.Equal(points, new[] { "Pilot" }.Concat(bots.Select(b => b.Name)).Select(Score));
        Assert.Equal(new[] { bots[2].Name, "Pilot", bots[4].Name, bots[0].Name, bots[6].Name, bots[1].Name, bots[5].Name, bots[3].Name },
            Manager.ContestantLeaderboardInfo.Select(c => c.Name));
        Assert.Equal(Enumerable.Range(1, 8), Manager.ContestantLeaderboardInfo.Select(c => c.Position));
        // After the first race the current level moves to LevelDataIndex 1, whose race mode is
        // DeathRace.
        Assert.Same(_levels[1], setup.GetCurrentLevel());
        Assert.Equal(GameManager.RaceType.DeathRace, setup.GetCurrentLevel().RaceMode);

        // The second race adds 15 to the player and 12 to id 3, so both reach 27. Id 1 and id 5
        // reach 18, id 2 and id 7 reach 10, and id 4 and id 6 reach 3.
        FinishRace(0, 3, 1, 5, 2, 7, 4, 6);              // the player ties bot 3 on 27 points and is ranked first
        Assert.Equal(new[] { 27, 18, 10, 27, 3, 18, 3, 10 }, new[] { "Pilot" }.Concat(bots.Select(b => b.Name)).Select(Score));
        // Even with the tie, the leaderboard still holds eight distinct entries.
        Assert.Equal(8, Manager.ContestantLeaderboardInfo.Distinct().Count());
        Assert.Equal(1, Manager.Player.Position);
        // The balance is the 200 left after the fee plus cup 0's first prize of 1000.
        Assert.Equal(1200, SaveManager.GetCredits());
        Assert.True(Cups[0].HasWon);
        Assert.False(Cups[1].IsLocked);
        Assert.Null(Manager.GetCurrentCup());
        Assert.Contains("Log: [AchievementManager] Unlocking FinishFirstCampaign", Host.Logs);

        OpenMenu(SaveManager.GetCredits());
        // This mirrors the menu hub, which shows the result popup only when DisplayInfo is set.
        if (Manager.DisplayInfo) _popup.gameObject.SetActive(true);
        Host.Frames(1);
        Assert.Equal(("First", "First place text"), (Host.GetField<Localize>(_popup, "_suffix").Term, Host.GetField<TextMeshProUGUI>(_popup, "_info").text));
        Assert.Same(_cupSprite, Host.GetField<Image>(_popup, "_cupImage").sprite);
        Assert.Equal(1200, PlayerDetailsCanvas.Instance.Credits);
        // Showing the popup clears both the DisplayInfo and NextCupHasBeenUnlock flags.
        Assert.False(Manager.DisplayInfo || Manager.NextCupHasBeenUnlock);
        Assert.DoesNotContain(Host.Errors, e => e.StartsWith("Exception"));
    }

    [Fact]
    public void TooFewCreditsShowTheNoCreditsPanelAndTakeNothing()
    {
        // 99 credits is one short of cup 0's fee of 100.
        OpenMenu(99);
        _selection.StartTournamentClick();
        _selection.StartTournament();                    // the fee panel's confirm button, were it reached

        Assert.True(Host.GetField<GameObject>(_selection, "_noCreditsPanel").activeSelf);
        Assert.False(Host.GetField<GameObject>(_selection, "_feeConfirmationPanel").activeSelf);
        Assert.Equal(99, SaveManager.GetCredits());
        Assert.Null(Manager.GetCurrentCup());
        Host.Frames(5);
        // After five frames no scene other than the menu has been loaded.
        Assert.Equal(new[] { "MenuScene" }, _loaded);
    }

    [Fact]
    public void CupInProgressShowsItsStandingsAndCanBeContinuedOrLeft()
    {
        OpenMenu(300);
        _selection.StartTournamentClick();
        _selection.StartTournament();
        Host.RunSeconds(3f);
        // This race leaves bots[2] first with 15 points and the player second with 12.
        FinishRace(3, 0, 5, 1, 7, 2, 6, 4);
        // Reopening the menu rebuilds the panel, so the rows below belong to a cup that is already
        // in progress.
        OpenMenu(200);

        var rows = _info.GetComponentsInChildren<IndividualCupSumaryPanel>();
        Assert.True(_info.CurrentCupParent.activeSelf);
        Assert.False(_info.NewCupParent.activeSelf);
        Assert.Equal(("2", "Pilot", "12"), (rows[1].PositionText.text, rows[1].NameText.text, rows[1].PointText.text));
        Assert.Equal(CampaignData.Instance.CampaignBots[2].Name, rows[0].NameText.text);

        // Continuing loads the cup's second level, Urban2, as a DeathRace.
        _selection.ContinueTournamentClick();
        Host.RunSeconds(3f);
        Assert.Equal("Urban2", SceneManager.GetActiveScene().name);
        Assert.Equal(GameManager.RaceType.DeathRace, GameManager.Instance.CurrentRaceType);

        OpenMenu(200);
        _selection.LeaveTournamentClick();
        Assert.Null(Manager.GetCurrentCup());
        Assert.True(_info.NewCupParent.activeSelf);
        Assert.False(_info.CurrentCupParent.activeSelf);
        // Leaving the cup stores -1 as the saved current cup index.
        Assert.Equal(-1, SaveManager.LoadCampaignData().CurrentCup.currentCup);
    }
}

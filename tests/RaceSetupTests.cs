// Job: set up a quick race in the menu (level, race type, laps, players) and start it through the loading screen.
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using Rewired;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test gets a fresh menu through the hooks set in the constructor; _loaded records every
/// scene name in load order so a test can check the menu → loading screen → level sequence.
/// </summary>
public class RaceSetupTests : WorldTest
{
    LevelSelection _levels;
    GameConfigurationOptions _config;
    readonly List<LevelData> _data = new List<LevelData>();
    readonly List<string> _loaded = new List<string>();

    public RaceSetupTests()
    {
        // the level list as the LevelDatabase holds it: each track forward then reverse; BuildIndex is the forward entry's index
        string[] names = { "Urban1", "Urban2", "Urban3", "Desert1" };
        // Seven entries from four names: i/2 picks the name, so i = 5 gives "Urban3", BuildIndex
        // 4, XBOXBuildIndex 5, Urban world, reverse (5 is odd) and headlights 15; i = 6 is the
        // only Desert entry, forward, with headlights 16.
        for (int i = 0; i < 7; i++)
            _data.Add(new LevelData
            {
                LevelName = "Level" + i, BuildName = names[i / 2], BuildIndex = i / 2 * 2, XBOXBuildIndex = 3 + i / 2,
                LevelWorld = i < 6 ? LevelWorld.Urban : LevelWorld.Desert, IsReverseLevel = i % 2 == 1, HeadLightIntensity = 10 + i
            });
        SaveManager.Unload();
        // MenuScene and LoadingScene are built on load; any other scene with build index 3 or more
        // is treated as a level.
        Host.SceneLoading += scene =>
        {
            if (scene.name == "MenuScene") BuildMenu();
            else if (scene.name == "LoadingScene") Scenes.BuildLoadingScene(3f);
            else if (scene.buildIndex >= 3)
            {
                // the level's GameManager, not woken here (the race itself is another job): GameSetupScript hands it the set-up
                var go = new GameObject("GameManager");
                // The object is inactive before the component is added, so Unity does not wake the
                // GameManager; Instance is assigned by hand so the set-up has a target.
                go.SetActive(false);
                GameManager.Instance = go.AddComponent<GameManager>();
            }
        };
        // Appends after each load, so the first element is the scene loaded first.
        SceneManager.sceneLoaded += (scene, mode) => _loaded.Add(scene.name);
        Host.Build(() =>
        {
            var setup = Scenes.BuildPersistentObjects();
            // The private level list is replaced with the seven entries above, so LevelSelection
            // browses only these.
            Host.SetField(new GameObject("LevelDatabase").AddComponent<LevelDatabase>(), "_levelDataList", _data);
        });
        // One frame lets the persistent objects and the database wake before a test opens the
        // menu.
        Host.Frames(1);
    }

    /// <summary>
    /// Parents with worldPositionStays false when a parent is given, then returns the new
    /// component.
    /// </summary>
    static T Ui<T>(string name, Component parent) where T : Component
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Labels also carry a Localize, because the menu code localizes these texts.
    /// </summary>
    static TextMeshProUGUI Label(string name, Component parent)
    {
        var label = Ui<TextMeshProUGUI>(name, parent);
        label.gameObject.AddComponent<Localize>();
        return label;
    }

    /// <summary>
    /// Assigns each named field by reflection, one pair at a time.
    /// </summary>
    static void Set(object target, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields) Host.SetField(target, field, value);
    }

    /// <summary>
    /// Builds the menu scene's level and set-up panels, wiring each serialized reference the menu
    /// scripts read.
    /// </summary>
    void BuildMenu()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        new GameObject("GameInputManager").AddComponent<GameInputManager>();
        Ui<MainMenuScreenBehaviour>("MainCanvas", null).enabled = false; // the hub is another job: only its instance is used here

        var prefabs = new GameObject("Prefabs");
        // The panel template stays inactive, so only its clones under _playerPanelParent run
        // scripts.
        prefabs.SetActive(false);
        var panel = Ui<PlayerPanelsPrefab>("PlayerPanel", prefabs.transform);
        panel.PlayerNameText = Ui<TextMeshProUGUI>("Name", panel);
        panel.CurrentPlayerType = Label("Type", panel);
        panel.ControllerTypeText = Ui<TextMeshProUGUI>("Controller", panel);
        panel.PlayerType = Ui<Button>("PlayerType", panel);
        panel.PlayerType.gameObject.AddComponent<EventTrigger>();
        Set(panel, ("_increaseButton", Ui<Button>("Increase", panel).gameObject), ("_decreaseButton", Ui<Button>("Decrease", panel).gameObject));

        // Root of the level panel: LevelSelection, the selection sub-panel, the set-up sub-panel
        // and the start button all hang below it.
        var root = Ui<RectTransform>("LevelPanel", null);
        _levels = Ui<LevelSelection>("LevelSelection", root);
        var selection = Ui<RectTransform>("LevelSelectionSubPanel", root);
        _config = Ui<GameConfigurationOptions>("GameSetupSubPanel", root);
        _config.gameObject.AddComponent<CanvasGroup>();
        var settings = Ui<RectTransform>("LevelSettingsSubPanel", _config);
        // Hidden like this, the settings panel is where saved player panels are rebuilt on
        // reopening, as the second test checks.
        settings.gameObject.SetActive(false);      // hidden until Next, as the scene has it
        var levelImage = Ui<Image>("LevelImage", selection);
        levelImage.gameObject.AddComponent<Button>();
        var start = Ui<Button>("StartRace", root);
        Set(_levels, ("_gameConfigurationOptions", _config), ("_levelImage", levelImage), ("_levelText", Ui<Text>("LevelText", selection)),
            ("_levelPbr", Ui<TextMeshProUGUI>("PB", selection)), ("_levelWr", Ui<TextMeshProUGUI>("WR", selection)),
            ("_playerName", Ui<Text>("WRName", selection)), ("_levelLockImage", new GameObject("Lock")),
            ("_levelSelectionSubPanel", selection.gameObject), ("_levelSettingsSubPanel", settings.gameObject),
            ("_levelNextButton", Ui<Button>("NextLevel", selection)), ("_levelPrevButton", Ui<Button>("PrevLevel", selection)),
            ("_nextButton", Ui<Button>("Next", root)), ("_backButton", Ui<Button>("Back", root)), ("_startRaceButton", start),
            ("_startRaceButtonLabel", Label("StartLabel", start)), ("_levelSelectionImage", levelImage),
            ("_selectedLevelImage", Ui<Image>("SelectedImage", settings)), ("_levelSelectionText", Ui<Text>("SelectionText", selection)),
            ("_selectedLevelText", Ui<TextMeshProUGUI>("SelectedText", settings)));
        // One button per world, each a child named after its field.
        foreach (var world in new[] { "_urbanButton", "_desertButton", "_arcticButton", "_spaceButton", "_islandButton", "_trainingButton" })
            Host.SetField(_levels, world, Ui<Button>(world, selection));

        // Set-up options and level selection each hold the other, as wired in both directions
        // here.
        _config.levelSelection = _levels;
        Set(_config, ("_currentRaceTypeText", Label("RaceType", settings)), ("_currentLapsText", Ui<TextMeshProUGUI>("Laps", settings)),
            ("_decreaseLapsButton", Ui<Button>("LapsDown", settings)), ("_increaseLapsButton", Ui<Button>("LapsUp", settings)),
            ("_currentPlayers", Ui<TextMeshProUGUI>("Players", settings)), ("_decreasePlayerButton", Ui<Button>("PlayersDown", settings)),
            ("_increasePlayerButton", Ui<Button>("PlayersUp", settings)), ("_playerPanelPrefab", panel.gameObject),
            ("_playerPanelParent", Ui<RectTransform>("PlayerPanels", settings).gameObject), ("_gameSetupSubPanel", _config.gameObject),
            ("_nrOfPlayersInGameSelectable", Ui<Button>("PlayersSelectable", settings)), ("_StartRaceButtonSelectable", start),
            ("_nextRaceType", Ui<Button>("RaceTypeNext", settings)), ("_previousRaceType", Ui<Button>("RaceTypePrev", settings)),
            ("_trapToggle", Ui<Toggle>("Traps", settings)));
    }

    /// <summary>
    /// Three frames let the menu's objects wake and load their saved choices before a test clicks
    /// anything.
    /// </summary>
    void OpenMenu()
    {
        SceneManager.LoadScene("MenuScene");
        Host.Frames(3);
    }

    [Fact]
    public void ChosenRaceIsCarriedThroughTheLoadingScreenIntoTheLevelAndRemembered()
    {
        OpenMenu();
        // Jumping to Desert lands on the only Desert entry, _data[6]; stepping back gives
        // _data[5].
        _levels.LevelJump((int)LevelWorld.Desert);
        _levels.PreviousLevelClick();              // Urban3, reverse
        _levels.ClickNext();
        // Two lap increases lead to the expected 5 laps, and two player increases to one human
        // plus two bots.
        _config.ClickIncreaseLaps();
        _config.ClickIncreaseLaps();
        _config.ClickIncreasePlayers();
        _config.ClickIncreasePlayers();
        _levels.StartGameClick();

        var setup = GameSetupScript.Instance;
        // The same LevelData instance as the database holds, not a copy.
        Assert.Same(_data[5], setup.GetCurrentLevel());
        Assert.Equal(GameManager.RaceType.Single, setup.GetCurrentLevel().RaceMode);
        Assert.Equal(GameManager.GameMode.QuickRace, setup.GetGameMode());
        Assert.True(setup.ReverseTrack);
        Assert.Equal((5, 1, 2), (setup.Laps, setup.NumberOfPlayers, setup.Bots));

        Host.RunSeconds(2f);                       // the tip keeps the loading screen up for its 3 s
        Assert.Equal("LoadingScene", SceneManager.GetActiveScene().name);
        // 15 is HeadLightIntensity 10 + 5 of entry 5, the reverse Urban3 entry.
        Assert.Equal(15f, setup.HeadLightIntensity()); // the reverse entry's headlights
        // Four seconds in all passes the 3 s tip, so the level scene has loaded by now.
        Host.RunSeconds(2f);
        Assert.Equal(new[] { "MenuScene", "LoadingScene", "Urban3" }, _loaded);
        // Laps 5 and three players (one human, two bots) reach the level's GameManager.
        Assert.Equal((5, 3, GameManager.RaceType.Single, GameManager.GameMode.QuickRace),
            (GameManager.Instance.NumLaps, GameManager.Instance.TotalNumberOfPlayers, GameManager.Instance.CurrentRaceType, GameManager.Instance.CurrentGameMode));
        Assert.DoesNotContain(Host.Errors, e => e.StartsWith("Exception"));

        OpenMenu();                                // back in the menu the same choice is read back from the PlayerPrefs
        Assert.Same(_data[5], _levels.GetCurrentLevelData());
        Assert.Equal(("5", "3"), (Host.GetField<TextMeshProUGUI>(_config, "_currentLapsText").text, Host.GetField<TextMeshProUGUI>(_config, "_currentPlayers").text));
        // The set-up object survives the scene changes and still holds the counts chosen before.
        Assert.Equal((5, 1, 2), (setup.Laps, setup.NumberOfPlayers, setup.Bots));
    }

    [Fact]
    public void DeathRaceIsRaisedToFourPlayersAndAHumanPanelCanBeMadeABot()
    {
        var pad = ReInput.ConnectJoystick("Gamepad");        // player 1 on a gamepad leaves the keyboard to player 2
        // Gives player 0 the gamepad.
        ReInput.players.GetPlayer(0).controllers.AddController(pad, true);
        OpenMenu();
        _levels.ClickNext();
        _config.ClickNextRaceType();                         // Single -> DeathRace, asked with one player
        var setup = GameSetupScript.Instance;
        var players = Host.GetField<TextMeshProUGUI>(_config, "_currentPlayers");
        Assert.Equal(GameManager.RaceType.DeathRace, setup.GetCurrentLevel().RaceMode);
        // The player count is raised to four and saved under "DeathGameConfigPlayers".
        Assert.Equal(("4", 4), (players.text, PlayerPrefs.GetInt("DeathGameConfigPlayers")));
        // Two humans (gamepad and keyboard) plus two bots make up the four.
        Assert.Equal((2, 2), (setup.NumberOfPlayers, setup.Bots));
        // At four players in a death race the decrease changes nothing and its button is disabled.
        _config.ClickDecreasePlayers();
        Assert.Equal("4", players.text);
        Assert.False(Host.GetField<Button>(_config, "_decreasePlayerButton").interactable);

        // Child 1 of the panel parent is the second player's panel.
        var second = Host.GetField<GameObject>(_config, "_playerPanelParent").transform.GetChild(1).GetComponent<PlayerPanelsPrefab>();
        second.ChangePlayerType();
        // Switching it to AI moves one human to the bots and saves "AI" under "PlayerType2".
        Assert.Equal((1, 3, "AI"), (setup.NumberOfPlayers, setup.Bots, PlayerPrefs.GetString("PlayerType2")));

        _levels.StartGameClick();
        // Four seconds covers the loading screen's 3 s tip and the level load.
        Host.RunSeconds(4f);
        Assert.Equal(new[] { "MenuScene", "LoadingScene", "Urban1" }, _loaded);
        Assert.Equal((4, 3, GameManager.RaceType.DeathRace),   // a death race runs one lap fewer than its players
            (GameManager.Instance.TotalNumberOfPlayers, GameManager.Instance.NumLaps, GameManager.Instance.CurrentRaceType));

        OpenMenu();                                          // the saved panels are rebuilt under the hidden settings panel
        // A death race shows "/" in place of a lap count.
        Assert.Equal(("/", "4"), (Host.GetField<TextMeshProUGUI>(_config, "_currentLapsText").text, Host.GetField<TextMeshProUGUI>(_config, "_currentPlayers").text));
        // Three laps (four players less one), one human and three bots are read back on reopening.
        Assert.Equal((3, 1, 3), (setup.Laps, setup.NumberOfPlayers, setup.Bots));

        _config.ClickNextRaceType();                         // DeathRace -> Training: one player, no count shown
        Assert.Equal("/", Host.GetField<TextMeshProUGUI>(_config, "_currentPlayers").text);
        _config.ClickNextRaceType();                         // -> Countdown, one player again: the count is shown
        Assert.Equal("1", Host.GetField<TextMeshProUGUI>(_config, "_currentPlayers").text);
        Assert.DoesNotContain(Host.Errors, e => e.StartsWith("Exception"));
    }
}

/*
 * Drives the in-race menus: the pause menu (offline and online), the options panel with four
 * volume settings, the exit confirmation dialog, the lost-connection panel and the paging of the
 * post-race summary. Update watches the pause input and toggles pause state that lives in
 * GameManager (GameIsPaused offline, GameIsPausedOnline online), while the public Press methods
 * are the handlers for the menu buttons. Only one pause-level panel is shown at a time, and Escape
 * steps back one level, from options or exit to pause, then from pause to the race.
 * ExitToMainMenuPress and ExitToDesktopPress set a flag that ExitPress and YesPress later read to
 * pick the exit target.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using I2.Loc;
using UnityEngine.UI;

using Rewired;
using UnityEngine.Video;

public class MenuBehaviour : MonoBehaviour
{

    /// <summary>
    /// Singleton reference set in Awake, so other scripts can reach the active menu without a scene
    /// lookup.
    /// </summary>
    public static MenuBehaviour Instance;

    [SerializeField]
    private TMPro.TextMeshProUGUI _raceTitle;




    [Header("PauseMenuPanel")]
    [SerializeField]
    private GameObject _pauseMenu;
    [SerializeField]
    private Button _resumeButton;
    [SerializeField]
    private Button _restartButton;
    [SerializeField]
    private Button _optionsButton;
    [SerializeField]
    private Button _exitToMainButton;
    [SerializeField]
    private Button _exitGameButton;

    [SerializeField]
    [Header("OnlinePausePanel")]
    private GameObject _onlinePauseMenu;


    [Header("OptionsPanel")]
    [SerializeField]
    private GameObject _optionsMenu;

    [SerializeField]
    private Text _currentMusicVolume;
    [SerializeField]
    private Text _CurrentSFXVolume;
    [SerializeField]
    private Text _CurrentMasterVolume;
    [SerializeField]
    private Text _CurrentVoiceVolume;



    [SerializeField]
    [Header("ExitPanel")]
    private GameObject _exitMenu;

    [SerializeField]
    [Header("LostConnectionPanel")]
    private GameObject _LostConnectionMenu;

    [SerializeField]
    [Header("raceSummaryPanel")]
    private RaceSummary _raceSummaryPanel;

    [SerializeField]
    [Header("SummaryButtons")]
    private Button _backToMenuButton;
    [SerializeField]
    private Button _backToMenuSummaryButton;
    [SerializeField]
    private Button _backToWindowsButton;

    [Header("Others")]
    public GameObject[] exitButtons;
    public RectTransform pausePanel;
    public RectTransform pausePanelOnline;
    public Transform InvitationPanel;

    /// <summary>
    /// Selects which action the exit confirmation performs: true loads the main menu, false quits
    /// the application. It must be set by ExitToMainMenuPress or ExitToDesktopPress before
    /// ExitPress and YesPress run.
    /// </summary>
    string _runningPlatform;




    /// <summary>
    /// Loaded from PlayerPrefs in Start only when the key exists; otherwise it keeps the enum's
    /// default value.
    /// </summary>
    private DayNightSettings.DayNightMode _currentDayNightSetting;

    private Player _player;

    private Button playAgainButton;
    private Button newRaceButton;

    private Button nextPanelButton;
    private Button nextRaceButton;
    private Button backToMainButton;
    private Button newFriendsRace;

    /// <summary>
    /// Navigation is a struct, so these are copies; changes to them reach a button only when
    /// assigned back to that button's navigation property.
    /// </summary>
    private Navigation nextPanelNav;
    private Navigation nextRaceNav;
    private Navigation backToMainNav;
    private Navigation newFriendsRaceNav;


    public GameObject RaceInfo;
    public TMPro.TextMeshProUGUI RaceTitle;
    public Localize RaceMode;
    public Localize PressToPass;

    bool _newDemoLevelPicked = false;
    bool _exitToMainMenu = false;




    /// <summary>
    /// The first instance claims Instance; any later one destroys only this component, leaving its
    /// GameObject in the scene.
    /// </summary>
    void Awake()
	{
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(this);
        }
	}

    /// <summary>
    /// Must run before Update or any button handler, since they use _player and the cached summary
    /// buttons and navigation structs set up here.
    /// </summary>
    void Start()
    {
        _player = ReInput.players.GetPlayer(0);

        // All pause-level panels start hidden, so Update's activeSelf checks begin from a state
        // where nothing is open.
        _pauseMenu.SetActive(false);
        _onlinePauseMenu.SetActive(false);
        _optionsMenu.SetActive(false);
        _exitMenu.SetActive(false);

        playAgainButton = _raceSummaryPanel._playAgain.GetComponent<Button>();
        newRaceButton = _raceSummaryPanel._newRace.GetComponent<Button>();

        nextPanelButton = _raceSummaryPanel._nextPanel.GetComponent<Button>();
        nextRaceButton = _raceSummaryPanel._nextRace.GetComponent<Button>();
        backToMainButton = _raceSummaryPanel._backToMain.GetComponent<Button>();
        newFriendsRace = _raceSummaryPanel._newFriendsRace.GetComponent<Button>();

        nextPanelNav = nextRaceButton.navigation;
        nextRaceNav = nextRaceButton.navigation;
        backToMainNav = backToMainButton.navigation;
        newFriendsRaceNav = newFriendsRace.navigation;

        if (PlayerPrefs.HasKey("DayNightSetting"))
        {
            _currentDayNightSetting = (DayNightSettings.DayNightMode)PlayerPrefs.GetInt("DayNightSetting");
        }


        // Where the setup forbids returning to the menu, all three summary exit buttons are made
        // non-interactable for this race.
        if (GameSetupScript.Instance.DisableBackToMenu)
        {
            _backToMenuButton.interactable = false;
            _backToWindowsButton.interactable = false;
            _backToMenuSummaryButton.interactable = false;
        }

        _newDemoLevelPicked = false;

        // Looks up the display name of the level whose BuildName equals the active scene's name,
        // so the level database needs an entry for every race scene.
        _raceTitle.text = LevelDatabase.Instance.LevelDataList.Find(x => x.BuildName == SceneManager.GetActiveScene().name).LevelName;
        // Reversed tracks get a suffix, e.g. a level named Canyon shows "Canyon - R -".
        if (GameSetupScript.Instance.ReverseTrack)
            _raceTitle.text += " - R -";

    }

    /// <summary>
    /// Destroys each exit button and shrinks both pause panels by 50 units of height to close the
    /// gap they leave; the Vector3 is converted implicitly to the Vector2 that sizeDelta holds.
    /// </summary>
    void hideExitButtons()
    {
        foreach (GameObject b in exitButtons)
        {
            Destroy(b);
        }
        pausePanel.sizeDelta = new Vector3(pausePanel.sizeDelta.x, pausePanel.sizeDelta.y - 50);
        pausePanelOnline.sizeDelta = new Vector3(pausePanelOnline.sizeDelta.x, pausePanelOnline.sizeDelta.y - 50);
    }

    /// <summary>
    /// Handles one pause trigger per frame: the Rewired "Pause Game" action, Escape, or
    /// GameManager's PauzeTheGameTrigger set from elsewhere. The first block opens the pause menu,
    /// and the second block closes one menu level at a time.
    /// </summary>
    void Update()
    {

        if (_player.GetButtonDown("Pause Game") || Input.GetKeyDown(KeyCode.Escape) || GameManager.Instance.PauzeTheGameTrigger == true)
        {
            // Offline checks the local pause flag and online checks the online one, so a press
            // opens a menu only when the flag for the current mode is false.
            if ((GameManager.Instance.GameIsPaused == false && GameSetupScript.Instance.OnlineMode == false) || (GameSetupScript.Instance.OnlineMode == true && GameManager.Instance.GameIsPausedOnline == false))
            {
                // Pausing is allowed only while a race is running: before the start or after game
                // over the press falls through to the closing logic below.
                if (GameManager.Instance.GameOver == false && GameManager.Instance.GameIsStarted == true)
                {
                    GameManager.Instance.GameIsPaused = true;
                    // Clears the external trigger so the same request does not reopen the menu
                    // next frame.
                    GameManager.Instance.PauzeTheGameTrigger = false;

                    if (GameSetupScript.Instance.OnlineMode == true)
                    {
                        // Online play does not stop time: the local flag is put back to false and
                        // only the online flag is raised, so the race keeps simulating behind the
                        // menu.
                        GameManager.Instance.GameIsPaused = false;
                        GameManager.Instance.GameIsPausedOnline = true;

                        _onlinePauseMenu.SetActive(true);

                        // GameObject.Find only returns active objects, so the panel must be
                        // activated before its resume button is looked up.
                        GameObject startButtonOnline = GameObject.Find("OnlineResume");
                        // Clears the current selection first so Select starts from nothing
                        // selected and the resume button ends up as the focused control.
                        EventSystem.current.SetSelectedGameObject(null);
                        startButtonOnline.GetComponent<Button>().Select();
                    }
                    else
                    {
                        // Offline pause freezes time-scaled gameplay; every path that closes the
                        // menu must restore timeScale to 1.
                        Time.timeScale = 0;
                        _pauseMenu.SetActive(true);
                        GameObject startButton = GameObject.Find("Resume");
                        EventSystem.current.SetSelectedGameObject(null);
                        startButton.GetComponent<Button>().Select();
                    }

                    // Stops controller rumble while paused: one ship in single player, otherwise
                    // ships 0 and 1 for the two local players.
                    if (GameManager.Instance.CurrentGameType == GameManager.GameType.SinglePlayer)
                    {
                        ObjectManager.Instance.GetPlayerShip(0).GetComponent<VehicleControl>().SetControllerVibration(0, 0);
                    }
                    else
                    {
                        ObjectManager.Instance.GetPlayerShip(0).GetComponent<VehicleControl>().SetControllerVibration(0, 0);
                        ObjectManager.Instance.GetPlayerShip(1).GetComponent<VehicleControl>().SetControllerVibration(0, 0);
                    }

                    // Returning here keeps the same press from reaching the closing block below,
                    // which would otherwise shut the menu it just opened.
                    return;
                }
            }

            if (GameManager.Instance.GameOver == false)
            {
                // With options or the exit dialog open, the press goes back one level to the pause
                // menu matching the mode and focuses its resume button.
                if (_optionsMenu.activeSelf || _exitMenu.activeSelf)
                {
                    _optionsMenu.SetActive(false);
                    _exitMenu.SetActive(false);
                    if (GameSetupScript.Instance.OnlineMode == true)
                    {
                        _onlinePauseMenu.SetActive(true);

                        GameObject startbutton = GameObject.Find("OnlineResume");
                        startbutton.GetComponent<Button>().Select();
                    }
                    else
                    {
                        _pauseMenu.SetActive(true);
                        GameObject startbutton = GameObject.Find("Resume");
                        startbutton.GetComponent<Button>().Select();
                    }
                }
                else if (_onlinePauseMenu.activeSelf || _pauseMenu.activeSelf)
                {
                    if (GameSetupScript.Instance.OnlineMode == true)
                    {
                        _onlinePauseMenu.SetActive(false);
                    }
                    else
                    {
                        _pauseMenu.SetActive(false);
                    }
                        
                    GameManager.Instance.GameIsPausedOnline = false;
                    GameManager.Instance.GameIsPaused = false;
                    GameManager.Instance.PauzeTheGameTrigger = false;
                    Time.timeScale = 1;
                }
            }
        }
    }

    /// <summary>
    /// Button handler that clears both pause flags and hides both pause menus; it does not touch
    /// Time.timeScale.
    /// </summary>
    public void ResumePress()
    {
        GameManager.Instance.GameIsPaused = false;
        GameManager.Instance.GameIsPausedOnline = false;

        _pauseMenu.SetActive(false);
        _onlinePauseMenu.SetActive(false);
    }


    /// <summary>
    /// Reloads through the loading screen using the level that GameSetupScript reports as current,
    /// by both build name and build index.
    /// </summary>
    public void NextRace()
    {

        GameManager.Instance.GameIsPaused = false;

        LoadingScreenManager.LoadScene(GameSetupScript.Instance.GetCurrentLevel().BuildName, GameSetupScript.Instance.GetCurrentLevel().BuildIndex);

    }

    /// <summary>
    /// Pages the race summary. Online, one press switches from stats to the prize panel. Offline,
    /// the first press shows the leaderboard and a later press, with the leaderboard or next-race
    /// panel already showing, shows the next-race panel.
    /// </summary>
    public void NextPanel()
    {

        if (GameSetupScript.Instance.OnlineMode == true)
        {
            // The stats panel is hidden through its parent, which also hides its siblings under
            // that container.
            _raceSummaryPanel._summaryOverviewNewStatsPanel.transform.parent.gameObject.SetActive(false);

            _raceSummaryPanel._nextPanel.SetActive(false);
            _raceSummaryPanel.PrizeRacePanel.SetActive(true);
            _raceSummaryPanel._summaryOverviewPrizePanel.SetActive(true);

            _raceSummaryPanel.GeneratePrizeRacePanel();

            _raceSummaryPanel._backToMain.SetActive(true);

            // Unranked online races get a new-friends-race button; the two buttons are linked
            // explicitly left and right so a gamepad can only move between them.
            if (GameSetupScript.Instance.RankedRace == false)
            {
                 newFriendsRace.gameObject.SetActive(true);


                newFriendsRaceNav.selectOnRight = backToMainButton;
                newFriendsRaceNav.selectOnLeft = null;
                newFriendsRaceNav.selectOnUp = null;
                newFriendsRaceNav.selectOnDown = null;

                newFriendsRace.navigation = newFriendsRaceNav;

                backToMainNav.mode = Navigation.Mode.Explicit;
                backToMainNav.selectOnLeft = newFriendsRace;
                backToMainNav.selectOnRight = null;
                backToMainNav.selectOnUp = null;
                backToMainNav.selectOnDown = null;

                backToMainButton.navigation = backToMainNav;


                newFriendsRace.Select();
            }
            else
            {
                backToMainNav.mode = Navigation.Mode.None;
                backToMainButton.Select();
            }

        }
        else if (!_raceSummaryPanel.LeaderBoardPanel.activeSelf && !_raceSummaryPanel.NextRacePanel.activeSelf)
        {

            _raceSummaryPanel._summaryOverviewNewStatsPanel.transform.parent.gameObject.SetActive(false);

            _raceSummaryPanel.LeaderBoardPanel.SetActive(true);
            _raceSummaryPanel.GenerateLeaderBoard();
            _raceSummaryPanel._backToMain.SetActive(true);

            // A null current cup means the race is not part of a cup, so there is no next race and
            // only the back-to-main button stays reachable.
            if (CampaignManager.Instance.GetCurrentCup() == null)
            {
                _raceSummaryPanel._nextPanel.SetActive(false);
                _raceSummaryPanel._nextRace.SetActive(false);

                backToMainNav.mode = Navigation.Mode.None;

                backToMainButton.Select();
            }
            else
            {
                // In a cup, navigation is limited to one right/left link between the next button
                // and back-to-main.
                nextPanelNav.selectOnDown = null;
                nextPanelNav.selectOnUp = null;
                nextPanelNav.selectOnLeft = null;
                nextPanelNav.selectOnRight = backToMainButton;

                backToMainNav.selectOnDown = null;
                backToMainNav.selectOnUp = null;
                backToMainNav.selectOnLeft = nextPanelButton;
                backToMainNav.selectOnRight = null;

                nextRaceButton.navigation = nextPanelNav;
                backToMainButton.navigation = backToMainNav;

            }

        }
        else
        {
            // The next-panel button is hidden here and next-race takes its place, linked to
            // back-to-main in the same left/right pattern before it gets focus.
            nextPanelButton.gameObject.SetActive(false);

            nextRaceNav.selectOnDown = null;
            nextRaceNav.selectOnUp = null;
            nextRaceNav.selectOnLeft = null;
            nextRaceNav.selectOnRight = backToMainButton;

            backToMainNav.selectOnDown = null;
            backToMainNav.selectOnUp = null;
            backToMainNav.selectOnLeft = nextRaceButton;
            backToMainNav.selectOnRight = null;

            nextRaceButton.navigation = nextRaceNav;
            backToMainButton.navigation = backToMainNav;

            _raceSummaryPanel._nextRace.SetActive(true);
            _raceSummaryPanel._nextRace.GetComponent<Button>().Select();
            _raceSummaryPanel.NextRacePanel.SetActive(true);
            _raceSummaryPanel.LeaderBoardPanel.SetActive(false);
            _raceSummaryPanel.GenerateNextRacePanel();
            // The race title is cleared while the next-race panel is shown.
            _raceTitle.text = string.Empty;
        }
    }

    /// <summary>
    /// Online restarts go through GameSparksMessages.RestartLevel, which this class does not wait
    /// on. Offline restarts reload the active scene by name.
    /// </summary>
    public void RestartPress()
    {
        GameManager.Instance.GameIsPaused = false;

        if (GameSetupScript.Instance.OnlineMode == true)
        {
            Debug.LogError("pressedRestartONLINE_MenuBehaviour");

            GameSparksMessages.Instance.RestartLevel();
        }
        else {
            // Carries the tutorial setting over to the reloaded scene so the restarted race shows
            // the tutorial again.
            if (PlayerMessageScript.EnableTutorial)
            {
                GameSetupScript.Instance.EnableTutorial = true;
            }

            LoadingScreenManager.LoadScene(SceneManager.GetActiveScene().name, 0);
        }
    }

    /// <summary>
    /// Sets a flag on GameSetupScript, which persists across the scene load, before going back to
    /// the menu scene.
    /// </summary>
    public void NewRacePress()
    {
        GameSetupScript.Instance.GoToQuickRace = true;

        LoadingScreenManager.LoadMenuScene();
    }

    public void NewFriendsRacePress()
    {

    }

    /// <summary>
    /// Swaps the pause menu for the options panel and fills the four volume labels from
    /// AudioManager, whose values are on a 0 to 1 scale shown as 0 to 10.
    /// </summary>
    public void OptionsPress()
    {
        _pauseMenu.SetActive(false);
        _onlinePauseMenu.SetActive(false);

        _optionsMenu.SetActive(true);

        // The "Back" button can only be found after the options panel is activated on the line
        // above.
        GameObject startbutton = GameObject.Find("Back");
        startbutton.GetComponent<Button>().Select();


        float musicLevel = AudioManager.Instance.MusicVolume * 10;
        // The "##" format prints an empty string for zero, so zero is written as "0" explicitly;
        // e.g. a volume of 0 gives 0 * 10 = 0 and the label shows "0".
        if (musicLevel > 0)
        {
            _currentMusicVolume.text = musicLevel.ToString("##");
        }
        else
        {
            _currentMusicVolume.text = "0";
        }

        float sfxLevel = AudioManager.Instance.SFXRacingVolume * 10;
        if (sfxLevel > 0)
        {
            _CurrentSFXVolume.text = sfxLevel.ToString("##");
        }
        else
        {
            _CurrentSFXVolume.text = "0";
        }

        float masterLevel = AudioManager.Instance.MasterVolume * 10;
        if (masterLevel > 0)
        {
            _CurrentMasterVolume.text = masterLevel.ToString("##");
        }
        else
        {
            _CurrentMasterVolume.text = "0";
        }

        float voiceLevel = AudioManager.Instance.VoiceVolume * 10;
        if (voiceLevel > 0)
        {
            _CurrentVoiceVolume.text = voiceLevel.ToString("##");
        }
        else
        {
            _CurrentVoiceVolume.text = "0";
        }
    }

    /// <summary>
    /// Lowers music volume by one step of 0.1, clamps at 0, saves, then shows the rounded tenth.
    /// E.g. 0.05 becomes -0.05, is clamped to 0, and the label shows "0".
    /// </summary>
    public void DecreaseMusicVolume()
    {
        AudioManager.Instance.MusicVolume -= .1f;
        if (AudioManager.Instance.MusicVolume < 0)
        {
            AudioManager.Instance.MusicVolume = 0;
        }
        AudioManager.Instance.SaveVolumeSettings();
        // Rounding absorbs float drift from repeated 0.1 steps, e.g. 0.29999998 * 10 rounds to 3
        // rather than printing a fraction.
        int minus = Mathf.RoundToInt(AudioManager.Instance.MusicVolume * 10);
        if (minus > 0)
        {
            _currentMusicVolume.text = minus.ToString("##");
        }
        else
        {
            _currentMusicVolume.text = "0";
        }
    }

    /// <summary>
    /// Raises music volume by 0.1 and clamps at 1, so 0.95 becomes 1.05, is clamped to 1, and the
    /// label shows "10".
    /// </summary>
    public void IncreaseMusicVolume()
    {
        AudioManager.Instance.MusicVolume += .1f;
        if (AudioManager.Instance.MusicVolume > 1)
        {
            AudioManager.Instance.MusicVolume = 1;
        }
        AudioManager.Instance.SaveVolumeSettings();
        int plus = Mathf.RoundToInt(AudioManager.Instance.MusicVolume * 10);
        if (plus > 0)
        {
            _currentMusicVolume.text = plus.ToString("##");
        }
        else
        {
            _currentMusicVolume.text = "0";
        }
    }

    /// <summary>
    /// Same step, clamp and save pattern as the music buttons, applied to the racing SFX volume.
    /// </summary>
    public void DecreaseSFXVolume()
    {
        AudioManager.Instance.SFXRacingVolume -= .1f;
        if (AudioManager.Instance.SFXRacingVolume < 0)
        {
            AudioManager.Instance.SFXRacingVolume = 0;
        }
        AudioManager.Instance.SaveVolumeSettings();
        int minusSFX = Mathf.RoundToInt(AudioManager.Instance.SFXRacingVolume * 10);
        if (minusSFX > 0)
        {
            _CurrentSFXVolume.text = minusSFX.ToString("##");
        }
        else
        {
            _CurrentSFXVolume.text = "0";
        }
    }

    /// <summary>
    /// Raises racing SFX volume by 0.1, with the same clamp at 1 as the music version.
    /// </summary>
    public void IncreaseSFXVolume()
    {
        AudioManager.Instance.SFXRacingVolume += .1f;
        if (AudioManager.Instance.SFXRacingVolume > 1)
        {
            AudioManager.Instance.SFXRacingVolume = 1;
        }
        AudioManager.Instance.SaveVolumeSettings();
        int plusSFX = Mathf.RoundToInt(AudioManager.Instance.SFXRacingVolume * 10);
        if (plusSFX > 0)
        {
            _CurrentSFXVolume.text = plusSFX.ToString("##");
        }
        else
        {
            _CurrentSFXVolume.text = "0";
        }
    }

    /// <summary>
    /// Same step, clamp and save pattern, applied to master volume.
    /// </summary>
    public void DecreaseMasterVolume()
    {
        AudioManager.Instance.MasterVolume -= .1f;
        if (AudioManager.Instance.MasterVolume < 0)
        {
            AudioManager.Instance.MasterVolume = 0;
        }
        AudioManager.Instance.SaveVolumeSettings();
        int minusMaster = Mathf.RoundToInt(AudioManager.Instance.MasterVolume * 10);
        if (minusMaster > 0)
        {
            _CurrentMasterVolume.text = minusMaster.ToString("##");
        }
        else
        {
            _CurrentMasterVolume.text = "0";
        }
    }

    /// <summary>
    /// Raises master volume by 0.1, with the clamp at 1 as above.
    /// </summary>
    public void IncreaseMasterVolume()
    {
        AudioManager.Instance.MasterVolume += .1f;
        if (AudioManager.Instance.MasterVolume > 1)
        {
            AudioManager.Instance.MasterVolume = 1;
        }
        AudioManager.Instance.SaveVolumeSettings();
        int plusMaster = Mathf.RoundToInt(AudioManager.Instance.MasterVolume * 10);
        if (plusMaster > 0)
        {
            _CurrentMasterVolume.text = plusMaster.ToString("##");
        }
        else
        {
            _CurrentMasterVolume.text = "0";
        }
    }

    /// <summary>
    /// Same step, clamp and save pattern, applied to voice volume.
    /// </summary>
    public void DecreaseVoiceVolume()
    {
        AudioManager.Instance.VoiceVolume -= .1f;
        if (AudioManager.Instance.VoiceVolume < 0)
        {
            AudioManager.Instance.VoiceVolume = 0;
        }
        AudioManager.Instance.SaveVolumeSettings();
        int minusVoice = Mathf.RoundToInt(AudioManager.Instance.VoiceVolume * 10);
        if (minusVoice > 0)
        {
            _CurrentVoiceVolume.text = minusVoice.ToString("##");
        }
        else
        {
            _CurrentVoiceVolume.text = "0";
        }
    }

    /// <summary>
    /// Raises voice volume by 0.1, with the clamp at 1 as above.
    /// </summary>
    public void IncreaseVoiceVolume()
    {
        AudioManager.Instance.VoiceVolume += .1f;
        if (AudioManager.Instance.VoiceVolume > 1)
        {
            AudioManager.Instance.VoiceVolume = 1;
        }
        AudioManager.Instance.SaveVolumeSettings();
        int plusVoice = Mathf.RoundToInt(AudioManager.Instance.VoiceVolume * 10);
        if (plusVoice > 0)
        {
            _CurrentVoiceVolume.text = plusVoice.ToString("##");
        }
        else
        {
            _CurrentVoiceVolume.text = "0";
        }
    }

    /// <summary>
    /// Closes options and reopens the pause menu for the current mode. The online resume button is
    /// found by name, while offline uses the serialized reference.
    /// </summary>
    public void BackPress()
    {
        _optionsMenu.SetActive(false);
        if (GameSetupScript.Instance.OnlineMode == true)
        {
            _onlinePauseMenu.SetActive(true);
        }
        else
        {
            _pauseMenu.SetActive(true);
        }

        if (GameSetupScript.Instance.OnlineMode == true)
        {
            GameObject startbutton = GameObject.Find("OnlineResume");
            startbutton.GetComponent<Button>().Select();
        }
        else
        {
            _resumeButton.Select();
        }

    }

    /// <summary>
    /// Shared by both exit buttons, which set _exitToMainMenu first. A player who has already been
    /// disconnected and chose the main menu skips the confirmation; otherwise the dialog opens with
    /// "No" focused.
    /// </summary>
    public void ExitPress()
    {
        if (_exitToMainMenu == true && GameSetupScript.Instance.HasBeenDisconnected == true)
        {
            GameSetupScript.Instance.SetGameMode(GameManager.GameMode.QuickRace);
            LoadingScreenManager.LoadMenuScene();

        }
        else
        {
            _pauseMenu.SetActive(false);
            _onlinePauseMenu.SetActive(false);

            _exitMenu.SetActive(true);

            GameObject startbutton = GameObject.Find("NoBtn");
            startbutton.GetComponent<Button>().Select();

            // The summary buttons are disabled while the dialog is up so they cannot be triggered
            // under it; NoPress turns them back on.
            playAgainButton.interactable = false;
            newRaceButton.interactable = false;
            backToMainButton.interactable = false;
            nextPanelButton.interactable = false;
            nextRaceButton.interactable = false;
        }
    }

    /// <summary>
    /// Sets the target before calling ExitPress, which depends on the flag for its disconnected
    /// shortcut and YesPress uses it for the final action.
    /// </summary>
    public void ExitToMainMenuPress()
    {
        _exitToMainMenu = true;
        ExitPress();
    }

    public void ExitToDesktopPress()
    {
        _exitToMainMenu = false;
        ExitPress();
    }

    /// <summary>
    /// Cancels the exit dialog and returns focus to where it came from: back-to-main on the summary
    /// after game over, or the pause menu for the current mode while paused.
    /// </summary>
    public void NoPress()
    {
        _exitMenu.SetActive(false);

        if (GameManager.Instance.GameOver == true)
        {
            Debug.LogError("GameManager.Instance.GameOver");
            backToMainButton.Select();
        }
        else if (GameManager.Instance.GameIsPaused == true || GameManager.Instance.GameIsPausedOnline == true )
        {
            Debug.LogError("Game is paused local : " + GameManager.Instance.GameIsPaused + "Game is paused online " + GameManager.Instance.GameIsPausedOnline);
            // Exactly one of the two pause menus is shown, chosen by OnlineMode.
            _pauseMenu.SetActive(!GameSetupScript.Instance.OnlineMode);
            _onlinePauseMenu.SetActive(GameSetupScript.Instance.OnlineMode);
            GameObject startbutton = GameObject.Find(GameSetupScript.Instance.OnlineMode ? "OnlineResume" : "Resume");
            startbutton.GetComponent<Button>().Select();
        }

        // Re-enables the summary buttons that ExitPress disabled, whichever branch ran above.
        playAgainButton.interactable = true;
        newRaceButton.interactable = true;
        backToMainButton.interactable = true;
        nextPanelButton.interactable = true;
        nextRaceButton.interactable = true;
    }

    /// <summary>
    /// Confirms the exit. A paused tournament race is left through the summary panel first, then
    /// the flag picks between loading the main menu in quick-race mode and quitting.
    /// </summary>
    public void YesPress()
    {
        if (GameManager.Instance.GameIsPaused == true && GameManager.Instance.CurrentGameMode == GameManager.GameMode.Tournament)
        {
            _raceSummaryPanel.LeaveTournamentRace();
        }


        if (_exitToMainMenu == true)
        {
            GameSetupScript.Instance.SetGameMode(GameManager.GameMode.QuickRace);

            LoadingScreenManager.LoadMenuScene();
        }
        else {
            // Time is unfrozen before quitting, since an offline pause leaves timeScale at 0.
            Time.timeScale = 1;
            Application.Quit();
        }

    }

    /// <summary>
    /// Shows the lost-connection panel, focuses its first button found among its children and makes
    /// the cursor visible. Clearing the online pause flag lets the pause logic run again.
    /// </summary>
    public void DisplayLostConnectionPanel() {
        _LostConnectionMenu.SetActive(true);
        _LostConnectionMenu.GetComponentInChildren<Button>().Select();
        Cursor.visible = true;
        GameManager.Instance.GameIsPausedOnline = false;
    }
}

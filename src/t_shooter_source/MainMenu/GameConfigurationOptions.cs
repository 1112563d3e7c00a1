/*
 * Drives the main-menu race setup panel. It keeps the chosen race type, lap count and player
 * count, saves each in PlayerPrefs, and pushes them into the GameSetupScript singleton and into
 * the current level data from levelSelection. Start restores the saved values through
 * LoadDefaults, which spawns one player panel per player. After that, the click handlers cycle
 * race types and raise or lower laps and players, and each one ends by re-evaluating which +/-
 * buttons can be used. Player panels live in a stack, so the newest is removed first. Interactable
 * panels from the second on are chained into the vertical UI navigation between the player-count
 * selectable and whatever sat below it, and OnInputChanged links or unlinks panels 2 to 4 as their
 * controllers come and go.
 */
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine;
using Rewired;
using TMPro;

public class GameConfigurationOptions : MonoBehaviour
{
    /// <summary>
    /// Upper bound for _players in every mode: LoadDefaults range-checks saved counts against it,
    /// ClickIncreasePlayers clamps to it, and the increase button is disabled when the count
    /// reaches it.
    /// </summary>
    private const int MAXNUMBEROFPLAYERS = 8;

    public LevelSelection levelSelection;

    [HeaderAttribute("Race Config")]
    [SerializeField]
    private TextMeshProUGUI _currentRaceTypeText;
    /// <summary>
    /// Looked up from _currentRaceTypeText in Start. Race type changes set its term to the enum
    /// name, so it must exist before LoadDefaults runs.
    /// </summary>
    private I2.Loc.Localize _currentRaceTypeLocalize;
    [SerializeField]
    private GameManager.RaceType _defaultRaceType;
    [SerializeField]
    private TextMeshProUGUI _currentLapsText;
    [SerializeField]
    private Button _decreaseLapsButton;
    [SerializeField]
    private Button _increaseLapsButton;
    [SerializeField]
    [HeaderAttribute("Laps Config")]
    private int _defaultLaps = 3;
    [SerializeField]
    private int _maxLaps = 999;

    [HeaderAttribute("Players")]
    [SerializeField]
    private TextMeshProUGUI _currentPlayers;
    [SerializeField]
    private Button _decreasePlayerButton;
    [SerializeField]
    private Button _increasePlayerButton;
    [SerializeField]
    private GameObject _playerPanelPrefab;
    [SerializeField]
    private GameObject _playerPanelParent;
    [SerializeField]
    private GameObject _playerDetailsWindow;

    [SerializeField]
    [HeaderAttribute("panels")]
    private GameObject _gameSetupSubPanel;

    [SerializeField]
    [HeaderAttribute("Navigation")]
    private Selectable _nrOfPlayersInGameSelectable;
    [SerializeField]
    private Selectable _StartRaceButtonSelectable;

    [SerializeField]
    [HeaderAttribute("buttons")]
    private Button _nextRaceType;
    [SerializeField]
    private Button _previousRaceType;

    [HeaderAttribute("TrapToggle")]
    [SerializeField]
    private Toggle _trapToggle;

    //private fields

    private int _players;
    private int _bots;
    private int _laps;
    private GameManager.RaceType _raceType;
    /// <summary>
    /// One spawned player panel per player, with the newest on top. DeletePlayerTemplate pops from
    /// here, so removal always takes the most recently spawned panel, and AdjustPlayers compares
    /// its Count with the wanted player count.
    /// </summary>
    private Stack<GameObject> _playerPanelPrefabsList = new Stack<GameObject>();

    /// <summary>
    /// _currentPlayerPanel is the last interactable panel in the navigation chain. New panels link
    /// below it, and removal steps it back to the panel left on top of the stack.
    /// </summary>
    private PlayerPanelsPrefab _currentPlayerPanel;
    private PlayerPanelsPrefab _prevPlayerPanel;
    /// <summary>
    /// The selectable that sat below the player-count control before panel 2 was inserted. The last
    /// panel in the chain points down to it, and it is given back to the player-count control when
    /// panel 2 is removed.
    /// </summary>
    private Selectable _oldCurrentPlayerNav;
    /// <summary>
    /// Set once in Start to the player-count selectable and returned by GetLastSelectable.
    /// </summary>
    private Selectable _lastSelectable;

    /// <summary>
    /// References to the first four spawned panels, set in SpawnPlayerTemplate and read by
    /// SetplayerInputField and OnInputChanged.
    /// </summary>
    private PlayerPanelsPrefab _firstPanel;
    private PlayerPanelsPrefab _secondPanel;
    private PlayerPanelsPrefab _thirdPanel;
    private PlayerPanelsPrefab _fourthPanel;

    private CanvasGroup _gameSetupCanvasGroup;

    private void Start()
    {
        _lastSelectable = _nrOfPlayersInGameSelectable;
        _currentRaceTypeLocalize = _currentRaceTypeText.GetComponent<I2.Loc.Localize>();
        // Only the first existing child is destroyed. Destroy is deferred to the end of the frame,
        // so that child still sits under the parent while LoadDefaults spawns the new panels.
        if (_playerPanelParent.transform.childCount > 0)
        {
            GameObject.Destroy(_playerPanelParent.transform.GetChild(0).gameObject);
        }

        // Must run after _currentRaceTypeLocalize is fetched, because LoadDefaults sets its term.
        LoadDefaults();
        // Called after LoadDefaults, so the panels it spawned are already under the parent when
        // their interactivity is configured.
        MainMenuScreenBehaviour.ConfigureInteractables(_playerPanelParent, false);
        _gameSetupCanvasGroup = _gameSetupSubPanel.GetComponent<CanvasGroup>();
    }

    private void OnDestroy()
    {
        
    }

    /// <summary>
    /// Called when a controller for playerNum is added (addController true) or removed. Only
    /// numbers 2, 3 and 4 are handled, and others are ignored. Adding links that panel's PlayerType
    /// into the vertical chain, below the previous panel and above _oldCurrentPlayerNav. Removing
    /// points the previous link back at _oldCurrentPlayerNav, clears the panel's own links and
    /// moves selection to the start race button. Nothing changes if the panel was never spawned or
    /// is not interactable.
    /// </summary>
    public void OnInputChanged(int playerNum, bool addController)
    {
        switch (playerNum)
        {
            case 2:
                if (_secondPanel == null) return;
                if (addController)
                {
                    if (_secondPanel.IsInteractable())
                    {
                        Navigation nav = _nrOfPlayersInGameSelectable.navigation;
                        // Keeps the control that was below the player-count selectable, so the
                        // removal branch and later panels can point back to it.
                        _oldCurrentPlayerNav = nav.selectOnDown;
                        nav.selectOnDown = _secondPanel.PlayerType;

                        // Navigation is a struct, so the edited copy has to be assigned back to
                        // take effect.
                        _nrOfPlayersInGameSelectable.navigation = nav;
                        _secondPanel.SetUpSelectable(_nrOfPlayersInGameSelectable);
                        _secondPanel.SetDownSelectable(_oldCurrentPlayerNav);
                    }
                }
                else
                {
                    if (_secondPanel.IsInteractable())
                    {
                        Navigation nav = _nrOfPlayersInGameSelectable.navigation;
                        nav.selectOnDown = _oldCurrentPlayerNav;
                        _nrOfPlayersInGameSelectable.navigation = nav;

                        _secondPanel.SetDownSelectable(null);
                        _secondPanel.SetUpSelectable(null);

                        // Focus moves to the start race button once the panel is out of the chain.
                        _StartRaceButtonSelectable.Select();
                    }
                }
            break;
            case 3:
                if (_thirdPanel == null) return;
                if (addController)
                {
                    if (_thirdPanel.IsInteractable())
                    {
                        // Panel 3 goes between panel 2 and the old bottom target: player-count,
                        // then panel 2, then panel 3, then _oldCurrentPlayerNav.
                        _thirdPanel.SetUpSelectable(_secondPanel.PlayerType);
                        _thirdPanel.SetDownSelectable(_oldCurrentPlayerNav);
                        _secondPanel.SetDownSelectable(_thirdPanel.PlayerType);
                    }
                }
                else
                {
                    if (_thirdPanel.IsInteractable())
                    {
                        // Panel 2 becomes the last link again and points down to the old target.
                        _secondPanel.SetDownSelectable(_oldCurrentPlayerNav);

                        _thirdPanel.SetDownSelectable(null);
                        _thirdPanel.SetUpSelectable(null);
                        _StartRaceButtonSelectable.Select();
                    }
                }
            break;
            case 4:
                if (_fourthPanel == null) return;
                if (addController)
                {
                    if (_fourthPanel.IsInteractable())
                    {
                        // Same splice one step lower: panel 4 sits under panel 3, and panel 3 now
                        // leads down to it.
                        _fourthPanel.SetUpSelectable(_thirdPanel.PlayerType);
                        _fourthPanel.SetDownSelectable(_oldCurrentPlayerNav);
                        _thirdPanel.SetDownSelectable(_fourthPanel.PlayerType);
                    }
                }
                else
                {
                    if (_fourthPanel.IsInteractable())
                    {
                        _thirdPanel.SetDownSelectable(_oldCurrentPlayerNav);

                        _fourthPanel.SetDownSelectable(null);
                        _fourthPanel.SetUpSelectable(null);
                        _StartRaceButtonSelectable.Select();
                    }
                }
            break;

            default:
            break;
        }
    }

    /// <summary>
    /// Resets the GameSetupScript counts, then restores laps, race type and the per-mode player
    /// count from PlayerPrefs, clamping values that are out of range. Laps outside 1.._maxLaps fall
    /// back to _defaultLaps. Single and Countdown player counts outside 1..8 become 1, DeathRace
    /// counts below 4 or above 8 become 4, and Training is set to 1. For Single, DeathRace and
    /// Countdown, a missing player key is written with its default. Finally it spawns one panel per
    /// player and pushes the result to the level data and the button states.
    /// </summary>
    private void LoadDefaults()
    {
        GameSetupScript.Instance.Bots = 0;
        GameSetupScript.Instance.NumberOfPlayers = 1;
        GameSetupScript.Instance.Laps = 0;

        if (PlayerPrefs.HasKey("GameConfigLaps"))
        {
            _laps = PlayerPrefs.GetInt("GameConfigLaps");
            // For example, a saved 0, or 1000 when _maxLaps is 999, falls back to _defaultLaps.
            if (_laps > _maxLaps || _laps < 1) _laps = _defaultLaps;
        }
        else
        {
            _laps = _defaultLaps;
        }

        if (PlayerPrefs.HasKey("RaceMode"))
        {
            // The stored int is cast straight to the enum. A value that matches no case leaves
            // _players unchanged from its initial 0, so no panel is spawned.
            _raceType = (GameManager.RaceType)PlayerPrefs.GetInt("RaceMode");
            levelSelection.GetCurrentLevelData().RaceMode = _raceType;

            switch (_raceType)
            {
                case GameManager.RaceType.Single:
                    if (PlayerPrefs.HasKey("SingleGameConfigPlayers"))
                    {
                        _players = PlayerPrefs.GetInt("SingleGameConfigPlayers");
                        if (_players < 1 || _players > MAXNUMBEROFPLAYERS) _players = 1;
                    }
                    else
                    {
                        _players = 1;
                        PlayerPrefs.SetInt("SingleGameConfigPlayers", _players);
                    }
                    levelSelection.ShowRecord();
                    break;
                case GameManager.RaceType.DeathRace:
                    if (PlayerPrefs.HasKey("DeathGameConfigPlayers"))
                    {
                        _players = PlayerPrefs.GetInt("DeathGameConfigPlayers");
                        if (_players < 4 || _players > MAXNUMBEROFPLAYERS) _players = 4;
                    }
                    else
                    {
                        _players = 4;
                        PlayerPrefs.SetInt("DeathGameConfigPlayers", _players);
                    }
                    levelSelection.HideRecord();
                    break;
                case GameManager.RaceType.Training:
                    _players = 1;
                    levelSelection.ShowRecord();
                    // The "/" set here is kept by the player-count text update that follows the
                    // spawn loop.
                    _currentPlayers.text = "/";
                    break;
                case GameManager.RaceType.Countdown:
                    if (PlayerPrefs.HasKey("CountDownGameConfigPlayers"))
                    {
                        _players = PlayerPrefs.GetInt("CountDownGameConfigPlayers");
                        if (_players < 1 || _players > MAXNUMBEROFPLAYERS) _players = 1;
                    }
                    else
                    {
                        _players = 1;
                        PlayerPrefs.SetInt("CountDownGameConfigPlayers", _players);
                    }
                    levelSelection.ShowRecord();
                    break;

                default:
                    break;
            }
        }
        else
        {
            // With no saved mode, the inspector default is saved at once, and one player is used
            // regardless of that mode.
            _raceType = _defaultRaceType;
            PlayerPrefs.SetInt("RaceMode", (int)_raceType);
            levelSelection.GetCurrentLevelData().RaceMode = _raceType;
            _players = 1;
        }

        // Panels are numbered from 1, so player 1 gets the display name and later players get
        // names from FunNamesList.
        for(int i = 0; i < _players; i++)
        {
            SpawnPlayerTemplate(i + 1);
        }

        GameSetupScript.Instance.Laps = _laps;
        // Keeps "/" only if the text already reads "/", as Training sets above. Otherwise it shows
        // the count.
        _currentPlayers.text = _currentPlayers.text != "/" ? _players.ToString() : "/";
        _currentRaceTypeLocalize.SetTerm(_raceType.ToString());
        levelSelection.GetCurrentLevelData().RaceMode = _raceType;
        // RaceMode is set on the level data before it is handed to GameSetupScript, so the setup
        // object sees the restored mode.
        GameSetupScript.Instance.SetCurrentLevel(levelSelection.GetCurrentLevelData());
        SetInteractableButtonByRaceType();
    }

    public GameManager.RaceType GetCurrentRaceMode()
    {
        return _raceType;
    }

    /// <summary>
    /// Steps back one race type, wrapping from the first value to the last: i = -1 gives Count - 1.
    /// It then stores the mode in the current level and in PlayerPrefs, resizes the player panels
    /// to that mode's saved count, refreshes records, and updates the laps and players display and
    /// buttons for the mode.
    /// </summary>
    public void ClickPreviousRaceType()
    {
        int i = (int)_raceType - 1;
        _raceType = i >= 0 ? (GameManager.RaceType)i : (GameManager.RaceType)((int)GameManager.RaceType.Count + i);
        GameSetupScript.Instance.GetCurrentLevel().RaceMode = _raceType;
        _currentRaceTypeLocalize.SetTerm(_raceType.ToString());
        PlayerPrefs.SetInt("RaceMode", (int)GetCurrentRaceMode());
        AdjustPlayers(_raceType);
        levelSelection.RefreshRecords();
        switch (_raceType)
        {
            case GameManager.RaceType.Single:
                DisplayCurrentLapsNbr();
                levelSelection.ShowRecord();
                SetInteractableButton();
                break;
            case GameManager.RaceType.DeathRace:
                HideCurrentLapsNbr();
                levelSelection.HideRecord();
                SetInteractableButton(true);
                break;
            case GameManager.RaceType.Training:
                HideCurrentLapsNbr();
                HideCurrentPlayersNbr();
                levelSelection.ShowRecord();
                SetInteractableButton(true, true);
                break;
            case GameManager.RaceType.Countdown:
                HideCurrentLapsNbr();
                levelSelection.ShowRecord();
                SetInteractableButton(true);
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Steps forward one race type, wrapping after the last. For example, if RaceType.Count is 4,
    /// the value 3 becomes (3 + 1) % 4 = 0. The follow-up steps match ClickPreviousRaceType.
    /// </summary>
    public void ClickNextRaceType()
    {
        _raceType = (GameManager.RaceType)(((int)_raceType + 1) % (int)GameManager.RaceType.Count);
        _currentRaceTypeLocalize.SetTerm(_raceType.ToString());
        GameSetupScript.Instance.GetCurrentLevel().RaceMode = _raceType;
        // Saved straight away so the next LoadDefaults restores this mode.
        PlayerPrefs.SetInt("RaceMode", (int)GetCurrentRaceMode());
        AdjustPlayers(_raceType);
        levelSelection.RefreshRecords();
        switch (_raceType)
        {
            case GameManager.RaceType.Single:
                DisplayCurrentLapsNbr();
                levelSelection.ShowRecord();
                SetInteractableButton();
                break;
            case GameManager.RaceType.DeathRace:
                HideCurrentLapsNbr();
                levelSelection.HideRecord();
                SetInteractableButton(true);
                break;
            case GameManager.RaceType.Training:
                HideCurrentLapsNbr();
                levelSelection.ShowRecord();
                SetInteractableButton(true, true);
                break;
            case GameManager.RaceType.Countdown:
                HideCurrentLapsNbr();
                levelSelection.ShowRecord();
                SetInteractableButton(true);
                break;

            default:
                break;
        }
    }

    public void ToggleTrapDisable()
    {
    }

    /// <summary>
    /// Brings the panel stack to the player count saved for raceType. The count is 1 when nothing
    /// is saved and always 1 for Training, and DeathRace is raised to GameSetupScript's minimum.
    /// Panels are spawned or deleted one at a time until the stack size matches, with _players
    /// moving along, and the result is then saved under the mode's key. For example, with 1 panel
    /// and a saved DeathRace count of 4, three panels are spawned with numbers 2, 3 and 4.
    /// </summary>
    private void AdjustPlayers(GameManager.RaceType raceType)
    {
        var currentInPlayerPrefs = 1;
        switch (raceType)
        {
            case GameManager.RaceType.Single:
                if (PlayerPrefs.HasKey("SingleGameConfigPlayers"))
                {
                    currentInPlayerPrefs = PlayerPrefs.GetInt("SingleGameConfigPlayers");
                }
                break;
            case GameManager.RaceType.DeathRace:
                if (PlayerPrefs.HasKey("DeathGameConfigPlayers"))
                {
                    currentInPlayerPrefs = PlayerPrefs.GetInt("DeathGameConfigPlayers");
                }
                if(currentInPlayerPrefs < GameSetupScript.Instance.MinNumberOfDeathMatchPlayers)
                {
                    currentInPlayerPrefs = GameSetupScript.Instance.MinNumberOfDeathMatchPlayers;
                }
                break;
            case GameManager.RaceType.Training:
                currentInPlayerPrefs = 1;
                break;
            case GameManager.RaceType.Countdown:
                if (PlayerPrefs.HasKey("CountDownGameConfigPlayers"))
                {
                    currentInPlayerPrefs = PlayerPrefs.GetInt("CountDownGameConfigPlayers");
                }
                break;

            default:
                break;
        }

        // Spawn numbers continue from _players, so this relies on _players matching the stack
        // count on entry.
        if (_playerPanelPrefabsList.Count < currentInPlayerPrefs)
        {
            for (int i = _playerPanelPrefabsList.Count; i < currentInPlayerPrefs; i++)
            {
                _players++;
                SpawnPlayerTemplate(_players);
                _currentPlayers.text = _players.ToString();
            }
        }
        else if (_playerPanelPrefabsList.Count > currentInPlayerPrefs)
        {
            for (int i = _playerPanelPrefabsList.Count; i > currentInPlayerPrefs; i--)
            {
                _players--;
                DeletePlayerTemplate();
                _currentPlayers.text = _players.ToString();
            }
        }

        _currentPlayers.text = _players.ToString();
        SavePlayers(_raceType);

        // Training shows "/" in place of the count that was just written.
        if (_raceType == GameManager.RaceType.Training)
        {
            HideCurrentPlayersNbr();
        }
    }

    /// <summary>
    /// Only Single uses laps, so other modes ignore the click. The count is clamped to _maxLaps,
    /// saved, shown and copied to GameSetupScript, and the button states are then refreshed so +
    /// greys out at the cap.
    /// </summary>
    public void ClickIncreaseLaps()
    {
        if (_raceType != GameManager.RaceType.Single) return;

        _laps++;
        if(_laps > _maxLaps) _laps = _maxLaps;

        PlayerPrefs.SetInt("GameConfigLaps", _laps);
        _currentLapsText.text = _laps.ToString();
        GameSetupScript.Instance.Laps = _laps;
        SetInteractableButton();
    }

    /// <summary>
    /// Mirror of ClickIncreaseLaps with a floor of 1; at 1 the - button is disabled.
    /// </summary>
    public void ClickDecreaseLaps()
    {
        if (_raceType != GameManager.RaceType.Single) return;

        _laps--;
        if(_laps < 1) _laps = 1;

        PlayerPrefs.SetInt("GameConfigLaps", _laps);
        _currentLapsText.text = _laps.ToString();
        GameSetupScript.Instance.Laps = _laps;
        SetInteractableButton();
    }

    /// <summary>
    /// Adds one player, up to MAXNUMBEROFPLAYERS. A panel is spawned only when the count actually
    /// grew, so a click at 8 leaves the panels as they are. Training ignores the click.
    /// </summary>
    public void ClickIncreasePlayers()
    {
        if (_raceType == GameManager.RaceType.Training) return;

        _players++;
        if (_players > MAXNUMBEROFPLAYERS)
        {
            _players = MAXNUMBEROFPLAYERS;
        }
        else
        {
            SpawnPlayerTemplate(_players);
        }

        SavePlayers(_raceType);
        _currentPlayers.text = _players.ToString();
        // Also reloads the laps display for Single, since SetInteractableButtonByRaceType calls
        // DisplayCurrentLapsNbr.
        SetInteractableButtonByRaceType();
    }

    /// <summary>
    /// Removes one player, never going below 4 in DeathRace or below 1 otherwise. The top panel is
    /// deleted only when the count actually dropped. For example, in DeathRace at 4, _players
    /// becomes 3, is reset to 4, and no panel is removed.
    /// </summary>
    public void ClickDecreasePlayers()
    {
        if (_raceType == GameManager.RaceType.Training) return;

        _players--;

        if (_raceType == GameManager.RaceType.DeathRace)
        {
            if(_players < 4)
            {
                _players = 4;
            }
            else
            {
                DeletePlayerTemplate();
            }
        }
        else
        {
            if (_players < 1)
            {
                _players = 1;
            }
            else
            {
                DeletePlayerTemplate();
            }
        }
        
        SavePlayers(_raceType);
        _currentPlayers.text = _players.ToString();
        SetInteractableButtonByRaceType();
    }

    /// <summary>
    /// Each mode keeps its own saved player count, so switching modes restores that mode's value
    /// through AdjustPlayers or LoadDefaults.
    /// </summary>
    private void SavePlayers(GameManager.RaceType raceType)
    {
        //save settings
        switch (raceType)
        {
            case GameManager.RaceType.Single:
                PlayerPrefs.SetInt("SingleGameConfigPlayers", _players);
                break;
            case GameManager.RaceType.DeathRace:
                PlayerPrefs.SetInt("DeathGameConfigPlayers", _players);
                break;
            case GameManager.RaceType.Training:
                PlayerPrefs.SetInt("TrainingGameConfigPlayers", _players);
                break;
            case GameManager.RaceType.Countdown:
                PlayerPrefs.SetInt("CountDownGameConfigPlayers", _players);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Changes only the first panel's name text, and only once a first panel has been spawned.
    /// </summary>
    public void SetplayerInputField(string name)
    {
        if (_firstPanel != null)
        {
            _firstPanel.PlayerNameText.text = name;
        }
    }

    /// <summary>
    /// Instantiates a panel under _playerPanelParent, gives it its number and names it. Player 1
    /// uses SaveManager's display name, and every other player takes FunNamesList[playerNum - 1].
    /// Interactable panels from 2 on are appended to the vertical navigation chain and get a
    /// pointer-down trigger that selects the start race button. The panel is pushed onto the stack
    /// last, so DeletePlayerTemplate removes it first.
    /// </summary>
    private void SpawnPlayerTemplate(int playerNum) //Spawn the prefabs specified by the player count
    {
        GameObject go = GameObject.Instantiate(_playerPanelPrefab,
                                               Vector3.zero,
                                               Quaternion.identity);
        // Passing false keeps the prefab's local layout under the new parent instead of preserving
        // its world position.
        go.transform.SetParent(_playerPanelParent.transform, false);
        PlayerPanelsPrefab pp = go.GetComponent<PlayerPanelsPrefab>();
        pp.PlayerNum = playerNum;

        //Set the player's name
        if (playerNum == 1)
        {
            pp.PlayerNameText.text = SaveManager.GetDisplayName();
            _firstPanel = pp;
        }
        else
        {
            // FunNamesList needs at least playerNum entries; player 3, for example, reads index 2.
            string name = GameSetupScript.Instance.FunNamesList[playerNum - 1];
            pp.PlayerNameText.text = name;

            if (playerNum == 2)
            {
                _secondPanel = pp;
                if (pp.IsInteractable())
                {
                    Navigation nav = _nrOfPlayersInGameSelectable.navigation;
                    // Panel 2 sits directly under the player-count selectable and takes over its
                    // old down target.
                    _oldCurrentPlayerNav = nav.selectOnDown;
                    nav.selectOnDown = pp.PlayerType;

                    _nrOfPlayersInGameSelectable.navigation = nav;
                    pp.SetUpSelectable(_nrOfPlayersInGameSelectable);
                    pp.SetDownSelectable(_oldCurrentPlayerNav);

                    _currentPlayerPanel = pp;
                    // Panel 2 is the top of the chain, so no panel sits above it.
                    _prevPlayerPanel = null;

                    //Add control eventTriggers
                    EventTrigger pointerDownTrigger = pp.GetComponentInChildren<EventTrigger>(true);
                    EventTrigger.Entry pointerDownEntry = new EventTrigger.Entry();

                    pointerDownEntry.eventID = EventTriggerType.PointerDown;
                    pointerDownEntry.callback.AddListener((eventData) => { _StartRaceButtonSelectable.Select(); ; });
                    pointerDownTrigger.triggers.Add(pointerDownEntry);
                }
            }
            else
            {
                if (playerNum == 3) _thirdPanel = pp;
                if (playerNum == 4) _fourthPanel = pp;

                if (pp.IsInteractable())
                {
                    // Links this panel below the current last panel and above
                    // _oldCurrentPlayerNav, then makes it the new last panel. This reads
                    // _currentPlayerPanel, which panel 2's branch sets first.
                    pp.SetUpSelectable(_currentPlayerPanel.PlayerType);
                    _currentPlayerPanel.SetDownSelectable(pp.PlayerType);
                    pp.SetDownSelectable(_oldCurrentPlayerNav);
                    _prevPlayerPanel = _currentPlayerPanel;
                    _currentPlayerPanel = pp;

                    //Add control eventTriggers
                    EventTrigger pointerDownTrigger = pp.GetComponentInChildren<EventTrigger>(true);
                    EventTrigger.Entry pointerDownEntry = new EventTrigger.Entry();

                    pointerDownEntry.eventID = EventTriggerType.PointerDown;
                    pointerDownEntry.callback.AddListener((eventData) => { _StartRaceButtonSelectable.Select(); ; });
                    pointerDownTrigger.triggers.Add(pointerDownEntry);                  
                }
            }
            
        }
        
        _playerPanelPrefabsList.Push(go);
    }

    /// <summary>
    /// Pops the newest panel, flags RemoveAI, and unlinks the panel from the navigation chain
    /// before destroying it. For panel 2, the player-count selectable's down link goes back to
    /// _oldCurrentPlayerNav. For any later panel, the panel now on top of the stack becomes the
    /// last link and points down to _oldCurrentPlayerNav. Stack.Pop throws if the stack is empty.
    /// </summary>
    private void DeletePlayerTemplate()
    {
        GameObject goToDelete = _playerPanelPrefabsList.Pop();
        PlayerPanelsPrefab pp = goToDelete.GetComponent<PlayerPanelsPrefab>(); 
        pp.RemoveAI = true;
        int currentPlayer = pp.PlayerNum;

        if (currentPlayer == 2)
        {
            if (pp.IsInteractable())
            {
                Navigation nav = _nrOfPlayersInGameSelectable.navigation;
                nav.selectOnDown = _oldCurrentPlayerNav;
                _nrOfPlayersInGameSelectable.navigation = nav;
            }
        }
        else
        {
            if (pp.IsInteractable())
            {
                // After the pop, Peek returns the panel spawned just before the removed one.
                _prevPlayerPanel = _playerPanelPrefabsList.Peek().GetComponent<PlayerPanelsPrefab>();
                _prevPlayerPanel.SetDownSelectable(_oldCurrentPlayerNav);
                _currentPlayerPanel = _prevPlayerPanel;
            }            
        }


        // Destroy is deferred to the end of the frame, but the panel is already off the stack.
        GameObject.Destroy(goToDelete);
    }
    
    /// <summary>
    /// Shows no player count for Training: the text becomes "/" and both player buttons are turned
    /// off.
    /// </summary>
    private void HideCurrentPlayersNbr()
    {
        _currentPlayers.text = "/";
        _decreasePlayerButton.interactable = false;
        _increasePlayerButton.interactable = false;
    }

    private void DisplayCurrentPlayersNbr()
    {
        _currentPlayers.text = _players.ToString();
        _decreasePlayerButton.interactable = true;
        _increasePlayerButton.interactable = true;
    }

    /// <summary>
    /// For modes without laps, shows "/", resets _laps to 3 and turns both lap buttons off.
    /// </summary>
    private void HideCurrentLapsNbr()
    {
        _currentLapsText.text = "/";
        _laps = 3;
        _decreaseLapsButton.interactable = false;
        _increaseLapsButton.interactable = false;
    }

    /// <summary>
    /// Reads the saved lap count as stored, or 3 if none, and re-enables both lap buttons.
    /// SetInteractableButton then decides their final state.
    /// </summary>
    private void DisplayCurrentLapsNbr()
    {
        if (PlayerPrefs.HasKey("GameConfigLaps"))
        {
            _laps = PlayerPrefs.GetInt("GameConfigLaps");
        }
        else
        {
            _laps = 3;
        }

        _currentLapsText.text = _laps.ToString();
        _decreaseLapsButton.interactable = true;
        _increaseLapsButton.interactable = true;
    }

    /// <summary>
    /// Applies the per-mode laps display and button states. Single shows laps and evaluates all
    /// buttons; DeathRace and Countdown hide laps; Training hides laps and the player count and
    /// disables both button pairs. Records and player panels are not touched here.
    /// </summary>
    public void SetInteractableButtonByRaceType()
    {

        switch (GetCurrentRaceMode())
        {
            case GameManager.RaceType.Single:
                DisplayCurrentLapsNbr();
                SetInteractableButton();
                break;

            case GameManager.RaceType.DeathRace:
                HideCurrentLapsNbr();
                SetInteractableButton(true);
                break;

            case GameManager.RaceType.Training:
                HideCurrentLapsNbr();
                HideCurrentPlayersNbr();
                SetInteractableButton(true, true);
                break;

            case GameManager.RaceType.Countdown:
                HideCurrentLapsNbr();
                SetInteractableButton(true);
                break;
                
            default:
                break;
        }
    }


    /// <summary>
    /// Set the buttons to interactable
    /// </summary>
    public void SetInteractableButton(bool disableLapsButtons = false, bool disablePlayerButtons = false, bool disableTrapToggle = false)
    {
        // The lap - button is off at 1 and + is off at _maxLaps. Both are off when
        // disableLapsButtons is set.
        if (!disableLapsButtons)
        {
            //Laps
            if (_laps == 1)
            {
                _decreaseLapsButton.interactable = false;
            }
            else
            {
                _decreaseLapsButton.interactable = true;
            }

            if (_laps == _maxLaps)
            {
                _increaseLapsButton.interactable = false;
            }
            else
            {
                _increaseLapsButton.interactable = true;
            }
        }
        else
        {
            _decreaseLapsButton.interactable = false;
            _increaseLapsButton.interactable = false;
        }

        if (!disablePlayerButtons)
        {
            //Players
            if (_players == MAXNUMBEROFPLAYERS)
            {
                _increasePlayerButton.interactable = false;
            }
            else
            {
                _increasePlayerButton.interactable = true;
            }

            // The - button is off at the mode's floor: 1 in any mode, or 4 in DeathRace. For
            // example, DeathRace with 5 players leaves it on, and with 4 it turns off.
            if (_players == 1 || (GetCurrentRaceMode() == GameManager.RaceType.DeathRace && _players == 4))
            {
                _decreasePlayerButton.interactable = false;
            }
            else
            {
                _decreasePlayerButton.interactable = true;
            }
        }
        else
        {
            _decreasePlayerButton.interactable = false;
            _increasePlayerButton.interactable = false;
        }
    }

    public Selectable GetLastSelectable()
    {
        return _lastSelectable;
    }

    private void MyTask(BaseEventData eventData)
    {
        _StartRaceButtonSelectable.Select();
    }

    private void MyTask2(BaseEventData eventData)
    {
        _StartRaceButtonSelectable.Select();
    }
}

/*
 * Runs the main menu level picker, which shows one level at a time from LevelDatabase's list with
 * its image, name, lock state, and personal and world records, and hands the chosen level to
 * GameSetupScript. _currentLevel indexes that list, and each change of level goes through
 * SetLevel, which refreshes the lock visuals, world tab highlight, GameSetupScript's level and
 * race mode, records, image navigation, install status and arrow buttons. ClickNext and ClickBack
 * swap between the selection and settings sub-panels and rewire the back button's navigation and
 * the menu's back handler. StartGameClick loads the level's scene and stores the index in
 * "LastPlayedLevel" for Awake to restore.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Prototype.NetworkLobby;
using UnityEngine.EventSystems;
using TMPro;
using I2.Loc;

public partial class LevelSelection : MonoBehaviour
{ 
    [SerializeField]
    private Color _buttonColor;
    [SerializeField]
    private Color _buttonHighlightColor;
    [SerializeField]
    private Color _selectedButtonColor;
    [SerializeField]
    private Color _selectedButtonHighlightColor;
    [SerializeField]
    private Color _lockedLevelColor;
    [SerializeField]
    private Color _nonLockedLevelColor;
    [SerializeField]
    private Color _nonLockedHighlightColor;
    [SerializeField]
    private Color _nonLockedPressedColor;
    [SerializeField]
    private GameConfigurationOptions _gameConfigurationOptions;
    [SerializeField]
    private Image _levelImage;
    [SerializeField]
    private Text _levelText;
    [SerializeField]
    private TextMeshProUGUI _levelPbr;
    [SerializeField]
    private TextMeshProUGUI _levelWr;
    [SerializeField]
    private Text _playerName;
    [SerializeField]
    private GameObject _levelLockImage;
    [Header("panels")]
    [SerializeField]
    private GameObject _levelSelectionSubPanel;
    [SerializeField]
    private GameObject _levelSettingsSubPanel;
    [Header("Buttons")]
    [SerializeField]
    private Button _levelNextButton;
    [SerializeField]
    private Button _levelPrevButton;
    [SerializeField]
    private Button _nextButton;
    [SerializeField]
    private Button _backButton;
    [Space(10)]
    [SerializeField]
    private Button _startRaceButton;

    [SerializeField]
    private TextMeshProUGUI _startRaceButtonLabel;

    private Localize _startRaceLocalize;

    [Header("Level Selection")]
    [SerializeField]
    private Image _levelSelectionImage;
    [SerializeField]
    private Image _selectedLevelImage;
    [SerializeField]
    private Text _levelSelectionText;
    [SerializeField]
    private TMP_Text _selectedLevelText;

    [Header("WorldSelectionButtons")]
    [SerializeField]
    private Button _urbanButton;
    [SerializeField]
    private Button _desertButton;
    [SerializeField]
    private Button _arcticButton;
    [SerializeField]
    private Button _spaceButton;
    [SerializeField]
    private Button _islandButton;
    [SerializeField]
    private Button _trainingButton;

    /// <summary>
    /// Index into _levelDataList of the level on screen; stays 0 until Awake restores the saved
    /// one.
    /// </summary>
    private int _currentLevel = 0;
    private int _prevSelectedLevel;
    private Selectable _levelImageSelectable;
    /// <summary>
    /// World tab currently drawn as selected; SelectButtonOnLevel passes it in as the tab to reset
    /// to normal colours.
    /// </summary>
    private Button _activeButton;

    /// <summary>
    /// Replaced in Awake by the database's own list object, so both components see the same
    /// LevelData entries.
    /// </summary>
    private List<LevelData> _levelDataList = new List<LevelData>();

    /// <summary>
    /// The Urban tab is marked first so _activeButton holds a real button before SetLevel reaches
    /// SelectButtonOnLevel. LevelDatabase.Instance must already be assigned when this runs, and
    /// with an empty list no level is shown.
    /// </summary>
    private void Awake()
    {
        _activeButton = _urbanButton;
        SelectButton(_urbanButton, null);
        _levelImageSelectable = _levelImage.gameObject.GetComponent<Selectable>();
        _levelDataList = LevelDatabase.Instance.LevelDataList;
        if (_levelDataList.Count > 0)
        {
            LoadLastPlayedLevel();
        }
    }

    /// <summary>
    /// Without a saved key, level 0 is shown. The saved index is used as stored.
    /// </summary>
    private void LoadLastPlayedLevel()
    {
        if (PlayerPrefs.HasKey("LastPlayedLevel"))
        {
            _currentLevel = PlayerPrefs.GetInt("LastPlayedLevel");
            SetLevel(_currentLevel);       
        }
        else
        {
            SetLevel(_currentLevel);
        }
    }

    /// <summary>
    /// ColorBlock is a struct, so each block is copied, edited and written back to take effect.
    /// When selected and unSelected are the same tab, only the selected colours are applied, so
    /// re-selecting the current tab keeps its highlight.
    /// </summary>
    private void SelectButton(Button selected, Button unSelected)
    {
        var temp = selected.colors;
        temp.normalColor = _selectedButtonColor;
        temp.highlightedColor = _selectedButtonHighlightColor;
        selected.colors = temp;

        if(unSelected != null && selected != unSelected)
        {
            temp = unSelected.colors;
            temp.normalColor = _buttonColor;
            temp.highlightedColor = _buttonHighlightColor;
            unSelected.colors = temp;
        }
    }

    /// <summary>
    /// Highlights the tab for the current level's world and resets the previously active one. A
    /// world missing from the switch leaves _activeButton unchanged but still republishes it to
    /// TabMoveTrigger.
    /// </summary>
    private void SelectButtonOnLevel(Button currentActiveButton)
    {
        var level = _levelDataList[_currentLevel];

        switch (level.LevelWorld)
            {
                case LevelWorld.Urban:
                    SelectButton(_urbanButton, currentActiveButton);
                    _activeButton = _urbanButton;
                    break;
                case LevelWorld.Desert:
                    SelectButton(_desertButton, currentActiveButton);
                    _activeButton = _desertButton;
                    break;
                case LevelWorld.Arctic:
                    SelectButton(_arcticButton, currentActiveButton);
                    _activeButton = _arcticButton;
                    break;
                case LevelWorld.Space:
                    SelectButton(_spaceButton, currentActiveButton);
                    _activeButton = _spaceButton;
                    break;
                case LevelWorld.Training:
                    SelectButton(_trainingButton, currentActiveButton);
                    _activeButton = _trainingButton;
                    break;
                case LevelWorld.Island:
                    SelectButton(_islandButton, currentActiveButton);
                    _activeButton = _islandButton;
                    break;
            }

            TabMoveTrigger.ActiveSelectable = _activeButton.gameObject;
    }

    /// <summary>
    /// Steps one level forward, clamped to the last index: with 31 levels, moving from 30 gives 31,
    /// which is set back to 30.
    /// </summary>
    public void NextLevelClick()
    {
        _prevSelectedLevel = _currentLevel;
        _currentLevel++;

        if(_currentLevel > _levelDataList.Count - 1)
        {
            _currentLevel = _levelDataList.Count - 1;
        }

        SetLevel(_currentLevel);

        if(_currentLevel == _levelDataList.Count - 1)
        {
            _levelNextButton.interactable = false;
        }

        _levelPrevButton.interactable = true;
    }

    /// <summary>
    /// Steps one level back, clamped at 0. The prev and next buttons are then set again, repeating
    /// what SetInteractableButton in SetLevel already decided.
    /// </summary>
    public void PreviousLevelClick()
    {
        _currentLevel--;
        _prevSelectedLevel = _currentLevel;
        if (_currentLevel < 0)
        {
            _currentLevel = 0;
        }

        SetLevel(_currentLevel);

        if(_currentLevel == 0)
        {
            _levelPrevButton.interactable = false;
        }

        _levelNextButton.interactable = true;
    }

    /// <summary>
    /// _currentLevel is assigned before the later steps because SelectButtonOnLevel,
    /// RefreshRecords, FixLevelImageUpMovement, CheckInstallStatusOfLevel and SetInteractableButton
    /// all read the field rather than the argument. Only SetLocked and the image and name updates
    /// use the parameter directly.
    /// </summary>
    public void SetLevel(int level)
    {
        SetLocked(_levelDataList[level].IsLocked);
        if (_levelImage != null)
        {
            _levelImage.sprite = _levelDataList[level].LevelImage;
        }
        if(_levelText != null)
        {
            _levelText.text =  _levelDataList[level].LevelName;
        }

        _currentLevel = level;

        SelectButtonOnLevel(_activeButton);

        GameSetupScript.Instance.SetCurrentLevel(_levelDataList[_currentLevel]);
        // Writes the race mode chosen in the configuration options onto the level held by
        // GameSetupScript before the records are looked up.
        GameSetupScript.Instance.GetCurrentLevel().RaceMode = _gameConfigurationOptions.GetCurrentRaceMode();

        RefreshRecords();
        FixLevelImageUpMovement();
        CheckInstallStatusOfLevel();
        SetInteractableButton();
    }

    /// <summary>
    /// Moves to the settings sub-panel. The menu's back input is routed to ClickBack, and the back
    /// button gets start as its right neighbour and the last configuration option as its up
    /// neighbour. The image and name shown on the selection panel are copied to the settings
    /// panel's summary widgets.
    /// </summary>
    public void ClickNext()
    {
        _levelSelectionSubPanel.SetActive(false);
        _levelSettingsSubPanel.SetActive(true);
        _startRaceButton.gameObject.SetActive(true);
        _nextButton.gameObject.SetActive(false);

        MainMenuScreenBehaviour.Instance.backDelegate = ClickBack;
        MainMenuScreenBehaviour.Instance.SecondScreenActive = true;

        var navi = _backButton.navigation;
        navi.selectOnRight = _startRaceButton;
        navi.selectOnUp = _gameConfigurationOptions.GetLastSelectable();

        _backButton.navigation = navi;

        _selectedLevelImage.sprite = _levelSelectionImage.sprite;
        _selectedLevelText.text = _levelSelectionText.text;

        _startRaceButton.Select();

        MainMenuScreenBehaviour.ConfigureInteractables(_levelSettingsSubPanel, true);
        _levelSettingsSubPanel.GetComponentInParent<GameConfigurationOptions>().SetInteractableButtonByRaceType();
        RefreshRecords();
    }

    /// <summary>
    /// Reverses ClickNext: it shows the selection sub-panel again, restores the menu's
    /// LevelBackPress as the back handler and points the back button's navigation at the next
    /// button and level image.
    /// </summary>
    public void ClickBack()
    {
        _levelSelectionSubPanel.SetActive(true);
        _levelSettingsSubPanel.SetActive(false);
        _startRaceButton.gameObject.SetActive(false);
        _nextButton.gameObject.SetActive(true);

        MainMenuScreenBehaviour.Instance.backDelegate = MainMenuScreenBehaviour.Instance.LevelBackPress;
        MainMenuScreenBehaviour.Instance.SecondScreenActive = false;

        var navi = _backButton.navigation;
        navi.selectOnRight = _nextButton;
        navi.selectOnUp = _levelSelectionImage.GetComponent<Selectable>();

        _backButton.navigation = navi;

        _nextButton.Select();
    }

    /// <summary>
    /// Records are looked up by the race mode's enum name, matching the keys LevelData's
    /// constructor adds for each RaceType below Count. Countdown values are shown divided by 1000
    /// with one decimal (12340 shows as "12.3 KM"). Other modes are shown as a time via
    /// ConvertTimeString. Any value of 0 or less counts as no record and shows a placeholder.
    /// </summary>
    public void RefreshRecords()
    {
        if(_gameConfigurationOptions.GetCurrentRaceMode() == GameManager.RaceType.Countdown)
        {
            if (_levelPbr != null)
            {
                var record = _levelDataList[_currentLevel].PBRecord[_gameConfigurationOptions.GetCurrentRaceMode().ToString()];
                if (record <= 0)
                {
                    _levelPbr.text = "PB: " + "... KM";
                }
                else
                {
                    _levelPbr.text = "PB: " + (record / 1000).ToString("0.0") + " KM";
                }
            }

            if (_levelWr != null)
            {
                var record = _levelDataList[_currentLevel].WRRecord[_gameConfigurationOptions.GetCurrentRaceMode().ToString()];
                if (record <= 0)
                {
                    _levelWr.text = "WR: " + "... KM";
                    // The player name is cleared only when there is no world record; this method
                    // never writes a name.
                    _playerName.text = string.Empty;
                }
                else
                {
                    _levelWr.text = "WR: " + (record / 1000).ToString("0.0") + " KM";
                }
            }
        }
        else
        {
            if (_levelPbr != null)
            {

                var record = _levelDataList[_currentLevel].PBRecord[_gameConfigurationOptions.GetCurrentRaceMode().ToString()];
                if (record <= 0)
                {
                    _levelPbr.text = "PB: " + "--:--.--";
                }
                else
                {
                    _levelPbr.text = "PB: " + PlayerMessageScript.ConvertTimeString(record);
                }
            }

            if (_levelWr != null)
            {
                var record = _levelDataList[_currentLevel].WRRecord[_gameConfigurationOptions.GetCurrentRaceMode().ToString()];
                if (record <= 0)
                {
                    _levelWr.text = "WR: " + "--:--.--";
                    _playerName.text = string.Empty;
                }
                else
                {
                    _levelWr.text = "WR: " + PlayerMessageScript.ConvertTimeString(record);
                }
            }
        }
    }

    /// <summary>
    /// Updates the level image's colours and lock icon, and routes controller navigation around the
    /// next button when it is disabled. If focus sat on the next button when the level becomes
    /// locked, it moves to back first. If focus sat on back when the level is unlocked, it moves to
    /// next after next has been enabled again.
    /// </summary>
    private void SetLocked(bool isLocked)
    {
        if (isLocked)
        {
            var temp = _levelImage.GetComponent<Selectable>().colors;
            temp.normalColor = _lockedLevelColor;
            temp.highlightedColor = _nonLockedHighlightColor;
            temp.pressedColor = _lockedLevelColor;
            _levelImage.GetComponent<Selectable>().colors = temp;

            _levelLockImage.SetActive(true);

            if (EventSystem.current.currentSelectedGameObject == _nextButton.gameObject)
            {
                _backButton.Select();
            }
            _nextButton.interactable = false;

            var navi = _backButton.navigation;
            navi.selectOnRight = null;
            _backButton.navigation = navi;

            var navi2 = _levelImage.GetComponent<Selectable>().navigation;
            navi2.selectOnDown = _backButton;
            _levelImage.GetComponent<Selectable>().navigation = navi2;
        }

        else
        {
            var temp = _levelImage.GetComponent<Selectable>().colors;
            temp.normalColor = _nonLockedLevelColor;
            temp.highlightedColor = _nonLockedHighlightColor;
            temp.pressedColor = _nonLockedPressedColor;
            _levelImage.GetComponent<Selectable>().colors = temp;

            _levelLockImage.SetActive(false);
            _nextButton.interactable = true;
            if (EventSystem.current.currentSelectedGameObject == _backButton.gameObject)
            {
                _nextButton.Select();
            }

            var navi = _backButton.navigation;
            navi.selectOnRight = _nextButton;
            _backButton.navigation = navi;

            var navi2 = _levelImage.GetComponent<Selectable>().navigation;
            navi2.selectOnDown = _nextButton;
            _levelImage.GetComponent<Selectable>().navigation = navi2;

        }
    }

    /// <summary>
    /// Reverse mode is copied from the level on every start, so a previous reverse track doesn't
    /// carry over. A locked level is not loaded, but its index is still saved as the last played
    /// level.
    /// </summary>
    public void StartGameClick() //start race
    {
        GameSetupScript.Instance.SetGameMode(GameManager.GameMode.QuickRace);
        if (GameSetupScript.Instance.GetCurrentLevel().IsReverseLevel)
        {
            GameSetupScript.Instance.ReverseTrack = true;
        }
        else
        {
            GameSetupScript.Instance.ReverseTrack = false;
        }

        if (!GameSetupScript.Instance.GetCurrentLevel().IsLocked)
        {
            if (GameSetupScript.Instance.GetCurrentLevel().TestMap)
            {
                // Test maps load a scene named with a "_test" suffix but pass the same BuildIndex.
                StartGameLevel(GameSetupScript.Instance.GetCurrentLevel().BuildName + "_test",
                               GameSetupScript.Instance.GetCurrentLevel().BuildIndex);
            }
            else
            {
                StartGameLevel(GameSetupScript.Instance.GetCurrentLevel().BuildName,
                               GameSetupScript.Instance.GetCurrentLevel().BuildIndex);
            }
        }

        PlayerPrefs.SetInt("LastPlayedLevel", _currentLevel);
    }

    /// <summary>
    /// Any pending lobby challenges are added to GameSetupScript's InvitationReceivedDuringRace
    /// list before the scene name and index go to LoadingScreenManager.
    /// </summary>
    private void StartGameLevel(string levelname, int levelIndex)
    {
        if (LobbyMainMenu.Instance != null && LobbyMainMenu.Instance.Challenges.Count > 0)
        {
            GameSetupScript.Instance.InvitationReceivedDuringRace.AddRange(LobbyMainMenu.Instance.Challenges);
        }
        LoadingScreenManager.LoadScene(levelname, levelIndex);
    }

    /// <summary>
    /// Returns XBOXBuildIndex, not the BuildIndex used for loading; the install check relies on
    /// this value.
    /// </summary>
    public int GetCurrentlevelBuildIndex()
    {
        return _levelDataList[_currentLevel].XBOXBuildIndex;
    }

    public string GetcurrentLevelBuildName()
    {
        return _levelDataList[_currentLevel].BuildName;
    }

    public LevelData GetCurrentLevelData()
    {
        return _levelDataList[_currentLevel];
    }

    public string GetLevelName()
    {
        return _levelDataList[_currentLevel].LevelName;
    }

    /// <summary>
    /// Falls back to the current level's image when no LevelName matches exactly.
    /// </summary>
    public Sprite GetLevelSprite(string levelName)
    {
        foreach (var level in _levelDataList)
        {
            if (level.LevelName.Equals(levelName))
            {
                return level.LevelImage;
            }
        }

        return _levelDataList[_currentLevel].LevelImage;
    }

    /// <summary>
    /// Runs the install check on its own, without the rest of SetLevel.
    /// </summary>
    public void Activated()
    {
        CheckInstallStatusOfLevel();
    }

    /// <summary>
    /// While the scene isn't installed, start is disabled and focus moves to the level image. The
    /// label text and its localization term are set together so the term matches the shown text.
    /// </summary>
    public void CheckInstallStatusOfLevel()
    {

        var buildIndex = GetCurrentlevelBuildIndex(); 

        if (XBOXManager.IsSceneInstalled(buildIndex))  
        {
            _startRaceButton.interactable = true;
            _startRaceButtonLabel.text = "Start";
            _startRaceButtonLabel.GetComponent<Localize>().SetTerm("Start");
        }

        else
        {
            _startRaceButton.interactable = false;
            _levelImage.GetComponent<Selectable>().Select();
            _startRaceButtonLabel.text = "Installing...";
            _startRaceButtonLabel.GetComponent<Localize>().SetTerm("Installing...");
        }
    }

    /// <summary>
    /// Copies the current level's headlight intensity, range and always-on flag into
    /// GameSetupScript.
    /// </summary>
    private void SetHeadLightInfo()
    {
        GameSetupScript.Instance.SetHeadLightIntensity(GameSetupScript.Instance.GetCurrentLevel().HeadLightIntensity);
        GameSetupScript.Instance.SetHeadLightRange(GameSetupScript.Instance.GetCurrentLevel().HeadLightRange);
        GameSetupScript.Instance.SetHeadLightAlwaysOn(GameSetupScript.Instance.GetCurrentLevel().HeadLightAlwaysOn);
    }

    public void HideRecord()
    {
        _levelWr.gameObject.SetActive(false);
        _levelPbr.gameObject.SetActive(false);
    }

    public void ShowRecord()
    {
        _levelWr.gameObject.SetActive(true);
        _levelPbr.gameObject.SetActive(true);
    }

    //this is for the image to prevent it from moving up down because it has no interactable button parallel to it
    public void ActivateTabImage(bool active)
    {
        _levelImage.GetComponent<SelectableValueUpdater>().AllowTabMovement = active;
    }

    /// <summary>
    /// Points the level image's up navigation at the current world's tab. A world missing from the
    /// switch keeps the previous target.
    /// </summary>
    private void FixLevelImageUpMovement()
    {
        var navi = _levelImageSelectable.navigation;
        var level = _levelDataList[_currentLevel];

        switch (level.LevelWorld)
        {
            case LevelWorld.Urban:
                navi.selectOnUp = _urbanButton;
                break;
            case LevelWorld.Desert:
                navi.selectOnUp = _desertButton;
                break;
            case LevelWorld.Arctic:
                navi.selectOnUp = _arcticButton;
                break;
            case LevelWorld.Space:
                navi.selectOnUp = _spaceButton;
                break;
            case LevelWorld.Training:
                navi.selectOnUp = _trainingButton;
                break;
            case LevelWorld.Island:
                navi.selectOnUp = _islandButton;
                break;
        }

        _levelImageSelectable.navigation = navi;
    }

    //called by button
    public void LevelJump(int world)
    {
        var level = _levelDataList[_currentLevel];
        if(world == (int)level.LevelWorld)
        {
            return;
        }

        switch((LevelWorld)world)
        {
            case LevelWorld.Urban:
                SetLevel(0);
                break;
            case LevelWorld.Desert:
                SetLevel(6);
                break;
            case LevelWorld.Arctic:
                SetLevel(12);
                break;
            case LevelWorld.Space:
                SetLevel(18);
                break;
            case LevelWorld.Training:
                SetLevel(30);
                break;
            case LevelWorld.Island:
                SetLevel(24);
                break;
        }
    }

    public Button getActiveButton()
    {
        return _activeButton;
    }

    /// <summary>
    /// Sets the arrow buttons from the position alone; with a single level both are disabled.
    /// </summary>
    public void SetInteractableButton()
    {
        if (_currentLevel == _levelDataList.Count - 1)
        {
            _levelNextButton.interactable = false;
        }
        else
        {
            _levelNextButton.interactable = true;
        }

        if (_currentLevel == 0)
        {
            _levelPrevButton.interactable = false;
        }
        else
        {
            _levelPrevButton.interactable = true;
        }
    }
}

/*
 * Runs the main menu screen. A single static instance opens each sub-screen (quick race, campaign,
 * hangar, options, tutorial, credits, online) and closes it through a matching back handler. Each
 * opener records the menu type, moves the menu camera and disables the core button panel with
 * ConfigureInteractables. It then sets the localized top-panel title, slides panels through
 * InterfaceSlider and stores its closer in backDelegate. Update runs backDelegate when Rewired
 * player 0 presses UICancel, rotates the localized tips and hides a level parent once the camera
 * has arrived. One confirmation panel serves both quitting the game and leaving a tournament.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using Rewired;
using System;
using UnityEngine.SceneManagement;
using Prototype.NetworkLobby;

public class MainMenuScreenBehaviour : MonoBehaviour
{
    #region Variables
    /// <summary>
    /// The first instance to run Awake sets this. Any later copy destroys its own component in
    /// Awake and leaves Instance pointing at the first.
    /// </summary>
    public static MainMenuScreenBehaviour Instance = null;

    public enum MenuType { Campaign, Quickrace, Hangar, Online, Option, Credits, MainMenu, None, Tutorial };
    /// <summary>
    /// Stays None until ShowGameMenu or an opener sets it. GoBackButton resets it to MainMenu, but
    /// the back handlers themselves leave it as it is, so GetCurrentMenuType reports the last
    /// screen opened after a UICancel back step.
    /// </summary>
    private MenuType _currentMenuType = MenuType.None;

    [Header("Rotation Cam")]
    [SerializeField] private GameObject _rotationCamera;
    [SerializeField] private Camera _uiCamera;
    [SerializeField] private Camera _customCamera;

    [Header("Level parent")]
    [SerializeField] private GameObject _mainMenuParent;
    [SerializeField] private GameObject _onlineParent;
    /// <summary>
    /// A level parent waiting to be switched off. Update deactivates it and clears this field only
    /// once the menu camera reports it is at its position, so both level parents stay active while
    /// the camera moves.
    /// </summary>
    private GameObject _objectToDisableAtPos;

    [Header("Ship")]
    [SerializeField] private GameObject _ship;

    [Header("item")]
    [SerializeField] private ItemManager _itemManager;

    [Header("Tips")]
    [SerializeField] private TextMeshProUGUI _tipTextField;
    private I2.Loc.Localize _tipsLocalize;
    /// <summary>
    /// Seconds between tip changes, measured by adding Time.deltaTime in Update. It is only used
    /// when there are at least two tips.
    /// </summary>
    [SerializeField] public float _randomTipChangeTime = 20f;
    /// <summary>
    /// Holds localization terms rather than display text: each entry is passed to SetTerm on the
    /// tip label's Localize component.
    /// </summary>
    [SerializeField] public List<string> _playerTips = new List<string>();
    /// <summary>
    /// Index into _playerTips of the tip shown now. Update always draws a different index when it
    /// rotates.
    /// </summary>
    private int _randomTip;
    float _randomTipTimer;

    [Header("Buttons")]
    [SerializeField] private Button _campaignButton;
    [SerializeField] private Button _startButton;
    [SerializeField] private Button _optionsButton;
    [SerializeField] private Button _exitButton;
    [SerializeField] private Button _onlineButton;
    [SerializeField] private Button _creditsButton;
    [SerializeField] private Button _customizationButton;
    [SerializeField] private Button _customizationActiveButton;
    [SerializeField] private Button _tutorialButton;

    [Header("Panels")]
    [SerializeField] private GameObject _topPanel;
    private TextMeshProUGUI _topPanelText;
    private I2.Loc.Localize _topPanelLocalize;

    [SerializeField] private GameObject _optionsPanel;
    [SerializeField] private Button _optionsPanelActiveButton;

    [SerializeField] private GameObject _tutorialPanel;
    [SerializeField] private Button _tutorialPanelActiveButton;

    [SerializeField] private GameObject _creditsPanel;
    [SerializeField] private Button _creditsPanelActiveButton;

    [SerializeField] private GameObject _levelPanel;
    [SerializeField] private Button _levelPanelActiveButton;

    [SerializeField] private GameObject _TournamentPanel;
    [SerializeField] private Button _tournamentPanelActiveButton;

    [SerializeField] private GameObject _coreInterfacePanel;
    [SerializeField] private GameObject _mainNetworkPanel;
    [SerializeField] private Button _networkPanelActiveButton;
    [SerializeField] private GameObject _campaignInfoPanel;

    [SerializeField] private Button _optionsApplyButton;

    [SerializeField] GameObject _confirmationPanel;
    [SerializeField] private GameObject _feePanel;
    [Header("ConfirmationsButtons")]
    [SerializeField] Button YesButton;
    [SerializeField] Button NoButton;

    private InterfaceSlider _interfaceSlider;
    private Player _player;
    public BackButtonDelegate backDelegate;
    private MenuScreenCamera _menuScreenCamera;
    private EventSystem _eventSystem;
    private ConfigureShip _configShip;
    private TournamentSelection _tournamentSelection;
    /// <summary>
    /// Set through SetDisableBackClick. While it is true, the UICancel input does nothing, but
    /// GoBackButton still runs the delegate.
    /// </summary>
    private bool _disableBackClick;
    /// <summary>
    /// Decides what the shared confirmation panel does. True makes YesClick quit the application;
    /// false makes it leave the current tournament.
    /// </summary>
    private bool _exitButtonHasBeenClick;
    /// <summary>
    /// The hangar tab selectable saved by CustomizeBackPress. The next CustomizeClick hands it back
    /// to TabMoveTrigger, so the hangar reopens on the same tab.
    /// </summary>
    private GameObject _oldCusomizableSelectable;

    [Header("Demo")]
    [SerializeField] TMP_Text _demoText;
    [SerializeField] private GameObject _socialButtons;
    private bool _menuHasBeenLoaded;
    /// <summary>
    /// Signature of the back handlers stored in backDelegate. Each opener assigns its own handler,
    /// and each handler sets the field back to null.
    /// </summary>
    public delegate void BackButtonDelegate();
    /// <summary>
    /// Lets Update reset GameSetupScript's OnlineMode exactly once, on the first frame this menu
    /// runs.
    /// </summary>
    private bool _firstFrameOfTheMenu = true;
    private bool _fixnav = true;
    /// <summary>
    /// When true, HideInterface runs the back step twice so that a second, nested screen is closed
    /// as well.
    /// </summary>
    public bool SecondScreenActive;
    #endregion

    #region Base Methods
    /// <summary>
    /// This is a singleton guard. Destroy(this) removes only this component, not its GameObject.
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

    // Use this for initialization
    void Start ()
    {
        // Cached for YesClick and NoClick, which use it to leave the tournament or to reselect its
        // leave button.
        _tournamentSelection = _TournamentPanel.GetComponentInChildren<TournamentSelection>();
        string lang = PlayerPrefs.GetString("I2 Language");
        // The saved language is applied only when the localization manager knows it. Otherwise the
        // current language is left unchanged.
        if (I2.Loc.LocalizationManager.HasLanguage(lang))
        {
            I2.Loc.LocalizationManager.CurrentLanguage = lang;
        }

        _player = ReInput.players.GetPlayer(0);
        _menuScreenCamera = _rotationCamera.GetComponent<MenuScreenCamera>();
        _eventSystem = EventSystem.current.GetComponent<EventSystem>();
        _interfaceSlider = GetComponent<InterfaceSlider>();

        _topPanelText = _topPanel.GetComponentInChildren<TextMeshProUGUI>();
        _topPanelLocalize = _topPanelText.GetComponent<I2.Loc.Localize>();

        // Every sub-panel starts non-interactable, so controller navigation can reach only the
        // core interface until a menu button opens a screen.
        ConfigureInteractables(_topPanel, false);
        ConfigureInteractables(_TournamentPanel, false);
        ConfigureInteractables(_levelPanel, false);
        ConfigureInteractables(_optionsPanel, false);
        ConfigureInteractables(_tutorialPanel, false);
        ConfigureInteractables(_creditsPanel, false);
        ConfigureInteractables(_mainNetworkPanel, false);

        _tipsLocalize = _tipTextField.GetComponent<I2.Loc.Localize>();
        // With no tips the label is blanked. Otherwise Random.Range picks a start index from 0 up
        // to Count minus one; with three tips that is 0, 1 or 2.
        if (_playerTips.Count > 0)
        {
            _randomTip = UnityEngine.Random.Range(0, _playerTips.Count);
            _tipsLocalize.SetTerm(_playerTips[_randomTip]);
        }
        else
        {
            _tipTextField.text = string.Empty;
        }

        // No screen is open yet, so UICancel does nothing until an opener assigns a handler.
        backDelegate = null;
        _configShip = _ship.GetComponent<ConfigureShip>();
        if (CampaignManager.Instance.DisplayInfo)
        {
            _campaignInfoPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Shows the menu. It refreshes the player details canvas in a coroutine and can restore the
    /// core buttons. It also starts the ship's Dissolve_Behaviour and marks the menu as loaded for
    /// MenuHasBeenLoaded.
    /// </summary>
    public void ShowGameMenu(bool showBasicInterface = true)
    {
        StartCoroutine(PlayerDetailsCanvas.Instance.RefreshUI());

        if (showBasicInterface)
        {
            ShowBasicInterface();
            
            // ShowBasicInterface has just selected the start button; this overrides it so the
            // campaign button keeps focus.
            _campaignButton.Select();
            _currentMenuType = MenuType.MainMenu;
        }

        _ship.GetComponent<Dissolve_Behaviour>().Dissolve(false, 1.5f, 0);
        _menuHasBeenLoaded = true;
    }

    /// <summary>
    /// Links the tutorial and campaign buttons vertically before the exit button's parent is
    /// destroyed. Up and down navigation then jumps straight between them instead of pointing at
    /// the removed entry.
    /// </summary>
    void hideExitButton()
    {
        var nav = _tutorialButton.navigation;
        nav.selectOnDown = _campaignButton;
        _tutorialButton.navigation = nav;
        nav = _campaignButton.navigation;
        nav.selectOnUp = _tutorialButton;
        _campaignButton.navigation = nav;
        Destroy(_exitButton.transform.parent.gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        // This is a deferred disable. The old level parent stays active until the camera arrives,
        // then it is switched off once and the field is cleared.
        if (_objectToDisableAtPos != null && _menuScreenCamera.GetCamIsAtPosition())
        {
            _objectToDisableAtPos.SetActive(false);
            _objectToDisableAtPos = null;
        }

        if (_firstFrameOfTheMenu)
        {
            GameSetupScript.Instance.OnlineMode = false;

            _firstFrameOfTheMenu = false;
        }

        // GoToQuickRace is a one-shot request. The quick race screen opens and the flag is cleared
        // straight away, so it fires only once.
        if (GameSetupScript.Instance.GoToQuickRace)
        {
            StartGameClick();
            GameSetupScript.Instance.GoToQuickRace = false;
        }

        if (_player.GetButtonDown("UICancel"))
        {
            // Back is blocked only during an online ranked race. The condition reduces to "not
            // online, or not ranked".
            if (!GameSetupScript.Instance.OnlineMode || GameSetupScript.Instance.OnlineMode && !GameSetupScript.Instance.RankedRace)
            {
                // A back step also needs an open screen, meaning a non-null delegate, and must not
                // be blocked by SetDisableBackClick.
                if (backDelegate != null && !_disableBackClick)
                {
                    backDelegate();
                }
            }
        }

        if (_playerTips.Count > 0)
        {
            // A single tip is set again every frame, while two or more tips rotate on the timer.
            if(_playerTips.Count > 1)
            {
                _randomTipTimer += Time.deltaTime;
                if (_randomTipTimer > _randomTipChangeTime)
                {
                    _randomTipTimer = 0;
                    int randomNumber;
                    // Redraws until the index differs from the current one, so every rotation
                    // visibly changes the tip. For example, with three tips and current index 1, a
                    // draw of 1 is retried until 0 or 2 comes up. The loop can only end when there
                    // are at least two tips, which the enclosing check ensures.
                    do
                    {
                        randomNumber = UnityEngine.Random.Range(0, _playerTips.Count);
                    }
                    while (randomNumber == _randomTip);

                    _randomTip = randomNumber;
                    _tipsLocalize.SetTerm(_playerTips[_randomTip]);
                }
            }
            else
            {
                _tipsLocalize.SetTerm(_playerTips[0]);
            }
        }
        else //no tips, empty label.
        {
            _tipTextField.text = string.Empty;
        }
    }
    #endregion

    #region Button Events
    /// <summary>
    /// Used by the on-screen back button and by HideInterface. Unlike UICancel, it ignores
    /// _disableBackClick and the ranked check, and it marks the main menu as current before the
    /// handler runs.
    /// </summary>
    public void GoBackButton()
    {
        _currentMenuType = MenuType.MainMenu;
        if (backDelegate != null)
        {
            backDelegate();
        }
    }

    public void StartGameClick()
    {
        // World records load in a coroutine only when online. The screen opens without waiting for
        // them.
        if (GamesparksManager.Instance.IsOnline)
        {
            StartCoroutine(GamesparksManager.Instance.LoadWolrdRecord());
        }

        _currentMenuType = MenuType.Quickrace;

        _menuScreenCamera.StartRotation();
        _eventSystem.SetSelectedGameObject(null);
        // The core buttons are disabled first so the controller cannot leave the new screen
        // through them. The matching back handler re-enables them.
        ConfigureInteractables(_coreInterfacePanel, false);

        // Looked up again if it is still null, for example when an opener runs before Start has
        // cached it.
        if (_topPanelLocalize == null)
        {
            _topPanelLocalize = _topPanelText.GetComponent<I2.Loc.Localize>();
        }

        _topPanelLocalize.SetTerm("Quick Race");
        _interfaceSlider.SlideTopBottom(true);
        _interfaceSlider.SlideTopPanel(false);

        ConfigureInteractables(_topPanel, true);
        ConfigureInteractables(_levelPanel, true);
        var levelPanel = _levelPanel.GetComponentInChildren<LevelSelection>();
        levelPanel.Activated();
        levelPanel.ActivateTabImage(true);
        levelPanel.SetInteractableButton();

        _interfaceSlider.SlideCoreInterface(true);
        _interfaceSlider.SlideLevelPanel(false);
        // From here, UICancel and GoBackButton both run LevelBackPress.
        backDelegate = new BackButtonDelegate(LevelBackPress);

        _levelPanelActiveButton.Select();
        // Quick race clears the shoulder tab target and points the trigger tab target at the level
        // panel's active button. LevelBackPress clears both.
        TabMoveShoulders.ActiveSelectable = null;
        Button activeButton = levelPanel.getActiveButton();
        TabMoveTrigger.ActiveSelectable = activeButton.gameObject;
    }

    public void StartCampaignClick()
    {
        _currentMenuType = MenuType.Campaign;

        _menuScreenCamera.StartRotation();
        _eventSystem.SetSelectedGameObject(null);
        ConfigureInteractables(_coreInterfacePanel, false);

        if (_topPanelLocalize == null)
        {
            _topPanelLocalize = _topPanelText.GetComponent<I2.Loc.Localize>();
        }

        _topPanelLocalize.SetTerm("Campaign mode");
        _interfaceSlider.SlideTopBottom(true);
        _interfaceSlider.SlideTopPanel(false);

        ConfigureInteractables(_topPanel, true);
        ConfigureInteractables(_TournamentPanel, true);

        _interfaceSlider.SlideCoreInterface(true);
        _interfaceSlider.SlideTournamentPanel(false);
        backDelegate = new BackButtonDelegate(TournamentBackPress);

        _tournamentPanelActiveButton.Select();

        // The current tournament index is read so that RefreshTournamentUI shows that tournament's
        // details.
        int currentTournament = _TournamentPanel.GetComponentInChildren<TournamentSelection>().GetCurrentTournament();


        _TournamentPanel.GetComponentInChildren<TournamentSelection>().ActivateTabImage(true);
        _TournamentPanel.GetComponentInChildren<TournamentInfo>().RefreshTournamentUI(currentTournament);
        TabMoveShoulders.ActiveSelectable = null;
    }

    public void CustomizeClick()
    {
        _currentMenuType = MenuType.Hangar;

        // Aspect is rounded to two decimals before the comparison. 16:9 gives 1.78 and keeps the
        // default field of view, while 4:3 (1.33) and 16:10 (1.60) fall below 1.77 and widen the
        // hangar camera to 60.
        if(Math.Round(_customCamera.aspect, 2) < 1.77) //change fov if we are using 4:3
        {
            _customCamera.fieldOfView = 60;

            // An aspect of exactly 1.33 gives the UI camera 75. Any other narrow ratio, such as
            // 1.60, gives it 85.
            if (Math.Round(_customCamera.aspect, 2) == 1.33)
            {
                //This fixes the bug with UI getting too big in 4:3 mode (which does not get control by these FOV because it uses overlay mode)
                _uiCamera.fieldOfView = 75;
            }
            else
            {
                _uiCamera.fieldOfView = 85;
            }
        }

        // Rebuilds the item buttons with argument 0, the same call CustomizeBackPress makes when
        // leaving.
        _itemManager.GenerateButtons(0);
        _eventSystem.SetSelectedGameObject(null);
        ConfigureInteractables(_coreInterfacePanel, false);
        _interfaceSlider.SlideTopBottom(true);
        _interfaceSlider.SlideCoreInterface(true);
        // The hangar does not call StartRotation; it switches the camera to its customization zoom
        // state instead.
        _menuScreenCamera.CurrentCamState = camState.ZoomOutCustomizationPositioning;
        backDelegate = new BackButtonDelegate(CustomizeBackPress);
        _customizationActiveButton.Select();
       _itemManager.ActivateTabSubButton();
        _customizationActiveButton.OnSelect(null);

        // Restores the tab remembered by the last CustomizeBackPress. On the first visit there is
        // nothing to restore.
        if(_oldCusomizableSelectable != null)
        {
            TabMoveTrigger.ActiveSelectable = _oldCusomizableSelectable;
        }

        _itemManager.RefreshHangar();
    }

    public void Options()
    {
        _currentMenuType = MenuType.Option;

        _menuScreenCamera.StartRotation();
        _eventSystem.SetSelectedGameObject(null);
        ConfigureInteractables(_coreInterfacePanel, false);

        if (_topPanelLocalize == null)
        {
            _topPanelLocalize = _topPanelText.GetComponent<I2.Loc.Localize>();
        }

        _topPanelLocalize.SetTerm("Options");

        _interfaceSlider.SlideTopBottom(true);
        _interfaceSlider.SlideTopPanel(false);

        ConfigureInteractables(_topPanel, true);
        ConfigureInteractables(_optionsPanel, true);
        // Apply starts disabled every time Options opens.
        _optionsApplyButton.interactable = false;

        _interfaceSlider.SlideCoreInterface(true);
        _interfaceSlider.SlidePlayerDetailsPanel(true);
        _interfaceSlider.SlideOptionsPanel(false);

        backDelegate = new BackButtonDelegate(OptionsBackPress);
        // Unlike the other screens, which clear it, Options sets the shoulder tab target to its
        // sub-panel's active button.
        Button activeButton = _optionsPanel.GetComponent<OptionsMenuSubpanelSelection>().getActiveButton();
        TabMoveShoulders.ActiveSelectable = activeButton.gameObject;
        _optionsPanelActiveButton.Select();
    }

    public void Tutorial()
    {
        _currentMenuType = MenuType.Tutorial;

        _menuScreenCamera.StartRotation();
        _eventSystem.SetSelectedGameObject(null);
        ConfigureInteractables(_coreInterfacePanel, false);

        if (_topPanelLocalize == null)
        {
            _topPanelLocalize = _topPanelText.GetComponent<I2.Loc.Localize>();
        }

        _topPanelLocalize.SetTerm("Tutorial");

        _interfaceSlider.SlideTopBottom(true);
        _interfaceSlider.SlideTopPanel(false);
        _interfaceSlider.SlidePlayerDetailsPanel(true);

        ConfigureInteractables(_topPanel, true);
        ConfigureInteractables(_tutorialPanel, true);

        _interfaceSlider.SlideCoreInterface(true);
        _interfaceSlider.SlideTutorialPanel(false);

        backDelegate = new BackButtonDelegate(TutorialBackPress);
        _tutorialPanelActiveButton.Select();
        TabMoveShoulders.ActiveSelectable = null;
        // Tutorial sub-panels may move between tabs only while this screen is open;
        // TutorialBackPress turns this off again.
        TutorialSubPanel.AllowTabMovement = true;
    }

    public void Credits()
    {
        _currentMenuType = MenuType.Credits;

        _menuScreenCamera.StartRotation();
        _eventSystem.SetSelectedGameObject(null);
        ConfigureInteractables(_coreInterfacePanel, false);

        if (_topPanelLocalize == null)
        {
            _topPanelLocalize = _topPanelText.GetComponent<I2.Loc.Localize>();
        }

        _topPanelLocalize.SetTerm("Credits");
        _interfaceSlider.SlideTopBottom(true);
        _interfaceSlider.SlideTopPanel(false);
        _interfaceSlider.SlidePlayerDetailsPanel(true);

        ConfigureInteractables(_topPanel, true);
        ConfigureInteractables(_creditsPanel, true);

        _interfaceSlider.SlideCoreInterface(true);
        _interfaceSlider.SlideCreditsPanel(false);

        backDelegate = new BackButtonDelegate(CreditsBackPress);
        _creditsPanelActiveButton.Select();
        TabMoveShoulders.ActiveSelectable = null;
    }

    public void Online()
    {
        // The online level parent is activated now. The main menu parent is queued and hidden by
        // Update once the camera, set to ZoomOutOnlinePositioning below, reaches its position.
        _onlineParent.SetActive(true);
        _objectToDisableAtPos = _mainMenuParent;

        _currentMenuType = MenuType.Online;

        _eventSystem.SetSelectedGameObject(null);
        ConfigureInteractables(_coreInterfacePanel, false);

        if (_topPanelLocalize == null)
        {
            _topPanelLocalize = _topPanelText.GetComponent<I2.Loc.Localize>();
        }
        _topPanelLocalize.SetTerm("Online Multiplayer");
        // OnlineBackPress sets this back to false.
        GameSetupScript.Instance.PlayOnline = true;

        _interfaceSlider.SlideTopBottom(true);
        _interfaceSlider.SlideTopPanel(false);
        _interfaceSlider.SlidePlayerDetailsPanel(true);

        ConfigureInteractables(_topPanel, true);
        ConfigureInteractables(_mainNetworkPanel, true);

        _interfaceSlider.SlideCoreInterface(true);
        _interfaceSlider.SlideNetworkPanel(false);

        _menuScreenCamera.CurrentCamState = camState.ZoomOutOnlinePositioning;

        backDelegate = new BackButtonDelegate(OnlineBackPress);
        _networkPanelActiveButton.Select();
        TabMoveShoulders.ActiveSelectable = null;

        // The player details edit button stays disabled for the whole online screen.
        // OnlineBackPress re-enables it.
        PlayerDetailsCanvas.Instance.SetDisableEditButton(true);
    }

    /// <summary>
    /// Opens the shared confirmation panel with No focused. exitGame decides what YesClick and
    /// NoClick do.
    /// </summary>
    public void Exit(bool exitGame)
    {
        _exitButtonHasBeenClick = exitGame;
        _confirmationPanel.SetActive(true);
        NoButton.Select();
    }

    public void YesClick()
    {
        // On exit the panel is left open, because the application is quitting.
        if(_exitButtonHasBeenClick)
        {
            Application.Quit();
        }
        else
        {
            _tournamentSelection.LeaveTournamentClick();
            _confirmationPanel.SetActive(false);
        }
    }

    public void NoClick()
    {
        _confirmationPanel.SetActive(false);

        // After an exit prompt, focus returns to the start button; otherwise it returns to the
        // tournament's leave button.
        if (_exitButtonHasBeenClick)
        {
            _startButton.Select();
        }
        else
        {
            _tournamentSelection.GetLeaveButton().Select();
        }        
    }

    /// <summary>
    /// Sets up a single-player quick race on a level flagged as the tutorial: forward track,
    /// tutorial enabled, no bots, 3 laps and 1 player. It then loads that level's scene by build
    /// name and index.
    /// </summary>
    public void StartTutorialLevel()
    {
        GameSetupScript.Instance.ReverseTrack = false;

        // The game modes are set only when a GameManager exists; the level setup below runs either
        // way.
        if (GameManager.Instance != null)
        { 
            GameManager.Instance.CurrentGameMode = GameManager.GameMode.QuickRace;
            GameManager.Instance.CurrentGameType = GameManager.GameType.SinglePlayer;
            GameManager.Instance.CurrentRaceType = GameManager.RaceType.Single;
        }

        // List.Find returns the first level flagged as a tutorial, or null when none is, which
        // leads to the error branch.
        LevelData levelData = LevelDatabase.Instance.LevelDataList.Find(x => x.isTutorialLevel == true);

        if (levelData != null)
        {
            GameSetupScript.Instance.SetCurrentLevel(levelData);
            GameSetupScript.Instance.GetCurrentLevel().RaceMode = GameManager.RaceType.Single;
            GameSetupScript.Instance.EnableTutorial = true;
            GameSetupScript.Instance.Bots = 0;
            GameSetupScript.Instance.Laps = 3;
            GameSetupScript.Instance.NumberOfPlayers = 1;
            LoadingScreenManager.LoadScene(GameSetupScript.Instance.GetCurrentLevel().BuildName, GameSetupScript.Instance.GetCurrentLevel().BuildIndex);
        }
        else
        {
            Debug.LogError("No Tutorial level found! Check the leveldata!");
        }
    }

    /// <summary>
    /// Leaves the hangar. It ends any item preview and drops the ship selection. It then returns
    /// the camera to MenuRotating and saves the ship configuration.
    /// </summary>
    public void CustomizeBackPress()
    {
        if(ItemOnMouseOver.PreviewActive)
        {
            ItemOnMouseOver.RevertPreview();
        }

        _configShip.RemoveSelection();

        ConfigureInteractables(_coreInterfacePanel, true);
        _customizationButton.Select();
        _interfaceSlider.SlideTopBottom(false);
        _interfaceSlider.SlideCoreInterface(false);
        _itemManager.GenerateButtons(0);
        _menuScreenCamera.RemovePreviewModeOnBackPress();
        _menuScreenCamera.CurrentCamState = camState.MenuRotating;
        Dissolve_Behaviour dissolveSwitcher = _ship.GetComponent<Dissolve_Behaviour>();
        dissolveSwitcher.ActivateDisolveSwitcher = false;
        dissolveSwitcher.MakeVisible();
        // The configuration is saved only after any preview has been reverted and the selection
        // removed.
        _configShip.SaveConfig();
        backDelegate = null;
        TabMoveShoulders.ActiveSelectable = null;
        // The trigger tab is remembered before it is cleared, so the next CustomizeClick can
        // restore it.
        _oldCusomizableSelectable = TabMoveTrigger.ActiveSelectable;
        TabMoveTrigger.ActiveSelectable = null;

        // Undoes the widening from CustomizeClick: for any rounded aspect below 1.77, the hangar
        // camera goes back to 45 and the UI camera to 60.
        if (Math.Round(_customCamera.aspect, 2) < 1.77) //change fov if we are using 4:3
        {
            _customCamera.fieldOfView = 45; //fov default value

            //reset the default value of the ui camera
            _uiCamera.fieldOfView = 60;
        }
    }

    /// <summary>
    /// Mirrors Options. The core panel is re-enabled and the options button selected. The same
    /// slides then run with opposite flags, and the options and top panels become non-interactable.
    /// </summary>
    public void OptionsBackPress()
    {
        _menuScreenCamera.StartRotation();
        ConfigureInteractables(_coreInterfacePanel, true);
        _optionsButton.Select();
        _interfaceSlider.SlideTopPanel(true);
        _interfaceSlider.SlideOptionsPanel(true);
        _interfaceSlider.SlidePlayerDetailsPanel(false);
        _interfaceSlider.SlideCoreInterface(false);
        _interfaceSlider.SlideTopBottom(false);
        ConfigureInteractables(_optionsPanel, false);
        ConfigureInteractables(_topPanel, false);
        backDelegate = null;
        TabMoveShoulders.ActiveSelectable = null;
    }

    /// <summary>
    /// Same pattern as OptionsBackPress, with focus returned to the credits button.
    /// </summary>
    public void CreditsBackPress()
    {
        _menuScreenCamera.StartRotation();
        ConfigureInteractables(_coreInterfacePanel, true);
        _creditsButton.Select();
        _interfaceSlider.SlideTopPanel(true);
        _interfaceSlider.SlideCreditsPanel(true);
        _interfaceSlider.SlideTopBottom(false);
        _interfaceSlider.SlideCoreInterface(false);
        _interfaceSlider.SlidePlayerDetailsPanel(false);
        ConfigureInteractables(_creditsPanel, false);
        ConfigureInteractables(_topPanel, false);
        backDelegate = null;
        TabMoveShoulders.ActiveSelectable = null;
    }

    /// <summary>
    /// Same pattern as OptionsBackPress. It also stops tab movement inside the tutorial sub-panels.
    /// </summary>
    public void TutorialBackPress()
    {
        _menuScreenCamera.StartRotation();
        ConfigureInteractables(_coreInterfacePanel, true);
        _tutorialButton.Select();
        _interfaceSlider.SlideTopPanel(true);
        _interfaceSlider.SlideTutorialPanel(true);
        _interfaceSlider.SlideTopBottom(false);
        _interfaceSlider.SlideCoreInterface(false);
        _interfaceSlider.SlidePlayerDetailsPanel(false);
        ConfigureInteractables(_tutorialPanel, false);
        ConfigureInteractables(_topPanel, false);
        backDelegate = null;
        TabMoveShoulders.ActiveSelectable = null;
        TutorialSubPanel.AllowTabMovement = false;
    }

    /// <summary>
    /// Returns focus to the start button and clears both tab targets that StartGameClick set. It
    /// also turns off the level panel's tab image.
    /// </summary>
    public void LevelBackPress()
    {
        _menuScreenCamera.StartRotation();
        ConfigureInteractables(_coreInterfacePanel, true);
        _startButton.Select();
        _interfaceSlider.SlideTopPanel(true);
        _interfaceSlider.SlideLevelPanel(true);
        _interfaceSlider.SlideCoreInterface(false);
        _interfaceSlider.SlideTopBottom(false);
        ConfigureInteractables(_levelPanel, false);
        ConfigureInteractables(_topPanel, false);
        backDelegate = null;
        TabMoveShoulders.ActiveSelectable = null;
        TabMoveTrigger.ActiveSelectable = null;
        _levelPanel.GetComponentInChildren<LevelSelection>().ActivateTabImage(false);
    }

    /// <summary>
    /// Uses the static TournamentSelection instance for the tab image and also hides the fee panel.
    /// </summary>
    public void TournamentBackPress()
    {
        _menuScreenCamera.StartRotation();
        ConfigureInteractables(_coreInterfacePanel, true);
        _campaignButton.Select();
        _interfaceSlider.SlideTopPanel(true);
        _interfaceSlider.SlideTournamentPanel(true);
        _interfaceSlider.SlideCoreInterface(false);
        _interfaceSlider.SlideTopBottom(false);
        ConfigureInteractables(_TournamentPanel, false);
        ConfigureInteractables(_topPanel, false);
        backDelegate = null;
        TabMoveShoulders.ActiveSelectable = null;
        TournamentSelection.Instance.ActivateTabImage(false);
        _feePanel.SetActive(false);
    }

    /// <summary>
    /// Reverses Online. The main menu parent is switched back on, and the online parent is queued
    /// for Update to hide once the MenuRotating camera arrives. Only the hangar camera's field of
    /// view is reset here. It also leaves any current challenge, re-enables the edit button, closes
    /// the friend and challenger panels and clears OnlineMode.
    /// </summary>
    public void OnlineBackPress()
    {
        _mainMenuParent.SetActive(true);
        _objectToDisableAtPos = _onlineParent;

        if (Math.Round(_customCamera.aspect, 2) < 1.77) //change fov if we are using 4:3
        {
            _customCamera.fieldOfView = 45;
        }

        ConfigureInteractables(_coreInterfacePanel, true);
        GameSetupScript.Instance.PlayOnline = false;

        _menuScreenCamera.CurrentCamState = camState.MenuRotating;
        _onlineButton.Select();
        _interfaceSlider.SlideTopPanel(true);
        _interfaceSlider.SlideNetworkPanel(true);
        _interfaceSlider.SlideCoreInterface(false);
        _interfaceSlider.SlideTopBottom(false);
        _interfaceSlider.SlidePlayerDetailsPanel(false);
        ConfigureInteractables(_mainNetworkPanel, false);
        ConfigureInteractables(_topPanel, false);
        backDelegate = null;
        TabMoveShoulders.ActiveSelectable = null;
        GamesparksManager.Instance.LeaveCurrentChallenge(true, false);
        PlayerDetailsCanvas.Instance.SetDisableEditButton(false);
        LobbyMainMenu.Instance.DeactivateFriendOrChallenegerPanels();
        GameSetupScript.Instance.OnlineMode = false;
    }
    #endregion

    #region Subroutines
    /// <summary>
    /// Sets interactable on the Buttons, InputFields, Toggles, Selectables and Sliders under panel,
    /// including panel itself. Only active objects are visited, because GetComponentsInChildren is
    /// called without includeInactive. Any object named OnlineButton is forced off while the player
    /// is not online, whatever enable says. Buttons, Toggles, Sliders and InputFields derive from
    /// Selectable, so the Selectable pass visits them again with the same values.
    /// </summary>
    public static void ConfigureInteractables(GameObject panel, bool enable)
    {
        Button[] interactables = panel.GetComponentsInChildren<Button>();

        foreach (Button s in interactables)
        {
            if (!GamesparksManager.Instance.IsOnline && s.name.Equals("OnlineButton"))
                s.interactable = false;
            else
                s.interactable = enable;
        }

        InputField[] inputinteractfield = panel.GetComponentsInChildren<InputField>();

        foreach (InputField sinput in inputinteractfield)
        {
            sinput.interactable = enable;
        }

        Toggle[] interactToggle = panel.GetComponentsInChildren<Toggle>();

        foreach (Toggle toggle in interactToggle)
        {
            toggle.interactable = enable;
        }

        Selectable[] selectables = panel.GetComponentsInChildren<Selectable>();

        foreach (Selectable s in selectables)
        {
            if (!GamesparksManager.Instance.IsOnline && s.name.Equals("OnlineButton"))
                s.interactable = false;
            else
                s.interactable = enable;
        }

        Slider[] sliders = panel.GetComponentsInChildren<Slider>();

        foreach (Slider slider in sliders)
        {
            slider.interactable = enable;
        }
    }

    /// <summary>
    /// Enables only the direct child equal to subPanel and disables every other direct child. If
    /// subPanel is not a direct child of masterPanel, every child is disabled. Deeper objects are
    /// reached through the other overload's recursive search.
    /// </summary>
    public static void ConfigureInteractables(GameObject masterPanel, GameObject subPanel)
    {
        List<GameObject> panels = new List<GameObject>();
        foreach (Transform child in masterPanel.transform) panels.Add(child.gameObject);

        foreach (GameObject sub in panels)
        {
            if (sub != subPanel)
            {
                ConfigureInteractables(sub, false);
            }
            else
            {
                ConfigureInteractables(sub, true);
            }
        }
    }

    /// <summary>
    /// Applies the same enable value to each direct child and its descendants. Selectables on
    /// masterPanel itself are not touched.
    /// </summary>
    public static void ConfigureAllInteractables(GameObject masterPanel, bool enable)
    {
        foreach (Transform child in masterPanel.transform)
        {
            ConfigureInteractables(child.gameObject, enable);
        }
    }

    public MenuType GetCurrentMenuType()
    {
        return this._currentMenuType;
    }

    /// <summary>
    /// Re-enables the core panel and closes any open screen through GoBackButton. It then slides
    /// the top/bottom, core and player details panels with true, the opposite of
    /// ShowBasicInterface.
    /// </summary>
    public void HideInterface()
    {
        ConfigureInteractables(_coreInterfacePanel, true);

        if(backDelegate != null)
        {
            // The second call runs whatever delegate the first back step left in place.
            // GoBackButton does nothing if backDelegate is null by then.
            if (SecondScreenActive) GoBackButton();
            GoBackButton();
        }

        _interfaceSlider.SlideTopBottom(true);
        _interfaceSlider.SlideCoreInterface(true);
        _interfaceSlider.SlidePlayerDetailsPanel(true);
    }

    /// <summary>
    /// Restores the core buttons with the start button focused and slides the same three panels
    /// with false.
    /// </summary>
    public void ShowBasicInterface()
    {
        ConfigureInteractables(_coreInterfacePanel, true);
        _startButton.Select();
        _interfaceSlider.SlideTopBottom(false);
        _interfaceSlider.SlideCoreInterface(false);
        _interfaceSlider.SlidePlayerDetailsPanel(false);
    }

    public void SetDisableBackClick(bool disable)
    {
        _disableBackClick = disable;
    }

    /// <summary>
    /// Returns true once ShowGameMenu has run. Each call also writes the value to the log at error
    /// level.
    /// </summary>
    public bool MenuHasBeenLoaded()
    {
        Debug.LogError("_menuHasBeenLoaded " + _menuHasBeenLoaded);
        return _menuHasBeenLoaded;
    }

    public void ClickSocialButton(int button)
    {
        // Full screen is switched off before the switch statement. An index outside 0 to 3 opens
        // nothing but still leaves full screen.
        Screen.fullScreen = false;

        switch (button)
        {
            case 0:
                Application.OpenURL("https://store.example/app/racer/");
                break;
            case 1:
                Application.OpenURL("http://www.social-one.example/racer/");
                break;
            case 2:
                Application.OpenURL("http://www.social-two.example/racer/");
                break;
            case 3:
                Application.OpenURL("https://www.video.example/channel/racer");
                break;
            default:
                return;
        }
    }
    #endregion
}

// Jobs: the main menu hub (MainMenuScreenBehaviour, InterfaceSlider, MenuScreenCamera) and its gamepad navigation (Rewired UICancel, TabMoveShoulders), and the menu helpers (tab/value/field navigation, scroll, tooltip, message boxes, close-up cameras).
using I2.Loc;
using Rewired;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Builds the menu scene's objects by hand, assigning each component's fields to new game objects.
/// It then drives the main menu hub and its helper components through direct calls, Rewired buttons
/// and axes, pointer events and elapsed time. It checks animator IsHidden flags, button
/// interactability, the event system's selection, and camera state and position. Every test starts
/// from BuildMenu and, except the hangar test, ends with NoErrors. GameSetupScript.Instance and the
/// static ActiveSelectable fields of the tab helpers are shared state that the tests both set and
/// read.
/// </summary>
public class MenuHubTests : WorldTest
{
    // the menu scene's objects, with the fields the scene gives them
    sealed class Menu
    {
        /// <summary>
        /// The hub on the main canvas; the tests call its menu actions directly and read its
        /// backDelegate, which is non-null while a panel still has a way back.
        /// </summary>
        public MainMenuScreenBehaviour Hub;
        public MenuScreenCamera Camera;
        public GameObject Ship, MainMenuParent, OnlineParent, OptionsPanel, ConfirmationPanel;
        public Transform OnlineCamPos;
        /// <summary>
        /// Animators whose IsHidden bool tells which panels the slider showed or hid; CoreInterface
        /// is the single entry added to the slider's core interface list.
        /// </summary>
        public Animator TopPanel, OptionsAnim, NetworkAnim, CoreInterface, PlayerDetails;
        public Button StartButton, OptionsButton, NoButton, ControlsTab, VideoTab;
        public OptionsMenuSubpanelSelection Options;
        public Localize TopLocalize;
        /// <summary>
        /// The single event system, so its currentSelectedGameObject is where every selection
        /// assertion reads gamepad focus.
        /// </summary>
        public EventSystem Events;
    }

    // the game logs errors of its own on a first run (no save file yet); no exception may escape
    static void NoErrors() { Assert.DoesNotContain(Host.Errors, e => e.StartsWith("Exception")); }

    /// <summary>
    /// Makes a Button on its own new game object and parents it only when a parent is given; the
    /// returned button is what the tests select and assert on.
    /// </summary>
    static Button NewButton(string name, Transform parent = null)
    {
        var b = new GameObject(name).AddComponent<Button>();
        if (parent != null) b.transform.SetParent(parent);
        return b;
    }

    static Menu BuildMenu()
    {
        // LoadScene completes on the next frame, so one frame passes before anything is built.
        SceneManager.LoadScene("MenuScene");
        Host.Frames(1);
        var m = new Menu();
        Host.Build(() =>
        {
            // the persistent objects the splash scene made
            var setup = Scenes.BuildPersistentObjects();
            // The campaign object carries its data, manager and database components together, with
            // no fields set on any of them.
            var campaign = new GameObject("Campaign");
            campaign.AddComponent<CampaignData>();
            campaign.AddComponent<CampaignManager>();
            campaign.AddComponent<CampaignDatabase>();
            campaign.AddComponent<LevelDatabase>();

            m.Events = new GameObject("EventSystem").AddComponent<EventSystem>();

            m.Ship = new GameObject("MenuShip");
            m.Ship.AddComponent<ConfigureShip>();
            m.Ship.AddComponent<Dissolve_Behaviour>();
            var camGo = new GameObject("RotationCamera");
            // The camera starts 2 up and 10 back from the origin, where the ship stands, about
            // 10.198 away; the options test checks this distance holds while it circles.
            camGo.transform.position = new Vector3(0, 2, -10);
            camGo.AddComponent<Camera>();
            m.Camera = camGo.AddComponent<MenuScreenCamera>();
            Host.SetField(m.Camera, "_ship", m.Ship.transform);
            m.OnlineCamPos = new GameObject("OnlineCamPos").transform;
            // The online view point is 30 along x and 5 up; the online test expects the camera to
            // end exactly there.
            m.OnlineCamPos.position = new Vector3(30, 5, 0);
            Host.SetField(m.Camera, "_onlinePosition", m.OnlineCamPos);

            var canvas = new GameObject("MainCanvas");
            m.Hub = canvas.AddComponent<MainMenuScreenBehaviour>();
            var slider = canvas.AddComponent<InterfaceSlider>();
            // Creates an animator on a new object and stores it in the named slider field, so each
            // panel the slider drives has a separate animator whose IsHidden can be read; unread
            // ones are simply not kept.
            Animator Anim(string field, string name)
            {
                var a = new GameObject(name).AddComponent<Animator>();
                Host.SetField(slider, field, a);
                return a;
            }
            m.TopPanel = Anim("_topPanel", "TopPanelAnim");
            m.OptionsAnim = Anim("_optionsPanel", "OptionsAnim");
            Anim("_creditsPanel", "CreditsAnim");
            Anim("_tutorialPanel", "TutorialAnim");
            Anim("_levelPanel", "LevelAnim");
            Anim("_tournamentPanel", "TournamentAnim");
            m.PlayerDetails = Anim("_PlayerDetailsPanel", "PlayerDetailsAnim");
            m.NetworkAnim = Anim("_networkPanel", "NetworkAnim");
            m.CoreInterface = new GameObject("CoreAnim").AddComponent<Animator>();
            // The slider's own list is fetched and appended to rather than replaced, so the list
            // instance the slider holds contains the core animator.
            Host.GetField<System.Collections.Generic.List<Animator>>(slider, "_coreInterfaceAnimList").Add(m.CoreInterface);

            var core = new GameObject("CoreInterfacePanel");
            // The hub buttons sit under the core interface panel; Start must lose interactability
            // while options show and regain it after Back.
            Host.SetField(m.Hub, "_coreInterfacePanel", core);
            m.StartButton = NewButton("StartButton", core.transform);
            m.OptionsButton = NewButton("OptionsButton", core.transform);
            Host.SetField(m.Hub, "_startButton", m.StartButton);
            Host.SetField(m.Hub, "_optionsButton", m.OptionsButton);
            // The remaining hub button fields are filled so none is left unset; no test selects
            // these buttons.
            foreach (string f in new[] { "_campaignButton", "_exitButton", "_onlineButton", "_creditsButton", "_customizationButton", "_tutorialButton" })
                Host.SetField(m.Hub, f, NewButton(f, core.transform));

            // The title text's Localize Term is how the tests read which screen name the hub set,
            // such as Options or Online Multiplayer.
            var top = new GameObject("TopPanel");
            var topText = new GameObject("TopText").AddComponent<TextMeshProUGUI>();
            topText.transform.SetParent(top.transform);
            m.TopLocalize = topText.gameObject.AddComponent<Localize>();
            NewButton("TopBack", top.transform);
            Host.SetField(m.Hub, "_topPanel", top);

            // the options panel with its sub-panel tabs
            m.OptionsPanel = new GameObject("OptionsPanel");
            m.Options = m.OptionsPanel.AddComponent<OptionsMenuSubpanelSelection>();
            m.ControlsTab = NewButton("ControlsTab", m.OptionsPanel.transform);
            m.VideoTab = NewButton("VideoTab", m.OptionsPanel.transform);
            // Navigation is a struct, so it is copied, changed and assigned back; only the
            // controls tab gets a right neighbour, leaving the video tab with none, which the
            // shoulder test relies on.
            var nav = m.ControlsTab.navigation;
            nav.selectOnRight = m.VideoTab;
            m.ControlsTab.navigation = nav;
            // Both tabs carry the shoulder helper; opening options must make the controls tab its
            // static ActiveSelectable.
            m.ControlsTab.gameObject.AddComponent<TabMoveShoulders>();
            m.VideoTab.gameObject.AddComponent<TabMoveShoulders>();
            Host.SetField(m.Options, "_controllsButton", m.ControlsTab);
            Host.SetField(m.Options, "_videoButton", m.VideoTab);
            foreach (string f in new[] { "_audioButton", "_cameraButton", "_gamePlayButton", "_backButton" })
                Host.SetField(m.Options, f, NewButton(f, m.OptionsPanel.transform));
            foreach (string f in new[] { "_audioSubPanel", "_videoSubPanel", "_controllsSubPanel", "_cameraSubPanel", "_gamePlaySubPanel" })
            {
                var sub = new GameObject(f);
                sub.transform.SetParent(m.OptionsPanel.transform);
                Host.SetField(m.Options, f, sub);
            }
            Host.SetField(m.Hub, "_optionsPanel", m.OptionsPanel);
            // The controls tab is the button the hub is expected to select when options open.
            Host.SetField(m.Hub, "_optionsPanelActiveButton", m.ControlsTab);
            Host.SetField(m.Hub, "_optionsApplyButton", NewButton("ApplyButton", m.OptionsPanel.transform));

            // Each remaining panel gets one child button named after its field plus Button.
            foreach (string f in new[] { "_tutorialPanel", "_creditsPanel", "_levelPanel", "_TournamentPanel", "_mainNetworkPanel" })
            {
                var panel = new GameObject(f);
                NewButton(f + "Button", panel.transform);
                Host.SetField(m.Hub, f, panel);
            }
            foreach (string f in new[] { "_tutorialPanelActiveButton", "_creditsPanelActiveButton", "_levelPanelActiveButton", "_tournamentPanelActiveButton", "_networkPanelActiveButton", "_customizationActiveButton" })
                Host.SetField(m.Hub, f, NewButton(f));

            // The confirmation panel starts inactive; Exit(true) must activate it and move
            // selection to No.
            m.ConfirmationPanel = new GameObject("ConfirmationPanel");
            m.ConfirmationPanel.SetActive(false);
            m.NoButton = NewButton("NoButton", m.ConfirmationPanel.transform);
            Host.SetField(m.Hub, "_confirmationPanel", m.ConfirmationPanel);
            Host.SetField(m.Hub, "NoButton", m.NoButton);
            Host.SetField(m.Hub, "YesButton", NewButton("YesButton", m.ConfirmationPanel.transform));
            Host.SetField(m.Hub, "_feePanel", new GameObject("FeePanel"));
            // The campaign info panel also starts inactive.
            var info = new GameObject("CampaignInfoPanel");
            info.SetActive(false);
            Host.SetField(m.Hub, "_campaignInfoPanel", info);

            var tip = new GameObject("Tip").AddComponent<TextMeshProUGUI>();
            tip.gameObject.AddComponent<Localize>();
            Host.SetField(m.Hub, "_tipTextField", tip);
            // One tip term is added so the hub's tip list holds an entry.
            m.Hub._playerTips.Add("Tip1");

            Host.SetField(m.Hub, "_rotationCamera", camGo);
            Host.SetField(m.Hub, "_uiCamera", new GameObject("UICamera").AddComponent<Camera>());
            Host.SetField(m.Hub, "_customCamera", new GameObject("CustomCamera").AddComponent<Camera>());
            // The menu level starts active and the online level inactive; the online test expects
            // the reverse once the camera reaches the lobby view.
            m.MainMenuParent = new GameObject("MainMenuLevel");
            m.OnlineParent = new GameObject("OnlineLevel");
            m.OnlineParent.SetActive(false);
            Host.SetField(m.Hub, "_mainMenuParent", m.MainMenuParent);
            Host.SetField(m.Hub, "_onlineParent", m.OnlineParent);

            // The player details canvas gets its panels, an Elo Localize and the main canvas
            // object that carries the hub and slider.
            var details = new GameObject("PlayerDetailsCanvas").AddComponent<PlayerDetailsCanvas>();
            Host.SetField(details, "_accountPanel", new GameObject("AccountPanel"));
            Host.SetField(details, "_mainCanvas", canvas);
            Host.SetField(details, "_connectedImage", new GameObject("ConnectedImage"));
            Host.SetField(details, "_elo", new GameObject("Elo").AddComponent<Localize>());
            Host.SetField(m.Hub, "_ship", m.Ship);
        });
        // Two frames pass after building before the handles are returned and any test calls the
        // hub.
        Host.Frames(2);
        return m;
    }

    /// <summary>
    /// Opening options, going back, and both answers of the exit confirmation, each checked through
    /// flags, interactability, selection and camera state.
    /// </summary>
    [Fact]
    public void OptionsOpensAndBackCloses_ExitAsksBeforeQuitting()
    {
        var m = BuildMenu();

        m.Hub.Options();
        Assert.Equal(MainMenuScreenBehaviour.MenuType.Option, m.Hub.GetCurrentMenuType());
        Assert.Equal("Options", m.TopLocalize.Term);
        Assert.False(m.OptionsAnim.GetBool("IsHidden"));
        Assert.False(m.TopPanel.GetBool("IsHidden"));
        Assert.True(m.CoreInterface.GetBool("IsHidden"));
        Assert.False(m.StartButton.interactable);
        Assert.True(m.ControlsTab.interactable);
        Assert.Equal(m.ControlsTab.gameObject, m.Events.currentSelectedGameObject);
        Assert.Equal(m.ControlsTab.gameObject, TabMoveShoulders.ActiveSelectable);
        Assert.Equal(camState.MenuRotating, m.Camera.CurrentCamState);

        // the camera circles the ship while the options show
        Vector3 before = m.Camera.transform.position;
        Host.RunSeconds(1f);
        Assert.NotEqual(before, m.Camera.transform.position);
        // Equal to three decimals: with the camera at (0, 2, -10) and the ship at the origin the
        // distance stays about 10.198 while the position changes, so the camera moved on a circle
        // round the ship.
        Assert.Equal(Vector3.Distance(before, m.Ship.transform.position), Vector3.Distance(m.Camera.transform.position, m.Ship.transform.position), 3);

        // Back must reverse every flag, return selection to the options button that opened the
        // panel and clear backDelegate.
        m.Hub.GoBackButton();
        Assert.True(m.OptionsAnim.GetBool("IsHidden"));
        Assert.True(m.TopPanel.GetBool("IsHidden"));
        Assert.False(m.CoreInterface.GetBool("IsHidden"));
        Assert.True(m.StartButton.interactable);
        Assert.False(m.ControlsTab.interactable);
        Assert.Equal(m.OptionsButton.gameObject, m.Events.currentSelectedGameObject);
        Assert.Null(m.Hub.backDelegate);

        // Exit, then No: nothing quits, the panel closes
        m.Hub.Exit(true);
        Assert.True(m.ConfirmationPanel.activeSelf);
        Assert.Equal(m.NoButton.gameObject, m.Events.currentSelectedGameObject);
        m.Hub.NoClick();
        Assert.False(m.ConfirmationPanel.activeSelf);
        Assert.False(Host.QuitRequested);
        // After No, selection returns to the start button.
        Assert.Equal(m.StartButton.gameObject, m.Events.currentSelectedGameObject);

        // Exit, then Yes: the quit is requested
        m.Hub.Exit(true);
        m.Hub.YesClick();
        Assert.True(Host.QuitRequested);
        NoErrors();
    }

    /// <summary>
    /// Opening the online screen sets the camera zooming, marks the shared setup for online play
    /// with editing disabled, and shows the online level and network panel.
    /// </summary>
    [Fact]
    public void OnlineZoomsTheCameraToTheLobbyThenHidesTheMenuLevel()
    {
        var m = BuildMenu();

        m.Hub.Online();
        Assert.Equal(camState.ZoomOutOnlinePositioning, m.Camera.CurrentCamState);
        Assert.True(GameSetupScript.Instance.PlayOnline);
        Assert.True(GameSetupScript.Instance.DisableEditButton);
        Assert.True(m.OnlineParent.activeSelf);
        Assert.False(m.NetworkAnim.GetBool("IsHidden"));
        Assert.Equal("Online Multiplayer", m.TopLocalize.Term);

        // the menu's level stays until the camera has reached the lobby view (1 s)
        Host.RunSeconds(0.5f);
        // At 0.5 s the camera is still travelling, so the menu level is still active.
        Assert.False(m.Camera.GetCamIsAtPosition());
        Assert.True(m.MainMenuParent.activeSelf);
        // 0.5 plus 0.6 is 1.1 s, past the 1 s travel, so the camera sits exactly on (30, 5, 0) and
        // the menu level is switched off.
        Host.RunSeconds(0.6f);
        Assert.True(m.Camera.GetCamIsAtPosition());
        Assert.Equal(m.OnlineCamPos.position, m.Camera.transform.position);
        Assert.False(m.MainMenuParent.activeSelf);
        NoErrors();
    }

    /// <summary>
    /// Gamepad UICancel on the options screen is blocked by a ranked online race and by the disable
    /// flag, and goes back once both are lifted.
    /// </summary>
    [Fact]
    public void GamepadCancelGoesBack_ButNotInARankedOnlineRace()
    {
        var m = BuildMenu();

        // a ranked online race: the menu ignores cancel
        m.Hub.Options();
        // With online mode and a ranked race set, a full press and release of UICancel leaves
        // options showing and backDelegate set.
        GameSetupScript.Instance.OnlineMode = true;
        GameSetupScript.Instance.RankedRace = true;
        ReInput.SetButton(0, "UICancel", true);
        Host.Frames(1);
        ReInput.SetButton(0, "UICancel", false);
        Host.Frames(1);
        Assert.False(m.OptionsAnim.GetBool("IsHidden"));
        Assert.NotNull(m.Hub.backDelegate);

        // back click disabled: cancel does nothing either
        GameSetupScript.Instance.OnlineMode = false;
        // Online mode is cleared first, so only the disable flag can be what blocks cancel here.
        m.Hub.SetDisableBackClick(true);
        ReInput.SetButton(0, "UICancel", true);
        Host.Frames(1);
        ReInput.SetButton(0, "UICancel", false);
        Host.Frames(1);
        Assert.False(m.OptionsAnim.GetBool("IsHidden"));

        // With both blocks lifted the press alone, before any release, is enough: one frame later
        // options are hidden, the core interface shows and selection is back on the options
        // button.
        m.Hub.SetDisableBackClick(false);
        ReInput.SetButton(0, "UICancel", true);
        Host.Frames(1);
        Assert.True(m.OptionsAnim.GetBool("IsHidden"));
        Assert.False(m.CoreInterface.GetBool("IsHidden"));
        Assert.Equal(m.OptionsButton.gameObject, m.Events.currentSelectedGameObject);
        NoErrors();
    }

    /// <summary>
    /// The right shoulder button walks the option tabs along their right links and stops at the
    /// last one.
    /// </summary>
    [Fact]
    public void ShoulderButtonMovesBetweenOptionTabs()
    {
        var m = BuildMenu();
        m.Hub.Options();
        Host.Frames(1);

        // One frame of UITabRight moves along the controls tab's selectOnRight; after release, two
        // frames pass before both the static ActiveSelectable and the event system must show the
        // video tab.
        ReInput.SetButton(0, "UITabRight", true);
        Host.Frames(1);
        ReInput.SetButton(0, "UITabRight", false);
        Host.Frames(2);
        Assert.Equal(m.VideoTab.gameObject, TabMoveShoulders.ActiveSelectable);
        Assert.Equal(m.VideoTab.gameObject, m.Events.currentSelectedGameObject);

        // the video tab has no right neighbour: another press stays there
        ReInput.SetButton(0, "UITabRight", true);
        Host.Frames(1);
        Assert.Equal(m.VideoTab.gameObject, TabMoveShoulders.ActiveSelectable);
        NoErrors();
    }

    /// <summary>
    /// Hiding the interface with options open, then showing the basic interface again.
    /// </summary>
    [Fact]
    public void HidingTheInterfaceLeavesAnOpenPanelAndShowingItBringsBackTheMainMenu()
    {
        var m = BuildMenu();
        m.Hub.Options();

        // Hiding drops the open panel entirely: options, core interface and player details hide,
        // backDelegate clears and the menu type reports MainMenu.
        m.Hub.HideInterface();
        Assert.True(m.OptionsAnim.GetBool("IsHidden"));
        Assert.True(m.CoreInterface.GetBool("IsHidden"));
        Assert.True(m.PlayerDetails.GetBool("IsHidden"));
        Assert.Null(m.Hub.backDelegate);
        Assert.Equal(MainMenuScreenBehaviour.MenuType.MainMenu, m.Hub.GetCurrentMenuType());

        // Showing the basic interface restores the core and player details panels and selects
        // Start, not the options button that Back would return to.
        m.Hub.ShowBasicInterface();
        Assert.False(m.CoreInterface.GetBool("IsHidden"));
        Assert.False(m.PlayerDetails.GetBool("IsHidden"));
        Assert.True(m.StartButton.interactable);
        Assert.Equal(m.StartButton.gameObject, m.Events.currentSelectedGameObject);
        NoErrors();
    }

    /// <summary>
    /// Selecting a row deep in the hangar list scrolls it into view and links the back and preview
    /// buttons up to it.
    /// </summary>
    [Fact]
    public void HangarListScrollsTheSelectedItemIntoViewAndBackLeadsUpToIt()
    {
        var m = BuildMenu();
        Button item = null, back = null, preview = null;
        ScrollRect scroll = null;
        Host.Build(() =>
        {
            // The view is 300 tall over 1000 tall content, so 700 units can scroll; normalized y 1
            // starts it at the top.
            var panel = new GameObject("CustomizationContentPanel", typeof(RectTransform));
            scroll = panel.AddComponent<ScrollRect>();
            scroll.viewport = new GameObject("Viewport", typeof(RectTransform)).GetComponent<RectTransform>();
            scroll.viewport.SetParent(panel.transform);
            scroll.viewport.sizeDelta = new Vector2(400, 300);
            scroll.content = new GameObject("Content", typeof(RectTransform)).GetComponent<RectTransform>();
            scroll.content.SetParent(scroll.viewport);
            scroll.content.sizeDelta = new Vector2(400, 1000);
            scroll.normalizedPosition = new Vector2(0, 1);
            Host.SetField(panel.AddComponent<EventSensitiveHangarScroll>(), "_itemManagerGameObject", new GameObject("ItemManager"));
            // Neither button is linked to the item here; both must end with the item as their up
            // neighbour.
            back = NewButton("CostomizationBackButton");
            preview = NewButton("CostomizationPreviewButton");
            item = new GameObject("ItemButton", typeof(RectTransform)).AddComponent<Button>();
            item.transform.SetParent(scroll.content);
            // The row sits 800 units down the content, outside the 300 unit view at the start.
            item.transform.localPosition = new Vector3(0, -800, 0);
            var nav = item.navigation;
            nav.selectOnDown = back;
            item.navigation = nav;
            item.gameObject.AddComponent<ItemButtonToBackHandler>();
        });
        Host.Frames(1);

        item.Select();   // the gamepad moved down the list to the last row
        Host.Frames(1);
        // Normalized y runs from 1 at the top to 0 at the bottom, so 0.2 has 0.8 of the 700
        // scrollable units, 560, scrolled past.
        Assert.Equal(0.2f, scroll.normalizedPosition.y, 3);
        // Selecting the row also sets the back and preview buttons' up links, so moving up from
        // either returns to the row.
        Assert.Equal(item, back.navigation.selectOnUp);
        Assert.Equal(item, preview.navigation.selectOnUp);
        NoErrors();
    }

    // the smaller helpers of the menu's screens, driven by the gamepad, the pointer and the selection
    [Fact]
    public void NavigationHelpersMoveTheSelectionChangeValuesShowTipsAndRunTheCloseups()
    {
        // The smaller menu helpers in one sequence: trigger tabs, return button, value updater,
        // input field navigation, scroll, tooltips, ship button greying and flashing, close-up
        // cameras and both message boxes.
        var m = BuildMenu();
        Button tabA = null, tabB = null, valueButton = null, field = null, fieldRight = null, flash = null, returnButton = null;
        Button boxLeft = null, boxRight = null, item = null;
        GameObject tipPanel = null, boxGo = null;
        Localize tipLocalize = null;
        ScrollRect scroll = null;
        Canvas menuCanvas = null;
        Camera closeupCam = null;
        PlayableDirector closeupTimeline = null;
        Cinemachine.CinemachineVirtualCamera trailerCam = null;
        // Counts how often the value updater's increase event fires.
        int increased = 0;
        // Sets a right neighbour by copying the Navigation struct and assigning it back.
        void Right(Selectable a, Selectable b) { var n = a.navigation; n.selectOnRight = b; a.navigation = n; }
        Host.Build(() =>
        {
            tabA = NewButton("ConfigTab"); tabB = NewButton("AppearanceTab"); Right(tabA, tabB);
            // Only tabA carries the trigger helper; tabB, its right neighbour, is where
            // RightTrigger should move.
            tabA.gameObject.AddComponent<TabMoveTrigger>();
            valueButton = NewButton("LevelImage");
            var updater = valueButton.gameObject.AddComponent<SelectableValueUpdater>();
            // Both events are created explicitly, and only increases are counted.
            updater.IncreaseEvent = new UnityEngine.Events.UnityEvent(); updater.DecreaseEvent = new UnityEngine.Events.UnityEvent();
            updater.IncreaseEvent.AddListener(() => increased++);
            field = NewButton("NameField"); fieldRight = NewButton("OkButton"); Right(field, fieldRight);
            field.gameObject.AddComponent<InputFieldNavigation>();
            // One tooltip panel and text are shared by two items, so the second item's tip
            // replaces the first's on the same panel.
            tipPanel = new GameObject("ToolTipPanel"); tipPanel.SetActive(false);
            var tipText = new GameObject("ToolTipText").AddComponent<TextMeshProUGUI>();
            tipLocalize = tipText.gameObject.AddComponent<Localize>();
            var tip = NewButton("BoostItem").gameObject.AddComponent<ShowToolTip>();
            Host.SetField(tip, "_toolTipPanel", tipPanel); Host.SetField(tip, "_toolTipTextObject", tipText); Host.SetField(tip, "_toolTipText", "Tip_Boost");
            var nextTip = NewButton("ShieldItem").gameObject.AddComponent<ShowToolTip>();
            Host.SetField(nextTip, "_toolTipPanel", tipPanel); Host.SetField(nextTip, "_toolTipTextObject", tipText); Host.SetField(nextTip, "_toolTipText", "Tip_Shield");
            flash = NewButton("ShipButton"); flash.gameObject.AddComponent<Image>(); flash.gameObject.AddComponent<ShipUIButtonBehaviour>();
            // HideMouse must hide the cursor within the first frame.
            new GameObject("HideMouse").AddComponent<HideMouse>();
            returnButton = NewButton("ReturnButton"); returnButton.gameObject.AddComponent<ReturnToActiveButton>();
            var panel = new GameObject("ScrollPanel", typeof(RectTransform));
            scroll = panel.AddComponent<ScrollRect>();
            scroll.viewport = new GameObject("Viewport", typeof(RectTransform)).GetComponent<RectTransform>();
            scroll.viewport.SetParent(panel.transform); scroll.viewport.sizeDelta = new Vector2(400, 300);
            scroll.content = new GameObject("Content", typeof(RectTransform)).GetComponent<RectTransform>();
            scroll.content.SetParent(scroll.viewport); scroll.content.sizeDelta = new Vector2(400, 1000);
            scroll.normalizedPosition = new Vector2(0, 1);
            // The same scroll geometry as the hangar test, here with the plain event-sensitive
            // scroll rect.
            panel.AddComponent<EventSensitiveScrollRect>();
            item = new GameObject("Row", typeof(RectTransform)).AddComponent<Button>();
            item.transform.SetParent(scroll.content); item.transform.localPosition = new Vector3(0, -800, 0);
            menuCanvas = new GameObject("MenuCanvas").AddComponent<Canvas>();
            // The blender gets the canvas to disable and has the close-up timeline and camera as
            // children; the trailer virtual camera starts disabled.
            var blender = new GameObject("CloseupBlender").AddComponent<CameraMenuCloseupBlender>();
            blender._canvasToDisable = menuCanvas;
            closeupTimeline = new GameObject("CloseupTimeline").AddComponent<PlayableDirector>(); closeupTimeline.transform.SetParent(blender.transform);
            closeupCam = new GameObject("CloseupCam").AddComponent<Camera>(); closeupCam.transform.SetParent(blender.transform);
            trailerCam = new GameObject("TrailerCam").AddComponent<Cinemachine.CinemachineVirtualCamera>(); trailerCam.enabled = false;
            trailerCam.gameObject.AddComponent<TrailerCinemachineOld>();
            boxGo = new GameObject("MessageBox");
            // Each message box button carries a Text, where the button label is read.
            boxLeft = NewButton("Left", boxGo.transform); boxLeft.gameObject.AddComponent<Text>();
            boxRight = NewButton("Right", boxGo.transform); boxRight.gameObject.AddComponent<Text>();
            var box = boxGo.AddComponent<MessageBox>();
            Host.SetField(box, "_leftBtn", boxLeft); Host.SetField(box, "_rightBtn", boxRight);
            Host.SetField(box, "_headerText", new GameObject("Header").AddComponent<Text>()); Host.SetField(box, "_bodyText", new GameObject("Body").AddComponent<Text>());
        });
        TabMoveTrigger.ActiveSelectable = tabA.gameObject;   // as ItemManager sets it, with the tab selected
        tabA.Select();
        Host.Frames(1);
        Assert.False(Cursor.visible);
        // The close-up camera starts disabled until Drift is pressed.
        Assert.False(closeupCam.enabled);

        // Press holds a button for one frame and releases it for one; Stick sets the horizontal
        // axis and lets one frame pass, so each pair of Stick calls is one push and release.
        void Press(string action) { ReInput.SetButton(0, action, true); Host.Frames(1); ReInput.SetButton(0, action, false); Host.Frames(1); }
        void Stick(float x) { ReInput.SetAxis(0, "UIHorizontal", x); Host.Frames(1); }
        // RightTrigger moves from the active tab to its right neighbour, updating both the static
        // ActiveSelectable and the selection.
        Press("RightTrigger");
        Assert.Equal(tabB.gameObject, TabMoveTrigger.ActiveSelectable);
        Assert.Equal(tabB.gameObject, m.Events.currentSelectedGameObject);

        // the return button goes back to what was selected before it
        returnButton.Select(); Host.Frames(1);
        returnButton.GetComponent<ReturnToActiveButton>().activatePreviousActive();
        Assert.Equal(tabB.gameObject, m.Events.currentSelectedGameObject);

        valueButton.Select(); Host.Frames(1);
        // A half push then release counts once: increased goes from 0 to 1.
        Stick(0.5f); Stick(0f);
        Assert.Equal(1, increased);
        Stick(1f); Stick(0f); Stick(1f); Stick(0f);   // a d-pad's full presses count each time too
        // Two full pushes, each released, add two, for 3.
        Assert.Equal(3, increased);

        // an input field passes the stick on once the stick was released on it
        field.Select(); Host.Frames(1);
        // The first push after selecting stays on the field, because the stick was not yet
        // released there; after release the next push moves right to the OK button.
        Stick(0.5f); Assert.Equal(field.gameObject, m.Events.currentSelectedGameObject);
        Stick(0f); Stick(0.5f); Stick(0f);
        Assert.Equal(fieldRight.gameObject, m.Events.currentSelectedGameObject);
        field.Select(); Host.Frames(1);
        Stick(1f); Stick(0f); Stick(1f);                // and so does a d-pad's
        Assert.Equal(fieldRight.gameObject, m.Events.currentSelectedGameObject);

        // The scroll rect is sent OnUpdateSelected directly with the row selected, and settles at
        // the same 0.2 as the hangar list with the same geometry.
        item.Select();
        ((IUpdateSelectedHandler)scroll.GetComponent<EventSensitiveScrollRect>()).OnUpdateSelected(new BaseEventData(m.Events));
        Assert.Equal(0.2f, scroll.normalizedPosition.y, 3);

        // the tooltip shows after 2 s of hovering and goes 2 s after leaving
        var tipper = GameObject.Find("BoostItem").GetComponent<ShowToolTip>();
        // Hovering 2.1 s passes the 2 s delay, so the panel shows with the boost term.
        tipper.OnPointerEnter(new PointerEventData(m.Events));
        Host.RunSeconds(2.1f);
        Assert.True(tipPanel.activeSelf);
        Assert.Equal("Tip_Boost", tipLocalize.Term);
        tipper.OnPointerExit(new PointerEventData(m.Events));
        var nextTipper = GameObject.Find("ShieldItem").GetComponent<ShowToolTip>();
        nextTipper.OnPointerEnter(new PointerEventData(m.Events));   // on to the next item: its tip shows at once and stays
        Host.RunSeconds(2.1f);
        Assert.True(tipPanel.activeSelf);
        Assert.Equal("Tip_Shield", tipLocalize.Term);
        // After leaving the second item the panel is still up at 1.5 s and gone by 2.1 s, either
        // side of the 2 s delay.
        nextTipper.OnPointerExit(new PointerEventData(m.Events));
        Host.RunSeconds(1.5f);
        Assert.True(tipPanel.activeSelf);
        Host.RunSeconds(0.6f);
        Assert.False(tipPanel.activeSelf);

        var ship = flash.GetComponent<ShipUIButtonBehaviour>();
        ship.SetGreyedOut();
        // Greyed out, the image alpha is 100 of 255, about 0.392; once flashing starts, 0.25 s
        // brings it to 0.
        Assert.Equal(100f / 255f, flash.GetComponent<Image>().color.a, 3);
        ship.StartFlashing(); Host.RunSeconds(0.25f);
        Assert.Equal(0f, flash.GetComponent<Image>().color.a);

        // Drift starts the close-up and the trailer camera
        Press("Drift");
        Assert.False(menuCanvas.enabled);
        Assert.True(closeupCam.enabled);
        Assert.True(trailerCam.enabled);

        var msg = boxGo.GetComponent<MessageBox>();
        bool okClicked = false;
        // With OkCancel the left button's text is Ok, and a right click runs the first callback
        // and deactivates the box.
        msg.ShowMsgBox(MessageBoxType.OkCancel, "Body", () => okClicked = true, null, "Header");
        Assert.Equal("Ok", boxLeft.GetComponent<Text>().text);
        msg.ClickRightBtn();
        Assert.True(okClicked);
        Assert.False(boxGo.activeSelf);

        // the message box of the _Game scripts takes the selection and goes on OK
        Button ok = null; MessageBoxScript script = null;
        Host.Build(() =>
        {
            var go = new GameObject("MessageBoxScript");
            ok = NewButton("OkButton", go.transform);
            Host.SetField(go.AddComponent<MessageBoxScript>(), "_okButton", ok);
            script = go.GetComponent<MessageBoxScript>();
        });
        // Right after building, the script has already selected its OK button.
        Assert.Equal(ok.gameObject, m.Events.currentSelectedGameObject);
        script.OkButtonClick(); Host.Frames(1);
        // Unity's overloaded equality reports a destroyed object as null, so this checks that OK
        // destroyed the script within the frame.
        Assert.True(script == null);
        NoErrors();
    }

    /// <summary>
    /// Clicking social buttons 0, 3 and 7 opens exactly two pages, in order, so one of the three
    /// indices opens nothing, and the window must end up out of full screen.
    /// </summary>
    [Fact]
    public void SocialButtonsOpenTheirPages()
    {
        var m = BuildMenu();
        m.Hub.ClickSocialButton(0);
        m.Hub.ClickSocialButton(3);
        m.Hub.ClickSocialButton(7);
        Assert.Equal(new[] { "https://store.example/app/racer/", "https://www.video.example/channel/racer" }, Host.OpenedUrls);
        Assert.False(Screen.fullScreen);
        NoErrors();
    }
}

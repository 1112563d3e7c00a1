// Jobs: controls, controllers and the game's language: joysticks assigned and shown, keyboard layout/vibration, I2 language.
using System;
using System.IO;
using System.Linq;
using I2.Loc;
using Rewired;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ControlsLanguageTests : WorldTest
{
    /// <summary>
    /// The two GUIDs become AssignJoystics' supported list in BuildControls. The tests connect
    /// joysticks with these GUIDs to see them assigned, and one with Guid.NewGuid() to see it
    /// turned away.
    /// </summary>
    static readonly Guid XboxGuid = new Guid("19002688-7406-4f4a-8340-8d25335406c8");
    static readonly Guid Ps4Guid = new Guid("cd9718bf-a87a-44bc-8716-60a0def28a9f");

    /// <summary>
    /// Holds the panel's widgets and the switcher's sprites and text objects. A test can then read
    /// the captions and compare the picture's sprite by reference after each input change.
    /// </summary>
    sealed class Options
    {
        public InputControls Controls;
        public TextMeshProUGUI[] PlayerTexts;
        public TextMeshProUGUI Layout;
        public Toggle Vibration;
        public Image Picture;
        public Sprite Xbox, Ps4, Qwerty, Azerty;
        public GameObject XboxText, PsText, KeyboardText;
    }

    /// <summary>
    /// Returns the T already on the new object (a Transform, for example) or adds one. SetParent
    /// with false keeps the local position, rotation and scale rather than the world ones.
    /// </summary>
    static T Make<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    // the splash scene's persistent GameSetupScript and GamesparksManager, then the menu scene as the active one
    static void StartInMenu()
    {
        Host.Build(() =>
        {
            var setup = Scenes.BuildPersistentObjects();
        });
        // SceneManager.LoadScene finishes on the following frame, so one frame runs before
        // anything is built into the menu scene.
        SceneManager.LoadScene("MenuScene");
        Host.Frames(1);
    }

    // Rewired's input manager data: per player the keyboard maps of both layouts (0 Qwerty, 2 Azerty) and the UI map (category 1)
    static void LoadKeyboardMaps()
    {
        // Four players, 0 to 3, match the four controller captions. With both layouts loaded,
        // MapEnabled can compare each player's Qwerty map (layout 0) with its Azerty map (layout
        // 2).
        for (int p = 0; p < 4; p++)
        {
            var maps = ReInput.players.GetPlayer(p).controllers.maps;
            maps.LoadMap(ControllerType.Keyboard, 0, 0, 0);
            maps.LoadMap(ControllerType.Keyboard, 0, 0, 2);
            maps.LoadMap(ControllerType.Keyboard, 0, 1, 0);
        }
    }

    static bool MapEnabled(int player, int layout)
    {
        // Single throws when the player has no category 0 keyboard map with that layout, or more
        // than one, so LoadKeyboardMaps must have run exactly once. MapEnabled(0, 2) reads player
        // 0's Azerty map.
        return ReInput.players.GetPlayer(player).controllers.maps.GetAllMaps(ControllerType.Keyboard).Single(m => m.categoryId == 0 && m.layoutId == layout).enabled;
    }

    // the input manager (joystick assignment and controller names) and the options' controls panel with the controller picture
    static Options BuildControls()
    {
        // The maps exist before the input manager and the panel are built, so the enabled state
        // the tests read after the first frame is that of these maps.
        LoadKeyboardMaps();
        var o = new Options
        {
            Xbox = new Sprite(), Ps4 = new Sprite(),
            Qwerty = new Sprite(), Azerty = new Sprite()
        };
        Host.Build(() =>
        {
            var assign = Make<AssignJoystics>("InputManager");
            // The GUIDs are stored as strings in a list. A joystick whose GUID is not in the list
            // is expected to stay unassigned.
            Host.SetField(assign, "_supportedGuids", new[] { XboxGuid.ToString(), Ps4Guid.ToString() }.ToList());
            assign.gameObject.AddComponent<GameInputManager>();

            o.Controls = Make<InputControls>("ControlsPanel");
            o.PlayerTexts = Enumerable.Range(1, 4).Select(i => Make<TextMeshProUGUI>("Player" + i)).ToArray();
            // The panel's fields are numbered from 1, so PlayerTexts[0] goes into
            // _plr1CurrentControllerText and PlayerTexts[3] into _plr4CurrentControllerText.
            for (int i = 0; i < 4; i++) Host.SetField(o.Controls, "_plr" + (i + 1) + "CurrentControllerText", o.PlayerTexts[i]);
            o.Layout = Make<TextMeshProUGUI>("KeyboardLayout");
            o.Vibration = Make<Toggle>("Vibration");
            Host.SetField(o.Controls, "_currentKeyboardLayout", o.Layout);
            Host.SetField(o.Controls, "_prevButtonKeyboard", Make<Button>("Prev"));
            Host.SetField(o.Controls, "_nextButtonKeyboard", Make<Button>("Next"));
            Host.SetField(o.Controls, "_currentVibration", o.Vibration);

            var switcher = Make<ControllerImageSwitcher>("ControllerPicture");
            o.Picture = switcher.gameObject.AddComponent<Image>();
            o.XboxText = new GameObject("XboxText");
            o.PsText = new GameObject("PsText");
            o.KeyboardText = new GameObject("KeyboardText");
            // Each private field of ControllerImageSwitcher is paired with the object set into it.
            // The same references stay in o for the assertions.
            var fields = new (string, object)[]
            {
                ("_targetImage", o.Picture), ("_xBoxControllerImage", o.Xbox), ("_ps4ControllerImage", o.Ps4), ("_keyboardImageQwerty", o.Qwerty),
                ("_keyboardImageAzerty", o.Azerty), ("_xboxText", o.XboxText), ("_psText", o.PsText), ("_keyboardText", o.KeyboardText)
            };
            foreach (var (field, value) in fields) Host.SetField(switcher, field, value);
        });
        // One frame runs after the build. The first test expects the starting captions and the
        // Qwerty picture to be in place by then.
        Host.Frames(1);
        return o;
    }

    static string[] Shown(Options o)
    {
        // Captions in player order, where index 0 is player 1.
        return o.PlayerTexts.Select(t => t.text).ToArray();
    }

    /// <summary>
    /// Two supported joysticks go to players 0 and 1 in the order they connect, which moves the
    /// keyboard to player 2. When player 0's joystick leaves, player 0 is expected back on the
    /// keyboard with its layout 0 map enabled and the keyboard picture shown, while player 1 keeps
    /// its joystick.
    /// </summary>
    [Fact]
    public void TwoJoysticksAreAssignedNamedAndShownAndADisconnectIsTold()
    {
        StartInMenu();
        Options o = BuildControls();
        Assert.Equal(new[] { "Keyboard", "-", "-", "-" }, Shown(o));
        Assert.Same(o.Qwerty, o.Picture.sprite);

        Joystick xbox = ReInput.ConnectJoystick("Xbox One For Windows", XboxGuid);
        Joystick ps4 = ReInput.ConnectJoystick("Wireless Controller", Ps4Guid);

        Assert.Equal(new[] { xbox }, ReInput.players.GetPlayer(0).controllers.Joysticks);
        Assert.Equal(new[] { ps4 }, ReInput.players.GetPlayer(1).controllers.Joysticks);
        Assert.Equal(new[] { "Xbox One For Windows", "Wireless Controller", "Keyboard", "-" }, Shown(o));
        // Only player 2, who now has the keyboard, is expected to have the layout 0 map enabled.
        Assert.Equal((false, false, true), (MapEnabled(0, 0), MapEnabled(1, 0), MapEnabled(2, 0)));
        Assert.Same(o.Xbox, o.Picture.sprite);
        Assert.Equal((true, false, false), (o.XboxText.activeSelf, o.PsText.activeSelf, o.KeyboardText.activeSelf));

        ReInput.DisconnectJoystick(xbox.id);

        // Player 2 is expected to keep showing Keyboard, so after the disconnect two captions read
        // Keyboard.
        Assert.Equal(new[] { "Keyboard", "Wireless Controller", "Keyboard", "-" }, Shown(o));
        Assert.True(MapEnabled(0, 0));
        Assert.Same(o.Qwerty, o.Picture.sprite);
        Assert.Equal((false, false, true), (o.XboxText.activeSelf, o.PsText.activeSelf, o.KeyboardText.activeSelf));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AJoystickOfAnUnsupportedKindIsNotAssigned()
    {
        StartInMenu();
        Options o = BuildControls();

        // A fresh GUID is never in the supported list.
        ReInput.ConnectJoystick("Generic USB Joystick", Guid.NewGuid());

        Assert.Equal(0, ReInput.players.GetPlayer(0).controllers.joystickCount);
        Assert.Equal(new[] { "Keyboard", "-", "-", "-" }, Shown(o));
        Assert.Same(o.Qwerty, o.Picture.sprite);
    }

    [Fact]
    public void TheKeyboardLayoutAndVibrationChosenAreSavedCarriedAndReachTheInputMaps()
    {
        StartInMenu();
        Options o = BuildControls();
        Assert.Equal("Qwerty", o.Layout.text);
        Assert.Equal((true, false), (MapEnabled(0, 0), MapEnabled(0, 2)));

        // The pref holds 1 for Azerty, while the map now enabled has layout id 2. The saved number
        // and the Rewired layout id are therefore different values.
        o.Controls.NextKeybLayout();

        Assert.Equal("Azerty", o.Layout.text);
        Assert.Equal(1, PlayerPrefs.GetInt("KeyboardLayout"));
        Assert.Equal(GameInputManager.KeyboardLayouts.Azerty, GameSetupScript.Instance.CurrentKeyboardLayout);
        Assert.Same(o.Azerty, o.Picture.sprite);
        Assert.Equal((false, true), (MapEnabled(0, 0), MapEnabled(0, 2)));

        // The toggle is switched off before ToggleVibration is called. The test then expects 0
        // saved under "Vibration" and DisableVibration set.
        o.Vibration.isOn = false;
        o.Controls.ToggleVibration();
        Assert.Equal(0, PlayerPrefs.GetInt("Vibration"));
        Assert.True(GameSetupScript.Instance.DisableVibration);
        Assert.Empty(Host.Errors);
    }

    // the language dropdown of the options, its caption showing the language in that language's font
    static (TMP_Dropdown, TextMeshProUGUI) BuildLanguageDropdown(TMP_FontAsset english, TMP_FontAsset japanese)
    {
        // The list order sets the dropdown indices: 0 is English and 1 is Japanese, so
        // dropdown.value = 1 picks Japanese. The caption is a child carrying SetFontByLanguage and
        // becomes the dropdown's captionText, so its text and font can be checked.
        TMP_Dropdown dropdown = null;
        TextMeshProUGUI caption = null;
        Host.Build(() =>
        {
            dropdown = Make<TMP_Dropdown>("LanguageDropdown");
            dropdown.gameObject.AddComponent<SetLanguageDropdownTmp>().languages = new[]
            {
                new SetLanguageDropdownTmp.Language { DisplayLanguage = "English", LocalizeLanguage = "English", Font = english },
                new SetLanguageDropdownTmp.Language { DisplayLanguage = "日本語", LocalizeLanguage = "Japanese", Font = japanese }
            }.ToList();
            caption = Make<TextMeshProUGUI>("Label", dropdown.transform);
            caption.gameObject.AddComponent<SetFontByLanguage>();
            dropdown.captionText = caption;
        });
        return (dropdown, caption);
    }

    [Fact]
    public void ALanguagePickedInTheDropdownIsCurrentSavedAndTheNextStartIsInIt()
    {
        // A new folder name per run is handed to ANTIGRAV_PERSISTENT. The finally block clears the
        // variable and deletes the folder.
        string saved = Path.Combine(Path.GetTempPath(), "antigrav-language-" + Guid.NewGuid());
        Environment.SetEnvironmentVariable("ANTIGRAV_PERSISTENT", saved);
        try
        {
            var english = ScriptableObject.CreateInstance<TMP_FontAsset>();
            var japanese = ScriptableObject.CreateInstance<TMP_FontAsset>();
            // The second start repeats these same steps, so the two starts differ only in what the
            // first one saved.
            Host.NewWorld();
            Host.SetBuildScenes(Scenes.BuildList());
            LocalizationManager.SetLanguages("English", "Japanese");
            StartInMenu();
            var (dropdown, caption) = BuildLanguageDropdown(english, japanese);
            // One more frame runs after the dropdown is built. The assertions below expect the
            // starting language to be shown by then.
            Host.Frames(1);
            Assert.Equal(("English", "English"), (LocalizationManager.CurrentLanguage, caption.text));
            Assert.Same(english, caption.font);

            // Setting value selects index 1. The test expects the current language, the "I2
            // Language" pref and the caption all to follow.
            dropdown.value = 1;

            Assert.Equal("Japanese", LocalizationManager.CurrentLanguage);
            Assert.Equal("Japanese", PlayerPrefs.GetString("I2 Language"));
            Assert.Equal("日本語", caption.text);
            // The game is quit before the second world is made, as a player ends the game before
            // starting it again.
            Application.Quit();

            // the next start of the game
            Host.NewWorld();
            Host.SetBuildScenes(Scenes.BuildList());
            LocalizationManager.SetLanguages("English", "Japanese");
            StartInMenu();
            (dropdown, caption) = BuildLanguageDropdown(english, japanese);
            Host.Frames(1);

            // On the next start the saved language is expected to be current again, with the
            // dropdown back at index 1 and the caption in the japanese font asset.
            Assert.Equal("Japanese", LocalizationManager.CurrentLanguage);
            Assert.Equal(1, dropdown.value);
            Assert.Equal("日本語", caption.text);
            Assert.Same(japanese, caption.font);
            Assert.Empty(Host.Errors);
        }
        finally
        {
            Environment.SetEnvironmentVariable("ANTIGRAV_PERSISTENT", null);
            // A fresh world after clearing the variable keeps later tests out of this one's world.
            // The folder may not exist if nothing was written, hence the Exists check.
            Host.NewWorld();
            if (Directory.Exists(saved)) Directory.Delete(saved, true);
        }
    }
}

// Jobs: the options screen (OptionsMenuSubpanelSelection) and its graphics (GraphicsOptionsSubPanel, SetGraphicsSettings), sound (SoundOptionsSubPanel, AudioManager) and gameplay (GamePlayOptionsSubPanel, ItemInputBotNameControl) sub-panels.
using System;
using System.IO;
using System.Linq;
using FMODUnity;
using I2.Loc;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class OptionsTests : WorldTest
{
    /// <summary>
    /// The menu music event. BuildOptions pairs it with MenuScene in the AudioManager's scene list,
    /// and the sound test looks for its last instance.
    /// </summary>
    const string MenuMusic = "event:/Music/Menu";

    /// <summary>
    /// Holds the references BuildOptions creates, so the tests can reach panels and buttons without
    /// searching the hierarchy.
    /// </summary>
    sealed class Options
    {
        public OptionsMenuSubpanelSelection Selection;
        public GameObject Controls, Video, Audio, Gameplay;
        public Button VideoTab;
        public GraphicsOptionsSubPanel Graphics;
        public SoundOptionsSubPanel Sound;
        public GamePlayOptionsSubPanel GamePlay;
        public GameObject ConfirmPanel;
        public Button ApplyButton;
    }

    // the game logs errors of its own (e.g. the resolution list index); no exception may escape
    static void NoExceptions() { Assert.DoesNotContain(Host.Errors, e => e.StartsWith("Exception")); }

    /// <summary>
    /// Creates a named child of the parent. The tests later find rows by these names through Row
    /// and Bot.
    /// </summary>
    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    // a row of the options: a drop-down in its ItemDropDownOptionsControl, its change wired to the panel as in the scene
    static GameObject DropRow(GameObject panel, string name, UnityAction changed, params string[] options)
    {
        var row = Child(panel, name);
        var dropdown = row.AddComponent<TMP_Dropdown>();
        foreach (string o in options) dropdown.options.Add(new TMP_Dropdown.OptionData(o));
        Host.SetField(row.AddComponent<ItemDropDownOptionsControl>(), "_dropdown", dropdown);
        // The listener ignores the new value and calls the panel's change method. Setting a
        // drop-down's value in a test therefore runs the panel at once.
        dropdown.onValueChanged.AddListener(_ => changed());
        return row;
    }

    static GameObject ToggleRow(GameObject panel, string name, UnityAction changed, bool on = true)
    {
        var row = Child(panel, name);
        var toggle = row.AddComponent<Toggle>();
        // Toggles start on unless told otherwise. The challenge test relies on both notification
        // toggles starting on.
        toggle.isOn = on;
        Host.SetField(row.AddComponent<ItemToggleOptionsControl>(), "_toggle", toggle);
        toggle.onValueChanged.AddListener(_ => changed());
        return row;
    }

    static GameObject SliderRow(GameObject panel, string name, UnityAction changed)
    {
        var row = Child(panel, name);
        var slider = row.AddComponent<Slider>();
        // A 0 to 10 whole-number slider. The sound test expects a value of 4 to become a volume of
        // 0.4.
        slider.maxValue = 10;
        slider.wholeNumbers = true;
        var control = row.AddComponent<ItemSliderOptionControl>();
        Host.SetField(control, "_mainSlider", slider);
        control._valueText = Child(row, "Value").AddComponent<TextMeshProUGUI>();
        slider.onValueChanged.AddListener(_ => changed());
        return row;
    }

    static TMP_Dropdown Drop(GameObject row) { return row.GetComponent<TMP_Dropdown>(); }
    static Toggle Tog(GameObject row) { return row.GetComponent<Toggle>(); }

    static GameSetupScript NewSetup()
    {
        var setup = Scenes.BuildPersistentObjects();
        return setup;
    }

    static Options BuildOptions()
    {
        // The menu scene is loaded and given one frame before the options are built, so the
        // objects belong to MenuScene, the scene the AudioManager has music for.
        SceneManager.LoadScene("MenuScene");
        Host.Frames(1);
        var o = new Options();
        Host.Build(() =>
        {
            NewSetup();
            var audio = new GameObject("AudioManager").AddComponent<AudioManager>();
            // Adds the MenuScene/menu music pair to the AudioManager's private list and sets the
            // two countdown voice events. The first announcer plays Countdown_01 in the sound
            // test.
            Host.GetField<System.Collections.Generic.List<SceneSoundPair>>(audio, "_soundsScenePairs").Add(new SceneSoundPair { SceneName = "MenuScene", Sound = MenuMusic });
            Host.SetField(audio, "_StartSequenceSound_01", "event:/VO/Countdown_01");
            Host.SetField(audio, "_StartSequenceSound_02", "event:/VO/Countdown_02");
            new GameObject("EventSystem").AddComponent<EventSystem>();

            var panel = new GameObject("OptionsPanel");
            o.Selection = panel.AddComponent<OptionsMenuSubpanelSelection>();
            o.Controls = Child(panel, "ControlsSubPanel");
            o.Video = Child(panel, "VideoSubPanel");
            o.Audio = Child(panel, "AudioSubPanel");
            o.Gameplay = Child(panel, "GamePlaySubPanel");
            Host.SetField(o.Selection, "_controllsSubPanel", o.Controls);
            Host.SetField(o.Selection, "_videoSubPanel", o.Video);
            Host.SetField(o.Selection, "_audioSubPanel", o.Audio);
            Host.SetField(o.Selection, "_gamePlaySubPanel", o.Gameplay);
            Host.SetField(o.Selection, "_cameraSubPanel", Child(panel, "CameraSubPanel"));
            foreach (string f in new[] { "_audioButton", "_videoButton", "_controllsButton", "_cameraButton", "_gamePlayButton", "_backButton" })
                Host.SetField(o.Selection, f, Child(panel, f).AddComponent<Button>());
            o.VideoTab = Host.GetField<Button>(o.Selection, "_videoButton");

            // video
            var g = o.Graphics = o.Video.AddComponent<GraphicsOptionsSubPanel>();
            // Every video row calls ChangeGraphicValues when it changes. The graphics panel reads
            // all rows again from there.
            UnityAction gc = g.ChangeGraphicValues;
            Host.SetField(g, "_resolutionObject", DropRow(o.Video, "Resolution", gc));
            Host.SetField(g, "_fullScreenModeObject", ToggleRow(o.Video, "FullScreen", gc));
            var quality = DropRow(o.Video, "Quality", gc);
            Host.SetField(g, "_qualitySettingObject", quality);
            // The quality row's drop-down is also given to the panel directly. No options are
            // added to it here.
            Host.SetField(g, "_dropDownQualityButton", Drop(quality));
            Host.SetField(g, "_antiAliasingSettingObject", ToggleRow(o.Video, "AntiAliasing", gc));
            Host.SetField(g, "_textureQualitySettingObject", DropRow(o.Video, "Textures", gc, "Full", "Half", "Quarter", "Eighth"));
            Host.SetField(g, "_anisotropicTexturesSettingObject", DropRow(o.Video, "Anisotropic", gc, "Off", "On", "Forced"));
            Host.SetField(g, "_softParticlesSettingObject", ToggleRow(o.Video, "SoftParticles", gc));
            Host.SetField(g, "_shadowsSettingObject", DropRow(o.Video, "Shadows", gc, "Off", "Hard", "All"));
            Host.SetField(g, "_shadowResolutionSettingObject", DropRow(o.Video, "ShadowResolution", gc, "Low", "Medium", "High", "Very High"));
            Host.SetField(g, "_shadowProjectionSettingObject", DropRow(o.Video, "ShadowProjection", gc, "Close Fit", "Stable Fit"));
            Host.SetField(g, "_shadowDistanceSettingObject", DropRow(o.Video, "ShadowDistance", gc, "0", "50", "100", "150", "200"));
            Host.SetField(g, "_shadowCascadesSettingObject", DropRow(o.Video, "ShadowCascades", gc, "None", "Two", "Four"));
            var vsync = DropRow(o.Video, "VSync", gc, "Off", "Every frame", "Every second frame");
            Host.SetField(g, "_vSyncSettingObject", vsync);
            // VSync is the last drop-down before the apply button, and the panel gets a reference
            // to it.
            Host.SetField(g, "_lastDropDownBeforeApplyButton", Drop(vsync));
            o.ApplyButton = Child(o.Video, "Apply").AddComponent<Button>();
            Host.SetField(g, "_applyButton", o.ApplyButton);
            Host.SetField(g, "_backButton", Child(o.Video, "Back").AddComponent<Button>());
            Host.SetField(g, "_keepButton", Child(o.Video, "Keep").AddComponent<Button>());
            // The resolution confirm panel starts hidden and should appear only after an applied
            // resolution change.
            o.ConfirmPanel = Child(o.Video, "ConfirmResolution");
            o.ConfirmPanel.SetActive(false);
            Host.SetField(g, "_confirmResolutionChangePanel", o.ConfirmPanel);
            var revertText = Child(o.Video, "RevertText").AddComponent<TextMeshProUGUI>();
            revertText.gameObject.AddComponent<Localize>();
            Host.SetField(g, "_resolutionChangeText", revertText);

            // audio
            var s = o.Sound = o.Audio.AddComponent<SoundOptionsSubPanel>();
            UnityAction sc = s.ChangeValue;
            Host.SetField(s, "_masterSoundObject", SliderRow(o.Audio, "Master", sc));
            Host.SetField(s, "_musicSoundObject", SliderRow(o.Audio, "Music", sc));
            Host.SetField(s, "_voiceSoundObject", SliderRow(o.Audio, "Voice", sc));
            Host.SetField(s, "_sfxRacingSoundObject", SliderRow(o.Audio, "SfxRacing", sc));
            Host.SetField(s, "_sfxMenuSoundObject", SliderRow(o.Audio, "SfxMenu", sc));
            Host.SetField(s, "_voiceAnnouncerObject", DropRow(o.Audio, "Announcer", sc, "Announcer 1", "Announcer 2"));

            // gameplay
            var p = o.GamePlay = o.Gameplay.AddComponent<GamePlayOptionsSubPanel>();
            UnityAction pc = p.ChangeValue;
            Host.SetField(p, "_enableTrapObject", ToggleRow(o.Gameplay, "Traps", pc));
            Host.SetField(p, "_languageObject", DropRow(o.Gameplay, "Language", pc, "English", "Deutsch"));
            // Seven bot rows, Bot1 to Bot7. Each is a skill drop-down wired to ChangeBotLevelValue
            // plus a name control with an input field and a random button, stored in _bot1Object
            // to _bot7Object.
            for (int i = 1; i <= 7; i++)
            {
                var row = DropRow(o.Gameplay, "Bot" + i, p.ChangeBotLevelValue, "Easy", "Medium", "Hard");
                var bot = row.AddComponent<ItemInputBotNameControl>();
                Host.SetField(bot, "_dropdown", Drop(row));
                Host.SetField(bot, "_inputField", Child(row, "Name").AddComponent<InputField>());
                Host.SetField(bot, "_button", Child(row, "Random").AddComponent<Button>());
                Host.SetField(p, "_bot" + i + "Object", row);
            }
            Host.SetField(p, "_enableChallengeNotificationsObject", ToggleRow(o.Gameplay, "Challenges", pc));
            Host.SetField(p, "_enableChallengeNotificationsInGameObject", ToggleRow(o.Gameplay, "ChallengesInGame", pc));
            Host.SetField(p, "_multiplayerEnableText", Child(o.Gameplay, "MultiplayerText"));
            Host.SetField(p, "_backButton", Child(o.Gameplay, "Back").AddComponent<Button>());
        });
        // One frame lets the built panels start before the test uses them.
        Host.Frames(1);
        return o;
    }

    static ItemInputBotNameControl Bot(Options o, int i) { return o.Gameplay.transform.Find("Bot" + i).GetComponent<ItemInputBotNameControl>(); }
    static GameObject Row(GameObject panel, string name) { return panel.transform.Find(name).gameObject; }

    [Fact]
    public void GraphicsResolutionAndCustomShadowsApplySaveAndComeBackAtTheNextStart()
    {
        // Persistent data goes to a fresh temp directory through the ANTIGRAV_PERSISTENT variable.
        // The finally block clears the variable and deletes the directory.
        string saved = Path.Combine(Path.GetTempPath(), "antigrav-options-" + Guid.NewGuid());
        Environment.SetEnvironmentVariable("ANTIGRAV_PERSISTENT", saved);
        try
        {
            var o = BuildOptions();
            o.Selection.ClickOptionsButton((int)OptionsMenuSubpanelSelection.OptionButtons.Video);
            Assert.True(o.Video.activeSelf);
            Assert.False(o.Controls.activeSelf);
            Assert.False(o.Audio.activeSelf);
            // Opening the video tab also makes the video button the selectable that the tab
            // shoulders move from.
            Assert.Equal(o.VideoTab.gameObject, TabMoveShoulders.ActiveSelectable);
            // The quality drop-down opens on 5. Editing a single value switches it to 6, the
            // "Custom" entry.
            Assert.Equal(5, Drop(Row(o.Video, "Quality")).value);

            Drop(Row(o.Video, "Resolution")).value = 0;   // 1280 x 720
            Drop(Row(o.Video, "Shadows")).value = 1;      // hard shadows only: the quality becomes "Custom"
            Assert.Equal(6, Drop(Row(o.Video, "Quality")).value);
            Assert.True(o.ApplyButton.interactable);

            o.Graphics.ApplyGraphicsSettings();
            Assert.Equal(1280, Screen.width);
            Assert.Equal(720, Screen.height);
            Assert.Equal(ShadowQuality.HardOnly, QualitySettings.shadows);
            // With "Custom" chosen, UseQualityLevel is saved as 0 and the custom values are saved
            // one by one, 150 as the shadow distance among them.
            Assert.Equal(0, PlayerPrefs.GetInt("UseQualityLevel"));
            Assert.Equal(1, PlayerPrefs.GetInt("ShadowQuality"));
            Assert.Equal(150, PlayerPrefs.GetInt("ShadowDistance"));
            Assert.False(o.ApplyButton.interactable);
            Assert.True(o.ConfirmPanel.activeSelf);
            // Keeping the new resolution and then waiting past the ten-second revert window must
            // leave it at 1280.
            o.Graphics.KeepResolutionSettings();
            Host.RunSeconds(11f);
            Assert.Equal(1280, Screen.width);
            NoExceptions();
            Screen.fullScreen = false;   // Alt+Enter: the player leaves the game in a window
            PlayerPrefs.Save();          // as Unity writes the prefs when the player quits

            // the next start: Unity restores the last window; SetGraphicsSettings applies the saved settings again
            Host.NewWorld();
            Host.SetBuildScenes(Scenes.BuildList());
            // The new world starts with shadows back at All. The saved hard shadows must come only
            // from SetGraphicsSettings.
            Assert.Equal(ShadowQuality.All, QualitySettings.shadows);
            Host.Build(() => new GameObject("GraphicsSettings").AddComponent<SetGraphicsSettings>());
            Assert.Equal(1280, Screen.width);
            Assert.Equal(720, Screen.height);
            // The saved settings bring back full screen, even though the last session ended in a
            // window.
            Assert.True(Screen.fullScreen);
            Assert.Equal(ShadowQuality.HardOnly, QualitySettings.shadows);
            Assert.Equal(150f, QualitySettings.shadowDistance);
            NoExceptions();
        }
        finally
        {
            Environment.SetEnvironmentVariable("ANTIGRAV_PERSISTENT", null);
            if (Directory.Exists(saved)) Directory.Delete(saved, true);
        }
    }

    [Fact]
    public void AnUnconfirmedResolutionChangeRevertsAfterTenSeconds()
    {
        var o = BuildOptions();
        o.Selection.ClickOptionsButton((int)OptionsMenuSubpanelSelection.OptionButtons.Video);

        Drop(Row(o.Video, "Resolution")).value = 2;   // 2560 x 1440
        o.Graphics.ApplyGraphicsSettings();
        Assert.Equal(2560, Screen.width);
        // After 9 seconds the change still waits for confirmation. The extra 1.1 seconds pass the
        // ten-second mark, so it reverts to 1920 x 1080, resolution entry 1, and hides the panel.
        Host.RunSeconds(9f);
        Assert.Equal(2560, Screen.width);
        Assert.True(o.ConfirmPanel.activeSelf);
        Host.RunSeconds(1.1f);
        Assert.Equal(1920, Screen.width);
        Assert.Equal(1080, Screen.height);
        Assert.False(o.ConfirmPanel.activeSelf);
        Assert.Equal(1, Drop(Row(o.Video, "Resolution")).value);
        NoExceptions();
    }

    [Fact]
    public void PickingAQualityLevelUsesItInsteadOfCustomValues()
    {
        var o = BuildOptions();
        o.Selection.ClickOptionsButton((int)OptionsMenuSubpanelSelection.OptionButtons.Video);

        Drop(Row(o.Video, "Quality")).value = 1;   // "Low"
        // Choosing a quality level locks the custom rows until applied. The apply saves
        // UseQualityLevel 1 and no custom shadow value.
        Assert.False(Drop(Row(o.Video, "Shadows")).interactable);
        o.Graphics.ApplyGraphicsSettings();
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.Equal(1, PlayerPrefs.GetInt("UseQualityLevel"));
        Assert.False(PlayerPrefs.HasKey("ShadowQuality"));
        Assert.True(Drop(Row(o.Video, "Shadows")).interactable);
        Assert.False(o.ConfirmPanel.activeSelf);
        NoExceptions();
    }

    [Fact]
    public void CustomEditsKeepTheirValuesAndAResolutionChangedWithTheQualityIsConfirmed()
    {
        var o = BuildOptions();
        o.Selection.ClickOptionsButton((int)OptionsMenuSubpanelSelection.OptionButtons.Video);

        Drop(Row(o.Video, "Quality")).value = 6;      // "Custom", with no custom values saved yet
        o.Graphics.ApplyGraphicsSettings();
        Drop(Row(o.Video, "Shadows")).value = 1;      // a later edit still counts
        Assert.True(o.ApplyButton.interactable);
        o.Graphics.ApplyGraphicsSettings();
        Assert.Equal(1, PlayerPrefs.GetInt("ShadowQuality"));

        Drop(Row(o.Video, "Quality")).value = 1;      // back to a quality level...
        o.Graphics.ApplyGraphicsSettings();
        Drop(Row(o.Video, "Textures")).value = 3;     // ...then two edits: the first makes it "Custom", the second keeps both
        Drop(Row(o.Video, "Shadows")).value = 2;
        // Both custom edits must keep their values. The first edit switching the quality to
        // "Custom" must not reset the second row.
        Assert.Equal((3, 2), (Drop(Row(o.Video, "Textures")).value, Drop(Row(o.Video, "Shadows")).value));

        Drop(Row(o.Video, "Resolution")).value = 0;   // with the quality changed, a new resolution still asks to be kept
        o.Graphics.ApplyGraphicsSettings();
        Assert.Equal(1280, Screen.width);
        Assert.True(o.ConfirmPanel.activeSelf);
        NoExceptions();
    }

    [Fact]
    public void SoundVolumesReachTheBusesAndTheMusicAndAreSaved()
    {
        var o = BuildOptions();
        var legacyMusic = new GameObject("MenuMusic").AddComponent<AudioSource>();
        // The older MainMenuAudio source is wired through its private "audio" field and must
        // follow the music volume as well.
        Host.Build(() => Host.SetField(new GameObject("MainMenuAudio").AddComponent<MainMenuAudio>(), "audio", legacyMusic.gameObject));
        o.Selection.ClickOptionsButton((int)OptionsMenuSubpanelSelection.OptionButtons.Audio);
        Host.Frames(1);

        Row(o.Audio, "Music").GetComponent<Slider>().value = 4;
        Row(o.Audio, "SfxRacing").GetComponent<Slider>().value = 3;
        Host.Frames(1);

        // Music slider 4 gives 0.4 on the menu music event, which keeps playing, and SfxRacing
        // slider 3 gives 0.3 on the Master SFX bus. The UI bus stays at 0.8, a slider left
        // unchanged.
        var music = RuntimeManager.Events.Last(e => e.Path == MenuMusic);
        Assert.Equal(0.4f, music.Volume, 4);
        Assert.Equal(FMOD.Studio.PLAYBACK_STATE.PLAYING, music.State);
        Assert.Equal(0.3f, RuntimeManager.Buses["bus:/Master SFX"].Volume, 4);
        Assert.Equal(0.8f, RuntimeManager.Buses["bus:/UI"].Volume, 4);
        Assert.Equal(0.4f, PlayerPrefs.GetFloat("MusicSetting"), 4);
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("SFXRacingSetting"), 4);
        Assert.Equal(0.4f, legacyMusic.volume, 4);

        // the first announcer: chosen, heard once and saved
        Drop(Row(o.Audio, "Announcer")).value = 0;
        Assert.False(AudioManager.Instance.UseVoiceOverV2);
        Assert.Equal(FMOD.Studio.PLAYBACK_STATE.PLAYING, RuntimeManager.Events.Last().State);
        Assert.Equal("event:/VO/Countdown_01", RuntimeManager.Events.Last().Path);
        // The default of 1 in GetInt shows that 0 was actually written for the first announcer.
        Assert.Equal(0, PlayerPrefs.GetInt("VoiceAnnouncer", 1));
        NoExceptions();
    }

    [Fact]
    public void BotNamesStayUniqueAndBotSkillsReachTheSetup()
    {
        var o = BuildOptions();
        o.Selection.ClickOptionsButton((int)OptionsMenuSubpanelSelection.OptionButtons.GamePlay);
        Host.Frames(1);

        // the same name typed for two bots: the second gets another name
        Bot(o, 1).SetInput("Maverick");
        Bot(o, 1).CheckName();
        o.GamePlay.ChangeValue();
        Bot(o, 2).SetInput("maverick");
        Bot(o, 2).CheckName();
        o.GamePlay.ChangeValue();
        var names = GameSetupScript.Instance.FunNamesList;
        Assert.Equal("Maverick", names[1]);
        // The comparison ignores case, so "maverick" for bot 2 counts as a clash with "Maverick".
        // The name that replaces it appears both in the list and in the field.
        Assert.NotEqual("maverick", names[2], StringComparer.OrdinalIgnoreCase);
        Assert.Equal(names[2], Bot(o, 2).GetText());
        // an emptied name gets a free random one
        Bot(o, 3).SetInput("");
        Bot(o, 3).CheckName();
        o.GamePlay.ChangeValue();
        Assert.NotEqual("", names[3]);
        // All eight names in the list, compared in lower case, must be different.
        Assert.Equal(8, names.Select(n => n.ToLower()).Distinct().Count());

        // a bot skill: the setup's stats and the pref
        Drop(Row(o.Gameplay, "Bot3")).value = 2;
        // Row Bot3 maps to BotsStats[2]. Skill entry 2 gives PrefsValue 2, BaseLevel 3 and the
        // pref "Bot3Skill" = 2, while bot 1 keeps PrefsValue 1.
        Assert.Equal(2, GameSetupScript.Instance.BotsStats[2].PrefsValue);
        Assert.Equal(3f, GameSetupScript.Instance.BotsStats[2].BaseLevel);
        Assert.Equal(2, PlayerPrefs.GetInt("Bot3Skill"));
        Assert.Equal(1, GameSetupScript.Instance.BotsStats[0].PrefsValue);
        NoExceptions();
    }

    [Fact]
    public void ChallengeNotificationsOffAlsoTurnsOffTheInGameOnes()
    {
        var o = BuildOptions();
        o.Selection.ClickOptionsButton((int)OptionsMenuSubpanelSelection.OptionButtons.GamePlay);
        var all = Tog(Row(o.Gameplay, "Challenges"));
        var inGame = Tog(Row(o.Gameplay, "ChallengesInGame"));

        // Turning all challenge notifications off also turns off and locks the in-game toggle, and
        // writes 0 for the in-game pref. Turning them on again restores and unlocks it.
        all.isOn = false;
        Assert.False(inGame.isOn);
        Assert.False(inGame.interactable);
        Assert.False(GameSetupScript.Instance.EnableChallengeNotifications);
        Assert.False(GameSetupScript.Instance.EnableChallengeNotificationsInGame);
        Assert.Equal(0, PlayerPrefs.GetInt("EnableChallengeNotificationsInGame", 1));

        all.isOn = true;
        Assert.True(inGame.isOn);
        Assert.True(inGame.interactable);
        Assert.True(GameSetupScript.Instance.EnableChallengeNotificationsInGame);
        Assert.Equal(1, PlayerPrefs.GetInt("EnableChallengeNotifications"));
        NoExceptions();
    }
}

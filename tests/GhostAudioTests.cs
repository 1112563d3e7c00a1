// Jobs: the ghost line (GhostTimeSaver records a lap, GhostBehaviour replays it) and the game's audio (AudioManager, engine sound, button clicks).
using System.IO;
using System.Linq;
using FMOD.Studio;
using FMODUnity;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GhostAudioTests : WorldTest
{
    GameSetupScript _setup;
    GameManager _game;
    TrackManager _track;
    GameObject _ship;

    // Unity starts the player on the splash scene, which holds the persistent GameSetupScript (and the AudioManager, and the online
    // manager the save data asks about); the race managers are held as the race leaves them (their own start-up is the race job's:
    // here they are inactive, with the counts and arrays the race sets).
    void Boot(bool withAudio = false)
    {
        // The handler is subscribed before LoadScene so it runs while the splash scene loads. It
        // stays subscribed, so the name check keeps it from rebuilding the persistent objects on
        // every later menu or race load.
        Host.SceneLoading += scene =>
        {
            if (scene.name != "SplashScene") return;
            _setup = Scenes.BuildPersistentObjects();
            // The AudioManager is built with the persistent objects, so it already exists when the
            // menu and race scenes load afterwards; the audio tests rely on it being there for
            // those loads.
            if (withAudio) Audio();
        };
        SceneManager.LoadScene("SplashScene");
        // One frame lets the splash load complete before the managers below are made.
        Host.Frames(1);
        // Held leaves the GameManager inactive, so its own start-up never runs; Instance is
        // therefore assigned here by hand, and the ObjectManager is handled the same way.
        _game = Held<GameManager>("GameManager");
        GameManager.Instance = _game;
        ObjectManager.Instance = Held<ObjectManager>("ObjectManager");
    }

    // the menu picks the level (GameSetupScript.SetCurrentLevel) and loads it; the level holds the track manager and the player's ship
    void Race(string level)
    {
        // The level is chosen before it is loaded, the same order the menu uses; Boot must have
        // run first, since this uses _setup.
        _setup.SetCurrentLevel(new LevelData { BuildName = level });
        Host.SceneLoading += scene =>
        {
            if (scene.name != level) return;
            _track = Held<TrackManager>("TrackManager");
            // There is one lap counter per player and only one ship here. The tests later write 1
            // into slot 0 to mark the lap as finished.
            Host.SetField(_track, "_elapsedLaps", new int[1]);
            // The property's stored value is written by field name, so ObjectManager.Instance
            // reports this track manager without running its own start-up.
            Host.SetField(ObjectManager.Instance, "<RaceTrackManager>k__BackingField", _track);
            _ship = new GameObject("Ship");
            _ship.AddComponent<Rigidbody>();
            var vehicle = _ship.AddComponent<VehicleBehaviour>();
            vehicle.enabled = false; // the ship's driving is the race job's; here it gives its player id and speed
            // The vehicle's Rigidbody reference points at this ship's own body.
            Host.SetField(vehicle, "_rigBod", _ship.GetComponent<Rigidbody>());
            // The ship, vehicle and camera arrays each have length 1, and index 0 is the player.
            // The camera slot is left empty so that all three arrays agree on one player.
            Host.SetField(ObjectManager.Instance, "<AllPlayerShips>k__BackingField", new[] { _ship });
            Host.SetField(ObjectManager.Instance, "<AllPlayerVehicleBehaviour>k__BackingField", new[] { vehicle });
            Host.SetField(ObjectManager.Instance, "<AllPlayerCameras>k__BackingField", new GameObject[1]);
        };
        SceneManager.LoadScene(level);
        Host.Frames(1);
    }

    /// <summary>
    /// Builds a component on an object that is inactive before the component is added, so Awake and
    /// OnEnable do not run. DontDestroyOnLoad keeps it alive across the splash, menu and race
    /// loads.
    /// </summary>
    static T Held<T>(string name) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        Object.DontDestroyOnLoad(go);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Gives the AudioManager its scene table: MenuScene plays menu music, and Urban1 plays race
    /// music plus an ambience. The event paths are the ones the tests later look up through Event.
    /// </summary>
    AudioManager Audio()
    {
        var audio = new GameObject("AudioManager").AddComponent<AudioManager>();
        Host.SetField(audio, "_soundsScenePairs", new System.Collections.Generic.List<SceneSoundPair> {
            new SceneSoundPair { SceneName = "MenuScene", Sound = "event:/Music/Menu" },
            new SceneSoundPair { SceneName = "Urban1", Sound = "event:/Music/Urban" } });
        Host.SetField(audio, "_ambientScenePairs", new System.Collections.Generic.List<SceneSoundPair> {
            new SceneSoundPair { SceneName = "Urban1", Sound = "event:/Ambience/Urban" } });
        // There are two countdown voices; the voice-over test chooses between them with
        // UseVoiceOverV2.
        Host.SetField(audio, "_StartSequenceSound_01", "event:/VO/Countdown_v1");
        Host.SetField(audio, "_StartSequenceSound_02", "event:/VO/Countdown_v2");
        Host.SetField(audio, "_introSnapShot", "snapshot:/Intro");
        Host.SetField(audio, "_reverbSnapShot", "snapshot:/Reverb");
        Host.SetField(audio, "_grindSound", "event:/SFX/Grind");
        Host.SetField(audio, "_electricLoopSound", "event:/Traps/ElectricLoop");
        return audio;
    }

    // errors of the run, less the save system's first-run notice (no save file yet in a fresh world)
    static string[] Faults() { return Host.Errors.Where(e => !e.Contains("No DataFile found")).ToArray(); }

    /// <summary>
    /// The ghost file is named per level. The recorder writes it under persistentDataPath, and the
    /// ghost reads it from streamingAssetsPath.
    /// </summary>
    static string GhostFile(string folder) { return Path.Combine(folder, "GhostData_Urban1.dat"); }

    [Fact]
    public void A_recorded_lap_is_written_and_a_finished_ship_replays_the_line()
    {
        Boot();
        Race("Urban1");
        GhostTimeSaver recorder = null;
        // The recorder only keeps time when _isKeepingTime is true. The test that leaves the flag
        // off expects no file.
        Host.Build(() => { recorder = _ship.AddComponent<GhostTimeSaver>(); Host.SetField(recorder, "_isKeepingTime", true); });
        Host.SetField(_game, "_gameIsStarted", true); // the countdown is over
        // Each frame sets z to 10·f/60, so frame 60 puts the ship at z=10 and frame 120 at z=20.
        // The line is straight along z with x fixed at 0.
        for (int f = 1; f <= 120; f++) { _ship.transform.position = new Vector3(0, 0, 10f * f / 60f); Host.Frames(1); } // 2 s at 10 m/s
        // Raising the lap count is what makes the next frame write the recording.
        Host.GetField<int[]>(_track, "_elapsedLaps")[0] = 1; // the lap is done
        Host.Frames(1);
        Assert.Empty(Faults());
        string recorded = GhostFile(Application.persistentDataPath);
        Assert.True(File.Exists(recorded));

        // the recordings are shipped in StreamingAssets, where the player reads them
        Directory.CreateDirectory(Application.streamingAssetsPath);
        File.Copy(recorded, GhostFile(Application.streamingAssetsPath));
        var finished = new GameObject("FinishedShip");
        // The finished ship sits 0.5 m to the side of the line, level with the point recorded at
        // about one second.
        finished.transform.position = new Vector3(0.5f, 0, 10f);
        GhostBehaviour ghost = null;
        Host.Build(() =>
        {
            finished.AddComponent<VehicleBehaviour>().enabled = false;
            ghost = finished.AddComponent<GhostBehaviour>();
        });
        Host.Frames(1);
        ghost.SetTimerFromPosition(); // what VehicleBehaviour.Finish calls for a controlled ship
        Host.RunSeconds(0.5f);
        // nearest point: z=10 at t≈1 s; half a second on, the line is at z≈15
        Assert.InRange(finished.transform.position.z, 14f, 16f);
        // x starts at 0.5 and the replay pulls it onto the line at 0, so any value from the line
        // up to the start is accepted.
        Assert.InRange(finished.transform.position.x, -0.01f, 0.5f);
        Assert.Empty(Faults());
    }

    [Fact]
    public void A_recorder_left_off_writes_nothing_at_a_lap_or_at_game_over()
    {
        Boot();
        Race("Urban1");
        Host.Build(() => _ship.AddComponent<GhostTimeSaver>());
        Host.SetField(_game, "_gameIsStarted", true);
        Host.Frames(30);
        Host.GetField<int[]>(_track, "_elapsedLaps")[0] = 1;
        _game.GameOver = true;
        Host.Frames(2);
        Assert.Empty(Faults());
        Assert.False(File.Exists(GhostFile(Application.persistentDataPath)));
    }

    /// <summary>
    /// Takes the newest record for the path, so a sound started twice is checked by its latest
    /// instance. LINQ's Last throws if the path never played.
    /// </summary>
    static EventRecord Event(string path) { return RuntimeManager.Events.Last(e => e.Path == path); }

    [Fact]
    public void The_menu_and_a_race_start_their_own_music_and_a_trap_sound_is_started_and_stopped()
    {
        // The master setting is expected on the master bus "bus:/", and the music setting is
        // expected on the music event's own volume.
        PlayerPrefs.SetFloat("MasterVolumeSetting", 0.5f);
        PlayerPrefs.SetFloat("MusicSetting", 0.25f);
        Boot(withAudio: true);
        SceneManager.LoadScene("MenuScene");
        Host.Frames(2);
        EventRecord menuMusic = Event("event:/Music/Menu");
        Assert.Equal(PLAYBACK_STATE.PLAYING, menuMusic.State);
        Assert.Equal(0.25f, menuMusic.Volume);
        Assert.Equal(0.5f, RuntimeManager.Buses["bus:/"].Volume);

        Race("Urban1");
        // Loading the race is enough to stop the menu music.
        Assert.Equal(PLAYBACK_STATE.STOPPED, menuMusic.State);
        EventRecord raceMusic = Event("event:/Music/Urban");
        Assert.Equal(PLAYBACK_STATE.STOPPED, raceMusic.State); // waits for the countdown
        Assert.Equal(PLAYBACK_STATE.PLAYING, Event("event:/Ambience/Urban").State);
        Assert.Equal(PLAYBACK_STATE.PLAYING, Event("snapshot:/Intro").State);
        // The state is read without advancing a frame, so the race music starts as the flag is
        // set.
        _game.GameIsStarted = true; // the countdown is over
        Assert.Equal(PLAYBACK_STATE.PLAYING, raceMusic.State);
        Host.Frames(2);

        var trap = new GameObject("ElectricTrap");
        trap.transform.position = new Vector3(0, 0, 350f);
        // The returned handle is what StopTrapEffect later takes to find this loop.
        int handle = AudioManager.Instance.PlayTrapElectricLoop(ref trap, 0);
        EventRecord loop = Event("event:/Traps/ElectricLoop");
        Assert.Equal(PLAYBACK_STATE.PLAYING, loop.State);
        Assert.Same(trap, loop.AttachedTo);
        // The ship stays at the origin and the trap is at z=350, so the distance is 350. Dividing
        // by the 700 m range gives 0.5.
        Assert.Equal(0.5f, loop.Parameters["DistanceToPlayer1"], 3); // 350 m of the 700 m range
        AudioManager.Instance.StopTrapEffect(handle);
        // Stopping is observed through the TrapOff parameter set to 1; the event's playback state
        // is not checked.
        Assert.Equal(1f, loop.Parameters["TrapOff"]);
        Assert.Empty(Faults());
    }

    [Fact]
    public void Voice_overs_follow_the_v1_v2_choice_and_the_finish_place()
    {
        Boot(withAudio: true);
        var audio = AudioManager.Instance;
        // The voice-over choice is set before the race, and the countdown below must follow it.
        audio.UseVoiceOverV2 = true;
        // The finish list is indexed by place: the first entry is for first place and the second
        // for second.
        Host.SetField(audio, "_finishVoiceOver_V02", new System.Collections.Generic.List<FMODTRack> {
            new FMODTRack { Sound = "event:/VO/First" }, new FMODTRack { Sound = "event:/VO/Second" } });
        SceneManager.LoadScene("MenuScene");
        Host.Frames(1);
        Race("Urban1");
        audio.PlayCountdownSound();
        Assert.Equal(PLAYBACK_STATE.PLAYING, Event("event:/VO/Countdown_v2").State);
        Assert.DoesNotContain(RuntimeManager.Events, e => e.Path == "event:/VO/Countdown_v1" && e.State == PLAYBACK_STATE.PLAYING);
        // With player 0 and place 2, the second entry plays, attached to the ship at index 0 of
        // AllPlayerShips.
        audio.PlayFinishPOsition(0, 2);
        Assert.Same(_ship, Event("event:/VO/Second").AttachedTo);
        Assert.Empty(Faults());
    }

    [Fact]
    public void Each_ship_in_the_race_gets_its_models_engine_sound_following_its_speed_and_throttle()
    {
        // ShipNr 1 makes the human's engine "event:/Engine/Ship2", while the bot falls back to the
        // first model, "event:/Engine/Ship1", as asserted below.
        PlayerPrefs.SetInt("ShipNr", 1); // the hangar's current ship
        using var race = RaceScene.Load(1, 1);
        race.RunStart();
        Rewired.ReInput.SetAxis(0, "Throttle", 0.8f);
        race.Frame(2);
        EventRecord[] engines = RuntimeManager.Events.Where(e => e.Path.StartsWith("event:/Engine/Ship")).ToArray();
        Assert.Equal(new[] { "event:/Engine/Ship2", "event:/Engine/Ship1" }, engines.Select(e => e.Path)); // the human's model, the bot's the first
        for (int i = 0; i < 2; i++)
        {
            VehicleBehaviour ship = ObjectManager.Instance.AllPlayerVehicleBehaviour[i];
            Assert.Equal(PLAYBACK_STATE.PLAYING, engines[i].State);
            Assert.False(engines[i].Paused);
            // PlayerIndex equals the ship's position in AllPlayerVehicleBehaviour, so engines and
            // ships are paired by index.
            Assert.Equal((float)i, engines[i].Parameters["PlayerIndex"]);
            Assert.True(ship.GetVelocityPercentage() > 0.01f);
            // RPM is the velocity percentage clamped to 0..1.
            Assert.Equal(Mathf.Clamp01(ship.GetVelocityPercentage()), engines[i].Parameters["RPM"], 4);
        }
        VehicleBehaviour human = ObjectManager.Instance.AllPlayerVehicleBehaviour[0];
        // Load is throttle divided by velocity percentage, clamped to 0..10 and then scaled by
        // 1/10. At 40% speed, 0.8/0.4 = 2 gives 0.2; near standstill the ratio hits 10, so Load
        // reaches 1.
        Assert.Equal(Mathf.Clamp(0.8f / human.GetVelocityPercentage(), 0f, 10f) / 10f, engines[0].Parameters["Load"], 4);
        Assert.Empty(RaceScene.Exceptions);
    }

    [Fact]
    public void Buttons_and_level_pieces_play()
    {
        Boot(withAudio: true);
        Host.SetField(AudioManager.Instance, "_buttonClickSound", "event:/UI/Click");
        SceneManager.LoadScene("MenuScene");
        Host.Frames(1);
        Button button = null;
        // ButtonSounds is added next to the Button, so a plain onClick call plays the click event
        // set above.
        Host.Build(() => { button = new GameObject("Play").AddComponent<Button>(); button.gameObject.AddComponent<ButtonSounds>(); });
        Host.Frames(1);
        button.onClick.Invoke();
        Assert.Equal(PLAYBACK_STATE.PLAYING, Event("event:/UI/Click").State);

        Race("Urban1");
        StudioEventEmitter emitter = null;
        Text songLabel = null;
        Host.Build(() =>
        {
            var level = new GameObject("LevelSounds");
            emitter = level.AddComponent<StudioEventEmitter>();
            // StartSoundAfterXSeconds is given the emitter to enable.
            Host.SetField(level.AddComponent<StartSoundAfterXSeconds>(), "_eventEmitter", emitter);
            Host.SetField(level.AddComponent<FMODTEST>(), "Event", "event:/Test");
            level.AddComponent<PlayFMODSound>();
            level.AddComponent<PlaySoundClipOnTrigger>();
            songLabel = new GameObject("Billboard").AddComponent<Text>();
            Host.SetField(songLabel.gameObject.AddComponent<AdvertisementSongs>(), "Text", songLabel);
        });
        Host.Frames(1);
        // Before the race starts, the emitter stays disabled.
        Assert.False(emitter.enabled);
        _game.GameIsStarted = true;
        // Running 1.1 s lets the one-second delay after the start elapse.
        Host.RunSeconds(1.1f);
        Assert.True(emitter.enabled); // a second after the start
        Assert.Equal(PLAYBACK_STATE.PLAYING, Event("event:/Test").State);
        // AdvertisementSongs writes the song into the label it was given, starting with "NOW
        // PLAYING".
        Assert.StartsWith("NOW PLAYING", songLabel.text);
        Assert.Empty(Faults());
    }
}

// Jobs: post-processing options and track zones (PostProcessSetup, ApplyPostProcessingOptions, PostProcessingVolume), day/night lighting, and the level's animated scenery.
using System.Collections.Generic;
using System.Linq;
using Dreamteck.Splines;
using StandIn;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using Xunit;

public class PostProcessingSceneryTests : WorldTest
{
    /// <summary>
    /// State shared by Race and the tests. It is filled only inside the scene-loading handlers, so
    /// every field is null until Race has let its frames run.
    /// </summary>
    GameSetupScript _setup;
    GameManager _game;
    TrackManager _track;
    GameObject[] _ships;
    PostProcessingProfile[] _profiles;

    /// <summary>
    /// Tests call this as their last check, so any logged error other than the filtered notice
    /// fails them. The night test reads Host.Errors directly, with no filter.
    /// </summary>
    static string[] Faults() { return Host.Errors.Where(e => !e.Contains("No DataFile found")).ToArray(); } // less the save system's first-run notice

    static T Held<T>(string name) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        Object.DontDestroyOnLoad(go);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Bloom, colour grading and vignette settings are structs. Each one is copied, edited and
    /// assigned back, because an edit to the copy alone would be lost. Bloom is always switched on
    /// here; exposure and vignette default to zero.
    /// </summary>
    static PostProcessingProfile Profile(float bloom, float exposure = 0f, float vignette = 0f)
    {
        var profile = ScriptableObject.CreateInstance<PostProcessingProfile>();
        profile.bloom.enabled = true;
        var b = profile.bloom.settings; b.bloom.intensity = bloom; profile.bloom.settings = b;
        var c = profile.colorGrading.settings; c.basic.postExposure = exposure; profile.colorGrading.settings = c;
        var v = profile.vignette.settings; v.intensity = vignette; profile.vignette.settings = v;
        return profile;
    }

    // The splash scene's GameSetupScript (with the online manager the save data asks about); the race managers held as the race leaves
    // them (their own start-up is the race job's); the level "Urban1" with a straight 1 km track along z, the level camera with the
    // level's profile, the profile container, and per player a ship and a camera (PostProcessingBehaviour + PostProcessSetup),
    // handed over as GameManager.InstantiatePlayers does.
    void Race(int players, bool withAudio = false)
    {
        // This handler is added before LoadScene so it sees the splash load. The name check means
        // only SplashScene builds the persistent objects. The AudioManager and its arrow-blink
        // event path are only added when a test asks for audio.
        Host.SceneLoading += scene =>
        {
            if (scene.name != "SplashScene") return;
            _setup = Scenes.BuildPersistentObjects();
            if (!withAudio) return;
            var audio = new GameObject("AudioManager").AddComponent<AudioManager>();
            Host.SetField(audio, "_ArrowBlinkSound", "event:/SFX/ArrowBlink");
        };
        SceneManager.LoadScene("SplashScene");
        // One frame lets the splash scene load and its handler run, so _setup exists before
        // NumberOfPlayers is set.
        Host.Frames(1);
        _game = Held<GameManager>("GameManager");
        // The instance is assigned by hand because the held GameManager is inactive and has not
        // run Awake.
        GameManager.Instance = _game;
        ObjectManager.Instance = Held<ObjectManager>("ObjectManager");
        // Player count and level must be set before Urban1 loads, since the scene handler sizes
        // its arrays from players.
        _setup.NumberOfPlayers = players;
        _setup.SetCurrentLevel(new LevelData { BuildName = "Urban1" });
        // All four start with bloom 0.5, a value no level uses. When the first test later reads 1f
        // from _profiles[1], that proves the level camera's profile (bloom 1, exposure 0.2,
        // vignette 0.1) was copied in.
        _profiles = Enumerable.Range(0, 4).Select(i => Profile(0.5f)).ToArray();
        Host.SceneLoading += scene =>
        {
            if (scene.name != "Urban1") return;
            ObjectManager om = ObjectManager.Instance;
            _track = Held<TrackManager>("TrackManager");
            var spline = new GameObject("MainSpline").AddComponent<SplineComputer>();
            spline.type = SplineComputer.Type.Linear;
            spline.SetPoints(new[] { new SplinePoint(Vector3.zero), new SplinePoint(new Vector3(0, 0, 1000f)) });
            // The track has one spline list holding one linear spline from z=0 to z=1000, and that
            // spline starts at 0 percent.
            Host.SetField(_track, "_listofSplineComputer", new[] { new SplineList { _List = new[] { spline } } });
            Host.SetField(_track, "_listOfStartPercentagesSpline", new[] { 0f });
            Host.SetField(_track, "_finishLineTrackPos", 0f);
            // Per-player arrays are sized by players, so every ship index 0..players-1 has a slot
            // for Drive to write into.
            Host.SetField(_track, "_playerTrackPosition", new float[players]);
            Host.SetField(_track, "_playerCurrentSubSplineIndex", new int[players]);
            // Auto-property backing fields are written directly because the ObjectManager is still
            // inactive and would not fill them itself.
            Host.SetField(om, "<RaceTrackManager>k__BackingField", _track);

            var level = new GameObject("Camera");
            level.AddComponent<PostProcessingBehaviour>().profile = Profile(1f, 0.2f, 0.1f);
            Host.SetField(om, "<FirstCam>k__BackingField", level);
            var container = new GameObject("ProfileContainer").AddComponent<ProfileContainerScript>();
            // Fills _profile0 through _profile3 on the container from the shared profile array.
            for (int i = 0; i < 4; i++) Host.SetField(container, "_profile" + i, _profiles[i]);

            _ships = new GameObject[players];
            var cameras = new GameObject[players];
            var behaviours = new PostProcessingBehaviour[players];
            for (int i = 0; i < players; i++)
            {
                _ships[i] = new GameObject("Ship" + i);
                // Every ship starts at z=100, short of the test zone that begins at z=400.
                _ships[i].transform.position = new Vector3(0, 0, 100f);
                _ships[i].AddComponent<Rigidbody>();
                var vehicle = _ships[i].AddComponent<VehicleBehaviour>();
                vehicle.enabled = false; // the ship's driving is the race job's
                Host.SetField(vehicle, "_rigBod", _ships[i].GetComponent<Rigidbody>());
                cameras[i] = new GameObject("Camera" + i);
                var follow = cameras[i].AddComponent<CameraFollow>();
                follow.enabled = false; // the chase camera's own work is the flying job's; here it takes the zone's exposure and shakes
                Host.SetField(follow, "_shakeData", new List<ShakeData>());
                behaviours[i] = cameras[i].AddComponent<PostProcessingBehaviour>();
                var setup = cameras[i].AddComponent<PostProcessSetup>();
                // Each player camera's PostProcessSetup gets _profiles[0] as its first profile.
                // Whatever GetProfile(i) returns becomes that camera's PostProcessingBehaviour
                // profile.
                Host.SetField(setup, "_profile0", _profiles[0]);
                behaviours[i].profile = setup.GetProfile(i);
            }
            Host.SetField(om, "<AllPlayers>k__BackingField", _ships);
            Host.SetField(om, "<AllPlayerShips>k__BackingField", _ships);
            Host.SetField(om, "<AllPlayerVehicleBehaviour>k__BackingField", _ships.Select(x => x.GetComponent<VehicleBehaviour>()).ToArray());
            Host.SetField(om, "<AllPlayerCameras>k__BackingField", cameras);
            Host.SetField(om, "<PPBehaviours>k__BackingField", behaviours);
            // The list starts empty so InitialisePostProcessingVolume in Zone has somewhere to
            // register volumes.
            om.PPVolumes = new List<PostProcessingVolume>();
        };
        SceneManager.LoadScene("Urban1");
        // One frame loads Urban1 and runs the handler above. Only after that are the
        // ObjectManager's fields in place to activate it.
        Host.Frames(1);
        ObjectManager.Instance.gameObject.SetActive(true); // live from here on (its Awake finds itself the instance already)
    }

    [Fact]
    public void Turning_bloom_and_motion_blur_off_reaches_every_player_profile()
    {
        // Two players means only profiles 0 and 1 are in use, which is why the loop takes two.
        Race(2);
        Assert.Equal(1f, _profiles[1].bloom.settings.bloom.intensity); // the level's values were copied in
        Assert.True(_profiles[0].bloom.enabled && _profiles[1].motionBlur.enabled);
        _setup.DisableBloom = true;
        _setup.DisableMotionBlur = true;
        // One frame gives the setup's option flags time to reach the profiles. Antialiasing,
        // ambient occlusion and chromatic aberration must stay on, because only bloom and motion
        // blur were turned off.
        Host.Frames(1);
        foreach (var p in _profiles.Take(2))
        {
            Assert.False(p.bloom.enabled);
            Assert.False(p.motionBlur.enabled);
            Assert.True(p.antialiasing.enabled);
            Assert.True(p.ambientOcclusion.enabled);
            Assert.True(p.chromaticAberration.enabled);
        }
        Assert.True(Faults().Length == 0, string.Join("\n", Faults()));
    }

    // a zone from z=400 to 600 on the track, fully on between 450 and 550
    PostProcessingVolume Zone(bool tunnel = false)
    {
        // Host.Build constructs the zone, then one frame runs its start-up before the volume list
        // is initialised.
        PostProcessingVolume zone = null;
        Host.Build(() =>
        {
            zone = new GameObject("PPZone").AddComponent<PostProcessingVolume>();
            string[] markers = { "_gradientDistanceFront", "_centerDistancePositionFront", "_centerDistancePositionBack", "_gradientDistanceBack" };
            for (int m = 0; m < 4; m++)
            {
                var marker = new GameObject(markers[m]).transform;
                // For markers m=0..3 the formula gives z = 400, 450, 550 and 600. The +50 for m>1
                // opens a 100 m fully-on stretch between the front centre (450) and the back
                // centre (550).
                marker.position = new Vector3(0, 0, 400f + 50f * m + (m > 1 ? 50f : 0f));
                Host.SetField(zone, markers[m], marker);
            }
            // These are the zone's targets: bloom 5, exposure 1, vignette 0.6. Vignette is a
            // public field, so it is set directly.
            Host.SetField(zone, "_bloomIntensity", 5f);
            Host.SetField(zone, "_colorGrading_PostExposure", 1f);
            zone._vignette_intensity = 0.6f;
            Host.SetField(zone, "_isTunnel", tunnel);
        });
        Host.Frames(1);
        ObjectManager.Instance.InitialisePostProcessingVolume(); // as EnableOnStartSequence does once the level is in
        // Setting EverythingLoadedIn lets the game treat the level as running. The three frames
        // let the volume settle before any ship moves.
        _game.EverythingLoadedIn = true;
        Host.Frames(3);
        return zone;
    }

    // the ship at z; the track keeps its track percentage (the tracking thread's work, here the track's own projection)
    void Drive(float z)
    {
        // The projection returns the ship's track percentage, which is written into player 0's
        // slot. That is the value the volume compares against its markers.
        Vector3 pos = new Vector3(0, 0, z);
        _ships[0].transform.position = pos;
        Host.GetField<float[]>(_track, "_playerTrackPosition")[0] = _track.ProjectAll_OnlyInStart(ref pos);
        Host.Frames(1);
    }

    [Fact]
    public void A_ship_driving_through_a_zone_gets_its_bloom_in_the_middle_and_the_level_values_after()
    {
        Race(1);
        Zone();
        PostProcessingProfile profile = _profiles[0];
        // At z=300 the ship is outside the zone, so the level's bloom of 1 holds.
        Drive(300f);
        Assert.Equal(1f, profile.bloom.settings.bloom.intensity);
        // The front gradient runs 400 to 450, so z=425 is halfway. Bloom is 1+(5-1)*0.5 = 3 and
        // exposure is 0.2+(1-0.2)*0.5 = 0.6.
        Drive(425f); // half way into the front gradient
        Assert.Equal(3f, profile.bloom.settings.bloom.intensity, 3);
        Assert.Equal(0.6f, profile.colorGrading.settings.basic.postExposure, 3);
        // At z=500 the ship is inside the 450–550 stretch, so the zone's values apply in full.
        Drive(500f);
        Assert.Equal(5f, profile.bloom.settings.bloom.intensity);
        Assert.Equal(1f, profile.colorGrading.settings.basic.postExposure);
        Assert.Equal(0.6f, profile.vignette.settings.intensity);
        // The chase camera takes the zone's exposure of 1 as its base exposure.
        Assert.Equal(1f, Host.GetField<float>(ObjectManager.Instance.AllPlayerCameras[0].GetComponent<CameraFollow>(), "_baseExposure"));
        // The ship leaves in 10 m steps, one frame each, crossing the back gradient (550–600) and
        // passing 700. At the end bloom, exposure and vignette are back to the level's 1, 0.2 and
        // 0.1.
        for (float z = 510f; z <= 700f; z += 10f) Drive(z);
        Assert.Equal(1f, profile.bloom.settings.bloom.intensity);
        Assert.Equal(0.2f, profile.colorGrading.settings.basic.postExposure);
        Assert.Equal(0.1f, profile.vignette.settings.intensity);
        Assert.True(Faults().Length == 0, string.Join("\n", Faults()));
    }

    [Fact]
    public void Night_set_in_the_options_gives_the_night_light_sky_ambient_and_fog()
    {
        // The preference is set to Night before the manager exists, while its own mode starts as
        // Day. The night lighting can therefore only come from reading the preference key.
        PlayerPrefs.SetInt("DayNightSetting", (int)DayNightSettings.DayNightMode.Night);
        Light sun = null;
        var night = new Material((Shader)null);
        Host.Build(() =>
        {
            sun = new GameObject("Directional light").AddComponent<Light>();
            var manager = new GameObject("DayNightManager").AddComponent<DayNightSettings>();
            Host.SetField(manager, "_UsePrefKeySettings", true);
            Host.SetField(manager, "_currentDayNightMode", DayNightSettings.DayNightMode.Day);
            Host.SetField(manager, "_skyboxNightMat", night);
        });
        // Light colour, skybox, ambient colour, fog colour and fog end are each checked against
        // exact values.
        Assert.Equal((Color)new Color32(200, 255, 255, 255), sun.color);
        Assert.Same(night, RenderSettings.skybox);
        Assert.Equal((Color)new Color32(80, 102, 113, 255), RenderSettings.ambientLight);
        Assert.Equal((Color)new Color32(146, 208, 208, 255), RenderSettings.fogColor);
        Assert.Equal(1500f, RenderSettings.fogEndDistance);
        // Unfiltered, so here even the save system's notice would fail the test.
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void The_level_scenery_runs_rotators_repair_units_traffic_arrows_lights_and_orbs()
    {
        // Audio is on so the arrow sign has a blink event to play.
        Race(1, withAudio: true);
        var linear = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        GameObject rotor = null, repair = null, minLimit = null, maxLimit = null, end = null, arrows = null, flash = null, orb = null, target = null;
        GameObject hidden = null, shown = null, panel = null, bolt = null;
        AirTraffic traffic = null;
        ParticleSystem sparks = null, dust = null;
        Host.Build(() =>
        {
            rotor = new GameObject("Fan");
            // At 90 degrees per second, the 0.5 s run below should leave the fan at 45 degrees
            // about y.
            rotor.AddComponent<RotatingBehaviour>().RotationSpeedY = 90f;

            var unit = new GameObject("RepairUnit").AddComponent<RepairUnitBehaviour>();
            repair = new GameObject("Unit");
            minLimit = new GameObject("Min"); maxLimit = new GameObject("Max");
            // The repair unit moves between Min at the origin and Max at y=100, so after running
            // it must have left the origin.
            maxLimit.transform.position = new Vector3(0, 100, 0);
            sparks = new GameObject("Sparks").AddComponent<ParticleSystem>();
            Host.SetField(unit, "_repairUnit", repair);
            Host.SetField(unit, "_minLimit", minLimit.transform);
            Host.SetField(unit, "_maxLimit", maxLimit.transform);
            Host.SetField(unit, "_SparksTop", sparks);
            Host.SetField(unit, "_SparksBottom", sparks);
            // A spark chance of 1 makes the sparks certain, so isPlaying can be asserted.
            Host.SetField(unit, "_sparkChance", 1f);

            traffic = new GameObject("AirTraffic").AddComponent<AirTraffic>();
            end = new GameObject("End");
            // The traffic end at (0,200,400) is also one end of the lightning bolt further down.
            end.transform.position = new Vector3(0, 200, 400);
            Host.SetField(traffic, "_startTransform", new GameObject("Start").transform);
            Host.SetField(traffic, "_endTransform", end.transform);
            Host.SetField(traffic, "_availableVehiclesList", new List<GameObject> { new GameObject("Shuttle") });

            var billboard = new GameObject("Billboard");
            billboard.AddComponent<Animator>();
            billboard.AddComponent<BillboardBehaviour>();
            // A cycle offset of 0.3 is expected to reach the billboard animator's "Cycle Offset"
            // parameter.
            Host.SetField(billboard.AddComponent<AnimationOffset>(), "_cycleOffset", 0.3f);

            arrows = new GameObject("ArrowSign");
            for (int i = 0; i < 3; i++)
            {
                var arrow = new GameObject("Arrow" + i);
                arrow.AddComponent<MeshRenderer>().material = new Material((Shader)null);
                arrow.transform.SetParent(arrows.transform);
            }
            // A curve flat at 1 means each arrow's _Opacity should read exactly 1 after the run.
            Host.SetField(arrows.AddComponent<ArrowSignBehaviour>(), "_animation", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f)));

            flash = new GameObject("ExplosionLight");
            flash.AddComponent<Light>();
            var explosion = flash.AddComponent<ExplosionLight>();
            // A linear 0-to-1 curve scaled by 4 gives intensity 2 at 0.5 s. After the further 0.6
            // s the light is expected to be destroyed.
            Host.SetField(explosion, "_curve", linear);
            Host.SetField(explosion, "_scaleValue", 4f);

            target = new GameObject("OrbTarget");
            target.transform.position = new Vector3(0, 0, 10);
            orb = new GameObject("Orb");
            var fly = orb.AddComponent<OrbFlyToTarget>();
            fly.Target = target.transform;
            // The target is 10 m away with a 1 s flight, so z=5 is expected at 0.5 s.
            fly.FlyTime = 1f;

            bolt = new GameObject("Lightning");
            // The bolt spans the fan at the origin and the end at (0,200,400). Its midpoint is
            // (0,100,200). The distance is sqrt(200²+400²) ≈ 447.21, ten times the asserted scale
            // of 44.72.
            bolt.AddComponent<lightningSprite>().SetPositions(rotor, end);

            hidden = new GameObject("Hidden");
            hidden.AddComponent<MeshRenderer>();
            hidden.AddComponent<HideThisObjectAtStart>();
            shown = new GameObject("CameraUI");
            shown.SetActive(false);
            Host.SetField(new GameObject("Activator").AddComponent<ActivateThisObject>(), "_cameraUI", shown);
            panel = new GameObject("IntroPanel");
            new GameObject("Disabler").AddComponent<DisableOnStart>().ObjectToDisable.Add(panel);
            new GameObject("Picker").AddComponent<ScenePicker>().scenePath = "Assets/Scenes/Urban1.unity";
            // The trigger sits at the origin and the ship at z=100, well inside the 1000 shake
            // range.
            Host.SetField(new GameObject("MinerHit").AddComponent<MinerHit>(), "_shakeRange", 1000f);

            // The dust effect needs a ground tag in its list ("Desert") and speed above MinSpeed.
            // Gravity is off so the 100 m/s velocity is kept through the run.
            var vehicle = _ships[0].GetComponent<VehicleBehaviour>(); // on desert ground, at speed
            Host.SetField(vehicle, "<GroundTag>k__BackingField", "Desert");
            vehicle.ZoneTag = string.Empty;
            _ships[0].GetComponent<Rigidbody>().useGravity = false;
            _ships[0].GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 100f);
            Host.SetField(vehicle, "_forward", Vector3.forward); // as its physics step leaves them
            Host.SetField(vehicle, "_returnValueSpeed", -1f);
            var tags = new GameObject("DustEffects").AddComponent<EnableOnGroundTags>();
            tags.transform.SetParent(_ships[0].transform);
            dust = new GameObject("Dust").AddComponent<ParticleSystem>();
            dust.transform.SetParent(tags.transform);
            Host.SetField(tags, "_vehicleBehaviour", vehicle);
            Host.SetField(tags, "GroundTags", new[] { "Desert" });
            Host.SetField(tags, "ZoneTags", new string[0]);
            Host.SetField(tags, "MinSpeed", 10f);
        });
        // These are checked straight after the build, before any time passes, so they reflect
        // start-up behaviour only.
        Assert.False(panel.activeSelf);
        Assert.True(shown.activeSelf);

        Host.RunSeconds(0.5f);
        Assert.Equal(45f, rotor.transform.eulerAngles.y, 0);
        Assert.NotEqual(Vector3.zero, repair.transform.position);
        Assert.True(sparks.isPlaying);
        // Exactly one child under the traffic object means one shuttle was spawned.
        Assert.Single(traffic.transform.Cast<Transform>()); // a shuttle spawned and flies to the end
        Assert.Equal(0.3f, Host.GetField<Animator>(Object.FindObjectOfType<BillboardBehaviour>(), "_animator").GetFloat("Cycle Offset"));
        Assert.False(hidden.GetComponent<MeshRenderer>().enabled);
        Assert.True(dust.gameObject.activeSelf && dust.isPlaying); // desert dust behind the ship
        var opacities = arrows.transform.Cast<Transform>().Select(a => a.GetComponent<MeshRenderer>().material.GetFloat("_Opacity")).ToArray();
        Assert.All(opacities, o => Assert.Equal(1f, o)); // each arrow flashed in turn
        Assert.Contains(FMODUnity.RuntimeManager.Events, e => e.Path == "event:/SFX/ArrowBlink" && e.AttachedTo == arrows);
        Assert.Equal(2f, flash.GetComponent<Light>().intensity, 1); // half way along its curve
        Assert.Equal(5f, orb.transform.position.z, 0); // half of the way to its target in half of its time
        Assert.Equal(new Vector3(0, 100, 200), bolt.transform.position); // stretched between the fan and the traffic's end
        Assert.Equal(44.72f, bolt.transform.localScale.z, 2);
        // A collider is added to the ship so the trigger has something to report. One new shake
        // entry on player 0's camera is expected.
        Host.Send(Object.FindObjectOfType<MinerHit>().gameObject, "OnTriggerEnter", _ships[0].AddComponent<BoxCollider>());
        Assert.Single(Host.GetField<List<ShakeData>>(ObjectManager.Instance.AllPlayerCameras[0].GetComponent<CameraFollow>(), "_shakeData"));

        Host.RunSeconds(0.6f);
        Assert.True(flash == null); // faded out and gone
        var animator = new GameObject("Explosion").AddComponent<Animator>();
        animator.transform.SetParent(target.transform);
        // The state-exit callback is called directly on an animator parented to the target. After
        // one frame both the target and the orb must be gone.
        new DestroyOnAnimationExit().OnStateExit(animator, default(AnimatorStateInfo), 0); // its state ends
        Host.Frames(1);
        Assert.True(target == null);
        Assert.True(orb == null);
        Assert.True(Faults().Length == 0, string.Join("\n", Faults()));
    }

    [Fact]
    public void Camera_effects_and_debug_tools_run_in_a_level()
    {
        Race(1);
        // This asset is checked at the end to confirm the options never touched it.
        var menuProfile = Profile(1f);
        var fx = new Material((Shader)null);
        var shaderMat = new Material((Shader)null);
        var texture = new RenderTexture();
        GameObject menuCam = null, spectator = null, icon = null, tube = null, glow = null, blur = null, probe = null;
        ScreenspaceEffect overlay = null;
        Host.Build(() =>
        {
            menuCam = new GameObject("MenuCamera");
            menuCam.AddComponent<Camera>();
            menuCam.AddComponent<PostProcessingBehaviour>().profile = menuProfile;
            menuCam.AddComponent<ApplyPostProcessingOptions>();
            menuCam.AddComponent<MirrorEffect>().flipHorizontal = true;
            menuCam.AddComponent<RenderwithShader>();
            menuCam.AddComponent<resolutionTest>();
            menuCam.AddComponent<IncreaseFrustrumBounds>();
            menuCam.AddComponent<ShakeTestCinemachine>();
            menuCam.AddComponent<SetPostProcessingValues>();
            menuCam.AddComponent<HideOnXbox>();
            overlay = menuCam.AddComponent<ScreenspaceEffect>();
            Host.SetField(overlay, "ScreenEffect", fx);

            // The level camera gets a PostProcessSetup with _profiles[0]. The spectator's profile
            // is later expected to be that same object.
            Host.SetField(ObjectManager.Instance.FirstCam.AddComponent<PostProcessSetup>(), "_profile0", _profiles[0]);
            spectator = new GameObject("SpectatorCam");
            spectator.transform.position = new Vector3(0, 20, 120);
            spectator.AddComponent<Camera>();
            spectator.AddComponent<PostProcessingBehaviour>();
            spectator.AddComponent<CameraLookAtAndSwitch>();
            // The player camera needs a Camera component for the spectator switcher to compare
            // against.
            ObjectManager.Instance.AllPlayerCameras[0].AddComponent<Camera>();

            var holder = new GameObject("IconHolder");
            icon = new GameObject("TrapIcon");
            icon.transform.SetParent(holder.transform);
            icon.transform.position = new Vector3(0, 0, 50);
            icon.AddComponent<UnityEngine.UI.Image>();
            icon.AddComponent<LookAtCameraBehaviourScript>().SourceCamera = spectator.GetComponent<Camera>();

            var spline = new GameObject("Curve").AddComponent<SplineComputer>();
            // Three points bending from straight to sideways give the curvature check a curve to
            // measure.
            spline.SetPoints(new[] { new SplinePoint(Vector3.zero), new SplinePoint(new Vector3(0, 0, 100)), new SplinePoint(new Vector3(100, 0, 200)) });
            var check = new GameObject("CurvatureCheck");
            check.AddComponent<MeshRenderer>().material = new Material((Shader)null);
            Host.SetField(check.AddComponent<CurvatureCheck>(), "_spline", spline);
            blur = new GameObject("BlurPlane");
            blur.AddComponent<MeshRenderer>().material = new Material((Shader)null);
            blur.AddComponent<BlurControl>();
            new GameObject("ShaderTime").AddComponent<SetShaderTime>().materials = new[] { shaderMat };
            tube = new GameObject("TubeLight");
            new GameObject("PerfDebug").AddComponent<PerfDebug>().TubeLights.Add(tube);
            new GameObject("Prefs").AddComponent<RemovePlayerPrefs>();
            glow = new GameObject("ShipColors");
            Host.SetField(glow.AddComponent<RetrieveColors>(), "Ship", _ships[0]);
            var scaled = new GameObject("ScaledView");
            scaled.AddComponent<UnityEngine.UI.RawImage>().texture = texture;
            scaled.AddComponent<EnableReolutionScaling>();
            probe = new GameObject("Probe");
            // The probe is expected to keep its object active after the run.
            Host.SetField(probe.AddComponent<FixedUpdateReflectionProbe>(), "_probe", probe.AddComponent<ReflectionProbe>());
        });
        Assert.NotSame(menuProfile, menuCam.GetComponent<PostProcessingBehaviour>().profile); // the options act on a copy of the asset
        // Fire1 and Up are held for the 0.5 s run, then Fire1 is released before the bloom option
        // changes.
        Input.SetButton("Fire1", true);
        Input.SetButton("Up", true);
        Host.RunSeconds(0.5f);
        Input.SetButton("Fire1", false);
        // Disabling bloom after start-up must reach the menu camera's copied profile within one
        // frame while leaving the asset on.
        _setup.DisableBloom = true;
        Host.Frames(1);
        Assert.False(menuCam.GetComponent<PostProcessingBehaviour>().profile.bloom.enabled);
        Assert.True(menuProfile.bloom.enabled);
        // A strength of 0.5 is expected to read back as 0.6 on the overlay's material instance.
        overlay.SetStrengthPercentage(0.5f);
        Assert.Equal(0.6f, Host.GetField<Material>(overlay, "ScreenEffectInst").GetFloat("_EffectStrength"), 3);
        Assert.Same(_profiles[0], spectator.GetComponent<PostProcessingBehaviour>().profile);
        Assert.Equal(1, spectator.GetComponent<Camera>().targetDisplay); // not switched to: the player's camera keeps display 0
        // From the spectator at (0,20,120) to the icon at (0,0,50), the offsets are 20 and 70.
        // That is sqrt(5300) ≈ 72.80 m, and 72.80/25 ≈ 2.91.
        Assert.Equal(2.91f, icon.transform.localScale.x, 2); // about 72.8 m from the camera, over 25
        Assert.False(tube.activeSelf);
        Assert.Equal(0.5f, blur.GetComponent<Renderer>().material.GetFloat("_blurSizeXY"), 1);
        Assert.True(shaderMat.GetFloat("_TimeEffect") > 0f);
        Assert.Equal(Color.black, glow.GetComponent<RetrieveColors>().GetBaseColor()); // no renderer on the ship
        // Halfway along each axis from zero to (2,4,6) gives (1,2,3).
        Assert.Equal(new Vector3(1, 2, 3), LerpExtension.LerpRelative(Vector3.zero, new Vector3(2, 4, 6), 0.5f, Vector3.right, 0.5f, Vector3.up, 0.5f, Vector3.forward));
        Assert.Equal(1280, texture.width);
        Assert.True(probe.activeSelf);
        // The D key is held for one frame, after which no BloomSetting preference may remain.
        Input.SetKey(KeyCode.D, true);
        Host.Frames(1);
        Assert.False(PlayerPrefs.HasKey("BloomSetting"));
        Assert.True(Faults().Length == 0, string.Join("\n", Faults()));
    }
}

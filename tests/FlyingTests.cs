// Job: flying the ship (VehicleControl input into VehicleBehaviour's hover, thrust, steering, boost) and the bots that race it (AI targets).
using System.Linq;
using Dreamteck.Splines;
using I2.Loc;
using Rewired;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// A race level as the game holds it: the persistent managers (made in the menu scene), the player prefab, and a level with a
// flat box-collider road along +X, its spline, finish line, AI target line, first camera and start sequence.
internal static class RaceLevel
{
    /// <summary>
    /// Level is both the BuildName in LevelData and the scene name Start matches when a scene
    /// loads.
    /// </summary>
    public const string Level = "Urban1";
    /// <summary>
    /// The road is on layer 0 and the ship on layer 8. The vehicle's _layerMask is 1 &lt;&lt; 0 =
    /// 1, which covers only the road's layer.
    /// </summary>
    public const int RoadLayer = 0, ShipLayer = 8;

    /// <summary>
    /// Set by BuildManagers under an inactive DontDestroyOnLoad holder. The prefab therefore lasts
    /// across the level load, and its components stay asleep until it is copied.
    /// </summary>
    public static GameObject Prefab;

    // loads the menu (managers wake there), then the level with humans + bots; runs until the race has started
    public static void Start(int humans = 1, int bots = 0, System.Action<Scene> extra = null)
    {
        // Each Start adds a handler. MenuScene gets the managers; the level gets its road, spline,
        // targets and cameras, then extra builds a test's own objects.
        Host.SceneLoading += scene =>
        {
            if (scene.name == "MenuScene") BuildManagers();
            if (scene.name == Level) { BuildLevel(); extra?.Invoke(scene); }
        };
        SceneManager.LoadScene("MenuScene");
        // Two frames let the menu load and its managers wake before GameSetupScript.Instance is
        // written.
        Host.Frames(2);
        // the menu's choices for the race
        GameSetupScript.Instance.NumberOfPlayers = humans;
        GameSetupScript.Instance.Bots = bots;
        // The player and bot counts are set between the two loads, so they are in place when the
        // level loads.
        SceneManager.LoadScene(Level);
        // Forty track-aware frames run here. The tests then expect GameIsStarted to be true.
        Frames(40);
    }

    // the track manager's background thread is ended as the level's OnDestroy would
    public static void Stop()
    {
        // Both null checks let Dispose run even when Start failed before the level or its track
        // manager existed.
        if (ObjectManager.Instance != null && ObjectManager.Instance.RaceTrackManager != null) ObjectManager.Instance.RaceTrackManager.EndSplineThread();
    }

    // frames of the loop, each after the track thread has handed in its results (as it does well within a frame in the game)
    public static void Frames(int n = 1)
    {
        for (int i = 0; i < n; i++)
        {
            TrackManager track = ObjectManager.Instance != null ? ObjectManager.Instance.RaceTrackManager : null;
            // While the track manager is tracking, each frame first waits up to 5000 ms for its
            // private TreadFinished flag. On timeout the assertion fails with "track thread
            // stuck".
            if (track != null && track._startTracking)
                Assert.True(System.Threading.SpinWait.SpinUntil(() => Host.GetField<bool>(track, "TreadFinished"), 5000), "track thread stuck");
            Host.Frames(1);
        }
    }

    /// <summary>
    /// Rounds up to whole frames, and the 1e-4 stops a float quotient just above an integer from
    /// adding a frame. If FrameTime were 0.02, Run(3f) would give Ceiling(150.00001 - 0.0001) = 150
    /// frames, not 151.
    /// </summary>
    public static void Run(float seconds) { Frames((int)System.Math.Ceiling(seconds / Host.FrameTime - 1e-4)); }

    /// <summary>
    /// Players are indexed humans first, then bots: with one human and one bot, index 1 is the bot.
    /// </summary>
    public static GameObject Ship(int player) { return ObjectManager.Instance.AllPlayerShips[player]; }
    public static VehicleBehaviour Vehicle(int player) { return ObjectManager.Instance.AllPlayerVehicleBehaviour[player]; }

    // the exceptions the game's messages and coroutines threw (the game's own error logs are not faults)
    public static void NoExceptions(string knownElsewhere = null)
    {
        // Only entries that start with "Exception" count. When knownElsewhere is given, entries
        // containing it are dropped, and any that remain are listed in the failure message.
        string[] thrown = Host.Errors.Where(e => e.StartsWith("Exception") && (knownElsewhere == null || !e.Contains(knownElsewhere))).ToArray();
        Assert.True(thrown.Length == 0, string.Join("\n", thrown));
    }

    /// <summary>
    /// Built in MenuScene. The setup points at Urban1 as a single race with the start sequence
    /// disabled in quick race mode, and GameManager gets the player prefab.
    /// </summary>
    static void BuildManagers()
    {
        var setup = Scenes.BuildPersistentObjects();
        Host.SetField(setup, "_currentLevel", new LevelData { BuildName = Level, RaceMode = GameManager.RaceType.Single });
        Host.SetField(setup, "_disableStartSequence", true);
        Host.SetField(setup, "GameMode", GameManager.GameMode.QuickRace);
        new GameObject("ObjectManager").AddComponent<ObjectManager>();
        var holder = new GameObject("Prefabs");
        // DontDestroyOnLoad keeps the holder through the level load. Deactivating it stops the
        // prefab's components from running on their own.
        Object.DontDestroyOnLoad(holder);
        holder.SetActive(false);
        Prefab = BuildPlayerPrefab(holder.transform);
        var gm = new GameObject("GameManager").AddComponent<GameManager>();
        Host.SetField(gm, "_playerPrefab", Prefab);
        Host.SetField(gm, "_currentGameType", GameManager.GameType.SinglePlayer);
        new GameObject("AudioManager").AddComponent<AudioManager>();
        var db = new GameObject("LevelDatabase").AddComponent<LevelDatabase>();
        db.LevelDataList.Add(new LevelData { BuildName = Level });
    }

    static void BuildLevel()
    {
        var road = new GameObject("Road");
        road.layer = RoadLayer;
        // The box's centre is at x 500, y -1, with size 1600 by 2 by 80. It therefore spans x -300
        // to 1300 and z -40 to 40, with its top at y 0.
        road.transform.position = new Vector3(500f, -1f, 0f);
        road.AddComponent<BoxCollider>().size = new Vector3(1600f, 2f, 80f);

        var spline = new GameObject("MainSpline").AddComponent<SplineComputer>();
        // Three points along y 0, from x -200 to 1000, all lie over the road.
        spline.SetPoints(new[] { new SplinePoint(new Vector3(-200f, 0f, 0f)), new SplinePoint(new Vector3(400f, 0f, 0f)), new SplinePoint(new Vector3(1000f, 0f, 0f)) });
        var finish = new GameObject("FinishLine");
        var track = new GameObject("TrackManager").AddComponent<TrackManager>();
        Host.SetField(track, "_finishLineposition", finish);
        // The finish line object stays at the origin. The track manager gets one spline list
        // holding the one spline.
        Host.SetField(track, "_listofSplineComputer", new[] { new SplineList { _List = new[] { spline } } });

        var targets = new GameObject("AITargets");
        var line = new GameObject("Line0");
        line.transform.SetParent(targets.transform);
        // Twelve targets sit under Line0 at x = 40 + 60i, all on z 0: Target1 at 100, Target2 at
        // 160, up to Target12 at 760. GetChild(i - 1) is the target just parented.
        for (int i = 1; i <= 12; i++)
        {
            new GameObject("Target" + i).transform.SetParent(line.transform);
            line.transform.GetChild(i - 1).position = new Vector3(40f + 60f * i, 0f, 0f);
        }
        targets.AddComponent<AITargetStructure>()._orderList = new System.Collections.Generic.List<nextOrder> { new nextOrder { NextOrder = new System.Collections.Generic.List<int> { 0 }, TargetList = line } };

        new GameObject("Players");
        new GameObject("FinishTrigger");
        new GameObject("RaceSummaryPanel");
        var profile = ScriptableObject.CreateInstance<PostProcessingProfile>();
        var container = new GameObject("ProfileContainer").AddComponent<ProfileContainerScript>();
        // The same profile goes into all four slots.
        foreach (string f in new[] { "_profile0", "_profile1", "_profile2", "_profile3" }) Host.SetField(container, f, profile);
        BuildFirstCamera(profile);
        var intro = new GameObject("IntroCamera", typeof(UnityEngine.Playables.PlayableDirector));
        // The intro camera is tagged CinematicCamera, and its swooping child starts inactive.
        intro.tag = "CinematicCamera";
        var swoop = Child(intro.transform, "SwoopingIntro", typeof(MeshRenderer), typeof(UnityEngine.Playables.PlayableDirector));
        swoop.SetActive(false);
        Host.SetField(intro.AddComponent<IntroCinematics>(), "_introSwoopingSetup", swoop.AddComponent<IntroSwoopingSetup>());
        new GameObject("EnableOnStartSequence").AddComponent<EnableOnStartSequence>();
    }

    static void BuildFirstCamera(PostProcessingProfile profile)
    {
        var cam = new GameObject("Camera");
        cam.AddComponent<Camera>();
        cam.AddComponent<PostProcessingBehaviour>().profile = profile;
        cam.AddComponent<PostProcessSetup>();
        cam.AddComponent<Kino.AnalogGlitch>();
        cam.AddComponent<UnityStandardAssets.ImageEffects.MotionBlur>();
        cam.AddComponent<UnityEngine.Playables.PlayableDirector>();
        cam.AddComponent<Cinemachine.CinemachineBrain>();
        var ui = new GameObject("UICamera");
        ui.AddComponent<Camera>();
        ui.transform.SetParent(cam.transform);
        // The UI camera is a child of the main camera and is handed to ActivateThisObject.
        Host.SetField(cam.AddComponent<ActivateThisObject>(), "_cameraUI", ui);
        cam.AddComponent<CameraFollow>();
    }

    static GameObject Child(Transform parent, string name, params System.Type[] components)
    {
        // The component types go straight to the GameObject constructor. SetParent with false
        // keeps the local transform values.
        var go = new GameObject(name, components);
        go.transform.SetParent(parent, false);
        return go;
    }

    static TextMeshProUGUI Text(Transform parent, string name, string text = "")
    {
        // Every HUD text gets a Localize component next to its TextMeshProUGUI.
        var t = Child(parent, name).AddComponent<TextMeshProUGUI>();
        t.gameObject.AddComponent<Localize>();
        t.text = text;
        return t;
    }

    static GameObject BuildPlayerPrefab(Transform holder)
    {
        // The prefab root carries PlayerID and PlayerObjectConfiguration. The configuration's
        // private fields are filled with the canvas, texts and ship built below.
        var root = Child(holder, "Player", typeof(PlayerID));
        var config = root.AddComponent<PlayerObjectConfiguration>();

        // the player's HUD canvas
        var canvas = Child(root.transform, "Canvas", typeof(Canvas));
        var playerCanvas = canvas.AddComponent<PlayerCanvas>();
        Host.SetField(playerCanvas, "_restartTimer", Text(canvas.transform, "RestartTimer"));
        Host.SetField(playerCanvas, "_info", Text(canvas.transform, "Info"));
        // These four fields get bare child objects.
        foreach (string f in new[] { "_timeLine", "_topLeftShadow", "_topRightShadow", "_plrMsg" }) Host.SetField(playerCanvas, f, Child(canvas.transform, f));
        var overlay = Child(canvas.transform, "HealthOverlay", typeof(CanvasGroup), typeof(HealthOverlay));
        Host.SetField(config, "_canvas", playerCanvas);
        Host.SetField(config, "_healthOverlay", overlay);
        foreach (string f in new[] { "_playerMessage", "_playerTimeMessage", "_playerTimeDiffMessage", "_playerTime", "_playerBestDistance" }) Host.SetField(config, f, Text(canvas.transform, f));
        // The lap texts start as "{0}", while the other texts start empty.
        Host.SetField(config, "_playerBestLap", Text(canvas.transform, "BestLap", "{0}"));
        Host.SetField(config, "_playerLastLap", Text(canvas.transform, "LastLap", "{0}"));
        Host.SetField(config, "_playerMessageTimeLineDirector", Child(canvas.transform, "MessageTimeline").AddComponent<UnityEngine.Playables.PlayableDirector>());
        Host.SetField(config, "_SingleUI", Child(canvas.transform, "SingleUI"));
        Host.SetField(config, "_CountDownUI", Child(canvas.transform, "CountDownUI"));
        Host.SetField(config, "_playerTrapCam", Child(canvas.transform, "TrapCam").AddComponent<RawImage>());
        Host.SetField(config, "_opponentTag", Child(canvas.transform, "OpponentTag"));
        Host.SetField(config, "_reflectionProbe", Child(root.transform, "ReflectionProbeHolder"));

        // the ship, facing +Z in the prefab; engines behind it
        var ship = Child(root.transform, "Ship", typeof(Rigidbody));
        // The ship is on layer 8, off the road's layer, and tagged Player.
        ship.layer = ShipLayer;
        ship.tag = "Player";
        // The collider is 3 wide, 1 high and 5 long along Z, so its back face is at z -2.5.
        ship.AddComponent<BoxCollider>().size = new Vector3(3f, 1f, 5f);
        Host.SetField(config, "_ship", ship);
        var vb = ship.AddComponent<VehicleBehaviour>();
        ship.AddComponent<VehicleControl>();
        ship.AddComponent<VehicleVisuals>();
        var pc = ship.AddComponent<PlayerCollision>();
        ship.AddComponent<AI_GenerateDirectionVector>();
        ship.AddComponent<GhostBehaviour>();
        Host.SetField(vb, "_layerMask", (LayerMask)(1 << RoadLayer));
        Host.SetField(vb, "_hoverGravity", 1f);
        // A straight curve from (0, 0) to (1, 1).
        Host.SetField(vb, "_boostColorCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)));
        foreach (string f in new[] { "PSFL", "PSFR", "PSBL", "PSBR", "DustParticles", "TrailParticles", "ElectricParticles" }) Host.SetField(vb, f, Child(ship.transform, f, typeof(ParticleSystem)));
        Host.SetField(vb, "HeightSensor", Child(ship.transform, "HeightSensor"));
        var engines = Child(ship.transform, "Engines");
        var left = Child(engines.transform, "EngineL", typeof(ParticleSystem));
        var right = Child(engines.transform, "EngineR", typeof(ParticleSystem));
        // Both engines sit at z -2.5, level with the collider's back face, one unit either side of
        // the centre.
        left.transform.localPosition = new Vector3(-1f, 0f, -2.5f);
        right.transform.localPosition = new Vector3(1f, 0f, -2.5f);
        Host.SetField(vb, "PS_Engine_L", left);
        Host.SetField(vb, "PS_Engine_R", right);
        Host.SetField(ship.AddComponent<SoundScript_Engine>(), "EnginePosition", engines);
        Child(ship.transform, "Model", typeof(ConfigureShip));
        Host.SetField(vb, "PS_Break_L", Child(ship.transform, "BreakL").AddComponent<ParticleSystem>());
        Host.SetField(vb, "PS_Break_R", Child(ship.transform, "BreakR").AddComponent<ParticleSystem>());
        Host.SetField(vb, "LeftTrigger", Child(ship.transform, "LeftTrigger", typeof(TriggerState)));
        Host.SetField(vb, "RightTrigger", Child(ship.transform, "RightTrigger", typeof(TriggerState)));
        Host.SetField(vb, "ShipBody", Child(ship.transform, "ShipBody", typeof(Animator)));
        Host.SetField(vb, "_reflectionProbe", Child(ship.transform, "ReflectionProbe").AddComponent<ReflectionProbe>());
        Host.SetField(vb, "ExhaustLight1", Child(ship.transform, "ExhaustLight").AddComponent<Light>());

        Host.SetField(pc, "_frontalCollisionExplosion", Child(ship.transform, "Explosion", typeof(ParticleSystem)));
        // Each wall grind effect gets a Sparks particle child.
        foreach (string f in new[] { "_leftWallGrind", "_rightWallGrind" })
        {
            var grind = Child(ship.transform, f, typeof(ParticleSystem));
            Child(grind.transform, "Sparks", typeof(ParticleSystem));
            Host.SetField(pc, f, grind);
        }
        Host.SetField(pc, "_blockoutEngine", Child(ship.transform, "BlockoutEngine"));
        Host.SetField(pc, "_blockoutBackFans", Child(ship.transform, "BlockoutBackFans"));

        // the HUD on the ship
        var ui = Child(ship.transform, "OnShipUI", typeof(CanvasGroup), typeof(UnityEngine.Playables.PlayableDirector));
        var onShip = ui.AddComponent<OnShipUI>();
        Host.SetField(config, "_onShipUI", ui);
        Host.SetField(onShip, "_position", Text(ui.transform, "Position"));
        Host.SetField(onShip, "_laps", Text(ui.transform, "Laps"));
        Host.SetField(onShip, "_speed", Text(ui.transform, "Speed"));
        Host.SetField(onShip, "_kmh", Text(ui.transform, "Kmh"));
        Host.SetField(onShip, "_trapIcon", Child(ui.transform, "TrapIcon").AddComponent<Image>());
        var dots = new System.Collections.Generic.List<GameObject>();
        // Ten dots, each with an Image and a PowerUIDot, are kept in one list.
        for (int i = 0; i < 10; i++) dots.Add(Child(ui.transform, "Dot" + i, typeof(Image), typeof(PowerUIDot)));
        Host.SetField(onShip, "_dotImageList", dots);
        var body = Child(ship.transform, "BodyHUD", typeof(MeshRenderer));
        // Eleven stripe positions, all zero.
        Host.SetField(body.AddComponent<HUDonBodyUI>(), "_stripePositions", new float[11]);
        Host.SetField(onShip, "_HUDonBodyUI", body.GetComponent<HUDonBodyUI>());
        Host.SetField(onShip, "_trapShield", Child(ship.transform, "TrapShield", typeof(MeshRenderer)));
        var behind = Child(ui.transform, "PlayerBehindArrow");
        Child(behind.transform, "Arrow", typeof(Image));
        Host.SetField(onShip, "_playerBehindArrow", behind);
        var danger = Child(ui.transform, "DangerIndicator");
        Child(danger.transform, "Icon", typeof(Image));
        Host.SetField(onShip, "DangerIndicator", danger);
        Host.SetField(onShip, "_dangerAnim", Child(ui.transform, "DangerAnim").AddComponent<UnityEngine.Playables.PlayableDirector>());
        Host.SetField(onShip, "_PowerDotDirector", Child(ui.transform, "PowerDotAnim").AddComponent<UnityEngine.Playables.PlayableDirector>());
        // A flat curve at 1.
        Host.SetField(onShip, "_pickupScalingCurve", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f)));
        return root;
    }
}

public class FlyingTests : WorldTest, System.IDisposable
{
    /// <summary>
    /// xUnit calls Dispose after each test, including after a failure, so the track thread is ended
    /// every time.
    /// </summary>
    public void Dispose() { RaceLevel.Stop(); }

    // the controller's actions as the game's Rewired map names them (VehicleControl)
    const string Throttle = "Throttle", Steer = "Steer", Boost = "Boost";

    /// <summary>
    /// After three seconds at rest, the race should have started and the ship should hover within
    /// half a unit of its hover height. Three seconds of full throttle are then expected to carry
    /// it over 30 units along +X, the road's direction, and a right steer to swing its nose toward
    /// -Z.
    /// </summary>
    [Fact]
    public void HumanFliesTheShip()
    {
        RaceLevel.Start();
        var ship = RaceLevel.Ship(0);
        var vb = RaceLevel.Vehicle(0);
        RaceLevel.Run(3f);
        Assert.True(GameManager.Instance.GameIsStarted);
        Assert.InRange(vb.GetCurrentHoveringHeight(), vb.GetHoverHeight() - 0.5f, vb.GetHoverHeight() + 0.5f);
        Assert.InRange(ship.GetComponent<Rigidbody>().velocity.magnitude, 0f, 0.5f);

        Vector3 start = ship.transform.position;
        ReInput.SetAxis(0, Throttle, 1f);
        RaceLevel.Run(3f);
        Assert.Equal(1f, ship.GetComponent<VehicleControl>().GetThrottle());
        Assert.True(ship.transform.position.x - start.x > 30f, "moved " + (ship.transform.position - start));
        Assert.True(vb.GetSpeed() > 10f);
        Assert.InRange(vb.GetCurrentHoveringHeight(), vb.GetHoverHeight() - 1f, vb.GetHoverHeight() + 1f);

        // With the nose along +X, turning right in Unity's left-handed axes points it toward -Z.
        // Hence forward.z is expected below -0.3 after half a second.
        ReInput.SetAxis(0, Steer, 1f);
        RaceLevel.Run(0.5f);
        Assert.True(ship.transform.forward.z < -0.3f, "forward " + ship.transform.forward);
        RaceLevel.NoExceptions();
    }

    /// <summary>
    /// Boost with no pickups is expected to leave the ship still and count no boost. With six
    /// pickups, one press is expected to push speed past 100 and leave one pickup, so one boost
    /// uses five.
    /// </summary>
    [Fact]
    public void BoostSpendsPickupsAndNeedsThem()
    {
        RaceLevel.Start();
        var vb = RaceLevel.Vehicle(0);
        RaceLevel.Run(2f);

        ReInput.SetButton(0, Boost, true);
        RaceLevel.Run(0.5f);
        ReInput.SetButton(0, Boost, false);
        Assert.InRange(vb.GetSpeed(), -1f, 1f);
        Assert.Equal(0, GameManager.Instance.GetPlayerdata(0).BoostsTriggered);

        for (int i = 0; i < 6; i++) vb.AddPickup();
        // Two frames pass between adding the pickups and pressing Boost.
        RaceLevel.Frames(2);
        ReInput.SetButton(0, Boost, true);
        RaceLevel.Run(0.2f);
        ReInput.SetButton(0, Boost, false);
        Assert.True(vb.GetSpeed() > 100f, "speed " + vb.GetSpeed());
        Assert.Equal(1, vb.GetNumPickups());
        Assert.Equal(1, GameManager.Instance.GetPlayerdata(0).BoostsTriggered);
        RaceLevel.NoExceptions();
    }

    [Fact]
    public void BotFliesAlongTheAITargets()
    {
        // One human and one bot, so the bot is player 1.
        RaceLevel.Start(humans: 1, bots: 1);
        var bot = RaceLevel.Ship(1);
        Assert.True(RaceLevel.Vehicle(1).ISAI());
        RaceLevel.Run(10f);
        Transform second = GameObject.Find("Target2").transform;
        // Target2 is at x 160. The bot is expected past it, within 10 units of the road's centre
        // line, and facing near +X: a Dot above 0.9 means an angle under about 25.8 degrees.
        Assert.True(bot.transform.position.x > second.position.x, "bot at " + bot.transform.position);
        Assert.InRange(bot.transform.position.z, -10f, 10f);
        Assert.True(Vector3.Dot(bot.transform.forward, Vector3.right) > 0.9f);
        // the start without the intro (the game's debug setting) enables every player's camera, bots have none (GameManager.cs:1258)
        RaceLevel.NoExceptions("GameManager.StartSequence");
    }

    // a double tap of an air brake starts the barrel roll (StrafeSequence); a pitched turbine levels itself (TurbineRotation); the speed
    // particles follow the ship (SpeedBehaviour); race line markers drop along "Ship" (RaceLineGenerator); after the finish the AI flies
    [Fact]
    public void StrafeTurbineSpeedParticlesRaceLineAndAIAfterFinish()
    {
        RaceLevel.Start();
        var ship = RaceLevel.Ship(0);
        var vb = RaceLevel.Vehicle(0);
        TurbineRotation turbine = null;
        SpeedBehaviour particles = null;
        RaceLineGenerator line = null;
        Host.Build(() =>
        {
            turbine = new GameObject("Turbine", typeof(Rigidbody)).AddComponent<TurbineRotation>();
            turbine.transform.SetParent(ship.transform, false);
            // The turbine starts pitched 30 degrees under the ship, with gravity off and a floor
            // normal of up. After two seconds its pitch is expected under 10 degrees.
            turbine.transform.localEulerAngles = new Vector3(30f, 0f, 0f);
            turbine.GetComponent<Rigidbody>().useGravity = false;
            turbine.FloorNormal = Vector3.up;
            particles = new GameObject("SpeedParticles", typeof(ParticleSystem)).AddComponent<SpeedBehaviour>();
            Host.SetField(particles, "_player", ship);
            line = new GameObject("RaceLine").AddComponent<RaceLineGenerator>();
            Host.SetField(line, "_indicator", new GameObject("Indicator"));
        });
        RaceLevel.Run(2f);
        float pitch = turbine.transform.localEulerAngles.x;
        // localEulerAngles gives 0 to 360, so a pitch above 180 is read as negative: 355 counts as
        // -5.
        Assert.True(System.Math.Abs(pitch > 180f ? pitch - 360f : pitch) < 10f, "turbine pitch " + pitch);
        // The speed particles are expected to stay 19 to 21 units from the ship.
        Assert.InRange(Vector3.Distance(particles.transform.position, ship.transform.position), 19f, 21f);

        Assert.False(vb.IsBarrelRolling());
        // The left air brake is pressed, released and pressed again on three frames in a row,
        // making a double tap. It is set back to 0 afterwards.
        foreach (float brake in new[] { 1f, 0f, 1f })
        {
            ReInput.SetAxis(0, "Left Airbrake", brake);
            RaceLevel.Frames(1);
        }
        Assert.True(vb.IsBarrelRolling());
        ReInput.SetAxis(0, "Left Airbrake", 0f);

        ReInput.SetAxis(0, Throttle, 1f);
        RaceLevel.Run(2f);
        // Two seconds at full throttle are expected to drop 7 to 9 markers under the race line,
        // the last more than 10 units along X past the first.
        Assert.InRange(line.transform.childCount, 7, 9);
        Assert.True(line.transform.GetChild(line.transform.childCount - 1).position.x - line.transform.GetChild(0).position.x > 10f);

        // Throttle is released before Finish, so any distance covered after the finish comes from
        // the AI, not from player input.
        ReInput.SetAxis(0, Throttle, 0f);
        // the first place's voice-over, as the menu scene's AudioManager holds it
        Host.SetField(AudioManager.Instance, "_finishVoiceOver_V01", new System.Collections.Generic.List<FMODTRack> { new FMODTRack() });
        // and the finish camera already in place (its prefab's timeline is scene data)
        Host.SetField(Object.FindObjectOfType<CameraFollow>(), "VirtualCamObject", new GameObject("FinishCam", typeof(UnityEngine.Playables.PlayableDirector), typeof(Cinemachine.CinemachineVirtualCamera)));
        // After Finish(1) the ship is expected to be AI and to cover over 30 units along X in
        // three seconds.
        vb.Finish(1);
        Assert.True(vb.ISAI());
        float x = ship.transform.position.x;
        RaceLevel.Run(3f);
        Assert.True(ship.transform.position.x - x > 30f, "after finish at " + ship.transform.position);
        RaceLevel.NoExceptions();
    }
}

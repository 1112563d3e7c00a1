// Job: a race starts: the level scene loads, players are spawned and set up, the level comes in, intro and countdown.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Cinemachine;
using Dreamteck.Splines;
using I2.Loc;
using Kino;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.Timeline;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

// What the splash, menu and level scenes hold, built as the scenes would hold them; the race is driven through the game's code.
internal sealed class RaceScene : IDisposable
{
    /// <summary>
    /// The level's scene name, matched by the load hook, loaded by Load and given as the
    /// LevelData's BuildName.
    /// </summary>
    public const string Level = "Urban1";
    /// <summary>
    /// Radius of the circular track that TrackPoint, Place, the spline and the AI targets are all
    /// built on.
    /// </summary>
    public const float Radius = 200f;

    /// <summary>
    /// Set in Load from the persistent objects.
    /// </summary>
    public GameSetupScript Setup;
    /// <summary>
    /// Taken from ObjectManager once the level has loaded; until then null, which Frame and Dispose
    /// check.
    /// </summary>
    public TrackManager Track;

    // the persistent objects of the splash and menu scenes, then the level scene with "players" humans and "bots" bots
    public static RaceScene Load(int players, int bots, GameManager.RaceType raceType = GameManager.RaceType.Single, int laps = 3,
        bool disableStartSequence = false, Action<LevelData> level = null)
    {
        var scene = new RaceScene();
        // Builds the menu or the level content on loading the scene with that name, so the game
        // code finds it when it wakes.
        Host.SceneLoading += s =>
        {
            if (s.name == "MenuScene") scene.BuildMenuScene(raceType, level);
            if (s.name == Level) scene.BuildLevelScene();
        };
        Host.Build(() =>
        {
            scene.Setup = Scenes.BuildPersistentObjects();
        });
        SceneManager.LoadScene("MenuScene");
        // Two frames let the menu's managers wake; GameManager.Instance is read afterwards, and it
        // exists only because BuildMenuScene made a GameManager.
        Host.Frames(2);
        SaveManager.SaveDisplayName("Pilot"); // the player's account
        // the menu's choices
        scene.Setup.NumberOfPlayers = players;
        scene.Setup.Bots = bots;
        scene.Setup.Laps = laps;
        scene.Setup.SetGameMode(GameManager.GameMode.QuickRace);
        GameManager.Instance.DisableStartSequence = disableStartSequence;
        // The flag is given both to the GameManager and to the set-up object's private field.
        Host.SetField(scene.Setup, "_disableStartSequence", disableStartSequence);
        SceneManager.LoadScene(Level);
        // This single frame is the level's load frame, which the start-sequence test counts as the
        // first.
        Host.Frames(1);
        scene.Track = ObjectManager.Instance.RaceTrackManager;
        return scene;
    }

    // one frame, after the track thread has handed in its results (Update only consumes them once it has finished)
    public void Frame(int n = 1)
    {
        for (int i = 0; i < n; i++)
        {
            // Once tracking has begun, each frame first waits up to 5 s for the thread's finished
            // flag, so the frame's Update sees its results; a thread that does not finish fails
            // the test.
            if (Track != null && Track._startTracking)
                Assert.True(SpinWait.SpinUntil(() => Host.GetField<bool>(Track, "TreadFinished"), 5000), "track thread stuck");
            Host.Frames(1);
        }
    }

    /// <summary>
    /// Rounds up, so a span that is not a whole number of frames gets one frame more.
    /// </summary>
    public void Seconds(float s) { Frame((int)Math.Ceiling(s / Host.FrameTime)); }

    // runs the start: level parts, intro and countdown until the race has started
    public void RunStart()
    {
        // At most 60 × 20 = 1200 frames; the assertion turns a start that stalls into a failure.
        for (int i = 0; i < 60 * 20 && !GameManager.Instance.GameIsStarted; i++) Frame();
        Assert.True(GameManager.Instance.GameIsStarted);
    }

    // a point of the track (a circle in the XZ plane, run counter-clockwise seen from above) at a fraction of a lap
    public static Vector3 TrackPoint(float fraction, float lateral = 0f)
    {
        // Fraction 0.25 gives angle π/2, so (0, 0, 1) × 200 plus the 2.7 lift = (0, 2.7, 200);
        // lateral widens or narrows the radius.
        float a = fraction * 2f * Mathf.PI;
        return new Vector3(Mathf.Cos(a), 0f, Mathf.Sin(a)) * (Radius + lateral) + Vector3.up * 2.7f;
    }

    // moves a ship as the flying would: along the track, facing along it, held there
    public static void Place(int player, float fraction)
    {
        GameObject ship = ObjectManager.Instance.AllPlayerShips[player];
        // Offset player × 3 − 3 puts player 0 at −3 (inside), player 1 on the line and player 2 at
        // +3, side by side.
        ship.transform.position = TrackPoint(fraction, player * 3f - 3f);
        float a = fraction * 2f * Mathf.PI;
        // (−sin a, 0, cos a) is the derivative of (cos a, sin a), i.e. the counter-clockwise
        // direction of travel.
        ship.transform.rotation = Quaternion.LookRotation(new Vector3(-Mathf.Sin(a), 0f, Mathf.Cos(a)), Vector3.up);
        Rigidbody rb = ship.GetComponent<Rigidbody>();
        // Zeroed velocities keep physics from carrying the ship away from the placed point before
        // the next frame.
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
    }

    // the fraction of a lap a ship is at (0 at the finish line)
    public static float FractionOf(int player)
    {
        Vector3 p = ObjectManager.Instance.AllPlayerShips[player].transform.position;
        // Atan2 returns −π..π, so f is −0.5..0.5; negatives get 1 added, e.g. (0, y, −200) gives
        // −0.25, then 0.75.
        double f = Math.Atan2(p.z, p.x) / (2 * Math.PI);
        return (float)(f < 0 ? f + 1 : f);
    }

    // drives the ships still alive along the track, each at its speed (laps per second), one frame at a time until "until"
    public void Drive(float[] lapsPerSecond, Func<bool> until, float maxSeconds = 60f)
    {
        // Start fractions come from where the ships are now, so driving picks up from any
        // placement; the array's length sets how many ships, from player 0 up, are driven.
        float[] at = lapsPerSecond.Select((_, i) => FractionOf(i)).ToArray();
        // The frame cap is maxSeconds / FrameTime, so a condition that never comes true ends in
        // the failing assertion below.
        for (int frame = 0; frame < maxSeconds / Host.FrameTime && !until(); frame++)
        {
            for (int i = 0; i < at.Length; i++)
            {
                // A ship that is not alive is skipped and keeps its fraction.
                if (!ObjectManager.Instance.AllPlayerShips[i].GetComponent<PlayerCollision>().Alive) continue;
                // Scaled by Time.timeScale, so driving slows or stops with game time: 0.1 laps per
                // second at scale 1 gives one lap in 10 s.
                at[i] += lapsPerSecond[i] * Time.timeScale * Host.FrameTime;
                Place(i, at[i]);
            }
            Frame();
        }
        Assert.True(until());
    }

    /// <summary>
    /// Only errors beginning with "Exception" count, so logged messages of other kinds do not fail
    /// a test.
    /// </summary>
    public static IEnumerable<string> Exceptions { get { return Host.Errors.Where(e => e.StartsWith("Exception")); } }

    public void Dispose()
    {
        // Stops the spline thread that tracking starts.
        if (Track != null) Track.EndSplineThread();
    }

    void BuildMenuScene(GameManager.RaceType raceType, Action<LevelData> level)
    {
        var objectManager = new GameObject("ObjectManager").AddComponent<ObjectManager>();
        var gameManager = new GameObject("GameManager").AddComponent<GameManager>();
        // The player prefab the GameManager spawns each player from.
        Host.SetField(gameManager, "_playerPrefab", BuildPlayerPrefab());
        new GameObject("CampaignData").AddComponent<CampaignData>();
        new GameObject("CampaignManager").AddComponent<CampaignManager>();
        new GameObject("CampaignDatabase").AddComponent<CampaignDatabase>();
        var audio = new GameObject("AudioManager").AddComponent<AudioManager>();
        // Each of the two voice-over lists gets eight tracks, "event:/VO/Finish1" to
        // "event:/VO/Finish8".
        foreach (var voiceOver in new[] { "_finishVoiceOver_V01", "_finishVoiceOver_V02" })
            Host.SetField(audio, voiceOver, Enumerable.Range(1, 8).Select(p => new FMODTRack { Sound = "event:/VO/Finish" + p }).ToList());
        var data = new LevelData { LevelName = "Urban 1", BuildName = Level, BuildIndex = 3, RaceMode = raceType, CheckpointDatas = new List<CheckPointsData>() };
        // Lets a caller change the level data before it goes into the database and the set-up.
        level?.Invoke(data);
        var database = new GameObject("LevelDatabase").AddComponent<LevelDatabase>();
        // The database holds this one level only.
        database.LevelDataList = new List<LevelData> { data };
        Setup.SetCurrentLevel(data);
    }

    // the level scene: track with its splines and finish line, AI targets, cameras, HUD, intro, menus and the start sequence
    void BuildLevelScene()
    {
        var firstCam = new GameObject("Camera");
        firstCam.AddComponent<Camera>();
        var uiCam = new GameObject("CameraUI");
        uiCam.AddComponent<Camera>();
        uiCam.transform.SetParent(firstCam.transform);
        // The UI camera starts inactive under the main camera; ActivateThisObject is given it.
        uiCam.SetActive(false);
        Host.SetField(firstCam.AddComponent<ActivateThisObject>(), "_cameraUI", uiCam);
        firstCam.AddComponent<PostProcessingBehaviour>().profile = ScriptableObject.CreateInstance<PostProcessingProfile>();
        var pp = firstCam.AddComponent<PostProcessSetup>();
        // Four profiles, _profile0 to _profile3.
        for (int i = 0; i < 4; i++) Host.SetField(pp, "_profile" + i, ScriptableObject.CreateInstance<PostProcessingProfile>());
        firstCam.AddComponent<AnalogGlitch>();
        firstCam.AddComponent<MotionBlur>();
        firstCam.AddComponent<PlayableDirector>().playOnAwake = false;
        firstCam.AddComponent<CinemachineBrain>();
        // The finish camera sits in an inactive DontDestroyOnLoad holder, so CameraFollow receives
        // it as a prefab with a 3 s timeline.
        var finishCam = Child(Holder(), "FinishCamera");
        finishCam.AddComponent<PlayableDirector>().playableAsset = Timeline(3f);
        finishCam.AddComponent<CinemachineVirtualCamera>();
        Host.SetField(firstCam.AddComponent<CameraFollow>(), "_FinishCameraPrefab", finishCam);

        new GameObject("Players");
        new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
        new GameObject("FinishTrigger");
        BuildSummary();

        // the track: a closed spline ring, the finish line at its first point
        var mainSpline = new GameObject("MainSpline");
        var spline = new GameObject("Spline").AddComponent<SplineComputer>();
        spline.transform.SetParent(mainSpline.transform);
        // Sixteen points on the ring, lowered by the 2.7 lift so the spline lies at y = 0 while
        // ships sit 2.7 above it.
        spline.SetPoints(Enumerable.Range(0, 16).Select(i => new SplinePoint { position = TrackPoint(i / 16f) - Vector3.up * 2.7f, normal = Vector3.up, size = 1f }).ToArray());
        spline.Close();
        // Kept inactive and handed to the start sequence at the end of this method.
        mainSpline.SetActive(false);
        var finishLine = new GameObject("FinishLine");
        // Fraction 0, i.e. (Radius, 0, 0), the point FractionOf reports as 0.
        finishLine.transform.position = TrackPoint(0f) - Vector3.up * 2.7f;
        var track = new GameObject("TrackManager").AddComponent<TrackManager>();
        Host.SetField(track, "_finishLineposition", finishLine);
        Host.SetField(track, "_listofSplineComputer", new[] { new SplineList { _List = new[] { spline } } });

        // the bots' racing line: four target groups around the ring
        var aiTargets = new GameObject("AITargets");
        var structure = aiTargets.AddComponent<AITargetStructure>();
        structure._orderList = new List<nextOrder>();
        for (int i = 0; i < 4; i++)
        {
            var group = new GameObject("Targets" + i);
            group.transform.SetParent(aiTargets.transform);
            var target = new GameObject("Target");
            target.transform.SetParent(group.transform);
            // Targets sit at fractions 0.125, 0.375, 0.625 and 0.875, between the quarter points.
            target.transform.position = TrackPoint(i / 4f + 0.125f);
            // Each group points to the next one, and (3 + 1) % 4 = 0 closes the loop.
            structure._orderList.Add(new nextOrder { TargetList = group, NextOrder = new List<int> { (i + 1) % 4 } });
        }
        // The reverse order is empty; only the forward line exists.
        structure._reverseOrderList = new List<nextOrder>();
        aiTargets.SetActive(false);

        // the intro: the cinematic camera's timeline and the swooping intro each player gets
        var swoop = new GameObject("SwoopingIntro");
        swoop.AddComponent<MeshRenderer>();
        var swoopDirector = swoop.AddComponent<PlayableDirector>();
        swoopDirector.playOnAwake = false;
        swoopDirector.playableAsset = Timeline(2f);
        var swoopIntro = swoop.AddComponent<IntroSwoopingSetup>();
        Host.SetField(swoopIntro, "_directorCamera", swoopDirector);
        var swoopFollow = swoop.AddComponent<CameraFollow>();
        swoopFollow.enabled = false;
        Host.SetField(swoopIntro, "_cameraFollow", swoopFollow);
        // The tag marks this as the cinematic camera; its 4 s timeline outlasts the swoop's 2 s.
        var cinematic = new GameObject("IntroCamera") { tag = "CinematicCamera" };
        var director = cinematic.AddComponent<PlayableDirector>();
        director.playOnAwake = false;
        director.playableAsset = Timeline(4f);
        Host.SetField(cinematic.AddComponent<IntroCinematics>(), "_introSwoopingSetup", swoopIntro);

        var hud = new GameObject("PlayerMessages");
        var messages = hud.AddComponent<PlayerMessageScript>();
        var countdown = hud.AddComponent<PlayableDirector>();
        countdown.playOnAwake = false;
        // The 5 s countdown timeline; the message tests wait for it to end before sending
        // messages.
        countdown.playableAsset = Timeline(5f);
        Host.SetField(messages, "_countdownDirector", countdown);
        // Four timelines of 2 s each for the HUD messages.
        Host.SetField(messages, "_timelineArray", new PlayableAsset[] { Timeline(2f), Timeline(2f), Timeline(2f), Timeline(2f) });

        var start = new GameObject("StartSequence").AddComponent<EnableOnStartSequence>();
        // The start sequence gets the inactive AI targets and main spline.
        Host.SetField(start, "AITArgets", aiTargets);
        Host.SetField(start, "Mainspline", mainSpline);
    }

    /// <summary>
    /// A timeline with no tracks, so its fixed duration is all it carries.
    /// </summary>
    static TimelineAsset Timeline(float seconds)
    {
        var asset = ScriptableObject.CreateInstance<TimelineAsset>();
        asset.durationMode = TimelineAsset.DurationMode.FixedLength;
        asset.fixedDuration = seconds;
        return asset;
    }

    // the full-screen canvas: pause menu and the race summary
    void BuildSummary()
    {
        var canvas = new GameObject("FullScreenCanvas");
        var summary = new GameObject("RaceSummaryPanel").AddComponent<RaceSummary>();
        summary.transform.SetParent(canvas.transform);
        // The per-player stats row is a template inside an inactive holder.
        var row = Child(Holder(), "IndividualStats");
        row.AddComponent<Button>();
        var panel = row.AddComponent<IndividualSumaryPanel>();
        Fill(panel, row);
        Host.SetField(summary, "_individualstatsPanel", row);
        var rows = Child(Child(summary.gameObject, "Overview"), "Rows");
        summary._summaryOverviewNewStatsPanel = rows;
        Fill(summary, summary.gameObject);
        // These six fields are GameObjects that Fill just created, so Fill must run before buttons
        // are added to them.
        foreach (var button in new[] { summary._playAgain, summary._newRace, summary._nextRace, summary._nextPanel, summary._backToMain, summary._newFriendsRace })
            button.AddComponent<Button>();

        var menu = canvas.AddComponent<MenuBehaviour>();
        Host.SetField(menu, "_raceSummaryPanel", summary);
        // Assigned before Fill, so Fill leaves RaceMode and PressToPass as they are.
        menu.RaceMode = Child(canvas, "RaceMode").AddComponent<TextMeshProUGUI>().gameObject.AddComponent<Localize>();
        menu.PressToPass = Child(canvas, "PressToPass").AddComponent<Localize>();
        Fill(menu, canvas);
        menu.exitButtons = new GameObject[0];
        // The pause menu object also comes from Fill; it gets a "Resume" child with a button.
        Child(Host.GetField<GameObject>(menu, "_pauseMenu"), "Resume").AddComponent<Button>();
    }

    // a prefab as Unity keeps it: outside the scene (its scripts don't run) until instantiated
    static GameObject Holder()
    {
        var holder = new GameObject("Prefabs");
        holder.SetActive(false);
        // DontDestroyOnLoad keeps the holder alive across scene loads, so a prefab built with the
        // menu scene is still there in the level.
        UnityEngine.Object.DontDestroyOnLoad(holder);
        return holder;
    }

    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    // the player prefab: root with PlayerID and configuration, its HUD canvas, and the ship
    static GameObject BuildPlayerPrefab()
    {
        // Each component is wired by hand first, and Fill runs after, so it only adds what is
        // still unset.
        var player = Child(Holder(), "Player");
        player.AddComponent<PlayerID>();
        var config = player.AddComponent<PlayerObjectConfiguration>();

        var canvasGo = Child(player, "Canvas");
        canvasGo.AddComponent<Canvas>();
        var canvas = canvasGo.AddComponent<PlayerCanvas>();
        Fill(canvas, canvasGo);
        var overlay = Child(player, "HealthOverlay");
        overlay.AddComponent<CanvasGroup>();
        overlay.AddComponent<HealthOverlay>();
        Fill(overlay.GetComponent<HealthOverlay>(), overlay);

        var ship = Child(player, "Ship");
        ship.AddComponent<Rigidbody>();
        ship.AddComponent<BoxCollider>();
        var vehicle = ship.AddComponent<VehicleBehaviour>();
        ship.AddComponent<VehicleControl>();
        var visuals = ship.AddComponent<VehicleVisuals>();
        var collision = ship.AddComponent<PlayerCollision>();
        ship.AddComponent<AI_GenerateDirectionVector>();
        ship.AddComponent<GhostBehaviour>();
        var engine = ship.AddComponent<SoundScript_Engine>();
        Fill(engine, ship);
        // Sets engine events "event:/Engine/Ship1" to "event:/Engine/Ship3".
        foreach (int nr in new[] { 1, 2, 3 }) Host.SetField(engine, "EngineShip" + nr, "event:/Engine/Ship" + nr);
        Child(ship, "Model").AddComponent<ConfigureShip>();
        var shipUi = Child(ship, "OnShipUI");
        shipUi.AddComponent<CanvasGroup>();
        shipUi.AddComponent<PlayableDirector>().playOnAwake = false;
        var onShipUi = shipUi.AddComponent<OnShipUI>();
        Fill(onShipUi, shipUi);
        // Both objects were created by Fill on the line before; they only get extra components
        // here.
        Host.GetField<GameObject>(onShipUi, "_trapShield").AddComponent<MeshRenderer>();
        Child(Host.GetField<GameObject>(onShipUi, "_playerBehindArrow"), "Arrow").AddComponent<Image>();
        Host.SetField(onShipUi, "_dotImageList", new List<GameObject>());
        foreach (var side in new[] { "LeftTrigger", "RightTrigger" })
        {
            var trigger = Child(ship, side);
            trigger.AddComponent<TriggerState>();
            Host.SetField(vehicle, side, trigger);
        }
        foreach (var ps in new[] { "PSFL", "PSFR", "PSBL", "PSBR", "PS_Engine_L", "PS_Engine_R" })
        {
            var go = Child(ship, ps);
            go.AddComponent<ParticleSystem>();
            Host.SetField(vehicle, ps, go);
        }
        var body = Child(ship, "ShipBody");
        body.AddComponent<Animator>();
        body.AddComponent<MeshRenderer>();
        Host.SetField(vehicle, "ShipBody", body);
        Fill(vehicle, ship);
        foreach (var grind in new[] { "_leftWallGrind", "_rightWallGrind" })
        {
            var go = Child(ship, grind);
            go.AddComponent<ParticleSystem>();
            Child(go, "Sparks").AddComponent<ParticleSystem>();
            Host.SetField(collision, grind, go);
        }
        Host.SetField(collision, "_frontalCollisionExplosion", Child(ship, "Explosion"));
        Host.GetField<GameObject>(collision, "_frontalCollisionExplosion").AddComponent<ParticleSystem>();
        Fill(collision, ship);
        // The renderer list is set before Fill, so it points at the body rather than a new child.
        Host.SetField(visuals, "_shipRenderers", new Renderer[] { body.GetComponent<MeshRenderer>() });
        Fill(visuals, ship);

        Host.SetField(config, "_canvas", canvas);
        Host.SetField(config, "_healthOverlay", overlay);
        Host.SetField(config, "_ship", ship);
        Host.SetField(config, "_onShipUI", shipUi);
        Fill(config, player);
        return player;
    }

    // the references a scene gives a component and the test doesn't name: every unset serialized field holding a GameObject or
    // an engine component gets a child object of that name (with that component)
    static void Fill(Component target, GameObject parent)
    {
        // Walks each class from the concrete type up to MonoBehaviour; DeclaredOnly makes each
        // level list only its own fields, so none is visited twice.
        for (Type t = target.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Only public or [SerializeField] fields; one that already holds an object, by
                // Unity's null check, is left as it is.
                if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(target) as UnityEngine.Object != null) continue;
                if (f.FieldType == typeof(GameObject))
                    f.SetValue(target, Child(parent, f.Name));
                else if (typeof(Component).IsAssignableFrom(f.FieldType) && f.FieldType.Assembly != typeof(GameManager).Assembly && !f.FieldType.IsAbstract)
                {
                    var go = Child(parent, f.Name);
                    // TextMeshProUGUI children also get a Localize.
                    if (f.FieldType == typeof(TextMeshProUGUI)) go.AddComponent<Localize>();
                    f.SetValue(target, go.AddComponent(f.FieldType));
                }
            }
    }
}

public class RaceStartTests : WorldTest
{
    [Fact]
    public void OneHumanAndTwoBotsAreSpawnedAndTheCountdownStartsTheRace()
    {
        // Disposing at the end stops the track thread.
        using var race = RaceScene.Load(1, 2);

        ObjectManager objects = ObjectManager.Instance;
        Assert.Equal(3, objects.AllPlayerShips.Length);
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal(i, objects.AllPlayers[i].GetComponent<PlayerID>().PlayerNumber);
            // Each player spawns within 1 cm of its start location.
            Assert.True((objects.AllPlayers[i].transform.position - objects.PlayerStartLocations[i]).magnitude < 0.01f);
        }
        Assert.Equal(3, objects.PlayerStartLocations.Distinct().Count());
        Assert.False(objects.AllPlayerVehicleBehaviour[0].ISAI());
        Assert.True(objects.AllPlayerVehicleBehaviour[1].ISAI() && objects.AllPlayerVehicleBehaviour[2].ISAI());
        Assert.NotNull(objects.AllPlayerCameras[0]);
        // Only the human gets a camera; the bot slots stay null.
        Assert.Null(objects.AllPlayerCameras[1]);
        // The bots take their names from FunNamesList at their player index.
        Assert.Equal(race.Setup.FunNamesList[1], objects.AllPlayers[1].GetComponent<PlayerObjectConfiguration>()._name);
        Assert.Equal(race.Setup.FunNamesList[2], GameManager.Instance.GetPlayerdata(2).PlayerName);
        // The level's first camera is inactive once the players are spawned.
        Assert.False(objects.FirstCam.activeSelf);

        race.RunStart();
        Assert.True(GameManager.Instance.EverythingLoadedIn);
        Assert.True(GameManager.Instance.CountdownIsStarted);
        float t = GameManager.Instance.RaceTime;
        race.Seconds(1f);
        // One second of frames advances race time between 0.9 and 1.1 s.
        Assert.InRange(GameManager.Instance.RaceTime - t, 0.9f, 1.1f);
        Assert.Empty(RaceScene.Exceptions);
    }

    [Fact]
    public void TwoHumansInSplitScreenGetTwoCamerasWithTheirScreenHalves()
    {
        using var race = RaceScene.Load(2, 0);

        Assert.Equal(GameManager.GameType.SplitScreenMultiplayer, GameManager.Instance.CurrentGameType);
        GameObject[] cameras = ObjectManager.Instance.AllPlayerCameras;
        // Two players split the screen into the left and right halves.
        Assert.Equal(new Rect(0f, 0f, 0.5f, 1f), cameras[0].GetComponent<Camera>().rect);
        Assert.Equal(new Rect(0.5f, 0f, 0.5f, 1f), cameras[1].GetComponent<Camera>().rect);
        Camera ui1 = cameras[1].GetComponentInChildren<ActivateThisObject>().CameraUI.GetComponent<Camera>();
        Assert.Equal(new Rect(0.5f, 0f, 0.5f, 1f), ui1.rect);
        // 1 << 12 limits the UI camera to layer 12.
        Assert.Equal(1 << 12, ui1.cullingMask);
        // Player 1's camera is a child of that player's root.
        Assert.Same(ObjectManager.Instance.AllPlayers[1].transform, cameras[1].transform.parent);
        Assert.False(ObjectManager.Instance.AllPlayerVehicleBehaviour[1].ISAI());

        race.RunStart();
        Assert.All(cameras, c => Assert.True(c.GetComponent<Camera>().enabled));
        Assert.Empty(RaceScene.Exceptions);
    }

    [Fact]
    public void WithTheStartSequenceOffTheRaceStartsOnceTheLevelIsIn()
    {
        using var race = RaceScene.Load(1, 2, disableStartSequence: true);

        race.Frame(22); // the level's parts come in over the first frames (the load frame was the first)
        Assert.False(GameManager.Instance.GameIsStarted);
        // One more frame starts the race, without a countdown or intro.
        race.Frame();
        Assert.True(GameManager.Instance.GameIsStarted);
        Assert.False(GameManager.Instance.CountdownIsStarted);
        Assert.False(ObjectManager.Instance.IntroCinematic.gameObject.activeSelf);
        Assert.True(ObjectManager.Instance.AllPlayerCameras[0].GetComponent<Camera>().enabled);
        Assert.Empty(RaceScene.Exceptions);
    }
}

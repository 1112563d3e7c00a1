// Jobs: collisions, damage, death and respawn (PlayerCollision, Killzone, OverwriteRespawnPosition, GameManager.RespawnPlayer); the chase camera and the HUD (CameraFollow, OnShipUI, HealthOverlay, the smaller HUD/camera/tutorial helpers).
using System.Linq;
using Rewired;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;
using Cinemachine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

/// <summary>
/// xUnit calls Dispose after each test, so the race level started by a test is stopped before the
/// next one.
/// </summary>
public class CollisionCameraHudTests : WorldTest, System.IDisposable
{
    public void Dispose() { RaceLevel.Stop(); }

    // a wall touching the ship at a point of its hull, its surface facing back along normal (as the physics engine reports it)
    static Collision Wall(GameObject ship, Vector3 localPoint, Vector3 normal)
    {
        // Each call builds a new wall object. The wall collider goes into the contact as the other
        // collider and into the Collision as the hit collider.
        var wall = new GameObject("Wall").AddComponent<BoxCollider>();
        // The point is given in the ship's local space and converted to world space. The ship's
        // own BoxCollider is the contact's first collider.
        var contact = new ContactPoint(ship.transform.TransformPoint(localPoint), normal, ship.GetComponent<BoxCollider>(), wall);
        return new Collision(wall, new[] { contact });
    }

    /// <summary>
    /// The throttle is set back to zero afterwards, so later steps do not keep accelerating.
    /// </summary>
    static void Fly(float seconds)
    {
        ReInput.SetAxis(0, "Throttle", 1f);
        RaceLevel.Run(seconds);
        ReInput.SetAxis(0, "Throttle", 0f);
    }

    [Fact]
    public void CrashKillsTheShipAndItRespawnsOnTheTrack()
    {
        RaceLevel.Start();
        var ship = RaceLevel.Ship(0);
        var collision = ship.GetComponent<PlayerCollision>();
        var visuals = ship.GetComponent<VehicleVisuals>();
        var overlay = GameObject.Find("HealthOverlay").GetComponent<HealthOverlay>();
        // Three seconds of full throttle give the ship speed before it meets the walls.
        Fly(3f);

        // scraping the left wall: sparks, the wall flag for the handling, a little damage the overlay shows
        Host.Send(ship, "OnCollisionStay", Wall(ship, new Vector3(-1.5f, 0f, 0f), ship.transform.right));
        // One frame lets the grind particles and the wall flag update after the message.
        RaceLevel.Frames(1);
        // The contact at x = -1.5 is on the ship's left side, so the left wall flag is set.
        Assert.True(ship.GetComponent<VehicleBehaviour>().WallColL);
        Assert.True(Host.GetField<GameObject>(collision, "_leftWallGrind").GetComponent<ParticleSystem>().isPlaying);
        Assert.True(collision.Alive);
        Assert.True(overlay.Health < overlay.MaxHealth);
        // Twenty frames give the health overlay time to fade in after the damage.
        RaceLevel.Frames(20);
        Assert.True(overlay.GetComponent<CanvasGroup>().alpha > 0f);

        // head-on into a wall at speed: dead, explodes and dissolves
        Vector3 deathPoint = ship.transform.position;
        // At 250 along the ship's forward direction, the head-on hit counts as a deadly crash.
        ship.GetComponent<Rigidbody>().velocity = ship.transform.forward * 250f;
        Host.Send(ship, "OnCollisionStay", Wall(ship, Vector3.forward * 2.5f, -ship.transform.forward));
        // The ship is already dead straight after the message, before any frame runs.
        Assert.False(collision.Alive);
        RaceLevel.Frames(1);
        Assert.True(Host.GetField<GameObject>(collision, "_frontalCollisionExplosion").GetComponent<ParticleSystem>().isPlaying);
        Assert.True(visuals.isDissolved());
        Assert.True(ship.GetComponent<BoxCollider>().isTrigger);

        // a second later the game puts it back on the track where it died, hovering, solid and dissolving back in
        RaceLevel.Run(1.5f);
        // After 1.5 seconds the ship is alive again.
        Assert.True(collision.Alive);
        Assert.Equal(1, GameManager.Instance.GetPlayerdata(0).Deaths);
        Assert.False(visuals.isDissolved());
        Assert.False(ship.GetComponent<BoxCollider>().isTrigger);
        // (the last track contact the thread had measured: up to a few metres behind at speed)
        Assert.True(Mathf.Abs(ship.transform.position.z) < 1f && ship.transform.position.x > deathPoint.x - 80f && ship.transform.position.x < deathPoint.x + 1f, deathPoint + " -> " + ship.transform.position);
        // The respawned ship faces +x, the direction the other assertions treat as along the
        // track.
        Assert.True(Vector3.Dot(ship.transform.forward, Vector3.right) > 0.99f);
        RaceLevel.NoExceptions();
    }

    [Fact]
    public void KillZoneDeathRespawnsAtTheVolumesPoint()
    {
        GameObject volume = null, killzone = null;
        // The extra callback adds the respawn volume and the kill zone while the race scene is
        // built.
        RaceLevel.Start(extra: scene =>
        {
            volume = new GameObject("RespawnVolume");
            var point = new GameObject("RespawnPoint").transform;
            point.position = new Vector3(300f, 5f, 10f);
            var overwrite = volume.AddComponent<OverwriteRespawnPosition>();
            // The respawn point is set to (300, 5, 10). The ship is expected within 1 m of it
            // after the killzone death.
            Host.SetField(overwrite, "_respawnPosition", point);
            Host.SetField(overwrite, "_shouldOverwrite", true);
            killzone = new GameObject("Killzone", typeof(Killzone));
        });
        var ship = RaceLevel.Ship(0);
        var collision = ship.GetComponent<PlayerCollision>();
        Fly(1f);

        Host.Send(volume, "OnTriggerEnter", ship.GetComponent<BoxCollider>());
        RaceLevel.Frames(2);
        // Entering the volume first, then the kill zone two frames later, makes this death respawn
        // at the volume's point.
        Host.Send(killzone, "OnTriggerEnter", ship.GetComponent<BoxCollider>());
        Assert.False(collision.Alive);
        RaceLevel.Run(1.5f);
        Assert.True(collision.Alive);
        Assert.True((ship.transform.position - new Vector3(300f, 5f, 10f)).magnitude < 1f, "at " + ship.transform.position);

        // the overwrite is spent: the next death (falling below the kill height) respawns on the track
        RaceLevel.Run(0.5f);
        // At y = -1200 the ship is below the kill height, so the next frame marks a ZKill death.
        ship.transform.position = new Vector3(320f, -1200f, 10f);
        RaceLevel.Frames(1);
        Assert.True(collision.ZKill);
        RaceLevel.Run(1.5f);
        Assert.True(collision.Alive);
        // With the overwrite spent, the ship is back near z = 0, on the track.
        Assert.InRange(ship.transform.position.z, -1f, 1f);
        Assert.Equal(2, GameManager.Instance.GetPlayerdata(0).Deaths);
        RaceLevel.NoExceptions();
    }

    [Fact]
    public void ChaseCameraAndHudFollowTheRace()
    {
        RaceLevel.Start(humans: 1, bots: 1);
        var ship = RaceLevel.Ship(0);
        var vb = RaceLevel.Vehicle(0);
        var camera = ObjectManager.Instance.AllPlayerCameras[0];
        var cam = camera.GetComponent<Camera>();
        var ui = ship.GetComponentInChildren<OnShipUI>();
        Assert.True(cam.enabled);

        // boosting from a standstill widens the field of view (towards the boost field of view)
        float fov = cam.fieldOfView;
        // Five pickups are added so that the boost button has something to spend.
        for (int i = 0; i < 5; i++) vb.AddPickup();
        ReInput.SetButton(0, "Boost", true);
        RaceLevel.Run(0.6f);
        ReInput.SetButton(0, "Boost", false);
        // After 0.6 seconds of boost the field of view must be more than 5 degrees wider than it
        // was at rest.
        Assert.True(cam.fieldOfView > fov + 5f, fov + " -> " + cam.fieldOfView);

        // the bot races off while the human idles (slipstream pulls it along): the HUD shows the race order, lap 1 of 3
        RaceLevel.Run(8f);
        // The ship further along +x is ahead, so the HUD must show "1st" or "2nd" to match.
        string place = ship.transform.position.x > RaceLevel.Ship(1).transform.position.x ? "1st" : "2nd";
        Assert.Equal(place, Host.GetField<TextMeshProUGUI>(ui, "_position").text);
        Assert.Equal("1/3", Host.GetField<TextMeshProUGUI>(ui, "_laps").text);

        // flying: the camera stays behind and above the ship, the speed shows
        Fly(2f);
        Vector3 toCamera = camera.transform.position - ship.transform.position;
        // A dot product below -5 means the camera is more than 5 m behind the ship along its
        // forward direction.
        Assert.True(Vector3.Dot(toCamera, ship.transform.forward) < -5f, "camera at " + toCamera);
        Assert.True(Vector3.Dot(camera.transform.forward, ship.transform.forward) > 0.9f);
        int shown = int.Parse(Host.GetField<TextMeshProUGUI>(ui, "_speed").text);
        // The HUD shows the speed times 8, allowing one either way. For example, a speed of 20
        // gives 160, accepted from 159 to 161.
        Assert.InRange(shown, (int)(vb.GetSpeed() * 8f) - 1, (int)(vb.GetSpeed() * 8f) + 1);
        Assert.True(shown > 0);

        // looking back puts the camera in front of the ship, facing back, and hides the ship's HUD
        ReInput.SetButton(0, "Look Back", true);
        // Two frames let the look-back camera move and the HUD fade apply.
        RaceLevel.Frames(2);
        toCamera = camera.transform.position - ship.transform.position;
        // Now the camera is more than 2 m ahead of the ship and looking back against its forward
        // direction.
        Assert.True(Vector3.Dot(toCamera, ship.transform.forward) > 2f, "camera at " + toCamera);
        Assert.True(Vector3.Dot(camera.transform.forward, ship.transform.forward) < 0f);
        Assert.Equal(0f, ui.GetComponent<CanvasGroup>().alpha);
        RaceLevel.NoExceptions("GameManager.StartSequence");
    }
    // the chase camera's finish camera prefab (a timeline director with a virtual camera), as the level's camera has it
    static void FinishCamera(CameraFollow follow)
    {
        // The holder is inactive, so the prefab under it is inactive in the hierarchy and its
        // components do not run until it is instantiated.
        var holder = new GameObject("Prefabs"); holder.SetActive(false);
        var finishCam = new GameObject("FinishCamera", typeof(CinemachineVirtualCamera), typeof(PlayableDirector));
        finishCam.transform.SetParent(holder.transform);
        var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
        // A fixed length of three seconds gives the director a timeline that keeps playing through
        // the finish checks.
        timeline.durationMode = TimelineAsset.DurationMode.FixedLength; timeline.fixedDuration = 3f;
        finishCam.GetComponent<PlayableDirector>().playableAsset = timeline;
        // CameraFollow instantiates this prefab when the ship finishes. The clone is then found by
        // its "(Clone)" name.
        Host.SetField(follow, "_FinishCameraPrefab", finishCam);
    }

    [Fact]
    public void CameraModesShakesAndTheFinishCamera()
    {
        // Two humans give two cameras, so a camera change on the first player's camera can be
        // checked against the second's.
        RaceLevel.Start(humans: 2);
        var ship = RaceLevel.Ship(0);
        var follow = ObjectManager.Instance.AllPlayerCameras[0].GetComponent<CameraFollow>();
        var other = ObjectManager.Instance.AllPlayerCameras[1].GetComponent<CameraFollow>();
        FinishCamera(follow);
        // Local gives the camera's position in the ship's space: z below zero is behind, y above
        // zero is above.
        Vector3 Local() => ship.transform.InverseTransformPoint(follow.transform.position);
        void Near(Vector3 expected) => Assert.True((Local() - expected).magnitude < 0.05f, "camera at " + Local() + ", expected " + expected);
        // Each press is followed by a release and a frame, so each call gives one fresh press.
        void Switch() { ReInput.SetButton(0, "Change Camera", true); RaceLevel.Frames(1); ReInput.SetButton(0, "Change Camera", false); RaceLevel.Frames(1); }
        ReInput.SetAxis(0, "Throttle", 0.4f);
        RaceLevel.Run(1f);

        // NORMAL chases behind and above; each press of the first player's "Change Camera" (a second within 0.1 s is ignored) steps
        // his camera to BUMPER, FRONT, HOOD, back to NORMAL; the second player's stays
        Assert.True(Local().z < -5f && Local().y > 0f, "camera at " + Local());
        // The second press comes within the 0.1 s window, so the camera steps only once, to
        // BUMPER.
        Switch(); Switch();
        Near(new Vector3(0f, 1.2f, -2.2f));
        // Waiting 0.2 seconds lets the next press count, moving to FRONT, 2.5 m ahead of the ship.
        RaceLevel.Run(0.2f); Switch(); Near(new Vector3(0f, 0.2f, 2.5f));
        RaceLevel.Run(0.2f); Switch(); Near(new Vector3(0f, 0.6f, 1f));
        Assert.Equal(CameraMode.NORMAL, Host.GetField<CameraMode>(other, "_cameraMode"));
        // One more press after the window closes returns the camera to NORMAL, behind and above
        // the ship.
        RaceLevel.Run(0.2f); Switch(); RaceLevel.Run(1f);
        Assert.True(Local().z < -5f && Local().y > 0f, "camera at " + Local());
        // FAR (no switch leads there) keeps near the ship; STAY leaves the camera where it is while the ship flies on
        Host.SetField(follow, "_cameraMode", CameraMode.FAR); RaceLevel.Run(1f);
        Assert.InRange(Local().magnitude, 3f, 10f);
        Host.SetField(follow, "_cameraMode", CameraMode.STAY);
        Vector3 stay = follow.transform.position; RaceLevel.Run(0.5f);
        Assert.True((follow.transform.position - stay).magnitude < 0.01f);
        // The ship has moved more than 5 m from the STAY spot while the camera stayed within 0.01
        // m of it.
        Assert.True((ship.transform.position - stay).magnitude > 5f);

        // a shake moves the camera off its place (bumper: exactly on the ship) and it settles when the shake has run out
        Switch(); RaceLevel.Run(0.2f); Switch();
        // From STAY, two presses 0.2 s apart land on BUMPER, per the assertion.
        Near(new Vector3(0f, 1.2f, -2.2f));
        // The arguments are positional. The test only relies on the shake moving the camera more
        // than 0.5 m off the bumper spot after one frame and ending within 1.2 seconds.
        follow.StartShake(0f, 2f, 0f, 1f, 0f, 0f, 20f, 3f);
        RaceLevel.Frames(1);
        Assert.True((Local() - new Vector3(0f, 1.2f, -2.2f)).magnitude > 0.5f, "camera at " + Local());
        RaceLevel.Run(1.2f); Near(new Vector3(0f, 1.2f, -2.2f));

        // the ship finishes (first: the scene's voice-over for the place plays): the finish camera follows and looks at it, the chase camera stops moving
        foreach (var voiceOver in new[] { "_finishVoiceOver_V01", "_finishVoiceOver_V02" })
            Host.SetField(AudioManager.Instance, voiceOver, new System.Collections.Generic.List<FMODTRack> { new FMODTRack { Sound = "event:/VO/Finish1" } });
        // Finishing first selects the scene's first-place voice-over, set just above on both
        // lists.
        RaceLevel.Vehicle(0).Finish(1);
        var virtualCam = GameObject.Find("FinishCamera(Clone)");
        Assert.NotNull(virtualCam);
        Assert.Same(ship.transform, virtualCam.GetComponent<CinemachineVirtualCamera>().Follow);
        Assert.Same(ship.transform, virtualCam.GetComponent<CinemachineVirtualCamera>().LookAt);
        Assert.Equal(PlayState.Playing, virtualCam.GetComponent<PlayableDirector>().state);
        // The chase camera's CinemachineBrain is enabled, so the virtual finish camera drives the
        // view.
        Assert.True(follow.GetComponent<CinemachineBrain>().enabled);
        Vector3 finished = follow.transform.position; RaceLevel.Run(0.5f);
        // The chase camera itself no longer moves: it stays within 0.01 m over half a second.
        Assert.True((follow.transform.position - finished).magnitude < 0.01f);
        // The throttle is reset so the axis does not carry over within this test run.
        ReInput.SetAxis(0, "Throttle", 0f);
        RaceLevel.NoExceptions();
    }

    [Fact]
    public void InADeathRaceADeadShipIsOut()
    {
        // The current level is switched to DeathRace in the extra callback, before the race
        // starts.
        RaceLevel.Start(humans: 1, bots: 1, extra: scene => Host.GetField<LevelData>(GameSetupScript.Instance, "_currentLevel").RaceMode = GameManager.RaceType.DeathRace);
        Assert.Equal(GameManager.RaceType.DeathRace, GameManager.Instance.CurrentRaceType);
        var ship = RaceLevel.Ship(0);
        var collision = ship.GetComponent<PlayerCollision>();
        // The finish camera prefab is set up here as well, because the dead ship is expected to
        // count as finished below.
        FinishCamera(ObjectManager.Instance.AllPlayerCameras[0].GetComponent<CameraFollow>());
        Fly(1f);
        collision.KillPlayer();
        // Three seconds is longer than the 1.5-second respawn seen in the other tests, yet the
        // ship stays dead.
        RaceLevel.Run(3f);
        Assert.False(collision.Alive);
        Assert.True(ship.GetComponent<VehicleVisuals>().isDissolved());
        Assert.True(ship.GetComponent<BoxCollider>().isTrigger);
        Assert.Equal(1, GameManager.Instance.GetPlayerdata(0).Deaths);
        Assert.True(RaceLevel.Vehicle(0).HasFinished());
        // The player's canvas is hidden once the ship is out of the race.
        Assert.False(ObjectManager.Instance.AllPlayers[0].GetComponent<PlayerObjectConfiguration>().Canvas.gameObject.activeSelf);
        RaceLevel.NoExceptions("GameManager.StartSequence");
    }

    [Fact]
    public void HudHelpersRunInTheRace()
    {
        RaceLevel.Start(humans: 1, bots: 1);
        var ship = RaceLevel.Ship(0);
        var top = ObjectManager.Instance.AllPlayerCameras[0].GetComponent<Camera>();
        var canvas = ObjectManager.Instance.AllPlayers[0].GetComponent<PlayerObjectConfiguration>().Canvas.transform;
        // Each helper object is parented to the first player's HUD canvas without keeping its
        // world position.
        GameObject Go(string name, params System.Type[] types) { var go = new GameObject(name, types); go.transform.SetParent(canvas, false); return go; }
        Camera uiCam = null; Transform lookAt = null; RectTransform bar = null; Text tag = null; CanvasGroup[] raceUi = null;
        Image blink = null, fade = null; Sprite[] glyphs = null; TutorialTriggerScript trigger = null; GameObject panel = null, hint = null;
        TutorialSubPanel pager = null; GameObject[] pages = null; VideoPlayer video = null;
        // Tutorials are enabled before the helpers are built, so the tutorial objects below start
        // with them on.
        GameSetupScript.Instance.EnableTutorial = true;
        Host.Build(() =>
        {
            uiCam = new GameObject("OverlayCamera", typeof(Camera)).GetComponent<Camera>();
            // The overlay camera copies the top camera's field of view. It may lag by a frame, so
            // the check allows half a degree either way.
            Host.SetField(uiCam.gameObject.AddComponent<AdaptToMainCamera>(), "_topCamera", top);
            lookAt = new GameObject("LookAt").transform;
            lookAt.position = ship.transform.position + new Vector3(0f, 10f, 30f);
            // The look-at object sits 30 m ahead and 10 m above the ship and must keep turning to
            // face it.
            Host.SetField(lookAt.gameObject.AddComponent<CameraLookAtThis>(), "LookAtTarget", ship);
            var bars = Go("TopBar", typeof(Image));
            // The top bar is expected to span the screen width and 11.5% of the screen height.
            Host.SetField(bars.AddComponent<CinematicBarsScaling>(), "isTop", true);
            bar = (RectTransform)bars.transform;
            var tagGo = new GameObject("NameTag", typeof(Text), typeof(CanvasGroup));
            tagGo.transform.SetParent(Host.GetField<GameObject>(ObjectManager.Instance.AllPlayers[0].GetComponent<PlayerObjectConfiguration>(), "_opponentTag").transform, false);
            // The tag tracks player id 1, the bot, so its text must end with that player's short
            // name.
            Host.SetField(tagGo.AddComponent<NameTagTracking>(), "_trackedPLayerID", 1);
            tag = tagGo.GetComponent<Text>();
            raceUi = new[] { Go("Time", typeof(CanvasGroup)), Go("Laps", typeof(CanvasGroup)), Go("TimeLine", typeof(CanvasGroup)) }.Select(g => g.GetComponent<CanvasGroup>()).ToArray();
            // All three race UI groups start hidden, and DisableRaceUI must bring each back to an
            // alpha of 1.
            foreach (var g in raceUi) g.alpha = 0f;
            var disable = canvas.gameObject.AddComponent<DisableRaceUI>();
            Host.SetField(disable, "_time", raceUi[0]); Host.SetField(disable, "_laps", raceUi[1]); Host.SetField(disable, "_timeLine", raceUi[2]);
            Host.SetField(Go("MissileWarning", typeof(Image)).AddComponent<MissileWarning>(), "playerNumber", 1);
            blink = Go("Glyph", typeof(Image)).GetComponent<Image>();
            var blinker = blink.gameObject.AddComponent<BlinkImage>();
            string[] glyphFields = { "_baseImageKeyboardAzerty", "_baseImageKeyboardQwerty", "_baseImageXbox", "_baseImagePS", "_alternateSpriteKeyboardAzerty", "_alternateSpriteKeyboardQwerty", "_alternateSpriteXbox", "_alternateSpritePS" };
            // Every glyph field gets its own sprite. The blink must leave the starting sprite
            // within two seconds.
            glyphs = glyphFields.Select(f => { var sp = new Sprite(); Host.SetField(blinker, f, sp); return sp; }).ToArray();
            Host.SetField(blinker, "_blinkTime", 0.5f);
            fade = Go("Fade", typeof(Image)).GetComponent<Image>();
            // The fader works on its own image, which must be fully transparent once the race
            // runs.
            Host.SetField(fade.gameObject.AddComponent<Fader>(), "_fadeImage", fade);
            // Focus changes toggle the cursor: it shows when focus is lost and hides again when
            // focus returns.
            new GameObject("LostFocus", typeof(LostFocusManager), typeof(FPSDisplay));
            var overlay = new GameObject("TutorialOverlay");
            overlay.SetActive(false);
            // The overlay starts inactive. A clone of it must end up under the HUD canvas.
            Host.SetField(new GameObject("AddTutorial").AddComponent<AddTutorial>(), "_tutorialObject", overlay);
            panel = Go("TutorialPanel"); hint = Go("ControlsHint");
            panel.SetActive(false); hint.SetActive(false);
            trigger = new GameObject("TutorialTrigger", typeof(BoxCollider)).AddComponent<TutorialTriggerScript>();
            // When the ship enters the trigger, the game is paused and both the panel and the hint
            // are shown.
            Host.SetField(trigger, "_tutorialPanel", panel); Host.SetField(trigger, "_controlImage", hint);
            pages = new[] { Go("Page0", typeof(VideoPlayer)), Go("Page1") };
            Go("Video", typeof(RawImage)).transform.SetParent(pages[0].transform, false);
            var dots = new[] { Go("Dot0", typeof(Image)).GetComponent<Image>(), Go("Dot1", typeof(Image)).GetComponent<Image>() };
            pager = Go("Pager").AddComponent<TutorialSubPanel>();
            // Only the first page starts active, and its video must be playing. NextPanel then
            // swaps to the second page.
            Host.SetField(pager, "TutorialPanels", pages); Host.SetField(pager, "_dots", dots);
            Host.SetField(pager, "_activeColor", Color.white); Host.SetField(pager, "_inactiveColor", Color.grey);
            video = Go("IntroVideo", typeof(VideoPlayer)).GetComponent<VideoPlayer>();
            video.gameObject.AddComponent<PlayVideoOnActivateObject>();
        });
        // One frame lets the blinker set its first sprite before that sprite is recorded.
        RaceLevel.Frames(1);
        Sprite firstGlyph = blink.sprite;
        ReInput.SetAxis(0, "Throttle", 0.3f);
        RaceLevel.Run(2f);

        Assert.InRange(uiCam.fieldOfView, top.fieldOfView - 0.5f, top.fieldOfView + 0.5f); // (a frame behind: the chase camera moves in LateUpdate)
        Assert.True(Vector3.Dot(lookAt.forward, (ship.transform.position - lookAt.position).normalized) > 0.999f);
        Assert.Equal(new Vector2(Screen.width, Screen.height * .115f), bar.sizeDelta);
        Assert.EndsWith(PlayerMessageScript.ShortName(ObjectManager.Instance.AllPlayers[1].GetComponent<PlayerObjectConfiguration>()._name), tag.text);
        Assert.All(raceUi, g => Assert.Equal(1f, g.alpha));
        Assert.Contains(firstGlyph, glyphs); Assert.NotSame(firstGlyph, blink.sprite);
        Assert.Equal(0f, fade.color.a);
        Host.Focus(false); Assert.True(Cursor.visible);
        Host.Focus(true); Assert.False(Cursor.visible);
        Assert.NotNull(canvas.Find("TutorialOverlay(Clone)"));
        Assert.True(pages[0].activeSelf && !pages[1].activeSelf && video.isPlaying && pages[0].GetComponent<VideoPlayer>().isPlaying);
        pager.NextPanel();
        Assert.True(!pages[0].activeSelf && pages[1].activeSelf);

        // a tutorial trigger volume pauses and shows its hint; A closes it and the race goes on
        Host.Send(trigger.gameObject, "OnTriggerEnter", ship.GetComponent<BoxCollider>());
        Assert.True(GameManager.Instance.GameIsPaused && panel.activeSelf && hint.activeSelf);
        // This is the legacy Input button read for player one. A single frame with it pressed
        // closes the tutorial hint and unpauses the game.
        Input.SetButton("AButton_Player1", true);
        RaceLevel.Frames(1);
        Assert.False(GameManager.Instance.GameIsPaused || panel.activeSelf || hint.activeSelf);
        // PlayVideoOnActivateObject stops the video when its object is deactivated and plays it
        // again when the object is reactivated.
        video.gameObject.SetActive(false);
        Assert.False(video.isPlaying);
        video.gameObject.SetActive(true);
        Assert.True(video.isPlaying);
        // This flag is static, so it is switched off here to keep it from carrying over to other
        // tests.
        PlayerMessageScript.EnableTutorial = false;
        RaceLevel.NoExceptions("GameManager.StartSequence");
    }
}

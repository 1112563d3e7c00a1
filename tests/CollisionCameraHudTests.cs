// Jobs: collisions, damage, death and respawn (PlayerCollision, Killzone, OverwriteRespawnPosition, GameManager.RespawnPlayer); the chase camera and the HUD (CameraFollow, OnShipUI, HealthOverlay).
using Rewired;
using StandIn;
using TMPro;
using UnityEngine;
using Xunit;

public class CollisionCameraHudTests : WorldTest, System.IDisposable
{
    public void Dispose() { RaceLevel.Stop(); }

    // a wall touching the ship at a point of its hull, its surface facing back along normal (as the physics engine reports it)
    static Collision Wall(GameObject ship, Vector3 localPoint, Vector3 normal)
    {
        var wall = new GameObject("Wall").AddComponent<BoxCollider>();
        var contact = new ContactPoint(ship.transform.TransformPoint(localPoint), normal, ship.GetComponent<BoxCollider>(), wall);
        return new Collision(wall, new[] { contact });
    }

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
        Fly(3f);

        // scraping the left wall: sparks, the wall flag for the handling, a little damage the overlay shows
        Host.Send(ship, "OnCollisionStay", Wall(ship, new Vector3(-1.5f, 0f, 0f), ship.transform.right));
        RaceLevel.Frames(1);
        Assert.True(ship.GetComponent<VehicleBehaviour>().WallColL);
        Assert.True(Host.GetField<GameObject>(collision, "_leftWallGrind").GetComponent<ParticleSystem>().isPlaying);
        Assert.True(collision.Alive);
        Assert.True(overlay.Health < overlay.MaxHealth);
        RaceLevel.Frames(20);
        Assert.True(overlay.GetComponent<CanvasGroup>().alpha > 0f);

        // head-on into a wall at speed: dead, explodes and dissolves
        Vector3 deathPoint = ship.transform.position;
        ship.GetComponent<Rigidbody>().velocity = ship.transform.forward * 250f;
        Host.Send(ship, "OnCollisionStay", Wall(ship, Vector3.forward * 2.5f, -ship.transform.forward));
        Assert.False(collision.Alive);
        RaceLevel.Frames(1);
        Assert.True(Host.GetField<GameObject>(collision, "_frontalCollisionExplosion").GetComponent<ParticleSystem>().isPlaying);
        Assert.True(visuals.isDissolved());
        Assert.True(ship.GetComponent<BoxCollider>().isTrigger);

        // a second later the game puts it back on the track where it died, hovering, solid and dissolving back in
        RaceLevel.Run(1.5f);
        Assert.True(collision.Alive);
        Assert.Equal(1, GameManager.Instance.GetPlayerdata(0).Deaths);
        Assert.False(visuals.isDissolved());
        Assert.False(ship.GetComponent<BoxCollider>().isTrigger);
        // (the last track contact the thread had measured: up to a few metres behind at speed)
        Assert.True(Mathf.Abs(ship.transform.position.z) < 1f && ship.transform.position.x > deathPoint.x - 80f && ship.transform.position.x < deathPoint.x + 1f, deathPoint + " -> " + ship.transform.position);
        Assert.True(Vector3.Dot(ship.transform.forward, Vector3.right) > 0.99f);
        RaceLevel.NoExceptions();
    }

    [Fact]
    public void KillZoneDeathRespawnsAtTheVolumesPoint()
    {
        GameObject volume = null, killzone = null;
        RaceLevel.Start(extra: scene =>
        {
            volume = new GameObject("RespawnVolume");
            var point = new GameObject("RespawnPoint").transform;
            point.position = new Vector3(300f, 5f, 10f);
            var overwrite = volume.AddComponent<OverwriteRespawnPosition>();
            Host.SetField(overwrite, "_respawnPosition", point);
            Host.SetField(overwrite, "_shouldOverwrite", true);
            killzone = new GameObject("Killzone", typeof(Killzone));
        });
        var ship = RaceLevel.Ship(0);
        var collision = ship.GetComponent<PlayerCollision>();
        Fly(1f);

        Host.Send(volume, "OnTriggerEnter", ship.GetComponent<BoxCollider>());
        RaceLevel.Frames(2);
        Host.Send(killzone, "OnTriggerEnter", ship.GetComponent<BoxCollider>());
        Assert.False(collision.Alive);
        RaceLevel.Run(1.5f);
        Assert.True(collision.Alive);
        Assert.True((ship.transform.position - new Vector3(300f, 5f, 10f)).magnitude < 1f, "at " + ship.transform.position);

        // the overwrite is spent: the next death (falling below the kill height) respawns on the track
        RaceLevel.Run(0.5f);
        ship.transform.position = new Vector3(320f, -1200f, 10f);
        RaceLevel.Frames(1);
        Assert.True(collision.ZKill);
        RaceLevel.Run(1.5f);
        Assert.True(collision.Alive);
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
        for (int i = 0; i < 5; i++) vb.AddPickup();
        ReInput.SetButton(0, "Boost", true);
        RaceLevel.Run(0.6f);
        ReInput.SetButton(0, "Boost", false);
        Assert.True(cam.fieldOfView > fov + 5f, fov + " -> " + cam.fieldOfView);

        // the bot races off while the human idles (slipstream pulls it along): the HUD shows the race order, lap 1 of 3
        RaceLevel.Run(8f);
        string place = ship.transform.position.x > RaceLevel.Ship(1).transform.position.x ? "1st" : "2nd";
        Assert.Equal(place, Host.GetField<TextMeshProUGUI>(ui, "_position").text);
        Assert.Equal("1/3", Host.GetField<TextMeshProUGUI>(ui, "_laps").text);

        // flying: the camera stays behind and above the ship, the speed shows
        Fly(2f);
        Vector3 toCamera = camera.transform.position - ship.transform.position;
        Assert.True(Vector3.Dot(toCamera, ship.transform.forward) < -5f, "camera at " + toCamera);
        Assert.True(Vector3.Dot(camera.transform.forward, ship.transform.forward) > 0.9f);
        int shown = int.Parse(Host.GetField<TextMeshProUGUI>(ui, "_speed").text);
        Assert.InRange(shown, (int)(vb.GetSpeed() * 8f) - 1, (int)(vb.GetSpeed() * 8f) + 1);
        Assert.True(shown > 0);

        // looking back puts the camera in front of the ship, facing back, and hides the ship's HUD
        ReInput.SetButton(0, "Look Back", true);
        RaceLevel.Frames(2);
        toCamera = camera.transform.position - ship.transform.position;
        Assert.True(Vector3.Dot(toCamera, ship.transform.forward) > 2f, "camera at " + toCamera);
        Assert.True(Vector3.Dot(camera.transform.forward, ship.transform.forward) < 0f);
        Assert.Equal(0f, ui.GetComponent<CanvasGroup>().alpha);
        RaceLevel.NoExceptions("GameManager.StartSequence");
    }
}

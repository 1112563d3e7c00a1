// Jobs: traps and pickups: a ship collects pickups, a racer fires track traps at his target.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// Builds race levels holding pickups and traps, with two humans on RaceScene's ring. It checks
/// pickup counting and HUD dots, trap cost and firing, and the damage done to the targets. Fill and
/// Make give a component the references a level would, by reflection, so a trap class can run
/// without a hand-made prefab. StartRace hooks the level's loading so the test's objects are built
/// before the race runs.
/// </summary>
public class TrapsPickupsTests : WorldTest, IDisposable
{
    // the references a level gives a component and the test doesn't name: unset GameObject / component fields get a child object
    // (with that component, its own references filled "depth" levels down), arrays and lists empty, curves linear

    static void Fill(Component c, int depth)
    {
        // Walks the type and its base types only while they come from the game's assembly, the one
        // holding GameManager, so Unity's own base classes are left untouched.
        for (Type t = c.GetType(); t != null && t.Assembly == typeof(GameManager).Assembly; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Only fields Unity would serialize are filled: public ones, or private ones
                // marked SerializeField. Since && binds before ||, this reads as (not public and
                // not SerializeField) or readonly, so readonly fields are always skipped.
                if (!f.IsPublic && !f.IsDefined(typeof(SerializeField)) || f.IsInitOnly)
                {
                    continue;
                }
                object value = f.GetValue(c);
                // A Unity object counts as set only when Unity's overloaded != calls it non-null,
                // so destroyed references are filled again. Any other non-null value is kept,
                // which includes every boxed value type such as int or float.
                if (value is UnityEngine.Object o ? o != null : value != null)
                {
                    continue;
                }
                // Types Make does not handle give null, and the field keeps its value.
                object made = Make(f.FieldType, f.Name, c.transform, depth);
                if (made != null)
                {
                    f.SetValue(c, made);
                }
            }
        }
    }

    static object Make(Type type, string name, Transform parent, int depth)
    {
        // A GameObject field gets a new child of the filled component's transform, named after the
        // field.
        if (type == typeof(GameObject))
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go;
        }
        if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            // Transform can't be added as a component, so a Transform field gets the new object's
            // own transform.
            Component comp = type == typeof(Transform) ? go.transform : go.AddComponent(type);
            if (comp is TMPro.TextMeshProUGUI)
            {
                // Each TextMeshProUGUI made here also gets an I2 Localize component on its object.
                go.AddComponent<I2.Loc.Localize>();
            }
            // Depth counts further levels. Fill(c, 1) fills c's fields and calls Fill(x, 0) on
            // each MonoBehaviour x made for them, and depth 0 stops there. Non-MonoBehaviour
            // components are never filled.
            if (depth > 0 && comp is MonoBehaviour)
            {
                Fill(comp, depth - 1);
            }
            return comp;
        }
        if (type.IsArray)
        {
            // An empty array of the field's element type.
            return Array.CreateInstance(type.GetElementType(), 0);
        }
        if (type == typeof(AnimationCurve))
        {
            // A linear curve from (0, 0) to (1, 1).
            return new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        }
        if (type == typeof(string))
        {
            return string.Empty;
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            // Only List<T> gets a new empty instance; other generic types fall through to null.
            return Activator.CreateInstance(type);
        }
        return null;
    }

    /// <summary>
    /// Adds T and fills its unset references; the default depth of 1 also fills one level of the
    /// MonoBehaviours made for it.
    /// </summary>
    static T Add<T>(GameObject go, int depth = 1) where T : Component
    {
        T c = go.AddComponent<T>();
        Fill(c, depth);
        return c;
    }

    /// <summary>
    /// The position is set in world space after parenting, so the default puts the child at the
    /// world origin, not at its parent.
    /// </summary>
    static GameObject Child(GameObject parent, string name, Vector3 position = default(Vector3))
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.position = position;
        return go;
    }

    // ---- the race: two human racers (split screen) on RaceScene's ring, with the pickups and traps this test puts in the level

    RaceScene _race;
    /// <summary>
    /// The four pickups built for the level, in creation order; Collect takes an index into this
    /// list.
    /// </summary>
    readonly List<PickupBehaviour> _pickups = new List<PickupBehaviour>();

    void StartRace(Action level, int bots = 0)
    {
        // The handler runs on every scene load but acts only on RaceScene's level.
        Host.SceneLoading += scene =>
        {
            if (scene.name != RaceScene.Level)
            {
                return;
            }
            Host.Build(() =>
            {
                // Changes the player prefab that GameManager holds.
                AddHudDots(Host.GetField<GameObject>(GameManager.Instance, "_playerPrefab"));
                // the sound events the menu scene's AudioManager names
                foreach (FieldInfo f in typeof(AudioManager).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
                {
                    // Each AudioManager string field still null becomes "event:/" plus the field's
                    // name; a field named X, for example, becomes "event:/X". Fields already set
                    // keep their value.
                    if (f.FieldType == typeof(string) && f.GetValue(AudioManager.Instance) == null)
                    {
                        f.SetValue(AudioManager.Instance, "event:/" + f.Name);
                    }
                }
                // Four pickups at 0.10, 0.11, 0.12 and 0.13 of the lap. Each has a child "Orb" set
                // as _comp1, and the tests read that child through GetChild(0) to see whether the
                // pickup is shown.
                for (int i = 0; i < 4; i++)
                {
                    var pickup = new GameObject("Pickup" + i).AddComponent<PickupBehaviour>();
                    pickup.transform.position = RaceScene.TrackPoint(0.1f + i * 0.01f);
                    Host.SetField(pickup, "_comp1", Child(pickup.gameObject, "Orb"));
                    _pickups.Add(pickup);
                }
                // The test's own level objects come after the pickups.
                level();
            });
        };
        // Two humans plus the given bots. After RunStart, the logged errors are cleared so that
        // later checks see only what follows.
        _race = RaceScene.Load(2, bots);
        _race.RunStart();
        Host.Errors.Clear();
    }

    // what the prefab's ship and HUD hold besides: the "Player" tag, the danger arrow, the shield's material, the pickup counter on the body, the ten pickup dots
    static void AddHudDots(GameObject playerPrefab)
    {
        // The true argument finds the OnShipUI on inactive objects too.
        OnShipUI ui = playerPrefab.GetComponentInChildren<OnShipUI>(true);
        playerPrefab.GetComponentInChildren<VehicleBehaviour>(true).gameObject.tag = "Player";
        Child(Host.GetField<GameObject>(ui, "DangerIndicator"), "Arrow").AddComponent<UnityEngine.UI.Image>();
        Host.GetField<GameObject>(ui, "_trapShield").GetComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { name = "TrapShield" };
        var body = Child(ui.gameObject, "HUDonBody");
        body.AddComponent<MeshRenderer>();
        var counter = body.AddComponent<HUDonBodyUI>();
        // _stripePositions gets 11 entries, one more than the ten dots added below.
        Host.SetField(counter, "_stripePositions", new float[11]);
        Host.SetField(ui, "_HUDonBodyUI", counter);
        // Pickup scaling runs from 1.5 at 0 down to 1 at 1.
        Host.SetField(ui, "_pickupScalingCurve", new AnimationCurve(new Keyframe(0, 1.5f), new Keyframe(1, 1)));
        // The dots are appended to the HUD's existing _dotImageList; ActiveDots later reads a
        // separate _powerDotList.
        var dots = Host.GetField<List<GameObject>>(ui, "_dotImageList");
        for (int i = 0; i < 10; i++)
        {
            var dot = Child(ui.gameObject, "Dot" + i);
            dot.AddComponent<UnityEngine.UI.Image>();
            dot.AddComponent<PowerUIDot>();
            dots.Add(dot);
        }
    }

    // a trap of the level: tagged "EnvTrap", at a point of the ring, its unset references given
    static T Trap<T>(string name, float fraction) where T : AbstractTrap
    {
        // Traps get only a tag and a position here; each test sets the fields it uses.
        var go = new GameObject(name) { tag = "EnvTrap" };
        go.transform.position = RaceScene.TrackPoint(fraction);
        return go.AddComponent<T>();
    }

    // the track's background thread ends with the race
    public void Dispose()
    {
        // Both null checks cover a test that ends before StartRace set _race or before the track
        // exists.
        _race?.Track?.EndSplineThread();
    }

    static VehicleBehaviour Ship(int i) { return ObjectManager.Instance.AllPlayerVehicleBehaviour[i]; }
    static Collider ShipCollider(int i) { return ObjectManager.Instance.AllPlayerShips[i].GetComponent<Collider>(); }
    static OnShipUI Hud(int i) { return ObjectManager.Instance.AllPlayerShips[i].GetComponentInChildren<OnShipUI>(); }
    /// <summary>
    /// Counts the HUD's power dots that report active; the tests compare this with GetNumPickups.
    /// </summary>
    static int ActiveDots(int i) { return Host.GetField<List<PowerUIDot>>(Hud(i), "_powerDotList").Count(d => d.IsActive()); }

    void Collect(int player, int pickup)
    {
        // Calls the pickup's OnTriggerEnter directly with the ship's collider, in place of a
        // physics overlap.
        Host.Send(_pickups[pickup].gameObject, "OnTriggerEnter", ShipCollider(player));
    }

    // racer 0 just behind the trap at 0.3 of the lap, racer 1 behind him: the trap is offered to racer 0, aimed at racer 1
    void LineUp()
    {
        for (int i = 0; i < 10; i++)
        {
            // Racer 0 is placed 2/1257 of a lap before 0.3 (about 0.2984), and racer 1 at 0.27.
            // The placing is repeated over ten frames so the track's places settle with the ships
            // held there.
            RaceScene.Place(0, 0.3f - 2f / 1257f);
            RaceScene.Place(1, 0.27f);
            _race.Frame();
        }
    }

    void PressTrapButton()
    {
        // "Trigger Trap" is held on player 0's input for two frames, then released for two, so one
        // press is seen once.
        Rewired.ReInput.SetButton(0, "Trigger Trap", true);
        _race.Frame(2);
        Rewired.ReInput.SetButton(0, "Trigger Trap", false);
        _race.Frame(2);
    }

    static IEnumerable<string> Exceptions { get { return RaceScene.Exceptions; } }

    [Fact]
    public void PickupsAreCollectedAndAnElectricTrapStripsTheTargetAndCreditsTheFirer()
    {
        GameObject zone = null;
        StartRace(() =>
        {
            var trap = Trap<ElectricTrap>("ElectricTrap", 0.3f);
            zone = Child(trap.gameObject, "Zone");
            var part = zone.AddComponent<ElectricTrapObject>();
            part.OnTriggerEnterParent = Child(zone, "Sparks");
            part.OnTriggerEnterParent.AddComponent<ParticleSystem>();
            Host.SetField(trap, "_trapObjects", new[] { part });
            Host.SetField(trap, "_trapLocation", zone);
        }, bots: 1);
        LineUp();

        // flying through pickups: one more each time, a dot per pickup, the pickup gone for a second
        Collect(0, 0);
        Assert.Equal(1, Ship(0).GetNumPickups());
        Assert.Equal(1, ActiveDots(0));
        Assert.False(_pickups[0].transform.GetChild(0).gameObject.activeSelf);
        // A second pass through the same pickup while its orb is hidden adds nothing; after 1.1 s
        // the orb shows again.
        Collect(0, 0);
        Assert.Equal(1, Ship(0).GetNumPickups());
        _race.Seconds(1.1f);
        Assert.True(_pickups[0].transform.GetChild(0).gameObject.activeSelf);
        Collect(0, 1);
        Collect(0, 2);
        Collect(1, 3);
        Collect(1, 0);
        // Racer 0 took pickups 0, 1 and 2, and racer 1 took 3 and 0, giving counts of 3 and 2.
        Assert.Equal(3, Ship(0).GetNumPickups());
        Assert.Equal(3, ActiveDots(0));
        Assert.Equal(2, Ship(1).GetNumPickups());
        Assert.Equal(3, GameManager.Instance.GetPlayerdata(0).PickupsCollected);
        Assert.NotEqual(0, Ship(2).GetNumPickups());  // the bot holds the pickups the game gives bots

        // racer 0 fires the trap: it costs him 3 pickups and its zone strips racer 1, who is behind him, and the bot (no HUD)
        LineUp();
        // With three pickups racer 0 can afford the trap.
        Assert.True(ObjectManager.Instance.AllTraps[0].GetComponent<AbstractTrap>().IsAvailable(0));
        PressTrapButton();
        Assert.Equal(0, Ship(0).GetNumPickups());
        Assert.Equal(0, ActiveDots(0));
        Assert.Equal(1, GameManager.Instance.GetPlayerdata(0).TrapsTriggered);
        // Each ship enters the zone twice; the repeated entry leaves the checked results as they
        // are.
        Host.Send(zone, "OnTriggerEnter", ShipCollider(1));
        Host.Send(zone, "OnTriggerEnter", ShipCollider(1));
        Host.Send(zone, "OnTriggerEnter", ShipCollider(2));
        Host.Send(zone, "OnTriggerEnter", ShipCollider(2));
        _race.Seconds(1f);
        Assert.Equal(0, Ship(1).GetNumPickups());
        Assert.Equal(0, ActiveDots(1));
        Assert.Equal(0, Ship(2).GetNumPickups());
        // The streak of 2 matches the two ships struck, racer 1 and the bot.
        Assert.Equal(2, Hud(0).GetTrapStreak());
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void IcingTrapFreezesItsTargetAndTooFewPickupsFireNothing()
    {
        GameObject zone = null;
        StartRace(() =>
        {
            var trap = Trap<IcingTrap>("IcingTrap", 0.3f);
            zone = Child(trap.gameObject, "Steam");
            var freeze = zone.AddComponent<FreezePlayer>();
            Host.SetField(freeze, "IceSteamCloud", Child(zone, "Cloud").AddComponent<ParticleSystem>());
            Host.SetField(trap, "_trapObjects", new[] { freeze });
            Host.SetField(trap, "_trapLocation", zone);
        }, bots: 1);
        LineUp();
        Collect(0, 0);
        Collect(0, 1);

        // two pickups are too few: the button does nothing, the zone stays harmless
        Assert.False(ObjectManager.Instance.AllTraps[0].GetComponent<AbstractTrap>().IsAvailable(0));
        PressTrapButton();
        Host.Send(zone, "OnTriggerEnter", ShipCollider(1));
        Assert.Equal(2, Ship(0).GetNumPickups());
        Assert.Equal(0, GameManager.Instance.GetPlayerdata(0).TrapsTriggered);
        Assert.True(ObjectManager.Instance.AllPlayerShips[1].GetComponent<PlayerCollision>().Alive);
        // Health starts at 1, untouched by the trap that did not fire.
        Assert.Equal(1f, Host.GetField<float>(ObjectManager.Instance.AllPlayerShips[1].GetComponent<PlayerCollision>(), "Health"));

        // with a third the steam fires and freezes racer 1: no friction, frost on screen, badly damaged
        Collect(0, 2);
        LineUp();
        PressTrapButton();
        Assert.Equal(0, Ship(0).GetNumPickups());
        Host.Send(zone, "OnTriggerEnter", ShipCollider(1));
        // The freeze sets _noFriction and the screen effect, and health falls from 1 to 0.1,
        // compared to two decimals.
        Assert.True(Host.GetField<bool>(Ship(1), "_noFriction"));
        Assert.True(Host.GetField<bool>(Ship(1), "_screenSpaceEffectenabled"));
        Assert.Equal(0.1f, Host.GetField<float>(ObjectManager.Instance.AllPlayerShips[1].GetComponent<PlayerCollision>(), "Health"), 2);
        Assert.Equal(1, Hud(0).GetTrapStreak());
        Assert.Empty(Exceptions);
    }

    // a space cannon's shot explodes once: the ship it lands beside is damaged once, however long the projectile touches it
    [Fact]
    public void ASpaceCannonShotDamagesTheShipItHitsOnce()
    {
        SpaceCannonsTrap trap = null;
        GameObject target = null;
        StartRace(() =>
        {
            trap = Trap<SpaceCannonsTrap>("SpaceCannons", 0.3f);
            var go = Child(trap.gameObject, "Cannon");
            go.AddComponent<BeamParam>();
            var prefabs = Child(trap.gameObject, "Prefabs");
            prefabs.SetActive(false);
            var projectile = Child(prefabs, "Projectile");
            projectile.AddComponent<Rigidbody>();
            projectile.AddComponent<MeshRenderer>();
            projectile.AddComponent<SphereCollider>();
            Add<SpaceProjectile>(projectile, 0);
            var shot = Child(prefabs, "Shot");
            shot.AddComponent<BeamParam>();
            var cannon = go.AddComponent<SpaceCannon>();
            Host.SetField(cannon, "_spaceProjectile", projectile);
            cannon.Shot1 = shot;
            Fill(cannon, 1);
            target = Host.GetField<GameObject>(cannon, "_targetPositionObj");
            Host.SetField(trap, "_cannons", new[] { cannon });
        });
        LineUp();
        target.transform.SetParent(ObjectManager.Instance.AllPlayerShips[1].transform, false);   // it aims 4 m ahead of racer 1
        target.transform.localPosition = new Vector3(0, 0, 4);
        // Trigger returns what it spent; a successful fire spends the whole GetCost.
        Assert.Equal(trap.GetCost(), trap.Trigger(0, false));
        SpaceProjectile shell = null;
        for (int i = 0; i < 300 && shell == null; i++)   // the shot lands after its second and a half: the projectile explodes there
        {
            _race.Frame();
            // Only an active SpaceProjectile counts, so the template under the inactive Prefabs
            // object never matches.
            shell = UnityEngine.Object.FindObjectsOfType<SpaceProjectile>().FirstOrDefault(p => p.gameObject.activeInHierarchy);
        }
        var hit = ObjectManager.Instance.AllPlayerShips[1].GetComponent<PlayerCollision>();
        float health = Host.GetField<float>(hit, "Health");
        // By now the explosion has hurt racer 1 without killing it.
        Assert.InRange(health, 0.1f, 0.9f);
        // Collision events sent afterwards, enter and then stay, leave health unchanged.
        Host.Send(shell.gameObject, "OnCollisionEnter", new Collision(ShipCollider(1)));
        Host.Send(shell.gameObject, "OnCollisionStay", new Collision(ShipCollider(1)));
        Assert.Equal(health, Host.GetField<float>(hit, "Health"));
        Assert.True(hit.Alive);
        Assert.Empty(Exceptions);
    }

    // every trap class of the game, as a level holds it, fired by racer 0: it spends his pickups, fires once, runs without errors
    [Fact]
    public void EveryTrapClassFiresAtItsTargetWithoutErrors()
    {
        // Every concrete AbstractTrap subclass in the game's assembly. The count of 17 makes the
        // test fail when a trap class is added or removed.
        var types = typeof(AbstractTrap).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(AbstractTrap)) && !t.IsAbstract).ToList();
        Assert.Equal(17, types.Count);
        var traps = new List<AbstractTrap>();
        StartRace(() =>
        {
            for (int i = 0; i < types.Count; i++)
            {
                var go = new GameObject(types[i].Name) { tag = "EnvTrap" };
                go.transform.position = RaceScene.TrackPoint(0.3f);
                // Some trap classes need objects Fill can't make. TrapIcile gets a Rigidbody and a
                // particle child, GateTrap a DamageCollider blade, and GroundBreakingTrap a floor
                // whose piece has a Rigidbody.
                if (types[i] == typeof(TrapIcile))
                {
                    go.AddComponent<Rigidbody>();
                    go.AddComponent<TrapIcile>().PsOnActivate = Child(go, "Snow");
                    go.GetComponent<TrapIcile>().PsOnActivate.AddComponent<ParticleSystem>();
                }
                if (types[i] == typeof(GateTrap))
                {
                    Child(go, "Blade").AddComponent<DamageCollider>();
                }
                if (types[i] == typeof(GroundBreakingTrap))
                {
                    Child(Add<LetChilderenFall>(Child(go, "Floor"), 0).gameObject, "Piece").AddComponent<Rigidbody>();
                }
                if (types[i] == typeof(MineFieldTrap))
                {
                    var mine = Child(Child(go, "MineField"), "Mine");
                    mine.AddComponent<SphereCollider>();
                    mine.AddComponent<Rigidbody>();
                    Add<Mine>(mine, 0);
                    // MineFieldTrap and TurretTrap are added here with their prefab fields set, so
                    // the lookup below finds them instead of adding a second copy.
                    Host.SetField(go.AddComponent<MineFieldTrap>(), "MineField", mine.transform.parent.gameObject);
                }
                if (types[i] == typeof(TurretTrap))
                {
                    var bullet = Child(Child(go, "Prefabs"), "Rocket");
                    bullet.transform.parent.gameObject.SetActive(false);
                    bullet.AddComponent<Rigidbody>();
                    Host.GetField<GameObject>(Add<TurretBulletBehaviour>(bullet, 0), "_explosionPS").AddComponent<ParticleSystem>();
                    Host.SetField(go.AddComponent<TurretTrap>(), "TurretBullet", bullet);
                }
                // Reuses a trap component added above, or adds one now.
                var trap = (AbstractTrap)(go.GetComponent(types[i]) ?? go.AddComponent(types[i]));
                Fill(trap, 1);
                traps.Add(trap);
            }
        });
        LineUp();
        foreach (AbstractTrap trap in traps)
        {
            // the falling tree is only offered from the second half of the race
            int spent = trap.Trigger(0, false);
            Assert.True(trap is TreeTrap ? spent == 0 : spent == trap.GetCost(), trap.name);
            // A second Trigger straight after spends nothing: each trap fires once.
            Assert.Equal(0, trap.Trigger(0, false));
        }
        // Three seconds let the fired traps run, so exceptions thrown while they act reach the
        // check.
        _race.Seconds(3f);
        Assert.Empty(Exceptions);
    }
}

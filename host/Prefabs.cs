// Unity's part, host side: prefabs, those the code loads from Resources and those scenes hand on.
using CamInteractions;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.VFX;
using static Build;

/// <summary>
/// Builds the prefabs inside the lambda given to Engine.Prefab. Some are kept in fields for scenes
/// to hand on; the rest are registered by name with Engine.RegisterResource.
/// </summary>
public class GamePrefabs
{
    /// <summary>
    /// These fields are assigned only inside that lambda, so they hold values only once it has run.
    /// </summary>
    public LocationLoaderCell Cell;
    public GameObject ClosedDoor, Debris;
    public DoorDestroyLogic BreakableDoor;
    public GameObject Destroyer;
    public Material ZoneMaterial;

    public GamePrefabs(GameAssets assets)
    {
        Engine.Prefab(() =>
        {
            // The fader is a full-screen black image, with a Fader component given a material on
            // the UI/Fader shader.
            var fader = Ui("Fader", null, new Vector2(Screen.width / 2f, Screen.height / 2f), new Vector2(Screen.width, Screen.height));
            var img = fader.gameObject.AddComponent<Image>();
            img.color = Color.black;
            var mat = new Material(Shader.Find("UI/Fader"));
            mat.SetFloat("_FadeCof", -1f);
            Add<Fader>(fader.gameObject, ("img", img), ("mat", mat), ("fadeSpeed", 1f));
            Engine.RegisterResource("Fader", fader.gameObject);

            var audio = Obj("EffectAudio");
            Add<AudioController>(audio, ("audioSource", audio.AddComponent<AudioSource>()));
            Engine.RegisterResource("EffectAudio", audio);

            // The four effects share one shape: a VisualEffect plus a DeleteResourceAfterTime set
            // to 2 seconds. Each is registered under its own object name.
            foreach (var name in new[] { "BoomEffect", "GetDamageEffect", "DeathEffect", "SpitBoom" })
            {
                var fx = Obj(name);
                fx.AddComponent<VisualEffect>();
                Add<DeleteResourceAfterTime>(fx, ("timeToDestroy", 2f));
                Engine.RegisterResource(name, fx);
            }
            var spit = Obj("Spit");
            // Spit gets only a trigger sphere of radius 0.1.
            spit.AddComponent<SphereCollider>().radius = 0.1f;
            spit.GetComponent<SphereCollider>().isTrigger = true;
            Engine.RegisterResource("Spit", spit);

            // The map cell is 40 by 40 with six overlapping images of the same size. Each tuple
            // pairs a LocationLoaderCell field with the image's object name. Only Room starts
            // active, and it is grey; the player marker and the four door markers start hidden.
            var cell = Ui("Cell", null, Vector2.zero, new Vector2(40, 40));
            var images = new (string field, string name, bool active)[]
            {
                ("room", "Room", true), ("player", "Player", false), ("HasFWD", "FWD", false), ("HasBWD", "BWD", false),
                ("HasLFT", "LFT", false), ("HasRGT", "RGT", false),
            };
            // The cell component must exist before the loop, because the loop sets its fields one
            // image at a time.
            Cell = cell.gameObject.AddComponent<LocationLoaderCell>();
            foreach (var (field, name, active) in images)
            {
                var i = Image(name, cell, Vector2.zero, new Vector2(40, 40), active);
                if (name == "Room") i.color = new Color(0.5f, 0.5f, 0.5f);
                Set(Cell, field, i);
            }

            ClosedDoor = Obj("ClosedDoor");
            Box(ClosedDoor, new Vector3(3, 3, 0.5f));

            // Debris is built before the breakable door, which stores it as destroyDoorPref.
            Debris = Obj("DoorDebris");
            Add<DestroyDoorElementFromTime>(Debris);

            var door = Obj("BreakableDoor");
            Box(door, new Vector3(3, 3, 0.5f));
            // The effect list comes first because Character takes it as effectController. The
            // door's stats are DoorStats, 30 health.
            var doorEffects = Add<EffectListController>(door, ("baseEffects", new BaseEffectSO[] { assets.DoorStats }));
            var doorChar = Add<Character>(door, ("effectController", doorEffects));
            BreakableDoor = Add<DoorDestroyLogic>(door, ("clip", Clip("door", 1f)), ("door", doorChar), ("destroyDoorPref", Debris));
            // Order matters below: ZoneMaterial and Destroyer must be set before Boss() reads
            // them, or the boss would get null.
            Engine.RegisterResource("Shooter", Shooter());
            ZoneMaterial = new Material(Shader.Find("Boss/Zone"));
            Destroyer = Hazard("Destroyer", 1f, 0.5f, 0.5f);
            Engine.RegisterResource("Boss", Boss());
            return 0;
        });
    }

    /// <summary>
    /// Shared by both enemies: a capsule of radius 0.5, an effect list holding only the given
    /// stats, and a Character wired to that list.
    /// </summary>
    private static (EffectListController, Character) Enemy(GameObject go, ParameterEffectSO stats)
    {
        var c = go.AddComponent<CapsuleCollider>();
        c.radius = 0.5f;
        var effects = Add<EffectListController>(go, ("baseEffects", new BaseEffectSO[] { stats }));
        return (effects, Add<Character>(go, ("effectController", effects)));
    }

    private GameObject Shooter()
    {
        var go = Obj("Shooter");
        // Shooter stats are 40 health, 2 damage, and no speed or armour.
        var (_, character) = Enemy(go, GameAssets.Stats("ShooterStats", 40, 2, 0, 0));
        var agent = Add<UnityEngine.AI.NavMeshAgent>(go, ("speed", 3f));
        var animator = go.AddComponent<Animator>();
        animator.AddClipEvent("Reload", 1.5f, "OnEndReload");
        var tracer = Obj("Tracer").AddComponent<TrailRenderer>();
        var decal = Obj("Decal");
        Add<DestroyElementByTime>(decal, ("timeToDestroy", 3f));
        // distanceSqrToPlayer is a squared distance, so 36 means 6 units. The gun is a child
        // placed at (0.3, 0.4, 0.6), while the tracer and decal are unparented root objects.
        var shooter = Add<Shooter>(go, ("timeBetweenShoot", 1.5f), ("distanceSqrToPlayer", 36f), ("angleOfRecoil", 1f), ("baseAmmo", 5),
            ("bulletDistance", 40f), ("animator", animator), ("tracerDuration", 0.2f), ("gun", Obj("Gun", go.transform, new Vector3(0.3f, 0.4f, 0.6f)).transform),
            ("tracerLine", tracer), ("decal", decal), ("shot", Audio(go, Clip("shot", 0.3f))));
        go.AddComponent<EnemyAI>();
        Add<EnemyDeath>(go, ("character", character));
        // The step sound sits on its own child object and loops. The two hurt clips last half a
        // second each.
        Add<EnemyAnimatorController>(go, ("charac", character), ("animator", animator), ("agent", agent), ("punchForce", 3f),
            ("walkAudio", Audio(Obj("Steps", go.transform), Clip("steps", 0.5f), true)), ("getDamageClips", new[] { Clip("hurt1", 0.5f), Clip("hurt2", 0.5f) }));
        Add<ReloadCont>(go, ("shooter", shooter));
        return go;
    }

    /// <summary>A hazard with a warning and an attack effect and a damaging trigger that starts off.</summary>
    private static (KillOnCollide, VisualEffect, VisualEffect) HazardParts(Transform parent, Vector3 size)
    {
        // The damaging trigger sits 1 unit above the parent and starts inactive; the warning and
        // attack effects sit at the parent's origin. Callers unpack the result in this order as
        // kill, warning, attack.
        var kill = Obj("Kill", parent, new Vector3(0, 1, 0));
        Box(kill, size, true);
        var k = Add<KillOnCollide>(kill, ("damage", 1));
        kill.SetActive(false);
        return (k, Obj("Warning", parent).AddComponent<VisualEffect>(), Obj("Attack", parent).AddComponent<VisualEffect>());
    }

    private GameObject Hazard(string name, float toAttack, float attack, float after)
    {
        var go = Obj(name);
        // The Destroyer's trigger box is 3 by 2 by 3. Its three timings come from the arguments,
        // which are 1, 0.5 and 0.5 for the one built here.
        var (kill, wait, strike) = HazardParts(go.transform, new Vector3(3, 2, 3));
        Add<Destroyer>(go, ("mat", new Material(Shader.Find("Boss/Destroyer"))), ("destroyer", kill), ("wait", wait), ("attack", strike),
            ("timeToAttack", toAttack), ("timeAttack", attack), ("timeAfterAttack", after), ("maxMatValue", 3f), ("minMatValue", -1f));
        return go;
    }

    private GameObject Boss()
    {
        var go = Obj("Boss");
        // Boss stats are 200 health, 10 damage, and no speed or armour.
        var (_, character) = Enemy(go, GameAssets.Stats("BossStats", 200, 10, 0, 0));
        var agent = Add<UnityEngine.AI.NavMeshAgent>(go, ("speed", 2.5f));
        // The boss gets the shared Destroyer object and the same ZoneMaterial instance that the
        // zone groups use.
        Add<BossController>(go, ("character", character), ("destroyer", Destroyer), ("animator", go.AddComponent<Animator>()), ("agent", agent),
            ("timeToSpawnDestroyer", 2f), ("mat", ZoneMaterial));
        Add<EnemyDeath>(go, ("character", character));
        return go;
    }

    /// <summary>The boss room's zone groups: each switches its zones on together.</summary>
    public void ZoneGroups(Transform room)
    {
        // Two groups of two zones each: group 0 at x of -5 and 5, group 1 at z of -5 and 5, every
        // zone 5 units from the room's centre.
        var layouts = new[] { new[] { new Vector3(-5, 0, 0), new Vector3(5, 0, 0) }, new[] { new Vector3(0, 0, -5), new Vector3(0, 0, 5) } };
        for (int g = 0; g < layouts.Length; g++)
        {
            var group = Obj($"ZoneGroup{g}", room);
            var zones = new EvilZoneController[layouts[g].Length];
            for (int z = 0; z < zones.Length; z++)
            {
                // Names join the group index and the zone index, giving Zone00, Zone01, Zone10 and
                // Zone11.
                var zone = Obj($"Zone{g}{z}", group.transform, layouts[g][z]);
                var (kill, wait, strike) = HazardParts(zone.transform, new Vector3(4, 2, 4));
                zones[z] = Add<EvilZoneController>(zone, ("destroyer", kill), ("wait", wait), ("attack", strike),
                    ("timeToAttack", 1f), ("timeAttack", 0.5f), ("timeAfterAttack", 0.5f));
                // Each zone is switched off once built; its group's controller holds all of them.
                zone.SetActive(false);
            }
            Add<EvilsZoneController>(group, ("controllers", zones), ("mat", ZoneMaterial), ("timeToAttack", 1f), ("timeAttack", 0.5f),
                ("timeAfterAttack", 0.5f), ("maxMatValue", 3f), ("minMatValue", -1f));
        }
    }
}

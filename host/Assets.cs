// Unity's part, host side: the game's asset files (configs, effects, locations, the upgrade list),
// with the values the classes default to unless a job needs others, and blank art and sound.
using UnityEngine;
using static Build;

/// <summary>
/// Builds each ScriptableObject the game reads, once per constructor call. It fills their
/// serialized fields by name through Build.Asset. GamePrefabs and GameScenes take their stats,
/// upgrades and locations from one instance of it.
/// </summary>
public class GameAssets
{
    public PlayerConfig PlayerConfig;
    public CamConfig CamConfig;
    public ParameterEffectSO PlayerStats, DoorStats, ExtraStats;
    public BaseAttackEffectSO BaseAttack;
    public DashEffectSO Dash;
    public ReactEffectSO React;
    public BoomEffectSO Boom;
    public DashAttackEffectSO DashAttack;
    public HealEffectSO Heal;
    public SpitEffectSO Spit;
    public PoisonEffectSO Poison;
    public PoisonSpitEffectSO PoisonSpit;
    public MeteorEffectSO Meteor;
    public DoubleJumpEffectSO DoubleJump;
    public LocationSO[] Locations;

    /// <summary>
    /// Each read of these two properties builds a fresh array. The elements are the same asset
    /// objects the fields hold. Poison is in neither list and is reached only through PoisonSpit's
    /// poisonEffect. DoorStats goes only to the breakable door prefab.
    /// </summary>
    public BaseEffectSO[] BaseEffects => new BaseEffectSO[] { PlayerStats, BaseAttack, Dash, React };
    public BaseEffectSO[] Upgrades => new BaseEffectSO[] { Boom, DashAttack, Heal, Spit, PoisonSpit, Meteor, DoubleJump, ExtraStats };

    public GameAssets()
    {
        // Each pair names a field or property on the asset type or one of its bases. An unknown
        // name makes Build.Set throw MissingMemberException here, while the constructor runs.
        PlayerConfig = Asset<PlayerConfig>("PlayerConfig", ("gravity", -25f), ("jumpVelocity", 8f));
        // The punch curve rises from 0 at time 0 to its peak of 1 at 0.15, then falls back to 0 at
        // time 1.
        CamConfig = Asset<CamConfig>("CamConfig", ("punch", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.15f, 1), new Keyframe(1, 0))),
            ("punchForce", 10f));
        // Stats takes health, damage, speed and armour in that order. So the player starts with
        // 100 health, 10 damage, 10 speed and no armour, and a door has 30 health and nothing
        // else.
        PlayerStats = Stats("PlayerStats", 100, 10, 10, 0);
        DoorStats = Stats("DoorStats", 30, 0, 0, 0);
        // The Stats asset and its label share the name Iron Skin. Skill then adds a description
        // and a blank sprite named after the label.
        ExtraStats = Skill(Stats("Iron Skin", 20, 5, 2, 10), "Iron Skin", "+20 health, +5 damage, +10 armour");
        ExtraStats.isCanBeMoreThanOne = true;
        BaseAttack = Asset<BaseAttackEffectSO>("BaseAttack", ("halfCube", new Vector3(1, 1, 1)), ("animations", new[] { "Attack1", "Attack2", "Attack3" }));
        Dash = Asset<DashEffectSO>("Dash");
        React = Asset<ReactEffectSO>("React", ("force", 2f), ("localPositionOnDeath", new Vector3(0, -0.5f, 0)),
            ("localRotationOnDeath", new Vector3(0, 0, 80)), ("deathDuration", 1f), ("intervalToDeath", 1f));
        Boom = Skill(Asset<BoomEffectSO>("Boom", ("clip", Clip("boom", 1.5f)), ("radius", 3f)), "Boom", "A blast around you");
        DashAttack = Skill(Asset<DashAttackEffectSO>("DashAttack", ("dashDistance", 4f)), "Dash Attack", "Dash forward, hurting what you pass");
        Heal = Skill(Asset<HealEffectSO>("Heal", ("clip", Clip("heal", 1f))), "Heal", "Restore 20 health");
        Spit = Skill(Asset<SpitEffectSO>("Spit", ("clip", Clip("spit", 1f)), ("spitDuration", 0.05f)), "Spit", "Spit that bursts where it lands");
        Poison = Asset<PoisonEffectSO>("Poison");
        // Poison must already be set here, because its current value is copied into the pair when
        // this line runs. Built after PoisonSpit, the poisonEffect field would hold null.
        PoisonSpit = Skill(Asset<PoisonSpitEffectSO>("PoisonSpit", ("clip", Clip("poison", 1f)), ("poisonTime", 2.5f), ("poisonEffect", Poison),
            ("spitDuration", 0.05f)), "Poison Spit", "Poisons what is around where it lands");
        Meteor = Skill(Asset<MeteorEffectSO>("Meteor", ("explosionClip", Clip("meteor", 1.5f))), "Meteor", "Crouch in the air to pound the ground");
        DoubleJump = Skill(Asset<DoubleJumpEffectSO>("DoubleJump"), "Double Jump", "Jump once more in the air");
        // Only these five are marked as button effects. Meteor, DoubleJump and ExtraStats keep
        // whatever effectType their types default to.
        foreach (var s in new ActiveEffectSO[] { Boom, DashAttack, Heal, Spit, PoisonSpit }) s.effectType = EffectType.ButtonEffect;
        // Each location's asset name and location field are the scene name GameScenes registers.
        // The enemysName entries match the Shooter and Boss resources that GamePrefabs registers.
        Locations = new LocationSO[]
        {
            Location<StartLocationSO>("StartRoom", LocationType.Start),
            With(Location<ArenaLocationSO>("ArenaRoom", LocationType.Arena), ("enemysName", new[] { "Shooter" })),
            With(Location<ArenaLocationSO>("BossRoom", LocationType.Arena), ("enemysName", new[] { "Boss" })),
            Location<UpgradeLocationSO>("UpgradeRoom", LocationType.Upgrade),
            Location<LocationSO>("EndRoom", LocationType.EndRoom),
        };
    }

    /// <summary>
    /// Public so that GamePrefabs can make enemy stats too. Each call makes a new asset with
    /// exactly four buffs, in the order health, damage, speed, armour.
    /// </summary>
    public static ParameterEffectSO Stats(string name, int health, int damage, int speed, int armor) =>
        Asset<ParameterEffectSO>(name, ("parameterBuffs", new[]
        {
            Buff(ParameterType.Health, health), Buff(ParameterType.Damage, damage), Buff(ParameterType.Speed, speed), Buff(ParameterType.Armor, armor),
        }));

    /// <summary>
    /// Changes the asset in place and returns it as its own type T. A call can therefore wrap
    /// Asset&lt;T&gt; and still be assigned to a typed field.
    /// </summary>
    private static T Skill<T>(T so, string label, string description) where T : BaseEffectSO
    {
        so.label = label;
        so.description = description;
        so.sprite = Sprite(label);
        return so;
    }

    private static T Location<T>(string scene, LocationType type) where T : LocationSO => Asset<T>(scene, ("location", scene), ("type", type));
}

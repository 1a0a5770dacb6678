/*
 * Checks enemy behaviour in the arena and the boss room. For the shooter it covers reload, aim,
 * pause and walls, plus backing away and knockback, and it checks that the first arena can be
 * cleared with melee alone. For the boss it covers staying on its floor, zone groups taking turns,
 * fleeing while dropping hazards, and its death opening the doors. Tests start a run, enter a room
 * through the Play helpers, read private fields through Build.Get, and advance time by frames or
 * seconds. Frame loops are capped, so a behaviour that never happens fails an assertion instead of
 * hanging.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.VFX;
using Xunit;

public class EnemyTests
{
    /// <summary>
    /// Counts components of type T on objects with exactly this name, such as spawned clones.
    /// </summary>
    private static int Count<T>(string name) where T : Component =>
        Object.FindObjectsByType<T>(FindObjectsSortMode.None).Count(c => c.name == name);

    [Fact]
    public void J16_ShooterReloadsThenFiresAtThePlayerButNotDuringAPause()
    {
        var player = Play.StartRun();
        var shooters = Play.EnterArena(player).Select(c => c.GetComponent<Shooter>()).ToArray();
        // Shooters enter with an empty magazine, so each one must reload before it can fire.
        Assert.All(shooters, s => Assert.Equal(0, s.ammoCount));
        var shooter = shooters.Single(s => s.transform.position.z > 0);
        // The other shooters are killed so that only this one's shots reach the player.
        foreach (var other in shooters.Where(s => s != shooter)) other.GetComponent<Character>().GetDamage(1000);
        var animator = (Animator)Build.Get(shooter, "animator");
        // Runs up to 300 frames until the reload fills the magazine to 5.
        for (int f = 0; f < 300 && shooter.ammoCount == 0; f++) Engine.Frame();
        Assert.Equal(5, shooter.ammoCount);
        Assert.Equal(1, animator.TriggerCount("Reload"));
        int health = player.PlayerChar.CurrentHealth, damage = shooter.GetComponent<Character>().CurrentDamage;
        float interval = (float)Build.Get(shooter, "timeBetweenShoot");
        // One shot interval plus slack gives exactly one tracer and exactly one shot's damage.
        Engine.Wait(interval + 0.4f);
        Assert.Equal(1, Count<TrailRenderer>("Tracer(Clone)"));
        Assert.Equal(health - damage, player.PlayerChar.CurrentHealth);
        // While the game is stopped no shot is fired: both the health and the 4 rounds left hold
        // for two intervals.
        Play.Map.IsGameStopped = true;
        Engine.Wait(2 * interval);
        Assert.Equal(health - damage, player.PlayerChar.CurrentHealth);
        Assert.Equal(4, shooter.ammoCount);
        Play.Map.IsGameStopped = false;
        // A 6 by 6 wall halfway between the two, facing the way the shooter faces, takes the next
        // shot. No damage gets through, and one decal object is spawned.
        var wall = new GameObject("Wall");
        wall.transform.position = Vector3.Lerp(shooter.transform.position, player.transform.position, 0.5f);
        wall.transform.rotation = shooter.transform.rotation;
        wall.AddComponent<BoxCollider>().size = new Vector3(6, 6, 0.2f);
        Engine.Wait(interval);
        Assert.Equal(health - damage, player.PlayerChar.CurrentHealth);
        Assert.Equal(1, Count<DestroyElementByTime>("Decal(Clone)"));
        Object.Destroy(wall);
        // The decal is removed by time. The magazine is now empty (1 hit, 1 on the wall, then 3
        // more hits make 5 shots), so health is down by four shots and a second reload has begun.
        Engine.Wait(3 * interval + 0.2f);
        Assert.Equal(0, Count<DestroyElementByTime>("Decal(Clone)"));
        Assert.Equal(health - 4 * damage, player.PlayerChar.CurrentHealth);
        Assert.Equal(2, animator.TriggerCount("Reload"));
    }

    [Fact]
    public void TheFirstArenaIsClearedWithTheMeleeAttackAloneKeepingHalfTheHealth()
    {
        var player = Play.StartRun(4);
        var shooters = Play.EnterArena(player).ToList();
        Engine.Wait(1f);
        // Turns toward the nearest living shooter and walks in 0.2 s steps. Within 1.8 units it
        // swings instead and waits 0.7 s so the next click falls past the rollback. The loop is
        // capped at 400 steps.
        for (int step = 0; step < 400 && shooters.Any(s => s != null); step++)
        {
            var p = player.transform.position;
            var target = shooters.Where(s => s != null).OrderBy(s => (s.transform.position - p).sqrMagnitude).First().transform.position;
            float yaw = System.MathF.Atan2(target.x - p.x, target.z - p.z) * 180 / System.MathF.PI;
            // Wraps the yaw difference into −180..180 so the turn takes the short way. For yaw 10
            // with the view at 350 the difference is −340, and (−340 + 540) % 360 − 180 = 20.
            float turn = ((yaw - player.PlayerCtrl.CamController.Cam.eulerAngles.y) % 360 + 540) % 360 - 180;
            // Invariant culture keeps the decimal point a dot in the command text whatever the
            // machine's locale.
            World.Command(string.Create(System.Globalization.CultureInfo.InvariantCulture, $"look {turn * 10} 0"));
            if ((target - p).magnitude > 1.8f) Play.Hold("w", 0.2f);
            else { Play.Tap("lmb"); Engine.Wait(0.7f); }
        }
        Assert.All(shooters, s => Assert.True(s == null));
        // The run must end between 50 and 99 health: hurt, but not below half.
        Assert.InRange(player.PlayerChar.CurrentHealth, 50, 99);
    }

    [Fact]
    public void J16_ShooterBacksAwayFromAClosePlayer()
    {
        var player = Play.StartRun();
        var shooters = Play.EnterArena(player);
        var near = shooters.Single(s => s.transform.position.x > 0 && s.transform.position.z < 0);
        // Places the player less than 3 units from the shooter at +x, −z. Within a second the
        // shooter has widened the gap by more than a unit.
        Play.Place(player, new Vector3(3, 1, -6), 0);
        float before = (near.transform.position - player.transform.position).magnitude;
        Assert.True(before < 3f);
        Engine.Wait(1f);
        Assert.True((near.transform.position - player.transform.position).magnitude > before + 1f);
    }

    [Fact]
    public void J16_AHitShooterIsPushedFlinchesAndDiesLeavingAnEffect()
    {
        var player = Play.StartRun();
        var shooter = Play.EnterArena(player)[2];
        var animator = (Animator)Build.Get(shooter.GetComponent<EnemyAnimatorController>(), "animator");
        int sounds = Object.FindObjectsByType<AudioController>(FindObjectsSortMode.None).Length;
        var agent = shooter.GetComponent<UnityEngine.AI.NavMeshAgent>();
        // A hit with a sender pushes the shooter's agent horizontally away from the player at more
        // than 2.9 units per second. It also triggers the flinch, a sound and a GetDamageEffect
        // clone.
        shooter.GetDamage(10, player.PlayerChar);
        var away = (shooter.transform.position - player.transform.position);
        Assert.True(Vector3.Dot(agent.velocity, new Vector3(away.x, 0, away.z).normalized) > 2.9f);
        Assert.Equal(1, animator.TriggerCount("GetDamage"));
        Assert.Equal(sounds + 1, Object.FindObjectsByType<AudioController>(FindObjectsSortMode.None).Length);
        Assert.True(Object.FindObjectsByType<VisualEffect>(FindObjectsSortMode.None).Single(v => v.name == "GetDamageEffect(Clone)").IsPlaying);
        // A second hit straight after, with no sender, leaves the flinch count at 1.
        shooter.GetDamage(10);
        Assert.Equal(1, animator.TriggerCount("GetDamage"));
        // A lethal hit destroys the shooter by the next frame and leaves one DeathEffect clone.
        shooter.GetDamage(100, player.PlayerChar);
        Engine.Frame();
        Assert.True(shooter == null);
        Assert.Equal(1, Count<VisualEffect>("DeathEffect(Clone)"));
    }

    /// <summary>
    /// True when the position is within 9.5 of the origin on both horizontal axes.
    /// </summary>
    private static bool OverFloor(Component c) => Mathf.Abs(c.transform.position.x) < 9.5f && Mathf.Abs(c.transform.position.z) < 9.5f;

    [Fact]
    public void ShootersAndTheBossStayOnTheirFloorWhenTheyBackAwayOrArePushed()
    {
        var player = Play.StartRun();
        var shooters = Play.EnterArena(player);
        var corner = shooters.Single(s => s.transform.position.x > 0 && s.transform.position.z > 0);
        // Eight one-damage hits from the inner diagonal, each with the player as sender, drive the
        // corner shooter beyond 8 on x or z, yet every shooter must stay within the bound.
        for (int i = 0; i < 8; i++)
        {
            Play.Place(player, corner.transform.position - new Vector3(1.5f, 0, 1.5f), 45);
            corner.GetDamage(1, player.PlayerChar);
            Engine.Wait(0.5f);
        }
        Assert.True(corner.transform.position.x > 8f || corner.transform.position.z > 8f);
        Assert.All(shooters, s => Assert.True(OverFloor(s)));
        player = Play.StartRun();
        Play.TravelTo(player, "BossRoom");
        var boss = Play.Enemies().Single();
        // The player stands on the boss's +x, −z side every half second and is healed each time.
        // The boss must back off beyond x = −8 or z = 8 without leaving the floor.
        for (int i = 0; i < 20; i++)
        {
            Play.Place(player, boss.transform.position - new Vector3(-1.5f, 0, 1.5f), 0);
            player.PlayerChar.Heal(1000);
            Engine.Wait(0.5f);
        }
        Assert.True(boss.transform.position.x < -8f || boss.transform.position.z > 8f);
        Assert.True(OverFloor(boss));
    }

    /// <summary>
    /// A group's zones come from its private controllers array. A group counts as active when its
    /// first zone's object is active.
    /// </summary>
    private static EvilZoneController[] Zones(EvilsZoneController group) => (EvilZoneController[])Build.Get(group, "controllers");
    private static bool Active(EvilsZoneController group) => Zones(group)[0].gameObject.activeSelf;

    [Fact]
    public void J17_BossActivatesItsZoneGroupsInTurnAndAnActiveZoneHurts()
    {
        var player = Play.StartRun();
        Play.TravelTo(player, "BossRoom");
        var boss = Play.Enemies().Single();
        var groups = Object.FindObjectsByType<EvilsZoneController>(FindObjectsSortMode.None);
        // Waits up to 600 frames for no group to be active, then for one to start, so the checks
        // below begin at the start of a group's turn.
        for (int f = 0; f < 600 && groups.Any(Active); f++) Engine.Frame();
        for (int f = 0; f < 600 && !groups.Any(Active); f++) Engine.Frame();
        var first = groups.Single(Active);
        var zone = Zones(first)[0];
        var kill = (KillOnCollide)Build.Get(zone, "destroyer");
        var mat = (Material)Build.Get(first, "mat");
        // At the start of the turn the wait effect plays, the killing part is off and the boss
        // stands still.
        Assert.True(((VisualEffect)Build.Get(zone, "wait")).IsPlaying);
        Assert.False(kill.gameObject.activeSelf);
        Assert.True(boss.GetComponent<UnityEngine.AI.NavMeshAgent>().isStopped);
        Play.Place(player, zone.transform.position + Vector3.up, 0);
        int health = player.PlayerChar.CurrentHealth;
        // Standing on the zone costs nothing for 0.9 s while the highlight rises. By 1.2 s the
        // killing part is on and has dealt more than 5.
        Engine.Wait(0.9f);
        Assert.Equal(health, player.PlayerChar.CurrentHealth);
        Assert.True(mat.GetFloat("_YHightLightMax") > 2.5f);
        Engine.Wait(0.3f);
        Assert.True(kill.gameObject.activeSelf);
        Assert.True(player.PlayerChar.CurrentHealth < health - 5);
        // By 1.7 s the killing part is off again and deals no more, and the highlight has sunk
        // below −0.5. 1.2 s later this group is off and the other group has taken its turn.
        Engine.Wait(0.5f);
        Assert.False(kill.gameObject.activeSelf);
        health = player.PlayerChar.CurrentHealth;
        Engine.Wait(0.5f);
        Assert.Equal(health, player.PlayerChar.CurrentHealth);
        Assert.True(mat.GetFloat("_YHightLightMax") < -0.5f);
        Engine.Wait(1.2f);
        Assert.False(Active(first));
        Assert.True(groups.Single(g => g != first).isActiveAndEnabled && Active(groups.Single(g => g != first)));
    }

    [Fact]
    public void J17_BossFleesAClosePlayerDroppingHazardsThenReturnsAndItsDeathOpensTheRoom()
    {
        var player = Play.StartRun();
        Play.TravelTo(player, "BossRoom");
        var boss = Play.Enemies().Single();
        var agent = boss.GetComponent<UnityEngine.AI.NavMeshAgent>();
        var animator = (Animator)Build.Get(boss.GetComponent<BossController>(), "animator");
        // With the player 3 units to the −z side, the boss starts walking within 300 frames and is
        // above z = 0.5 half a second later.
        Play.Place(player, boss.transform.position + new Vector3(0, 0, -3), 0);
        for (int f = 0; f < 300 && agent.isStopped; f++) Engine.Frame();
        Assert.True(animator.GetBool("IsWalk"));
        Engine.Wait(0.5f);
        Assert.True(boss.transform.position.z > 0.5f);
        // The hazard appears at the player's horizontal position with its wait effect playing. 1.3
        // s later it has dealt more than 5, and by 2.1 s it is gone and the boss has stopped
        // walking.
        for (int f = 0; f < 300 && Object.FindFirstObjectByType<Destroyer>() == null; f++) Engine.Frame();
        var hazard = Object.FindFirstObjectByType<Destroyer>();
        Assert.Equal((player.transform.position.x, player.transform.position.z), (hazard.transform.position.x, hazard.transform.position.z));
        Assert.True(((VisualEffect)Build.Get(hazard, "wait")).IsPlaying);
        int health = player.PlayerChar.CurrentHealth;
        Engine.Wait(1.3f);
        Assert.True(player.PlayerChar.CurrentHealth < health - 5);
        Engine.Wait(0.8f);
        Assert.True(hazard == null);
        Assert.True(agent.isStopped);
        Assert.False(animator.GetBool("IsWalk"));
        // Doors stay closed while the boss lives and can open within 0.2 s of its death.
        Assert.All(Object.FindObjectsByType<DoorFromRoom>(FindObjectsSortMode.None), d => Assert.False(d.isCanOpen));
        boss.GetDamage(1000, player.PlayerChar);
        Engine.Wait(0.2f);
        Assert.All(Object.FindObjectsByType<DoorFromRoom>(FindObjectsSortMode.None), d => Assert.True(d.isCanOpen));
    }
}

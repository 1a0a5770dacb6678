/*
 * Checks combat by driving whole runs through input and time helpers: melee swings whose hit comes
 * after a delay and whose rollback ignores clicks, skills bound to free HUD keys with cooldowns,
 * dashes, the mid-air ground pound, stat effects feeding the HUD, and knockback and death. Each
 * test starts a fresh run, reads private components by field name through Build.Get, and asserts
 * exact health values after set waits, so the expected numbers carry each attack's damage and
 * timing. A played sound shows up as one more AudioController object.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.VFX;
using Xunit;

public class CombatTests
{
    private static Animator Hands() => (Animator)Build.Get(Object.FindFirstObjectByType<HandAnimation>(), "animator");
    private static int Sounds() => Object.FindObjectsByType<AudioController>(FindObjectsSortMode.None).Length;
    /// <summary>
    /// Finds the HUD button named Skill plus the key letter, then its child Image by name. Passing
    /// true includes inactive children, so a slot whose image is hidden is still found.
    /// </summary>
    private static Image Slot(string key, string image) =>
        GameObject.FindObjectsByType<SkillButtonOnHUD>(FindObjectsSortMode.None).Single(s => s.name == "Skill" + key)
            .GetComponentsInChildren<Image>(true).Single(i => i.name == image);

    [Fact]
    public void J5_MeleeHitsWhatIsAheadAfterTheDelayAndIgnoresClicksInRollback()
    {
        var player = Play.StartRun();
        var door = Play.WalkToForwardDoor(player);
        int sounds = Sounds();
        Play.Tap("lmb");
        Assert.Equal(1, Hands().TriggerCount("Attack1"));
        Assert.Equal(sounds + 1, Sounds());
        // The hit lands after the click rather than on it: health is still 30 right after the tap
        // and 20 after 0.1 s, so one melee hit deals 10.
        Assert.Equal(30, door.CurrentHealth);
        Engine.Wait(0.1f);
        Assert.Equal(20, door.CurrentHealth);
        // This click comes 0.1 s into the swing, inside the rollback. It starts no Attack2 and
        // deals no damage.
        Play.Tap("lmb");
        Engine.Wait(0.3f);
        Assert.Equal(20, door.CurrentHealth);
        Assert.Equal(0, Hands().TriggerCount("Attack2"));
        // By 0.7 s after the first click the rollback is over, so this click starts Attack2 and
        // lands 10 more.
        Engine.Wait(0.3f);
        Play.Tap("lmb");
        Engine.Wait(0.2f);
        Assert.Equal(10, door.CurrentHealth);
        Assert.Equal(1, Hands().TriggerCount("Attack2"));
    }

    [Fact]
    public void J6_ButtonSkillsTakeFreeKeysShowOnHudAndBoomFiresOnReleaseOutsideCooldown()
    {
        var player = Play.StartRun();
        var effects = player.PlayerChar.EffectListController;
        // Button skills take keys in the order they are added: Boom gets Z and Heal gets X.
        effects.AddEffect(World.Assets.Boom);
        effects.AddEffect(World.Assets.Heal);
        Assert.Equal(World.Assets.Boom.sprite, Slot("Z", "Sprite").sprite);
        Assert.True(Slot("Z", "Sprite").gameObject.activeSelf);
        Assert.Equal(World.Assets.Heal.sprite, Slot("X", "Sprite").sprite);
        var door = Play.WalkToForwardDoor(player);
        // Holding Z does nothing yet. Boom fires on release and deals 13.
        Play.Key("z", true);
        Engine.Frame();
        Assert.Equal(30, door.CurrentHealth);
        Play.Key("z", false);
        Assert.Equal(30 - 13, door.CurrentHealth);
        Assert.True(player.GetComponentInChildren<VisualEffect>().IsPlaying);
        Engine.Wait(0.2f);
        // 0.2 s after firing, the cooldown overlay is partly filled and a tap does nothing. After
        // 0.7 s in total another tap deals 13 more: 30 − 26 = 4.
        Assert.InRange(Slot("Z", "Cooldown").fillAmount, 0.1f, 0.9f);
        Play.Tap("z");
        Assert.Equal(30 - 13, door.CurrentHealth);
        Engine.Wait(0.5f);
        Play.Tap("z");
        Assert.Equal(30 - 26, door.CurrentHealth);
    }

    [Fact]
    public void J6_HealAddsItsValueCappedAtMaximum()
    {
        var player = Play.StartRun();
        player.PlayerChar.EffectListController.AddEffect(World.Assets.Heal);
        player.PlayerChar.GetDamage(30);
        // From 70, the first heal adds 20 to reach 90. The second heal would give 110 and is held
        // at the maximum of 100.
        Play.Tap("z");
        Assert.Equal(90, player.PlayerChar.CurrentHealth);
        Engine.Wait(0.6f);
        Play.Tap("z");
        Assert.Equal(100, player.PlayerChar.CurrentHealth);
    }

    [Fact]
    public void J6_DashAttackHurtsEachCharacterItPassesOnce()
    {
        var player = Play.StartRun();
        player.PlayerChar.EffectListController.AddEffect(World.Assets.DashAttack);
        var door = Play.WalkToForwardDoor(player);
        // Placed at x = −4 facing yaw 90, which is along +x. The dash carries the player about 4
        // units to near x = 0, and the door loses 13 only once rather than once per frame of
        // contact.
        Play.Place(player, new Vector3(-4, 1, 9), 90);
        Play.Tap("z");
        Engine.Wait(1f);
        Assert.InRange(player.transform.position.x, -1f, 1f);
        Assert.Equal(30 - 13, door.CurrentHealth);
    }

    [Fact]
    public void J6_SpitAndPoisonSpitLandWhereTheViewPoints()
    {
        var player = Play.StartRun();
        var effects = player.PlayerChar.EffectListController;
        // Spit takes Z and PoisonSpit takes X. The X shot does nothing for 0.2 s, deals 10 at
        // about 1.2 s and 10 at 2.2 s, then nothing more: two ticks.
        effects.AddEffect(World.Assets.Spit);
        effects.AddEffect(World.Assets.PoisonSpit);
        var door = Play.WalkToForwardDoor(player);
        Play.Tap("x");
        Engine.Wait(0.2f);
        Assert.Equal(30, door.CurrentHealth);
        Engine.Wait(1f);
        Assert.Equal(20, door.CurrentHealth);
        Engine.Wait(1f);
        Assert.Equal(10, door.CurrentHealth);
        Engine.Wait(2f);
        Assert.Equal(10, door.CurrentHealth);
        // Spit does no instant damage. Within 0.3 s its hit destroys the door at 10 health, and
        // Unity's overloaded == then reports the door as null.
        Play.Tap("z");
        Assert.Equal(10, door.CurrentHealth);
        Engine.Wait(0.3f);
        Assert.True(door == null);
        // The view is pitched fully upward before firing both spits, and a second later no Spit
        // clone is left.
        World.Command("look 0 900");
        Engine.Wait(0.3f);
        Play.Tap("z");
        Play.Tap("x");
        Engine.Wait(1f);
        Assert.DoesNotContain(Object.FindObjectsByType<Transform>(FindObjectsSortMode.None), t => t.name == "Spit(Clone)");
    }

    [Fact]
    public void J7_TwoRunPressesDashForwardAndAThirdInRollbackDoesNothing()
    {
        var player = Play.StartRun();
        // A single Shift tap does not dash. A second tap after it dashes 0.5 to 2 units forward
        // along z.
        Play.Tap("shift");
        Engine.Wait(0.3f);
        Assert.Equal(0f, player.transform.position.z, 2);
        Play.Tap("shift");
        Engine.Wait(0.3f);
        float dashed = player.transform.position.z;
        Assert.InRange(dashed, 0.5f, 2f);
        // Two more taps straight after fall into the dash rollback and leave the position
        // unchanged.
        Play.Tap("shift");
        Play.Tap("shift");
        Engine.Wait(0.3f);
        Assert.Equal(dashed, player.transform.position.z, 2);
    }

    [Fact]
    public void J8_CrouchInMidairPoundsDownAndBlastsAroundTheLanding()
    {
        var player = Play.StartRun();
        player.PlayerChar.EffectListController.AddEffect(World.Assets.Meteor);
        var door = Play.WalkToForwardDoor(player);
        // Crouching on the ground does not pound, so the door stays at 30.
        Play.Hold("ctrl", 0.3f);
        Engine.Wait(0.6f);
        Assert.Equal(30, door.CurrentHealth);
        Play.Hold("space", 0.15f);
        // Ctrl is pressed in the air 0.15 s into a jump. Within 0.15 s the player is down, and the
        // landing blast takes 20 from the door.
        Play.Key("ctrl", true);
        Engine.Wait(0.15f);
        Assert.True(player.PlayerCtrl.IsGrounded);
        Assert.Equal(30 - 20, door.CurrentHealth);
        Play.Key("ctrl", false);
    }

    [Fact]
    public void J9_StatsComeFromParameterEffectsAndTheHudFollowsHealth()
    {
        var player = Play.StartRun();
        var c = player.PlayerChar;
        var hud = Object.FindFirstObjectByType<PlayerHud>();
        // The HUD shows current/max as text and on a slider whose value follows current health.
        var text = (TMPro.TMP_Text)Build.Get(hud, "hpText");
        var bar = (Slider)Build.Get(hud, "hpBar");
        c.GetDamage(10);
        Assert.Equal("90/100", text.text);
        Assert.Equal(90f, bar.value);
        c.EffectListController.AddEffect(World.Assets.ExtraStats);
        // ExtraStats raises max health to 120 and damage to 15 while leaving current health at 90.
        Assert.Equal((120, 90, 15, 1, 1), (c.MaxHealth, c.CurrentHealth, c.CurrentDamage, c.SpeedMultiplier, c.CurrentArmor));
        Assert.Equal("90/120", text.text);
        // Healing 50 from 90 stops at the new maximum of 120.
        c.Heal(50);
        Assert.Equal("120/120", text.text);
        Assert.Equal((120f, 120f), (bar.maxValue, bar.value));
        float walked = Play.WalkSecond(player, "w");
        var fast = GameAssets.Stats("Fast", 0, 0, 10, 0);
        // Marked as able to stack. Adding it doubles the speed multiplier, and the walk after
        // turning back (1800 look units, 180°) covers about twice the distance.
        fast.isCanBeMoreThanOne = true;
        c.EffectListController.AddEffect(fast);
        Assert.Equal(2, c.SpeedMultiplier);
        World.Command("look 1800 0");
        Assert.InRange(Play.WalkSecond(player, "w"), walked * 1.8f, walked * 2.2f);
    }

    [Fact]
    public void J10_HitsWithASenderPushBackAndDeathEndsTheRun()
    {
        var player = Play.StartRun();
        var door = Object.FindObjectsByType<DoorDestroyLogic>(FindObjectsSortMode.None).First(d => d.transform.position.z > 9).GetComponent<Character>();
        // Damage with no sender does not push: z stays 0. With the door as sender, the camera
        // tilts and the player is pushed back to negative z, away from the door beyond z = 9.
        player.PlayerChar.GetDamage(5);
        Engine.Wait(0.5f);
        Assert.Equal(0f, player.transform.position.z, 2);
        player.PlayerChar.GetDamage(5, door);
        Engine.Wait(0.1f);
        Assert.True(Quaternion.Angle(player.PlayerCamera.transform.localRotation, Quaternion.identity) > 2f);
        Engine.Wait(1f);
        Assert.True(player.transform.position.z < -0.1f);
        var camera = player.PlayerCamera.transform;
        player.PlayerChar.GetDamage(1000, door);
        // Lethal damage updates the HUD at once. After 1.1 s the camera has dropped to y = −0.5
        // and movement input is ignored, and 2.5 s later only LoseGameScene is loaded.
        Assert.Contains("text HUD/Health: 0/100", World.Show());
        Engine.Wait(1.1f);
        Assert.Equal(new Vector3(0, -0.5f, 0), camera.localPosition);
        var at = player.transform.position;
        Play.Hold("w", 0.5f);
        Assert.Equal(at, player.transform.position);
        Engine.Wait(2.5f);
        Assert.Equal(new[] { "LoseGameScene" }, Engine.LoadedSceneNames);
        Assert.Empty(Engine.Errors);
    }
}

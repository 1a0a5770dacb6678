/*
 * Drives the upgrade terminal as a player would. OpenTerminal reaches the terminal and fills its
 * ring with E, and Click taps named buttons. One test assigns a button skill to a key, checking
 * that it replaces the held skill, that camera and movement come back, and that the terminal no
 * longer shows its ring. The other takes a stat upgrade that applies at once and checks that the
 * terminal stays used after leaving and returning. CardOf matches each card's effectName text to
 * an effect's label.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class UpgradeTests
{
    private static UpgradeSystem Terminal() => Object.FindFirstObjectByType<UpgradeSystem>();

    /// <summary>Moves the terminal's cursor onto a button with mouse movement and clicks it.</summary>
    private static void Click(string button)
    {
        var target = Object.FindObjectsByType<UnityEngine.UI.Button>(FindObjectsSortMode.None).Single(b => b.name == button).transform.position;
        var cursor = ((RectTransform)Build.Get(Terminal(), "cursor")).position;
        // Formatting with the invariant culture keeps a dot as the decimal separator in the
        // offsets, whatever the machine's locale.
        World.Command(string.Create(System.Globalization.CultureInfo.InvariantCulture, $"look {target.x - cursor.x} {target.y - cursor.y}"));
        Play.Tap("lmb");
        Engine.Wait(0.4f);
    }

    /// <summary>An upgrade room reached from the start, the player walked up to its terminal and the terminal opened.</summary>
    private static Player OpenTerminal()
    {
        var player = Play.StartRun();
        Play.TravelTo(player, "UpgradeRoom");
        Play.Hold("w", 0.9f);
        Engine.Wait(0.5f);
        var ring = (UnityEngine.UI.Image)Build.Get(Object.FindFirstObjectByType<UpgradePCInteract>(), "uiInteractZone");
        Assert.True(ring.gameObject.activeSelf);
        Play.Key("e", true);
        Engine.Wait(0.75f);
        // About 0.75 s into the hold the ring is roughly half full (0.75 of about 1.5 s), so the
        // further 0.8 s completes it.
        Assert.InRange(ring.fillAmount, 0.4f, 0.6f);
        Engine.Wait(0.8f);
        Play.Key("e", false);
        Engine.Wait(1.1f);
        return player;
    }

    /// <summary>
    /// Returns -1 when no offered card shows that label, which the tests reject.
    /// </summary>
    private static int CardOf(BaseEffectSO effect) => Terminal().cards.ToList().FindIndex(c => ((TMPro.TMP_Text)Build.Get(c, "effectName")).text == effect.label);

    [Fact]
    public void J18_AButtonSkillGoesOnTheChosenKeyReplacingWhatItHeld()
    {
        var player = OpenTerminal();
        // While the terminal is open, the camera sits at TerminalView and movement is blocked.
        Assert.Equal(Camera.main.transform.position, Object.FindObjectsByType<Transform>(FindObjectsSortMode.None).Single(t => t.name == "TerminalView").position);
        Vector2? moved = null;
        ServiceLocator.Instance.GetService<InputController>().OnMove += v => moved = v;
        Play.Key("w", true);
        Assert.Null(moved);
        Play.Key("w", false);
        int boom = CardOf(World.Assets.Boom);
        Assert.True(boom >= 0);
        var effects = player.PlayerChar.EffectListController;
        // Heal is put on a key and 30 damage is taken first, so the checks can see Heal's icon in
        // the first key panel and health at 100 after the swap.
        effects.AddEffect(World.Assets.Heal);
        player.PlayerChar.GetDamage(30);
        var card = (RectTransform)Terminal().cards[boom].transform;
        float y = card.anchoredPosition.y;
        Click($"Pick{boom}");
        // The picked card rises by 40 units, compared to one decimal place.
        Assert.Equal(y + 40, card.anchoredPosition.y, 1);
        Click("Use");
        Assert.True(((GameObject)Build.Get(Terminal(), "selectButtonFace")).activeSelf);
        Assert.Equal(World.Assets.Heal.sprite, ((UnityEngine.UI.Image[])Build.Get(Terminal(), "buttonPanels"))[0].sprite);
        // Clicking X and then Z leaves Z as the choice, and Boom replaces Heal there.
        Click("KeyX");
        Click("KeyZ");
        Click("Confirm");
        Assert.Equal(new[] { (ButtonForEffect.Z, (BaseEffectSO)World.Assets.Boom) }, effects.GetButtonEffects().Select(e => (e.buttonForEffect, e.effect)));
        Assert.Contains("skill Z: Boom", World.Show());
        Assert.Equal(100, player.PlayerChar.CurrentHealth);
        Engine.Wait(1.1f);
        // After 1.1 s the camera is back at its local origin and movement works again.
        Assert.Equal(Vector3.zero, Camera.main.transform.localPosition);
        Play.Key("w", true);
        Assert.Equal(Vector2.up, moved);
        Play.Key("w", false);
        Object.FindFirstObjectByType<UpgradePCInteract>().OnPointerEnter();
        Assert.False(((UnityEngine.UI.Image)Build.Get(Object.FindFirstObjectByType<UpgradePCInteract>(), "uiInteractZone")).gameObject.activeSelf);
    }

    [Fact]
    public void J18_AStatUpgradeAppliesAtOnceAndTheTerminalStaysUsedAfterComingBack()
    {
        var player = OpenTerminal();
        int stats = CardOf(World.Assets.ExtraStats);
        Assert.True(stats >= 0);
        Click($"Pick{stats}");
        Click("Use");
        // A stat card applies directly, so the key chooser never appears.
        Assert.False(((GameObject)Build.Get(Terminal(), "selectButtonFace")).activeSelf);
        Assert.Equal((120, 120), (player.PlayerChar.MaxHealth, player.PlayerChar.CurrentHealth));
        Engine.Wait(1.1f);
        var map = Play.Map;
        map.NextRoom(LocationDoors.Forward);
        Engine.Wait(3f);
        // Going forward and back reloads the upgrade room, yet hovering the terminal still shows
        // no ring.
        map.NextRoom(LocationDoors.Backward);
        Engine.Wait(3f);
        Assert.Equal("UpgradeRoom", map.GetLocation(map.CurrentRow, map.CurrentColumn).location);
        var pc = Object.FindFirstObjectByType<UpgradePCInteract>();
        pc.OnPointerEnter();
        Assert.False(((UnityEngine.UI.Image)Build.Get(pc, "uiInteractZone")).gameObject.activeSelf);
        // Driving progress directly with a large step still reports completion, and stopping then
        // leaves baseFace showing.
        Assert.True(pc.UpdateInteractProgress(10f));
        pc.OnStopInteract();
        Assert.True(((GameObject)Build.Get(Object.FindFirstObjectByType<UpgradeSystem>(), "baseFace")).activeSelf);
    }
}

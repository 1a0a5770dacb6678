/*
 * Checks three game rules against a running game. A door's interact ring empties when E is
 * released early, and a door with isCanOpen cleared never loads a room. A NextRoom call toward a
 * door the current location lacks changes nothing, and a second scene load issued right after a
 * first is dropped. A skill that does not stack is neither added twice nor given a second key.
 * Each test starts its own run and uses Engine.Wait so loads and fades can finish before scenes
 * are compared.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RuleTests
{
    private static Image Ring(DoorFromRoom door) => (Image)Build.Get(door, "uiInteractZone");

    [Fact]
    public void DoorReleasedBeforeTheRingFillsResetsAndALockedDoorIgnoresE()
    {
        var player = Play.StartRun();
        var breakable = Play.WalkToForwardDoor(player);
        breakable.GetDamage(30, player.PlayerChar);
        Engine.Wait(0.2f);
        var door = Object.FindObjectsByType<DoorFromRoom>(FindObjectsSortMode.None).Single(d => d.Door == LocationDoors.Forward);
        // A one-second hold is too short to open the door: after release the fill is back at 0,
        // and three seconds later no room scene has been added.
        Play.Hold("e", 1f);
        Assert.Equal(0f, Ring(door).fillAmount);
        Engine.Wait(3f);
        Assert.Equal(new[] { "GameOperationScene", "StartRoom" }, Engine.LoadedSceneNames);
        door.isCanOpen = false;
        // With isCanOpen cleared, even a hold twice as long as the first loads nothing.
        Play.Hold("e", 2f);
        Engine.Wait(3f);
        Assert.Equal(new[] { "GameOperationScene", "StartRoom" }, Engine.LoadedSceneNames);
    }

    [Fact]
    public void NextRoomThroughAMissingDoorIsIgnoredAndASecondSceneLoadIsDropped()
    {
        var player = Play.StartRun();
        var map = Play.Map;
        map.NextRoom(LocationDoors.Backward);
        Engine.Wait(3f);
        // The first move lands at row 4, column 5, whose door flags lack Backward, so the repeated
        // call below aims at a door that does not exist.
        Assert.Equal((LocationDoors)0, map.GetLocation(4, 5).doors & LocationDoors.Backward);
        map.NextRoom(LocationDoors.Backward);
        Engine.Wait(3f);
        Assert.Equal((4, 5), (map.CurrentRow, map.CurrentColumn));
        Assert.Equal(new[] { "GameOperationScene", "UpgradeRoom" }, Engine.LoadedSceneNames);
        // Both loads are issued with no wait between them; only LoseGameScene remains afterwards,
        // so the second request is dropped and the first replaces GameOperationScene as well.
        SceneLoader.Instance.LoadScene("LoseGameScene");
        SceneLoader.Instance.LoadScene("EndGameScene");
        Engine.Wait(1.5f);
        Assert.Equal(new[] { "LoseGameScene" }, Engine.LoadedSceneNames);
    }

    [Fact]
    public void AHeldSkillThatDoesNotStackIsNotAddedAgain()
    {
        var player = Play.StartRun();
        var effects = player.PlayerChar.EffectListController;
        effects.AddEffect(World.Assets.Boom);
        effects.AddEffect(World.Assets.Boom);
        // The first AddEffect already put Boom on Z, so asking for X as well is ignored and Z
        // stays its only key.
        effects.AddEffectWithButton(World.Assets.Boom, ButtonForEffect.X);
        Assert.Equal(new[] { ButtonForEffect.Z }, effects.GetButtonEffects().Select(e => e.buttonForEffect));
        // Putting Heal on Z replaces Boom there rather than adding a second entry.
        effects.AddEffectWithButton(World.Assets.Heal, ButtonForEffect.Z);
        Assert.Equal(new[] { (BaseEffectSO)World.Assets.Heal }, effects.GetButtonEffects().Select(e => e.effect));
    }
}

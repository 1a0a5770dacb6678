/*
 * Plays whole runs as a player would, through Play's key commands and the World console, then
 * checks rooms, doors, scenes and the map through the game's objects and fields. Each test starts
 * a fresh run and advances simulated time with Engine.Wait, so the asserted positions and values
 * depend on the waits between steps. The helpers at the top find enemies and room doors by
 * component type and kill all enemies at once.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoomTests
{
    /// <summary>
    /// Enemies are found by their EnemyDeath component, and the Character on the same object is
    /// returned.
    /// </summary>
    private static Character[] Enemies() => Object.FindObjectsByType<EnemyDeath>(FindObjectsSortMode.None).Select(e => e.GetComponent<Character>()).ToArray();
    private static DoorFromRoom[] Doors() => Object.FindObjectsByType<DoorFromRoom>(FindObjectsSortMode.None);
    /// <summary>
    /// Build.Get reads the door's "uiInteractZone" member, the Image whose visibility and
    /// fillAmount the tests check.
    /// </summary>
    private static Image Ring(DoorFromRoom door) => (Image)Build.Get(door, "uiInteractZone");
    /// <summary>
    /// The 0.2 s wait lets the deaths take effect before the next check.
    /// </summary>
    private static void KillEnemies() { foreach (var e in Enemies()) e.GetDamage(1000); Engine.Wait(0.2f); }

    [Fact]
    public void J11_HoldingEAtAnOpenDoorTakesThePlayerToTheNeighbouringRoom()
    {
        var player = Play.StartRun();
        // Turns the view toward the backward side, so the walk and the three melee hits that
        // follow break the backward door, not the forward one.
        World.Command("look 1800 0");
        Play.Hold("w", 1.7f);
        Engine.Wait(1f);
        for (int i = 0; i < 3; i++) { Play.Tap("lmb"); Engine.Wait(0.7f); }
        var backward = Doors().Single(d => d.Door == LocationDoors.Backward);
        Assert.True(Ring(backward).gameObject.activeSelf);
        Play.Key("e", true);
        Engine.Wait(0.75f);
        // About half filled 0.75 s into holding E, and the range 0.4 to 0.6 leaves room for frame
        // timing.
        Assert.InRange(Ring(backward).fillAmount, 0.4f, 0.6f);
        Engine.Wait(0.8f);
        var cam = Camera.main.transform;
        Engine.Wait(0.5f);
        // Sampled 2.05 s after pressing E (0.75 + 0.8 + 0.5), the camera must already be past z
        // -9, through the backward door.
        Assert.True(cam.position.z < -9f);
        Engine.Wait(0.6f);
        Play.Key("e", false);
        Assert.Equal(new[] { "GameOperationScene", "UpgradeRoom" }, Engine.LoadedSceneNames);
        // Going backward lowers the row by one, so (5, 5) becomes (4, 5).
        Assert.Equal((4, 5), (Play.Map.CurrentRow, Play.Map.CurrentColumn));
        var map = World.Show().Split('\n').SkipWhile(l => !l.StartsWith("map")).Skip(1).ToArray();
        // The map rows follow the "map" line from row 9 down, so row 4 is at index 9 - 4 = 5, and
        // its column 5 holds the player's '@'.
        Assert.Equal('@', map[9 - 4].Trim()[5]);
        Engine.Wait(3f);
        // The player arrives at the new room's forward side, near z 8.
        Assert.Equal(8f, player.transform.position.z, 1);
        Assert.Contains("screen: clear", World.Show());
        var start = player.transform.position;
        Play.WalkSecond(player, "w");
        Assert.True(player.transform.position.z < start.z - 3f);
        var location = Play.Map.GetLocation(4, 5);
        // Sides whose bit is missing from the location's doors mask have no passage.
        var closedSides = Doors().Where(d => (location.doors & d.Door) == 0).ToArray();
        Assert.NotEmpty(closedSides);
        foreach (var closed in closedSides)
        {
            // Such a side shows a ClosedDoor(Clone) under doorParent, and pointing at it shows no
            // ring.
            Assert.Contains(((Transform)Build.Get(closed, "doorParent")).Cast<Transform>(), t => t.name == "ClosedDoor(Clone)");
            closed.OnPointerEnter();
            Assert.False(Ring(closed).gameObject.activeSelf);
        }
    }

    [Fact]
    public void J12_AKilledDoorLeavesShrinkingDebrisAndStaysDestroyedOnBothSides()
    {
        var player = Play.StartRun();
        var door = Play.WalkToForwardDoor(player);
        // Killing the door must add exactly one AudioController, for its sound.
        int sounds = Object.FindObjectsByType<AudioController>(FindObjectsSortMode.None).Length;
        // 30 damage kills it outright, since a door's health is 30 (see the dash test's 30 - 13).
        door.GetDamage(30, player.PlayerChar);
        var debris = Object.FindFirstObjectByType<DestroyDoorElementFromTime>();
        Assert.Equal(sounds + 1, Object.FindObjectsByType<AudioController>(FindObjectsSortMode.None).Length);
        Engine.Wait(1f);
        Assert.True(door == null);
        // After 1 s the debris is partly shrunk, between 0.5 and 0.9 of its scale.
        Assert.InRange(debris.transform.localScale.x, 0.5f, 0.9f);
        Engine.Wait(3f);
        Assert.True(debris == null);
        // The break is stored on both cells: Forward of (5, 5) and Backward of (6, 5), since going
        // forward raises the row.
        Assert.Equal(LocationDoors.Forward, Play.Map.GetLocation(5, 5).destroyedDoors);
        Assert.Equal(LocationDoors.Backward, Play.Map.GetLocation(6, 5).destroyedDoors);
        Play.Hold("e", 2f);
        Engine.Wait(4f);
        Assert.DoesNotContain(Object.FindObjectsByType<DoorDestroyLogic>(FindObjectsSortMode.None), d => d.transform.position.z < -9);
    }

    [Fact]
    public void J13_ArenaSpawnsAndLocksOnFirstVisitOnlyAndOpensWhenCleared()
    {
        var player = Play.StartRun();
        var music = (AudioSource)Build.Get(Object.FindFirstObjectByType<Bootstraper>(), "battleMusic");
        Assert.False(music.isPlaying);
        Play.BreakForwardDoorAndGoThrough(player);
        Assert.True(music.isPlaying);
        // The first visit to the arena spawns three enemies and locks every door until all are
        // dead.
        Assert.Equal(3, Enemies().Length);
        Assert.All(Doors(), d => Assert.False(d.isCanOpen));
        Enemies()[0].GetDamage(1000);
        Engine.Wait(0.2f);
        Assert.All(Doors(), d => Assert.False(d.isCanOpen));
        KillEnemies();
        Assert.All(Doors(), d => Assert.True(d.isCanOpen));
        // Back to (5, 5) and then forward again, so the second visit to (6, 5) must spawn nothing.
        World.Command("look 1800 0");
        Play.Hold("e", 2f);
        Engine.Wait(4f);
        Assert.Equal((5, 5), (Play.Map.CurrentRow, Play.Map.CurrentColumn));
        Assert.False(music.isPlaying);
        World.Command("look 1800 0");
        Play.Hold("e", 2f);
        Engine.Wait(4f);
        Assert.Equal((6, 5), (Play.Map.CurrentRow, Play.Map.CurrentColumn));
        Assert.Empty(Enemies());
        Assert.All(Doors(), d => Assert.True(d.isCanOpen));
    }

    [Fact]
    public void J14_AFallCostsHealthAndRespawnsAtTheEntryOrLosesTheRun()
    {
        var player = Play.StartRun();
        // Turns toward a side wall; the jump over it is a fall.
        World.Command("look 450 0");
        Play.JumpOverWall("w");
        Engine.Wait(0.5f);
        // The first fall leaves 80 health, and the second takes it to 60, so each fall costs 20.
        Assert.Equal(80, player.PlayerChar.CurrentHealth);
        Assert.DoesNotContain("screen: clear", World.Show());
        Engine.Wait(1.5f);
        // In the start room the respawn point is (0, 1, 0); in the next room it is the entry at z
        // 8.
        Assert.Equal(new Vector3(0, 1, 0), player.transform.position);
        Engine.Wait(1f);
        World.Command("look 1800 0");
        Play.Hold("w", 1.7f);
        Engine.Wait(1f);
        for (int i = 0; i < 3; i++) { Play.Tap("lmb"); Engine.Wait(0.7f); }
        Play.Hold("e", 2f);
        Engine.Wait(4f);
        Assert.Equal(new[] { "GameOperationScene", "UpgradeRoom" }, Engine.LoadedSceneNames);
        Assert.Equal(80, player.PlayerChar.CurrentHealth);
        Assert.Equal(1f, player.transform.position.y, 1);
        Play.JumpOverWall("d");
        Engine.Wait(2f);
        Assert.Equal(60, player.PlayerChar.CurrentHealth);
        Assert.Equal(8f, player.transform.position.z, 1);
        // Leaves 15 health (for example 60 - 45), less than a fall's 20, so the next fall ends the
        // run.
        player.PlayerChar.GetDamage(player.PlayerChar.CurrentHealth - 15);
        Play.JumpOverWall("d");
        Engine.Wait(2f);
        Assert.Equal(new[] { "LoseGameScene" }, Engine.LoadedSceneNames);
    }

    [Fact]
    public void TheWallAndTheDoorsHoldThePlayerInTheRoom()
    {
        var player = Play.StartRun();
        // Facing +x (yaw 90) from x 5, two seconds of sprinting would pass x 9, but the wall stops
        // the player between 8.9 and 9.2.
        Play.Place(player, new Vector3(5, 1, -5), 90);
        Play.Key("shift", true);
        Play.Hold("w", 2f);
        Play.Key("shift", false);
        Assert.InRange(player.transform.position.x, 8.9f, 9.2f);
        Assert.Equal(1f, player.transform.position.y, 1);
        var left = Object.FindObjectsByType<DoorDestroyLogic>(FindObjectsSortMode.None).Single(d => d.transform.position.x < -9).GetComponent<Character>();
        // Five hits from the left door's Character must not push the player through the wall.
        for (int i = 0; i < 5; i++) { player.PlayerChar.GetDamage(1, left); Engine.Wait(0.2f); }
        Assert.InRange(player.transform.position.x, 8.9f, 9.2f);
        World.Command("look -850 0");
        Play.Hold("w", 1f);
        // The player can still walk along the wall after the hits, ending beyond z -2 from the
        // start at z -5.
        Assert.True(player.transform.position.z > -2f);
        // With DashAttack, the dash on z from z 6 stops at the forward door (z 8.9 to 9.4) and
        // takes 13 of its 30 health, leaving 17.
        player.PlayerChar.EffectListController.AddEffect(World.Assets.DashAttack);
        Play.Place(player, new Vector3(0, 1, 6), 0);
        Play.Tap("z");
        Engine.Wait(1f);
        Assert.InRange(player.transform.position.z, 8.9f, 9.4f);
        Assert.Equal(30 - 13, Object.FindObjectsByType<DoorDestroyLogic>(FindObjectsSortMode.None).Single(d => d.transform.position.z > 9).GetComponent<Character>().CurrentHealth);
    }

    [Fact]
    public void J15_TheEndRoomStopsTheMusicAndItsExitEndsTheGame()
    {
        // Seed 3 gives the layout that TravelTo searches for the EndRoom.
        var player = Play.StartRun(3);
        Play.TravelTo(player, "EndRoom");
        Assert.Equal(new[] { "GameOperationScene", "EndRoom" }, Engine.LoadedSceneNames);
        Assert.False(((AudioSource)Build.Get(Object.FindFirstObjectByType<Bootstraper>(), "battleMusic")).isPlaying);
        Assert.Equal(8f, player.transform.position.z, 1);
        // Walking 3.2 s forward reaches the end room's exit, which leaves only EndGameScene
        // loaded.
        Play.Hold("w", 3.2f);
        Engine.Wait(2f);
        Assert.Equal(new[] { "EndGameScene" }, Engine.LoadedSceneNames);
    }
}

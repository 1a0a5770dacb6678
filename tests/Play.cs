using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>Drives the host's world as a player would: a run started by seed, keys and waits.</summary>
public static class Play
{
    /// <summary>A run with the intro over and control handed to the player, in the start room.</summary>
    public static Player StartRun(int seed = 1)
    {
        World.Start(seed, "GameOperationScene");
        Engine.Wait(6f);
        return Object.FindFirstObjectByType<Player>();
    }

    public static void Hold(string key, float seconds)
    {
        World.Command($"press {key}");
        Engine.Wait(seconds);
        World.Command($"release {key}");
    }

    /// <summary>Walks with the key held up to the room's low wall and jumps over it.</summary>
    public static void JumpOverWall(string key)
    {
        Key(key, true);
        Engine.Wait(3f);
        Tap("space");
        Engine.Wait(1f);
        Key(key, false);
    }

    /// <summary>Press and release on the next frame.</summary>
    public static void Tap(string key)
    {
        Key(key, true);
        Engine.Frame();
        Key(key, false);
    }

    /// <summary>The breakable door of the start room's forward side, after walking up to it.</summary>
    public static Character WalkToForwardDoor(Player player)
    {
        Hold("w", 1.7f);
        Engine.Wait(1f);
        return System.Linq.Enumerable.Single(Object.FindObjectsByType<DoorDestroyLogic>(FindObjectsSortMode.None),
            d => d.transform.position.z > 9).GetComponent<Character>();
    }

    /// <summary>Walks up to the start room's forward door and breaks it with three melee hits.</summary>
    public static void BreakForwardDoor(Player player)
    {
        WalkToForwardDoor(player);
        for (int i = 0; i < 3; i++) { Tap("lmb"); Engine.Wait(0.7f); }
    }

    /// <summary>Breaks the start room's forward door with three hits and walks through it to the next room.</summary>
    public static void BreakForwardDoorAndGoThrough(Player player)
    {
        BreakForwardDoor(player);
        Hold("e", 2f);
        Engine.Wait(4f);
    }

    public static Character[] Enemies() =>
        System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(Object.FindObjectsByType<EnemyDeath>(FindObjectsSortMode.None), e => e.GetComponent<Character>()));

    /// <summary>Breaks the start room's forward door and holds E until the arena behind it has spawned its enemies.</summary>
    public static Character[] EnterArena(Player player)
    {
        BreakForwardDoor(player);
        Key("e", true);
        for (int f = 0; f < 600 && Enemies().Length == 0; f++) Engine.Frame();
        Key("e", false);
        var spawned = Enemies();
        Engine.Frame();
        return spawned;
    }

    /// <summary>Goes room by room, through the game's own NextRoom, along the shortest path to the named room.</summary>
    public static void TravelTo(Player player, string scene)
    {
        var map = Map;
        var sides = new[] { (LocationDoors.Forward, 1, 0), (LocationDoors.Backward, -1, 0), (LocationDoors.Left, 0, -1), (LocationDoors.Right, 0, 1) };
        var from = new System.Collections.Generic.Dictionary<(int, int), ((int, int) cell, LocationDoors door)>();
        var queue = new System.Collections.Generic.Queue<(int r, int c)>(new[] { (5, 5) });
        var end = (-1, -1);
        while (queue.Count > 0 && end == (-1, -1))
        {
            var (r, c) = queue.Dequeue();
            if (map.GetLocation(r, c).location == scene) end = (r, c);
            foreach (var (door, dr, dc) in sides)
                if ((map.GetLocation(r, c).doors & door) != 0 && !from.ContainsKey((r + dr, c + dc)) && (r + dr, c + dc) != (5, 5))
                {
                    from[(r + dr, c + dc)] = ((r, c), door);
                    queue.Enqueue((r + dr, c + dc));
                }
        }
        var path = new System.Collections.Generic.List<LocationDoors>();
        for (var cell = end; cell != (5, 5); cell = from[cell].cell) path.Insert(0, from[cell].door);
        foreach (var door in path)
        {
            map.NextRoom(door);
            Engine.Wait(3f);
            player.PlayerChar.Heal(1000);
        }
    }

    public static GameManager Map => ServiceLocator.Instance.GetService<GameManager>();

    /// <summary>Puts the player at a point facing a yaw, as the game's respawn does.</summary>
    public static void Place(Player player, Vector3 position, float yaw)
    {
        var target = new GameObject("Target").transform;
        target.position = position;
        target.rotation = Quaternion.Euler(0, yaw, 0);
        player.SetBaseOnPosition(target);
        Engine.Frame();
    }

    public static void Key(string key, bool down) => World.Command($"{(down ? "press" : "release")} {key}");

    /// <summary>Distance walked forward, along the view, in a second of holding the keys.</summary>
    public static float WalkSecond(Player player, params string[] keys)
    {
        var start = player.transform.position;
        foreach (var k in keys) Key(k, true);
        Engine.Wait(1f);
        foreach (var k in keys) Key(k, false);
        Engine.Wait(1f);
        return (player.transform.position - start).magnitude;
    }
}

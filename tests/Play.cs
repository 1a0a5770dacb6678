using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>Drives the host's world as a player would: a run started by seed, keys and waits.</summary>
public static class Play
{
    /// <summary>A run with the intro over and control handed to the player, in the start room.</summary>
    public static Player StartRun(int seed = 1)
    {
        World.Start(seed);
        Engine.Wait(6f);
        return Object.FindFirstObjectByType<Player>();
    }

    public static void Hold(string key, float seconds)
    {
        World.Command($"press {key}");
        Engine.Wait(seconds);
        World.Command($"release {key}");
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

/*
 * Builds the map as a scene would, with a GameManagerInstaller on a Zenject SceneContext, for many
 * seeds. For each seed it checks that the start room sits at the centre, that every door is
 * matched by a door back from the neighbouring cell, and that exactly one end room has only a
 * Forward door. xUnit creates a new instance per test, and the constructor resets the engine, so
 * every test starts from an empty engine.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Zenject;

public class MapGenerationTests
{
    public MapGenerationTests() => Engine.Reset();

    /// <summary>
    /// Creates a location asset of the given type that points at a scene name.
    /// </summary>
    private static T Location<T>(string scene, LocationType type) where T : LocationSO
    {
        var so = ScriptableObject.CreateInstance<T>();
        so.location = scene;
        so.type = type;
        return so;
    }

    private static GameManager MadeByInstaller(int seed, int size)
    {
        // Random is seeded first so each seed gives a repeatable layout. The scene builder only
        // runs once Map loads; the frame after LoadSceneAsync lets that happen, so context is set
        // before the GameManager is resolved.
        Random.InitState(seed);
        SceneContext context = null;
        Engine.RegisterScene("Map", () =>
        {
            var go = new GameObject("SceneContext");
            context = go.AddComponent<SceneContext>();
            var installer = go.AddComponent<GameManagerInstaller>();
            installer.rows = installer.columns = size;
            installer.locs = new LocationSO[]
            {
                Location<StartLocationSO>("StartRoom", LocationType.Start),
                Location<ArenaLocationSO>("ArenaRoom", LocationType.Arena),
                Location<UpgradeLocationSO>("UpgradeRoom", LocationType.Upgrade),
                Location<LocationSO>("EndRoom", LocationType.EndRoom),
            };
            context.Installers.Add(installer);
        });
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Map");
        Engine.Frame();
        return context.Container.Resolve<GameManager>();
    }

    [Fact]
    public void J2_EveryDoorLeadsToAMatchingDoorAndOneEndRoomExistsAlsoWhenTheFallbackPassesPlaceIt()
    {
        // Maps each door flag to the row and column step it leads to and to the flag the neighbour
        // needs facing back. For example, Forward leads to row + 1 and needs Backward.
        var sides = new Dictionary<LocationDoors, (int dr, int dc, LocationDoors back)>
        {
            [LocationDoors.Forward] = (1, 0, LocationDoors.Backward),
            [LocationDoors.Backward] = (-1, 0, LocationDoors.Forward),
            [LocationDoors.Left] = (0, -1, LocationDoors.Right),
            [LocationDoors.Right] = (0, 1, LocationDoors.Left),
        };
        // Twenty seeds on a 10×10 grid, plus seed 1 on a 3×3 grid where little room is left for
        // the end room.
        foreach (var (seed, size) in Enumerable.Range(1, 20).Select(s => (s, 10)).Append((1, 3)))
        {
            var gm = MadeByInstaller(seed, size);
            // The start is the centre cell: (5, 5) on 10×10 and (1, 1) on 3×3.
            Assert.Equal((size / 2, size / 2), (gm.CurrentRow, gm.CurrentColumn));
            Assert.IsType<StartLocation>(gm.GetLocation(size / 2, size / 2));
            int endRooms = 0;
            for (int r = 0; r < gm.Rows; r++)
                for (int c = 0; c < gm.Columns; c++)
                {
                    var loc = gm.GetLocation(r, c);
                    if (loc == null) continue;
                    // Only an end room whose sole door is Forward is counted.
                    if (loc.type == LocationType.EndRoom && loc.doors == LocationDoors.Forward) endRooms++;
                    foreach (var (door, (dr, dc, back)) in sides)
                    {
                        // Every door flag a cell has must point inside the grid, at a cell that
                        // has the opposite flag.
                        if ((loc.doors & door) == 0) continue;
                        int nr = r + dr, nc = c + dc;
                        Assert.True(nr >= 0 && nr < gm.Rows && nc >= 0 && nc < gm.Columns, $"seed {seed}: ({r},{c}) {door} leads off the grid");
                        var next = gm.GetLocation(nr, nc);
                        Assert.True(next != null && (next.doors & back) != 0, $"seed {seed}: ({r},{c}) {door} has no matching door");
                    }
                }
            Assert.True(endRooms == 1, $"seed {seed}, {size}x{size}: {endRooms} end rooms with only a Forward door");
        }
    }
}

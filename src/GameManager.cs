/*
 * Holds the generated room grid and the player's cell, and drives movement between rooms. The grid
 * is built once in the constructor; Initialize loads the start cell, and each NextRoom unloads the
 * current scene, steps the coordinates and loads the next room through VisitFloor, which shows the
 * LocationLoader map before setting up the room and fading in.
 */
using UnityEngine;
using Zenject;

public class GameManager
{
    public readonly int Rows;
    public readonly int Columns;
    public int CurrentRow => currentLocation.row;
    public int CurrentColumn => currentLocation.column;

    public bool IsGameStopped { get; set; }

    private LocationGenerator _locationGenerator;
    private Location[,] _locations;

    private (int row, int column) currentLocation;

    public GameManager(int rows, int columns, LocationSO[] locsSO)
    {
        Rows = rows;
        Columns = columns;

        // The start cell is the grid center, e.g. (5, 5) for 10 by 10, the same cell where
        // LocationGenerator puts its start room.
        currentLocation = (rows / 2, columns / 2);

        _locationGenerator = new(rows, columns, locsSO);
        _locations = _locationGenerator.Generate();
    }

    public Location GetLocation(int row, int column) => _locations[row, column];

    public void Initialize() { 
        VisitFloor(LocationDoors.Backward);
    }

    public void VisitFloor(LocationDoors from)
    {
        Debug.Log($"{currentLocation.row} - {currentLocation.column} = {_locations[currentLocation.row, currentLocation.column]}");
        var res = _locations[currentLocation.row, currentLocation.column].LoadAsync();
        // Set as soon as loading starts; nothing in this class clears it.
        IsGameStopped = true;
        // After the scene loads: the map screen for its duration, then the room's setup with the
        // entry door, then the fade.
        res.completed += (x) =>
        {
            ServiceLocator.Instance.GetService<LocationLoader>().StartLoading(() => {
                _locations[currentLocation.row, currentLocation.column].Initialize(from);
                Fader.Instance.FadeOut(null);
            });
        };
    }

    public void NextRoom(LocationDoors door) {
        // A door the current room lacks is ignored; otherwise, e.g. Forward from (5, 5), the
        // unload finishes and the player moves to (6, 5).
        if((_locations[currentLocation.row, currentLocation.column].doors & door) == 0) return;
        _locations[currentLocation.row, currentLocation.column].UnloadAsync().completed += (x) =>
        {
            switch (door)
            {
                case LocationDoors.Forward:
                    currentLocation.row++;
                    break;
                case LocationDoors.Backward:
                    currentLocation.row--;
                    break;
                case LocationDoors.Left:
                    currentLocation.column--;
                    break;
                case LocationDoors.Right:
                    currentLocation.column++;
                    break;
            }
            // The exit door itself, not its opposite, is passed on as the entry side.
            VisitFloor(door);
        };
    }
}

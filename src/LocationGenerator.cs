/*
 * Builds the room grid for GameManager. Assets are grouped by type; Generate puts a start room at
 * the center, and GenerateRoom grows the map by depth-first recursion through each new room's
 * doors, balancing arena and upgrade rooms and sometimes placing the single end room behind a
 * room. If no end room appeared, Generate falls back to two grid scans. Doors are matched to
 * neighbours as rooms are placed, and GenerateEndRoom edits neighbours so the end room opens only
 * forward.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocationGenerator
{
    private Dictionary<LocationType, List<LocationSO>> locs = new();
    private Location[,] locationMap;
    private int rows, cols;
    private bool _isHasEndRoom;

    private int arenaRooms, upgradeRooms;
    private int roomCounts;

    public LocationGenerator(int rows, int columns, LocationSO[] locations)
    {
        // A type with no assets gets no key, so looking it up throws: Start and EndRoom each need
        // at least one asset, and Arena and Upgrade need one whenever that type is drawn.
        foreach (var loc in locations)
        {
            if (!locs.ContainsKey(loc.type))
                locs[loc.type] = new();
            locs[loc.type].Add(loc);
        }

        this.rows = rows;
        cols = columns;

        locationMap = new Location[rows, columns];
    }

    public Location[,] Generate()
    {
        // Center cell, e.g. (5, 5) for a 10 by 10 grid; every other room is reached from here
        // through doors.
        GenerateRoom(rows / 2, cols / 2, LocationType.Start);


        if (!_isHasEndRoom)
        {
            Debug.Log("SecondTry");
            // Rows stop at rows - 2 so that r + 1 is always in range.
            for (int r = 0; r < rows - 1; r++)
                for (int c = 0; c < cols; c++)
                {
                    // Second pass: the first empty cell with a filled cell just in front of it.
                    if (!_isHasEndRoom && locationMap[r, c] == null && locationMap[r + 1, c] != null)
                    {
                        _isHasEndRoom = true;
                        GenerateEndRoom(r, c, locs[LocationType.EndRoom][0]);
                    }
                }
        }
        if (!_isHasEndRoom)
        {
            Debug.Log("ThirdTry");
            for (int r = 0; r < rows - 1; r++)
                for (int c = 0; c < cols; c++)
                {
                    // Third pass: reuses an existing cell in front of a filled one, overwriting
                    // it. The start room is never replaced, and a cell behind the start room only
                    // once more than 4 rooms exist. Only the first such cell is taken.
                    if (!_isHasEndRoom && locationMap[r + 1, c] != null)
                    {
                        if ((locationMap[r + 1, c].type != LocationType.Start || roomCounts > 4) &&
                            locationMap[r, c].type != LocationType.Start)
                        {
                            _isHasEndRoom = true;
                            GenerateEndRoom(r, c, locs[LocationType.EndRoom][0]);
                        }
                    }
                }
        }
        return locationMap;
    }

    void GenerateRoom(int row, int column, LocationType type)
    {
        if (type == LocationType.Arena)
            arenaRooms++;
        else if (type == LocationType.Upgrade)
            upgradeRooms++;
        roomCounts++;
        // Within 2 cells of the center on both axes the type's first asset is used, farther out a
        // random one: with 10 rows the center row is 5, so row 8 (distance 3) draws at random.
        var roomsSO = locs[type][Mathf.Abs(row - rows / 2) > 2 || Mathf.Abs(column - cols / 2) > 2 ? Random.Range(0, locs[type].Count) : 0];
        var room = GenerateRoom(row, column, roomsSO);

        if ((room.doors & LocationDoors.Forward) == LocationDoors.Forward && row + 1 < rows && locationMap[row + 1, column] == null)
        {
            // The rarer of Arena and Upgrade is chosen and a tie is a coin flip, e.g. 3 arenas and
            // 2 upgrades give Upgrade; the room in front of the start is always Arena.
            GenerateRoom(row + 1, column, type == LocationType.Start || arenaRooms < upgradeRooms ? LocationType.Arena :
                upgradeRooms < arenaRooms ? LocationType.Upgrade : Random.Range(0, 2) == 0 ? LocationType.Arena : LocationType.Upgrade);
        }
        // Each non-start room with an open Backward door and an empty cell behind it has a 1 in 5
        // chance to make that cell the end room instead of recursing there; after the first
        // success this branch is closed.
        if (!_isHasEndRoom && room is not StartLocation && Random.Range(0, 5) == 0 &&
            (room.doors & LocationDoors.Backward) == LocationDoors.Backward && row - 1 >= 0 && locationMap[row - 1, column] == null)
        {
            _isHasEndRoom = true;
            GenerateEndRoom(row - 1, column, locs[LocationType.EndRoom][0]);
        }
        else if ((room.doors & LocationDoors.Backward) == LocationDoors.Backward && row - 1 >= 0 && locationMap[row - 1, column] == null)
        {
            GenerateRoom(row - 1, column, arenaRooms < upgradeRooms ? LocationType.Arena :
                upgradeRooms < arenaRooms ? LocationType.Upgrade : Random.Range(0, 2) == 0 ? LocationType.Arena : LocationType.Upgrade);
        }

        if ((room.doors & LocationDoors.Right) == LocationDoors.Right && column + 1 < cols && locationMap[row, column + 1] == null)
        {
            GenerateRoom(row, column + 1, arenaRooms < upgradeRooms ? LocationType.Arena :
                upgradeRooms < arenaRooms ? LocationType.Upgrade : Random.Range(0, 2) == 0 ? LocationType.Arena : LocationType.Upgrade);
        }

        if ((room.doors & LocationDoors.Left) == LocationDoors.Left && column - 1 >= 0 && locationMap[row, column - 1] == null)
        {
            GenerateRoom(row, column - 1, arenaRooms < upgradeRooms ? LocationType.Arena :
                   upgradeRooms < arenaRooms ? LocationType.Upgrade : Random.Range(0, 2) == 0 ? LocationType.Arena : LocationType.Upgrade);
        }

    }

    /// <summary>
    /// The end room opens only Forward, into row + 1, which callers have always filled. That room
    /// gains Backward and any other neighbour's door facing the end cell is removed: for an end
    /// room at (3, 4), (4, 4) gains Backward, (2, 4) loses Forward, (3, 5) loses Left and (3, 3)
    /// loses Right.
    /// </summary>
    private Location GenerateEndRoom(int row, int column, LocationSO room)
    {
        var doors = LocationDoors.Forward;
        locationMap[row + 1, column].doors |= LocationDoors.Backward;
        if (row - 1 >= 0 && locationMap[row - 1, column] != null)
            locationMap[row - 1, column].doors &= ~LocationDoors.Forward;
        if (column + 1 < cols && locationMap[row, column + 1] != null)
            locationMap[row, column + 1].doors &= ~LocationDoors.Left;
        if (column - 1 >= 0 && locationMap[row, column - 1] != null)
            locationMap[row, column - 1].doors &= ~LocationDoors.Right;
        var roomOBJ = room.GetLocation(doors);
        locationMap[row, column] = roomOBJ;
        return roomOBJ;
    }

    private Location GenerateRoom(int row, int column, LocationSO room)
    {
        // The two low bits are set with a 1 in 3 chance, since only a roll of 1 from 0..2 is odd,
        // and the two high bits with 1 in 2; the LocationDoors values decide which doors they are.
        var doors = (LocationDoors)(
             (Random.Range(0, 3) % 2) |
             (Random.Range(0, 3) % 2) << 1 |
             (Random.Range(0, 2) % 2) << 2 |
             (Random.Range(0, 2) % 2) << 3
             );

        // Rooms on the middle row are forced open Forward and Backward, and those on the middle
        // column Right and Left, before edges and neighbours are applied.
        if (row == rows / 2)
        {
            doors |= LocationDoors.Forward | LocationDoors.Backward;
        }
        if (cols / 2 == column)
        {
            doors |= LocationDoors.Right | LocationDoors.Left;
        }
        Debug.Log($"{row} {column}");
        // An edge clears the door, and a placed neighbour decides it so both sides agree, opening
        // it only if that neighbour has the facing door. An empty neighbour keeps the rolled
        // value, and GenerateRoom then fills that cell.
        if (row + 1 >= rows)
        {
            doors &= ~LocationDoors.Forward;
        }
        else if (locationMap[row + 1, column] != null)
        {
            if (HasDoor(locationMap[row + 1, column], LocationDoors.Backward))
                doors |= LocationDoors.Forward;
            else
                doors &= ~LocationDoors.Forward;
        }
        if (row - 1 < 0)
        {
            doors &= ~LocationDoors.Backward;
        }
        else if (locationMap[row - 1, column] != null)
        {
            if (HasDoor(locationMap[row - 1, column], LocationDoors.Forward))
                doors |= LocationDoors.Backward;
            else
                doors &= ~LocationDoors.Backward;
        }
        if (column + 1 >= cols)
        {
            doors &= ~LocationDoors.Right;
        }
        else if (locationMap[row, column + 1] != null)
        {
            if (HasDoor(locationMap[row, column + 1], LocationDoors.Left))
                doors |= LocationDoors.Right;
            else
                doors &= ~LocationDoors.Right;
        }
        if (column - 1 < 0)
        {
            doors &= ~LocationDoors.Left;
        }
        else if (locationMap[row, column - 1] != null)
        {
            if (HasDoor(locationMap[row, column - 1], LocationDoors.Right))
                doors |= LocationDoors.Left;
            else
                doors &= ~LocationDoors.Left;
        }
        var roomOBJ = room.GetLocation(doors);
        locationMap[row, column] = roomOBJ;
        return roomOBJ;
    }

    /// <summary>
    /// True only when every bit of door is set; for a single flag, whether the room has it.
    /// </summary>
    private bool HasDoor(Location loc, LocationDoors door) {
        return (loc.doors & door) == door;
    }
}

/// <summary>
/// Arena room record holding the enemy names from its asset, with an IsVisit flag for callers to
/// set.
/// </summary>
public class ArenaLocation : Location
{
    public string[] EnemyNames;

    public bool IsVisit;

    public ArenaLocation(string[] enemyNames, string location, LocationType type, LocationDoors doors) : base(location, type, doors)
    {
        EnemyNames = enemyNames;
    }
}

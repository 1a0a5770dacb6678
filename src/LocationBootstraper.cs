/*
 * Base room setup: LoadLocationData initializes the doors, remembers the location and entry side
 * for Respawn, then calls the virtual LoadData. By default LoadData places the player at the door
 * opposite the side they came through, and subclasses override both LoadData and Respawn.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LocationBootstraper : MonoBehaviour
{
    [SerializeField]
    protected DoorFromRoom DoorFWD;
    [SerializeField]
    protected DoorFromRoom DoorBWD;
    [SerializeField]
    protected DoorFromRoom DoorLFT;
    [SerializeField]
    protected DoorFromRoom DoorRGT;


    protected Location currentLoc;
    protected LocationDoors fromSpawn;

    public void LoadLocationData(Location loc, LocationDoors playerSpawn)
    {
        // Checked because a room may not have a door on every side; Unity's null check also catches
        // an unassigned field.
        if (DoorFWD != null) DoorFWD.Initialize();
        if (DoorBWD != null) DoorBWD.Initialize();
        if (DoorLFT != null) DoorLFT.Initialize();
        if (DoorRGT != null) DoorRGT.Initialize();

        fromSpawn = playerSpawn;
        currentLoc = loc;
        LoadData(loc, playerSpawn);
    }

    private void SpawnPlayer(DoorFromRoom spawn) => ServiceLocator.Instance.GetService<Player>().StartExitAnimation(spawn);


    public virtual void LoadData(Location loc, LocationDoors playerSpawn)
    {
        // The player enters from the opposite side: leaving the previous room forward means
        // arriving through this room's backward door.
        switch (playerSpawn)
        {
            case LocationDoors.Forward:
                SpawnPlayer(DoorBWD);
                break;
            case LocationDoors.Backward:
                SpawnPlayer(DoorFWD);
                break;
            case LocationDoors.Left:
                SpawnPlayer(DoorRGT);
                break;
            case LocationDoors.Right:
                SpawnPlayer(DoorLFT);
                break;
            // The combined Forward and Backward value matches no single side and, like default,
            // spawns nothing.
            case LocationDoors.Forward | LocationDoors.Backward:

                break;
            default:
                break;
        }
    }

    public virtual void Respawn()
    {
        ServiceLocator.Instance.GetService<GameManager>().IsGameStopped = true;
        // Pauses the game, covers the screen, replays LoadData with the stored location and entry
        // side, then uncovers the screen.
        Fader.Instance.FadeIn(() =>
        {
            LoadData(currentLoc, fromSpawn);
            Fader.Instance.FadeOut(null);
        });
    }
}

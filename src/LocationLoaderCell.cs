/*
 * One map cell: it stores a location and shows it as empty (black, nothing visible), as the
 * player's cell (white, with markers for its doors), or as not the player's cell, which only hides
 * the player marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocationLoaderCell : MonoBehaviour
{

    [SerializeField] private Image player, room, HasFWD, HasBWD, HasRGT, HasLFT;

    private Location _loc;

    public void LoadLoc(Location loc) => _loc = loc;

    public void SetLocationNull() {
        room.color = Color.black;
        player.gameObject.SetActive(false);
        HasFWD.gameObject.SetActive(false);
        HasBWD.gameObject.SetActive(false);
        HasRGT.gameObject.SetActive(false);
        HasLFT.gameObject.SetActive(false);
    }
    /// <summary>
    /// Only turns door markers on; for doors the room lacks, markers stay as they were.
    /// </summary>
    public void SetLocationPlayer() {
        if ((_loc.doors & LocationDoors.Forward) > 0)
            HasFWD.gameObject.SetActive(true);
        if ((_loc.doors & LocationDoors.Backward) > 0)
            HasBWD.gameObject.SetActive(true);
        if ((_loc.doors & LocationDoors.Left) > 0)
            HasLFT.gameObject.SetActive(true);
        if ((_loc.doors & LocationDoors.Right) > 0)
            HasRGT.gameObject.SetActive(true);
        room.color = Color.white;
        player.gameObject.SetActive(true);
    }
    public void SetLocationUsed() {
        player.gameObject.SetActive(false);
    }
}

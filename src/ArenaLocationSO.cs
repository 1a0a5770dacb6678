/*
 * Asset that builds an ArenaLocation, handing it the enemy name list serialized on the asset.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "LocationSO", menuName = "Locations/ArenaLocation")]
public class ArenaLocationSO : LocationSO
{
    [SerializeField] private string[] enemysName;
    public override Location GetLocation(LocationDoors doors)
    {
        return new ArenaLocation(enemysName, location, type, doors);
    }
}

/*
 * Asset that builds an UpgradeLocation, a Location with an UpgradeUsed flag that nothing here
 * sets.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "LocationSO", menuName = "Locations/UpgradeLocation")]
public class UpgradeLocationSO : LocationSO
{
    public override Location GetLocation(LocationDoors doors)
    {
        return new UpgradeLocation(location, type, doors);
    }
}

public class UpgradeLocation : Location
{
    public bool UpgradeUsed;

    public UpgradeLocation(string location, LocationType type, LocationDoors doors) : base(location, type, doors)
    {
    }
}

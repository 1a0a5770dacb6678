/*
 * Asset that builds a StartLocation instead of a plain Location, with the same scene name, type
 * and doors.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "LocationSO", menuName = "Locations/StartLocation")]
public class StartLocationSO : LocationSO
{
    public override Location GetLocation(LocationDoors doors)
    {
        return new StartLocation(location, type, doors);
    }
}

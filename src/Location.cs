/*
 * Runtime room record and the asset that makes it. Location loads and unloads its scene additively
 * by name, and isLoaded follows the completed callbacks; LocationSO builds a Location from its
 * scene name and type plus the doors the generator chose.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Location
{
    public string location;
    public LocationType type;
    public LocationDoors doors;

    public LocationDoors destroyedDoors;

    private bool isLoaded;
    public Location(string location, LocationType type, LocationDoors doors)
    {
        this.location = location;
        this.type = type;
        this.doors = doors;
    }

    public AsyncOperation LoadAsync()
    {
        var t = SceneManager.LoadSceneAsync(location, LoadSceneMode.Additive);
        t.completed += (_) => isLoaded = true;
        return t;
    }

    public AsyncOperation UnloadAsync()
    {
        var t = SceneManager.UnloadSceneAsync(location);
        t.completed += (_) => isLoaded = false;
        return t;
    }

    public void Initialize(LocationDoors from)
    {
        // Call only once the scene is loaded: it passes this room and the entry door to the first
        // LocationBootstraper found among loaded objects.
        Object.FindFirstObjectByType<LocationBootstraper>().LoadLocationData(this, from);
    }
}

[CreateAssetMenu(fileName = "LocationSO", menuName = "Locations/Location")]
public class LocationSO: ScriptableObject
{
    
    public string location;
    public LocationType type;

    /// <summary>
    /// Subclass assets override this to build their own Location types, such as StartLocation,
    /// which the generator tests for.
    /// </summary>
    public virtual Location GetLocation(LocationDoors doors)
    {
        return new Location(location, type, doors);
    }

}

public class StartLocation : Location {
    public bool IsVisit;
    public StartLocation(string location, LocationType type, LocationDoors doors) : base(location, type, doors)
    {
    }
}

/*
 * Loads the "Location" scene additively over the current one and remembers the requested id so it
 * can be read back. It also stores the location and map controllers it is given for other code to
 * fetch. _loaded blocks a second load until CloseLocation, which needs the map controller to have
 * been set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LocationLoader : ILocationLoader
{
    private int _locationID;
    private LocationController _locationControllerInstance;
    private MapController _mapControllerInstance;
    bool _loaded = false;

    public void LoadLocation(int location)
    {
        if (_loaded) return;

        _locationID = location;
        // Cleared so that GetLocationController returns null until a controller for the new scene
        // is set.
        _locationControllerInstance = null;
        SceneManager.LoadSceneAsync("Location", LoadSceneMode.Additive);
        // Set right after the async load starts, so a call made before loading finishes is ignored
        // too.
        _loaded = true;
    }

    public void CloseLocation()
    {
        _mapControllerInstance.SelectLocation(false, 0);
        SceneManager.UnloadSceneAsync("Location");
        _loaded = false;
    }

    public void SetLocationController(LocationController controller)
    {
        _locationControllerInstance = controller;
    }

    public void SetMapController(MapController controller)
    {
        _mapControllerInstance = controller;
    }

    public LocationController GetLocationController()
    {
        return _locationControllerInstance;
    }

    public MapController GetMapController()
    {
        return _mapControllerInstance;
    }

    public int GetLocationId()
    {
        return _locationID;
    }
}

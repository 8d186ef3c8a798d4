/// <summary>
/// Loads and closes the location scene and pairs the map and location controllers.
/// </summary>
public interface ILocationLoader
{
    void LoadLocation(int location);
    void CloseLocation();
    void SetLocationController(LocationController controller);
    void SetMapController(MapController controller);
    LocationController GetLocationController();
    MapController GetMapController();
    int GetLocationId();
}

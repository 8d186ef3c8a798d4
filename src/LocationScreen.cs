using UnityEngine;

/// <summary>
/// The location's screens: its name in the header, and leaving the king's window.
/// </summary>
public class LocationScreen : MonoBehaviour
{
    public LocationScene Scene;
    public LocalText LocationName;

    public void Initialize(Location location)
    {
        LocationName.TextEnglish = location.NameEng;
        LocationName.TextRussian = location.NameRu;
    }

    /// <summary>
    /// Leaves the king's window, and the tutorial's finger over it.
    /// </summary>
    public void HideKing()
    {
        Scene.SwitchToKing(false);
        UIFinger.Instance.Kill(false);
    }
}

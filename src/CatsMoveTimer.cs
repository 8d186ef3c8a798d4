/// <summary>
/// Sends a free cat wandering to another place in the room.
/// </summary>
[System.Serializable]
public class CatsMoveTimer : TimerObject
{
    /// <summary>
    /// Fires again <paramref name="seconds"/> from now.
    /// </summary>
    public void ResetTimer(int seconds)
    {
        Begin(ServiceLocator.Instance.TimeController.GetCurrentTime(), seconds);
    }
}

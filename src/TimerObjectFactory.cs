using UnityEngine;

/// <summary>
/// Reads back a timer written by <c>TimerObject.Serialize</c>.
/// </summary>
public static class TimerObjectFactory
{
    /// <returns>The timer as its own type, or null for a line that can't be read.</returns>
    public static TimerObject Deserialize(string serialized)
    {
        int separator = serialized.IndexOf(':');
        if (separator < 0)
            return null;
        string json = serialized.Substring(separator + 1);
        try
        {
            switch (serialized.Substring(0, separator))
            {
                case nameof(CatsWorkTimer):
                    return JsonUtility.FromJson<CatsWorkTimer>(json);
                case nameof(KingWorkTimer):
                    return JsonUtility.FromJson<KingWorkTimer>(json);
                default:
                    return null;
            }
        }
        catch (System.Exception)
        {
            return null;
        }
    }
}

using UnityEngine;

/// <summary>
/// A real-time timer: it ends at <c>TimeEnd</c> (Unix seconds). Waiting holds it back from firing again; a stopped one is done.
/// </summary>
[System.Serializable]
public class TimerObject
{
    public double TimeStart;
    public double TimeEnd;

    public bool Done { get; private set; }
    public bool IsWaiting { get; private set; }

    internal virtual void Begin(double now, double seconds)
    {
        TimeStart = now;
        TimeEnd = now + seconds;
    }

    public void Wait()
    {
        IsWaiting = true;
    }

    /// <summary>
    /// Lets a waiting timer fire again.
    /// </summary>
    internal void Resume()
    {
        IsWaiting = false;
    }

    public void Stop()
    {
        Done = true;
    }

    /// <summary>
    /// The timer's type and fields in one line; <c>TimerObjectFactory.Deserialize</c> reads it back.
    /// </summary>
    public string Serialize()
    {
        return $"{GetType().Name}:{JsonUtility.ToJson(this)}";
    }
}

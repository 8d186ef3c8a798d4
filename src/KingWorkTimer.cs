/// <summary>
/// A king's work cycle (<c>RealStart</c> to <c>RealEnd</c>). Firing while not done makes him hungry;
/// each feeding starts a stretch of work of half the cycle, and after two he is done and gives a gift.
/// </summary>
[System.Serializable]
public class KingWorkTimer : TimerObject
{
    public int LocationID;
    public int FedTimes;
    public double RealStart;
    public double RealEnd;

    public KingWorkTimer()
    {
    }

    public KingWorkTimer(int locationID)
    {
        LocationID = locationID;
    }

    /// <summary>
    /// The cycle lasts <paramref name="seconds"/>; a new king is hungry at once.
    /// </summary>
    internal override void Begin(double now, double seconds)
    {
        RealStart = now;
        RealEnd = now + seconds;
        TimeStart = now;
        TimeEnd = now;
    }

    /// <summary>
    /// Counts a feeding and starts a stretch of work of half the cycle. The second stretch is the cycle's
    /// second half: it starts half a cycle back, so the king's progress bar goes on from the middle.
    /// </summary>
    public void Feed()
    {
        FedTimes++;
        double now = ServiceLocator.Instance.TimeController.GetCurrentTime();
        double cycle = RealEnd - RealStart;
        TimeEnd = now + cycle / 2;
        TimeStart = FedTimes == 1 ? now : TimeEnd - cycle;
        Resume();
    }

    public bool IsDone()
    {
        return FedTimes >= 2 && ServiceLocator.Instance.TimeController.GetCurrentTime() >= TimeEnd;
    }

    /// <summary>
    /// Starts the count of feedings again; the times stay as they are.
    /// </summary>
    public void Reset()
    {
        FedTimes = 0;
        Resume();
    }
}

/// <summary>
/// The search for new cats in a location, by the cats sitting on its chairs.
/// </summary>
[System.Serializable]
public class CatsWorkTimer : TimerObject
{
    public int LocationID;
    public int[] CatsID;

    public CatsWorkTimer()
    {
    }

    public CatsWorkTimer(int locationID, int[] catsID)
    {
        LocationID = locationID;
        CatsID = catsID;
    }
}

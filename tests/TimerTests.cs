/*
 * Checks the timer manager: when a timer fires and when it stops firing, and the move timer
 * re-arming itself. It also covers which timers survive a save and load, and the king timer's
 * feeding cycle.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TimerTests : GameTest
{
    [Fact]
    public void TimerFiresWhenItsEndPassesAndNotWhileWaiting()
    {
        StartGame();
        var search = Timers.CreateTimer<CatsWorkTimer>(60, 1, new[] { 2, 3 });
        int fired = 0;
        // The subscriber counts only events from this timer.
        Timers.SubscribeToEvent(timer => fired += timer == search ? 1 : 0);
        Host.Frame();
        Assert.Equal(0, fired);

        search.TimeEnd = Now;
        Host.Frame();
        Assert.Equal(1, fired);
        // A waiting timer does not fire again, though its end has passed.
        search.Wait();
        Host.Frame();
        Assert.Equal(1, fired);

        // Stop takes effect by the next frame: the timer is gone from the list.
        search.Stop();
        Host.Frame();
        Assert.DoesNotContain(search, Timers.GetTimers());
    }

    [Fact]
    public void MoveTimerHandledByTheLocationFiresAgainFiveSecondsLater()
    {
        StartGame();
        var move = Timers.CreateTimer<CatsMoveTimer>(5);
        move.TimeEnd = Now;
        Host.Frame();
        // Handled by the location, the move timer is set to fire again about five seconds on.
        Assert.InRange(move.TimeEnd - Now, 4, 5);
    }

    [Fact]
    public void SavedTimersComeBackAsTheirOwnTypesButNotTheWanderingOne()
    {
        StartGame();
        Timers.CreateTimer<CatsMoveTimer>(5);
        var search = Timers.CreateTimer<CatsWorkTimer>(600, 1, new[] { 2, 3 });
        var king = Timers.GetTimers().OfType<KingWorkTimer>().Single();
        king.FedTimes = 1;
        Timers.CreateTimer<CatsWorkTimer>(600, 1, new[] { 4, 5 }).Stop();
        Profile.SaveTimers();
        // A line that is not a timer is appended to the saved list.
        int count = SPlayerPrefs.GetInt("Timer Count", 0);
        SPlayerPrefs.SetString($"Timer {count}", "not a timer");
        SPlayerPrefs.SetInt("Timer Count", count + 1);

        Profile.LoadProfile();

        var timers = Timers.GetTimers();
        // Loading gives one timer fewer than the saved count: the appended line adds nothing and
        // no move timer comes back.
        Assert.Equal(count - 1, timers.Count);
        Assert.Empty(timers.OfType<CatsMoveTimer>());
        var loadedSearch = timers.OfType<CatsWorkTimer>().Single();
        Assert.Equal((1, search.TimeEnd), (loadedSearch.LocationID, loadedSearch.TimeEnd));
        Assert.Equal(new[] { 2, 3 }, loadedSearch.CatsID);
        var loadedKing = timers.OfType<KingWorkTimer>().Single();
        Assert.Equal((0, 1, king.RealStart, king.RealEnd), (loadedKing.LocationID, loadedKing.FedTimes, loadedKing.RealStart, loadedKing.RealEnd));
    }

    [Fact]
    public void KingTimerIsHungryAtOnceAndDoneAfterTwoFeedings()
    {
        StartGame();
        var king = Timers.CreateTimer<KingWorkTimer>(1800, 1);
        // Created hungry: its end has already passed, while its real span is the full 1800
        // seconds.
        Assert.True(king.TimeEnd <= Now);
        Assert.Equal(1800, king.RealEnd - king.RealStart);

        king.Wait();
        king.Feed();
        Assert.Equal(1, king.FedTimes);
        Assert.False(king.IsWaiting);
        // A feeding sets the next end half the span ahead: 900 of 1800 seconds.
        Assert.InRange(king.TimeEnd - Now, 899, 900);
        king.TimeEnd = Now;
        // One feeding is not enough; after the second, it is done once the end passes.
        Assert.False(king.IsDone());

        king.Feed();
        Assert.False(king.IsDone());
        king.TimeEnd = Now;
        Assert.True(king.IsDone());

        king.Wait();
        king.Reset();
        // Reset clears the feedings and makes it hungry again.
        Assert.Equal(0, king.FedTimes);
        Assert.False(king.IsWaiting);
        Assert.True(king.TimeEnd <= Now);
    }
}

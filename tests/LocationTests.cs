/*
 * Drives a location through the test host as a player would. Cats are dragged onto chairs, a
 * search is started and ended, and its reward is taken and stepped through. The tests then check
 * cat movement, the crystals that show the search chance, the tutorial texts and the saved
 * profile. TakeReward and WalkSlides read and advance the reward controller's slides, so they only
 * make sense once a search has ended. Several tests call StartGame again after changing the
 * profile, so the location is rebuilt from the saved state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LocationTests : GameTest
{
    /// <summary>
    /// Evaluated on every access, so after a restart it reaches the reward controller of the
    /// location now loaded.
    /// </summary>
    private static RewardController Rewards => Location.GetComponent<RewardController>();

    /// <summary>
    /// Takes the reward and walks its slides; returns the slides.
    /// </summary>
    private static RewardSlide[] TakeReward()
    {
        Location.TakeReward();
        Host.Frame();
        return WalkSlides();
    }

    private static RewardSlide[] WalkSlides()
    {
        var container = Rewards.SlidesContainer;
        // ToArray fixes the list before any NextSlide call, so advancing cannot change which
        // slides are walked or returned.
        var slides = Enumerable.Range(0, container.childCount).Select(i => container.GetChild(i).GetComponent<RewardSlide>()).ToArray();
        // One NextSlide per slide, each followed by a frame; after the last one the reward test
        // expects the slide panel to be closed.
        foreach (var slide in slides)
        {
            Rewards.NextSlide();
            Host.Frame();
        }
        return slides;
    }

    [Fact]
    public void FreeCatsWanderJumpByJumpAndSeatedCatsStay()
    {
        StartGame();
        Tutorial.FinishTutorial();
        StartGame();
        var cats = Cats;
        Assert.NotEqual(cats[0].GetNodeIndex(), cats[1].GetNodeIndex());
        Drag(cats[1].gameObject, Location.Chairs[1].gameObject);
        var chair = Location.Chairs[1].transform.position;

        var move = Timers.GetTimers().OfType<CatsMoveTimer>().Single();
        int node = cats[0].GetNodeIndex();
        // Setting TimeEnd to now makes the move timer fire on the next frame. A firing need not
        // put cat 0 on another node, so up to 20 firings are tried before the change is asserted.
        for (int i = 0; i < 20 && cats[0].GetNodeIndex() == node; i++)
        {
            move.TimeEnd = Now;
            Host.Frame();
        }
        Assert.NotEqual(node, cats[0].GetNodeIndex());
        var start = cats[0].transform.localPosition;
        // About a second after the node changed, the cat has covered between 0.1 and 1.5 units, so
        // it walks there rather than jumping.
        Host.Run(1.05f);
        Assert.InRange((cats[0].transform.localPosition - start).magnitude, 0.1f, 1.5f);
        Host.Run(6);
        // Six more seconds let the walk finish; a freshly initialised grid supplies the node's
        // position, which the cat must now hold exactly.
        var grid = new LocationGrid();
        grid.InitializeNodes();
        Assert.Equal(grid.GetNode(cats[0].GetNodeIndex()), cats[0].transform.localPosition);
        // The cat on chair 1 kept the chair's world position through all those firings.
        Assert.Equal(chair, cats[1].transform.position);
    }

    [Fact]
    public void SeatTwoCatsAndStartTheSearch()
    {
        StartGame();
        var cat = Cats[0];
        var place = cat.transform.localPosition;
        Host.SetMouse(ScreenPoint(cat.gameObject), true);
        Host.Mouse(cat.gameObject, "OnMouseDown");
        Assert.True(cat.IsIdle());
        var mouse = new Vector3(700, 300, 0);
        Host.SetMouse(mouse, true);
        Host.Frame();
        // While held, the cat's x follows the mouse converted to world space, to three decimals.
        Assert.Equal(Camera.main.ScreenToWorldPoint(mouse).x, cat.transform.position.x, 3);
        // Released away from any chair, the cat goes back: six seconds later it is at its starting
        // local position.
        Host.SetMouse(mouse, false);
        Host.Mouse(cat.gameObject, "OnMouseUp");
        Host.Run(6);
        Assert.Equal(place, cat.transform.localPosition);

        Drag(Cats[0].gameObject, Location.Chairs[0].gameObject);
        Drag(Cats[1].gameObject, Location.Chairs[1].gameObject);
        // Each chair holds the cat whose CatID equals the chair's index.
        Assert.Equal(Location.Chairs.Select(c => c.GetCat().CatID), new[] { 0, 1 });
        Assert.True(Scene.StartButton.activeSelf);
        Assert.Equal(5, LitCrystals());

        Location.StartSearching();
        Host.Frame();
        Assert.All(Cats, c => Assert.True(c.IsWorking()));
        Assert.True(Scene.SearchPanel.activeSelf);
        // The search lasts 1200 seconds; the bound of 1199, like the 19:59 text below, allows for
        // a second passing before the check.
        Assert.InRange(Location.GetWorkTimer().TimeEnd - Now, 1199, 1200);
        Assert.True(Profile.IsLocationInProgress(0));
        // The saved timers are read back as stored, a "Timer Count" and one "Timer i" line each,
        // showing that the search was saved at once.
        var saved = Enumerable.Range(0, SPlayerPrefs.GetInt("Timer Count", 0)).Select(i => SPlayerPrefs.GetString($"Timer {i}", ""));
        Assert.Contains(saved, line => line.StartsWith("CatsWorkTimer"));
        Assert.Contains(Shown(Scene.TimerText), new[] { "20:00", "19:59" });
        var table = Scene.Table.sprite;
        Host.Run(0.5f);
        Assert.NotEqual(table, Scene.Table.sprite);

        // A seated cat in a search cannot be dragged: pressed and moved, it stays put.
        var seated = Cats[0].transform.position;
        Host.Mouse(Cats[0].gameObject, "OnMouseDown");
        Host.SetMouse(mouse, true);
        Host.Frame();
        Assert.Equal(seated, Cats[0].transform.position);
    }

    [Fact]
    public void TheSearchEndsAndItsRewardIsTaken()
    {
        StartGame();
        Tutorial.CountSearchtime();
        Tutorial.CountSearchtime();
        StartSearch();
        EndSearch();
        Assert.True(Scene.TakeButton.activeSelf);
        Assert.All(Cats, c => Assert.False(c.IsWorking()));
        // The pending reward survives leaving for the map, selecting this location again and a
        // full restart.
        Location.BackToMap();
        Host.Run(2);
        ServiceLocator.Instance.LocationLoader.GetMapController().SelectLocation(true, 0);
        Host.Run(2);
        Assert.True(Scene.TakeButton.activeSelf);
        StartGame();
        Assert.True(Scene.TakeButton.activeSelf);
        Assert.Equal(5, LitCrystals());

        int coins = Profile.CurrentMoney();
        // Console output is captured to find the ad line. The finally block restores the console
        // even if taking the reward throws, so later output is not lost into the writer.
        var console = System.Console.Out;
        var log = new System.IO.StringWriter();
        System.Console.SetOut(log);
        RewardSlide[] slides;
        try
        {
            slides = TakeReward();
        }
        finally
        {
            System.Console.SetOut(console);
        }
        // First slide: the newly found cat, x1; second: five of a known cat; third: coins, whose
        // shown amount must equal the rise in money.
        Assert.Equal(new[] { "Cat 1-3", "x1" }, new[] { Shown(((NewCatSlide)slides[0]).CatName), Shown(((NewCatSlide)slides[0]).CatAmount) });
        Assert.Equal("x5", Shown(((NewCatSlide)slides[1]).CatAmount));
        Assert.Equal(coins + int.Parse(Shown(((ResourceSlide)slides[2]).ResourceAmountText)), Profile.CurrentMoney());
        // The 5 in 2 + 5 is the x5 of the second slide, counted across cats 0 and 1.
        Assert.Equal(2 + 5, Profile.GetCatCount(0, 0) + Profile.GetCatCount(0, 1));
        Assert.True(Profile.IsCatUnlocked(0, 2));
        Assert.Equal(3, Cats.Length);
        Assert.Equal("3/9", Shown(Scene.ProgressText));
        Assert.Contains("Ads: interstitial shown", log.ToString());
        // After the last slide the panel is closed, the chairs are empty, no cat is idle and the
        // location is no longer in progress.
        Assert.False(Rewards.SlidesContainer.parent.gameObject.activeSelf);
        Assert.All(Location.Chairs, c => Assert.Null(c.GetCat()));
        Assert.All(Cats, c => Assert.False(c.IsIdle()));
        Assert.False(Profile.IsLocationInProgress(0));
    }

    [Fact]
    public void TutorialStepsZeroToEightAlongTheFirstSearches()
    {
        StartGame();
        var tutorial = Location.LocationTutorial;
        var navigation = Scene.Navigation.transform;
        // Each returns its container's text, or null when that container is hidden, so one assert
        // checks both which box shows and what it says.
        string Up() => tutorial.TutorialContainerUp.activeSelf ? Shown(tutorial.TextUp) : null;
        string Down() => tutorial.TutorialContainerDown.activeSelf ? Shown(tutorial.TextDown) : null;
        Assert.Equal("Move two cats to the chairs", Up());
        Assert.True(Finger.Instance.gameObject.activeSelf);
        bool pointsAtChair = false;
        // The finger moves, so it is sampled for 50 frames; it must reach chair 0 in at least one
        // of them.
        for (int i = 0; i < 50; i++)
        {
            Host.Frame();
            pointsAtChair |= Finger.Instance.transform.position == Location.Chairs[0].transform.localPosition;
        }
        Assert.True(pointsAtChair);
        Assert.All(Enumerable.Range(0, 4), i => Assert.False(navigation.GetChild(i).gameObject.activeSelf));

        Drag(Cats[0].gameObject, Location.Chairs[0].gameObject);
        Drag(Cats[1].gameObject, Location.Chairs[1].gameObject);
        Assert.False(Finger.Instance.gameObject.activeSelf);
        Assert.Equal("Start the search for new cats", Up());
        Location.StartSearching();
        Assert.Equal("Tap minigame to cut time off the searching", Up());
        EndSearch();
        Location.TakeReward();
        Host.Run(1);
        Assert.Equal("We found a new cat! He will stay with us.", Down());
        WalkSlides();
        Host.Run(1);
        // Taking the first reward and walking its slides brings the tutorial to step 5.
        Assert.Equal((5, "Start the searching again"), (Tutorial.CurrentStep(), Up()));

        StartSearch();
        Assert.Equal("Finish the proccess with milk", Up());
        Location.SkipBreeding();
        Host.Run(3.5f);
        Location.TakeReward();
        Host.Run(1);
        Assert.Equal("We found similar cats!", Down());
        Rewards.NextSlide();
        Host.Run(1);
        Assert.Equal((8, "Repeating cats are added to the collection"), (Tutorial.CurrentStep(), Down()));
        Assert.Equal(new[] { false, false, true, false }, Enumerable.Range(0, 4).Select(i => navigation.GetChild(i).gameObject.activeSelf));
    }

    [Fact]
    public void CrystalsShowTheChanceOnlyWithBothChairsTaken()
    {
        StartGame();
        // Each pair straddles a step. The lit count goes up at 5, 16, 51, 76 and 96 percent, so 4
        // gives 0 and 96 gives 5.
        var chances = new[] { 4, 5, 15, 16, 50, 51, 75, 76, 95, 96 };
        Assert.Equal(new[] { 0, 1, 1, 2, 2, 3, 3, 4, 4, 5 }, chances.Select(p =>
        {
            Location.CrystalController.SetProbability(p);
            return LitCrystals();
        }));
        Assert.Equal(new[] { 2, 5 }, new[] { 15, 95 }.Select(p =>
        {
            // Set through the profile and AddCrystal, each percent lights one crystal more than
            // through SetProbability: 15 gives 2 here and 1 above, and 95 gives 5 here and 4
            // above.
            Profile.SetLocationPercent(0, p);
            Location.CrystalController.AddCrystal(0);
            return LitCrystals();
        }));
        // With only one chair taken, no crystal is lit and the start button is hidden.
        Drag(Cats[0].gameObject, Location.Chairs[0].gameObject);
        Assert.Equal(0, LitCrystals());
        Assert.False(Scene.StartButton.activeSelf);
    }

    [Fact]
    public void ChanceRisesByTenUntilANewCatIsFoundAndNoneComesOnceAllNineAre()
    {
        StartGame();
        Tutorial.FinishTutorial();
        StartSearch();
        EndSearch();
        Assert.IsType<NewCatSlide>(TakeReward()[0]);
        Assert.True(Profile.IsCatUnlocked(0, 2));
        Assert.Equal(5, Profile.GetLocationPercent(0));
        StartSearch();
        EndSearch();
        // A search without a new cat raises the chance by 10, from 5 to 15.
        TakeReward();
        Assert.False(Profile.IsCatUnlocked(0, 3));
        Assert.Equal(15, Profile.GetLocationPercent(0));

        for (int cat = 3; cat < 9; cat++)
        {
            Profile.UnlockCat(0, cat);
        }
        Profile.SetLocationPercent(0, 100);
        StartGame();
        StartSearch();
        EndSearch();
        TakeReward();
        // With no cat left to find, the chance still rises by 10, to 110, and the location shows
        // all 9 cats.
        Assert.Equal(110, Profile.GetLocationPercent(0));
        Assert.Equal(9, Cats.Length);
    }
}

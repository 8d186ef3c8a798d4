/*
 * Plays the four minigames run from a search: index 0 is cards, 1 bugs, 2 the plate-joining map
 * and 3 scratch. Each test checks the coin cost, how the rules play out and how many minutes the
 * reward takes off the search; the video and milk ways of shortening a search are covered too.
 * Play opens a minigame through its info panel and records the work timer's end before the first
 * frame. AssertEnded then runs frames until the game hides, checks that the end moved earlier by
 * exactly the reward in minutes, and lets the countdown animate to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Minigame.Bugs;
using Minigame.Connect;
using Minigame.Scratch;
using UnityEngine;
using Xunit;
using Connect = Minigame.Connect.MapController;

public class MinigameTests : GameTest
{
    private static double End => Location.GetWorkTimer().TimeEnd;

    [Fact]
    public void FirstRunShowsTheInfoLaterRunsStartTheGameEachIsPaid()
    {
        StartGame();
        StartSearch();
        Location.RunMinigame(0);
        Assert.True(Scene.MinigameInfoPanel.activeSelf);
        Assert.Equal("Cards", Shown(Scene.MinigameName));
        Assert.False(Scene.Room.activeSelf);
        Assert.Null(UnityEngine.Object.FindObjectOfType<CardController>());
        // Showing the info panel already costs 30 of the 300 starting coins; running the game
        // costs 30 more.
        Assert.Equal(270, Profile.CurrentMoney());

        Location.RunMinigameAgain();
        Assert.False(Scene.MinigameInfoPanel.activeSelf);
        Assert.True(UnityEngine.Object.FindObjectOfType<CardController>().givingCards);
        Assert.Equal(240, Profile.CurrentMoney());

        Profile.Spend(200);
        Location.RunMinigame(3);
        Assert.Equal(40, Profile.CurrentMoney());
        // With 40 coins, minigame 3 is refused without charging; 20 more needed means it costs 60.
        Assert.Equal("Not enough coins: 20 more needed", Shown(PopupController.Instance.Message));
        Assert.False(Scene.MinigameInfoPanel.activeSelf);
    }

    [Fact]
    public void CardsOpenInPairsUntilCollected()
    {
        StartGame();
        StartSearch();
        var game = Play<CardController>(0, out double end);
        Host.Run(4);
        var cards = game.GetComponentsInChildren<Card>();
        // Four seconds let the deal finish: every card lies within 0.2 of its table position.
        Assert.All(cards, card => Assert.True((card.transform.position - card.TablePosition).magnitude < 0.2f));
        // Cards are grouped by type, one pair per type, and the first and last of each group are
        // flipped in turn.
        foreach (var pair in cards.GroupBy(card => card.Type))
        {
            Flip(pair.First());
            Flip(pair.Last());
            Assert.True(pair.All(card => card.Opened && card.FaceUp));
        }
        AssertEnded(game, end, 10);
    }

    [Fact]
    public void BugsOfTheCatsColourScoreAndHalfThePointsComeBack()
    {
        StartGame();
        StartSearch();
        var game = Play<BugsMiniGame>(1, out double end);
        var ways = new HashSet<int>();
        int taps = 0, changes = 0; // the cat hides to change colour
        // Loops until the game hides itself; each pass records the bugs' x before a frame to get
        // their direction of travel.
        for (var cat = game.CatcherCat.transform; game.gameObject.activeSelf; )
        {
            var bugs = LiveBugs(game);
            var xs = bugs.Select(bug => bug.transform.position.x).ToArray();
            float y = cat.position.y;
            Host.Frame();
            ways.UnionWith(bugs.Select((bug, i) => Math.Sign(bug.transform.position.x - xs[i])));
            // Counts only the frame where the cat arrives at y = -10, not the frames it stays
            // there.
            changes += y > -10 && cat.position.y == -10 ? 1 : 0;
            // At most four taps on bugs of the cat's colour; Tap returns null while no such bug is
            // live.
            if (taps < 4 && Tap(game, true) != null)
                taps++;
        }
        // Four right taps at 0:30 each make 2:00, which comes back as two minutes off the search.
        Assert.Equal("2:00", Shown(game.PointsText));
        Assert.InRange(changes, 4, 5);
        // Every live bug moved sideways on every frame: no direction of 0 appears.
        Assert.Superset(new HashSet<int> { -1, 1 }, ways);
        AssertEnded(game, end, 2);
    }

    [Fact]
    public void JoiningEveryPairAlongFreeCellsWins()
    {
        StartGame();
        StartSearch();
        var game = Play<Connect>(2, out double end);
        Host.Run(5);
        var plates = game.GetComponentsInChildren<Plate>();
        foreach (var type in plates.Select(p => p.Type).Where(t => t >= 0 && t < 31).Distinct().ToArray())
        {
            int from = Array.FindIndex(plates, p => p.Type == type);
            int to = Array.FindLastIndex(plates, p => p.Type == type);
            // Assumes a type's two plates share a row of five (under 5 apart, step 1) or a column
            // (step 5). For example, plates 7 and 17 are joined by entering 12, then 17.
            int step = to - from < 5 ? 1 : 5;
            Host.Mouse(plates[from].gameObject, "OnMouseDown");
            for (int i = from + step; i <= to; i += step)
                Host.Mouse(plates[i].gameObject, "OnMouseEnter");
            // The type's path ends on the second plate once the pointer has entered it.
            Assert.Equal(plates[to], game.Paths[type].Last());
        }
        AssertEnded(game, end, 15);
    }

    [Fact]
    public void ThreeScratchedCellsGiveTheirSum()
    {
        StartGame();
        StartSearch();
        var game = Play<ScratchMiniGame>(3, out double end);
        Host.Run(2.5f);
        Assert.Equal(0, game.transform.position.x);
        // Maps each value sprite to 1, 2 or 5 by its index in ValueSprites.
        int[] Values() => game.Values.Select(v => new[] { 1, 2, 5 }[Array.IndexOf(game.ValueSprites, v.sprite)]).ToArray();
        var values = Values();
        foreach (var cell in game.Cells.Take(4))
        {
            Host.Mouse(cell.gameObject, "OnMouseEnter");
            Host.Run(0.5f);
            Host.Mouse(cell.gameObject, "OnMouseExit");
        }
        Host.Run(2.5f);
        // Only three cells can be scratched: the first three went transparent, the fourth stayed
        // opaque, and the reward is the sum of those three values.
        Assert.Equal(new[] { 0f, 0f, 0f, 1f }, game.Cells.Take(4).Select(c => c.GetComponent<SpriteRenderer>().color.a));
        AssertEnded(game, end, values.Take(3).Sum());

        // Shown again, the same ticket plays a new round and pays that round alone.
        int second = -1;
        game.gameObject.SetActive(true);
        game.Show(0, reward => second = reward);
        Host.Run(2.5f);
        values = Values();
        foreach (var cell in game.Cells.Take(3))
            Host.Mouse(cell.gameObject, "OnMouseEnter");
        Host.Run(3.1f);
        Assert.Equal(values.Take(3).Sum(), second);
    }

    [Fact]
    public void VideoRaisesTheChanceToTheNextStep()
    {
        StartGame();
        Profile.SetLocationPercent(0, 5);
        StartSearch();
        Assert.Equal(1, LitCrystals());
        Location.VAAddCrystal();
        // From 5 percent, the video raises the chance to 16, the next step, lighting a second
        // crystal.
        Assert.Equal(16, Profile.GetLocationPercent(0));
        Assert.Equal(2, LitCrystals());
        Assert.True(Scene.Room.activeSelf);
    }

    [Fact]
    public void VideoRunsTheCountdownOutAndEndsTheSearch()
    {
        StartGame();
        StartSearch();
        Location.VAFinishSearch();
        Assert.True(Scene.IsTimerInProgress());
        Host.Run(1.5f);
        // Partway through the countdown, the minutes shown lie between 5 and 15.
        Assert.InRange(int.Parse(Shown(Scene.TimerText).Split(':')[0]), 5, 15);
        Host.Run(2f);
        Assert.True(Scene.TakeButton.activeSelf);
    }

    [Fact]
    public void MilkEndsTheSearchAfterTheTutorialWhenThereIsEnough()
    {
        StartGame();
        StartSearch();
        Location.SkipBreeding();
        // During the tutorial, milk costs nothing: all 15 remain.
        Assert.Equal(15, Profile.CurrentPremiumCurrency());

        Tutorial.FinishTutorial();
        Location.GetWorkTimer().TimeEnd = Now + 3600;
        Profile.SpendPremium(2);
        // With an hour left, 13 milk is not enough and nothing is spent; 14 is enough, and all 14
        // go.
        Location.SkipBreeding();
        Assert.Equal(13, Profile.CurrentPremiumCurrency());
        Profile.AddPremium(1);
        Location.SkipBreeding();
        Assert.Equal(0, Profile.CurrentPremiumCurrency());
        Assert.True(Scene.IsTimerInProgress());
        Profile.AddPremium(14);
        Location.SkipBreeding();
        // Once the countdown runs, another skip spends nothing.
        Assert.Equal(14, Profile.CurrentPremiumCurrency());
        Host.Run(3.5f);
        Assert.True(Scene.TakeButton.activeSelf);
    }

    [Fact]
    public void RulesOfTheGames()
    {
        StartGame();
        StartSearch();
        var cards = Play<CardController>(0, out _);
        Host.Run(4);
        var two = cards.GetComponentsInChildren<Card>().GroupBy(card => card.Type).Take(2).Select(g => g.First()).ToArray();
        Flip(two[0]);
        Flip(two[1]);
        Host.Run(1);
        // Two cards of different types both turn back face down after a second.
        Assert.All(two, card => Assert.False(card.FaceUp || card.Opened));

        var bugs = Play<BugsMiniGame>(1, out _);
        Host.Run(2);
        // A right bug adds 0:30 and a wrong one takes off 0:45, never below 0:00: 1:00 falls to
        // 0:15, then 0:15 falls to 0:00.
        foreach (var (right, shown) in new[] { (true, "0:30"), (true, "1:00"), (false, "0:15"), (false, "0:00") })
        {
            Bug bug;
            while ((bug = Tap(bugs, right)) == null)
                Host.Frame();
            Assert.Equal(shown, Shown(bugs.PointsText));
            Host.Mouse(bug.gameObject, "OnMouseDown"); // a tapped bug is gone: tapped again, it scores nothing
            Assert.Equal(shown, Shown(bugs.PointsText));
        }

        var map = Play<Connect>(2, out _);
        Host.Run(5);
        var plates = map.GetComponentsInChildren<Plate>();
        // Finds the first start whose next cell is free and whose cell after that holds another
        // type, trying the row before the column at each index.
        var (start, step) = Enumerable.Range(0, 35).SelectMany(i => new[] { (i, 1), (i, 5) }).First(c => Blocked(plates, c.Item1, c.Item2));
        Host.Mouse(plates[start].gameObject, "OnMouseDown");
        Host.Mouse(plates[start + step].gameObject, "OnMouseEnter");
        Host.Mouse(plates[start + 2 * step].gameObject, "OnMouseEnter");
        // Entering another type's plate stops the drawing; the path keeps only the start and the
        // free cell.
        Assert.False(map.Drawing);
        Assert.Equal(new[] { plates[start], plates[start + step] }, map.Paths[plates[start].Type]);
    }

    // An object, a free cell, then another type's object, along a row (step 1) or a column (step 5).
    private static bool Blocked(Plate[] plates, int i, int step)
    {
        // Rows are five wide, so along a row the start must sit in column 0 to 2 for all three
        // cells to share that row; 35 plates bound the rest.
        if (i + 2 * step >= 35 || (step == 1 && i % 5 > 2))
            return false;
        int t = plates[i].Type, u = plates[i + 2 * step].Type;
        return t >= 0 && t < 31 && plates[i + step].Type == -1 && u >= 0 && u < 31 && u != t;
    }

    // Runs the minigame (the info panel first), keeping the search's end at its start.
    private static T Play<T>(int index, out double end) where T : Component
    {
        Location.RunMinigame(index);
        Location.RunMinigameAgain();
        // Taken before the first frame, so the whole reward shows as the drop in End.
        end = End;
        Host.Frame();
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    private static void Flip(Card card)
    {
        Host.Mouse(card.gameObject, "OnMouseDown");
        // Gives the flip 0.7 seconds to play out.
        Host.Run(0.7f);
    }

    private static Bug[] LiveBugs(BugsMiniGame game)
    {
        return game.GetComponentsInChildren<Bug>().Where(bug => bug.GetComponent<SpriteRenderer>().enabled).ToArray();
    }

    // Taps a bug of the cat's colour, or of another, and returns it; null if none is on screen.
    private static Bug Tap(BugsMiniGame game, bool right)
    {
        // The cat's colour is its sprite's index in CatColors; while that index is -1, no bug is
        // chosen.
        int colour = Array.IndexOf(game.CatColors, game.CatcherCat.GetComponent<SpriteRenderer>().sprite);
        var bug = LiveBugs(game).FirstOrDefault(b => colour >= 0 && (b.Color == colour) == right);
        if (bug != null)
            Host.Mouse(bug.gameObject, "OnMouseDown");
        return bug;
    }

    // Runs until the minigame hides: its reward comes off the search, the countdown animates to it.
    private static void AssertEnded(Component game, double end, int minutes)
    {
        // Runs at most 1500 frames; the assert below fails if the game is still shown after that.
        for (int i = 0; i < 1500 && game.gameObject.activeSelf; i++)
            Host.Frame();
        Assert.False(game.gameObject.activeSelf);
        Assert.True(Scene.Room.activeSelf);
        // Exact: the end moved by the minutes times 60 seconds.
        Assert.Equal(end - minutes * 60, End);
        Assert.True(Scene.IsTimerInProgress());
        Host.Run(3.1f);
        Assert.False(Scene.IsTimerInProgress());
    }
}

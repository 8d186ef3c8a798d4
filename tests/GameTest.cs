using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game keeps static singletons: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example does, on PlayerPrefs of its own, and drives it frame by frame.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly string _prefs = Path.Combine(Path.GetTempPath(), $"prefs-{Guid.NewGuid():N}.json");

    protected static IProfile Profile => ServiceLocator.Instance.Profile;
    protected static ITimeController Timers => ServiceLocator.Instance.TimeController;
    protected static TutorialController Tutorial => ServiceLocator.Instance.TutorialController;
    protected static LocationController Location => ServiceLocator.Instance.LocationLoader.GetLocationController();
    protected static LocationScene Scene => Location.GetComponent<LocationScene>();
    protected static LocationCat[] Cats => Location.CatsContainer.GetComponentsInChildren<LocationCat>();
    protected static double Now => Timers.GetCurrentTime();

    protected static KingController King => Location.KingController;
    protected static GameObject Fish => King.FishContainer.GetChild(0).gameObject;
    protected static KingWorkTimer Timer => Timers.GetTimers().OfType<KingWorkTimer>().Single();

    protected static void ShowKing()
    {
        Location.ShowKing();
        Host.Frame();
    }

    protected static void Feed()
    {
        Drag(Fish, King.King);
    }

    /// <summary>The stretch of work is over: the timer fires.</summary>
    protected static void EndWork()
    {
        Timer.TimeEnd = Now;
        Host.Frame();
    }

    protected static void FeedTwice()
    {
        Feed();
        EndWork();
        Feed();
        EndWork();
    }

    /// <summary>
    /// Starts the game (new, or the saved one) and runs it for some seconds of game time.
    /// </summary>
    protected void StartGame(float seconds = 10f)
    {
        Host.Reset();
        Host.PrefsPath = _prefs;
        GameScenes.Register();
        Host.LoadScene("Main");
        Host.Run(seconds);
    }

    /// <summary>Starts a saved game at a tutorial step (each step up to it saved as started), the profile changed as given.</summary>
    protected void StartSaved(int step, Action change = null)
    {
        StartGame();
        for (int i = 0; i <= step; i++)
            PlayerPrefs.SetInt($"Tutorial Step {i}", 1);
        change?.Invoke();
        StartGame();
    }

    public void Dispose()
    {
        Assert.Empty(Host.Exceptions);
        Host.Reset();
        File.Delete(_prefs);
    }

    protected static int LitCrystals()
    {
        return Location.CrystalController.Crystals.Count(c => c.GetComponent<SpriteRenderer>().sprite == c.States[1]);
    }

    protected static string Shown(Component label)
    {
        return label.GetComponent<Text>().text;
    }

    /// <summary>
    /// The screen point under an object, as the camera sees it.
    /// </summary>
    protected static Vector3 ScreenPoint(GameObject target)
    {
        var camera = Camera.main;
        float unit = 2f * camera.orthographicSize / Screen.height;
        var offset = target.transform.position - camera.transform.position;
        return new Vector3(Screen.width / 2f + offset.x / unit, Screen.height / 2f + offset.y / unit, 0);
    }

    /// <summary>
    /// Mouse down on an object, the mouse moved over another, mouse up.
    /// </summary>
    protected static void Drag(GameObject from, GameObject to)
    {
        Host.SetMouse(ScreenPoint(from), true);
        Host.Mouse(from, "OnMouseDown");
        Host.Frame();
        Host.SetMouse(ScreenPoint(to), true);
        Host.Frame();
        Host.Mouse(to, "OnMouseEnter");
        Host.SetMouse(ScreenPoint(to), false);
        Host.Mouse(from, "OnMouseUp");
        Host.Mouse(to, "OnMouseExit");
        Host.Frame();
    }

    /// <summary>
    /// Seats the first two cats on the chairs and starts the search.
    /// </summary>
    protected static void StartSearch()
    {
        Drag(Cats[0].gameObject, Location.Chairs[0].gameObject);
        Drag(Cats[1].gameObject, Location.Chairs[1].gameObject);
        Location.StartSearching();
        Host.Frame();
    }

    /// <summary>
    /// Moves the search timer's end to now and lets it fire.
    /// </summary>
    protected static void EndSearch()
    {
        Location.GetWorkTimer().TimeEnd = Now;
        Host.Frame();
    }
}

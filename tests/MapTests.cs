/*
 * Exercises the world map: where a start lands, drag scrolling, and clicks that centre an area and
 * show its info pin. It also covers loading and leaving locations, the map part of the tutorial
 * and the builder's lookup from screen pixels to a location. Offset reads the map's current
 * displacement. PointOver turns the displacement that would centre a map point into the screen
 * point showing that map point at the current scroll, so AreaPoint can aim clicks at an area.
 * MoveMouse presses, moves and releases a frame apart, then waits two seconds; Pin reduces the
 * info pin to one comparable string.
 */
using System.Linq;
using System.Reflection;
using Spine.Unity;
using UnityEngine;
using Xunit;

public class MapTests : GameTest
{
    private static MapController Map => Object.FindObjectOfType<MapController>();
    /// <summary>
    /// Reads the private _displacement field by reflection, so it depends on that field keeping its
    /// name and Vector2 type.
    /// </summary>
    private static Vector2 Offset => (Vector2)typeof(MapController).GetField("_displacement", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Map);

    /// <summary>A start with the second location open in the saved game: the map.</summary>
    private void StartOnTheMap()
    {
        // A second start after unlocking location 1 lands on the map rather than in a location, as
        // the first test checks.
        StartGame();
        Profile.UnlockLocation(1);
        StartGame();
    }

    /// <summary>The screen point over the map's point that the displacement given would centre, as the map is scrolled now.</summary>
    private static Vector3 PointOver(Vector2 centred)
    {
        // The displacement gap is scaled by 900 across and 600 up and wrapped to the nearest turn,
        // then scaled by 1.6 about (540, 960). For x, a gap of 0.1 gives 90 and x = 684; a gap of
        // 0.9 gives 810, wraps to -90 and gives x = 396.
        float u = Wrap((centred.x - Offset.x) * 900f, 900f);
        float v = Wrap((centred.y - Offset.y) * 600f, 600f);
        var point = new Vector3(540f + u * 1.6f, 960f + v * 1.6f, 0);
        // Only x is checked to lie on screen.
        Assert.InRange(point.x, 0, Screen.width);
        return point;
    }

    private static Vector3 AreaPoint(int location) => PointOver(Map.CenterPositionOffsets[location]);

    /// <summary>
    /// Removes whole periods so the result lies between -size/2 and size/2: Wrap(1000, 900) is 100
    /// and Wrap(500, 900) is -400.
    /// </summary>
    private static float Wrap(float value, float size) => value - size * (float)System.Math.Round(value / size);

    private static void MoveMouse(Vector3 from, Vector3 to)
    {
        Host.SetMouse(from, true);
        Host.Frame();
        Host.SetMouse(to, true);
        Host.Frame();
        Host.SetMouse(to, false);
        Host.Run(2);
    }

    private static string Pin()
    {
        var pin = Map.InfoPin;
        // A pin that is inactive, or not at full scale, reads as hidden.
        if (!pin.gameObject.activeInHierarchy || pin.transform.localScale != Vector3.one)
            return "hidden";
        return $"{Shown(pin.LocationName)} {Shown(pin.CatsCountText)} {pin.KingCrownIcon.sprite.name}";
    }

    [Fact]
    public void StartShowsTheMapOfTheFurthestOpenLocationAndADragScrollsIt()
    {
        StartOnTheMap();
        Assert.Null(Location);
        Assert.True(Map.MapScene.activeSelf);
        Assert.False(Map.Space.activeSelf);

        var before = Offset;
        // Dragging 200 pixels right lowers the displacement's x by between 0.05 and 0.2 and leaves
        // y as it was.
        MoveMouse(new Vector3(540, 960, 0), new Vector3(740, 960, 0));
        Assert.InRange(before.x - Offset.x, 0.05f, 0.2f);
        Assert.Equal(before.y, Offset.y);
    }

    [Fact]
    public void ClickOnAnOpenLocationCentresItAndShowsItsPin()
    {
        StartGame();
        Tutorial.FinishTutorial();
        StartGame();
        Assert.False(ServiceLocator.Instance.SceneController.gameObject.activeSelf);
        Location.BackToMap();
        Host.Run(2);
        Assert.True(ServiceLocator.Instance.SceneController.gameObject.activeSelf);

        // Location 1 is still locked and the midpoint lies between the areas, so clicking either
        // leaves the pin hidden.
        var closed = AreaPoint(1);
        MoveMouse(closed, closed);
        var none = PointOver((Map.CenterPositionOffsets[0] + Map.CenterPositionOffsets[1]) / 2);
        MoveMouse(none, none);
        Assert.Equal("hidden", Pin());
        var first = AreaPoint(0);
        MoveMouse(first, first);
        Assert.Equal("Location 1 2/9 Crown Open", Pin());

        Profile.UnlockLocation(1);
        var second = AreaPoint(1);
        // A release 20 pixels from the press is not a click on the second area: the pin still
        // shows the first location.
        MoveMouse(second, second + new Vector3(20, 0, 0));
        Assert.Equal("Location 1 2/9 Crown Open", Pin());
        MoveMouse(second, second);
        // A click on the now unlocked second area selects it and scrolls it to within a pixel of
        // (540, 960).
        Assert.Equal("Location 2 2/9 Crown Closed", Pin());
        Assert.InRange((AreaPoint(1) - new Vector3(540, 960, 0)).magnitude, 0, 1);
    }

    [Fact]
    public void GoingToALocationLoadsItAndBackToMapUnloadsIt()
    {
        StartOnTheMap();
        var second = AreaPoint(1);
        MoveMouse(second, second);
        Map.GoToLocation();
        Host.Run(3);
        Assert.False(Map.MapScene.activeSelf);
        Assert.Equal("hidden", Pin());
        Assert.Equal(1, ServiceLocator.Instance.LocationLoader.GetLocationId());
        Assert.Equal("Location 2", Shown(Location.Screens.LocationName));
        Assert.False(Scene.Navigation.transform.GetChild(1).gameObject.activeSelf);
        // The loaded cats use the skeletons of the first two entries in location 1's cat list, in
        // order.
        var cats = ServiceLocator.Instance.ResourceLoader.GetLocation(1).CatsList.Take(2).Select(c => c.CatSkeleton);
        Assert.Equal(cats, Cats.Select(c => c.GetComponent<SkeletonAnimation>().skeletonDataAsset));

        Location.BackToMap();
        Host.Run(2);
        Assert.Null(Object.FindObjectOfType<LocationController>());
        Assert.True(Map.MapScene.activeSelf);

        var first = AreaPoint(0);
        MoveMouse(first, first);
        Map.GoToLocation();
        Host.Run(3);
        Assert.Equal("Location 1", Shown(Location.Screens.LocationName));
        Assert.Equal("King 1", Shown(Location.KingController.KingName));
    }

    [Fact]
    public void TutorialCentresTheNewLocationAndEndsWithItsFirstSearch()
    {
        StartSaved(17);
        Profile.UnlockLocation(1);
        Location.BackToMap();
        Host.Run(2);
        Assert.Equal("Location 2 2/9 Crown Closed", Pin());
        Assert.InRange((AreaPoint(1) - new Vector3(540, 960, 0)).magnitude, 0, 1);
        Assert.Equal("Tutorial: Visit the area.", GameScenes.Screen().Last());

        Map.GoToLocation();
        Host.Run(3);
        Assert.Equal(1, ServiceLocator.Instance.LocationLoader.GetLocationId());
        Assert.Equal("Tutorial: Find more cats to progress to the next area!", GameScenes.Screen().Last());

        StartSearch();
        Host.Run(1);
        // The first search in the new location finishes the tutorial, and the tutorial line leaves
        // the screen.
        Assert.True(Tutorial.IsTutorialFinished);
        Assert.Single(GameScenes.Screen());
    }

    [Fact]
    public void LocationByPixelsFollowsTheAreasTheScrollAndTheWrap()
    {
        StartOnTheMap();
        var builder = Map.Builder;
        var centre = Map.CenterPositionOffsets;
        // Arguments are screen x and y and the displacement; the result is the location index, or
        // -1 off every area.
        Assert.Equal(0, builder.GetLocationByPixels(540, 960, centre[0]));
        Assert.Equal(1, builder.GetLocationByPixels(540, 960, centre[1]));
        Assert.Equal(-1, builder.GetLocationByPixels(540, 960, (centre[0] + centre[1]) / 2));
        // Off the centre: the second area seen left of and below the first; the first seen through the bottom edge.
        Assert.Equal(1, builder.GetLocationByPixels(199, 720, centre[0]));
        Assert.Equal(0, builder.GetLocationByPixels(540, 0, centre[0]));
        // Scrolled whole turns either way: wrapped around.
        Assert.Equal(0, builder.GetLocationByPixels(540, 960, centre[0] - new Vector2(1, 1)));
        Assert.Equal(1, builder.GetLocationByPixels(540, 960, centre[1] + new Vector2(2, 1)));
    }
}

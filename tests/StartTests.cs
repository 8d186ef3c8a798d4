/*
 * Checks a first start: location 0 with two cats, the audio and ad log lines and the screen lines.
 * A second start must then keep the added coins and the saved search timer, and show the tutorial
 * in the current UI culture.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void NewGameGoesIntoTheFirstLocationAndASecondStartKeepsTheSavedGame()
    {
        var console = Console.Out;
        var log = new StringWriter();
        // Console output is captured only around the start and is restored in the finally block.
        Console.SetOut(log);
        try
        {
            StartGame();
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("Audio: Main plays", log.ToString());
        Assert.Contains("Ads: banner hidden", log.ToString());
        Assert.Equal(new[] { "Coins: 300  Milk: 15", "Tutorial: Move two cats to the chairs" }, GameScenes.Screen());
        Assert.Equal(0, ServiceLocator.Instance.LocationLoader.GetLocationId());
        Assert.Equal(2, Cats.Length);

        Profile.AddMoney(50);
        var search = Timers.CreateTimer<CatsWorkTimer>(600, 1, new[] { 2, 3 });
        Profile.SaveTimers();
        var culture = CultureInfo.CurrentUICulture;
        // The restart runs under ru-RU, so the tutorial line comes out in Russian; the previous
        // culture is restored whatever happens.
        CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
        try
        {
            StartGame();
            Assert.Equal(new[] { "Coins: 350  Milk: 15", "Tutorial: Перемести двух котов на стулья." }, GameScenes.Screen());
        }
        finally
        {
            CultureInfo.CurrentUICulture = culture;
        }
        Assert.Equal(search.TimeEnd, Timers.GetTimers().OfType<CatsWorkTimer>().Single().TimeEnd);
    }
}

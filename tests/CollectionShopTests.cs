/*
 * Drives the collection screen and the furniture shop of a started or saved game, checking what
 * they show and how buying or choosing furniture changes the profile, the location's table and
 * chair sprites and the tutorial step. Each test builds its game through GameTest's StartGame or
 * StartSaved, calls the screens' methods directly and then advances with Host.Frame or Host.Run,
 * so the game's updates run before the checks. Because the prefs file is kept across restarts,
 * anything bought survives a later StartGame.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CollectionShopTests : GameTest
{
    /// <summary>
    /// Looked up through the ServiceLocator on each use rather than kept, so it follows whatever
    /// the locator holds after each restart.
    /// </summary>
    private static ShopScreen Shop => ServiceLocator.Instance.SceneController.ShopScreen;

    /// <summary>
    /// Starts a saved game at a tutorial step, after the tutorial's first searches found cat 3 and ten more of cat 2.
    /// </summary>
    private void StartAtStep(int step)
    {
        // The changes run in the first game, after the tutorial steps are marked, so the second
        // StartGame loads them from the saved prefs.
        StartSaved(step, () =>
        {
            // Cat index 2 shows as "Cat 1-3"; adding ten to index 1 gives the "x11" the collection
            // test expects, so that cat already has one.
            Profile.UnlockCat(0, 2);
            Profile.AddCats(0, 1, 10);
        });
    }

    /// <summary>
    /// The table and the first chair the location shows.
    /// </summary>
    private static string[] Furniture()
    {
        // Sprite names are what the checks compare: a furniture set shows up as its table and
        // chair sprites, for example "Oak Table 0" and "Oak Chair".
        return new[] { Scene.Table.sprite.name, Location.Chairs[0].GetComponent<SpriteRenderer>().sprite.name };
    }

    [Fact]
    public void CollectionListsTheFoundCatsAndClosingItLeadsTheTutorialToTheShop()
    {
        // Step 8 is the one at which opening the collection moves the tutorial on, here to 9.
        StartAtStep(8);
        Location.ShowCollection();
        Host.Frame();

        var collection = Location.CollectionScreen;
        Assert.True(collection.gameObject.activeSelf);
        Assert.Equal(9, Tutorial.CurrentStep());
        // One tuple per slot: shown name, shown count, portrait sprite name or null while the
        // portrait is hidden, and whether the lock is shown.
        var entries = Enumerable.Range(0, 9).Select(i => (
            Shown(collection.Names[i]),
            Shown(collection.Counts[i]),
            collection.Portraits[i].gameObject.activeSelf ? collection.Portraits[i].sprite.name : null,
            collection.Locks[i].activeSelf));
        // Three found cats, then six slots still locked: a "???" name, an empty count and no
        // portrait.
        var expected = new[] { ("Cat 1-1", "x1", "Cat 1-1 Portrait", false), ("Cat 1-2", "x11", "Cat 1-2 Portrait", false), ("Cat 1-3", "x1", "Cat 1-3 Portrait", false) }
            .Concat(Enumerable.Repeat(("???", "", (string)null, true), 6));
        Assert.Equal(expected, entries);

        collection.Close();
        // A second of game time lets closing finish before the step is checked; at step 10 the
        // fourth navigation child and its first child must both be shown.
        Host.Run(1f);
        Assert.False(collection.gameObject.activeSelf);
        Assert.Equal(10, Tutorial.CurrentStep());
        var shopButton = Scene.Navigation.transform.GetChild(3);
        Assert.True(shopButton.gameObject.activeSelf);
        Assert.True(shopButton.GetChild(0).gameObject.activeSelf);
        Assert.Contains("Tutorial: You can buy furniture with milk", GameScenes.Screen());
    }

    [Fact]
    public void BuyingATableTakesItsMilkAndFurnishesTheLocationForGood()
    {
        StartAtStep(10);
        Assert.Equal(new[] { "Default Table 0", "Default Chair" }, Furniture());
        Shop.Open();
        Host.Run(0.2f);

        Assert.Equal(11, Tutorial.CurrentStep());
        // The middle shop button is scaled above 1 once the tutorial reaches step 11.
        Assert.True(Shop.Buttons[1].transform.localScale.x > 1f);
        Assert.Equal(new[] { "Simple table 0", "Oak table 1", "Royal table 25" }, Enumerable.Range(0, 3).Select(i => $"{Shown(Shop.Names[i])} {Shown(Shop.Prices[i])}"));
        Assert.Equal(new[] { true, false, false }, Shop.OwnedMarks.Select(mark => mark.activeSelf));
        Assert.Equal(new[] { true, false, false }, Shop.InUseMarks.Select(mark => mark.activeSelf));

        // Premium currency starts at 15 and the oak table costs 1, so 14 is left; the set switches
        // to "Oak" at once.
        Shop.Buy(1);
        Assert.Equal(14, Profile.CurrentPremiumCurrency());
        Assert.True(Profile.IsFurnitureOpened(1));
        Assert.Equal("Oak", Profile.GetCurrentFurnitureSet());
        Assert.Equal(new[] { "Oak Table 0", "Oak Chair" }, Furniture());
        Assert.Equal(new[] { true, true, false }, Shop.OwnedMarks.Select(mark => mark.activeSelf));
        Assert.Equal(new[] { false, true, false }, Shop.InUseMarks.Select(mark => mark.activeSelf));

        Shop.Close();
        Host.Run(1f);
        Assert.False(Shop.gameObject.activeSelf);
        Assert.Equal(12, Tutorial.CurrentStep());
        Assert.Contains("Tutorial: We will find the King by encountering all 9 Tribes", GameScenes.Screen());

        // A restart reads the set from the prefs file, so the oak furniture stays.
        StartGame();
        Assert.Equal(new[] { "Oak Table 0", "Oak Chair" }, Furniture());
    }

    [Fact]
    public void TooLittleMilkBuysNothingAndAnOwnedTableIsChosenWithoutPaying()
    {
        StartGame();
        Profile.UnlockFurniture(1);
        Shop.Open();

        // The royal table costs 25 against 15 in hand, so nothing is paid, unlocked or changed.
        Shop.Buy(2);
        Assert.Equal(15, Profile.CurrentPremiumCurrency());
        Assert.False(Profile.IsFurnitureOpened(2));
        Assert.Equal("Default", Profile.GetCurrentFurnitureSet());
        Assert.Equal(new[] { "Default Table 0", "Default Chair" }, Furniture());

        // Furniture already unlocked is chosen without paying: the currency stays at 15.
        Shop.Buy(1);
        Assert.Equal(15, Profile.CurrentPremiumCurrency());
        Assert.Equal("Oak", Profile.GetCurrentFurnitureSet());
        Assert.Equal(new[] { "Oak Table 0", "Oak Chair" }, Furniture());
        Shop.Close();

        // Feeding the King twice in a saved game at step 16 opens location 1; buying back the
        // default table then changes the table but leaves that location's background.
        StartSaved(16);
        Profile.AddFood(2);
        ShowKing();
        FeedTwice();
        Assert.True(Profile.IsLocationOpened(1));
        King.CloseReward();
        Shop.Open();
        Shop.Buy(0);
        Assert.Equal(new[] { "Default Table 0", "Location 1 Background" }, new[] { Scene.Table.sprite.name, Scene.Background.sprite.name });
    }
}

/*
 * Exercises the King's window: showing and hiding it, feeding him by dragging fish, his work timer
 * and progress display, the gifts he gives after two feedings, his items and slide-out menu, and
 * the tutorial steps around him. Feed drags the first fish in FishContainer onto the King, EndWork
 * moves KingWorkTimer's end to now and runs one frame, and StartGame restarts from what
 * PlayerPrefs saved, so tests can check that the timer and tutorial survive a restart. Fish counts
 * are set with AddFood before feeding, since each feeding takes one.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class KingTests : GameTest
{
    [Fact]
    public void KingsWindowShowsHisNameStateAndFishAndHideKingLeavesIt()
    {
        StartGame();
        Profile.AddFood(3);
        // While the King is shown the room is hidden; with no king item opened the items menu
        // button stays hidden, unlike the item test, where opening one shows it.
        ShowKing();
        var room = Scene.Room;
        Assert.True(King.gameObject.activeSelf);
        Assert.False(room.activeSelf);
        Assert.Equal(("King 1", "hungry", "3"), (Shown(King.KingName), Shown(King.KingState), King.CurrentFish.text));
        Assert.False(King.ItemsMenuButton.activeSelf);
        Assert.True(UIFinger.Instance.gameObject.activeSelf);

        Location.Screens.HideKing();
        Assert.False(King.gameObject.activeSelf);
        Assert.True(room.activeSelf);
        Assert.False(UIFinger.Instance.gameObject.activeSelf);
    }

    [Fact]
    public void DraggingAFishOntoTheHungryKingFeedsHim()
    {
        StartGame();
        ShowKing();
        Assert.True(King.HungryBubble.activeSelf);
        Assert.Equal("hungry", Shown(King.KingState));

        // With no fish, a feeding only opens the "Not enough fish" popup and leaves the count of
        // feedings at 0.
        Feed();
        Assert.True(PopupController.Instance.Popup.activeSelf);
        Assert.Equal("Not enough fish", Shown(PopupController.Instance.Message));
        Assert.Equal((0, "hungry"), (Timer.FedTimes, Shown(King.KingState)));

        Profile.AddFood(2);
        Feed();
        // Two fish less one eaten leaves 1, shown as "1"; the King turns busy and the hungry
        // bubble goes.
        Assert.Equal((1, "1", 1), (Profile.CurrentFood(), King.CurrentFish.text, Timer.FedTimes));
        Assert.Equal("busy", Shown(King.KingState));
        Assert.False(King.HungryBubble.activeSelf);
        // A stretch of work lasts 5 seconds; either text is accepted because time passes and the
        // display may already round down.
        Assert.Contains(King.KingProgressText.text, new[] { "00:05", "00:04" });
        // Moving both ends 2.5 seconds back leaves 2.5 seconds, shown as "00:02"; the fill is
        // checked in a range, not as an exact value.
        Timer.TimeStart -= 2.5;
        Timer.TimeEnd -= 2.5;
        Host.Frame();
        Assert.Equal("00:02", King.KingProgressText.text);
        Assert.InRange(King.KingProgress.fillAmount, 0.65f, 0.75f);

        // A fish dragged while he is busy is not eaten: food stays 1 and the feedings stay 1.
        Feed();
        Assert.Equal((1, 1), (Profile.CurrentFood(), Timer.FedTimes));

        // Once work ends, the next feeding takes the last fish: food 0, feedings 2.
        EndWork();
        Feed();
        Host.Frame();
        Assert.Equal((0, 2), (Profile.CurrentFood(), Timer.FedTimes));
        Assert.InRange(King.KingProgress.fillAmount, 0.49f, 0.5f);
    }

    [Fact]
    public void FedTwiceAndDoneTheKingGivesAGift()
    {
        StartGame();
        Profile.AddFood(2);
        ShowKing();
        Feed();
        EndWork();
        Feed();
        // The gift comes when the second stretch of work ends, not with the second feeding.
        Assert.False(King.RewardPanel.activeSelf);
        EndWork();

        Assert.True(King.RewardPanel.activeSelf);

        King.CloseReward();
        Host.Frame();
        Assert.False(King.RewardPanel.activeSelf);
        // Closing the gift starts the cycle over: feedings back to 0 and the King hungry again.
        Assert.Equal((0, "hungry"), (Timer.FedTimes, Shown(King.KingState)));
    }

    [Fact]
    public void ToggleItemHidesAndShowsAnItemAndToggleMenuSlidesTheMenu()
    {
        StartSaved(0, () => Profile.OpenKingItem(0, 2));
        ShowKing();
        // The item's mark is the icon's first child; ToggleItem flips the item object, this mark
        // and the profile's active flag together.
        var mark = King.KingItemIcons[2].transform.GetChild(0).gameObject;
        Assert.True(King.ItemsMenuButton.activeSelf);
        Assert.True(King.KingItemIcons[2].activeSelf);
        Assert.False(King.KingItemIcons[3].activeSelf);
        Assert.False(King.KingItemGameObjects[2].activeSelf);
        Assert.False(mark.activeSelf);

        King.ToggleItem(2);
        Assert.True(King.KingItemGameObjects[2].activeSelf);
        Assert.True(mark.activeSelf);
        Assert.True(Profile.IsKingItemActive(0, 2));
        King.ToggleItem(2);
        Assert.False(King.KingItemGameObjects[2].activeSelf);
        Assert.False(mark.activeSelf);
        Assert.False(Profile.IsKingItemActive(0, 2));

        var menu = (RectTransform)King.ItemsMenu.transform;
        float y = menu.anchoredPosition.y;
        var fish = King.FishContainer.position;
        King.ToggleMenu();
        // Sliding takes under 1.1 seconds; the menu rises 200 and the fish move by Constants.Up,
        // and a second toggle brings both back.
        Host.Run(1.1f);
        Assert.Equal((y + 200, fish + Constants.Up), (menu.anchoredPosition.y, King.FishContainer.position));
        King.ToggleMenu();
        Host.Run(1.1f);
        Assert.Equal((y, fish), (menu.anchoredPosition.y, King.FishContainer.position));
    }

    [Fact]
    public void TutorialKingStepsShowInTurnAndHisGiftOpensTheNextLocation()
    {
        // With cats 2 to 7 unlocked and the location at 100 percent, the next search finds the
        // King.
        StartSaved(12, () =>
        {
            for (int cat = 2; cat < 8; cat++)
                Profile.UnlockCat(0, cat);
            Profile.SetLocationPercent(0, 100);
        });
        StartSearch();
        EndSearch();
        Location.TakeReward();
        var rewards = Location.GetComponent<RewardController>();
        rewards.NextSlide();
        rewards.NextSlide();
        Host.Frame();
        Assert.Contains("Tutorial: We found the King!", GameScenes.Screen());

        ShowKing();
        Assert.Contains("Tutorial: Cats will now find fish for the King. Feed him!", GameScenes.Screen());
        Assert.True(UIFinger.Instance.gameObject.activeSelf);
        Feed();
        Host.Run(1);
        Assert.False(UIFinger.Instance.gameObject.activeSelf);
        EndWork();
        Feed();
        StartGame(); // the feeding step is done: a restart goes on from the next step
        ShowKing();
        EndWork();
        // The first gift is 8 bottles of milk: 15 premium currency plus 8 makes 23.
        Assert.Equal("8 Bottles of milk", Shown(King.RewardNameText));
        Assert.Equal(23, Profile.CurrentPremiumCurrency());
        Assert.Contains("Tutorial: A full King will give you presents! Take your gift.", GameScenes.Screen());

        King.CloseReward();
        Host.Frame();
        Assert.Contains("Tutorial: Feed king more.", GameScenes.Screen());
        // The second gift opens location index 1, shown as "Location 2"; its timer spans 1800
        // while its end is only about 900 ahead of now, checked in a range to allow for elapsed
        // time.
        FeedTwice();
        Assert.True(Profile.IsLocationOpened(1));
        Assert.Equal("New Location : Location 2", Shown(King.RewardNameText));
        Assert.Equal("Location 2 Picture", King.RewardImage.sprite.name);
        Assert.Equal(1800, Timer.RealEnd - Timer.RealStart);
        Assert.InRange(Timer.TimeEnd - Now, 899, 900);

        King.CloseReward();
        Host.Frame();
        Assert.False(King.gameObject.activeSelf);
        Assert.Contains("Tutorial: King of each area can open one new place! Visit it.", GameScenes.Screen());

        // A location is opened by this King only once: later gifts give something else, and the
        // span stays 1800.
        Profile.AddFood(2);
        ShowKing();
        EndWork();
        FeedTwice();
        Assert.DoesNotContain("New Location", Shown(King.RewardNameText));
        Assert.Equal(1800, Timer.RealEnd - Timer.RealStart);
    }

    [Fact]
    public void GiftsOpenTheLastClosedItemThenGiveCoinsOrMilk()
    {
        StartSaved(0, () =>
        {
            for (int item = 1; item < 5; item++)
                Profile.OpenKingItem(0, item);
        });
        // At most ten gifts of two feedings each need 20 fish.
        Profile.AddFood(20);
        ShowKing();
        // Items 1 to 4 are already open, so gifts go on until item 0 opens or ten gifts are given.
        for (int gift = 0; gift < 10 && !Profile.IsKingItemOpened(0, 0); gift++)
        {
            FeedTwice();
            King.CloseReward();
        }
        // A newly opened item is shown on the King at once and named in the gift window.
        Assert.True(King.KingItemGameObjects[0].activeSelf);
        Assert.Equal("Item 1", Shown(King.RewardNameText));
        King.ToggleItem(0);
        Assert.False(King.KingItemGameObjects[0].activeSelf);
        Assert.False(Profile.IsKingItemActive(0, 0));

        // With every item open a gift raises coins or milk, so their sum must grow.
        int before = Profile.CurrentMoney() + Profile.CurrentPremiumCurrency();
        FeedTwice();
        Assert.True(Profile.CurrentMoney() + Profile.CurrentPremiumCurrency() > before);
        Assert.Matches("Coins|milk", Shown(King.RewardNameText));
    }

    [Fact]
    public void FishDroppedOffTheKingFeedsNothingAndHisSavedTimerKeepsItsCount()
    {
        StartGame();
        Profile.AddFood(2);
        ShowKing();
        // Leaving the King before letting go drops the fish off him: Drag sends OnMouseUp before
        // OnMouseExit, and here the order is reversed.
        Host.Mouse(Fish, "OnMouseDown");
        Host.Mouse(King.King, "OnMouseEnter");
        Host.Mouse(King.King, "OnMouseExit");
        Host.Mouse(Fish, "OnMouseUp");
        Assert.Equal((2, 0), (Profile.CurrentFood(), Timer.FedTimes));

        // After one feeding the saved timer comes back with one feeding and a span of 10.0.
        Feed();
        StartGame();
        ShowKing();
        Assert.Equal((1, 10.0), (Timer.FedTimes, Timer.RealEnd - Timer.RealStart));
        Assert.Equal("busy", Shown(King.KingState));
        Assert.True(King.KingProgressText.gameObject.activeSelf);
        EndWork();
        Feed();
        Assert.Equal(2, Timer.FedTimes);
        // The second feeding starts a stretch that ends about 5 seconds from now.
        Assert.InRange(Timer.TimeEnd - Now, 4.9, 5);
    }
}

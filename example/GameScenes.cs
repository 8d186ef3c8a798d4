/*
 * Builds what the Unity editor would hold: the Main and Location scenes and the game's assets
 * (locations, cats, kings, minigames, map type, tables and chairs), in their plainest form.
 * Every sprite and texture is a blank placeholder; names are placeholders too.
 */
using System;
using System.Collections.Generic;
using Minigame.Bugs;
using Minigame.Connect;
using Minigame.Scratch;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public static class GameScenes
{
    /// <summary>Size of the world map textures; metainfo.bytes holds one byte per 3 by 3 pixels.</summary>
    public const int MapWidth = 900;
    /// <summary>
    /// Both map textures in BuildMap use these sizes; at one byte per 3 by 3 pixels, a 900 by 600
    /// map comes to 300 by 200 cells, so 60,000 bytes.
    /// </summary>
    public const int MapHeight = 600;

    /// <summary>
    /// These three prefabs are filled by BuildAssets and handed to RewardController in
    /// BuildLocation, so the assets must be built before the Location scene or those reward slots
    /// stay null.
    /// </summary>
    private static NewCatSlide _newCatSlide;
    private static NewCatSlide _oldCatSlide;
    private static ResourceSlide _resourceSlide;

    /// <summary>Makes the assets and registers the Main and Location scenes with the host.</summary>
    public static void Register()
    {
        // BuildAssets is given to Host.Build ahead of the scene registrations; BuildLocation reads
        // the slide prefabs it stores in the static fields.
        Host.Build(BuildAssets);
        Host.RegisterScene("Main", BuildMain);
        Host.RegisterScene("Location", BuildLocation);
    }

    /// <summary>The topbar and the tutorial texts on screen.</summary>
    public static IEnumerable<string> Screen()
    {
        // The topbar is reached through the service locator, not found in the scene, and its label
        // texts are copied as they stand: labels reading 120 and 5 give "Coins: 120  Milk: 5".
        var topbar = ServiceLocator.Instance.SceneController;
        yield return $"Coins: {topbar.MoneyText.text}  Milk: {topbar.PremiumText.text}";
        var tutorial = UnityEngine.Object.FindObjectOfType<LocationTutorial>();
        // FindObjectOfType returns null when no LocationTutorial exists, and the ?. then makes
        // both entries null, which the check below skips; inactive texts are skipped too, so only
        // tutorial lines that are on screen are yielded.
        foreach (var text in new[] { tutorial?.TextUp, tutorial?.TextDown })
        {
            if (text != null && text.gameObject.activeInHierarchy)
                yield return $"Tutorial: {text.GetComponent<Text>().text}";
        }
        // The world map's tutorial line comes after the location ones, and only while its message
        // object is active in the hierarchy.
        var map = UnityEngine.Object.FindObjectOfType<MapController>();
        if (map != null && map.TutorialMessage.activeInHierarchy)
            yield return $"Tutorial: {map.TutorialMessageText.GetComponent<Text>().text}";
    }

    /// <summary>
    /// Builds the Main scene: camera, service objects, a canvas with topbar, shop, settings, popups
    /// and fingers, then the world map. The camera sits at z -10, so objects at z 0 are in front of
    /// it.
    /// </summary>
    private static void BuildMain()
    {
        var camera = Go("Main Camera", null, typeof(Camera));
        camera.transform.localPosition = new Vector3(0, 0, -10);
        Go("Services", null, typeof(ServiceLocator), typeof(AdsController));
        Go("Tutorial", null, typeof(TutorialController));

        var canvas = Ui("Canvas", null).transform;
        // Each of the topbar's screen references is set here on its SceneController; Screen()
        // reads MoneyText and PremiumText through the service locator's SceneController.
        var topbar = Ui("Topbar", canvas, typeof(SceneController)).GetComponent<SceneController>();
        topbar.MoneyText = Label("Coins", topbar.transform);
        topbar.PremiumText = Label("Milk", topbar.transform);
        topbar.Settings = Ui("Settings", canvas, typeof(SettingsScreen)).GetComponent<SettingsScreen>();
        topbar.ShopInApp = Ui("In-app Shop", canvas, typeof(InappScreen)).GetComponent<InappScreen>();
        // BuildShop returns the shop already hidden.
        topbar.ShopScreen = BuildShop(canvas);

        var popups = Ui("Popups", canvas, typeof(PopupController)).GetComponent<PopupController>();
        // The popup box starts hidden and the Message label is made inside it, so the message
        // shows only when the popup does.
        popups.Popup = Hidden(Ui("Popup", popups.transform));
        popups.Message = LocalLabel("Message", popups.Popup.transform);

        var uiFinger = Ui("UI Finger", canvas, typeof(Image), typeof(UIFinger)).GetComponent<UIFinger>();
        uiFinger.FishPosition = new Vector3(-300, -700, 0);
        uiFinger.KingPosition = new Vector3(0, 100, 0);
        // The world-space Finger is left active so that its Awake runs, which records
        // Finger.Instance and then hides the object itself; global:: picks the Finger class in the
        // global namespace.
        Go("Finger", null, typeof(SpriteRenderer), typeof(global::Finger));

        // The map comes last, after the camera and services exist.
        BuildMap();
    }

    /// <summary>
    /// Makes one row per table with name, price, icon, owned mark and in-use mark; every array is
    /// filled at the same index i, so entry i of each array belongs to the same table.
    /// </summary>
    private static ShopScreen BuildShop(Transform canvas)
    {
        var shop = Ui("Shop", canvas, typeof(ShopScreen)).GetComponent<ShopScreen>();
        // Three rows, as many as the furniture list in BuildAssets has entries.
        const int tables = 3;
        shop.Names = new LocalText[tables];
        shop.Prices = new Text[tables];
        shop.Icons = new Image[tables];
        shop.OwnedMarks = new GameObject[tables];
        shop.InUseMarks = new GameObject[tables];
        shop.Buttons = new GameObject[tables];
        for (int i = 0; i < tables; i++)
        {
            var row = Ui($"Table {i}", shop.transform).transform;
            shop.Buttons[i] = row.gameObject;
            shop.Names[i] = LocalLabel("Name", row);
            shop.Prices[i] = Label("Price", row);
            shop.Icons[i] = Picture("Icon", row);
            shop.OwnedMarks[i] = Ui("Owned", row);
            shop.InUseMarks[i] = Ui("In Use", row);
        }
        // Hidden returns the GameObject, so the ShopScreen component is fetched again to return
        // it; the shop starts closed.
        return Hidden(shop.gameObject).GetComponent<ShopScreen>();
    }

    /// <summary>
    /// Builds the world map: a MapBuilder with two textures and one material shared with
    /// MapController, the map scene with a space backdrop, the centring offsets, an info pin and a
    /// tutorial message.
    /// </summary>
    private static void BuildMap()
    {
        var world = new Material("World Curve");
        var map = Go("Map", null, typeof(MapBuilder), typeof(MapController));
        var builder = map.GetComponent<MapBuilder>();
        builder.Map = new[] { new Texture2D(MapWidth, MapHeight) { name = "Map 1" }, new Texture2D(MapWidth, MapHeight) { name = "Map 2" } };
        builder.WorldMaterial = world;

        var controller = map.GetComponent<MapController>();
        // The same Material instance goes to builder and controller, so a change made through one
        // is seen through the other.
        controller.WorldCurveShader = world;
        controller.Builder = builder;
        controller.MapScene = Go("Map Scene", map.transform);
        controller.Space = Go("Space", map.transform, typeof(SpriteRenderer));
        controller.Space.GetComponent<SpriteRenderer>().sprite = new Sprite("Space", 20, 20);
        // Offsets that bring the centre of each location's area (pixels 783,450 and 570,300) to the screen's centre;
        // the first one's is where a new game zooms in (MapController.Start: -0.38, -0.5, a whole turn off).
        controller.CenterPositionOffsets = new[] { new Vector2(0.62f, 0.5f), new Vector2(0.25f + 120f / MapWidth, 0.25f) };

        // The pin is a child of MapScene, so it is inactive whenever the map scene is, and it also
        // starts inactive itself.
        var pin = Ui("Info Pin", controller.MapScene.transform, typeof(InfoPin)).GetComponent<InfoPin>();
        pin.LocationName = LocalLabel("Name", pin.transform);
        pin.CatsCountText = Label("Cats", pin.transform);
        pin.KingCrownIcon = Picture("Crown", pin.transform);
        // Index 0 is the closed crown and 1 the open one.
        pin.CrownSprites = new[] { new Sprite("Crown Closed"), new Sprite("Crown Open") };
        controller.InfoPin = Hidden(pin.gameObject).GetComponent<InfoPin>();

        // The message starts hidden; Screen() yields its text only once it is active.
        controller.TutorialMessage = Hidden(Ui("Map Tutorial", controller.MapScene.transform));
        controller.TutorialMessageText = LocalLabel("Text", controller.TutorialMessage.transform);
    }

    /// <summary>
    /// Builds the Location scene on one root that carries LocationController, LocationScene,
    /// RewardController and LocationTutorial, so each is fetched from the root and wired to the
    /// others; the king window, screens, collection and reward panel are made under the same root.
    /// </summary>
    private static void BuildLocation()
    {
        var root = Go("Location", null, typeof(LocationController), typeof(LocationScene), typeof(RewardController), typeof(LocationTutorial));
        var controller = root.GetComponent<LocationController>();
        var scene = root.GetComponent<LocationScene>();

        var room = Go("Room", root.transform);
        scene.Room = room;
        scene.Background = Art("Background", room.transform, Vector3.zero);
        // The table sits 1.5 units up, and its shadow is a child at its origin, so the shadow
        // moves with it.
        scene.Table = Art("Table", room.transform, new Vector3(0, 1.5f, 0));
        scene.TableShadow = Art("Table Shadow", scene.Table.transform, Vector3.zero);
        controller.Chairs = new LocationChair[2];
        scene.ChairShadows = new SpriteRenderer[2];
        // Two chairs: i == 0 gives the left one at x -1.5, i == 1 the right one at x 1.5, both at
        // y 1. Each gets a back-reference to the controller and a shadow as its child.
        for (int i = 0; i < 2; i++)
        {
            var chair = Go($"Chair {i}", room.transform, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(LocationChair));
            chair.transform.localPosition = new Vector3(i == 0 ? -1.5f : 1.5f, 1f, 0);
            controller.Chairs[i] = chair.GetComponent<LocationChair>();
            controller.Chairs[i].Controller = controller;
            scene.ChairShadows[i] = Art("Chair Shadow", chair.transform, Vector3.zero);
        }
        controller.CatsContainer = Go("Cats", room.transform).transform;

        var crystals = Go("Crystals", room.transform, typeof(CrystalController)).GetComponent<CrystalController>();
        crystals.Crystals = new Crystal[5];
        controller.Crystals = new GameObject[5];
        // Five crystals spaced 0.6 apart: x = -1.2 + 0.6 * i gives -1.2, -0.6, 0, 0.6 and 1.2, all
        // at y 3.5. The same objects go into CrystalController.Crystals as components and into
        // LocationController.Crystals as GameObjects.
        for (int i = 0; i < 5; i++)
        {
            var crystal = Go($"Crystal {i}", crystals.transform, typeof(SpriteRenderer), typeof(Crystal));
            crystal.transform.localPosition = new Vector3(-1.2f + 0.6f * i, 3.5f, 0);
            crystals.Crystals[i] = crystal.GetComponent<Crystal>();
            // Each crystal gets its own two-sprite array, the off sprite at index 0 and the on
            // sprite at 1.
            crystals.Crystals[i].States = new[] { new Sprite("Crystal Off"), new Sprite("Crystal On") };
            controller.Crystals[i] = crystal;
        }
        controller.CrystalController = crystals;

        var tutorial = root.GetComponent<LocationTutorial>();
        scene.StartButton = Ui("Start Button", room.transform);
        scene.TakeButton = Ui("Take Button", room.transform);
        scene.SearchPanel = Ui("Search Panel", room.transform);
        scene.TimerText = Label("Countdown", scene.SearchPanel.transform);
        // Four cards, as many as the minigames BuildAssets gives every location.
        scene.MinigameCards = new MinigameCard[4];
        for (int i = 0; i < 4; i++)
        {
            var card = Ui($"Minigame {i}", scene.SearchPanel.transform, typeof(Button), typeof(MinigameCard)).GetComponent<MinigameCard>();
            card.MinigameIcon = Picture("Icon", card.transform);
            card.NameText = LocalLabel("Name", card.transform);
            card.RewardText = Label("Reward", card.transform);
            card.CostText = Label("Cost", card.transform);
            scene.MinigameCards[i] = card;
        }
        // The skip button is a child of the search panel, so it shows only while the panel is
        // active.
        tutorial.SkipBreedingButton = Ui("Skip Button", scene.SearchPanel.transform);

        scene.Navigation = Ui("Navigation", root.transform);
        // The inner Ui call makes the button under Navigation and the outer one adds a hidden
        // Accent child to it; these buttons are reached only through the hierarchy.
        foreach (var button in new[] { "Map", "King", "Collection", "Shop" })
        {
            Hidden(Ui("Accent", Ui(button, scene.Navigation.transform).transform));
        }
        scene.LocationProgress = Ui("Progress", root.transform);
        scene.ProgressText = Label("Found", scene.LocationProgress.transform);
        scene.MinigameInfoPanel = Hidden(Ui("Minigame Info", root.transform));
        scene.MinigameName = LocalLabel("Name", scene.MinigameInfoPanel.transform);
        scene.MinigameDescription = LocalLabel("Description", scene.MinigameInfoPanel.transform);
        scene.MinigameImage = Picture("Picture", scene.MinigameInfoPanel.transform);

        // BuildKing also sets controller.KingController, and the window it returns is already
        // hidden.
        scene.KingWindow = BuildKing(root.transform, controller);

        // LocationScreen gets a back-reference to the scene and is stored on the controller.
        var screens = Ui("Screens", root.transform, typeof(LocationScreen)).GetComponent<LocationScreen>();
        screens.Scene = scene;
        screens.LocationName = LocalLabel("Location Name", screens.transform);
        controller.Screens = screens;

        var collection = Ui("Collection", root.transform, typeof(CollectionScreen)).GetComponent<CollectionScreen>();
        // Nine entries, as many as each location's CatsList; CollectionScreen.Show indexes these
        // arrays by cat index, so they must be at least that long.
        collection.Portraits = new Image[9];
        collection.Names = new LocalText[9];
        collection.Counts = new Text[9];
        collection.Locks = new GameObject[9];
        for (int i = 0; i < 9; i++)
        {
            var entry = Ui($"Cat {i}", collection.transform).transform;
            collection.Portraits[i] = Picture("Portrait", entry);
            collection.Names[i] = LocalLabel("Name", entry);
            collection.Counts[i] = Label("Count", entry);
            collection.Locks[i] = Ui("Lock", entry);
        }
        // Stored hidden; CollectionScreen.Show activates it.
        controller.CollectionScreen = Hidden(collection.gameObject).GetComponent<CollectionScreen>();

        var rewards = root.GetComponent<RewardController>();
        var panel = Hidden(Ui("Rewards", root.transform));
        // Ui gives the container a RectTransform, which makes the cast on the next line valid; its
        // size is then set to 1080 by 1400.
        rewards.SlidesContainer = Ui("Slides", panel.transform).transform;
        ((RectTransform)rewards.SlidesContainer).sizeDelta = new Vector2(1080, 1400);
        // These three come from the static fields BuildAssets set; the same slide container is
        // also given to the location controller below.
        rewards.NewCatSlidePrefab = _newCatSlide;
        rewards.OldCatSlidePrefab = _oldCatSlide;
        rewards.ResourceSlidePrefab = _resourceSlide;
        rewards.TutorialObject = Ui("Reward Tutorial", panel.transform);
        rewards.TutorialText = Label("Text", rewards.TutorialObject.transform);
        controller.RewardSlideContainer = rewards.SlidesContainer;

        // The two tutorial boxes start hidden, one placed 700 units above the root's origin and
        // one 700 below; Screen() reads their texts only while active.
        tutorial.TutorialContainerUp = Hidden(Ui("Tutorial Up", root.transform));
        tutorial.TutorialContainerUp.transform.localPosition = new Vector3(0, 700, 0);
        tutorial.TextUp = LocalLabel("Text", tutorial.TutorialContainerUp.transform);
        tutorial.TutorialContainerDown = Hidden(Ui("Tutorial Down", root.transform));
        tutorial.TutorialContainerDown.transform.localPosition = new Vector3(0, -700, 0);
        tutorial.TextDown = LocalLabel("Text", tutorial.TutorialContainerDown.transform);
        tutorial.GrayScale = new Material("Gray Scale");
        // Art returns the renderer, so the fade's GameObject is hidden on the next line.
        tutorial.BlackFade = Art("Black Fade", root.transform, Vector3.zero);
        Hidden(tutorial.BlackFade.gameObject);
    }

    /// <summary>
    /// Builds the king window: backdrop, an animated king that catches food, a fish spawner, the UI
    /// texts and item menu, and a gift panel. It stores the KingController on the location
    /// controller and returns the window hidden.
    /// </summary>
    private static GameObject BuildKing(Transform root, LocationController location)
    {
        var window = Go("King Window", root, typeof(KingController));
        var king = window.GetComponent<KingController>();
        location.KingController = king;
        king.Background = Art("King Background", window.transform, Vector3.zero);
        king.King = Go("King", window.transform, typeof(SkeletonAnimation), typeof(MeshRenderer), typeof(BoxCollider2D), typeof(KingAnimator), typeof(FoodCatcher));
        king.King.transform.localPosition = new Vector3(0, 1, 0);
        // FoodCatcher here and FoodSpawner below both get the same KingController as Controller.
        king.King.GetComponent<FoodCatcher>().Controller = king;
        // The bubble is a child of the king at offset (1, 2) and starts hidden.
        king.HungryBubble = Hidden(Art("Hungry Bubble", king.King.transform, new Vector3(1, 2, 0)).gameObject);
        king.StuffContainer = Go("Items", window.transform).transform;
        king.FishContainer = Go("Fish", window.transform).transform;
        // The fish spawner sits at this container's origin, so it ends up at (-1.5, -3.5) in the
        // window.
        king.FishContainer.localPosition = new Vector3(-1.5f, -3.5f, 0);
        var fish = Go("Fish Spawner", king.FishContainer, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(FoodSpawner));
        fish.GetComponent<FoodSpawner>().Controller = king;

        var ui = Ui("King UI", window.transform).transform;
        king.KingName = LocalLabel("Name", ui);
        king.KingState = LocalLabel("State", ui);
        // Until his timer fires again (a saved king at work), the window shows him busy.
        king.KingState.TextEnglish = "busy";
        king.KingState.TextRussian = "работает";
        king.KingProgressText = Label("Time", ui);
        king.KingProgress = Picture("Progress", ui);
        king.CurrentFish = Label("Fish Count", ui);
        king.ItemsMenu = Ui("Items Menu", ui);
        king.ItemsMenuButton = Ui("Items Button", ui);
        // Five item slots, matching the five KingStuff entries each king gets in King(); each icon
        // holds a Mark child.
        king.KingItemGameObjects = new GameObject[5];
        king.KingItemIcons = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            king.KingItemIcons[i] = Ui($"Item {i}", king.ItemsMenu.transform, typeof(Image));
            Ui("Mark", king.KingItemIcons[i].transform);
        }
        // The gift panel starts hidden, with its picture and name inside it.
        king.RewardPanel = Hidden(Ui("Gift", ui));
        king.RewardImage = Picture("Picture", king.RewardPanel.transform);
        king.RewardNameText = LocalLabel("Name", king.RewardPanel.transform);
        king.CoinsSprite = new Sprite("Coins");
        king.BottlesSprite = new Sprite("Bottles");
        return Hidden(window);
    }

    /// <summary>
    /// Makes the shared assets and registers them by path: the Day map type, three tables with
    /// matching chairs, the reward slide prefabs, four minigames, and two locations with nine cats
    /// and a king each, plus three sprites per location under the map type's name.
    /// </summary>
    private static void BuildAssets()
    {
        var mapType = ScriptableObject.CreateInstance<MapType>();
        mapType.ID = 0;
        mapType.Name = "Day";
        // Its Name becomes part of every location sprite path built below.
        Host.RegisterAsset("Map/Types/Day", mapType);

        // The tutorial's step 11 asks to buy a table; its step 6 may have spent 14 of the 15 milk a new game has.
        var furniture = new[] { ("Default", "Simple", "Простой", 0), ("Oak", "Oak", "Дубовый", 1), ("Royal", "Royal", "Королевский", 25) };
        // ID is the list index, so Default is 0, Oak 1 and Royal 2; the names add " table" or "
        // стол", so Oak becomes "Oak table". Each table and its chair register under the same key,
        // such as "Tables/Oak" and "Chairs/Oak".
        for (int i = 0; i < furniture.Length; i++)
        {
            var (name, english, russian, price) = furniture[i];
            var table = ScriptableObject.CreateInstance<Table>();
            table.name = name;
            table.ID = i;
            table.NameEng = english + " table";
            table.NameRu = russian + " стол";
            table.Price = price;
            table.ShopIcon = new Sprite(name + " Icon");
            table.Animation = ScriptableObject.CreateInstance<AnimationFile>();
            table.Animation.Frames = new[] { new Sprite(name + " Table 0"), new Sprite(name + " Table 1"), new Sprite(name + " Table 2"), new Sprite(name + " Table 3") };
            Host.RegisterAsset("Tables/" + name, table);
            var chair = ScriptableObject.CreateInstance<Chair>();
            chair.name = name;
            chair.ChairSprite = new Sprite(name + " Chair");
            Host.RegisterAsset("Chairs/" + name, chair);
        }

        // These must exist before BuildLocation runs, since it hands them to RewardController;
        // both cat slides come from the same builder and are of the same type.
        _newCatSlide = CatSlide("New Cat Slide");
        _oldCatSlide = CatSlide("Cat Slide");
        _resourceSlide = ResourceSlide();

        // One cat prefab is shared by all eighteen cats.
        var catPrefab = Host.MakePrefab("Cat", typeof(SkeletonAnimation), typeof(MeshRenderer), typeof(BoxCollider2D), typeof(CatAnimator), typeof(LocationCat));
        // The same array instance is given to both locations, so they share the four minigame
        // assets.
        var minigames = new[] { CardsMinigame(), BugsMinigame(), ConnectMinigame(), ScratchMinigame() };
        // Two locations, with IDs 0 and 1 and names "Location 1" and "Location 2"; their cats run
        // from "Cat 1-1" to "Cat 2-9".
        for (int id = 0; id < 2; id++)
        {
            var location = ScriptableObject.CreateInstance<Location>();
            location.LocationID = id;
            location.NameEng = $"Location {id + 1}";
            location.NameRu = $"Локация {id + 1}";
            location.Minigames = minigames;
            location.CatsList = new Cat[9];
            for (int i = 0; i < 9; i++)
            {
                var cat = ScriptableObject.CreateInstance<Cat>();
                cat.CatID = i;
                cat.NameEng = $"Cat {id + 1}-{i + 1}";
                cat.NameRu = $"Кот {id + 1}-{i + 1}";
                cat.CatPrefab = catPrefab;
                cat.CatSkeleton = ScriptableObject.CreateInstance<SkeletonDataAsset>();
                cat.CatPortrait = new Sprite(cat.NameEng + " Portrait");
                // Cats 0 and 1 start unlocked; indices 2 to 8, seven per location, start locked.
                cat.IsLocked = i >= 2;
                location.CatsList[i] = cat;
            }
            location.King = King(id);
            Host.RegisterAsset("Locations/" + location.NameEng, location);
            foreach (var sprite in new[] { "Background", "Chair Shadow", "Table Shadow" })
            {
                // For location 0 this registers "Locations/Location 1/Day/Background", then the
                // same path ending in "Chair Shadow" and in "Table Shadow".
                Host.RegisterAsset($"Locations/{location.NameEng}/{mapType.Name}/{sprite}", new Sprite($"{location.NameEng} {sprite}"));
            }
        }
    }

    /// <summary>
    /// Builds one location's king with five items; id 0 gives "King 1".
    /// </summary>
    private static King King(int id)
    {
        var king = ScriptableObject.CreateInstance<King>();
        king.NameEn = $"King {id + 1}";
        king.NameRu = $"Король {id + 1}";
        // The sprite is named for the following location's number: id 0 gives "Location 2
        // Picture".
        king.NextLocation = new Sprite($"Location {id + 2} Picture");
        king.KingSkeleton = ScriptableObject.CreateInstance<SkeletonDataAsset>();
        king.KingStuff = new KingObject[5];
        for (int i = 0; i < 5; i++)
        {
            var item = Host.MakePrefab($"King {id + 1} Item {i + 1}", typeof(SpriteRenderer), typeof(KingObject));
            // Items are spread along x = -2 + i, from -2 to 2, at y -1.5.
            item.transform.localPosition = new Vector3(-2f + i, -1.5f, 0);
            var stuff = item.GetComponent<KingObject>();
            stuff.IconSprite = new Sprite(item.name + " Icon");
            stuff.NameEnglish = $"Item {i + 1}";
            stuff.NameRussian = $"Предмет {i + 1}";
            king.KingStuff[i] = stuff;
        }
        return king;
    }

    private static NewCatSlide CatSlide(string name)
    {
        // RectTransform is listed explicitly because MakePrefab is called directly rather than
        // through Ui; this one builder serves both the new-cat and the repeat-cat slide.
        var slide = Host.MakePrefab(name, typeof(RectTransform), typeof(NewCatSlide)).GetComponent<NewCatSlide>();
        slide.CounterText = Label("Counter", slide.transform);
        slide.CatSpine = Ui("Cat", slide.transform, typeof(SkeletonGraphic)).GetComponent<SkeletonGraphic>();
        slide.CatName = LocalLabel("Name", slide.transform);
        slide.CatAmount = Label("Amount", slide.transform);
        return slide;
    }

    private static ResourceSlide ResourceSlide()
    {
        var slide = Host.MakePrefab("Resource Slide", typeof(RectTransform), typeof(ResourceSlide)).GetComponent<ResourceSlide>();
        slide.CounterText = Label("Counter", slide.transform);
        slide.ResourceImage = Picture("Picture", slide.transform);
        slide.ResourceIconImage = Picture("Icon", slide.transform);
        slide.ResourceAmountText = Label("Amount", slide.transform);
        // Both arrays pair by index: 0 for coins, 1 for fish.
        slide.ResourceSprites = new[] { new Sprite("Coins Picture"), new Sprite("Fish Picture") };
        slide.ResourceIconSprites = new[] { new Sprite("Coins Icon"), new Sprite("Fish Icon") };
        return slide;
    }

    /// <summary>
    /// Wraps a minigame prefab in a MinigameInfo asset; the descriptions are built from the two
    /// names, and the last four arguments go to Reward, MinEstimate, MaxEstimate and Cost, in that
    /// order.
    /// </summary>
    private static MinigameInfo Minigame(GameObject prefab, string english, string russian, int reward, int min, int max, int cost)
    {
        var info = ScriptableObject.CreateInstance<MinigameInfo>();
        info.MinigameObject = prefab;
        info.MinigameImage = new Sprite(english + " Picture");
        info.NameEnglish = english;
        info.NameRussian = russian;
        info.DescriptionEnglish = $"Play {english} to cut the search short.";
        info.DescriptionRussian = $"Сыграйте в «{russian}», чтобы сократить поиски.";
        info.Reward = reward;
        info.MinEstimate = min;
        info.MaxEstimate = max;
        info.Cost = cost;
        return info;
    }

    private static MinigameInfo CardsMinigame()
    {
        var prefab = Host.MakePrefab("Cards", typeof(CardController));
        prefab.GetComponent<CardController>().CardFaces = new[] { new Sprite("Face 1"), new Sprite("Face 2"), new Sprite("Face 3"), new Sprite("Face 4") };
        var back = new Sprite("Card Back");
        // Eight cards in two rows of four: x = -1.5 + i % 4 gives -1.5 to 1.5, and y = 1 - 2 * (i
        // / 4), with integer division, gives 1 for cards 0 to 3 and -1 for cards 4 to 7. Each card
        // shows the one shared back sprite and also keeps it as BackImage.
        for (int i = 0; i < 8; i++)
        {
            var card = Go($"Card {i}", prefab.transform, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Card));
            card.transform.localPosition = new Vector3(-1.5f + i % 4, 1f - 2f * (i / 4), 0);
            card.GetComponent<SpriteRenderer>().sprite = back;
            card.GetComponent<Card>().BackImage = back;
        }
        // Reward 10, estimates 0 and 0, cost 30.
        return Minigame(prefab, "Cards", "Карты", 10, 0, 0, 30);
    }

    private static MinigameInfo BugsMinigame()
    {
        var prefab = Host.MakePrefab("Bugs", typeof(BugsMiniGame));
        var game = prefab.GetComponent<BugsMiniGame>();
        game.Background = Art("Background", prefab.transform, Vector3.zero);
        game.Background.sprite = new Sprite("Bugs Background", 10, 10);
        game.Bugs = new GameObject[3];
        game.CatColors = new Sprite[3];
        // Three bug prefabs: bug c gets Color c, the same index as its CatColors[c] sprite, plus a
        // TextMesh label child.
        for (int c = 0; c < 3; c++)
        {
            game.Bugs[c] = Host.MakePrefab($"Bug {c}", typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Bug));
            game.Bugs[c].GetComponent<Bug>().Color = c;
            Go("Label", game.Bugs[c].transform, typeof(TextMesh));
            game.CatColors[c] = new Sprite($"Cat Colour {c}");
        }
        game.CatcherCat = Art("Catcher Cat", prefab.transform, new Vector3(0, -3.1f, 0)).gameObject;
        game.Bushes = Go("Bushes", prefab.transform);
        game.ChangePeriod = 3;
        // This cast holds because Ui adds a RectTransform.
        game.MinigameInfo = (RectTransform)Ui("Info", prefab.transform).transform;
        game.PointsText = Label("Points", prefab.transform);
        game.TimeText = Label("Time", prefab.transform);
        return Minigame(prefab, "Bugs", "Жуки", 0, 5, 10, 40);
    }

    private static MinigameInfo ConnectMinigame()
    {
        // The full namespace is needed because the global MapController is the world map's
        // controller.
        var prefab = Host.MakePrefab("Connect", typeof(Minigame.Connect.MapController));
        var game = prefab.GetComponent<Minigame.Connect.MapController>();
        game.Objects = new[] { new Sprite("Object 1"), new Sprite("Object 2"), new Sprite("Object 3"), new Sprite("Object 4") };
        game.Inpassibles = new[] { new Sprite("Rock"), new Sprite("Bush") };
        game.LineFragments = new[] { new Sprite("Line"), new Sprite("Corner") };
        // Seven rows by five columns, 35 plates named by row * 5 + column (0 to 34); x = (column -
        // 2) * 1.1 runs from -2.2 to 2.2, and y = (3 - row) * 1.1 runs from 3.3 down to -3.3. Each
        // plate has a hidden Line child.
        for (int row = 0; row < 7; row++)
        {
            for (int column = 0; column < 5; column++)
            {
                var plate = Go($"Plate {row * 5 + column}", prefab.transform, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Plate));
                plate.transform.localPosition = new Vector3((column - 2) * 1.1f, (3 - row) * 1.1f, 0);
                Hidden(Go("Line", plate.transform, typeof(SpriteRenderer)));
            }
        }
        return Minigame(prefab, "Connect", "Соедини", 15, 0, 0, 50);
    }

    private static MinigameInfo ScratchMinigame()
    {
        // Both components sit on the same prefab, and every cell below gets this ScratchController
        // as its Controller.
        var prefab = Host.MakePrefab("Scratch", typeof(ScratchController), typeof(ScratchMiniGame));
        var controller = prefab.GetComponent<ScratchController>();
        controller.ScratchMaterial = new Material("Scratch");
        var game = prefab.GetComponent<ScratchMiniGame>();
        game.LotteryTicket = Art("Ticket", prefab.transform, Vector3.zero);
        // Index 0 holds the English ticket and 1 the Russian one.
        game.TicketLocale = new[] { new Sprite("Ticket"), new Sprite("Билет") };
        game.ValueSprites = new[] { new Sprite("Value 1"), new Sprite("Value 2"), new Sprite("Value 5") };
        game.Cells = new ScratchCell[6];
        game.Values = new SpriteRenderer[6];
        // Six cells in two rows of three: x is -1.5, 0 or 1.5, and y is 0.75 for i 0 to 2 and
        // -0.75 for i 3 to 5. Each value sprite and its cell are placed at the same position, the
        // value created first.
        for (int i = 0; i < 6; i++)
        {
            var position = new Vector3(-1.5f + 1.5f * (i % 3), 0.75f - 1.5f * (i / 3), 0);
            game.Values[i] = Art($"Value {i}", prefab.transform, position);
            var cell = Go($"Cell {i}", prefab.transform, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(ScratchCell));
            cell.transform.localPosition = position;
            game.Cells[i] = cell.GetComponent<ScratchCell>();
            game.Cells[i].Controller = controller;
        }
        return Minigame(prefab, "Scratch", "Лотерея", 0, 3, 15, 60);
    }

    /// <summary>
    /// Creates a GameObject with the given components. SetParent with false keeps the local
    /// position, rotation and scale, so positions set afterwards are relative to the parent; a null
    /// parent leaves the object at the scene root.
    /// </summary>
    private static GameObject Go(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null)
            go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// RectTransform goes first in the component list, so the object is made with it instead of a
    /// plain Transform; the RectTransform casts above rely on this.
    /// </summary>
    private static GameObject Ui(string name, Transform parent, params Type[] components)
    {
        var types = new List<Type> { typeof(RectTransform) };
        types.AddRange(components);
        return Go(name, parent, types.ToArray());
    }

    private static Text Label(string name, Transform parent)
    {
        return Ui(name, parent, typeof(Text)).GetComponent<Text>();
    }

    private static LocalText LocalLabel(string name, Transform parent)
    {
        // Text is added before LocalText, on the same object.
        return Ui(name, parent, typeof(Text), typeof(LocalText)).GetComponent<LocalText>();
    }

    private static Image Picture(string name, Transform parent)
    {
        return Ui(name, parent, typeof(Image)).GetComponent<Image>();
    }

    private static SpriteRenderer Art(string name, Transform parent, Vector3 position)
    {
        var renderer = Go(name, parent, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        // The position is set after parenting, so it is local to the parent.
        renderer.transform.localPosition = position;
        return renderer;
    }

    /// <summary>
    /// Deactivates the object and returns it, so the call can wrap a constructor and still be
    /// assigned.
    /// </summary>
    private static GameObject Hidden(GameObject go)
    {
        go.SetActive(false);
        return go;
    }
}

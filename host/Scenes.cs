// The host's two scenes. Unity's scene files are not written: these builders make the objects,
// components and inspector values that the scripts look up, with blank placeholders for art.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Kind = PseudoCollisionDetector.TypeOfInstrument;
using Res = Shop.ResourceType;

/// <summary>
/// Scene 0 is the menu and scene 1 the farm. Each builder calls Common first, because Btn needs the
/// music field that Common sets.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Runtime.RegisterScene(0, Menu);
        Runtime.RegisterScene(1, Farm);
    }

    /// <summary>Where each kind of vehicle starts in VehiclesPrefabs: tractor, plow, seeder, trailer, combine, fertilizer vehicle, sprinkler.</summary>
    static readonly int[] KindStart = { 0, 6, 20, 24, 28, 32, 36, 39 };
    /// <summary>
    /// This array and the next two are indexed by kind, in the same order as KindStart.
    /// </summary>
    static readonly string[] KindNames = { "Tractor", "Plow", "Seeder", "Trailer", "Combine", "FertilizerVehicle", "Sprinkler" };
    static readonly string[] KindTags = { "Traktor", "Instrument", "Instrument", "Instrument", "Combain", "Fertilize", "Sprinkle" };
    static readonly int[] KindCosts = { 5000, 2000, 3000, 2500, 15000, 8000, 8000 };
    /// <summary>
    /// Seed shops 4-7 take this order directly, and shops 10-17 take it again through (i - 10) % 4.
    /// </summary>
    static readonly Res[] Crops = { Res.c_Wheat, Res.c_Rye, Res.c_Buckwheat, Res.c_Carrots };
    static readonly Res[] Goods = { Res.a_Eggs, Res.a_Wool, Res.a_Pigmeat, Res.a_Milk };

    /// <summary>
    /// Each call of Common replaces this with the new scene's MusicManager, so each scene's buttons
    /// play the tap sound through their own scene's instance.
    /// </summary>
    static MusicManager music;

    static GameObject Go(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// The position is local, so for a child object it is relative to the parent.
    /// </summary>
    static GameObject At(this GameObject go, float x, float y, float z)
    {
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component, new()
    {
        return Go(name, parent, active).AddComponent<T>();
    }

    /// <summary>
    /// Listeners run in the order given, with the tap sound always added last.
    /// </summary>
    static Button Btn(string name, Transform parent, params UnityAction[] calls)
    {
        var button = Add<Button>(name, parent);
        foreach (var call in calls) button.onClick.AddListener(call);
        button.onClick.AddListener(music.TapButton);
        return button;
    }

    /// <summary>
    /// Objects are named with the index appended, so "Clock" with a count of 4 gives Clock0 to
    /// Clock3.
    /// </summary>
    static T[] Many<T>(string name, int count, Transform parent = null, bool active = true) where T : Component, new()
    {
        return Enumerable.Range(0, count).Select(i => Add<T>(name + i, parent, active)).ToArray();
    }

    static GameObject[] Objects<T>(string name, int count, Transform parent = null, bool active = true) where T : Component, new()
    {
        return Many<T>(name, count, parent, active).Select(c => c.gameObject).ToArray();
    }

    static RectTransform Bar(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        var rect = go.AddComponent<RectTransform>();
        go.AddComponent<Image>();
        rect.SetParent(parent);
        return rect;
    }

    static Sprite[] Sprites(params string[] names)
    {
        return names.Select(n => new Sprite { name = n }).ToArray();
    }

    /// <summary>The world prefab: a root with a child Terrain, which is returned.</summary>
    static Terrain World()
    {
        var world = Go("World");
        var terrain = Add<Terrain>("Terrain", world.transform);
        Runtime.MakePrefab(world);
        return terrain;
    }

    static GameObject Common()
    {
        var cam = Go("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        music = Add<MusicManager>("MusicManager");
        music.musicButton = music.gameObject.AddComponent<AudioSource>();
        music.din = new AudioClip { name = "din" };
        music.buyDin = new AudioClip { name = "buyDin" };
        return cam;
    }

    static void Menu()
    {
        Common();
        var menu = Add<MenuManager>("MenuManager");
        // The root of the returned terrain is the World object itself.
        menu.WorldPrefab = World().transform.root.gameObject;
        menu.moneyText = Add<Text>("Money");
        Btn("NewGame", null, menu.NewGame);
        Btn("LoadGame", null, menu.LoadGame);
        // This second LoadGame has the same name as the button above but starts inactive, so click
        // reaches it only once something activates it.
        menu.GreyLoadButton = Add<Button>("LoadGame", null, false).gameObject;
        menu.loadingWindow = Go("LoadingWindow");
        menu.windowNewGame = Go("NewGameWindow", null, false);
        Btn("NewGameYes", menu.windowNewGame.transform, menu.NewGame);
        Btn("NewGameNo", menu.windowNewGame.transform, menu.ResetNewGameWindow);
    }

    static void Farm()
    {
        var camera = Common().AddComponent<RCCCarCamera>();
        // There is one style, at index 0, which is the value of TextStyleType.Default.
        Add<TextStylesBase>("TextStylesBase").styles = new[] { new TStyle { type = TextStyleType.Default, textSize = 24, textColor = new Color(1, 1, 1, 1), shadowOffset = new Vector2(1, -1), outlineOffset = new Vector2(1, 1) } };
        Add<Text>("StyledText").gameObject.AddComponent<TextStyle>();
        Add<Text>("LocalizedText").gameObject.AddComponent<LANRIDORTextLocalizator>();
        var noMoney = Add<NoMoneyWindow>("NoMoneyWindow");
        noMoney.panel = Go("NoMoneyPanel", noMoney.transform, false);
        noMoney.priceText = Add<Text>("NoMoneyPrice", noMoney.panel.transform);
        // The reward1 ad is shown before AfterWatchADS runs.
        Btn("NoMoneyWatchAd", noMoney.panel.transform, () => GBNHZshow.Show("reward1"), noMoney.AfterWatchADS);
        Btn("NoMoneyClose", noMoney.panel.transform, noMoney.CloseWindow);
        Add<AdsAndAnalyticsManager>("AdsAndAnalyticsManager");

        var manager = Go("GameManager");
        var gm = manager.AddComponent<GameManager>();
        var acm = manager.AddComponent<AllCellsManager>();
        var tm = manager.AddComponent<TutorialManager>();
        gm.Vehicles = new List<GameObject>();
        gm.Instruments = new List<GameObject>();
        gm.ACM = acm;
        gm._RCCCC = camera;

        var terrain = World();
        acm.WorldPrefab = terrain.transform.root.gameObject;
        var cell = Go("Cell");
        var scc = cell.AddComponent<SingleCellController>();
        // Every cell part starts with its renderer disabled.
        Renderer Part(string name)
        {
            var r = Add<Renderer>(name, cell.transform);
            r.enabled = false;
            return r;
        }
        scc.GroundRenderer = Part("Ground");
        scc.Ground_WetRenderer = Part("Ground_Wet");
        scc.WheatRenderer = new[] { Part("Wheat") };
        scc.RyeRenderer = new[] { Part("Rye") };
        scc.BuckWheatRenderer = new[] { Part("BuckWheat") };
        scc.CarrotsRenderer = new[] { Part("Carrot") };
        scc.Ground = scc.GroundRenderer.gameObject;
        scc.Ground_Wet = scc.Ground_WetRenderer.gameObject;
        scc.Wheat = scc.WheatRenderer[0].gameObject;
        scc.Rye = scc.RyeRenderer[0].gameObject;
        scc.BuckWheat = scc.BuckWheatRenderer[0].gameObject;
        scc.Carrot = scc.CarrotsRenderer[0].gameObject;
        Runtime.MakePrefab(cell);
        acm.CellPrefab = cell;
        acm.CellParent = Go("CellParent").transform;
        // Each index 0-38 is passed to Vehicle, which derives the kind from it, so the count has
        // to match the last entry of KindStart.
        acm.VehiclesPrefabs = Enumerable.Range(0, 39).Select(Vehicle).ToArray();
        acm.TrailersPrefabs = new GameObject[0];
        // Tuples are (x, z), placed at height 0.
        acm.PointsOfSpawn = new[] { (560, 330), (560, 326), (580, 330), (600, 330), (620, 330), (640, 330), (660, 330) }
            .Select((p, i) => Go("PointOfSpawn" + i).At(p.Item1, 0, p.Item2).transform).ToArray();

        var field = Add<Field>("Field");
        field.GM = gm;
        field.transform.position = new Vector3(794.4f, 0, 587.9f);
        var fieldBox = field.gameObject.AddComponent<BoxCollider>();
        fieldBox.isTrigger = true;
        fieldBox.size = new Vector3(520.2f, 20, 571.2f);

        // Shops 0-2 sell anything, with 11 sell costs and icons and changing prices. Shop 3 sells
        // fuel, 4-7 seeds, 8 water and 9 fertilizer. Shops 10-13 are granaries, 14-17 livestock
        // feeders and 18-21 livestock produce.
        gm.Shops = new Shop[22];
        for (int i = 0; i < 22; i++)
        {
            var shop = gm.Shops[i] = Add<Shop>("Shop" + i);
            // Shops stand in a row 10 apart, from x = 540 to x = 750.
            shop.transform.position = new Vector3(540 + 10 * i, 0, 300);
            shop.gameObject.AddComponent<VehicleInsideShopDetector>().shop = shop;
            shop.Shop_Availability = true;
            shop.GM = gm;
            shop.MyText = Add<Text>("ShopText" + i, shop.transform);
            shop.PseudoCanvas = Go("PseudoCanvas" + i, shop.transform).transform;
            shop.SellCost = new int[i < 3 ? 11 : 0];
            shop.CulturesIcons = Objects<Image>("CultureIcon" + i + "_", i < 3 ? 11 : 0, shop.transform);
            shop.CostChangedOverTime = i < 3;
            shop.shopType = i < 3 ? Shop.ShopType.SellAnything : i == 3 ? Shop.ShopType.BuyFuel : i < 8 ? Shop.ShopType.BuySeeds
                : i == 8 ? Shop.ShopType.BuyWater : i == 9 ? Shop.ShopType.BuyFertilize : i < 14 ? Shop.ShopType.Granary
                : i < 18 ? Shop.ShopType.LivestockUnloadFood : Shop.ShopType.LivestockLoadRes;
            // For example, shop 15 gets Crops[(15 - 10) % 4], which is rye, and shop 20 gets
            // Goods[2], which is pig meat.
            shop.resourceType = i < 4 ? Res.NA : i < 8 ? Crops[i - 4] : i == 8 ? Res.r_Water : i == 9 ? Res.r_Fertilize
                : i < 18 ? Crops[(i - 10) % 4] : Goods[i - 18];
            // Fuel costs 2, shops 0-7 cost 3 (the sell shops included), water costs 1 and all the
            // rest cost 2.
            shop.ResourceCost = i == 3 ? 2 : i < 8 ? 3 : i == 8 ? 1 : 2;
        }
        gm.Shops_GO = gm.Shops.Select(s => s.gameObject).ToArray();
        // This range copies shops 10 to 21 into a new array, so it holds the feeders and produce
        // shops as well as the granaries.
        gm.GranariesWithResourceAmount = gm.Shops[10..];

        gm.Money_Text = Add<Text>("Money");
        gm.shopMoneyText = Add<Text>("ShopMoney");
        var buy = Btn("Buy", null, gm.Button_Shop);
        gm.GUI_buy_button = buy.gameObject;
        gm.ImageForShopButton = buy.gameObject.AddComponent<Image>();
        // There are four icons, in the order buy, fuel, load and unload.
        gm.IconsForShopButton = Sprites("buy", "fuel", "load", "unload");
        gm.TotalCost_GO = Go("TotalCost", buy.transform);
        gm.TotalCost_txt = Add<Text>("TotalCostText", gm.TotalCost_GO.transform);
        gm.GUI_plug_button = Btn("Plug", null, gm.PlugUnplug).gameObject;
        gm.GUI_FuelBar = Bar("FuelBar");
        gm.GUI_FuelText = Add<Text>("FuelText");
        gm.RectSpeedBar = Bar("SpeedBar");
        gm.GUI_OutOfFuel_panel = Go("OutOfFuelPanel", null, false);
        // The button starts hidden, and pressing it opens the out-of-fuel panel.
        gm.GUI_OutOfFuel_button = Btn("OutOfFuel", null, () => gm.GUI_OutOfFuel_panel.SetActive(true)).gameObject;
        gm.GUI_OutOfFuel_button.SetActive(false);
        Btn("FreeFuel", gm.GUI_OutOfFuel_panel.transform, () => GBNHZshow.Show("reward2"), gm.GetFreeFuel);
        Btn("ExpensiveFuel", gm.GUI_OutOfFuel_panel.transform, gm.GetExpensiveFuel);
        gm.GUI_ResourceBar_BG = Go("ResourceBar", null, false);
        gm.GUI_ResourceBar = Bar("ResourceFill", gm.GUI_ResourceBar_BG.transform);
        gm.GUI_ResourceText = Add<Text>("ResourceText", gm.GUI_ResourceBar_BG.transform);
        // There are 11 icon objects, to match the 11 sprites below.
        gm.GUI_ResourceIcon = Objects<Image>("ResourceIcon", 11, gm.GUI_ResourceBar_BG.transform);
        gm.GUI_ResourceSprites = Sprites(Enumerable.Range(0, 11).Select(i => "resource" + i).ToArray());

        var saving = acm.SavingWindow = Go("SavingWindow", null, false);
        Btn("SavingOk", saving.transform, () => saving.SetActive(false));
        // RCCCarControllerV2 reads these four controls through GameObject.Find by exactly these
        // names, and the hold command sets their input.
        acm.btnGas = Add<RCCUIController>("Gas").gameObject;
        acm.btnBrake = Add<RCCUIController>("Brake").gameObject;
        Add<RCCUIController>("Left");
        Add<RCCUIController>("Right");
        var arrow = Bar("MapArrow");
        arrow.gameObject.AddComponent<ArrowOnMap>().rect = arrow;
        var superTimeIcon = Add<DisableSuperTimeIcon>("SuperTimeIcon", null, false).gameObject;
        Btn("Pause", null, gm.StopTime);
        Btn("Resume", null, gm.StartTime);
        // Time is sped up, the tutorial is told, and then the icon is shown, in that order.
        Btn("SuperTime", null, gm.SuperFastTime, tm.TimeSpeedUp, () => superTimeIcon.SetActive(true));
        Btn("NextVehicle", null, gm.NextVehicle);
        Btn("PreviousVehicle", null, gm.PreviousVehicle);
        Btn("BackToMenu", null, gm.Button_BackToMenu);
        Btn("LoadGame", null, acm.Load_BTN);
        for (int i = 0; i < 4; i++)
        {
            // The copy is needed because a for loop has one variable shared by all lambdas;
            // without it every button would pass 4.
            int type = i;
            Btn("Controls" + i, null, () => gm.Button_ChangeControlType(type));
        }

        // The ten panels start hidden. Each one's Ok button hides it and restarts time.
        tm.GUI_panels_tutorials = new GameObject[10];
        for (int i = 0; i < 10; i++)
        {
            var panel = tm.GUI_panels_tutorials[i] = Go("TutorialPanel" + i, null, false);
            Btn("TutorialOk" + i, panel.transform, () => panel.SetActive(false), gm.StartTime);
        }
        var last = tm.GUI_panels_tutorials[9];
        // The last panel gets both TutorialOk9 and TutorialFinish.
        Btn("TutorialFinish", last.transform, tm.FinitaLaTutorialla, () => last.SetActive(false), gm.StartTime);
        tm.TutInfoPanel = Go("TutorialInfo");
        tm.txt = Add<Text>("TutorialText", tm.TutInfoPanel.transform);
        tm.TutorialTextInPauseMenu = Add<Text>("PauseMenuTutorialText");

        var livestock = Add<AllLivestock>("AllLivestock");
        // The ranges exclude their end, giving feeders 14-17 and produce shops 18-21. Index 0-3
        // follows the order of Goods: chickens, sheep, pigs, cows.
        livestock.LivestockFeeders = gm.Shops[14..18];
        livestock.LivestockResources = gm.Shops[18..22];
        livestock.CostOfLivestock = new float[] { 100, 200, 300, 500 };
        livestock.textCostOfLiveStock = Many<Text>("AnimalCost", 4);
        var hint = livestock.HintWindow = Go("AnimalHint", null, false);
        Btn("AnimalHintOk", hint.transform, () => hint.SetActive(false));
        livestock.ResourceProdCD = new float[] { 10, 10, 10, 10 };
        livestock.ResourcesWastedPerResult = new float[] { 1, 1, 1, 1 };
        livestock.ResourcesPerResult = new float[] { 1, 1, 1, 1 };
        livestock.ResourceClockImgs = Many<Image>("Clock", 4);
        livestock.LivestockAmount = new int[4];
        // Each animal gets five hidden renderer objects.
        livestock.GO_Chickens = Objects<Renderer>("Chicken", 5, null, false);
        livestock.GO_Sheeps = Objects<Renderer>("Sheep", 5, null, false);
        livestock.GO_Pigs = Objects<Renderer>("Pig", 5, null, false);
        livestock.GO_Cows = Objects<Renderer>("Cow", 5, null, false);
        for (int i = 0; i < 4; i++)
        {
            int animal = i;
            Btn("BuyAnimal" + i, null, () => livestock.BuyAnimal(animal));
            Add<Text>("AnimalCount" + i).gameObject.AddComponent<AnimalsCounterInGUI>().animalIndex = i;
        }

        var vehicleShop = Add<VehiclesShopManager>("VehiclesShopManager");
        // There is one panel per vehicle kind, each starting hidden.
        vehicleShop.AllPanels = Enumerable.Range(0, 7).Select(k => Go("VehiclePanel" + k, null, false)).ToArray();
        vehicleShop.CostOfVehicles = new int[39];
        vehicleShop.shopCostText = new Text[39];
        for (int i = 0; i < 39; i++)
        {
            // For example, i = 25 gives kind 3, so a trailer costing 2500 whose text and button
            // sit under VehiclePanel3.
            int index = i, kind = KindOf(i);
            vehicleShop.CostOfVehicles[i] = KindCosts[kind];
            vehicleShop.shopCostText[i] = Add<Text>("VehicleCost" + i, vehicleShop.AllPanels[kind].transform);
            vehicleShop.shopCostText[i].text = KindCosts[kind].ToString();
            Btn("BuyVehicle" + i, vehicleShop.AllPanels[kind].transform, () => vehicleShop.TryToBuyVehicle(index));
        }
        gm.shopButtons = new GameObject[7];
        for (int k = 0; k < 7; k++)
        {
            int tab = k;
            // Each tab first updates the shop buttons and then chooses the vehicle kind.
            gm.shopButtons[k] = Btn("ShopTab" + k, null, () => gm.UpdateShopButtons(tab), () => vehicleShop.ChoseTypeOfVehicle(tab)).gameObject;
            gm.shopButtons[k].AddComponent<Image>();
        }
        // The three points stand at x = 700 and z = 330, 340 and 350.
        gm.spawnPoints = Many<SpawnController>("SpawnPoint", 3).Select((s, i) => s.gameObject.At(700, 0, 330 + 10 * i).transform).ToArray();

        var market = Add<GrainMarket>("GrainMarket");
        market.NorthVillage = Many<Text>("North", 8);
        market.SouthVillage = Many<Text>("South", 8);
        market.WestVillage = Many<Text>("West", 8);

        var soil = Go("Soil");
        // The soil prefab is tagged Cell, with a 3 by 3 trigger.
        soil.tag = "Cell";
        var soilBox = soil.AddComponent<BoxCollider>();
        soilBox.isTrigger = true;
        soilBox.size = new Vector3(3, 2, 3);
        var grow = soil.AddComponent<LetTheWheatGrow>();
        grow.Ground = Go("Ground", soil.transform);
        grow.Wheat = Go("Wheat", soil.transform);
        grow.Rye = Go("Rye", soil.transform);
        grow.BackWheat = Go("BackWheat", soil.transform);
        Runtime.MakePrefab(soil);
        var spawner = Add<RandomizeSoilSpawn>("SoilSpawner");
        spawner.SoilPrefab = soil;
        spawner.trn = terrain;
        var newField = Add<EnterNewField>("NewField");
        newField.transform.position = new Vector3(560, 0, 330);
        var newFieldBox = newField.gameObject.AddComponent<BoxCollider>();
        newFieldBox.isTrigger = true;
        newFieldBox.size = new Vector3(40, 10, 40);
    }

    /// <summary>
    /// The index must be 0-38. For index 6, 6 &gt;= KindStart[1] raises kind to 1, and 6 &lt;
    /// KindStart[2] = 20 stops the loop, giving 1. At 39 or more the loop reads past the end of
    /// KindStart and throws.
    /// </summary>
    static int KindOf(int index)
    {
        int kind = 0;
        while (index >= KindStart[kind + 1]) kind++;
        return kind;
    }

    /// <summary>An instrument of the given type with five working points, 3.4 apart, behind it.</summary>
    static PseudoCollisionDetector Detector(GameObject go, Kind type)
    {
        var pcd = go.AddComponent<PseudoCollisionDetector>();
        pcd.typeOfInstrument = type;
        pcd.typeOfSeed = type == Kind.water ? Res.r_Water : type == Kind.fertilizer ? Res.r_Fertilize : Res.NA;
        pcd.MaxCapacity = 1000;
        pcd.points = Enumerable.Range(0, 5).Select(i => Go("Point" + i, go.transform).At(3.4f * (i - 2), 0, -1).transform).ToArray();
        // The object must already have its Rigidbody. Vehicle adds one to the body, or to the
        // connection point, before calling this.
        pcd.RB_instrument = go.GetComponent<Rigidbody>();
        return pcd;
    }

    static GameObject Vehicle(int index)
    {
        int kind = KindOf(index);
        var go = Go(KindNames[kind] + index);
        go.tag = KindTags[kind];
        go.AddComponent<Rigidbody>().isKinematic = true;
        // Self-driven kinds (tractor, combine, fertilizer vehicle, sprinkler) are 4 long; plows,
        // seeders and trailers are 2.
        go.AddComponent<BoxCollider>().size = new Vector3(3, 2, kind == 0 || kind > 3 ? 4 : 2);
        var wimcp = go.AddComponent<WherIsMyConnectionPoint>();
        wimcp.IndexOfVehiclePrefab = index;
        if (kind == 0 || kind > 3)
        {
            var car = go.AddComponent<RCCCarControllerV2>();
            // The car starts disabled, so FixedUpdate does not drive it until something enables
            // it.
            car.enabled = false;
            car.RearLeftWheelTransform = Go("RearLeftWheel", go.transform).At(-1, 0, -1.5f).transform;
            wimcp.ConnectionPoint = Go("ConnectionPoint", go.transform).At(0, 0, -3);
            // This Rigidbody must come before the Detector call below, which reads it from the
            // connection point.
            wimcp.ConnectionPoint.AddComponent<Rigidbody>().isKinematic = true;
            wimcp.ConnectionPointForSeeder = Go("ConnectionPointForSeeder", go.transform).At(0, 0, -4);
            wimcp.ConnectionPointForTrailer = Go("ConnectionPointForTrailer", go.transform).At(0, 0, -5);
            wimcp.Fuel = wimcp.Max_Fuel = 100;
            // A tractor gets an unconfigured detector. Kinds 4, 5 and 6 map through kind - 4 to
            // harvester, fertilizer and water.
            wimcp.PCD = kind == 0 ? go.AddComponent<PseudoCollisionDetector>() : Detector(wimcp.ConnectionPoint, new[] { Kind.harvester, Kind.fertilizer, Kind.water }[kind - 4]);
        }
        else
        {
            // Kinds 1, 2 and 3 map through kind - 1 to plug, seeder and cargotrailer.
            wimcp.PCD = Detector(go, new[] { Kind.plug, Kind.seeder, Kind.cargotrailer }[kind - 1]);
            go.AddComponent<HingeJoint>();
        }
        if (kind == 1)
        {
            // A plow also gets a child tagged Plug, 17 wide.
            var plug = Go("Plug", go.transform).At(0, 0, -1);
            plug.tag = "Plug";
            plug.AddComponent<BoxCollider>().size = new Vector3(17, 2, 1);
        }
        if (kind == 3)
        {
            var load = go.AddComponent<GrainInTruck>();
            load.MyGrain = Go("Grain", go.transform).transform;
            load.MyCarrots = Go("Carrots", go.transform).transform;
            // Each load type gets four hidden renderer objects.
            load.MyMilk = Objects<Renderer>("Milk", 4, go.transform, false);
            load.MyWool = Objects<Renderer>("Wool", 4, go.transform, false);
            load.MyEggs = Objects<Renderer>("Eggs", 4, go.transform, false);
            load.MyMeats = Objects<Renderer>("Meat", 4, go.transform, false);
            go.AddComponent<TrailerBackwardMoveBugFix>();
            Add<WheelsRotator>("Wheel", go.transform);
            var label = Go("Label", go.transform).At(0, 3, 0);
            label.AddComponent<Canvas>();
            label.AddComponent<LookAtCamera>();
        }
        // The prefab is made only after all its children and components are added.
        Runtime.MakePrefab(go);
        return go;
    }
}

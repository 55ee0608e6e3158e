/*
 * Covers the menu, new and loaded games, autosave, pause and fast time, control type, text styles,
 * logged sounds and ads, the balance sheet import, and the save and load round trip. Menu starts
 * scene 0 and Runtime.Start(1) starts the farm directly. State passes between runs through
 * PlayerPrefs and saved files, so each test sets the keys it relies on. WriteBook writes a CSV
 * that the menu copies into PlayerPrefs keys such as "shopCost i", "ResourceCost i" and
 * "costOfLivestock i". Output captures console lines so that sound, ad and event logging can be
 * checked as text.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Res = Shop.ResourceType;
using CT = GameManager.ControlType;

public class MenuAndSaveTests : Game
{
    /// <summary>
    /// Scene 0 is the menu. One frame lets its start-up code read money, prefs and the balance
    /// sheet.
    /// </summary>
    static void Menu() { Runtime.Start(0); Frames(1); }
    /// <summary>
    /// Takes the last object with the given name, so when several share a name, the one listed last
    /// is used.
    /// </summary>
    static GameObject Obj(string name) => Runtime.Objects.Last(go => go.name == name);
    static bool On(string name) => Obj(name).activeSelf;
    static TutorialManager TM => Find<TutorialManager>("GameManager");
    static string Txt(string name) => Obj(name).GetComponent<Text>().text;
    string Sheet => Path.Combine(Books, "YOUR_CLOUD_SHEET_ID", "balance.csv");

    /// <summary>
    /// Console.Out is restored in finally, so a failing assert inside act still leaves the console
    /// as it was.
    /// </summary>
    static string Output(Action act)
    {
        var (old, log) = (Console.Out, new StringWriter());
        Console.SetOut(log);
        try { act(); } finally { Console.SetOut(old); }
        return log.ToString();
    }

    void WriteBook()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Sheet));
        // Row i writes cost 1000+i, resource cost 10+i and livestock cost 50+i, with amazon 7. For
        // example, row 38 gives shopCost 38 = 1038, and row 23 gives ResourceCost 23 = 33.
        File.WriteAllLines(Sheet, Enumerable.Range(0, 39).Select(i => $"T{i},{1000 + i},R{i},{10 + i},A{i},{50 + i},7")
            .Prepend("nameTractors,costTractors,nameResources,resourceCost,animals,costOfLivestock,amazon"));
    }

    [Fact]
    public void MenuShowsMoneyGreysLoadAndCopiesBalance()
    {
        PlayerPrefs.SetInt("money", 1234);
        WriteBook();
        Menu();
        Assert.Equal("1234", Txt("Money"));
        Assert.Equal((true, false), (On("LoadGame"), On("LoadingWindow")));
        Assert.Equal(new[] { 1038, 33, 54, 7 }, new[] { "shopCost 38", "ResourceCost 23", "costOfLivestock 4", "amazon" }.Select(k => PlayerPrefs.GetInt(k, -1)));
        Run("click LoadGame\nframes 1");
        // With no save, LoadGame leaves the menu up and never sets the LoadGame key.
        Assert.Equal((true, false), (Shown("MenuManager"), PlayerPrefs.HasKey("LoadGame")));
    }

    [Fact]
    public void NewGameConfirmsOnlyWhenASaveExists()
    {
        Menu();
        // With no save, NewGame goes straight into the farm without asking.
        Run("click NewGame\nframes 1");
        Assert.True(Shown("GameManager"));
        GM.money = 5;
        ACM.Save();
        PlayerPrefs.SetInt("LoadGame", 1);
        Menu();
        Run("click NewGame\nframes 1");
        // Once a save exists and the LoadGame flag is set, NewGame hides LoadGame and asks for
        // confirmation. Yes starts over with 20000 and resets the flag to 0.
        Assert.Equal((false, true), (On("LoadGame"), On("NewGameWindow")));
        Assert.False(Shown("GameManager"));
        Run("click NewGameNo");
        Assert.False(On("NewGameWindow"));
        Run("click NewGame");
        Assert.True(On("NewGameWindow"));
        Run("click NewGameYes\nframes 1");
        Assert.Equal((20000f, 0), (GM.money, PlayerPrefs.GetInt("LoadGame")));
    }

    [Fact]
    public void LoadGameStartsTheSavedFarm()
    {
        NewFarm();
        GM.money = 777;
        ACM.Save();
        Menu();
        // The menu reads the saved money, and LoadGame restores it and sets the flag to 1.
        Assert.Equal("777", Txt("Money"));
        Run("click LoadGame\nframes 1");
        Assert.Equal((1, 777f, "777"), (PlayerPrefs.GetInt("LoadGame"), GM.money, Txt("Money")));
    }

    [Fact]
    public void NewFarmBuildsGridVehiclesMoneyAndPrices()
    {
        PlayerPrefs.SetInt("ResourceCost 3", 7);
        PlayerPrefs.SetInt("shopCost 0", 4321);
        PlayerPrefs.SetInt("costOfLivestock 1", 250);
        NewFarm();
        // Every slot of the 153 × 168 grid holds a cell controller.
        Assert.Equal(153 * 168, ACM._singleCellContr.Cast<SingleCellController>().Count(c => c != null));
        Assert.True(Shown("Terrain"));
        // The prefab indices list the four starting vehicles, then the three starting instruments,
        // in spawn order.
        Assert.Equal(new[] { 0, 28, 36, 32, 6, 20, 24 }, GM.Vehicles.Concat(GM.Instruments).Select(v => v.GetComponent<WherIsMyConnectionPoint>().IndexOfVehiclePrefab));
        Assert.Equal("20000", Txt("Money"));
        // Prefs override only the keys set here. Shop 3 takes 7 from "ResourceCost 3", shop 4
        // keeps 3, vehicle 1 keeps 5000 and livestock 0 keeps 100.
        Assert.Equal((7, 3), (GM.Shops[3].ResourceCost, GM.Shops[4].ResourceCost));
        var shop = Find<VehiclesShopManager>("VehiclesShopManager");
        Assert.Equal((4321, 5000, "4321"), (shop.CostOfVehicles[0], shop.CostOfVehicles[1], shop.shopCostText[0].text));
        Assert.Equal(new[] { 100f, 250f }, Find<AllLivestock>("AllLivestock").CostOfLivestock[..2]);
    }

    [Fact]
    public void AutosavesEveryMinuteAndLoadButtonReloads()
    {
        NewFarm();
        var file = Path.Combine(data, "playerInfo.dat");
        // paused; 1796 frames of 1/30 s stay under 60 s of real time
        Run("click Pause\nhold Gas 1\nframes 1795");
        Assert.False(File.Exists(file));
        // Ten more frames take the total past 60 s, so the save file appears, the saving window
        // opens and the gas input is reset to 0.
        Run("frames 10");
        Assert.Equal((true, true, 0f), (File.Exists(file), On("SavingWindow"), Find<RCCUIController>("Gas").input));
        GM.money = 5;
        var old = GM;
        // LoadGame rebuilds the scene with a new GameManager. The money of 5 set after saving is
        // lost, and the saved 20000 comes back.
        Run("click SavingOk\nclick LoadGame\nframes 1");
        Assert.NotSame(old, GM);
        Assert.Equal((20000f, 1), (GM.money, PlayerPrefs.GetInt("LoadGame")));
    }

    [Fact]
    public void PauseResumeAndSuperFastTime()
    {
        NewFarm();
        Run("click Pause");
        Assert.Equal(0f, Time.timeScale);
        Run("click Resume");
        Assert.Equal(1f, Time.timeScale);
        Run("click SuperTime\nframes 1");
        // SuperTime runs at ten times speed and shows its icon. Resume returns to normal speed and
        // hides the icon.
        Assert.Equal((10f, true), (Time.timeScale, On("SuperTimeIcon")));
        Run("click Resume\nframes 1");
        Assert.False(On("SuperTimeIcon"));
    }

    [Fact]
    public void BackToMenuStopsTheAdInterval()
    {
        NewFarm();
        Assert.Contains("Ad interval stopped: interval", Output(() => Run("click BackToMenu\nframes 1")));
        Assert.Equal((true, false), (Shown("MenuManager"), Shown("GameManager")));
    }

    [Fact]
    public void ControlTypeIsSavedAndReadBack()
    {
        NewFarm();
        Assert.Equal(CT.Arrows, GM.controlType);
        Run("click Controls1");
        // Controls1 sets the current vehicle's controller to the steering wheel and stores 1 under
        // "controltype". Restarting scene 1 reads the stored value back.
        Assert.Equal(CT.SteeringWheel, GM.CurrentVehicle.GetComponent<RCCCarControllerV2>().controlType);
        Assert.Equal(1, PlayerPrefs.GetInt("controltype"));
        Runtime.Start(1);
        Assert.Equal(CT.SteeringWheel, GM.controlType);
    }

    [Fact]
    public void TextStyleTakesTheBaseStyle()
    {
        Runtime.Start(1);
        var text = Find<Text>("StyledText");
        // At start the text takes its size, shadow and outline from the base style.
        Assert.Equal(24, text.fontSize);
        var shadow = text.GetComponent<Shadow>();
        Assert.Equal((new Vector2(1, -1), Color.grey, new Vector2(1, 1)), (shadow.effectDistance, shadow.effectColor, text.GetComponent<Outline>().effectDistance));
        var style = Find<TextStylesBase>("TextStylesBase").styles[0];
        (style.textSize, style.textColor) = (30, new Color(1, 0, 0, 1));
        // After the base style is changed and isTest is set, the next frame copies the new size
        // and colour onto the text.
        text.GetComponent<TextStyle>().isTest = true;
        Frames(1);
        Assert.Equal((30, new Color(1, 0, 0, 1)), (text.fontSize, text.color));
    }

    [Fact]
    public void NoMoneyWindowSoundsAndAds()
    {
        NewFarm();
        GM.money = 0;
        AtShop(3);
        var log = Output(() =>
        {
            Run("click Buy");
            Assert.True(On("NoMoneyPanel"));
            Run("click NoMoneyClose");
            Assert.False(On("NoMoneyPanel"));
            // Watching the ad from the no-money window closes it, and the log then shows the ad
            // line.
            Run("click Buy\nclick NoMoneyWatchAd");
            Assert.False(On("NoMoneyPanel"));
            GM.money = 1000;
            Run("click BuyAnimal0");
            var ads = Find<AdsAndAnalyticsManager>("AdsAndAnalyticsManager");
            ads.pSetEventStr("e1");
            ads.ShowAds("a1");
        });
        foreach (var line in new[] { "Sound: din", "Ad shown: missiontrigger2", "Ad shown: reward1", "Sound: buyDin", "Event: e1", "Ad shown: a1" })
            Assert.Contains(line, log);
    }

    [Fact]
    public void Menu_BalanceReachesFarm_MissingBookOrSheetKeepsPrefs()
    {
        WriteBook();
        Menu();
        Run("click NewGame\nframes 2");
        // Values come from WriteBook: shop 3 gets 10+3 = 13, vehicle 20 gets 1000+20 = 1020, and
        // livestock 2 gets 50+2 = 52.
        Assert.Equal((13, 1020, 52f), (GM.Shops[3].ResourceCost, Find<VehiclesShopManager>("VehiclesShopManager").CostOfVehicles[20],
            Find<AllLivestock>("AllLivestock").CostOfLivestock[2]));
        PlayerPrefs.SetInt("ResourceCost 3", 99);
        // Without the sheet, and later without the whole folder, the menu leaves the existing
        // prefs as they were.
        File.Delete(Sheet);
        Menu();
        Assert.Equal(99, PlayerPrefs.GetInt("ResourceCost 3"));
        Directory.Delete(Books, true);
        Menu();
        Assert.Equal((99, 1020), (PlayerPrefs.GetInt("ResourceCost 3"), PlayerPrefs.GetInt("shopCost 20")));
    }

    [Fact]
    public void SaveLoad_RoundTripKeepsFarm_LoadWithoutSaveDoesNothing()
    {
        NewFarm();
        var gm = GM;
        Run("click LoadGame\nframes 1");
        // With no save, LoadGame keeps the same GameManager and sets no flag.
        Assert.Same(gm, GM);
        Assert.False(PlayerPrefs.HasKey("LoadGame"));

        var cell = ACM._singleCellContr[7, 9];
        cell.Plugged = cell.Wet = cell.Fertilize = true;
        (cell.Seed, cell.GrowProgress) = (Res.c_Rye, 0.5f);
        var trailer = GM.Instruments[2].GetComponent<PseudoCollisionDetector>();
        (trailer.ChargeOfTheInstrument, trailer.typeOfSeed) = (300, Res.a_Milk);
        var combine = GM.Vehicles[1];
        combine.GetComponent<WherIsMyConnectionPoint>().Fuel = 42;
        combine.transform.position = new Vector3(700, 0, 350);
        combine.transform.rotation = Quaternion.Euler(0, 90, 0);
        (GM.Shops[10].ResourseAmount, GM.Shops[14].ResourseAmount, GM.Shops[21].ResourseAmount) = (123, 5, 6);
        GM.money = 4321;
        (TM.TutorialProgress, TM.Progress) = (3, 17);
        // Buying animal 1 shows a hint that must be dismissed before the second buy.
        Run("click BuyAnimal1\nclick AnimalHintOk\nclick BuyAnimal1");
        ACM.Save();
        PlayerPrefs.SetInt("LoadGame", 1);
        // Starting scene 1 with the LoadGame flag set loads the save instead of building a fresh
        // farm.
        Runtime.Start(1);

        cell = ACM._singleCellContr[7, 9];
        Assert.Equal((true, true, true, Res.c_Rye, 0.5f), (cell.Plugged, cell.Wet, cell.Fertilize, cell.Seed, cell.GrowProgress));
        // The loaded cell state is also shown: the rye renderer and the wet ground renderer are
        // enabled.
        Assert.True(cell.RyeRenderer[0].enabled && cell.Ground_WetRenderer.enabled);
        trailer = GM.Instruments[2].GetComponent<PseudoCollisionDetector>();
        Assert.Equal((300f, Res.a_Milk), (trailer.ChargeOfTheInstrument, trailer.typeOfSeed));
        combine = GM.Vehicles[1];
        Assert.Equal((42f, 700f, 350f), (combine.GetComponent<WherIsMyConnectionPoint>().Fuel, combine.transform.position.x, combine.transform.position.z));
        Assert.Equal(90f, combine.transform.eulerAngles.y, 3);
        Assert.Equal(new[] { "123", "5", "6" }, new[] { 10, 14, 21 }.Select(k => GM.Shops[k].MyText.text));
        // The 4321 set before the purchases, less two animals at 200 each, gives 3921. Tutorial
        // progress is restored as well.
        Assert.Equal((3921f, 3, 17), (GM.money, TM.TutorialProgress, TM.Progress));
        var stock = Find<AllLivestock>("AllLivestock");
        Assert.Equal((2, true, false), (stock.LivestockAmount[1], On("Sheep1"), On("Sheep2")));
        Run("click BuyAnimal1");
        // The hint was already dismissed before saving, so a third purchase goes through without
        // showing it.
        Assert.Equal((3, false), (stock.LivestockAmount[1], Shown("AnimalHint")));
    }
}

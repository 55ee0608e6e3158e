/*
 * Covers the shops for fuel, seeds, water and fertilizer, the buy button, the drift of market
 * prices, the loading and unloading of storage shops, and selling. Hitch plugs whichever tool is
 * parked at a given x, and At moves the vehicle to shop k and reads the buy button. A buy fills
 * the hitched tool up to 1000, or spends all remaining money on part of a fill. A different seed
 * type replaces the old load, and it is charged as a full fill.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using R = Shop.ResourceType;

public class ShopTests : Game
{
    /// <summary>
    /// These are the allowed bounds of the 11 SellCost entries at shops 0-2. Drift clamps to them:
    /// 1000 falls to Max[1] = 60, and 0 rises to Min[2] = 40.
    /// </summary>
    static readonly int[] Min = { 0, 30, 40, 60, 55, 40, 45, 190, 120, 0, 0 }, Max = { 0, 60, 65, 100, 100, 50, 70, 220, 140, 100, 100 };

    /// <summary>
    /// One frame after the move lets the tool come into reach before Plug is clicked. The result is
    /// null if nothing was hitched.
    /// </summary>
    static PseudoCollisionDetector Hitch(int x)
    {
        GM.CurrentVehicle.transform.position = new Vector3(x, 0, 333);
        Frames(1);
        Run("click Plug");
        return GM.Curr_PCD;
    }

    static string At(int k)
    {
        // Returning to the origin first makes the vehicle leave the previous shop before AtShop
        // places it at shop k.
        GM.CurrentVehicle.transform.position = Vector3.zero;
        Frames(1);
        AtShop(k);
        return Button();
    }

    /// <summary>
    /// The button reads "none" when it is hidden. Otherwise it is the icon's sprite name, followed
    /// by the total cost only when that is shown, as in "buy 3000".
    /// </summary>
    static string Button() => !GM.GUI_buy_button.activeSelf ? "none"
        : GM.ImageForShopButton.sprite.name + (GM.TotalCost_GO.activeSelf ? " " + GM.TotalCost_txt.text : "");

    [Fact]
    public void BuysFuelSeedsWaterAndFertilizer()
    {
        NewFarm();
        GM.WIMCP.Fuel = 50;
        At(3);
        Run("click Buy");
        // Topping up from 50 to 100 costs 50 × 2 = 100.
        Assert.Equal(100, GM.WIMCP.Fuel);
        var seeder = Hitch(580);
        At(5);
        Run("click Buy");
        // At shop 5, the seeder is filled to capacity with rye.
        Assert.Equal((R.c_Rye, 1000f), (seeder.typeOfSeed, seeder.ChargeOfTheInstrument));
        Run("click NextVehicle\nclick NextVehicle");
        At(8);
        Run("click Buy");
        Assert.Equal((R.r_Water, 1000f), (GM.Curr_PCD.typeOfSeed, GM.Curr_PCD.ChargeOfTheInstrument));
        Run("click NextVehicle");
        At(9);
        Run("click Buy");
        Assert.Equal((R.r_Fertilize, 1000f), (GM.Curr_PCD.typeOfSeed, GM.Curr_PCD.ChargeOfTheInstrument));
        // 20000 - 50 x 2 - 1000 x 3 - 1000 x 1 - 1000 x 2
        Assert.Equal("13900", GM.Money_Text.text);
    }

    [Fact]
    public void BuyButtonShowsIconAndTotalCost()
    {
        NewFarm();
        Assert.False(GM.GUI_buy_button.activeSelf);
        Hitch(580);
        Assert.Equal("buy 3000", At(4));
        Assert.Equal("none", At(10));
        Run("click Plug");
        var trailer = Hitch(600);
        trailer.typeOfSeed = R.c_Wheat;
        trailer.ChargeOfTheInstrument = 100;
        // Selling 100 wheat at shop 0 shows 100 × SellCost[1] as the total.
        Assert.Equal("buy " + 100 * GM.Shops[0].SellCost[1], At(0));
    }

    [Fact]
    public void MarketPricesStartInRangeDriftAndShow()
    {
        NewFarm();
        foreach (var k in new[] { 0, 1, 2 })
            for (int i = 0; i < 11; i++)
                Assert.InRange(GM.Shops[k].SellCost[i], Min[i], Max[i]);
        Hitch(600).typeOfSeed = R.c_Wheat;
        // An out-of-range price is clamped on the next drift, which comes after 300 s. The shop
        // text shows the price of the crop the trailer holds, per kg.
        GM.Shops[0].SellCost[1] = 1000;
        Frames(1, 301);
        Assert.Equal(60, GM.Shops[0].SellCost[1]);
        Assert.Equal("60/kg", GM.Shops[0].MyText.text);
        for (int i = 0; i < 8; i++)
        {
            // The North, South and West boards list shops 2, 1 and 0, entries 1 to 8.
            Assert.Equal("" + GM.Shops[2].SellCost[i + 1], Find<Text>("North" + i).text);
            Assert.Equal("" + GM.Shops[1].SellCost[i + 1], Find<Text>("South" + i).text);
            Assert.Equal("" + GM.Shops[0].SellCost[i + 1], Find<Text>("West" + i).text);
        }
    }

    [Fact]
    public void Buy_FullFillOrAllMoneyForAPartAndNoMoneyWindow()
    {
        NewFarm();
        GM.WIMCP.Fuel = 40;
        GM.money = 120;
        At(3);
        Run("click Buy");
        // Filling from 40 to 100 costs 60 × 2 = 120, exactly all the money. With nothing left, Buy
        // opens the no-money panel.
        Assert.Equal((100f, 0f), (GM.WIMCP.Fuel, GM.money));
        var panel = Find<NoMoneyWindow>("NoMoneyWindow").panel;
        Assert.False(panel.activeSelf);
        Run("click Buy");
        Assert.True(panel.activeSelf);
        var seeder = Hitch(580);
        seeder.typeOfSeed = R.c_Wheat;
        seeder.ChargeOfTheInstrument = 10;
        GM.money = 50;
        At(4);
        Run("click Buy");
        // With 50 money, 50 / 3 = 16.67 units are bought, giving 10 + 16.67 = 26.67.
        Assert.Equal(26.67, seeder.ChargeOfTheInstrument, 2);
        Assert.Equal("0", GM.Money_Text.text);
        GM.money = 5000;
        At(5);
        Run("click Buy");
        // Rye replaces the wheat left in the seeder and is charged as a full 1000 × 3 = 3000, so
        // 5000 drops to 2000.
        Assert.Equal((R.c_Rye, 1000f, 2000f), (seeder.typeOfSeed, seeder.ChargeOfTheInstrument, GM.money));
    }

    [Fact]
    public void Shop_LoadsUnloadsAndSellsByCrop()
    {
        NewFarm();
        var s = GM.Shops;
        var trailer = Hitch(600);
        s[10].ResourseAmount = 300;
        At(10);
        Run("click Buy");
        Assert.Equal((300f, 0f), (trailer.ChargeOfTheInstrument, s[10].ResourseAmount));
        s[10].ResourseAmount = 1500;
        Run("click Buy");
        // The trailer holds at most 1000. From 1500 in stock it takes the 700 it still lacks,
        // which leaves 800.
        Assert.Equal((R.c_Wheat, 1000f, 800f), (trailer.typeOfSeed, trailer.ChargeOfTheInstrument, s[10].ResourseAmount));
        s[11].ResourseAmount = 500;
        At(11);
        Run("click Buy");
        Assert.Equal((R.c_Rye, 500f, 0f), (trailer.typeOfSeed, trailer.ChargeOfTheInstrument, s[11].ResourseAmount));
        At(15);
        Run("click Buy");
        // Shop 15 takes the rye unload, and the trailer is left empty with type NA.
        Assert.Equal((R.NA, 0f, 500f), (trailer.typeOfSeed, trailer.ChargeOfTheInstrument, s[15].ResourseAmount));
        s[18].ResourseAmount = 50;
        At(18);
        Run("click Buy");
        Assert.Equal((R.a_Eggs, 50f), (trailer.typeOfSeed, trailer.ChargeOfTheInstrument));
        At(0);
        // Selling pays the carried amount times the shop's price, with eggs at index 6.
        float pay = 50 * s[0].SellCost[6];
        Run("click Buy");
        Assert.Equal((R.NA, 0f, 20000 + pay), (trailer.typeOfSeed, trailer.ChargeOfTheInstrument, GM.money));
        Run("click NextVehicle");
        var harvester = GM.Curr_PCD;
        harvester.typeOfSeed = R.c_Carrots;
        harvester.ChargeOfTheInstrument = 200;
        At(10);
        Run("click Buy");
        // The harvester carrying carrots takes nothing from wheat shop 10. Unloading at shop 13
        // then moves all 200 across.
        Assert.Equal((200f, 800f), (harvester.ChargeOfTheInstrument, s[10].ResourseAmount));
        At(13);
        Run("click Buy");
        Assert.Equal((R.NA, 0f, 200f), (harvester.typeOfSeed, harvester.ChargeOfTheInstrument, s[13].ResourseAmount));
    }

    [Fact]
    public void BuyButton_ReachAvailabilityIconsAndFit()
    {
        NewFarm();
        Assert.Equal("fuel", At(3));
        // 3.5 x 3.5 = 12.25, past the reach of 10
        GM.CurrentVehicle.transform.position += new Vector3(0, 0, 3.5f);
        Frames(1);
        Assert.Equal("none", Button());
        GM.Shops[3].Shop_Availability = false;
        Assert.Equal("none", At(3));
        Assert.Equal("none", At(4));
        var seeder = Hitch(580);
        seeder.typeOfSeed = R.c_Wheat;
        seeder.ChargeOfTheInstrument = 500;
        // Wheat at shop 4 only needs the missing 500: 500 × 3 = 1500. Rye at shop 5 replaces the
        // load and costs the full 3000.
        Assert.Equal("buy 1500", At(4));
        Assert.Equal("buy 3000", At(5));
        Run("click Plug");
        Hitch(600);
        Assert.Equal("load", At(10));
        Assert.Equal("load", At(18));
        Assert.Equal("unload", At(14));
        Run("click NextVehicle");
        Assert.Equal("unload", At(13));
        Run("click NextVehicle");
        GM.Curr_PCD.ChargeOfTheInstrument = 400;
        GM.money = 100;
        // With 600 missing and only 100 money, the button shows just the 100 that can be spent.
        // Shop 9 offers nothing for this tool.
        Assert.Equal("buy 100", At(8));
        Assert.Equal("none", At(9));
    }

    [Fact]
    public void Market_DriftOncePer300sClampedAndIconShown()
    {
        NewFarm();
        var shop = GM.Shops[1];
        var trailer = Hitch(600);
        trailer.typeOfSeed = R.c_Rye;
        shop.SellCost[2] = 0;
        // Prices stay put until 300 s have passed: 299 s changes nothing, while 2 s more clamps 0
        // up to 40 and shows the rye icon.
        Frames(1, 299);
        Assert.Equal(0, shop.SellCost[2]);
        Frames(1, 2);
        Assert.Equal(40, shop.SellCost[2]);
        Assert.Equal("40/kg", shop.MyText.text);
        Assert.True(shop.CulturesIcons[2].activeSelf);
        Assert.Equal("resource2", shop.CulturesIcons[2].GetComponent<Image>().sprite.name);
        shop.SellCost[2] = 0;
        trailer.typeOfSeed = R.r_Water;
        Frames(1, 298);
        Assert.Equal(0, shop.SellCost[2]);
        Frames(1, 3);
        // When the trailer holds water, which has no price here, the text falls back to "Shop" and
        // the crop icon is hidden.
        Assert.Equal("Shop", shop.MyText.text);
        Assert.False(shop.CulturesIcons[2].activeSelf);
    }
}

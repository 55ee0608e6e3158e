/*
 * Covers the shop tabs for buying vehicles and instruments, buying animals and what they produce,
 * and the order and counting of the tutorial. Livestock production is driven through Frames with a
 * time step: each animal adds to a per-kind timer, and when the timer passes its cooldown, one
 * unit is produced and feed is drawn from a feeder shop. The tutorial tests lower ProgressReq so
 * that a few worked cells finish a step, then press each step's button in order.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TutorialAndLivestockTests : Game
{
    static bool NoMoney => Find<NoMoneyWindow>("NoMoneyWindow").panel.activeSelf;

    [Fact]
    public void BuysVehiclesAndInstrumentsFromShopTabs()
    {
        NewFarm();
        Run("click ShopTab1\nclick BuyVehicle6");
        var plow = GM.Instruments[3];
        // The plow from tab 1 costs 2000, and it spawns at least √80 ≈ 8.9 units from every other
        // vehicle and tool.
        Assert.Equal("18000", Find<Text>("Money").text);
        Assert.All(GM.Vehicles.Concat(GM.Instruments).Where(v => v != plow),
            v => Assert.True((v.transform.position - plow.transform.position).sqrMagnitude >= 80));
        GM.CurrentVehicle.transform.position = plow.transform.position + new Vector3(0, 0, 3);
        Frames(1);
        Run("click Plug");
        Assert.Same(plow, GM.Curr_PCD.gameObject);

        Run("click ShopTab0\nclick BuyVehicle1\nclick PreviousVehicle");
        Assert.Equal(5, GM.Vehicles.Count);
        // PreviousVehicle from the tractor wraps to the newest vehicle, at index 4. The tractor
        // bought there cost 5000.
        Assert.Same(GM.Vehicles[4], GM.CurrentVehicle);
        Assert.Equal("Tractor1(Clone)", GM.CurrentVehicle.name);
        Assert.Equal(13000f, GM.money);
    }

    [Fact]
    public void VehicleShop_TabsSpawnPointsAndNoMoney()
    {
        NewFarm();
        Run("click ShopTab0\nclick ShopTab2");
        Color grey = new Color32(101, 101, 101, 255), white = new Color32(255, 255, 255, 255);
        for (int k = 0; k < 7; k++)
        {
            // Only the selected tab is white and only its panel is shown. All the others are grey
            // and hidden.
            Assert.Equal(k == 2 ? white : grey, Find<Image>("ShopTab" + k).color);
            Assert.Equal(k == 2, Shown("VehiclePanel" + k));
        }

        GM.isTriggerShop = true;
        Run("click BuyVehicle20\nclick BuyVehicle21");
        // Each bought instrument takes one spawn point and marks it with isPlace.
        var taken = GM.spawnPoints.Where(p => p.GetComponent<SpawnController>().isPlace).Select(p => p.position).ToArray();
        Assert.Equal(2, taken.Length);
        Assert.Contains(GM.Instruments[3].transform.position, taken);
        Assert.Contains(GM.Instruments[4].transform.position, taken);

        GM.money = 100;
        Run("click BuyVehicle22");
        Assert.True(NoMoney);
        // Without enough money, nothing spawns, the money is unchanged and the no-money panel
        // opens.
        Assert.Equal(5, GM.Instruments.Count);
        Assert.Equal(100f, GM.money);
    }

    [Fact]
    public void BuysAnimalsThatProduceFromTheirFeeder()
    {
        NewFarm();
        Run("click BuyAnimal3\nclick AnimalHintOk\nclick BuyAnimal3");
        // Two cows cost 1000 in total. The first purchase shows the hint, which must be dismissed
        // before the second.
        Assert.Equal(19000f, GM.money);
        Assert.Equal(new[] { true, true, false }, new[] { "Cow0", "Cow1", "Cow2" }.Select(Shown));
        GM.Shops[17].ResourseAmount = 3;
        // 2 cows x 5.1 s passes the cooldown of 10
        Frames(1, 5.1f);
        // One unit of milk is produced at shop 21, at the cost of one unit of feed at shop 17.
        Assert.Equal(2f, GM.Shops[17].ResourseAmount);
        Assert.Equal("1", GM.Shops[21].MyText.text);
        Assert.Equal("2", Find<Text>("AnimalCount3").text);
    }

    [Fact]
    public void BuyAnimal_PriceCapHintAndNoMoney()
    {
        PlayerPrefs.SetInt("costOfLivestock 1", 250);
        NewFarm();
        var stock = Find<AllLivestock>("AllLivestock");
        Assert.Equal("100", Find<Text>("AnimalCost0").text);
        Assert.Equal("250", Find<Text>("AnimalCost1").text);
        Run("click BuyAnimal1");
        // The first buy at the overridden price of 250 shows the hint.
        Assert.Equal(19750f, GM.money);
        Assert.True(Shown("AnimalHint"));
        Run("click AnimalHintOk\nclick BuyAnimal1");
        Assert.False(Shown("AnimalHint"));
        Assert.Equal(2, stock.LivestockAmount[1]);

        stock.LivestockAmount[0] = 98;
        Run("click BuyAnimal0\nclick BuyAnimal0");
        // The herd is capped at 99, so only one chicken of the two is bought. Money goes 19750 −
        // 250 − 100 = 19400.
        Assert.Equal(99, stock.LivestockAmount[0]);
        Assert.Equal(19400f, GM.money);

        GM.money = 50;
        Run("click BuyAnimal2");
        Assert.Equal(0, stock.LivestockAmount[2]);
        Assert.True(NoMoney);
    }

    [Fact]
    public void Livestock_ProductionScalesWithHerdUsesUpPigsNeedsFood()
    {
        NewFarm();
        var stock = Find<AllLivestock>("AllLivestock");
        stock.LivestockAmount = new[] { 5, 3, 2, 0 };
        GM.Shops[14].ResourseAmount = GM.Shops[16].ResourseAmount = 10;
        // 5 chickens x 2.1 s pass the cooldown of 10, 2 pigs reach 4.2
        Frames(1, 2.1f);
        Assert.Equal(new[] { 1f, 0f, 0f }, new[] { 18, 19, 20 }.Select(k => GM.Shops[k].ResourseAmount));
        // The pig clock shows timer over cooldown: 4.2 / 10 = 0.42. The sheep timer stays at 0,
        // because its feeder was never stocked.
        Assert.Equal(0.42, Find<Image>("Clock2").fillAmount, 3);
        Assert.Equal(0f, stock.ResourceProductionTimers[1]);

        Frames(1, 3f);
        Assert.Equal(1f, GM.Shops[20].ResourseAmount);
        // Three more seconds bring the pigs to 4.2 + 2 × 3 = 10.2, so they produce one unit and
        // use one feed. Producing also uses up a pig, and the shown pigs and counts follow.
        Assert.Equal(9f, GM.Shops[16].ResourseAmount);
        Assert.Equal(0f, GM.Shops[19].ResourseAmount);
        Assert.Equal(1, stock.LivestockAmount[2]);
        Assert.True(Shown("Pig0") && !Shown("Pig1"));
        Assert.Equal(new[] { "5", "3", "1", "0" }, Enumerable.Range(0, 4).Select(i => Find<Text>("AnimalCount" + i).text));
    }

    [Fact]
    public void TutorialStepsInOrder()
    {
        NewFarm();
        var tm = Find<TutorialManager>("GameManager");
        // Five worked cells now finish a step. Over cells 5-9 of one row, a single frame of work
        // can complete one.
        tm.ProgressReq = 5;
        // there the five work points lie on cells (5..9, 6)
        var cells = new Vector3(560, 0, 330);
        void Done(int k)
        {
            Assert.Equal(k, tm.TutorialProgress);
            Assert.True(Shown("TutorialPanel" + k));
            Assert.Equal(0f, Time.timeScale);
            // Each step pauses the game and shows its panel. Pressing its button must print
            // nothing, and step 9 uses TutorialFinish.
            Assert.Equal("", Run(k < 9 ? "click TutorialOk" + k : "click TutorialFinish"));
        }
        void WorkWith(string clicks)
        {
            Run(clicks);
            // Each tool is given charge before it is placed over the cells, so it has something to
            // spend there.
            GM.Curr_PCD.ChargeOfTheInstrument = 100;
            GM.CurrentVehicle.transform.position = cells;
            Frames(1);
        }

        Run("click Plug");
        Frames(1);
        Done(1);
        WorkWith("click NextVehicle\nclick NextVehicle");
        Done(2);
        Run("click PreviousVehicle\nclick PreviousVehicle\nclick Plug");
        GM.CurrentVehicle.transform.position = new Vector3(580, 0, 333);
        Frames(1);
        Run("click Plug");
        AtShop(4);
        Run("click Buy");
        Done(3);
        GM.CurrentVehicle.transform.position = cells + new Vector3(0, 0, 1);
        Frames(1);
        Done(4);
        Run("click Plug");
        GM.CurrentVehicle.transform.position = new Vector3(600, 0, 335);
        WorkWith("click PreviousVehicle");
        Done(5);
        Run("click SuperTime");
        Done(6);
        Run("click PreviousVehicle\nclick PreviousVehicle");
        GM.CurrentVehicle.transform.position = cells;
        Frames(1);
        Done(7);
        AtShop(10);
        Run("click Buy");
        Done(8);
        Run("click PreviousVehicle");
        GM.Curr_PCD.typeOfSeed = Shop.ResourceType.c_Wheat;
        GM.Curr_PCD.ChargeOfTheInstrument = 10;
        AtShop(0);
        Assert.Equal("Load agriculture into trailer and sell it", Find<Text>("TutorialText").text);
        Run("click Buy");
        Done(9);
        Assert.Equal(10, tm.TutorialProgress);
        // After the last step, tutorial mode is switched off in both managers and its panels are
        // hidden.
        Assert.False(GM.Tutorial || ACM.Tutorial || Shown("TutorialInfo") || Shown("TutorialPanel9"));
    }

    [Fact]
    public void Tutorial_CountsRequiredActionsOnlyInTheirStep()
    {
        NewFarm();
        var tm = Find<TutorialManager>("GameManager");
        Assert.Equal("Plow the field: 0/150", Find<Text>("TutorialText").text);
        tm.ProgressReq = 8;
        Run("click SuperTime\nclick Resume\nclick Plug");
        Frames(1);
        Assert.Equal(0, tm.TutorialProgress);
        // Five cells plowed in one frame count 5 of 8 in both texts, but the step stays 0. Resume
        // has undone SuperTime.
        Assert.Equal("Plow the field: 5/8", Find<Text>("TutorialText").text);
        Assert.Equal("Plow the field: 5/8", Find<Text>("PauseMenuTutorialText").text);
        Assert.Equal(1f, Time.timeScale);

        // One row further on, 3.4 units, five more cells reach 10 ≥ 8 and end the step. The new
        // step starts counting from 0, not from the surplus.
        GM.CurrentVehicle.transform.position += new Vector3(0, 0, 3.4f);
        Frames(1);
        Assert.Equal(1, tm.TutorialProgress);
        Assert.Equal("Attach sprinkler, buy water and water the filed 0/8", Find<Text>("TutorialText").text);
        Assert.True(Shown("TutorialPanel1"));
    }
}

/*
 * Drives the farm scene through scripted Run commands (click, hold, key, frames, screen) and
 * checks vehicles, hitched tools and field cells. The static helpers read GM afresh on every use,
 * so Car, Pos, Pcd and Load follow whichever vehicle is driven after NextVehicle or
 * PreviousVehicle. Each test starts with NewFarm, moves the vehicle or hitches a tool, steps
 * frames so the game's own update and trigger code runs, and then asserts. Set and C write or read
 * grid cells directly, so a test can prepare a row without driving over it first.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Kind = PseudoCollisionDetector.TypeOfInstrument;
using Res = Shop.ResourceType;

public class FieldTests : Game
{
    static GameObject Car => GM.CurrentVehicle;
    /// <summary>
    /// Setting Pos moves the transform directly. Tests step at least one frame after it so that
    /// reach, triggers and field work see the new place.
    /// </summary>
    static Vector3 Pos { get => Car.transform.position; set => Car.transform.position = value; }
    static PseudoCollisionDetector Pcd => GM.Curr_PCD;
    /// <summary>
    /// Returns the text of the "screen" command. Tests look in it for bracketed button names such
    /// as "[Plug]" and for lines such as "FuelText: 99/100".
    /// </summary>
    static string Screen => Run("screen");
    static RCCCarControllerV2 Rcc => Car.GetComponent<RCCCarControllerV2>();
    /// <summary>
    /// The first index is the cell within a row, as the column, and the second is the row. Over
    /// works cells 5-9 of row j, and Set writes row 20.
    /// </summary>
    static SingleCellController C(int i, int j) => ACM._singleCellContr[i, j];
    /// <summary>
    /// Instantiated prefabs carry a "(Clone)" suffix, so the search adds it to the prefab name.
    /// </summary>
    static GameObject Tool(string name) => GM.Instruments.Find(g => g.name == name + "(Clone)");
    /// <summary>
    /// Squared distance under 1e-4 means the two points agree to within 0.01 units.
    /// </summary>
    static void Near(Vector3 a, Vector3 b) => Assert.True((a - b).sqrMagnitude < 1e-4);
    /// <summary>
    /// Reads and writes the charge of the currently hitched tool. With nothing hitched, Pcd is null
    /// and any use throws.
    /// </summary>
    static float Load { get => Pcd.ChargeOfTheInstrument; set => Pcd.ChargeOfTheInstrument = value; }
    static Vector3 V(float x, float z) => new Vector3(x, 0, z);
    static float Y(GameObject g) => g.transform.localPosition.y;
    /// <summary>
    /// The dot product of the unit forward vector with the offset equals the offset's length only
    /// when forward points along that offset. Two decimals are checked.
    /// </summary>
    static void Faces(Transform t, Vector3 d) => Assert.Equal(MathF.Sqrt((d - t.position).sqrMagnitude), Vector3.Dot(t.forward, d - t.position), 2);
    /// <summary>
    /// Leaves a trace of fuel and holds the gas for two frames, so consumption reaches zero and the
    /// out-of-fuel state is entered. The gas stays held afterwards.
    /// </summary>
    static void Drain() { GM.WIMCP.Fuel = 0.001f; Run("hold Gas 1\nframes 2"); }
    /// <summary>
    /// Parks the vehicle 3 units ahead in z of the named tool, then clicks Plug after one frame so
    /// the tool is in reach.
    /// </summary>
    static void Hitch(string name) { Pos = Tool(name).transform.position + V(0, 3); Run("frames 1\nclick Plug"); }
    // points "back" behind the vehicle on cells 5-9 of row j
    static void Over(int j, float back) { Pos = V(559.8f, 304 + 3.4f * j + back); Frames(1); }

    /// <summary>
    /// A seeded cell gets GrowProgress 1, which makes it ready to harvest, and an unseeded cell
    /// gets 0. Plugged is the plowed flag.
    /// </summary>
    static SingleCellController Set(int i, bool plowed, bool wet, Res seed = Res.NA)
    {
        var c = C(i, 20);
        (c.Plugged, c.Wet, c.Seed, c.GrowProgress) = (plowed, wet, seed, seed == Res.NA ? 0 : 1);
        return c;
    }

    [Fact]
    public void PlugHitchesAndUnhitches()
    {
        NewFarm();
        Assert.Contains("[Plug]", Screen);
        var plow = Tool("Plow6");
        // At start the plow is in reach, so Plug is offered. Once hitched, the hinge joint ties
        // the plow to the vehicle's connection point and the plow trails 3 units behind.
        Run("click Plug\nhold Gas 1\nframes 15");
        Assert.Equal(GM.WIMCP.ConnectionPoint.GetComponent<Rigidbody>(), plow.GetComponent<HingeJoint>().connectedBody);
        Near(Pos - V(0, 3), plow.transform.position);
        Assert.Contains("[Plug]", Screen);
        // After unplugging, Curr_PCD is cleared and the hinge is freed, so driving leaves the plow
        // more than 6 units behind and out of reach of the Plug button.
        Run("hold Gas 0\nclick Plug\nhold Gas 1\nframes 15");
        Assert.Null(Pcd);
        Assert.Null(plow.GetComponent<HingeJoint>().connectedBody);
        Assert.True(Pos.z - plow.transform.position.z > 6);
        Assert.DoesNotContain("[Plug]", Screen);
    }

    [Fact]
    public void Hitching_ReachMountPointsAndSpeedCap()
    {
        NewFarm();
        Pos = V(560, 340);
        // At (560, 340) no tool is in reach, so PlugUnplug must leave nothing hitched.
        GM.PlugUnplug();
        Assert.Null(Pcd);
        Hitch("Seeder20");
        Near(GM.WIMCP.ConnectionPointForSeeder.transform.position, Tool("Seeder20").transform.position);
        // While the seeder is hitched, maxspeed is capped at 40. Unplugging restores MyMaxSpeed,
        // here 50, and leaves the seeder kinematic.
        Assert.Equal(40, Rcc.maxspeed);
        Rcc.MyMaxSpeed = 50;
        Run("click Plug");
        Assert.Equal(50, Rcc.maxspeed);
        Assert.True(Tool("Seeder20").GetComponent<Rigidbody>().isKinematic);
        Hitch("Trailer24");
        Near(GM.WIMCP.ConnectionPointForTrailer.transform.position, Tool("Trailer24").transform.position);
    }

    [Fact]
    public void Physics_PlowInAndOutOfFieldPlowsOnlyInside()
    {
        NewFarm();
        Run("click Plug\nframes 1");
        var plow = Pcd;
        Assert.True(plow.InsideField);
        // Holding the brake for 75 frames moves the rig out of the field. The plow stays 3 units
        // behind, and InsideField goes false.
        Run("hold Brake 1\nframes 75");
        Assert.False(plow.InsideField);
        Near(Pos - V(0, 3), plow.transform.position);
        Run("hold Brake 0\nhold Gas 1\nframes 30");
        Assert.True(plow.InsideField);
        // plow box left of the field (x < 534.3), a point over column 1
        Pos += V(-27.5f, 0);
        Run("frames 30");
        Assert.False(plow.InsideField || C(1, 4).Plugged);
        // One more unit in x brings the plow box over the field edge, so the cell under it is
        // plowed.
        Pos += V(1, 0);
        Run("frames 30");
        Assert.True(plow.InsideField && C(1, 7).Plugged);
    }

    [Fact]
    public void PlowWaterSowFertilizeAndHarvestCellByCell()
    {
        NewFarm();
        Run("click Plug\nhold Gas 1\nframes 25\nhold Gas 0\nframes 1");
        var c = C(7, 9);
        // Twenty-five frames of gas plow cells 5 to 7 of row 9 but not yet row 12. Plowing also
        // shows the ground renderer.
        Assert.True(c.Plugged && c.GroundRenderer.enabled && C(5, 9).Plugged && !C(7, 12).Plugged);
        // Two steps on from the tractor is the vehicle whose tool wets cells. The wet renderer
        // replaces the plain ground renderer.
        Run("click NextVehicle\nclick NextVehicle");
        Load = 5;
        Over(9, 4);
        Assert.True(c.Wet && c.Ground_WetRenderer.enabled && !c.GroundRenderer.enabled);
        Run("click PreviousVehicle\nclick PreviousVehicle\nclick Plug");
        Hitch("Seeder20");
        Load = 5;
        Pcd.typeOfSeed = Res.c_Wheat;
        Over(9, 5);
        // The seeder spends one unit per sown cell. A load of 5 ends at 0 over the five plowed,
        // wet cells 5-9, and the same rate appears as 10 to 9 in the next test.
        Assert.Equal((Res.c_Wheat, 0f), (c.Seed, Load));
        Assert.True(c.WheatRenderer[0].enabled);
        // From the tractor, one step back wraps to the fertilizer vehicle, and two more steps back
        // reach the harvester.
        Run("click PreviousVehicle");
        Load = 5;
        Over(9, 4);
        Assert.True(c.Fertilize);
        Run("click PreviousVehicle\nclick PreviousVehicle");
        Over(9, 4);
        // Harvesting takes the crop type into the harvester, empties the cell and resets it to
        // unplowed and dry.
        Assert.Equal((Res.c_Wheat, Res.NA), (Pcd.typeOfSeed, c.Seed));
        Assert.True(Load >= 1.25f);
        Assert.False(c.Wet || c.Plugged || c.WheatRenderer[0].enabled);
    }

    [Fact]
    public void FieldWork_InstrumentsWorkOnlyCellsTheyFit()
    {
        NewFarm();
        // Cell 5 is plowed and wet, and cell 6 is plowed but dry. Only cell 5 takes seed, so the
        // load drops from 10 to 9.
        var (c5, c6) = (Set(5, true, true), Set(6, true, false));
        Hitch("Seeder20");
        Load = 10;
        Pcd.typeOfSeed = Res.c_Wheat;
        Over(20, 5);
        Assert.Equal((Res.c_Wheat, Res.NA, 9f), (c5.Seed, c6.Seed, Load));
        // Cell 6 now holds fully grown rye. The harvester, which ends up carrying wheat from cell
        // 5, leaves the rye in place.
        Set(6, true, true, Res.c_Rye);
        Run("click NextVehicle");
        Over(20, 4);
        Assert.Equal((Res.c_Wheat, Res.NA, Res.c_Rye), (Pcd.typeOfSeed, c5.Seed, c6.Seed));
        Assert.True(c6.Wet);
        var (c7, c9) = (Set(7, true, false), Set(9, true, true));
        Run("click NextVehicle");
        Load = 10;
        Over(20, 4);
        Assert.Equal(9, Load);
        // Only cell 7, plowed and dry, is watered, at one unit: 10 to 9. Cell 5 was emptied by the
        // harvest, and cell 8 was never plowed.
        Assert.True(c7.Wet && !c5.Wet && !C(8, 20).Wet);
        Run("click NextVehicle");
        Load = 10;
        Over(20, 4);
        // The fertilizer covers the three plowed cells 6, 7 and 9 at one unit each, so 10 drops to
        // 7. The harvested cell 5 gets none.
        Assert.Equal(7, Load);
        Assert.True(c6.Fertilize && c7.Fertilize && c9.Fertilize && !c5.Fertilize);
    }

    [Fact]
    public void WetSownCellsGrowColumnByColumnFasterFertilized()
    {
        NewFarm();
        var cs = new[] { C(1, 5), C(1, 6), C(2, 5), C(1, 7) };
        foreach (var c in cs)
        {
            (c.Plugged, c.Wet, c.Seed, c.GrowProgress) = (true, c != cs[3], Res.c_Wheat, 0.25f);
            c.Wheat.transform.localScale = new Vector3(1, 0.25f, 1);
        }
        cs[1].Fertilize = true;
        Frames(1);
        // 0.3 x 1/30 s a visit, times 1.5, or 2 when fertilized
        Assert.Equal(0.265f, cs[0].GrowProgress, 4);
        Assert.Equal(0.27f, cs[1].GrowProgress, 4);
        // Column 2 is not visited on the first frame. Its first visit comes 153 frames later and
        // adds the same 0.015.
        Assert.Equal(0.25f, cs[2].GrowProgress);
        Frames(153);
        Assert.Equal(0.265f, cs[2].GrowProgress, 4);
        Assert.Equal(0.25f, cs[3].GrowProgress);
        // The next visit after 154 frames would reach 0.995 + 0.015 = 1.01. Progress is clamped at
        // 1, and the wheat's y scale follows progress.
        cs[0].GrowProgress = 0.995f;
        Frames(154);
        Assert.Equal((1f, 1f), (cs[0].GrowProgress, cs[0].Wheat.transform.localScale.y));
    }

    [Fact]
    public void NextPreviousVehicleWrapAndPark()
    {
        NewFarm();
        var tractor = Car;
        Run("click Plug\nclick NextVehicle");
        Assert.Equal(GM.Vehicles[1], Car);
        // The vehicle left behind is parked: its body becomes kinematic and its controller is
        // disabled. The newly driven vehicle is enabled and dynamic.
        Assert.True(tractor.GetComponent<Rigidbody>().isKinematic && !tractor.GetComponent<RCCCarControllerV2>().enabled);
        Assert.True(Rcc.enabled && !GM.CurVehRB.isKinematic);
        Assert.Equal(Kind.harvester, Pcd.typeOfInstrument);
        Run("click PreviousVehicle");
        Assert.Equal(tractor, Car);
        Assert.Equal(Tool("Plow6"), Pcd.gameObject);
        // PreviousVehicle from index 0 wraps to the last vehicle, and NextVehicle from there wraps
        // back to the tractor.
        Run("click PreviousVehicle");
        Assert.Equal((GM.Vehicles[3], Kind.fertilizer), (Car, Pcd.typeOfInstrument));
        Run("click NextVehicle");
        Assert.Equal(tractor, Car);
    }

    [Fact]
    public void PedalsDriveBurnFuelThenExpensiveFuel()
    {
        NewFarm();
        Run("hold Gas 1\nframes 30");
        // 60 km/h for 1 s; 0.1 fuel a second
        Assert.Equal(330 + 60 / 3.6f, Pos.z, 2);
        Assert.Equal(99.9f, GM.WIMCP.Fuel, 3);
        // After 0.1 of fuel is burned, the text shows 99, so the fraction is dropped.
        Assert.Contains("FuelText: 99/100", Screen);
        Drain();
        var z = Pos.z;
        Run("frames 10");
        Assert.Equal((z, 0f), (Pos.z, GM.WIMCP.Fuel));
        Assert.Contains("[OutOfFuel]", Screen);
        // With the default starting money of 20000, expensive fuel costs 3000, which leaves 17000.
        // The vehicle can move again.
        Run("click OutOfFuel\nclick ExpensiveFuel\nframes 10");
        Assert.Equal(17000, GM.money);
        Assert.True(Pos.z > z + 5);
        Assert.DoesNotContain("[OutOfFuel]", Screen);
    }

    [Fact]
    public void Fuel_EmptyStopsFreeFuelReleasesNoMoneyKeepsStopped()
    {
        NewFarm();
        Drain();
        Assert.True(Rcc.OutOfFuel);
        Assert.Equal(0, GM.WIMCP.Fuel);
        Run("click OutOfFuel\nclick FreeFuel\nframes 30");
        Assert.False(Rcc.OutOfFuel);
        // Free fuel gives 10. Because the gas is still held from Drain, 30 frames (1 s) burn 0.1
        // of it.
        Assert.Equal(9.9f, GM.WIMCP.Fuel, 3);
        GM.money = 0;
        Drain();
        // With no money, expensive fuel is refused. The vehicle stays out of fuel, and the
        // no-money window opens; closing it shows the out-of-fuel button again.
        Run("click OutOfFuel\nclick ExpensiveFuel\nframes 2");
        Assert.True(Rcc.OutOfFuel);
        Assert.Contains("[NoMoneyClose]", Screen);
        Run("click NoMoneyClose");
        Assert.Contains("[OutOfFuel]", Screen);
    }

    [Fact]
    public void ResourceBarShowsChargeNotForPlow()
    {
        NewFarm();
        Assert.DoesNotContain("ResourceText", Screen);
        Run("click Plug\nframes 1");
        // The bar is hidden with no tool and also with the plow hitched, since the plow has no
        // charge.
        Assert.DoesNotContain("ResourceText", Screen);
        Run("click NextVehicle\nclick NextVehicle\nframes 1");
        Assert.Contains("ResourceText: 0/1000", Screen);
        // Only resource icon 9 is active for this tool. The fill is charge over capacity, so 250
        // of 1000 gives 0.25.
        Assert.Equal(new[] { 9 }, Enumerable.Range(0, 11).Where(i => GM.GUI_ResourceIcon[i].activeSelf));
        Load = 250;
        var screen = Run("frames 1\nscreen");
        Assert.Contains("ResourceText: 250/1000", screen);
        Assert.Contains("ResourceFill: 0.25", screen);
    }

    [Fact]
    public void MapArrowFollowsPositionAndHeading()
    {
        NewFarm();
        Pos = V(554.78f, 329);
        Run("hold Right 1\nframes 15\nhold Right 0\nframes 1");
        var arrow = Find<RectTransform>("MapArrow");
        // midway in ArrowOnMap's Min..Max, 45 degrees right
        Assert.Equal(507.65, arrow.anchoredPosition.x, 0.01);
        Assert.Equal(507.85, arrow.anchoredPosition.y, 0.01);
        // A 45-degree turn to the right appears as a UI z angle of 315, which is -45 degrees.
        Assert.Equal(315, arrow.eulerAngles.z, 0.01);
        Run("click NextVehicle\nframes 1");
        // The map arrow follows whichever vehicle is current, so switching vehicles moves it.
        Assert.True(arrow.anchoredPosition.x > 800);
    }

    [Fact]
    public void LabelsFaceCameraWheelsTurnTrailerHitPushes()
    {
        NewFarm();
        Frames(2);
        var cam = Camera.main.transform.position;
        var label = Find<Canvas>("Label");
        Assert.True(label.enabled);
        // a canvas reads from behind its forward, so the label's forward points away from the camera
        Faces(label.transform, label.transform.position * 2 - cam);
        // A shop's PseudoCanvas, unlike the label, points straight at the camera.
        Faces(GM.Shops[0].PseudoCanvas, cam);
        Hitch("Trailer24");
        Run("hold Gas 1\nframes 10\nhold Gas 0\nframes 1");
        Assert.False(label.enabled);
        var wheel = Find<Transform>("Wheel").rotation;
        // The Wheel object copies the rotation of the rear-left wheel. A w of 1 would mean no
        // rotation, so driving must have turned it.
        Assert.Equal(Rcc.RearLeftWheelTransform.rotation, wheel);
        Assert.NotEqual(1, wheel.w);
        // Another vehicle is placed on the trailer while this vehicle moves in -z. After one frame
        // its velocity must equal its unit forward vector within 0.01.
        GM.CurVehRB.velocity = V(0, -5);
        GM.Vehicles[1].transform.position = Tool("Trailer24").transform.position;
        Frames(1);
        Near(Car.transform.forward, GM.CurVehRB.velocity);
    }

    [Fact]
    public void SoilClaimedByFieldShowsGroundAndWheat()
    {
        NewFarm();
        Run("key U\nframes 3");
        // After key U and three frames, every soil object is found through its LetTheWheatGrow
        // component. There are 153 × 168 of them, stored in column-major order.
        var soil = Runtime.Objects.Select(g => g.GetComponent<LetTheWheatGrow>()).Where(l => l).ToArray();
        Assert.Equal(153 * 168, soil.Length);
        // soil (a, b) at (350 + 3.4a, 200 + 3.4b); the new field touches a 56-68, b 32-44
        var (p, w, o) = (soil[62 * 168 + 40], soil[66 * 168 + 40], soil[10 * 168 + 10]);
        Assert.True(p.InField && !o.InField);
        Assert.Equal(("FieldCell", "Cell"), (p.tag, o.tag));
        // Hidden soil layers sit at local y = -100. Plowing raises the ground to 0, and a cell is
        // wheated only once a vehicle drives over it.
        Assert.Equal(-100f, Y(p.Ground));
        Run("click Plug\nhold Gas 1\nframes 30\nhold Gas 0\nclick NextVehicle");
        Assert.True(p.Plugged && !p.Wheated);
        Assert.Equal((0f, -100f), (Y(p.Ground), Y(p.Wheat)));
        Pos = w.transform.position;
        Frames(1);
        Assert.True(w.Wheated);
        Assert.Equal((0f, 0f), (Y(w.Ground), Y(w.Wheat)));
    }
}

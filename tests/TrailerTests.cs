/*
 * Checks that the trailer's GrainInTruck visuals follow its charge and type.
 */
using UnityEngine;
using Xunit;

public class TrailerTests : Game
{
    [Fact]
    public void TrailerLoadFollowsCharge()
    {
        NewFarm();
        var trailer = GM.Instruments.Find(i => i.name == "Trailer24(Clone)");
        var pcd = trailer.GetComponent<PseudoCollisionDetector>();
        pcd.typeOfSeed = Shop.ResourceType.c_Wheat;
        pcd.ChargeOfTheInstrument = pcd.MaxCapacity / 2;
        Frames(1);
        // Half of MaxCapacity gives a grain y scale of 0.5.
        Assert.Equal(0.5f, trailer.GetComponent<GrainInTruck>().MyGrain.localScale.y);

        pcd.typeOfSeed = Shop.ResourceType.a_Milk;
        Frames(1);
        var milk = trailer.GetComponent<GrainInTruck>().MyMilk;
        // Milk hides the grain and shows the first two of the four milk objects.
        Assert.Equal(new[] { true, true, false, false }, System.Array.ConvertAll(milk, m => m.activeSelf));
        Assert.Equal(0f, trailer.GetComponent<GrainInTruck>().MyGrain.localScale.y);
    }
}

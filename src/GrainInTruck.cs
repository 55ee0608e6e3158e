/*
 * Shows the load of a vehicle from the PseudoCollisionDetector on the same object. Each frame
 * Update reads the detector's seed type and charge. When either has changed since the last frame,
 * it empties every display and then fills only the one for that type. Crops scale a grain or
 * carrot mesh vertically by the fill fraction, and animal goods switch on a share of the objects
 * in the matching array. Start must run first because it records the full-load scale that all
 * later scaling uses.
 */
using UnityEngine;

public class GrainInTruck : MonoBehaviour {


    public Transform MyGrain;
    public Transform MyCarrots;

    public GameObject[] MyMilk;
    public GameObject[] MyWool;
    public GameObject[] MyEggs;
    public GameObject[] MyMeats;

    PseudoCollisionDetector PCD;
    float CurrentAmount, MaxAmount;

    /// <summary>
    /// Starts at -100 so that, unless the charge is exactly -100, the first Update treats the
    /// amount as changed and draws the load.
    /// </summary>
    float oldAmount = -100;

    /// <summary>
    /// Taken from MyGrain in Start and also applied to MyCarrots, so both meshes share one
    /// full-load size.
    /// </summary>
    Vector3 FullyLoadedScale;
    Shop.ResourceType resourceType, resourceTypeOld;

	// Use this for initialization
	void Start () {

        PCD = GetComponent<PseudoCollisionDetector>();
        MaxAmount = PCD.MaxCapacity;

        FullyLoadedScale = MyGrain.localScale;
        MyGrain.localScale = new Vector3(FullyLoadedScale.x, FullyLoadedScale.y * CurrentAmount / MaxAmount, FullyLoadedScale.z);
	}

    void MakeTrailerEmpty()
    {    
        MyGrain.localScale = new Vector3(FullyLoadedScale.x, 0, FullyLoadedScale.z);
        MyCarrots.localScale = new Vector3(FullyLoadedScale.x, 0, FullyLoadedScale.z);
        ActivateStuffInArray(MyMilk, false);
        ActivateStuffInArray(MyWool, false);
        ActivateStuffInArray(MyEggs, false);
        ActivateStuffInArray(MyMeats, false);
    }

    void ActivateStuffInArray(GameObject[] arr, bool activate)
    {
        for (int i = 0; i < arr.Length; i++)
        {
            // When activating, element i shows only while the fill fraction is above i/Length.
            // With 4 eggs and a charge of 50 of 100, the tests 0.5 > 0 and 0.5 > 0.25 turn two on,
            // while 0.5 and 0.75 stay off. Deactivation ignores the fraction and turns every
            // element off.
            if (!activate || CurrentAmount / MaxAmount > (float)i / arr.Length) arr[i].SetActive(activate);
        }
    }

    // Update is called once per frame
    void Update () {

        resourceType = PCD.typeOfSeed;
        CurrentAmount = PCD.ChargeOfTheInstrument;

        if (CurrentAmount != oldAmount || resourceType != resourceTypeOld)
        {
                // Clearing everything first means a switch from, say, wheat to wool leaves no
                // grain mesh showing.
                MakeTrailerEmpty();

                switch (resourceType)
                {
                    case Shop.ResourceType.c_Wheat:
                    case Shop.ResourceType.c_Rye:
                    case Shop.ResourceType.c_Buckwheat:
                        MyGrain.localScale = new Vector3(FullyLoadedScale.x, FullyLoadedScale.y * CurrentAmount / MaxAmount, FullyLoadedScale.z);

                        break;
                    case Shop.ResourceType.c_Carrots:
                        MyCarrots.localScale = new Vector3(FullyLoadedScale.x, FullyLoadedScale.y * CurrentAmount / MaxAmount, FullyLoadedScale.z);

                        break;
                    case Shop.ResourceType.a_Wool:
                        ActivateStuffInArray(MyWool, true);


                        break;
                    case Shop.ResourceType.a_Milk:
                        ActivateStuffInArray(MyMilk, true);

                        break;
                    case Shop.ResourceType.a_Eggs:
                        ActivateStuffInArray(MyEggs, true);

                        break;
                    case Shop.ResourceType.a_Pigmeat:
                        ActivateStuffInArray(MyMeats, true);

                        break;

                    // NA, water, fertilizer and any other type leave the trailer drawn empty.
                    default:

                        break;
                }
        }

        oldAmount = CurrentAmount;
        resourceTypeOld = resourceType;
    }
}

/*
 * Drives one shop point: its label text, its sell prices and a label that turns toward the camera.
 * Start sets SellCost randomly between fixed bounds for each resource. When CostChangedOverTime is
 * set, FixedUpdate shifts the prices by up to 20% once every ChangeInterval seconds. EnumToIndex
 * maps the sparse ResourceType values to the dense indices 0 to 10 shared by SellCost, the bound
 * tables, CulturesIcons and GUI_ResourceSprites. UpdateText picks its text by shopType; a selling
 * shop shows the price of what GM's current trailer carries.
 */
using UnityEngine;
using UnityEngine.UI;

public class Shop : MonoBehaviour {

    public bool Shop_Availability;

    public enum ShopType {BuyFuel = 0, BuyField = 1, BuyWater = 2, BuyFertilize = 3, SellAnything = 7, BuySeeds = 101, Granary = 201, LivestockUnloadFood = 301, LivestockLoadRes = 401 };
    /// <summary>
    /// Values are grouped by hundreds (crops from 1, animal goods from 101, other resources from
    /// 201), so they cannot index the price arrays directly.
    /// </summary>
    public enum ResourceType { NA,
        c_Wheat, c_Rye, c_Buckwheat, c_Carrots,
        a_Wool = 101, a_Eggs, a_Milk, a_Pigmeat,
        r_Water = 201, r_Fertilize };

    public ShopType shopType;
    public ResourceType resourceType;
    public int ResourceCost;
    public float ResourseAmount;
    public bool CostChangedOverTime;
    /// <summary>
    /// Starts at 0, so the first FixedUpdate with CostChangedOverTime set already shifts the
    /// prices.
    /// </summary>
    float TimerToChangeCosts;
    float ChangeInterval = 300f;
    public int[] SellCost;                           // 0 - nothing, wheat, rye, buck, carrot, wool, eggs, milking, meats, water, fertilizer
    /// <summary>
    /// Minimum and maximum price for each dense index; SellCost must not be longer than these 11
    /// entries. Integer Random.Range excludes the maximum, so wheat starts between 30 and 59.
    /// </summary>
    int[] SellMinCost = {0, 30, 40, 60, 55, 40, 45, 190, 120, 0, 0 };
    int[] SellMaxCost = {0, 60, 65, 100, 100, 50, 70, 220, 140, 100, 100 };


    float Timer;

    public Text MyText;
    public Transform PseudoCanvas;
    public GameObject[] CulturesIcons;


    public GameManager GM;
    Transform CamTransf;

    float OldResourceAmount = -100;


    void Start () {

        CamTransf = Camera.main.transform;
        GM = GameObject.Find("GameManager").GetComponent<GameManager>();
        UpdateText();

        SetTotallyRandomCosts();
	}

    public static int EnumToIndex(ResourceType resType)
    {
        switch (resType)
        {
            case ResourceType.NA:
                    return 0;
            case ResourceType.c_Wheat:
                return 1;
            case ResourceType.c_Rye:
                return 2;
            case ResourceType.c_Buckwheat:
                return 3;
            case ResourceType.c_Carrots:
                return 4;

            case ResourceType.a_Wool:
                return 5;
            case ResourceType.a_Eggs:
                return 6;
            case ResourceType.a_Milk:
                return 7;
            case ResourceType.a_Pigmeat:
                return 8;

            case ResourceType.r_Water:
                return 9;
            case ResourceType.r_Fertilize:
                return 10;

            default:
                // Unknown values fall back to index 0, the "nothing" slot.
                return 0;

        }
    }

    void SetTotallyRandomCosts()
    {
        for (int i = 0; i < SellCost.Length; i++)
        {
            SellCost[i] = Random.Range(SellMinCost[i], SellMaxCost[i]);
        }
        UpdateText();
    }

	void FixedUpdate () {
        PseudoCanvas.LookAt(CamTransf);

        RandomizeCosts(0.2f);
	}

    public void RandomizeCosts(float amount)
    {
        if (CostChangedOverTime && TimerToChangeCosts < Time.time)
        {
            for (int i = 0; i < SellCost.Length; i++)
            {
                // For example, a milk price of 200 with a random factor of 0.15 becomes 230, is
                // clamped to 220 and then cut to an int.
                SellCost[i] = (int)Mathf.Clamp(SellCost[i] + SellCost[i] * Random.Range(-amount, amount), SellMinCost[i], SellMaxCost[i]);
            }
            TimerToChangeCosts = Time.time + ChangeInterval;

            UpdateText();
        }

    }

    public void UpdateText()
    {
        if (shopType == ShopType.BuySeeds || shopType == ShopType.BuyWater || shopType == ShopType.BuyFuel || shopType == ShopType.BuyFertilize)
        {
            MyText.text = "Cost: " + ResourceCost.ToString();
        }

        if (shopType == ShopType.SellAnything)
        {
            for (int i = 0; i < CulturesIcons.Length; i++) CulturesIcons[i].SetActive(false);
            // A vehicle that is not a cargo trailer, or a trailer carrying nothing, water or
            // fertilizer, gets only "Shop".
            if (GM.Curr_PCD != null)
            {
                if (GM.Curr_PCD.typeOfInstrument != PseudoCollisionDetector.TypeOfInstrument.cargotrailer || GM.Curr_PCD.typeOfSeed == ResourceType.NA || 
                    GM.Curr_PCD.typeOfSeed == ResourceType.r_Water || GM.Curr_PCD.typeOfSeed == ResourceType.r_Fertilize ) MyText.text = "Shop";
                else

                {

                    MyText.text = SellCost[EnumToIndex(GM.Curr_PCD.typeOfSeed)]+ "/kg";

                    // CulturesIcons and GUI_ResourceSprites both need an entry at every dense
                    // index. The icon of the carried good is set and switched back on.
                    CulturesIcons[EnumToIndex(GM.Curr_PCD.typeOfSeed)].GetComponent<Image>().sprite = GM.GUI_ResourceSprites[EnumToIndex(GM.Curr_PCD.typeOfSeed)];
                    CulturesIcons[EnumToIndex(GM.Curr_PCD.typeOfSeed)].SetActive(true);

                }
            } else MyText.text = "Shop";
        }

        if (shopType == ShopType.Granary || shopType ==  ShopType.LivestockUnloadFood || shopType == ShopType.LivestockLoadRes)
        {
            // OldResourceAmount starts at -100, so the first call writes the amount; after that
            // the text is written only when the amount changes.
            if (OldResourceAmount != ResourseAmount)
            {
                MyText.text = ResourseAmount.ToString();
                OldResourceAmount = ResourseAmount;
            }
        }

    }
}

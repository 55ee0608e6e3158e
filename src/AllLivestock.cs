/*
 * Tracks how many animals of four kinds the player owns, what each kind costs, and the timed
 * production that turns feed into products. A single instance is kept and reached through the
 * static field. Each frame, every production slot with enough feed in its feeder store advances a
 * timer scaled by its head count. When the timer passes the cooldown, it spends feed, adds product
 * and refreshes both stores' texts. Buying spends GameManager money, raises a count and re-syncs
 * which animal models are visible.
 */
using UnityEngine;
using UnityEngine.UI;


public class AllLivestock : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake to run; any later copy destroys its own GameObject.
    /// </summary>
    public static AllLivestock instance;

    public float[] CostOfLivestock;
    public Text[] textCostOfLiveStock;
    /// <summary>
    /// One flag per animal kind, so the hint window opens only on the first purchase of each kind.
    /// </summary>
    public bool[] ShowedHint = new bool[4];
    public GameObject HintWindow;

    private GameManager GM;

    public Shop[] LivestockFeeders;
    public Shop[] LivestockResources;

    public float[] ResourceProductionTimers;
    public float[] ResourceProdCD;
    public Image[] ResourceClockImgs;
    public float[] ResourcesWastedPerResult;
    public float[] ResourcesPerResult;    

    public int[] LivestockAmount;

    public GameObject[] GO_Chickens;
    public GameObject[] GO_Sheeps;
    public GameObject[] GO_Pigs;
    public GameObject[] GO_Cows;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        GM = FindObjectOfType<GameManager>();

        // Timers start at zero, one per cooldown entry; the feeder, resource, clock, waste, yield
        // and amount arrays are indexed over the same range.
        ResourceProductionTimers = new float[ResourceProdCD.Length];

        // A missing PlayerPrefs key keeps the inspector's price.
        for(int i = 0; i < 4; i++)
        {
            // Prices are saved as ints, so even the fallback is truncated: an inspector price of
            // 12.5 becomes 12.
            CostOfLivestock[i] = PlayerPrefs.GetInt("costOfLivestock " + i, (int)CostOfLivestock[i]);
            textCostOfLiveStock[i].text = CostOfLivestock[i].ToString();
        }

    }

    void Update()
    {
        ResourceProduction();
    }

    int i;
    void ResourceProduction()
    {
        for (i = 0; i < ResourceProdCD.Length; i++)
        {
            if (LivestockFeeders[i].ResourseAmount >= ResourcesWastedPerResult[i])
            {
                // Speed scales with head count: with 3 animals and a cooldown of 6, a cycle takes
                // about 2 seconds, and with zero animals the timer stays put.
                ResourceProductionTimers[i] += Time.deltaTime * LivestockAmount[i];

                ResourceClockImgs[i].fillAmount = ResourceProductionTimers[i] / ResourceProdCD[i];

                // On completion the timer resets to zero, so any time beyond the cooldown is
                // dropped rather than carried into the next cycle.
                if (ResourceProductionTimers[i] > ResourceProdCD[i])
                {
                    ResourceProductionTimers[i] = 0;
                    LivestockFeeders[i].ResourseAmount -= ResourcesWastedPerResult[i];
                    LivestockResources[i].ResourseAmount += ResourcesPerResult[i];

                    LivestockFeeders[i].UpdateText();
                    LivestockResources[i].UpdateText();

                    // Slot 2 matches the pig models in UpdateAnimalsModels; each finished cycle
                    // there removes one animal and refreshes the models.
                    if (i == 2)
                    {
                        LivestockAmount[i]--;
                        UpdateAnimalsModels();
                    }

                }
            }
        }
    }


    void CheckAnimalsModels(GameObject[] go, int animalindex)
    {
        // Shows the first models up to the owned count and hides the rest: a count of 3 with 5
        // models shows three.
        for(int i = 0; i < go.Length; i++)
        {
            if (i < LivestockAmount[animalindex])
            {
                go[i].SetActive(true);
            }

            else
            {
                go[i].SetActive(false);
            }
        }
    }

    public void UpdateAnimalsModels()
    {
        CheckAnimalsModels(GO_Chickens, 0);
        CheckAnimalsModels(GO_Sheeps, 1);
        CheckAnimalsModels(GO_Pigs, 2);
        CheckAnimalsModels(GO_Cows, 3);
    }

 
    public void BuyAnimal(int animalIndex)
    {
        if (GM.money >= CostOfLivestock[animalIndex])
        {
            // A purchase is only allowed while the count is at most 98, so a count can reach 99 at
            // most by buying.
            if (LivestockAmount[animalIndex] <= 98)
            {
                GM.money -= CostOfLivestock[animalIndex];

                GBNHZshow.Show("missiontrigger1");
                LANRIDORFlurry.Instance.pSetEventKeyVal("Buy Item ", "animal" );

                MusicManager.Instance.TapBuy();

                GM.UpdateMoney();

                if (!ShowedHint[animalIndex])
                {
                    HintWindow.SetActive(true);
                    ShowedHint[animalIndex] = true;
                }

                LivestockAmount[animalIndex]++;
                UpdateAnimalsModels();
            }

        }
        else
        {
            NoMoneyWindow.Instance.OpenWindow((int)GBNHZinit.GetDelayBetweenLastAd("reward1"));
        }
    }


}

/*
 * Runs the vehicle shop. Start reads costs from the "shopCost N" PlayerPrefs keys written by the
 * menu's balance sheet, and ChoseTypeOfVehicle shows one category panel. TryToBuyVehicle spends
 * GM's money to spawn a prefab. The spawn point is a spawn point from
 * GameManager.Instance.spawnPoints when isTriggerShop is set, or otherwise five units ahead of the
 * current vehicle. CheckIfVehicleTooClose then moves the point until it is clear of every listed
 * vehicle and instrument. The new object joins GM.Vehicles or GM.Instruments by tag, which puts it
 * into later distance checks.
 */
using UnityEngine;
using UnityEngine.UI;

public class VehiclesShopManager : MonoBehaviour {

    public GameObject[] AllPanels;

    GameManager GM;

    public int[] CostOfVehicles;

    public Text[] shopCostText;


    Transform tr;

    public Vector3 VehiclePoint;

	// Use this for initialization
	void Start () {

        GM = GameObject.Find("GameManager").GetComponent<GameManager>();
        LoadCost();
	
	}

    /// <summary>
    /// Loads the cost.
    /// </summary>
    public void LoadCost(){
        
        for (int i = 0; i < CostOfVehicles.Length; i++) {
            // Without the key, the inspector cost and label stay as they are; with it, the default
            // passed to GetInt is never used.
            if(PlayerPrefs.HasKey("shopCost "+i)){
                CostOfVehicles[i] = PlayerPrefs.GetInt("shopCost "+i, CostOfVehicles[i]);
                shopCostText[i].text = CostOfVehicles[i].ToString();
            }
        }
    }

	
    // Update is called once per frame
	void Update () {
	}

    void DisableAllPanels()
    {
        for (int i = 0; i < AllPanels.Length; i++) AllPanels[i].SetActive(false);
    }

    public void ChoseTypeOfVehicle(int t)
    {
        DisableAllPanels();
        // t indexes AllPanels directly, and DisableAllPanels runs first so only one panel is
        // visible.
        AllPanels[t].SetActive(true);

    }

    public void TryToBuyVehicle(int WhatToSpawn)
    {
        if (GM.money >= CostOfVehicles[WhatToSpawn])
        {
            LANRIDORFlurry.Instance.pSetEventKeyVal("Buy item", WhatToSpawn.ToString());
            GBNHZshow.Show("buyitem");

            MusicManager.Instance.TapBuy();
            // A random spawn point is picked. If it is taken, the next one in order is used,
            // wrapping at the end (index 3 of 4 becomes 0). Either way the chosen point is marked
            // taken.
            if (GameManager.Instance.isTriggerShop) {
                int index = Random.Range(0, GameManager.Instance.spawnPoints.Length);
                if(GameManager.Instance.spawnPoints[index].GetComponent<SpawnController>().isPlace)
                {
                    index = (index + 1) % GameManager.Instance.spawnPoints.Length;
                    VehiclePoint = GameManager.Instance.spawnPoints[index].position;
                    GameManager.Instance.spawnPoints[index].GetComponent<SpawnController>().isPlace = true;
                }else
                {
                    VehiclePoint = GameManager.Instance.spawnPoints[index].position;
                    GameManager.Instance.spawnPoints[index].GetComponent<SpawnController>().isPlace = true;
                }


            } else {

                VehiclePoint = GM.CurrentVehicle.transform.position + GM.CurrentVehicle.transform.forward * 5;
            }
            // The loop body is empty because each CheckIfVehicleTooClose call moves VehiclePoint
            // itself; the loop repeats until a pass finds no object too close.
            do 
            {
            }while (CheckIfVehicleTooClose());

            // The new object takes the current vehicle's rotation, whichever path chose the point.
            GameObject NewVehicle = Instantiate(GM.ACM.VehiclesPrefabs[WhatToSpawn], VehiclePoint, GM.CurrentVehicle.transform.rotation);
            // These four tags go to GM.Vehicles; any other tag is treated as an instrument.
            if ( NewVehicle.tag == "Combain" || NewVehicle.tag == "Traktor" || NewVehicle.tag == "Sprinkle" || NewVehicle.tag == "Fertilize")
            {
                GM.Vehicles.Add(NewVehicle);
                
            }
            else GM.Instruments.Add(NewVehicle);

            // The check above uses >=, so a balance exactly equal to the cost is enough to buy.
            GM.money -= CostOfVehicles[WhatToSpawn];
            GM.UpdateMoney();

            GM.UpdateNearestObjectsArray();

        }
        else
        {
            // With too little money, the no-money window opens with the delay value that
            // GBNHZinit.GetDelayBetweenLastAd returns for "reward1".
            NoMoneyWindow.Instance.OpenWindow((int)GBNHZinit.GetDelayBetweenLastAd("reward1"));
        }
    }

    bool CheckIfVehicleTooClose()
    {

        for (int i = 0; i < GM.Vehicles.Count; i++)
        {
            Debug.Log((VehiclePoint - GM.Vehicles[i].transform.position).sqrMagnitude);
            // A squared distance under 80 means closer than about 8.94 units. Each hit moves the
            // point by -20 to 19 units on x and z (integer Random.Range excludes 20) and returns
            // true, so the caller checks again from the start.
            if ((VehiclePoint - GM.Vehicles[i].transform.position).sqrMagnitude < 80)
            {
                VehiclePoint += new Vector3(Random.Range(-20, 20), 0, Random.Range(-20, 20));
                return true;
            }

        }

        for (int i = 0; i < GM.Instruments.Count; i++)
        {
            Debug.Log((VehiclePoint - GM.Instruments[i].transform.position).sqrMagnitude);
            if ((VehiclePoint - GM.Instruments[i].transform.position).sqrMagnitude < 80)
            {
                VehiclePoint += new Vector3(Random.Range(-20, 20), 0, Random.Range(-20, 20));
                return true;
            }

        }

        return false;
    }

}

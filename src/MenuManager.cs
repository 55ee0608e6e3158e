/*
 * Runs the main menu. Start reads the saved money, spawns the world prefab, shows the grey load
 * button when no save file exists, and requests the balance sheet from LANRIDORCloud. When the
 * sheet arrives, BalanceDataLoaded copies its rows into PlayerPrefs keys, such as the "shopCost N"
 * keys that VehiclesShopManager reads. NewGame asks for confirmation once when a save exists and
 * on the next call resets the tutorial keys and loads scene 1; LoadGame sets the LoadGame flag and
 * loads the same scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using FyberPlugin;
using System.IO;

public class MenuManager : MonoBehaviour {

    public GameObject WorldPrefab;
    public GameObject GreyLoadButton;
    public GameObject loadingWindow;
    
    public GameObject windowNewGame;

    public int money;
    public Text moneyText;

    /// <summary>
    /// True when no save file exists or the confirmation window has already been shown; in both
    /// cases NewGame starts the game at once.
    /// </summary>
    public bool noLoad;

    public int[] tractorsCost;

    [SerializeField]
    string cloudBalanceId = "YOUR_CLOUD_SHEET_ID";

    void Start()
    {
        money = PlayerPrefs.GetInt("money", 0);

        GameObject.Instantiate(WorldPrefab);

        if (!File.Exists(Application.persistentDataPath + "/playerInfo.dat"))
        {
            GreyLoadButton.SetActive(true);
            noLoad = true;
        }

        // OnLoad is added here and removed in OnDestroy, so the listener does not outlive this
        // menu.
        GBNHZinit.AddOnLoadListener(OnLoad);

        LANRIDORCloud.FetchBook(cloudBalanceId, BalanceDataLoaded);
    }

    [System.Serializable]
    struct BalanceCloud
    {
        public string nameTractors;
        public int costTractors;

        public string nameResources;
        public int resourceCost;

        public string animals;
        public int costOfLivestock;

        public int amazon;
    }

    void LoadDataBalance(BalanceCloud[] data)
    {
        if(data != null)
        {
            // Writes 39 keys, "shopCost 0" to "shopCost 38", one per row.
            // VehiclesShopManager.LoadCost replaces a vehicle cost only when its key exists.
            for (int i = 0; i <=38; i++)
            {
                PlayerPrefs.SetInt("shopCost " + i, data[i].costTractors);
            }
        }        
        
        if(data != null)
        {
            // The first 24 rows give resource costs and the first 5 give livestock costs; "amazon"
            // is read from row 0 only.
            for (int j = 0; j <= 23; j++)
            {
                PlayerPrefs.SetInt("ResourceCost "+j, data[j].resourceCost);
            }

            for (int j = 0; j <= 4; j++)
            {
                PlayerPrefs.SetInt("costOfLivestock " + j, data[j].costOfLivestock);
            }

            PlayerPrefs.SetInt("amazon", data[0].amazon);

        }
    }


    void BalanceDataLoaded(string id, bool success)
    {
        // Failed fetches and replies for other ids are ignored, so costs already in PlayerPrefs or
        // set in the inspector stay in use.
        if (success && id == cloudBalanceId)
        {
            if (LANRIDORCloud.HasSheet(cloudBalanceId, "balance"))
            {
                

                BalanceCloud[] balanceArray = LANRIDORCloud.ReadSheet<BalanceCloud>(cloudBalanceId, "balance");
                Debug.Log("<b><color=blue>Таблица balance загружена</color></b>");

                LoadDataBalance(balanceArray);
            }
            else
            {
                Debug.LogWarning("Лист \"balance\" не найден. Использованы локальные переметры");

            }
        }
    }
    
    void Update()
    {
        moneyText.text = money.ToString();

    }

    void OnLoad(bool ok)
    {
        loadingWindow.SetActive(false);
    }

    void OnDestroy()
    {
        GBNHZinit.RemoveOnLoadListener(OnLoad);
    }

    // New game button click
    public void NewGame()
    {
        // When a save exists, the first press only opens the confirmation window.
        // ResetNewGameWindow closes it and sets noLoad back to false, so the next press asks
        // again.
        if (!noLoad)
        {
            noLoad = true;
            windowNewGame.SetActive(true);
        }
        else
        {
            loadingWindow.SetActive(true);
            GBNHZshow.Show("missiontrigger3");
            PlayerPrefs.SetInt("LoadGame", 0);
            PlayerPrefs.SetInt("TutorialProgress", 0);
            PlayerPrefs.SetInt("Tutorial_Progress_inMission", 0);
            LANRIDORFlurry.Instance.pSetEventStr("Start Mode New Game");
            SceneManager.LoadScene(1);
        }
    }

    public void ResetNewGameWindow()
    {   
        noLoad = false;
        windowNewGame.SetActive(false);
    }

    // load game button click
    public void LoadGame()
    {
        PlayerPrefs.SetInt("LoadGame", 1);
        LANRIDORFlurry.Instance.pSetEventStr("Start Mode Load Game");
        SceneManager.LoadScene(1);
    }

}

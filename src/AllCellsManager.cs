/*
 * Manages the grid of farm field cells and the save file. Awake spawns one cell object per grid
 * slot on the terrain, then either starts a new game or restores the saved one, depending on a
 * PlayerPrefs flag. Tools report their positions through CheckPseudoCollisions, which plows,
 * seeds, waters, fertilizes or harvests the cell under them. Update grows crops one grid column
 * per frame and runs the autosave timer. Save and Load serialize the cells, vehicles, granaries,
 * livestock and tutorial progress with BinaryFormatter, sharing the GameManager found on the same
 * object.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System;

/// <summary>
/// Needs GameManager and TutorialManager components on the same GameObject, because Awake fetches
/// both from it.
/// </summary>
public class AllCellsManager : MonoBehaviour {
    static AllCellsManager _instance;
    /// <summary>
    /// MaxX and MaxZ set the grid size in cells. Save writes an array of this size and Load reads
    /// back every index, so a save made with larger values cannot be loaded with smaller ones.
    /// </summary>
    public int MaxX = 153;
    public int MaxZ = 168;
    /// <summary>
    /// World X and Z of cell [0,0]. Cell centres sit at offset plus index times CellSize.
    /// </summary>
    float X_offset = 536;
    float Y_offset = 304;

    public float CellSize = 3.4f;

    public GameObject CellPrefab;
    public GameObject[,] Cells;
    public SingleCellController[,] _singleCellContr;

    public GameObject btnGas = null;
    public GameObject btnBrake = null;

    int old_Q;
    int old_W;

    int FieldCur_x;
    int TrigSquareSize = 10;

    public Terrain trn;

    GameManager GM;
    public GameObject[] VehiclesPrefabs;
    public GameObject[] TrailersPrefabs;

    public Transform CellParent;
    public GameObject WorldPrefab;
    public TutorialManager TM;

    public SingleCellController TempSCC;
    public bool Tutorial;
    

    /// <summary>
    /// Looks up the instance once with FindObjectOfType and caches it. It stays null if no
    /// AllCellsManager exists in the scene.
    /// </summary>
    public static AllCellsManager Instance {
        get {
            if (_instance==null)
            {
                _instance = GameObject.FindObjectOfType<AllCellsManager>();
            }

            return _instance;
        }
    }

    private void Awake()
    {
        TM = GetComponent<TutorialManager>();
        // The world prefab is spawned before the Terrain lookup, so that lookup also sees objects
        // the prefab creates.
        Instantiate(WorldPrefab);
        trn = GameObject.Find("Terrain").GetComponent<Terrain>();
        GM = GetComponent<GameManager>();
        // The arrays are allocated before SpawnCells fills them. Cells must exist before NewGame
        // or Load, because Load writes state into every cell.
        Cells = new GameObject[MaxX,MaxZ];
        _singleCellContr = new SingleCellController[MaxX, MaxZ];

        SpawnCells();

        // Load_BTN sets this flag to 1 before it reloads the scene. Any other run starts a fresh
        // game.
        if (PlayerPrefs.GetInt("LoadGame", 0)==0)
        {
            NewGame();
        }
        else
        {
            Load();
        }
    }

    public GameObject SavingWindow;

    /// <summary>
    /// Places each cell on a regular grid and lifts it to the terrain height at its X/Z. It keeps
    /// both the GameObject and its SingleCellController, so later code does not need repeated
    /// GetComponent calls.
    /// </summary>
    void SpawnCells()
    {
        for (int i = 0; i < MaxX; i++)
        {
            for (int j = 0; j < MaxZ; j++)
            {
                Vector3 vc = new Vector3(X_offset + i * CellSize, 0, Y_offset + j * CellSize);
                vc.y = trn.SampleHeight(vc);
                GameObject cell = Instantiate(CellPrefab, vc, CellPrefab.transform.rotation);
                cell.transform.SetParent(CellParent);
                Cells[i,j] = cell;
                _singleCellContr[i, j] = cell.GetComponent<SingleCellController>();
            }
        }
    }




    /// <summary>
    /// Maps a tool's world position to the nearest cell by rounding. For example, x = 546.2 gives
    /// (546.2 - 536) / 3.4 = 3, so column 3. Positions outside the grid are ignored. What happens
    /// next depends on the tool type and the cell's state, giving the order plow, then water, then
    /// seed, then harvest. Seeding needs Wet, and watering needs Plugged. Every tool except the
    /// plow uses its charge.
    /// </summary>
    public void CheckPseudoCollisions(Vector3 posit, PseudoCollisionDetector PCD)
    {
        int x = Mathf.RoundToInt( (posit.x-X_offset)/CellSize);
        int y = Mathf.RoundToInt( (posit.z - Y_offset) / CellSize);
        
        if (x >= 0 && x < MaxX && y >= 0 && y < MaxZ)
        {
            TempSCC = _singleCellContr[x,y];

            if (PCD.typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.plug)
            {

                // Plowing only shows the dry ground model and sets Plugged. It uses no charge and
                // works on any cell not yet plowed.
                if (TempSCC.Plugged==false)
                {
                    TempSCC.GroundRenderer.enabled = true;
                    TempSCC.Plugged = true;
                    if(Tutorial)
                        TM.PlowWork();
                }
            }
            else if (PCD.typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.seeder)
            {
                if (PCD.ChargeOfTheInstrument > 0 && TempSCC.Seed == Shop.ResourceType.NA)
                {
                    // A seeder over a dry cell does nothing, and its charge is not spent.
                    if(TempSCC.Wet)
                    {
                        PCD.ChargeOfTheInstrument -= 1;
                        // Every crop model starts at a quarter of full height, but
                        // SetCultureRenderer makes only the chosen crop visible.
                        TempSCC.GrowProgress = 0.25f;

                        TempSCC.Wheat.transform.localScale = new Vector3(1, TempSCC.GrowProgress, 1);
                        TempSCC.Rye.transform.localScale = new Vector3(1, TempSCC.GrowProgress, 1);
                        TempSCC.BuckWheat.transform.localScale = new Vector3(1, TempSCC.GrowProgress, 1);
                        TempSCC.Carrot.transform.localScale = new Vector3(1, TempSCC.GrowProgress, 1);

                        TempSCC.Seed = PCD.typeOfSeed;
                        SetCultureRenderer(TempSCC);

                        if (Tutorial)
                            TM.PlantSeeds();
                    }
                }
                
            }
            else if(PCD.typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.water)
            {
                // Watering needs a plowed, dry, unseeded cell. It swaps the dry ground model for
                // the wet one.
                if (PCD.ChargeOfTheInstrument > 0 && TempSCC.Seed == Shop.ResourceType.NA && !TempSCC.Wet && TempSCC.Plugged)
                {
                    PCD.ChargeOfTheInstrument -= 1;
                    TempSCC.Ground_WetRenderer.enabled = true;
                    TempSCC.GroundRenderer.enabled = false;
                    TempSCC.Wet = true;

                    if (Tutorial)
                        TM.Watering();
                }
            }            
            else if(PCD.typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.fertilizer)
            {
                if (PCD.ChargeOfTheInstrument > 0 && TempSCC.Wet && !TempSCC.Fertilize)
                {
                    PCD.ChargeOfTheInstrument -= 1;
                    TempSCC.Fertilize = true;

                    if (Tutorial)
                        TM.Fertilize();
                }
            }
            else if (PCD.typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.harvester)
            {
                // Harvesting is allowed only while the tool holds less than MaxCapacity. The check
                // runs before the add, so one cell can push the charge past MaxCapacity, for
                // example from 0.9 to 1.9 with a capacity of 1.
                if(PCD.ChargeOfTheInstrument<PCD.MaxCapacity && TempSCC.Wet && TempSCC.Seed != Shop.ResourceType.NA)
                {
                    // An empty harvester takes on the crop type of the first cell it cuts. After
                    // that it only harvests cells of that same crop.
                    if( PCD.ChargeOfTheInstrument==0)
                    {
                        PCD.typeOfSeed = TempSCC.Seed;
                        GM.PSD_Old = null;
                    }

                    if(TempSCC.Seed == PCD.typeOfSeed)
                    {
                        TempSCC.Ground_WetRenderer.enabled = false;
                        TempSCC.GroundRenderer.enabled = false;
                        TempSCC.Wet = false;
                        TempSCC.Plugged = false;
                        TempSCC.Fertilize = false;

                        // Charge grows by the cell's growth progress, which ranges from 0 to 1. A
                        // fully grown cell adds 1, a freshly seeded one adds 0.25.
                        PCD.ChargeOfTheInstrument += TempSCC.GrowProgress;
                        TempSCC.GrowProgress = 0;
                        // CurrentCulture is called while Seed still holds the crop, so it returns
                        // that crop's model. Called after Seed is reset to NA, it would return
                        // null.
                        CurrentCulture(TempSCC).localScale = new Vector3(1, TempSCC.GrowProgress, 1);
                        TempSCC.Seed = Shop.ResourceType.NA;

                        // Seed is NA at this point, so this call hides every crop model on the
                        // cell.
                        SetCultureRenderer(TempSCC);

                        if (Tutorial)
                            TM.Harvest();
                    }                    
                }
            }
        }
    }

    void RendererEnabler(Renderer[] rend, bool enabl)
    {
        for ( var i = 0; i < rend.Length; i++)
        {
            rend[i].enabled = enabl;
        }
        
    }

    /// <summary>
    /// For a crop, it only turns that crop's renderers on and leaves the others as they are. The NA
    /// case is the only one that hides models.
    /// </summary>
    void SetCultureRenderer(SingleCellController SCR_SCC)
    {
        switch (SCR_SCC.Seed)
        {
            case Shop.ResourceType.NA:
                RendererEnabler(SCR_SCC.WheatRenderer, false);
                RendererEnabler(SCR_SCC.RyeRenderer, false);
                RendererEnabler(SCR_SCC.BuckWheatRenderer, false);
                RendererEnabler(SCR_SCC.CarrotsRenderer, false);
                break;

            case Shop.ResourceType.c_Wheat:
                RendererEnabler(SCR_SCC.WheatRenderer, true);
                break;

            case Shop.ResourceType.c_Rye:
                RendererEnabler(SCR_SCC.RyeRenderer, true);
                break;

            case Shop.ResourceType.c_Buckwheat:
                RendererEnabler(SCR_SCC.BuckWheatRenderer, true);
                break;

            case Shop.ResourceType.c_Carrots:
                RendererEnabler(SCR_SCC.CarrotsRenderer, true);
                break;
        }
    }

    SingleCellController _scc;
    public float AutoSaveTimer = 0;
    public float AutosaveTimerCD = 60;
    Transform CurCult;

    void Update()
    {
        // Growth rate is 0.3 progress units per second times a multiplier: 1.5 normally, 2 if
        // fertilized.
        float deltaT = Time.deltaTime*0.3f;
        Vector3 GrownUp = Vector3.up * deltaT;

        // Only one column is processed per frame, since FieldShift_x is 1, and it advances with
        // that frame's deltaT. One sweep takes MaxX + 1 frames, because the frame where FieldCur_x
        // equals MaxX processes nothing before the counter resets.
        for (int i = FieldCur_x; i < Mathf.Min(MaxX, FieldCur_x + FieldShift_x); i++)
        {
            for (int j = 0; j < MaxZ; j++)
            {
                _scc =_singleCellContr[i, j];
                // Only plowed, watered cells grow. Cells with no crop are skipped because
                // CurrentCulture returns null.
                if (_scc.Wet && _scc.Plugged)
                {
                    float _GP = _scc.GrowProgress;

                    CurCult = CurrentCulture(_scc);
                    if (CurCult!=null)
                    {
                        // Once progress plus one unmultiplied step would pass 1, progress is
                        // pinned at 1 and the model at full scale.
                        if (_GP + deltaT > 1)
                        {
                            _scc.GrowProgress = 1;
                            CurCult.localScale = Vector3.one;
                        }
                        else
                        {
                            float multiplier = 1.5f;
                            if(_scc.Fertilize)
                            {
                                multiplier = 2f;
                            }
                            _scc.GrowProgress += deltaT * multiplier;
                            // Model height grows in step with progress, so Y scale equals
                            // GrowProgress, matching the scale set on seeding and on load.
                            CurCult.localScale += GrownUp  * multiplier;

                        }
                    }
                    
                }
            }
        }

        FieldCur_x += FieldShift_x;

        if (FieldCur_x > MaxX)
        {
            FieldCur_x = 0;
        }

        // Uses unscaled time, so the autosave countdown keeps running when Time.timeScale is 0.
        AutoSaveTimer += Time.unscaledDeltaTime;
        if(AutoSaveTimer>AutosaveTimerCD)
        {
            Save();
            SavingWindow.SetActive(true);
            // Gas and brake inputs are zeroed when the saving window opens, so the vehicle does
            // not keep its throttle.
            btnGas.GetComponent<RCCUIController>().input = 0;
            btnBrake.GetComponent<RCCUIController>().input = 0;
            AutoSaveTimer = 0;
        }
    }

    /// <summary>
    /// Returns the transform of the model for the cell's current crop, or null when the cell has no
    /// crop.
    /// </summary>
    Transform CurrentCulture(SingleCellController scc)
    {
        if (scc.Seed == Shop.ResourceType.c_Wheat)
        {
            return scc.Wheat.transform;
        }
         else if(scc.Seed == Shop.ResourceType.c_Rye)
         {
            return scc.Rye.transform;
         }
         else if(scc.Seed == Shop.ResourceType.c_Buckwheat)
         {
            return scc.BuckWheat.transform;
         }
         else if(scc.Seed == Shop.ResourceType.c_Carrots)
        {
            return scc.Carrot.transform;
        }
        else
        {
            return null;
        }

    }

    public Transform[] PointsOfSpawn;
    public void NewGame()
    {
        // Each entry is an index into VehiclesPrefabs, and entry i spawns at PointsOfSpawn[i], so
        // PointsOfSpawn needs at least seven entries.
        int[] VehiclsPref = new int[] { 0, 6, 20, 24, 28, 36, 32 };
        for (var i = 0; i < VehiclsPref.Length; i++)
        {
            GameObject go = Instantiate(VehiclesPrefabs[VehiclsPref[i]], PointsOfSpawn[i].position, Quaternion.identity);
            // These tags mark drivable vehicles. Any other spawned object is treated as an
            // instrument.
            if (go.tag == "Combain" || go.tag == "Traktor" || go.tag == "Sprinkle" || go.tag == "Fertilize")
            {
                GM.Vehicles.Add(go);
            }
            else
            {
                GM.Instruments.Add(go);
            }
        }
        // The first spawned object with a vehicle tag becomes the player's car. Its physics is
        // enabled and the camera controller is pointed at it.
        GM.CurrentVehicle = GM.Vehicles[0];
        GM.CurrentVehicleConnectionPoint = GM.Vehicles[0].GetComponent<WherIsMyConnectionPoint>().ConnectionPoint;
               
        GM.CurrentVehicle.GetComponent<RCCCarControllerV2>().enabled = true;
        GM.CurVehRB = GM.CurrentVehicle.GetComponent<Rigidbody>();
        GM.CurVehRB.isKinematic = false;
        GM._RCCCC.playerCar = GM.CurrentVehicle.transform;
        GM.money = 20000;
        GM.UpdateMoney();
        GM.UpdateNearestObjectsArray();

    }

    /// <summary>
    /// Writes the whole game state to playerInfo.dat in the persistent data path, replacing any
    /// earlier file.
    /// </summary>
    public void Save()
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/playerInfo.dat");
        SavedData data = new SavedData();

        data.cells = new Cell[MaxX, MaxZ];
        for (var i = 0; i < MaxX; i++)
        {
            for (var j = 0; j < MaxZ; j++)
            {
                SingleCellController scc = _singleCellContr[i, j];
                // Seed is stored as an int so the record holds only primitive types. Load casts it
                // back to Shop.ResourceType.
                data.cells[i,j] = new Cell(scc.Plugged, scc.Wet, scc.Fertilize, (int)scc.Seed, scc.GrowProgress);
            }
        }

        // vehs lists all vehicles first, then all instruments. Load rebuilds both lists from this
        // one array by tag, not by position.
        MaximumAvailableVehicles = GM.Vehicles.Count + GM.Instruments.Count;
        data.vehs = new VehicleToSave[MaximumAvailableVehicles];
        data.MaximumAvailableVehicles = MaximumAvailableVehicles;

        for (var i = 0; i < GM.Vehicles.Count; i++)
        {
            GameObject ch_GO = GM.Vehicles[i];
            WherIsMyConnectionPoint w_i = ch_GO.GetComponent<WherIsMyConnectionPoint>();
            // Reads typeOfSeed and ChargeOfTheInstrument through the object's PCD reference, so
            // every saved vehicle or instrument must carry a WherIsMyConnectionPoint whose PCD is
            // set.
            data.vehs[i] = new VehicleToSave(w_i.IndexOfVehiclePrefab, (int)w_i.PCD.typeOfSeed, w_i.PCD.ChargeOfTheInstrument, w_i.Fuel, ch_GO.transform.position, new Vector4(ch_GO.transform.rotation.x, ch_GO.transform.rotation.y, ch_GO.transform.rotation.z, ch_GO.transform.rotation.w));
        }
        int firstInstrument = GM.Vehicles.Count;
        for (var i = firstInstrument; i < MaximumAvailableVehicles; i++)
        {
            GameObject ch_GO = GM.Instruments[i - firstInstrument];
            WherIsMyConnectionPoint w_i = ch_GO.GetComponent<WherIsMyConnectionPoint>();
            data.vehs[i] = new VehicleToSave(w_i.IndexOfVehiclePrefab, (int)w_i.PCD.typeOfSeed, w_i.PCD.ChargeOfTheInstrument, w_i.Fuel, ch_GO.transform.position, new Vector4(ch_GO.transform.rotation.x, ch_GO.transform.rotation.y, ch_GO.transform.rotation.z, ch_GO.transform.rotation.w));
        }
        
        data.GranariesResourceAmount = new float[GM.GranariesWithResourceAmount.Length];
        for (var i = 0; i < GM.GranariesWithResourceAmount.Length; i++)
        {
            data.GranariesResourceAmount[i] = GM.GranariesWithResourceAmount[i].ResourseAmount;
        }

        data.money = GM.money;
        // Money is also mirrored to PlayerPrefs, cut down to a whole number.
        PlayerPrefs.SetInt("money", (int)GM.money);

        AllLivestock AL = FindObjectOfType<AllLivestock>();
        data.livestock = AL.LivestockAmount;
        data.hintsLivestock = AL.ShowedHint;

        data.Progress = TM.Progress;
        data.TutorialProgress = TM.TutorialProgress;

        bf.Serialize(file, data);
        file.Close();

        Debug.Log("Save file: " + Application.persistentDataPath + "/playerInfo.dat");
    }

    /// <summary>
    /// Only acts when a save file exists. It sets the load flag and reloads scene 1, and Awake in
    /// the new scene then calls Load.
    /// </summary>
    public void Load_BTN()
    {
        if (File.Exists(Application.persistentDataPath + "/playerInfo.dat"))
        {            
            PlayerPrefs.SetInt("LoadGame", 1);
            Time.timeScale = 0.99f;
            Application.LoadLevel(1);            
        }
    }

    public void Load()
    {
        if (File.Exists(Application.persistentDataPath + "/playerInfo.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + "/playerInfo.dat", FileMode.Open);
            SavedData data;
            try
            {
                // The finally block closes the stream even if deserialization throws, though the
                // exception still escapes Load.
                data = (SavedData)bf.Deserialize(file);
            }
            finally
            {
                file.Close();
            }

            GM.money = data.money;
            GM.UpdateMoney();

            for (var i = 0; i < MaxX; i++)
            {
                for (var j = 0; j < MaxZ; j++)
                {
                    _singleCellContr[i, j].Plugged = data.cells[i, j].Plugged;
                    _singleCellContr[i, j].Wet = data.cells[i, j].Wet;
                    _singleCellContr[i, j].Fertilize = data.cells[i, j].Fertilize;
                    _singleCellContr[i, j].Seed = (Shop.ResourceType)data.cells[i, j].Seed;
                    _singleCellContr[i, j].GrowProgress = data.cells[i, j].GrowProgress;
                    // Crop models are restored only for seeded cells, scaled to their saved
                    // progress so Update can keep growing them from there.
                    if (_singleCellContr[i, j].Seed != Shop.ResourceType.NA)
                    {
                        CurrentCulture(_singleCellContr[i, j]).localScale = new Vector3(1, _singleCellContr[i, j].GrowProgress, 1);                        
                        SetCultureRenderer(_singleCellContr[i, j]);
                    }

                    // A wet cell shows only the wet ground model. A dry cell shows the plowed
                    // ground model only if it is plowed.
                    if (_singleCellContr[i, j].Wet)
                    {
                        _singleCellContr[i, j].GroundRenderer.enabled = false;
                    }
                    else
                    {
                        _singleCellContr[i, j].GroundRenderer.enabled = _singleCellContr[i, j].Plugged;
                    }

                    _singleCellContr[i, j].Ground_WetRenderer.enabled = _singleCellContr[i, j].Wet;
                }
            }

            // Any vehicles already in the list are destroyed before the saved ones are spawned, so
            // they are not duplicated.
            for (var i = 0; i < GM.Vehicles.Count; i++)
            {
                Destroy(GM.Vehicles[i]);
            }
            GM.Vehicles.Clear();
            
            MaximumAvailableVehicles = data.MaximumAvailableVehicles;

            for (var i = 0; i < MaximumAvailableVehicles; i++)
            {
                VehicleToSave ch_v = data.vehs[i];

                Vector3 vc = new Vector3(ch_v.Transf[0], ch_v.Transf[1], ch_v.Transf[2]);
                Quaternion quat = new Quaternion(ch_v.Transf[3], ch_v.Transf[4], ch_v.Transf[5], ch_v.Transf[6]);

                // VehiclePrefab_index points into VehiclesPrefabs for both vehicles and
                // instruments, so that array's order must stay stable between saving and loading.
                GameObject go = Instantiate(VehiclesPrefabs[ch_v.VehiclePrefab_index], vc, quat);

                if (go.tag == "Combain" || go.tag == "Traktor" || go.tag == "Sprinkle" || go.tag == "Fertilize")
                {
                    GM.Vehicles.Add(go);
                    // Saved vehicles are placed one unit above their saved position.
                    go.transform.Translate(Vector3.up, Space.World);
                    go.GetComponent<WherIsMyConnectionPoint>().PCD.ChargeOfTheInstrument = ch_v.Cargo_Amount;
                    go.GetComponent<WherIsMyConnectionPoint>().PCD.typeOfSeed = (Shop.ResourceType)ch_v.SeedType;
                    go.GetComponent<WherIsMyConnectionPoint>().Fuel = ch_v.Fuel;
                    // A vehicle with no fuel left is restored in the out-of-fuel state.
                    if (go.GetComponent<WherIsMyConnectionPoint>().Fuel > 0)
                    {
                        go.GetComponent<RCCCarControllerV2>().OutOfFuel = false;
                    }
                    else
                    {
                        go.GetComponent<RCCCarControllerV2>().OutOfFuel = true;
                    }
                }
                else if (go.tag == "Instrument")
                {
                    GM.Instruments.Add(go);

                    go.GetComponent<PseudoCollisionDetector>().ChargeOfTheInstrument = ch_v.Cargo_Amount;
                    go.GetComponent<PseudoCollisionDetector>().typeOfSeed = (Shop.ResourceType)ch_v.SeedType;
                }
            }

            // Needs at least one vehicle in the save. Like NewGame, the first restored vehicle
            // becomes the player's car.
            GM.CurrentVehicle = GM.Vehicles[0];
            GM.CurrentVehicleConnectionPoint = GM.Vehicles[0].GetComponent<WherIsMyConnectionPoint>().ConnectionPoint;


            GM.CurrentVehicle.GetComponent<RCCCarControllerV2>().enabled = true;

            GM.CurVehRB = GM.CurrentVehicle.GetComponent<Rigidbody>();
            GM.CurVehRB.isKinematic = false;
            GM._RCCCC.playerCar = GM.CurrentVehicle.transform;
            GM.UpdateMoney();
            // Granary amounts are matched by array index, so the scene must have the same
            // granaries in the same order as when the file was saved.
            for (var i = 0; i < GM.GranariesWithResourceAmount.Length; i++)
            {
                GM.GranariesWithResourceAmount[i].ResourseAmount = data.GranariesResourceAmount[i];
                GM.GranariesWithResourceAmount[i].UpdateText();
            }

            AllLivestock AL = FindObjectOfType<AllLivestock>();
            AL.LivestockAmount = data.livestock;
            AL.ShowedHint = data.hintsLivestock;
            AL.UpdateAnimalsModels();

            TM.Progress = data.Progress;
            TM.TutorialProgress = data.TutorialProgress;
            Debug.Log("Load file: " + Application.persistentDataPath + "/playerInfo.dat");
            GM.UpdateNearestObjectsArray();
        }
    }

    /// <summary>
    /// Number of grid columns grown per frame in Update.
    /// </summary>
    int FieldShift_x = 1;
    /// <summary>
    /// Recomputed on every save and read back from the file on load.
    /// </summary>
    int MaximumAvailableVehicles = 10;
}
/// <summary>
/// Holds one vehicle or instrument for the save file. Its transform is stored as plain floats so
/// the record holds only primitive types.
/// </summary>
[System.Serializable]
public class VehicleToSave
{
    public int VehiclePrefab_index;
    public int SeedType;
    public float Cargo_Amount;
    public float Fuel;

    /// <summary>
    /// Slots 0 to 2 hold the position X, Y and Z. Slots 3 to 6 hold the rotation quaternion X, Y, Z
    /// and W, which Load turns back into a Vector3 and a Quaternion.
    /// </summary>
    public float[] Transf = new float[7];
    public VehicleToSave( int VP_i, int ST, float C_A, float fu, Vector3 posit, Vector4 rotat)
    {
        VehiclePrefab_index = VP_i; SeedType = ST; Cargo_Amount = C_A;Fuel = fu;
        Transf[0] = posit.x;
        Transf[1] = posit.y;
        Transf[2] = posit.z;
        Transf[3] = rotat.x;
        Transf[4] = rotat.y;
        Transf[5] = rotat.z;
        Transf[6] = rotat.w;

    }
}

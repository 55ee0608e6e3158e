/*
 * Runs the farm game's main loop from a single scene object. It tracks the vehicle being driven,
 * the implement (a PseudoCollisionDetector) attached to it and the shop within reach, and it holds
 * money and fuel. Each frame, Update checks shop proximity, sends the implement's probe points to
 * ACM, refreshes the resource bar and toggles the plug button. Shop actions go through
 * Button_Shop, which picks a branch by shop type and calls TryToBuyOrSellSomething or LoadTruck.
 * Those two return their result only in the shared field HowMuchStuffAfterShop, so callers read it
 * right after the call. Awake restores the control type and per-shop costs from PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {

	//CAR CONTROLLER
	private static GameManager _instance;
	public ControlType controlType;
	
	// Vehicles
	public List<GameObject> Vehicles;
	public List<GameObject> Instruments;

	/// <summary>
	/// Start sets this to Vehicles[0] whatever CurrentVehicleIndex holds. After that, SetNewVehicle
	/// keeps it equal to Vehicles[CurrentVehicleIndex].
	/// </summary>
	public GameObject CurrentVehicle;
	public Rigidbody CurVehRB;
	/// <summary>
	/// Assigned only in SetNewVehicle. It is compared with instrument hinges to find the implement
	/// already coupled to a tractor.
	/// </summary>
	public Rigidbody CurVehConPoint;
	public GameObject CurrentVehicleConnectionPoint;
	public int CurrentVehicleIndex;

	/// <summary>
	/// The implement currently in use, or null if there is none. Almost every shop, GUI and field
	/// method branches on this being null.
	/// </summary>
	public PseudoCollisionDetector Curr_PCD;
	private float TimerForUpdateTriggers = 0;
	public AllCellsManager ACM;
	/// <summary>
	/// Probe transforms copied from Curr_PCD.points each time Curr_PCD is assigned.
	/// CheckSpeedIfCanWorkOnFields sends their positions to ACM.
	/// </summary>
	public Transform[] points;
	public Rigidbody RB_CurInstr;
	public RectTransform RectSpeedBar;

	public GameObject NearestInstrument;
	
	//Shops
	public GameObject[] shopButtons;
	public RCCCarCamera _RCCCC;
	public static GameManager Instance
	{
		get
		{
			// If nothing is cached, FindObjectOfType scans the scene. If no GameManager exists it
			// stays null, and every later access searches again.
			if (_instance == null)
			{
				_instance = GameObject.FindObjectOfType<GameManager>();
			}
			
			return _instance;
		}
	}
		
	public GameObject[] Shops_GO;
	/// <summary>
	/// Array positions match the PlayerPrefs keys "ResourceCost " + i. CurrentShop indexes into
	/// this array.
	/// </summary>
	public Shop[] Shops;
	public Shop[] GranariesWithResourceAmount;
	private Shop zxc;
	/// <summary>
	/// The shop CheckShopAvailability last found in range. It is kept after the vehicle drives
	/// away.
	/// </summary>
	private int CurrentShop;
	private bool ShopIsOn;


	public Text Money_Text;
	public Text shopMoneyText;
	/// <summary>
	/// Stored as a float and shown truncated to an integer, so 99.9 displays as 99.
	/// </summary>
	public float money;
	
	public float timerSave;

	public bool isTriggerShop = false;

	public Transform[] spawnPoints;


	//Gui elements
	public GameObject GUI_buy_button;
	public GameObject GUI_plug_button;
	public RectTransform GUI_FuelBar;
	public Text GUI_FuelText;
	public GameObject GUI_OutOfFuel_button;
	public GameObject GUI_OutOfFuel_panel;
	public GameObject GUI_ResourceBar_BG;
	public RectTransform GUI_ResourceBar;
	public GameObject[] GUI_ResourceIcon;
	public Sprite[] GUI_ResourceSprites;
	public Text GUI_ResourceText;
	
	
	public WherIsMyConnectionPoint WIMCP;

	TutorialManager TM;
	public bool Tutorial;
	
	
	[System.Serializable]
	public class GM_Shop
	{
		public bool Available;
		public int Shop_Type;
		public float Cost;
		
		public GM_Shop (bool A, int S_T, float C)
		{
			Available = A;
			Shop_Type = S_T;
			Cost = C;
		}
	}

	/// <summary>
	/// 	0 - not mobile
	///		1 - steering wheel
	///		2 - arrows
	///		3 - accelerometer
	///	</summary>
	public enum ControlType
	{
		/// <summary>
		/// The numbers are stored under PlayerPrefs "controltype" and passed to
		/// Button_ChangeControlType, so renumbering would change saved choices.
		/// </summary>
		NotMobile = 0,
		SteeringWheel = 1,
		Arrows = 2,
		Accelerometer = 3
	}
	
	/// <summary>
	/// Runs before Start, so shop costs are restored before any price is shown or charged.
	/// </summary>
	void Awake()
	{
		// If no control scheme has been saved yet, the default is Arrows.
		controlType = (ControlType)PlayerPrefs.GetInt("controltype",(int)ControlType.Arrows);
		// Each shop keeps its inspector ResourceCost unless a saved value exists under its index.
		for(int i = 0;i<Shops.Length;i++)
		{
			Shops[i].ResourceCost = PlayerPrefs.GetInt("ResourceCost " + i, Shops[i].ResourceCost);
		}
	}
	// Use this for initialization
	void Start ()
	{
		/// "TM" - Tutorial manager
		TM = GetComponent<TutorialManager>();
		// Paired with StopInterval in Button_BackToMenu.
		GBNHZshow.StartInterval("interval");
		//Money
		
		UpdateMoney();
		//Car
		
		CurrentVehicle = Vehicles[0];
		// Same binding as SetNewVehicle, minus the implement lookup and shop text refresh.
		// Curr_PCD therefore starts null.
		WIMCP = CurrentVehicle.GetComponent<WherIsMyConnectionPoint>();
		CurrentVehicleConnectionPoint = WIMCP.ConnectionPoint;
		CurrentVehicle.GetComponent<RCCCarControllerV2>().enabled = true;
		CurVehRB = CurrentVehicle.GetComponent<Rigidbody>();
		// Only the driven vehicle is non-kinematic. Previous/NextVehicle make the vehicle being
		// left kinematic so it stays parked.
		CurVehRB.isKinematic = false;
		
		_RCCCC.playerCar = CurrentVehicle.transform;

		UpdateNearestObjectsArray ();
	}

	
	/// <summary>
	/// Every money change also rescans the "Instrument"-tagged objects, because each transaction
	/// ends up here.
	/// </summary>
	public void UpdateMoney()
	{
		Money_Text.text = ((int)money).ToString();
		shopMoneyText.text = ((int)money).ToString();
		
		UpdateNearestObjectsArray ();
	}
	
	/// <summary>
	/// Acts on Shops[CurrentShop], as chosen by CheckShopAvailability, and on the implement in
	/// Curr_PCD. Branches that need an implement do nothing while Curr_PCD is null.
	/// </summary>
	public void Button_Shop()
	{
		switch(Shops[CurrentShop].shopType)
		{
		case Shop.ShopType.BuyFuel:
			// Example: fuel 30/100, cost 2, money 100. A full tank needs 140, which is too much,
			// so fuel becomes 100/2 + 30 = 80 and money becomes 0.
			TryToBuyOrSellSomething(true,(int)WIMCP.Fuel,(int)WIMCP.Max_Fuel,Shops[CurrentShop].ResourceCost);
			WIMCP.Fuel = HowMuchStuffAfterShop;
			break;

		case Shop.ShopType.BuyField:
			
			break;
		case Shop.ShopType.BuySeeds: /// BUY SEEDS OR SEEDING INSTRUMENT LOADING
			if(Curr_PCD!=null)
			{
				/// if seeding instrument near - then load it
				if(Curr_PCD.typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.seeder)
				{
					// A seeder holding another seed type loses its load. Its charge is reset to 0,
					// so the whole capacity is bought at this shop's price.
					if(Curr_PCD.typeOfSeed != Shops[CurrentShop].resourceType)
					{
						Curr_PCD.typeOfSeed = Shops[CurrentShop].resourceType;
						Curr_PCD.ChargeOfTheInstrument = 0;
					}

					if(Curr_PCD.typeOfSeed == Shops[CurrentShop].resourceType || Curr_PCD.typeOfSeed == Shop.ResourceType.NA)
					{
						TryToBuyOrSellSomething(true, (int)Curr_PCD.ChargeOfTheInstrument,(int)Curr_PCD.MaxCapacity,Shops[CurrentShop].ResourceCost);
						
						// Reads the value TryToBuyOrSellSomething just stored.
						Curr_PCD.ChargeOfTheInstrument = HowMuchStuffAfterShop;
						Curr_PCD.typeOfSeed = Shops[CurrentShop].resourceType;
						
						if(Tutorial)
						{
							TM.SeederLoaded();
						}
					}
				}
			}
			break;

		case Shop.ShopType.BuyWater:
			if(Curr_PCD!=null)
			{
				if(Curr_PCD.typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.water)
				{
					TryToBuyOrSellSomething(true, (int)Curr_PCD.ChargeOfTheInstrument,(int)Curr_PCD.MaxCapacity,Shops[CurrentShop].ResourceCost);
					
					Curr_PCD.ChargeOfTheInstrument = HowMuchStuffAfterShop;
				}
			}
			break;

		case Shop.ShopType.BuyFertilize:
			if(Curr_PCD!=null)
			{
				if(Curr_PCD.typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.fertilizer)
				{
					TryToBuyOrSellSomething(true, (int)Curr_PCD.ChargeOfTheInstrument,(int)Curr_PCD.MaxCapacity,Shops[CurrentShop].ResourceCost);
					
					Curr_PCD.ChargeOfTheInstrument = HowMuchStuffAfterShop;
				}
			}
			break;

		case Shop.ShopType.Granary: /// GRANARY. PUTTING SEEDS OR TRUCK LOADING

			if(Curr_PCD!=null)
			{
				// A harvester unloads only if its crop matches the granary. The whole charge moves
				// into the shop and the harvester is left empty with type NA.
				if(Curr_PCD.typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.harvester && Curr_PCD.typeOfSeed == Shops[CurrentShop].resourceType)
				{
					Shops[CurrentShop].ResourseAmount += Curr_PCD.ChargeOfTheInstrument;
					Curr_PCD.ChargeOfTheInstrument = 0;
					Curr_PCD.typeOfSeed = Shop.ResourceType.NA;

					if(Tutorial)
					{
						TM.UnloadHarvester();
					}
				}

				if(Curr_PCD.typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.cargotrailer && Shops[CurrentShop].ResourseAmount>0)
				{
					// A trailer holding a different resource is treated as empty: LoadTruck gets
					// 0, and its type is overwritten below. Example: a trailer with 20/50 of
					// another crop at a granary holding 100 leaves with 50 of this crop, and the
					// granary keeps 50.
					if(Curr_PCD.typeOfSeed == Shop.ResourceType.NA || Curr_PCD.typeOfSeed == Shops[CurrentShop].resourceType)
					{
						LoadTruck(Curr_PCD.ChargeOfTheInstrument,Curr_PCD.MaxCapacity);
					}
					else
					{
						LoadTruck(0,Curr_PCD.MaxCapacity);
					}
					
					Curr_PCD.ChargeOfTheInstrument = HowMuchStuffAfterShop;
					Curr_PCD.typeOfSeed = Shops[CurrentShop].resourceType;
				}
			}
			break;

		case Shop.ShopType.SellAnything:
				if(Curr_PCD!=null && Curr_PCD.typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.cargotrailer && Curr_PCD.typeOfSeed != Shop.ResourceType.NA)
				{
					// The unit price is the shop's SellCost entry at Shop.EnumToIndex of the
					// trailer's resource. The whole charge is sold and MaxCapacity is not used.
					// Example: 40 units at 3 adds 120.
					TryToBuyOrSellSomething(false,(int)Curr_PCD.ChargeOfTheInstrument,(int)Curr_PCD.MaxCapacity,Shops[CurrentShop].SellCost[Shop.EnumToIndex(Curr_PCD.typeOfSeed)]);

					Curr_PCD.ChargeOfTheInstrument = 0;
					Curr_PCD.typeOfSeed = Shop.ResourceType.NA;
					if(Tutorial)
					{
						TM.SellOnMarket();
					}
				}
			break;
		// Same unloading rule as the harvester at a granary, but for a cargo trailer carrying this
		// shop's resource.
		case Shop.ShopType.LivestockUnloadFood:
			if(Curr_PCD!=null && Curr_PCD.typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.cargotrailer && Curr_PCD.typeOfSeed == Shops[CurrentShop].resourceType)
			{
				Shops[CurrentShop].ResourseAmount += Curr_PCD.ChargeOfTheInstrument;
				Curr_PCD.ChargeOfTheInstrument = 0;
				Curr_PCD.typeOfSeed = Shop.ResourceType.NA;
			}
			break;
		case Shop.ShopType.LivestockLoadRes:
			// Uses the same loading rule as the granary trailer branch.
			if(Curr_PCD!=null && Curr_PCD.typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.cargotrailer && Shops[CurrentShop].ResourseAmount>0)
			{
				if(Curr_PCD.typeOfSeed == Shop.ResourceType.NA || Curr_PCD.typeOfSeed == Shops[CurrentShop].resourceType)
				{
					LoadTruck(Curr_PCD.ChargeOfTheInstrument,Curr_PCD.MaxCapacity);
				}
				else
				{
					LoadTruck(0,Curr_PCD.MaxCapacity);
				}
				
				Curr_PCD.ChargeOfTheInstrument = HowMuchStuffAfterShop;
				Curr_PCD.typeOfSeed = Shops[CurrentShop].resourceType;
			}
			break;
		}
		
		Shops[CurrentShop].UpdateText();
		// Clearing PSD_Old makes ResourceBarUpdate rebuild the icons next frame. Flipping
		// OldShopState makes the next CheckShopAvailability redraw the buy button and cost with
		// the new amounts.
		PSD_Old = null;
		OldShopState = !OldShopState;
	}
	
	/// <summary>
	/// Refreshes only the first three shops, so Shops must hold at least three entries.
	/// </summary>
	void UpdateShopTexts()
	{
		Shops[0].UpdateText();
		Shops[1].UpdateText();
		Shops[2].UpdateText();
	}
	
	/// <summary>
	/// Returns nothing. The new amount goes into HowMuchStuffAfterShop and money is changed in
	/// place. Callers pass truncated integer amounts, so a charge of 12.7 is priced and refilled as
	/// if it were 12.
	/// </summary>
	void TryToBuyOrSellSomething(bool buy, int CurrentAmount, int MaxAmount, int CostPerUnit)
	{
		if(buy)
		{
			// A balance of exactly 0 opens the no-money window, and the purchase is still
			// computed. The partial branch then leaves the amount unchanged.
			if(money == 0)
			{
				NoMoneyWindow.Instance.OpenWindow((int)GBNHZinit.GetDelayBetweenLastAd("reward1"));
			}
			if((MaxAmount - CurrentAmount)*CostPerUnit <= money)
			{
				HowMuchStuffAfterShop = MaxAmount;
				money -= (MaxAmount - CurrentAmount)*CostPerUnit;
			}
			else
			{
				// This is float division, so fractional units can be bought. Example: money 25 at
				// cost 10 adds 2.5 units and sets money to 0.
				HowMuchStuffAfterShop = money/CostPerUnit + CurrentAmount;
				money = 0;
			}
			// Called on every buy attempt, including ones that buy nothing.
			GBNHZshow.Show("missiontrigger2");
		}
		else
		{
			// Selling always empties the load (result 0) and pays CurrentAmount times the unit
			// price.
			money += CurrentAmount * CostPerUnit;
			HowMuchStuffAfterShop = 0;
		}
		UpdateMoney();
	}
	/// <summary>
	/// Moves stock from the current shop into a trailer, up to the trailer's free space. Money is
	/// not touched. Example: trailer 10/50 with the shop holding 25 gives 35 and shop 0. If the
	/// shop holds 60, the result is 50 and the shop keeps 20.
	/// </summary>
	void LoadTruck(float CurrentAmount, float MaxAmount)
	{
		float freeSpace = MaxAmount - CurrentAmount;
		
		if(freeSpace > Shops[CurrentShop].ResourseAmount)
		{
			HowMuchStuffAfterShop = CurrentAmount + Shops[CurrentShop].ResourseAmount;
			Shops[CurrentShop].ResourseAmount = 0;
		}
		else
		{
			HowMuchStuffAfterShop = MaxAmount;
			Shops[CurrentShop].ResourseAmount -= freeSpace;
		}
	}

	/// <summary>
	/// Disabling the controller and making the old vehicle kinematic parks it before the index
	/// wraps from 0 to the last vehicle.
	/// </summary>
	public void PreviousVehicle()
	{
		CurrentVehicle.GetComponent<RCCCarControllerV2>().enabled = false;
		CurVehRB.isKinematic = true;
		CurrentVehicleIndex--;
		if(CurrentVehicleIndex<0)
		{
			CurrentVehicleIndex = Vehicles.Count-1;
		}
		SetNewVehicle();
	}
	public void NextVehicle()
	{
		CurrentVehicle.GetComponent<RCCCarControllerV2>().enabled = false;
		CurVehRB.isKinematic = true;
		// Wraps from the last vehicle back to index 0.
		CurrentVehicleIndex++;
		if(CurrentVehicleIndex>=Vehicles.Count)
		{
			CurrentVehicleIndex = 0;
		}
		SetNewVehicle();
	}
	/// <summary>
	/// Rebinds everything tied to the driven vehicle: the connection point, the camera target and
	/// the implement. It then refreshes shop texts and the plug button.
	/// </summary>
	void SetNewVehicle()
	{
		CurrentVehicle = Vehicles[CurrentVehicleIndex];
		WIMCP = CurrentVehicle.GetComponent<WherIsMyConnectionPoint>();
		CurrentVehicleConnectionPoint = WIMCP.ConnectionPoint;
		CurrentVehicle.GetComponent<RCCCarControllerV2>().enabled = true;
		CurVehRB = CurrentVehicle.GetComponent<Rigidbody>();
		CurVehRB.isKinematic = false;
		_RCCCC.playerCar = CurrentVehicle.transform;
		
		// The connection point must carry a Rigidbody, because instrument hinges connect to it.
		CurVehConPoint = CurrentVehicleConnectionPoint.GetComponent<Rigidbody>();
		
		// Cleared so the tag checks below detect the implement from scratch.
		Curr_PCD = null;
		
		if(CurrentVehicle.tag == "Traktor")
		{
			// Curr_PCD is null here, so this always goes to FindNearestInstrument. That may couple
			// a free instrument within range before the scan below.
			PlugUnplug();
			
			// Finds an instrument whose hinge is joined to this tractor's connection point.
			// Harvester, water and fertilizer types are skipped. If several match, the last one
			// found wins.
			foreach(GameObject go in GameObject.FindGameObjectsWithTag("Instrument"))
			{
				if(!(go.GetComponent<PseudoCollisionDetector>().typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.harvester || go.GetComponent<PseudoCollisionDetector>().typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.water || go.GetComponent<PseudoCollisionDetector>().typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.fertilizer)){
					if(go.GetComponent<HingeJoint>().connectedBody == CurVehConPoint)
					{
						Curr_PCD = go.GetComponent<PseudoCollisionDetector>();
						points = Curr_PCD.points;
						RB_CurInstr = Curr_PCD.RB_instrument;
					}
				}
			}
		}
		// For these tag values, the detector sits on the connection point object itself. Tags are
		// compared as exact strings.
		if(CurrentVehicle.tag == "Combain")
		{
			Curr_PCD = CurrentVehicleConnectionPoint.GetComponent<PseudoCollisionDetector>();
			points = Curr_PCD.points;
			RB_CurInstr = Curr_PCD.RB_instrument;
		}

		if(CurrentVehicle.tag == "Sprinkle")
		{
			Curr_PCD = CurrentVehicleConnectionPoint.GetComponent<PseudoCollisionDetector>();
			points = Curr_PCD.points;
			RB_CurInstr = Curr_PCD.RB_instrument;
		}

		if(CurrentVehicle.tag == "Fertilize")
		{
			Curr_PCD = CurrentVehicleConnectionPoint.GetComponent<PseudoCollisionDetector>();
			points = Curr_PCD.points;
			RB_CurInstr = Curr_PCD.RB_instrument;
		}

		UpdateShopTexts();
		CheckPlugAvailability();
	}
	
	/// <summary>
	/// Toggles coupling. Unplugging clears the hinge and makes the instrument kinematic so it stays
	/// put, then restores the vehicle's maxspeed from MyMaxSpeed. Plugging looks for the nearest
	/// free instrument.
	/// </summary>
	public void PlugUnplug()
	{
		if(Curr_PCD!=null)
		{
			Curr_PCD.GetComponent<HingeJoint>().connectedBody = null;
			Curr_PCD.GetComponent<HingeJoint>().autoConfigureConnectedAnchor = false;
			Curr_PCD.GetComponent<Rigidbody>().isKinematic = true;
			
			Curr_PCD = null;
			CurrentVehicle.GetComponent<RCCCarControllerV2>().maxspeed = CurrentVehicle.GetComponent<RCCCarControllerV2>().MyMaxSpeed;
		}
		else
		{
			FindNearestInstrument();
		}
	}
	
	/// <summary>
	/// A snapshot of tagged objects. Instruments tagged later are missed until Start or UpdateMoney
	/// calls this again.
	/// </summary>
	public void UpdateNearestObjectsArray()
	{
		TempNearestObjects = GameObject.FindGameObjectsWithTag("Instrument");
	}
	/// <summary>
	/// Picks the instrument with the smallest squared distance whose hinge is free, skipping
	/// harvester, water and fertilizer types. The threshold of 20 is a squared distance, about 4.47
	/// units.
	/// </summary>
	void FindNearestInstrument()
	{
		if(TempNearestObjects == null)
		{
			UpdateNearestObjectsArray();
		}
		
		float minDist = 1000000000f;
		
		NearestInstrument = null;
		
		float tempfloat;
		
		
		for(int i=0;i<TempNearestObjects.Length;i++)
		{
			if(TempNearestObjects[i].GetComponent<PseudoCollisionDetector>().typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.harvester || TempNearestObjects[i].GetComponent<PseudoCollisionDetector>().typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.water || TempNearestObjects[i].GetComponent<PseudoCollisionDetector>().typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.fertilizer){
				continue;
			}
			
			tempfloat = (CurrentVehicleConnectionPoint.transform.position - TempNearestObjects[i].transform.position).sqrMagnitude;
			
			if(tempfloat<minDist && TempNearestObjects[i].GetComponent<HingeJoint>().connectedBody == null)
			{
				minDist = tempfloat;
				
				NearestInstrument = TempNearestObjects[i];
			}
		}
		// minDist only drops below its start value when NearestInstrument is assigned, so
		// NearestInstrument is set inside this block.
		if(minDist<20)
		{
			// Towing caps the vehicle at 40. PlugUnplug restores the normal limit.
			CurrentVehicle.GetComponent<RCCCarControllerV2>().maxspeed = 40;
			if(Vector3.Dot(NearestInstrument.transform.forward,CurrentVehicleConnectionPoint.transform.forward) > -10.8f)
			{
				
				// A type-specific mount point is used only to snap the instrument's position and
				// rotation.
				if(NearestInstrument.GetComponent<PseudoCollisionDetector>().typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.seeder)
				{
					CurrentVehicleConnectionPoint = CurrentVehicle.GetComponent<WherIsMyConnectionPoint>().ConnectionPointForSeeder;
				}
				else if(NearestInstrument.GetComponent<PseudoCollisionDetector>().typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.cargotrailer)
				{
					CurrentVehicleConnectionPoint = CurrentVehicle.GetComponent<WherIsMyConnectionPoint>().ConnectionPointForTrailer;
				}
				else
				{
					CurrentVehicleConnectionPoint = CurrentVehicle.GetComponent<WherIsMyConnectionPoint>().ConnectionPoint;
				}
					
				NearestInstrument.transform.position = CurrentVehicleConnectionPoint.transform.position;
				NearestInstrument.transform.rotation = CurrentVehicleConnectionPoint.transform.rotation;
				
				// The hinge always joins the generic ConnectionPoint, which is also what
				// SetNewVehicle compares hinges against.
				CurrentVehicleConnectionPoint = CurrentVehicle.GetComponent<WherIsMyConnectionPoint>().ConnectionPoint;
				
				// The instrument must be non-kinematic for the hinge to pull it.
				NearestInstrument.GetComponent<Rigidbody>().isKinematic = false;
				
				NearestInstrument.GetComponent<HingeJoint>().connectedBody = CurrentVehicleConnectionPoint.GetComponent<Rigidbody>();
				// Unity then computes the connected anchor from where the instrument now sits.
				NearestInstrument.GetComponent<HingeJoint>().autoConfigureConnectedAnchor = true;
				
				Curr_PCD = NearestInstrument.GetComponent<PseudoCollisionDetector>();
				points = Curr_PCD.points;
				RB_CurInstr = Curr_PCD.RB_instrument;
			}
			
		}
	}
	

	/// <summary>
	/// Checks the squared distance from the vehicle to every available shop. A value under 10 is
	/// about 3.16 units. If several shops are in range, the highest index wins.
	/// </summary>
	void CheckShopAvailability()
	{
		ShopIsOn = false;
		for(int i = 0;i < Shops.Length;i++)
		{
			if(Shops[i].Shop_Availability)
			{
				if((CurrentVehicle.transform.position - Shops[i].transform.position).sqrMagnitude<10)
				{
					ShopIsOn = true;
					CurrentShop = i;
				}
			}
		}
		
		// The button is redrawn only when the in-range state changes, or when Button_Shop flips
		// OldShopState to force a redraw.
		if(OldShopState != ShopIsOn)
		{
			if(ShopIsOn)
			{
				GUI_buy_button.SetActive(true);
				if(Shops[CurrentShop].shopType == Shop.ShopType.BuyFuel)
				{
					// Icon slots used here are 0 for priced buy/sell, 1 for fuel, 2 for loading a
					// trailer and 3 for unloading.
					ImageForShopButton.sprite = IconsForShopButton[1];
				}
				else if(Shops[CurrentShop].shopType == Shop.ShopType.BuyField)
				{
					ImageForShopButton.sprite = IconsForShopButton[0];
				}
				else if(Curr_PCD!=null)
				{
					if(Shops[CurrentShop].shopType == Shop.ShopType.BuySeeds)
					{
						if(Curr_PCD.typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.seeder)
						{
							ImageForShopButton.sprite = IconsForShopButton[0];

							// The cost text is updated only if the shop's or the seeder's resource
							// is one of the four listed crops. Otherwise the previous text stays.
							if(Shops[CurrentShop].resourceType == Shop.ResourceType.c_Wheat || Shops[CurrentShop].resourceType == Shop.ResourceType.c_Rye || Shops[CurrentShop].resourceType == Shop.ResourceType.c_Buckwheat || Shops[CurrentShop].resourceType == Shop.ResourceType.c_Carrots || Curr_PCD.typeOfSeed == Shop.ResourceType.c_Wheat || Curr_PCD.typeOfSeed == Shop.ResourceType.c_Rye || Curr_PCD.typeOfSeed == Shop.ResourceType.c_Buckwheat || Curr_PCD.typeOfSeed == Shop.ResourceType.c_Carrots)
							{
								if(Curr_PCD.typeOfSeed == Shops[CurrentShop].resourceType)
								{
									ShowMeTotalMoneyText(true,(int)Curr_PCD.ChargeOfTheInstrument,(int)Curr_PCD.MaxCapacity,Shops[CurrentShop].ResourceCost);
								}
								else
								{
									// Mismatched seeds are priced as a full refill from 0,
									// matching the reset in Button_Shop.
									ShowMeTotalMoneyText(true,0,(int)Curr_PCD.MaxCapacity,Shops[CurrentShop].ResourceCost);
								}
							}
						}
						else
						{
							GUI_buy_button.SetActive(false);
						}
					}
					else if(Shops[CurrentShop].shopType == Shop.ShopType.BuyWater)
					{
						
						if(Curr_PCD.typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.water)
						{
							ImageForShopButton.sprite = IconsForShopButton[0];
							
							ShowMeTotalMoneyText(true,(int)Curr_PCD.ChargeOfTheInstrument,(int)Curr_PCD.MaxCapacity,Shops[CurrentShop].ResourceCost);
						}
						else
						{
							GUI_buy_button.SetActive(false);
						}
					}
					else if(Shops[CurrentShop].shopType == Shop.ShopType.BuyFertilize)
					{
						
						if(Curr_PCD.typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.fertilizer)
						{
							ImageForShopButton.sprite = IconsForShopButton[0];
							
							ShowMeTotalMoneyText(true,(int)Curr_PCD.ChargeOfTheInstrument,(int)Curr_PCD.MaxCapacity,Shops[CurrentShop].ResourceCost);
						}
						else
						{
							GUI_buy_button.SetActive(false);
						}
					}
					else if(Shops[CurrentShop].shopType == Shop.ShopType.Granary)
					{
						if(Curr_PCD.typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.harvester)
						{
							ImageForShopButton.sprite = IconsForShopButton[3];
						}
						else if(Curr_PCD.typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.cargotrailer)
						{
							ImageForShopButton.sprite = IconsForShopButton[2];
						}
						else
						{
							GUI_buy_button.SetActive(false);
						}
					}
					else if(Shops[CurrentShop].shopType == Shop.ShopType.SellAnything)
					{
						if(Curr_PCD.typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.cargotrailer)
						{
							ImageForShopButton.sprite = IconsForShopButton[0];
							ShowMeTotalMoneyText(false,(int)Curr_PCD.ChargeOfTheInstrument,(int)Curr_PCD.MaxCapacity,Shops[CurrentShop].SellCost[Shop.EnumToIndex(Curr_PCD.typeOfSeed)]);
						}
						else
						{
							GUI_buy_button.SetActive(false);
						}
					}
					else if(Shops[CurrentShop].shopType == Shop.ShopType.LivestockLoadRes)
					{
						ImageForShopButton.sprite = IconsForShopButton[2];
					}
					else if(Shops[CurrentShop].shopType == Shop.ShopType.LivestockUnloadFood)
					{
						ImageForShopButton.sprite = IconsForShopButton[3];
					}
				}
				else
				{
					GUI_buy_button.SetActive(false);
				}
				
				// The total-cost panel appears only for the priced icon 0.
				if(ImageForShopButton.sprite == IconsForShopButton[0])
				{
					TotalCost_GO.SetActive(true);
				}
				else
				{
					TotalCost_GO.SetActive(false);
				}
			}
			else
			{
				GUI_buy_button.SetActive(false);
			}
		}
		// Starts true (see its declaration), so the first frame with no shop nearby still differs
		// and hides the buy button.
		OldShopState = ShopIsOn;
	}
	
	public int[] oldCost;
	
	float HowMuchStuffAfterShop;
	
	public Image ImageForShopButton;
	
	public Sprite[] IconsForShopButton;
	
	public GameObject TotalCost_GO;
	public Text TotalCost_txt;
	
	/// <summary>
	/// Uses the same pricing as TryToBuyOrSellSomething but leaves money unchanged. When the
	/// purchase can't be afforded, it shows the whole balance, since buying would spend all of it.
	/// The affordable branch also writes HowMuchStuffAfterShop.
	/// </summary>
	void ShowMeTotalMoneyText(bool buy, int CurrentAmount, int MaxAmount, int CostPerUnit)
	{
		if(buy)
		{
			if((MaxAmount - CurrentAmount)*CostPerUnit <= money)
			{
				HowMuchStuffAfterShop = MaxAmount;
				TotalCost_txt.text = ((MaxAmount - CurrentAmount) * CostPerUnit).ToString();
			}
			else
			{
				TotalCost_txt.text = money.ToString();
			}
		}
		else
		{
			TotalCost_txt.text = (CurrentAmount * CostPerUnit).ToString();
		}
	}
	
	bool RBU_SomethingChanged = false;
	
	[HideInInspector]
	public GameObject[] TempNearestObjects;
	
	/// <summary>
	/// The detector the resource bar was last built for. Setting it to null forces a rebuild.
	/// </summary>
	public PseudoCollisionDetector PSD_Old;
	
	PseudoCollisionDetector.TypeOfInstrument oldTypeOfInstr;
	
	/// <summary>
	/// For a plug implement, probe points are sent to ACM only while InsideField is set. Every
	/// other implement type sends them every frame.
	/// </summary>
	void CheckSpeedIfCanWorkOnFields()
	{
		if(Curr_PCD!=null)
		{
			if(Curr_PCD.typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.plug)
			{
				if(Curr_PCD.InsideField)
				{
					for(int i = 0;i<points.Length;i++)
					{
						ACM.CheckPseudoCollisions(points[i].position,Curr_PCD);
					}
				}
			}
			else
			{
				for(int i = 0;i<points.Length;i++)
				{
					ACM.CheckPseudoCollisions(points[i].position,Curr_PCD);
				}
			}
		}
	}
	
	/// <summary>
	/// Runs every frame. Harvester, water and fertilizer implements never show the plug button.
	/// With no implement attached, the button depends on a nearby free instrument.
	/// </summary>
	void CheckPlugAvailability()
	{
		if(Curr_PCD!=null)
		{
			if(Curr_PCD.typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.harvester)
			{
				GUI_plug_button.SetActive(false);
			}
			else if(Curr_PCD.typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.water)
			{
				GUI_plug_button.SetActive(false);
			}
			else if(Curr_PCD.typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.fertilizer)
			{
				GUI_plug_button.SetActive(false);
			}
			else
			{
				GUI_plug_button.SetActive(true);
			}
		}
		else /// Метод: Текущий присоединительный инструмент = null. Проверяем если инструмент рядом для присоединения. если да - отображаем кнопку
		{
			CheckIfInstrNearby();
		}
	}
	/// <summary>
	/// Uses the same selection rules and range as FindNearestInstrument but couples nothing. It
	/// also overwrites NearestInstrument every frame.
	/// </summary>
	void CheckIfInstrNearby()
	{
		if(TempNearestObjects == null)
		{
			UpdateNearestObjectsArray();
		}
		
		float minDist = 1000000000f;
		
		NearestInstrument = null;
		
		float tempfloat;
		
		
		for(int i=0;i<TempNearestObjects.Length;i++)
		{
			if(TempNearestObjects[i].GetComponent<PseudoCollisionDetector>().typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.harvester || TempNearestObjects[i].GetComponent<PseudoCollisionDetector>().typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.water || TempNearestObjects[i].GetComponent<PseudoCollisionDetector>().typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.fertilizer){
				continue;
			}
			
			tempfloat = (CurrentVehicleConnectionPoint.transform.position - TempNearestObjects[i].transform.position).sqrMagnitude;
			
			if(tempfloat<minDist && TempNearestObjects[i].GetComponent<HingeJoint>().connectedBody == null)
			{
				minDist = tempfloat;
				
				NearestInstrument = TempNearestObjects[i];
			}
		}
		if(minDist<20)
		{
			GUI_plug_button.SetActive(true);
		}
		else {
			GUI_plug_button.SetActive(false);
		}
	}
	

	// Update is called once per frame
	
	void Update () {
		
		// The shop check runs before the GUI refresh, so a shop change and the bar update can land
		// in the same frame.
		CheckShopAvailability();

		CheckSpeedIfCanWorkOnFields();
		ResourceBarUpdate();

		CheckPlugAvailability();
	}

	/// <summary>
	/// Rebuilds the icons only when the implement changes. The icon is chosen by
	/// Shop.EnumToIndex(typeOfSeed), so GUI_ResourceIcon must cover every index that can return.
	/// </summary>
	public void ResourceBarUpdate()
	{
		if(Curr_PCD!=PSD_Old)
		{
			for(int i=0;i<GUI_ResourceIcon.Length;i++)
			{
				GUI_ResourceIcon[i].SetActive(false);
			}
			if(Curr_PCD == null)
			{
				GUI_ResourceBar_BG.SetActive(false);
			}
			else if(Curr_PCD.typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.plug)
			{
				GUI_ResourceBar_BG.SetActive(false);
			}
			else
			{
				GUI_ResourceBar_BG.SetActive(true);
				
				if(Curr_PCD.typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.seeder || Curr_PCD.typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.harvester || Curr_PCD.typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.cargotrailer)
				{
					GUI_ResourceIcon[Shop.EnumToIndex(Curr_PCD.typeOfSeed)].SetActive(true);
				}
				else if(Curr_PCD.typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.water)
				{
					GUI_ResourceIcon[Shop.EnumToIndex(Curr_PCD.typeOfSeed)].SetActive(true);
				}
				else if(Curr_PCD.typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.fertilizer)
				{
					GUI_ResourceIcon[Shop.EnumToIndex(Curr_PCD.typeOfSeed)].SetActive(true);
				}
			}
		}
		PSD_Old = Curr_PCD;
		
		// Called every frame, but UpdResourseText writes the GUI only when something changed.
		if(Curr_PCD!=null)
		{
			UpdResourseText();
		}
	}
	/// <summary>
	/// Starting at -100 guarantees the first comparison differs, so the text is drawn at least
	/// once.
	/// </summary>
	float OldCharge = -100;
	float OldMaxCapa = -100;

	private void UpdResourseText()
	{
		if(Curr_PCD.typeOfInstrument == PseudoCollisionDetector.TypeOfInstrument.plug )
		{
			if(oldTypeOfInstr != Curr_PCD.typeOfInstrument)
			{
				GUI_ResourceText.text = string.Empty;
				oldTypeOfInstr = Curr_PCD.typeOfInstrument;
			}
		}
		else
		{
			if(oldTypeOfInstr != Curr_PCD.typeOfInstrument)
			{
				GUI_ResourceText.text = (int)Curr_PCD.ChargeOfTheInstrument + "/" + Curr_PCD.MaxCapacity;
				// The fill is charge divided by capacity. Example: 30 of 120 gives 0.25.
				GUI_ResourceBar.GetComponent<Image>().fillAmount = Curr_PCD.ChargeOfTheInstrument / Curr_PCD.MaxCapacity;
				
				oldTypeOfInstr = Curr_PCD.typeOfInstrument;
			}
			if(OldCharge != Curr_PCD.ChargeOfTheInstrument || OldMaxCapa != Curr_PCD.MaxCapacity)
			{
				GUI_ResourceText.text = (int)Curr_PCD.ChargeOfTheInstrument + "/" + Curr_PCD.MaxCapacity;
				GUI_ResourceBar.GetComponent<Image>().fillAmount = Curr_PCD.ChargeOfTheInstrument / Curr_PCD.MaxCapacity;
				
				OldCharge = Curr_PCD.ChargeOfTheInstrument;
				OldMaxCapa = Curr_PCD.MaxCapacity;
			}
		}
	}
	
	/// <summary>
	/// Fuel used per second for each unit of HowMuch. Example: HowMuch 2 for 0.5 s uses 0.1.
	/// </summary>
	const float FuelPerSecond = 0.1f;
	
	int oldFuel;
	bool OldShopState = true;
	
	float MaxFuelGUIWidth = 185f;
	
	public void FuelConsumption(float HowMuch)
	{
		WIMCP.Fuel -= FuelPerSecond*Time.deltaTime*HowMuch;
		
		if(oldFuel!=(int)WIMCP.Fuel) /// Updating Text and Filling bar, ONLY IF changes
		{
			GUI_FuelBar.GetComponent<Image>().fillAmount = WIMCP.Fuel / WIMCP.Max_Fuel;
			GUI_FuelText.text = (int)WIMCP.Fuel + "/" + (int)WIMCP.Max_Fuel;
			oldFuel = (int)WIMCP.Fuel;
		}
		
		
		// Fuel is clamped to 0. The vehicle is flagged OutOfFuel and the refuel button is shown.
		if(WIMCP.Fuel<0)
		{
			WIMCP.Fuel = 0;
			CurrentVehicle.GetComponent<RCCCarControllerV2>().OutOfFuel = true;
			GUI_OutOfFuel_button.SetActive(true);
		}
	}
	
	/// <summary>
	/// Adds 10 units at no cost and clears the out-of-fuel state.
	/// </summary>
	public void GetFreeFuel()
	{
		WIMCP.Fuel += 10;
		GUI_OutOfFuel_button.SetActive(false);
		GUI_OutOfFuel_panel.SetActive(false);
		
		CurrentVehicle.GetComponent<RCCCarControllerV2>().OutOfFuel = false;
	}
	
	public void GetExpensiveFuel()
	{
		// A fixed price of 30 per unit, ignoring the fuel shop's cost.
		TryToBuyOrSellSomething(true,(int)WIMCP.Fuel,(int)WIMCP.Max_Fuel,30);
		WIMCP.Fuel = HowMuchStuffAfterShop;
		GUI_OutOfFuel_button.SetActive(false);
		GUI_OutOfFuel_panel.SetActive(false);
		
		UpdateMoney();
		
		// The OutOfFuel flag is cleared only if the result is above 0. With money 0 and fuel 0 the
		// vehicle stays stopped.
		if(HowMuchStuffAfterShop>0)
		{
			CurrentVehicle.GetComponent<RCCCarControllerV2>().OutOfFuel = false;
		}
	}
	
	public void StopTime()
	{
		// A scale of 0 also stops FuelConsumption, since it scales by Time.deltaTime.
		Time.timeScale=0;
	} 
	
	public void StartTime()
	{
		Time.timeScale=1;
	}
	
	public void SuperFastTime()
	{
		// Ten times speed also makes physics and fuel use run tenfold per real second.
		Time.timeScale=10;
	}
	
	public void Button_BackToMenu()
	{
		// Loads the first scene in the build list.
		Application.LoadLevel(0);
		GBNHZshow.StopInterval("interval");
	}
	
	public void Button_ChangeControlType(int contrType) /// передача индекса (начиная с 0) - не проблема
	{
		// The int is cast straight to ControlType and saved, so Awake restores it next run.
		controlType = (ControlType)contrType;
		CurrentVehicle.GetComponent<RCCCarControllerV2>().SetControls();
		
		PlayerPrefs.SetInt("controltype", contrType);
	}
	
	/// <summary>
	/// Dims every shop button to gray (101), then shows button num in full white. num must be a
	/// valid index.
	/// </summary>
	public void UpdateShopButtons(int num)
	{
		for(int i=0;i<shopButtons.Length;i++)
		{
			shopButtons[i].GetComponent<Image>().color = new Color32(101,101,101,255);
		}
		
		shopButtons[num].GetComponent<Image>().color = new Color32(255,255,255,255);
	}
}

/*
 * Holds state of a vehicle or attachment that other scripts read: the instrument type, the carried
 * resource, the current charge and the capacity.
 */
using UnityEngine;

public class PseudoCollisionDetector : MonoBehaviour {

    public Transform[] points;
    public Rigidbody RB_instrument;

    public bool InsideField;

    public enum TypeOfInstrument { empty, plug, seeder, water, fertilizer, harvester, cargotrailer };
    public TypeOfInstrument typeOfInstrument;

    public Shop.ResourceType typeOfSeed;

    /// <summary>
    /// Current load. GrainInTruck divides it by MaxCapacity to get the fill fraction.
    /// </summary>
    public float ChargeOfTheInstrument;

    public float MaxCapacity;

    public bool isUpdate;

	// Use this for initialization
	void Start () {
		
	}
}

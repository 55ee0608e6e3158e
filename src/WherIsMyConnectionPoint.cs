/*
 * Holds data for a vehicle object: three connection-point objects, a prefab index, its
 * PseudoCollisionDetector, and Fuel with Max_Fuel.
 */
using UnityEngine;

public class WherIsMyConnectionPoint : MonoBehaviour {

    public GameObject ConnectionPoint;
    public GameObject ConnectionPointForTrailer;
    public GameObject ConnectionPointForSeeder;

    public int IndexOfVehiclePrefab;
    public PseudoCollisionDetector PCD;
    public float Fuel;
    public float Max_Fuel;
    
}

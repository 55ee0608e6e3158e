/*
 * Only holds a reference to a Shop, for other scripts to read from this object.
 */
using UnityEngine;

public class VehicleInsideShopDetector : MonoBehaviour {

    public Shop shop;

}

/*
 * Each frame, copies the rear-left wheel rotation of GM's current vehicle onto this transform, but
 * only while the PseudoCollisionDetector on this object's root is GM's Curr_PCD.
 */
using UnityEngine;

public class WheelsRotator : MonoBehaviour {

    Rigidbody rb;
    Transform rbtr;
    const float mult = 100000;

    PseudoCollisionDetector PCD;
    GameManager GM;

    GameObject OldVehicle;

    Transform ReferenceWheel;

    void Start () {

        PCD = transform.root.GetComponent<PseudoCollisionDetector>();

        GM = FindObjectOfType<GameManager>();
    }
	
	// Update is called once per frame
	void Update () {

        if (PCD == GM.Curr_PCD)
        {
            // The wheel is looked up again only when the current vehicle changes, so GetComponent
            // does not run every frame.
            if (OldVehicle != GM.CurrentVehicle)
            {
                ReferenceWheel = GM.CurrentVehicle.GetComponent<RCCCarControllerV2>().RearLeftWheelTransform;
            }

            transform.rotation = ReferenceWheel.rotation;

            OldVehicle = GM.CurrentVehicle;

        }

    }
}

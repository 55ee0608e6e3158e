/*
 * On any collision with this object, sets the velocity of GM's current vehicle to one unit per
 * second along that vehicle's forward axis and logs the hit.
 */
using UnityEngine;

public class TrailerBackwardMoveBugFix : MonoBehaviour {

    GameManager GM;

    // Use this for initialization
    void Start()
    {
        GM = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnCollisionEnter()
    {
        if (GM != null)
        {
            Rigidbody MyRB = GM.CurrentVehicle.GetComponent<Rigidbody>();
            // The whole velocity is replaced, so any sideways or backward motion is dropped at the
            // moment of contact.
            MyRB.velocity = MyRB.transform.forward;
            Debug.Log("BackHit!!!");
        }
    }
}

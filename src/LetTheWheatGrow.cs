/*
 * Hides a field patch's ground and crop meshes by moving them far below their parent. A later
 * trigger contact inside a field brings some of them back: a "Combain" contact restores the wheat
 * and ground and sets Wheated, and a "Plug" contact restores only the ground and sets Plugged.
 */
using UnityEngine;

public class LetTheWheatGrow : MonoBehaviour {


    public GameObject Ground;

    public GameObject Wheat;
    public GameObject Rye;
    public GameObject BackWheat;

    public bool InField, Plugged, Wheated, Loaded;

    void Start()
    {
        if (!Loaded)
        {
            // A local Y of -100 moves the meshes out of sight without deactivating them. A patch
            // flagged Loaded keeps the positions it was set up with.
            Ground.transform.localPosition = Vector3.up * -100f;
            Wheat.transform.localPosition = Vector3.up * -100f;
            Rye.transform.localPosition = Vector3.up * -100f;
            BackWheat.transform.localPosition = Vector3.up * -100f;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (InField)
        {
            if (other.tag == "Combain")
            {
                Wheat.transform.localPosition = Vector3.zero;
                Ground.transform.localPosition = Vector3.zero;
                

                Wheated = true;
            }
            if (other.tag == "Plug")
            {
                Ground.transform.localPosition = Vector3.zero;
                Plugged = true;


            }

        }

    }

    
}

/*
 * Each frame, turns a label canvas to face away from the main camera, and hides it while its
 * parent's PseudoCollisionDetector is GM's Curr_PCD.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour {

    GameManager GM;
    Transform MyTransform;
    PseudoCollisionDetector PCD;
    public Canvas canv;
    Transform cam;

    void Start()
    {
        GM = GameObject.Find("GameManager").GetComponent<GameManager>();
        MyTransform = transform;
        PCD = GetComponentInParent<PseudoCollisionDetector>();
        canv = GetComponent<Canvas>();
        cam = Camera.main.transform;
    }

    void Update()
    {
        if (GM.Curr_PCD == PCD) canv.enabled = false;
        else
        {
            canv.enabled = true;
            // Aiming at position*2 minus the camera position points the forward axis along the
            // camera-to-label direction, away from the camera.
            MyTransform.LookAt(MyTransform.position * 2 - cam.position);
        }
    }

}

/*
 * Keeps a minimap arrow on top of the current vehicle and turned to its heading, reading the
 * vehicle's transform every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArrowOnMap : MonoBehaviour
{
    public GameManager GM;
    public RectTransform rect;


    public float MaxX = 657.96f;
    public float MinX = 451.6f;
    public float MaxY = 428.1f;
    public float MinY = 229.9f;

    public float map_width = 1015.3f;
    public float map_height = 1015.7f;

    void Start()
    {
        GM = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    void OnEnable()
    {
        
    }

    void OnDisable()
    {
       
    }

    void Update ()
    {
        // Linear mapping: a world x equal to MinX gives 0 and one equal to MaxX gives map_width,
        // with z handled the same way on the height.
        rect.anchoredPosition = new Vector3(map_width * (GM.CurrentVehicle.transform.position.x - MinX) / (MaxX - MinX),
                                           map_height * (GM.CurrentVehicle.transform.position.z - MinY) / (MaxY - MinY), 0);

        rect.eulerAngles = new Vector3(0, 0, (-GM.CurrentVehicle.transform.eulerAngles.y) % 360);

    }


}

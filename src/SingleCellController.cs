/*
 * Holds the state of one field cell: its ground and crop objects, its plowed, wet and fertilized
 * flags, its seed type, its growth progress and the renderers for each object. It contains no
 * logic of its own.
 */
using UnityEngine;

public class SingleCellController : MonoBehaviour {

    public GameObject Ground, Ground_Wet;

    public GameObject Wheat, Rye, BuckWheat;
    public GameObject Carrot;

    public bool Plugged, Wet, Fertilize;

    public Shop.ResourceType Seed;

    public float GrowProgress;


    public Renderer GroundRenderer, Ground_WetRenderer;
    public Renderer[] WheatRenderer, RyeRenderer, BuckWheatRenderer;
    public Renderer[] CarrotsRenderer;

}

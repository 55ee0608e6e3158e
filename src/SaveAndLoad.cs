using UnityEngine;


/// <summary>
/// Only holds the cell prefab reference.
/// </summary>
public class SaveAndLoad : MonoBehaviour {

    public GameObject CellPrefab;

	// Use this for initialization
	void Start () {
		
	}
	
}

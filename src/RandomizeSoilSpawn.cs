/*
 * Pressing U lays a 153 by 168 grid of soil prefabs, 25704 objects in all, over the terrain and
 * parents each one to this object.
 */
using UnityEngine;

public class RandomizeSoilSpawn : MonoBehaviour {

    public GameObject SoilPrefab;
    public Terrain trn;

    // Use this for initialization
    void Start () {
		
	}

    void SpawnTableOfSoil()
    {
        for (int i = 0; i < 153; i++)
            for (int j = 0; j < 168; j++)
            {
                // Cells are 3.4 units apart starting from (350, 200), so the last cell sits at x
                // 866.8, z 767.8. The y value then comes from the terrain height sampled at that x
                // and z.
                Vector3 vec = new Vector3(350f + i * 3.4f, 0, 200f + j * 3.4f);
                vec.y = trn.SampleHeight(vec);

                GameObject MyGround = Instantiate(SoilPrefab, vec, SoilPrefab.transform.rotation);
                MyGround.transform.SetParent(transform);
            }
    }

	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.U)) SpawnTableOfSoil();
    }
}

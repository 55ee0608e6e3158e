/*
 * Copies the sell prices of three shops into text labels every frame. GM.Shops index 2 fills
 * NorthVillage, index 1 fills SouthVillage and index 0 fills WestVillage.
 */
using UnityEngine;
using UnityEngine.UI;

public class GrainMarket : MonoBehaviour {

    public Text[] NorthVillage;
    public Text[] SouthVillage;
    public Text[] WestVillage;

    GameManager GM;

	// Use this for initialization
	void Start () {
        GM = GameObject.Find("GameManager").GetComponent<GameManager>();
	}
	
	// Update is called once per frame
	void Update () {

        for (int i = 0; i < 8; i++)
        {
            // SellCost index 0 is skipped, so label i shows price i+1, and each label array needs
            // at least eight entries.
            NorthVillage[i].text = GM.Shops[2].SellCost[i + 1].ToString();
            SouthVillage[i].text = GM.Shops[1].SellCost[i + 1].ToString();
            WestVillage[i].text = GM.Shops[0].SellCost[i + 1].ToString();

        }

	}
}

/*
 * Claims cells touching this trigger: each is retagged and marked as in the field once, and the
 * component removes itself two seconds after the last contact.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnterNewField : MonoBehaviour
{
	List<GameObject> Cells;
	/// <summary>
	/// Absolute game time; if no cell ever arrives, removal comes once the clock passes ten
	/// seconds.
	/// </summary>
	float CheckTimer = 10f;

	void Start()
    {
        Cells = new List<GameObject>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Cell")
        {

            if (!Cells.Contains(other.gameObject))
            {
                Cells.Add(other.gameObject);
                other.tag = "FieldCell";
                other.GetComponent<LetTheWheatGrow>().InField = true;
            }

            CheckTimer = Time.time + 2f;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(Time.time > CheckTimer)
        {
            Destroy(this.GetComponent<EnterNewField>());
        }
    }
}

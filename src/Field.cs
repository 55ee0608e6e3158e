/*
 * Flags an instrument's detector as inside the field while its collider overlaps this trigger,
 * setting the flag on entry and clearing it on exit.
 */
using UnityEngine;

public class Field : MonoBehaviour
{
    public GameManager GM;
	public int FieldNumber;
	
    void Start()
    {
        
    }

	private void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Instrument")
		{
            other.GetComponentInParent<PseudoCollisionDetector>().InsideField = true;
		}
	}

	private void OnTriggerExit(Collider other)
	{
        if (other.tag == "Instrument")
        {
            other.GetComponentInParent<PseudoCollisionDetector>().InsideField = false;
        }
    }
}

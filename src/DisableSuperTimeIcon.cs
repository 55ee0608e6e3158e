/*
 * Hides this object on the first frame in which the time scale is not 10.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisableSuperTimeIcon : MonoBehaviour
{
	void Start ()
    {
		
	}
	
	void Update ()
    {
		if(Time.timeScale!= 10f)
        {
            gameObject.SetActive(false);
        }
	}
}

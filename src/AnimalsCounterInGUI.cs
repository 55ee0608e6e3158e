/*
 * Writes the current count of one animal kind into this object's Text every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimalsCounterInGUI : MonoBehaviour
{
    public int animalIndex;

    Text txt;

    void Start ()
    {
        txt = GetComponent<Text>();
    }

    void Update ()
    {
        txt.text = AllLivestock.instance.LivestockAmount[animalIndex].ToString();
    }

}

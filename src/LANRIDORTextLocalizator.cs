/*
 * Holds a serialized text key; assigning it through the TextKey property stores the new key and
 * then calls Refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class LANRIDORTextLocalizator : MonoBehaviour
{
    [SerializeField]
    string textKey;
    Text text;
    public string TextKey
    {
        get
        {
            return textKey;
        }
        set
        {
            textKey = value;
            Refresh();
        }
    }
    void Refresh()
    {

    }


}

/*
 * Lazily finds a scene instance of itself and passes event strings to LANRIDORFlurry and ad
 * requests to GBNHZshow.
 */
using UnityEngine;

public class AdsAndAnalyticsManager :MonoBehaviour
{
    private static AdsAndAnalyticsManager _instance;
    public static AdsAndAnalyticsManager Instance
    {
        get
        {
            if (_instance == null)
            {
                // If no instance is in the scene, this stays null and the search repeats on the
                // next access.
                _instance = GameObject.FindObjectOfType<AdsAndAnalyticsManager>();
            }

            return _instance;
        }
    }
    public void pSetEventStr(string str)
    {
        LANRIDORFlurry.Instance.pSetEventStr(str);
    }
    public void ShowAds(string evt)
    {
        // The evt string is passed through unchanged.
        GBNHZshow.Show(evt);
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}

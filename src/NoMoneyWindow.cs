/*
 * Shows a panel when a purchase cannot be paid, recording the asked price and setting an opened
 * flag, and hides the panel on close or after an ad.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class NoMoneyWindow : MonoBehaviour
{
    private static NoMoneyWindow _instance = null;

    public bool opened;

    public int priceValue;

    [Header("References")]
    public GameObject panel;
    public Text priceText;

    public static NoMoneyWindow Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<NoMoneyWindow>();
            }

            return _instance;
        }
    }

    public void AfterWatchADS()
    {
        CloseWindow();
    }

    public void OpenWindow(int price)
    {
        OpenWindow(null, price);
    }

    public void OpenWindow(UnityAction after, int price)
    {
        opened = true;
        priceValue = price;
        panel.SetActive(true);
        // The attached Animation plays only if the object has one, so the window also opens
        // without it.
        if (GetComponent<Animation>())
            GetComponent<Animation>().Play();
    }

    public void CloseWindow()
    {
        // This only hides the panel, so opened and priceValue keep their last values.
        panel.SetActive(false);
    }

    void OnEnable()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }


}

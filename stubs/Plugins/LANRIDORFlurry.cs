// Stand-in for the LANRIDOR Flurry analytics plug-in: each event is written to the log.
using UnityEngine;

public class LANRIDORFlurry
{
    public static readonly LANRIDORFlurry Instance = new LANRIDORFlurry();

    public void pSetEventStr(string name)
    {
        Debug.Log("Event: " + name);
    }

    public void pSetEventKeyVal(string key, string value)
    {
        Debug.Log("Event: " + key + " = " + value);
    }
}

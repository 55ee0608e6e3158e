// Stand-in for the GBNHZ ad SDK (ads are not rebuilt): each ad and interval call is written to the
// log, and the SDK remembers when each placement last showed an ad.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GBNHZshow
{
    internal static readonly Dictionary<string, DateTime> lastShown = new Dictionary<string, DateTime>();

    public static void Show(string placement)
    {
        lastShown[placement] = DateTime.Now;
        Debug.Log("Ad shown: " + placement);
    }

    public static void StartInterval(string name)
    {
        Debug.Log("Ad interval started: " + name);
    }

    public static void StopInterval(string name)
    {
        Debug.Log("Ad interval stopped: " + name);
    }
}

public static class GBNHZinit
{
    static readonly DateTime started = DateTime.Now;

    /// <summary>Seconds since the placement's last ad, or since start when it has shown none.</summary>
    public static float GetDelayBetweenLastAd(string placement)
    {
        DateTime last;
        return (float)(DateTime.Now - (GBNHZshow.lastShown.TryGetValue(placement, out last) ? last : started)).TotalSeconds;
    }

    /// <summary>The SDK is ready at once here, so the listener is called at once and not kept.</summary>
    public static void AddOnLoadListener(Action<bool> listener)
    {
        listener(true);
    }

    public static void RemoveOnLoadListener(Action<bool> listener)
    {
    }
}

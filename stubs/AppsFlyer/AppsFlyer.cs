// Stand-in for the AppsFlyer SDK: events are only logged.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppsFlyer
{
    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        Debug.Log("AppsFlyer.trackRichEvent: " + eventName + " {" + string.Join(", ", eventValues.Select(pair => pair.Key + "=" + pair.Value)) + "}");
    }
}

// Stand-in for the analytics service: it writes each event to the console.
using UnityEngine;

public class FlurryManager
{
    public static FlurryManager service = new FlurryManager();

    public void EndLogEvent(string eventName) => Debug.Log("analytics: end " + eventName);
}

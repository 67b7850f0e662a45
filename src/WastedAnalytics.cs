/*
 * Sends a "wasted" analytics event and log line on start.
 */
using UnityEngine;

using UnityEngine.Analytics;

public class WastedAnalytics : MonoBehaviour
{
    void Start()
    {
        Analytics.CustomEvent("wasted");
        print("wasted");
    }
}

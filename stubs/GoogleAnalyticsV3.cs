// Stand-in for Google Analytics V3's engine component: each hit goes to the log instead of the network.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public void LogScreen(string title)
    {
        print("Analytics screen: " + title);
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        print("Analytics event: " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
    }
}

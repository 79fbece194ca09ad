// Stand-in for the Google Analytics V3 plug-in component: hits are logged, not sent.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public void LogScreen(string title)
    {
        Debug.Log("GA: screen " + title);
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Debug.Log("GA: event " + eventCategory + "/" + eventAction + "/" + eventLabel + "/" + value);
    }
}

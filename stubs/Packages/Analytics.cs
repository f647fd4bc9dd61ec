// Stand-in for the analytics service (SafeAnalytics): events are logged, never sent.
using UnityEngine;

public static class SafeAnalytics
{
    public static void ButtonClick(string button)
    {
        Debug.Log("Analytics: " + button);
    }
}

// Stand-in for the analytics service (SafeAnalytics): events are recorded in a list and logged, never sent.
using System.Collections.Generic;
using UnityEngine;

public static class SafeAnalytics
{
    public static readonly List<string> Events = new List<string>();

    public static void ButtonClick(string button)
    {
        Events.Add(button);
        Debug.Log("Analytics: " + button);
    }
}

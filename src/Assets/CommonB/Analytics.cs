using System;
using UnityEngine;

/// <summary>
/// An analytics service; the one in Analytics.analytics receives every event.
/// </summary>
public abstract class AnalyticsBase : MonoBehaviour
{
    public abstract void LogEvent(string eventId);

    public abstract void LogEvent(string eventId, string[] keyVals);

    public abstract void LogTimedEvent(string eventId);

    public abstract void EndTimedEvent(string eventId, string[] keyVals);

    public abstract void EndTimedEvent(string eventId);
}

/// <summary>
/// Sends events to the installed service; nothing is sent while none is installed.
/// </summary>
public static class Analytics
{
    public static AnalyticsBase analytics;

    public static void LogEvent(string id)
    {
        if (analytics != null)
        {
            analytics.LogEvent(id);
        }
    }

    /// <summary>
    /// keyVals are "key:value" strings, for example "level:start".
    /// </summary>
    public static void LogEvent(string id, params string[] keyVals)
    {
        if (analytics != null)
        {
            analytics.LogEvent(id, keyVals);
        }
    }

    public static void LogTimedEvent(string id)
    {
        if (analytics != null)
        {
            analytics.LogTimedEvent(id);
        }
    }

    public static void EndTimedEvent(string id)
    {
        if (analytics != null)
        {
            analytics.EndTimedEvent(id);
        }
    }
}

// Stand-in for the Flurry analytics plug-in: not the real service. Each call writes the event
// to the log instead of sending it.
using System;
using UnityEngine;

public class FlurryAnalytics
{
    private static FlurryAnalytics instance;

    public static FlurryAnalytics Instance()
    {
        if (instance == null)
        {
            instance = new FlurryAnalytics();
        }
        return instance;
    }

    public void LogEvent(string eventId)
    {
        Write("LogEvent", eventId, null);
    }

    public void LogEvent(string eventId, string[] keyVals, bool timed)
    {
        Write(timed ? "LogEvent(timed)" : "LogEvent", eventId, keyVals);
    }

    public void LogTimedEvent(string eventId)
    {
        Write("LogTimedEvent", eventId, null);
    }

    public void LogTimedEvent(string eventId, string[] keyVals)
    {
        Write("LogTimedEvent", eventId, keyVals);
    }

    public void EndTimedEvent(string eventId)
    {
        Write("EndTimedEvent", eventId, null);
    }

    public void EndTimedEvent(string eventId, string[] keyVals)
    {
        Write("EndTimedEvent", eventId, keyVals);
    }

    /// <summary>
    /// Writes e.g. "Flurry: LogEvent session completed:3".
    /// </summary>
    private static void Write(string call, string eventId, string[] keyVals)
    {
        string line = "Flurry: " + call + " " + eventId;
        if (keyVals != null && keyVals.Length > 0)
        {
            line += " " + string.Join(" ", keyVals);
        }
        Debug.Log(line);
    }
}

/*
 * Registers itself as the global analytics implementation in Start and forwards each logging call
 * unchanged to the Flurry singleton.
 */
using UnityEngine;

public class AnalyticImpl : AnalyticsBase
{
	void Start()
	{
		// Registration happens in Start, not Awake, so it takes effect only once this component's
		// first frame begins.
		Analytics.analytics = this;
	}

	public override void LogEvent(string eventId)
	{
		FlurryAnalytics.Instance().LogEvent(eventId);
	}

	public override void LogEvent(string eventId, string[] keyVals)
	{
		FlurryAnalytics.Instance().LogEvent(eventId, keyVals, false);
	}

	public override void LogTimedEvent(string eventId)
	{
		FlurryAnalytics.Instance().LogTimedEvent(eventId);
	}

	public override void EndTimedEvent(string eventId, string[] keyVals)
	{
		FlurryAnalytics.Instance().EndTimedEvent(eventId, keyVals);
	}

	public override void EndTimedEvent(string eventId)
	{
		FlurryAnalytics.Instance().EndTimedEvent(eventId);
	}
}

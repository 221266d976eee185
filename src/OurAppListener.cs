/*
 * Subscribes in Start to the planet's events and logs one analytics event each for Show,
 * OpenMarket and Back; any other value logs nothing.
 */
using UnityEngine;

public class OurAppListener : MonoBehaviour {

	public OurAppPlanet ourAppPlanet;

	void Start() {
		ourAppPlanet.OnEvent += Action;
	}

	void Action(OurAppPlanet.EventType eventType) {
		switch(eventType)
		{
		case OurAppPlanet.EventType.Show:
			Analytics.LogEvent("tobaner");
			break;
		case OurAppPlanet.EventType.OpenMarket:
			Analytics.LogEvent("toappstore");
			break;
		case OurAppPlanet.EventType.Back:
			Analytics.LogEvent("backbaner");
			break;
		}
	}

	void Update()
	{

	}
}

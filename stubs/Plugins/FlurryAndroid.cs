// Stand-in for the Flurry Android analytics plug-in: logs events and timed events; sends nothing.
using System.Collections.Generic;
using UnityEngine;

public static class FlurryAndroid
{
	// Timed events started and not yet ended.
	static readonly List<string> openTimedEvents = new List<string>();

	public static void logEvent(string eventName, bool isTimed)
	{
		if(isTimed)
			openTimedEvents.Add(eventName);
		Debug.Log("Flurry: " + (isTimed ? "timed event started " : "event ") + eventName);
	}

	public static void endTimedEvent(string eventName)
	{
		Debug.Log("Flurry: " + (openTimedEvents.Remove(eventName) ? "timed event ended " : "timed event not started ") + eventName);
	}
}

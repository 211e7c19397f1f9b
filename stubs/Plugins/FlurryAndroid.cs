// Stand-in for the Flurry Android analytics plug-in: logs events and timed events and keeps them for inspection; sends nothing.
using System.Collections.Generic;
using UnityEngine;

public static class FlurryAndroid
{
	// Every logged line, in order: "event NAME", "timed event started NAME", "timed event ended NAME".
	public static readonly List<string> Events = new List<string>();
	// Timed events started and not yet ended.
	public static readonly List<string> OpenTimedEvents = new List<string>();

	public static void logEvent(string eventName, bool isTimed)
	{
		if (isTimed)
		{
			OpenTimedEvents.Add(eventName);
		}
		Record((isTimed ? "timed event started " : "event ") + eventName);
	}

	public static void endTimedEvent(string eventName)
	{
		Record(OpenTimedEvents.Remove(eventName) ? "timed event ended " + eventName : "timed event not started " + eventName);
	}

	static void Record(string line)
	{
		Events.Add(line);
		Debug.Log("Flurry: " + line);
	}
}

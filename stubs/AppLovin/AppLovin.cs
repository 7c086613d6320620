// Stand-in for the AppLovin Unity plug-in's global AppLovin class (SDK not available): prints each tracked event.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppLovin
{
	public static void TrackEvent(string eventName, Dictionary<string, string> parameters)
	{
		Debug.Log("[AppLovin] TrackEvent " + eventName + " " + string.Join(" ", parameters.Select(p => p.Key + "=" + p.Value)));
	}
}

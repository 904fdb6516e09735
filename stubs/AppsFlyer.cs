// Stand-in for the AppsFlyer attribution SDK: the events reported are kept in order.
using System.Collections.Generic;
using System.Linq;

public static class AppsFlyer
{
	public static readonly List<string> Events = new List<string>();

	public static void sendEvent(string eventName, Dictionary<string, string> eventValues)
	{
		Events.Add(eventName + " " + string.Join(" ", eventValues.Select(kv => kv.Key + "=" + kv.Value)));
	}
}

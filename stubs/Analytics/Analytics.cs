// Stand-in for Unity Analytics (UnityEngine.Analytics): custom events kept in memory, every call answers Ok.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok, TooManyItems }

	public static class Analytics
	{
		/// <summary>Every event sent, in order: name and a copy of its parameters.</summary>
		public static readonly List<KeyValuePair<string, Dictionary<string, object>>> Events = new List<KeyValuePair<string, Dictionary<string, object>>>();

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Events.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName, new Dictionary<string, object>(eventData ?? new Dictionary<string, object>())));
			return AnalyticsResult.Ok;
		}
	}
}

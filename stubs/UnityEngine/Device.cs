// Stand-in for the Unity engine: the device and player settings the game asks about (SystemInfo,
// QualitySettings, Caching) and Unity Analytics. Plain answers for the Android device the player
// stands for; settings keep what is set; an analytics event is written to the log, not sent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string operatingSystem => "Android OS (" + Environment.OSVersion.VersionString + ")";
	}

	public static class QualitySettings
	{
		static int s_Level;
		public static int vSyncCount { get; set; } = 1;
		public static int GetQualityLevel() { return s_Level; }
		public static void SetQualityLevel(int index) { s_Level = index; }
	}

	public static class Caching
	{
		/// <summary>Empties Unity's bundle cache; the stand-in caches no bundle, so there is nothing to delete.</summary>
		public static bool CleanCache() { return true; }
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok }

	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Debug.Log("Analytics " + customEventName + " {" + string.Join(", ", (eventData ?? new Dictionary<string, object>()).Select(p => p.Key + ": " + p.Value)) + "}");
			return AnalyticsResult.Ok;
		}
	}
}

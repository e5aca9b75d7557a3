/*
 * Sends every analytics call to the Unity console as one Debug.Log line prefixed "[Analytics]",
 * through the single shared instance. StartSession only sets isReady, and nothing in this class
 * checks that flag, so any method logs whether or not a session has started.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace QuadeRex
{
	/// <summary>
	/// The game's analytics front. No analytics service is connected here, so every call logs one line.
	/// </summary>
	public class AnalyticsController
	{
		public static readonly AnalyticsController instance = new AnalyticsController();

		public bool isReady { get; private set; }

		public void StartSession()
		{
			isReady = true;
			Log("Session started");
		}

		public void LogScreen(string screenName)
		{
			Log("Screen: " + screenName);
		}

		public void LogEventWithCustomMetrics(string category, string action, string label, Dictionary<string, string> dimensions, Dictionary<string, float> metrics)
		{
			// Each dictionary becomes comma-separated key=value pairs, so {"bet":"5"} and
			// {"win":2.5} log as "Event: game / spin / jacks [bet=5] [win=2.5]". A null dictionary
			// makes Select throw, and empty ones give "[]".
			string dims = string.Join(", ", dimensions.Select(d => d.Key + "=" + d.Value));
			string mets = string.Join(", ", metrics.Select(m => m.Key + "=" + m.Value));
			Log(string.Format("Event: {0} / {1} / {2} [{3}] [{4}]", category, action, label, dims, mets));
		}

		public void LogAchievementEvent(string achievement)
		{
			Log("Achievement: " + achievement);
		}

		public void LogMenuEvent(string action, string menu)
		{
			// The menu comes before the action here, the reverse of the parameter order.
			Log("Menu: " + menu + " / " + action);
		}

		public void LogLoginEvent(string method)
		{
			Log("Login: " + method);
		}

		void Log(string line)
		{
			Debug.Log("[Analytics] " + line);
		}
	}
}

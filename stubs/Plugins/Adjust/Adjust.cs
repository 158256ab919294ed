// Stands in for the Adjust Unity SDK (attribution and event tracking, namespace com.adjust.sdk). Plain: it
// records the started config and each tracked event; nothing is sent. AdjustEnvironment stays in the game's
// src/com/adjust/sdk, which this assembly cannot see, so AdjustConfig takes the environment as a System.Enum.
using System;
using System.Collections.Generic;

namespace com.adjust.sdk
{
	public enum AdjustLogLevel { Info }

	public class AdjustConfig
	{
		public readonly string appToken;
		public readonly Enum environment;
		public AdjustLogLevel logLevel;
		public bool eventBufferingEnabled;

		public AdjustConfig(string appToken, Enum environment)
		{
			this.appToken = appToken;
			this.environment = environment;
		}

		public void setLogLevel(AdjustLogLevel logLevel) { this.logLevel = logLevel; }
		public void setEventBufferingEnabled(bool enabled) { eventBufferingEnabled = enabled; }
	}

	public class AdjustEvent
	{
		public readonly string eventToken;
		public double revenue;
		public string currency;
		public readonly Dictionary<string, string> callbackParameters = new Dictionary<string, string>();

		public AdjustEvent(string eventToken) { this.eventToken = eventToken; }

		public void setRevenue(double amount, string currency)
		{
			revenue = amount;
			this.currency = currency;
		}

		public void addCallbackParameter(string key, string value) { callbackParameters[key] = value; }
	}

	public static class Adjust
	{
		public static AdjustConfig config;
		public static readonly List<AdjustEvent> trackedEvents = new List<AdjustEvent>();

		public static void start(AdjustConfig config) { Adjust.config = config; }
		public static void trackEvent(AdjustEvent adjustEvent) { trackedEvents.Add(adjustEvent); }
	}
}

// Stand-in for Firebase (Firebase.RemoteConfig, Firebase.Analytics): no server is reachable, so Remote Config
// gives its defaults; each analytics event goes to UnityEngine.Host.Record as "analytics <name>[ <parameter>=<value>]".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.RemoteConfig {

	public struct ConfigValue {

		object value;

		public ConfigValue(object value) {
			this.value = value;
		}
		public long LongValue {
			get { return value == null ? 0 : Convert.ToInt64(value, CultureInfo.InvariantCulture); }
		}
	}

	public static class FirebaseRemoteConfig {

		static Dictionary<string, object> defaults = new Dictionary<string, object>();

		public static void SetDefaults(IDictionary<string, object> defaults) {
			FirebaseRemoteConfig.defaults = new Dictionary<string, object>(defaults);
		}
		public static ConfigValue GetValue(string key) {
			object value;
			defaults.TryGetValue(key, out value);
			return new ConfigValue(value);
		}
		/// <summary>
		/// The cache expiration is ignored and the returned task has already completed with nothing
		/// fetched, whereas Firebase fetches from the server unless its cached values are younger
		/// than that span.
		/// </summary>
		public static Task FetchAsync(TimeSpan cacheExpiration) {
			return Task.CompletedTask;
		}
		public static bool ActivateFetched() {
			// nothing was fetched: the active values stay the defaults
			return false;
		}
	}
}

namespace Firebase.Analytics {

	public static class FirebaseAnalytics {

		public static void LogEvent(string name) {
			Host.Record("analytics " + name);
		}
		public static void LogEvent(string name, string parameter, string value) {
			Host.Record("analytics " + name + " " + parameter + "=" + value);
		}
		public static void LogEvent(string name, string parameter, long value) {
			LogEvent(name, parameter, value.ToString(CultureInfo.InvariantCulture));
		}
		public static void LogEvent(string name, string parameter, double value) {
			LogEvent(name, parameter, value.ToString(CultureInfo.InvariantCulture));
		}
	}
}

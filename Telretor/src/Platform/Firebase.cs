/*
 * Wraps Firebase Remote Config and Analytics. Connect registers integer defaults and starts a
 * fetch, Parameters.Value reads a config value as an int, and Events.Send logs events with zero or
 * one parameter. The defaults are what Value returns until a fetch succeeds and is activated.
 */
using Firebase.RemoteConfig;
using Firebase.Analytics;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;

namespace Telretor.Platform
{
	public class Firebase
	{
		public class Parameters
		{
			public static int Value(string key)
			{
				// The cast narrows the 64-bit config value to int, dropping high bits for values
				// outside int range.
				return (int)FirebaseRemoteConfig.GetValue(key).LongValue;
			}

			public static void Update()
			{
				// A zero cache expiry requests fresh values on every call. Activation happens only
				// on RanToCompletion, so a faulted or cancelled fetch leaves the current values in
				// place.
				FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero).ContinueWith(delegate(Task state)
				{
					if (state.Status == TaskStatus.RanToCompletion)
					{
						FirebaseRemoteConfig.ActivateFetched();
					}
				});
			}
		}

		public class Events
		{
			public static void Send(string name)
			{
				FirebaseAnalytics.LogEvent(name);
			}

			public static void Send(string name, string parameter, string value)
			{
				FirebaseAnalytics.LogEvent(name, parameter, value);
			}

			public static void Send(string name, string parameter, int value)
			{
				FirebaseAnalytics.LogEvent(name, parameter, value);
			}

			public static void Send(string name, string parameter, float value)
			{
				FirebaseAnalytics.LogEvent(name, parameter, value);
			}
		}

		public static void Connect()
		{
			Dictionary<string, System.Object> defaults = new Dictionary<string, System.Object>();
			defaults.Add("generator_balls", 9);
			defaults.Add("generator_reduce", 100);

			FirebaseRemoteConfig.SetDefaults(defaults);

			Firebase.Parameters.Update();
		}
	}
}

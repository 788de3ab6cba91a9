using System;

namespace Telretor {

	public static class Times {

		public static int Now() {
			return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}
		/// <summary>
		/// Only whole days count: 1.9 days elapsed divides down to 1.
		/// </summary>
		public static bool DaysElapsedSince(string key, int days) {
			// nothing stored reads as 0: the epoch, long ago
			return (Now() - Storage.GetInt(key)) / 86400 >= days;
		}
	}
}

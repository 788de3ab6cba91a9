/*
 * Wraps PlayerPrefs: missing keys read 0 or false, bools are stored as 1 or 0, Save writes pending
 * changes, and Clear deletes every key.
 */
using UnityEngine;

namespace Telretor {

	public static class Storage {

		public static bool GetBool(string key) {
			return PlayerPrefs.GetInt(key) != 0;
		}
		public static void SetBool(string key, bool value) {
			PlayerPrefs.SetInt(key, value ? 1 : 0);
		}
		public static int GetInt(string key) {
			return PlayerPrefs.GetInt(key);
		}
		public static void SetInt(string key, int value) {
			PlayerPrefs.SetInt(key, value);
		}
		public static void Save() {
			PlayerPrefs.Save();
		}
		public static void Clear() {
			PlayerPrefs.DeleteAll();
		}
	}
}

// Stand-in for Unity (UnityEngine): time, input, screen, application, PlayerPrefs and the device side.
// Device, leaderboard, Java and sound calls are recorded in Host.Records, one short line each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine {

	public static partial class Host {

		public static List<string> Records = new List<string>();

		public static void Record(string line) {
			Records.Add(line);
		}
	}

	public static class Time {

		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;

		public static float deltaTime { get; internal set; }
	}

	public static class Input {

		public static bool multiTouchEnabled = true;
		static readonly bool[] buttons = new bool[3];

		public static Vector3 mousePosition { get; set; }

		public static bool GetMouseButton(int button) {
			return buttons[button];
		}
		public static void SetMouseButton(int button, bool down) {
			buttons[button] = down;
		}
		internal static void Reset() {
			multiTouchEnabled = true;
			mousePosition = new Vector3(0, 0, 0);
			Array.Clear(buttons);
		}
	}

	public static class Screen {

		public static int width = 750;
		public static int height = 1334;
	}

	public static class Application {

		public static string identifier = "";
		public static int targetFrameRate = -1;
		static string data;

		// A folder on this machine, made when first read; setting it elsewhere also drops the PlayerPrefs read from the old one.
		public static string persistentDataPath {
			get {
				if (data == null) {
					string root = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
					data = Path.Combine(root == "" ? Path.GetTempPath() : root, "Telretor", "FallingBallz");
				}
				Directory.CreateDirectory(data);
				return data;
			}
			// Unity's persistentDataPath has no setter and is read-only.
			set {
				data = value;
				PlayerPrefs.Forget();
			}
		}
	}

	// Kept in a plain text file under persistentDataPath, "key=value" a line; read on first use, written by Save.
	public static class PlayerPrefs {

		static Dictionary<string, int> values;

		static string Path {
			get { return System.IO.Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
		}
		static Dictionary<string, int> Values {
			get {
				if (values != null) return values;
				values = new Dictionary<string, int>();
				if (!File.Exists(Path)) return values;
				foreach (string line in File.ReadAllLines(Path)) {
					int at = line.LastIndexOf('=');
					if (at > 0) values[line.Substring(0, at)] = int.Parse(line.Substring(at + 1), CultureInfo.InvariantCulture);
				}
				return values;
			}
		}
		public static int GetInt(string key, int defaultValue = 0) {
			return Values.TryGetValue(key, out int value) ? value : defaultValue;
		}
		public static void SetInt(string key, int value) {
			Values[key] = value;
		}
		public static void DeleteAll() {
			Values.Clear();
		}
		/// <summary>
		/// Only Save writes the file in this stub, while Unity also writes PlayerPrefs to disk by
		/// itself when the application quits.
		/// </summary>
		public static void Save() {
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, int> pair in Values) text.Append(pair.Key).Append('=').Append(pair.Value.ToString(CultureInfo.InvariantCulture)).Append('\n');
			File.WriteAllText(Path, text.ToString());
		}
		internal static void Forget() {
			values = null;
		}
	}

	public class AndroidJavaClass {

		readonly string name;

		public AndroidJavaClass(string className) {
			name = className;
		}
		public void CallStatic(string methodName, params object[] args) {
			Host.Record("android " + name + "." + methodName + "(" + string.Join(", ", args) + ")");
		}
	}

	public static class Handheld {

		public static void Vibrate() {
			Host.Record("vibrate");
		}
	}

	public static class SystemInfo {

		public static bool supportsVibration = true;
	}

	public static class Social {

		/// <summary>
		/// The callback always gets true at once in this stub, while in Unity the result depends on
		/// the social platform and can be false.
		/// </summary>
		public static void ReportScore(long score, string board, Action<bool> callback) {
			Host.Record("leaderboard report " + score + " " + board);
			if (callback != null) callback(true);
		}
		public static void ShowLeaderboardUI() {
			Host.Record("leaderboard show");
		}
	}
}

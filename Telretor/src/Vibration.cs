/*
 * Keeps the vibration toggle in Storage under "states.vibration", unset meaning ENABLED; Vibrate
 * buzzes through Handheld.Vibrate only when enabled and SystemInfo reports vibration support.
 */
using UnityEngine;

namespace Telretor {

	public static class Vibration {

		public enum State {
			ENABLED,
			DISABLED
		}

		public enum Style {
			LIGHT,
			MEDIUM
		}

		public static State state {
			get { return (State)Storage.GetInt("states.vibration"); }
		}

		public static void ChangeState() {
			Storage.SetInt("states.vibration", (int)(state == State.ENABLED ? State.DISABLED : State.ENABLED));
			Storage.Save();
		}
		public static void Vibrate(Style style) {
			if (state == State.ENABLED && Support()) Handheld.Vibrate();
		}
		public static bool Support() {
			return SystemInfo.supportsVibration;
		}
	}
}

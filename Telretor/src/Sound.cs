/*
 * Keeps the sound toggle in Storage under "states.sound", where an unset key reads 0, ENABLED;
 * Play always sets volume and pitch but plays only when enabled.
 */
using UnityEngine;

namespace Telretor {

	public static class Sound {

		public enum State {
			ENABLED,
			DISABLED
		}

		public static State state {
			get { return (State)Storage.GetInt("states.sound"); }
		}

		public static void ChangeState() {
			Storage.SetInt("states.sound", (int)(state == State.ENABLED ? State.DISABLED : State.ENABLED));
			Storage.Save();
		}
		public static void Play(AudioSource source, float volume = 1, float pitch = 1) {
			source.volume = volume;
			source.pitch = pitch;
			if (state == State.ENABLED) source.Play();
		}
	}
}

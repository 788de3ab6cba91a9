/*
 * Gives 1 plus step times the calls since Reset: with step 0.1, calls return 1, 1.1, 1.2.
 */
using System;

namespace Telretor.Audio {

	[Serializable]
	public class State {

		int plays;

		public void Reset() {
			plays = 0;
		}
		public float Update(double step) {
			return (float)(1 + step * plays++);
		}
	}
}

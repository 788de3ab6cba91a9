/*
 * A Node holding two serialized sprites and an empty click handler that subclasses can override.
 */
using System;
using UnityEngine;

namespace Telretor.Entities {

	public class Button : Node {

		public Sprites sprites;

		protected virtual void OnPointerClick() { }

		[Serializable]
		public struct Sprites {
			public Sprite onPointerExit;
			public Sprite onEnabled;
		}
	}
}

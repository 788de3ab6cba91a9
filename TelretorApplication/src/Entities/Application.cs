/*
 * A button that, after the base click handling, opens another application by id and bundle through
 * Media.
 */
using UnityEngine;
using Telretor.Entities;
using Telretor.Platform;

namespace Telretor.Application.Entities {
	public class Application : Button {

		[Header("Application settings")]
		public string bundle;
		public string id;

		protected override void OnPointerClick () {
			base.OnPointerClick();

			Media.OpenApplication(id, bundle);
		}
	}
}

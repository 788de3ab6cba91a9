/*
 * Copies inspector-set values into the static Telretor.Settings on Awake, then connects ads and
 * Firebase.
 */
using UnityEngine;

using Telretor.Platform;

namespace Telretor.Application
{
	public class Settings : MonoBehaviour
	{
		[Header("Application controller")]
		public MonoBehaviour controller;

		[Header("Project settings")]
		public Telretor.Settings.Publisher publisher;
		public Telretor.Settings.Vendor vendor;

		[Header("Platforms ID")]
		public string applicationIDApple;
		public string applicationIDAndroid;

		[Header("Advertisiment settings")]
		public Telretor.Platform.Ad.Settings ad;

		[Header("Services settings")]
		public Telretor.Platform.Services.Settings services;

		private void Awake()
		{
			// These are static fields, so the values apply application-wide, and a second Settings
			// instance would overwrite them.
			Telretor.Settings.controller = controller;
			Telretor.Settings.publisher = publisher;
			Telretor.Settings.vendor = vendor;
			Telretor.Settings.applicationIDApple = applicationIDApple;
			Telretor.Settings.applicationIDAndroid = applicationIDAndroid;
			Telretor.Settings.ad = ad;
			Telretor.Settings.services = services;

	        // The connect calls come after every assignment, so any setting they read is already
	        // in place.
	        Telretor.Platform.Ad.Connect();
			Telretor.Platform.Firebase.Connect();
		}
	}
}

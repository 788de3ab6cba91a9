using UnityEngine;

namespace Telretor {

	public static class Settings {

		public enum Publisher {
			NONE,
			TELRETOR,
			KETCHAPP
		}

		public enum Vendor {
			HEYZAP
		}

		public static MonoBehaviour controller;
		public static Publisher publisher;
		public static Vendor vendor;
		public static string applicationIDApple;
		public static string applicationIDAndroid;
		public static Platform.Ad.Settings ad;
		public static Platform.Services.Settings services;

		public static string GetHeyzapID() {
			return GetAccount(Publisher.NONE);
		}
		public static string GetApplicationID() {
			#if UNITY_ANDROID
			return applicationIDAndroid;
			#elif UNITY_IOS
			return applicationIDApple;
			#else
			return "";
			#endif
		}
		public static string GetApplicationBundle() {
			return UnityEngine.Application.identifier;
		}
		public static string GetStoreLink() {
			#if UNITY_ANDROID
			return "https://play.google.com/store/apps/details?id=" + GetApplicationID();
			#elif UNITY_IOS
			return "https://itunes.apple.com/app/id" + GetApplicationID();
			#else
			return "";
			#endif
		}
		public static string GetTwitterID(Publisher publisher) {
			return GetAccount(publisher);
		}
		public static string GetTwitterName(Publisher publisher) {
			return GetAccount(publisher);
		}
		public static string GetFacebookID(Publisher publisher) {
			return GetAccount(publisher);
		}
		public static string GetInstagramID(Publisher publisher) {
			return GetAccount(publisher);
		}
		public static string GetYoutubeID(Publisher publisher) {
			return GetAccount(publisher);
		}

		static string GetAccount(Publisher publisher) {
			if (publisher == Publisher.NONE) publisher = Settings.publisher;
			switch (publisher) {
				case Publisher.KETCHAPP:
					return "ketchapp";
				default:
					return "telretor";
			}
		}
	}
}

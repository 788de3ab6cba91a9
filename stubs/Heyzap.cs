// Stand-in for the Heyzap ad SDK (Heyzap): every fetch fills one ad at once, a shown ad is watched to the end,
// and each show, hide and test suite goes to UnityEngine.Host.Record as "ad <kind> <what>".
using UnityEngine;

namespace Heyzap {

	public delegate void AdDisplayListener(string state, string tag);

	public static class HeyzapAds {

		public static string publisherId;

		/// <summary>
		/// flags is ignored, unlike Heyzap's Start, which takes its options from them; here Start
		/// only keeps the id and drops any fetched ads.
		/// </summary>
		public static void Start(string publisherId, int flags) {
			HeyzapAds.publisherId = publisherId;
			HZInterstitialAd.ad.available = false;
			HZIncentivizedAd.ad.available = false;
			HZVideoAd.ad.available = false;
			HZIncentivizedAd.complete = true;
		}
		public static void ShowMediationTestSuite() {
			Host.Record("ad mediations opened");
		}
	}

	class Kind {

		public string name;
		public bool available;
		public AdDisplayListener listener;

		public Kind(string name) {
			this.name = name;
		}
		public void Report(string state) {
			if (listener != null) listener(state, "default");
		}
		public void Show(params string[] states) {
			if (!available) {
				Host.Record("ad " + name + " failed");
				Report("failed");
				return;
			}
			available = false;
			Host.Record("ad " + name + " shown");
			foreach (string state in states) Report(state);
		}
	}

	public static class HZInterstitialAd {

		internal static Kind ad = new Kind("interstitial");

		public static void Fetch() {
			ad.available = true;
		}
		public static bool IsAvailable() {
			return ad.available;
		}
		public static void Show() {
			ad.Show("show", "hide");
		}
		public static void SetDisplayListener(AdDisplayListener listener) {
			ad.listener = listener;
		}
	}

	public static class HZIncentivizedAd {

		internal static Kind ad = new Kind("incentivized");

		// false: the next rewarded ads are closed before the end (set by a test)
		public static bool complete = true;

		public static void Fetch() {
			ad.available = true;
		}
		public static bool IsAvailable() {
			return ad.available;
		}
		public static void Show() {
			ad.Show("show", complete ? "incentivized_result_complete" : "incentivized_result_incomplete", "hide");
		}
		public static void SetDisplayListener(AdDisplayListener listener) {
			ad.listener = listener;
		}
	}

	public static class HZVideoAd {

		internal static Kind ad = new Kind("video");

		public static void Fetch() {
			ad.available = true;
		}
		public static bool IsAvailable() {
			return ad.available;
		}
		public static void Show() {
			ad.Show("show", "hide");
		}
	}

	public class HZBannerShowOptions {
		public string Position;
	}

	public static class HZBannerAd {

		static AdDisplayListener listener;

		public static void ShowWithOptions(HZBannerShowOptions options) {
			Host.Record("ad banner shown " + options.Position);
			// The listener hears "loaded" during the show call here, whereas Heyzap reports it
			// once the banner has loaded.
			if (listener != null) listener("loaded", "default");
		}
		public static void Hide() {
			Host.Record("ad banner hidden");
		}
		public static void SetDisplayListener(AdDisplayListener listener) {
			HZBannerAd.listener = listener;
		}
	}
}

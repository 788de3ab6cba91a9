/*
 * Routes ad requests for the menu, game and finish moments to the configured ad vendor SDK or
 * publisher bridge, guided by the per-format settings in Telretor.Settings.ad. The On* hooks
 * decide what to show using shared static counters. The public Show, Hide, Fetch and Available
 * methods dispatch by Ad.Type to private per-format helpers, which in turn switch on the
 * configured vendor or publisher. A caller's completion callback is parked in the static actions
 * field and later invoked by the success or error handler that Connect wires to the SDK display
 * listeners. Connect must therefore run first, so the counters are reset and the listeners exist
 * before any ad is shown.
 */
using UnityEngine;
using System;

namespace Telretor.Platform
{
	public class Ad
	{
		public enum DisplaySettings
		{
			NONE,
			DISPLAY
		}

		public enum FetchSettings
		{
			NONE,
			FETCH
		}

		/// <summary>
		/// STATIC and DYNAMIC both show interstitials by frequency in OnFinish. DYNAMIC
		/// additionally resets the interstitial counter after a completed incentivized ad.
		/// </summary>
		public enum InterstitialDisplaySettings
		{
			NONE,
			STATIC,
			DYNAMIC
		}

		/// <summary>
		/// Each STATIC_* value selects the one hook that shows the banner: STATIC in OnMenu,
		/// STATIC_GAME in OnGame and STATIC_FINISH in OnFinish. STATIC_TUTORIAL and DYNAMIC trigger
		/// none of these hooks.
		/// </summary>
		public enum BannerDisplaySettings
		{
			NONE,
			STATIC,
			STATIC_GAME,
			STATIC_FINISH,
			STATIC_TUTORIAL,
			DYNAMIC
		}

		public enum Type
		{
			NONE,
			MEDIATIONS,
			PROMOTION,
			SQUARE,
			BANNER,
			INTERSTITIAL,
			INCENTIVIZED,
			VIDEO
		}

		/// <summary>
		/// Serializable so Unity can store these per-format settings and edit them in the
		/// inspector.
		/// </summary>
		[Serializable]
		public struct Settings
		{
			public InterstitialSettings interstitial;
			public IncentivizedSettings incentivized;
			public VideoSettings video;
			public BannerSettings banner;
			public PromotionSettings promotion;
			public SquareSettings square;
		}

		[Serializable]
		public struct InterstitialSettings
		{
			public InterstitialDisplaySettings display;
			public FetchSettings fetch;
			/// <summary>
			/// Number of OnFinish calls between interstitials; the Range attribute keeps inspector
			/// values within 1 to 10.
			/// </summary>
			[Range(1, 10)]
			public int frequency;
		}

		[Serializable]
		public struct IncentivizedSettings
		{
			public DisplaySettings display;
			public FetchSettings fetch;
		}

		[Serializable]
		public struct VideoSettings
		{
			public DisplaySettings display;
			public FetchSettings fetch;
		}

		[Serializable]
		public struct BannerSettings
		{
			public BannerDisplaySettings display;
		}

		[Serializable]
		public struct PromotionSettings
		{
			public DisplaySettings display;
		}

		[Serializable]
		public struct SquareSettings
		{
			public DisplaySettings display;
			[Range(1, 10)]
			public int frequency;
		}

		/// <summary>
		/// Holds at most one pending callback per format. A new Show overwrites any unconsumed
		/// callback, and each handler nulls its callback after calling it, so each callback fires
		/// at most once.
		/// </summary>
		public struct Actions
		{
			public Action<bool> banner;
			public Action<bool> interstitial;
			public Action<bool> incentivized;
		}

		/// <summary>
		/// interstitial and square count finishes since the last show of that format. banner counts
		/// ShowBanner calls and acts as an already-requested flag; only Connect resets it.
		/// </summary>
		public struct Counters
		{
			public int interstitial;
			public int banner;
			public int square;
		}

		public static Counters counters;
		public static Actions actions;

		/// <summary>
		/// Shows the promotion when enabled, and the STATIC banner only while counters.banner is
		/// zero, so at most once between Connect calls.
		/// </summary>
		public static void OnMenu(Action<bool> action = null)
		{
			switch (Telretor.Settings.ad.promotion.display)
			{
				case Ad.DisplaySettings.NONE:

					break;

				case DisplaySettings.DISPLAY:

					Show(Ad.Type.PROMOTION);

					break;
			}
				
			switch (Telretor.Settings.ad.banner.display)
			{
				case Ad.BannerDisplaySettings.NONE:

					break;

				case Ad.BannerDisplaySettings.DYNAMIC:

					break;

				case Ad.BannerDisplaySettings.STATIC:

					if (counters.banner == 0)
					{
						Show(Ad.Type.BANNER);
					}

					break;

				case Ad.BannerDisplaySettings.STATIC_GAME:

					break;

				case Ad.BannerDisplaySettings.STATIC_FINISH:

					
					break;

				case Ad.BannerDisplaySettings.STATIC_TUTORIAL:

					break;
			}
		}

		/// <summary>
		/// Same one-time banner rule as OnMenu, but for STATIC_GAME.
		/// </summary>
		public static void OnGame(Action<bool> action = null)
		{
			switch (Telretor.Settings.ad.banner.display)
			{
				case Ad.BannerDisplaySettings.NONE:

					break;

				case Ad.BannerDisplaySettings.DYNAMIC:

					break;

				case Ad.BannerDisplaySettings.STATIC:

					break;

				case Ad.BannerDisplaySettings.STATIC_GAME:

					if (counters.banner == 0)
					{
						Show(Ad.Type.BANNER);
					}

					break;

				case Ad.BannerDisplaySettings.STATIC_FINISH:

					break;

				case BannerDisplaySettings.STATIC_TUTORIAL:
					
					break;
			}
		}

		public static void OnFinish(Action<bool> action = null)
		{
			// Counters advance before the checks, so the first finish already counts as 1.
			counters.interstitial += 1;
			counters.square += 1;
			
			switch (Telretor.Settings.ad.square.display)
			{
				case Ad.DisplaySettings.NONE:

					break;

				case DisplaySettings.DISPLAY:

					// Prefetches one finish ahead of the show. With frequency 3, the fetch happens
					// at count max(2,1)=2 and the show at 3; with frequency 1, both happen at
					// count 1.
					if (counters.square == Math.Max(Telretor.Settings.ad.square.frequency - 1, 1))
					{
						Fetch(Ad.Type.SQUARE);
					}

					// The counter resets only when the square is actually shown. If the ad is
					// unavailable, the count stays at or above frequency and every later finish
					// retries.
					if (counters.square >= Telretor.Settings.ad.square.frequency && Available(Ad.Type.SQUARE))
					{
						counters.square = 0;

						Show(Ad.Type.SQUARE, 1.7, 8.4);
					}

					break;
			}

			switch (Telretor.Settings.ad.banner.display)
			{
				case Ad.BannerDisplaySettings.NONE:

					break;

				case Ad.BannerDisplaySettings.DYNAMIC:

					break;

				case Ad.BannerDisplaySettings.STATIC:

					break;

				case Ad.BannerDisplaySettings.STATIC_GAME:

					break;

				case Ad.BannerDisplaySettings.STATIC_FINISH:

					if (counters.banner == 0)
					{
						Show(Ad.Type.BANNER);
					}

					break;

				case Ad.BannerDisplaySettings.STATIC_TUTORIAL:

					break;
			}

			// When nothing is shown, the caller's action gets false at once. Otherwise it is
			// routed through actions.interstitial and called later by the SDK listener on hide or
			// failure.
			switch (Telretor.Settings.ad.interstitial.display)
			{
				case Ad.InterstitialDisplaySettings.NONE:

					if (action != null)
					{
						action(false);
					}

					break;

				// Falls through so STATIC and DYNAMIC share the frequency check. Example: with
				// frequency 3, the third finish shows the ad if available and resets the counter
				// to 0.
				case Ad.InterstitialDisplaySettings.STATIC:

				case Ad.InterstitialDisplaySettings.DYNAMIC:

					if (counters.interstitial >= Telretor.Settings.ad.interstitial.frequency)
					{
						if (Available(Ad.Type.INTERSTITIAL))
						{
							counters.interstitial = 0;

							Show(Ad.Type.INTERSTITIAL, (state) =>
							{
								if (action != null)
								{
									action(state);
								}

							});
						}
						else
						{
							if (action != null)
							{
								action(false);
							}
						}
					}
					else
					{
						if (action != null)
						{
							action(false);
						}
					}

					break;
			}
		}

		/// <summary>
		/// Calls then clears the callback, so later SDK events cannot deliver a second result to
		/// the same caller.
		/// </summary>
		static void OnBannerSuccess()
		{
			if (Ad.actions.banner != null)
			{
				Ad.actions.banner(true);
			}

			Ad.actions.banner = null;
		}

		static void OnBannerError()
		{
			if (Ad.actions.banner != null)
			{
				Ad.actions.banner(false);
			}

			Ad.actions.banner = null;
		}

		/// <summary>
		/// Under DYNAMIC, a completed rewarded ad resets the interstitial counter, delaying the
		/// next interstitial by a full frequency. The next incentivized ad is then refetched before
		/// the caller is told of success.
		/// </summary>
		static void OnIncentivizedSuccess()
		{
			switch (Telretor.Settings.ad.interstitial.display)
			{
				case InterstitialDisplaySettings.NONE:


					break;

				case Ad.InterstitialDisplaySettings.DYNAMIC:

					counters.interstitial = 0;

					break;

				case InterstitialDisplaySettings.STATIC:

					break;
			}

			switch (Telretor.Settings.ad.incentivized.display)
			{
				case Ad.DisplaySettings.NONE:


					break;

				case Ad.DisplaySettings.DISPLAY:

					switch (Telretor.Settings.ad.incentivized.fetch)
					{
						case Ad.FetchSettings.NONE:

							break;

						case FetchSettings.FETCH:

							Fetch(Ad.Type.INCENTIVIZED);

							break;
					}
					
					break;
			}

			if (Ad.actions.incentivized != null)
			{
				Ad.actions.incentivized(true);
			}

			Ad.actions.incentivized = null;
		}

		static void OnIncentivizedError()
		{
			if (Ad.actions.incentivized != null)
			{
				Ad.actions.incentivized(false);
			}

			Ad.actions.incentivized = null;
		}

		/// <summary>
		/// Clears the callback before the refetch, so only the request that showed this ad hears
		/// about it.
		/// </summary>
		static void OnInterstitialSuccess()
		{
			if (Ad.actions.interstitial != null)
			{
				Ad.actions.interstitial(true);
			}

			Ad.actions.interstitial = null;

			switch (Telretor.Settings.ad.interstitial.display)
			{
				case Ad.InterstitialDisplaySettings.NONE:


					break;

				case InterstitialDisplaySettings.STATIC:
				
				case Ad.InterstitialDisplaySettings.DYNAMIC:

					switch (Telretor.Settings.ad.interstitial.fetch)
					{
						case Ad.FetchSettings.NONE:

							break;

						case FetchSettings.FETCH:

							Fetch(Ad.Type.INTERSTITIAL);

							break;
					}

					break;
			}
		}

		static void OnInterstitialError()
		{
			if (Ad.actions.interstitial != null)
			{
				Ad.actions.interstitial(false);
			}

			Ad.actions.interstitial = null;
		}

		/// <summary>
		/// A timeScale of 0 freezes time-scaled updates and physics while an ad is on screen.
		/// </summary>
		static void OnPause(bool audio = false)
		{
			Time.timeScale = 0;

			if (audio)
			{

			}
		}

		static void OnResume(bool audio = false)
		{
			// Restores normal time flow after the ad.
			Time.timeScale = 1;

			if (audio)
			{

			}
		}

		/// <summary>
		/// Resets the interstitial and banner counters and registers the SDK listeners that drive
		/// the success and error handlers.
		/// </summary>
		public static void Connect()
		{
			counters.interstitial = 0;
			counters.banner = 0;

			switch (Telretor.Settings.vendor)
			{
				case Telretor.Settings.Vendor.HEYZAP:

					Heyzap.HeyzapAds.Start(Telretor.Settings.GetHeyzapID(), 1);

					// Maps the banner SDK states "loaded" and "error" to the banner handlers.
					Heyzap.HZBannerAd.SetDisplayListener(delegate(string state, string tag)
					{
						if (state.Equals("loaded"))
						{
							OnBannerSuccess();
						}

						if (state.Equals("error"))
						{
							OnBannerError();
						}
					});

					// "show" pauses the game; "hide" reports success and then resumes. "failed"
					// reports an error without resuming.
					Heyzap.HZInterstitialAd.SetDisplayListener(delegate(string state, string tag)
					{
						if (state.Equals("show"))
						{
							OnPause();
						}

						if (state.Equals("hide"))
						{
							OnInterstitialSuccess();
							OnResume();
						}

						if (state.Equals("failed"))
						{
							OnInterstitialError();
						}

						if (state.Equals("audio_starting"))
						{
							OnPause(true);
						}

						if (state.Equals("audio_finished"))
						{
							OnResume(true);
						}
					});

					// Only "incentivized_result_complete" counts as success. "show" and "hide"
					// pause and resume independently of the result.
					Heyzap.HZIncentivizedAd.SetDisplayListener(delegate(string state, string tag)
					{
						if (state.Equals("show"))
						{
							OnPause(true);
						}

						if (state.Equals("hide"))
						{
							OnResume(true);
						}

						if (state.Equals("incentivized_result_complete"))
						{
							OnIncentivizedSuccess();

						}

						if (state.Equals("incentivized_result_incomplete"))
						{
							OnIncentivizedError();
						}
					});


					break;
			}

			// With no callbacks pending, these calls clear all three actions and trigger the
			// configured interstitial and incentivized prefetches. Under DYNAMIC,
			// OnIncentivizedSuccess also resets the interstitial counter.
			OnInterstitialSuccess();
			OnIncentivizedSuccess();
			OnBannerSuccess();

			switch (Telretor.Settings.ad.video.display)
			{
				case Ad.DisplaySettings.NONE:

					break;

				case DisplaySettings.DISPLAY:

					switch (Telretor.Settings.ad.video.fetch)
					{
						case Ad.FetchSettings.NONE:

							break;

						case FetchSettings.FETCH:

							Fetch(Ad.Type.VIDEO);

							break;
					}

					break;	
			}
		}

		/// <summary>
		/// The action is used only for BANNER, INTERSTITIAL and INCENTIVIZED; other types ignore
		/// it, and NONE does nothing.
		/// </summary>
		public static void Show(Ad.Type type, Action<bool> action = null)
		{
			switch (type)
			{
				case Ad.Type.MEDIATIONS:

					ShowMediations();

					break;

				case Ad.Type.PROMOTION:

					ShowPromotion();

					break;

				case Ad.Type.SQUARE:

					ShowSquare();

					break;

				case Ad.Type.BANNER:

					ShowBanner(action);

					break;

				case Ad.Type.INTERSTITIAL:

					ShowInterstitial(action);

					break;

				case Ad.Type.INCENTIVIZED:

					ShowIncentivized(action);

					break;

				case Ad.Type.VIDEO:

					ShowVideo();


					break;
			}
		}

		/// <summary>
		/// Only SQUARE accepts coordinates; any other type does nothing here.
		/// </summary>
		public static void Show(Ad.Type type, double x, double y)
		{

			switch (type)
			{
				case Ad.Type.SQUARE:

					ShowSquare(x, y);


					break;
			}
		}

		public static void Hide(Ad.Type type)
		{
			switch (type)
			{
				case Ad.Type.MEDIATIONS:

					HideMediations();


					break;

				case Ad.Type.PROMOTION:

					HidePromotion();


					break;

				case Ad.Type.SQUARE:

					HideSquare();


					break;

				case Ad.Type.BANNER:

					HideBanner();


					break;

				case Ad.Type.INTERSTITIAL:

					HideInterstitial();


					break;

				case Ad.Type.INCENTIVIZED:

					HideIncentivized();


					break;

				case Ad.Type.VIDEO:

					HideVideo();


					break;
			}
		}

		/// <summary>
		/// MEDIATIONS and NONE have no case, so fetching them does nothing.
		/// </summary>
		public static void Fetch(Ad.Type type)
		{
			switch (type)
			{
				case Ad.Type.PROMOTION:

					FetchPromotion();


					break;

				case Ad.Type.SQUARE:

					FetchSquare();


					break;

				case Ad.Type.BANNER:

					FetchBanner();


					break;

				case Ad.Type.INTERSTITIAL:

					FetchInterstitial();


					break;

				case Ad.Type.INCENTIVIZED:

					FetchIncentivized();


					break;

				case Ad.Type.VIDEO:

					FetchVideo();


					break;
			}
		}

		/// <summary>
		/// MEDIATIONS always reports available. NONE, and any value without a case, returns false.
		/// </summary>
		public static bool Available(Ad.Type type)
		{
			switch (type)
			{
				case Ad.Type.MEDIATIONS:

					return true;

				case Ad.Type.PROMOTION:

					return IsPromotionAvailable();

				case Ad.Type.SQUARE:

					return IsSquareAvailable();

				case Ad.Type.BANNER:

				return IsBannerAvailable();

				case Ad.Type.INTERSTITIAL:

				return IsInterstitialAvailable();

				case Ad.Type.INCENTIVIZED:

				return IsIncentivizedAvailable();

				case Ad.Type.VIDEO:

				return IsVideoAvailable();
			}

			return false;
		}

		static void ShowMediations()
		{
			switch (Telretor.Settings.vendor)
			{
				case Telretor.Settings.Vendor.HEYZAP:

					Heyzap.HeyzapAds.ShowMediationTestSuite();


					break;
			}
		}

		static void ShowPromotion()
		{
			switch (Telretor.Settings.publisher)
			{
				case Telretor.Settings.Publisher.KETCHAPP:

					Telretor.Platform.Ketchapp.ShowPromotion();


					break;
			}
		}

		/// <summary>
		/// Does nothing unless square display is DISPLAY; the coordinates default to 0,0 when
		/// called through Show(type, action).
		/// </summary>
		static void ShowSquare(double x = 0, double y = 0)
		{
			switch (Telretor.Settings.ad.square.display)
			{
				case Ad.DisplaySettings.NONE:

					break;

				case DisplaySettings.DISPLAY:

					switch (Telretor.Settings.publisher)
					{
						case Telretor.Settings.Publisher.KETCHAPP:

							Telretor.Platform.Ketchapp.ShowSquare(x, y);


							break;
					}

					break;
			}
		}

		static void ShowBanner(Action<bool> action)
		{
			// The counter rises before the SDK call, so the hooks' zero check blocks repeat
			// requests even if this banner later fails to load.
			counters.banner += 1;

			Ad.actions.banner = action;

			switch (Telretor.Settings.vendor)
			{

				case Telretor.Settings.Vendor.HEYZAP:

					Heyzap.HZBannerAd.ShowWithOptions(new Heyzap.HZBannerShowOptions()
					{
						Position = "bottom"
					});

	
					break;
			}
		}

		static void ShowInterstitial(Action<bool> action)
		{
			Ad.actions.interstitial = action;

			switch (Telretor.Settings.vendor)
			{
				case Telretor.Settings.Vendor.HEYZAP:

					Heyzap.HZInterstitialAd.Show();


					break;
			}
		}

		static void ShowIncentivized(Action<bool> action)
		{
			Ad.actions.incentivized = action;

			switch (Telretor.Settings.vendor)
			{
				case Telretor.Settings.Vendor.HEYZAP:

					Heyzap.HZIncentivizedAd.Show();


					break;
			}
		}

		static void ShowVideo()
		{
			switch (Telretor.Settings.vendor)
			{
				case Telretor.Settings.Vendor.HEYZAP:

					Heyzap.HZVideoAd.Show();


					break;
			}
		}

		static void HideMediations()
		{
			switch (Telretor.Settings.vendor)
			{
				case Telretor.Settings.Vendor.HEYZAP:

					


					break;
			}
		}

		static void HidePromotion()
		{
			switch (Telretor.Settings.publisher)
			{
				case Telretor.Settings.Publisher.KETCHAPP:

					Telretor.Platform.Ketchapp.HidePromotion();


					break;
			}
		}

		static void HideSquare()
		{
			switch (Telretor.Settings.publisher)
			{
				case Telretor.Settings.Publisher.KETCHAPP:

					Telretor.Platform.Ketchapp.HideSquare();


					break;
			}
		}

		static void HideBanner()
		{
			switch (Telretor.Settings.vendor)
			{
				case Telretor.Settings.Vendor.HEYZAP:

					Heyzap.HZBannerAd.Hide();


					break;
			}
		}

		static void HideInterstitial()
		{
			switch (Telretor.Settings.vendor)
			{
				case Telretor.Settings.Vendor.HEYZAP:

					

					break;
			}
		}

		static void HideIncentivized()
		{
			switch (Telretor.Settings.vendor)
			{
				case Telretor.Settings.Vendor.HEYZAP:

					

					break;
			}
		}

		static void HideVideo()
		{
			switch (Telretor.Settings.vendor)
			{
				case Telretor.Settings.Vendor.HEYZAP:

					break;
			}
		}

		static void FetchPromotion()
		{
			switch (Telretor.Settings.publisher)
			{
				case Telretor.Settings.Publisher.KETCHAPP:

					Telretor.Platform.Ketchapp.FetchPromotion();


					break;
			}
		}

		static void FetchSquare()
		{
			switch (Telretor.Settings.publisher)
			{
				case Telretor.Settings.Publisher.KETCHAPP:

					Telretor.Platform.Ketchapp.FetchSquare();


					break;
			}
		}

		static void FetchBanner()
		{
			switch (Telretor.Settings.vendor)
			{
				case Telretor.Settings.Vendor.HEYZAP:

					

					break;
			}
		}

		static void FetchInterstitial()
		{
			switch (Telretor.Settings.vendor)
			{
				case Telretor.Settings.Vendor.HEYZAP:

					Heyzap.HZInterstitialAd.Fetch();


					break;
			}
		}

		static void FetchIncentivized()
		{
			switch (Telretor.Settings.vendor)
			{
				case Telretor.Settings.Vendor.HEYZAP:

					Heyzap.HZIncentivizedAd.Fetch();


					break;
			}
		}

		static void FetchVideo()
		{
			switch (Telretor.Settings.vendor)
			{
				case Telretor.Settings.Vendor.HEYZAP:

					Heyzap.HZVideoAd.Fetch();

					break;
			}
		}

		static bool IsPromotionAvailable()
		{
			switch (Telretor.Settings.publisher)
			{
				case Telretor.Settings.Publisher.KETCHAPP:

					return Telretor.Platform.Ketchapp.IsPromotionAvailable();
			}

			return false;
		}

		static bool IsSquareAvailable()
		{
			switch (Telretor.Settings.publisher)
			{
				case Telretor.Settings.Publisher.KETCHAPP:

					return Telretor.Platform.Ketchapp.IsSquareAvailable();
			}

			return false;
		}

		/// <summary>
		/// Reports available whenever the vendor matches, without querying the SDK.
		/// </summary>
		static bool IsBannerAvailable()
		{
			switch (Telretor.Settings.vendor)
			{
				case Telretor.Settings.Vendor.HEYZAP:

					return true;
			}

			return false;
		}

		static bool IsInterstitialAvailable()
		{
			switch (Telretor.Settings.vendor)
			{
				case Telretor.Settings.Vendor.HEYZAP:

					return Heyzap.HZInterstitialAd.IsAvailable();
			}

			return false;
		}

		static bool IsIncentivizedAvailable()
		{
			// Also gated by the display setting: NONE returns false without asking the SDK.
			switch (Telretor.Settings.ad.incentivized.display)
			{
				case Ad.DisplaySettings.NONE:

					break;

				case DisplaySettings.DISPLAY:

					switch (Telretor.Settings.vendor)
					{
						case Telretor.Settings.Vendor.HEYZAP:

							return Heyzap.HZIncentivizedAd.IsAvailable();
					}

					break;
			}

			return false;
		}

		static bool IsVideoAvailable()
		{
			switch (Telretor.Settings.vendor)
			{
				case Telretor.Settings.Vendor.HEYZAP:

					return Heyzap.HZVideoAd.IsAvailable();
			}

			return false;
		}
	}
}

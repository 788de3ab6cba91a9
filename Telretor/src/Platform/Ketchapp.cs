using UnityEngine;
using System.Runtime.InteropServices;

namespace Telretor.Platform
{
	public class Ketchapp
	{

		[DllImport("__Internal")]
		static extern void Ketchapp_ShowPromotion();

		[DllImport("__Internal")]
		static extern void Ketchapp_HidePromotion();

		[DllImport("__Internal")]
		static extern void Ketchapp_ShowSquare(float x, float y);

		[DllImport("__Internal")]
		static extern void Ketchapp_HideSquare();

		[DllImport("__Internal")]
		static extern void Ketchapp_FetchPromotion();

		[DllImport("__Internal")]
		static extern void Ketchapp_FetchSquare();

		[DllImport("__Internal")]
		static extern bool Ketchapp_IsSquareAvailable();


		static bool promotion = false;

		public static void ShowPromotion()
		{
			if (IsPromotionAvailable())
			{
				promotion = true;

				#if UNITY_EDITOR

				#elif UNITY_ANDROID

				var java = new AndroidJavaClass("com.ketchapp.promotion.Unity3d.Unity3dHelper");

				java.CallStatic("showPromotion", new object[]{});

				#elif UNITY_IOS

				Ketchapp_ShowPromotion();

				#endif
			}
		}

		public static void ShowSquare(double x, double y)
		{
		}

		public static void HidePromotion()
		{
		}

		public static void HideSquare()
		{
		}

		public static void FetchPromotion()
		{
		}

		public static void FetchSquare()
		{
		}

		public static bool IsPromotionAvailable()
		{
			return !promotion;
		}

		public static bool IsSquareAvailable()
		{
			return false;
		}
	}
}

using UnityEngine;

namespace Telretor.Platform
{
	public static class Share
	{
		public enum State
		{
			SHARED,
			CANCELLED
		}

		public enum Service
		{
			NONE
		}

		public static void Picture(string path, string text)
		{
			#if UNITY_EDITOR

			#elif UNITY_ANDROID

			var java = new AndroidJavaClass("com.telretor.media.Media");

			java.CallStatic("SharePicture", new string[]{path, text});

			#elif UNITY_IOS

			#endif
		}
	}
}

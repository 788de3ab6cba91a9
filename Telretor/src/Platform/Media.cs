using UnityEngine;
using System.Runtime.InteropServices;

namespace Telretor.Platform
{
	public class Media
	{

		[DllImport("__Internal")]
		static private extern void Media_OpenStore(string id, string bundle);

		[DllImport("__Internal")]
		static private extern void Media_OpenReview(string id, string bundle);

		[DllImport("__Internal")]
		static private extern void Media_OpenLink(string id);

		[DllImport("__Internal")]
		static private extern void Media_OpenApplication(string id, string bundle);

		[DllImport("__Internal")]
		static private extern void Media_OpenTwitter(string id, string name);

		[DllImport("__Internal")]
		static private extern void Media_OpenFacebook(string id);

		[DllImport("__Internal")]
		static private extern void Media_OpenInstagram(string id);

		[DllImport("__Internal")]
		static private extern void Media_OpenYoutube(string id);


		public static void OpenStore()
		{
			OpenStore(Settings.GetApplicationID(), Settings.GetApplicationBundle());
		}

		public static void OpenStore(string id, string bundle)
		{
			#if UNITY_EDITOR

			#elif UNITY_ANDROID

			var java = new AndroidJavaClass("com.telretor.media.Media");

			java.CallStatic("OpenStore", new string[]{id, bundle});

			#elif UNITY_IOS

			#endif
		}

		public static void OpenReview()
		{
			if (!Storage.GetBool("media.review"))
			{
				Storage.SetBool("media.review", true);
				Storage.Save();

				OpenStore();
			}
			else
			{
				OpenStore();
			}
		}

		public static void OpenMail()
		{
		}

		public static void OpenLink(string id)
		{
			#if UNITY_EDITOR

			#elif UNITY_ANDROID

			var java = new AndroidJavaClass("com.telretor.media.Media");

			java.CallStatic("OpenLink", new string[]{id});

			#elif UNITY_IOS

			#endif

		}

		public static void OpenApplication(string id, string bundle)
		{
			#if UNITY_EDITOR

			#elif UNITY_ANDROID

			var java = new AndroidJavaClass("com.telretor.media.Media");

			java.CallStatic("OpenApplication", new string[]{id, bundle});

			#elif UNITY_IOS

			#endif

		}

		public static void OpenTwitter(string id, string name)
		{
			#if UNITY_EDITOR
			
			#elif UNITY_ANDROID

			var java = new AndroidJavaClass("com.telretor.media.Media");
			
			java.CallStatic("OpenTwitter", new string[]{id});

			#elif UNITY_IOS

			#endif
		}

		public static void OpenFacebook(string id)
		{
			#if UNITY_EDITOR
			
			#elif UNITY_ANDROID
			
			var java = new AndroidJavaClass("com.telretor.media.Media");
			
			java.CallStatic("OpenFacebook", new string[]{id});
			
			#elif UNITY_IOS
			
			#endif
		}

		public static void OpenInstagram(string id)
		{
			#if UNITY_EDITOR
			
			#elif UNITY_ANDROID
			
			var java = new AndroidJavaClass("com.telretor.media.Media");
			
			java.CallStatic("OpenInstagram", new string[]{id});
			
			#elif UNITY_IOS
			
			#endif
		}

		public static void OpenYoutube(string id)
		{
			#if UNITY_EDITOR
			
			#elif UNITY_ANDROID
			
			var java = new AndroidJavaClass("com.telretor.media.Media");
			
			java.CallStatic("OpenYoutube", new string[]{id});
			
			#elif UNITY_IOS
			
			#endif
		}
		
		public static void OpenTwitter()
		{
			OpenTwitter(Settings.GetTwitterID(Settings.Publisher.TELRETOR), Settings.GetTwitterName(Settings.Publisher.TELRETOR));
		}
		
		public static void OpenFacebook()
		{
			OpenFacebook(Settings.GetFacebookID(Settings.Publisher.TELRETOR));
		}
		
		public static void OpenInstagram()
		{
			OpenInstagram(Settings.GetInstagramID(Settings.Publisher.TELRETOR));
		}
		
		public static void OpenYoutube()
		{
			OpenYoutube(Settings.GetYoutubeID(Settings.Publisher.TELRETOR));
		}
		
		public static void OpenPublisherTwitter()
		{
			OpenTwitter(Settings.GetTwitterID(Settings.Publisher.NONE), Settings.GetTwitterName(Settings.Publisher.NONE));
		}
		
		public static void OpenPublisherFacebook()
		{
			OpenFacebook(Settings.GetFacebookID(Settings.Publisher.NONE));
		}
		
		public static void OpenPublisherInstagram()
		{
			OpenInstagram(Settings.GetInstagramID(Settings.Publisher.NONE));
		}
		
		public static void OpenPublisherYoutube()
		{
			OpenYoutube(Settings.GetYoutubeID(Settings.Publisher.NONE));
		}


		public static void ChangeIcon(string id)
		{
		}
	}
}

// Stands in for the Android plug-ins behind AndroidJavaObject: AdMob (no ad network here) and VK (signs in after a
// moment on its login screen, unless an answer is sent to VKAndroidManager first: see Answered).
using System.IO;
using System.Threading;
using UnityEngine;

namespace com.gartanix.admobsdk
{
	public class AdMobUnityPlugin
	{
		public void showBanner(string unitId, int position)
		{
			EngineHost.UnitySendMessage("AdMobManager", "onAdFailedToLoadBanner", "2");
		}

		public void hideBanner(bool shouldHide)
		{
		}

		public void destroyBanner()
		{
		}

		public void pauseBanner()
		{
		}

		public void resumeBanner()
		{
		}

		public void requestInterstitalAd(string unitId)
		{
			EngineHost.UnitySendMessage("AdMobManager", "onAdFailedToLoadInterstitial", "2");
		}
	}
}

namespace com.gartanix.vksdk
{
	public class VKUnityPlugin
	{
		const int login_ms = 500;	// the login screen, before the token comes back
		static bool logged;
		static int ticket;			// the login awaiting its answer
		static Timer timer;

		public void login()
		{
			int mine = Interlocked.Increment(ref ticket);
			timer = new Timer(_ =>
			{
				if(Interlocked.CompareExchange(ref ticket, mine + 1, mine) != mine)
					return;
				logged = true;
				EngineHost.UnitySendMessage("VKAndroidManager", "onReceiveNewToken", "");
			}, null, login_ms, Timeout.Infinite);
		}

		// the host delivered the login's answer itself (send VKAndroidManager onAccessDenied ...): no token comes
		public static void Answered()
		{
			Interlocked.Increment(ref ticket);
		}

		public bool isLogged()
		{
			return logged;
		}

		public void logout()
		{
			logged = false;
		}

		/// <summary>
		/// This stub posts nothing, and success only means the image file exists. The VK service
		/// would upload and post it.
		/// </summary>
		public void postToWall(string imagePath, string photoId, string message, string appName, string link)
		{
			if(File.Exists(imagePath))
				EngineHost.UnitySendMessage("VKAndroidManager", "onVkShareComplete", "");
			else
				EngineHost.UnitySendMessage("VKAndroidManager", "onVkShareCancel", "");
		}
	}
}

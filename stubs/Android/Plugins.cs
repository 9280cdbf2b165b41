// Stands in for the Android plug-ins behind AndroidJavaObject: AdMob (no ad network here) and VK (signs in at once).
using System.IO;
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
		static bool logged;

		public void login()
		{
			logged = true;
			EngineHost.UnitySendMessage("VKAndroidManager", "onReceiveNewToken", "");
		}

		public bool isLogged()
		{
			return logged;
		}

		public void logout()
		{
			logged = false;
		}

		public void postToWall(string imagePath, string photoId, string message, string appName, string link)
		{
			if(File.Exists(imagePath))
				EngineHost.UnitySendMessage("VKAndroidManager", "onVkShareComplete", "");
			else
				EngineHost.UnitySendMessage("VKAndroidManager", "onVkShareCancel", "");
		}
	}
}

using UnityEngine;
using System;

public class ControlAdMob
{
	private const string ID_ADMOB_BANNER       = "YOUR_ADMOB_BANNER_UNIT_ID";
	private const string ID_ADMOB_INTERSTITIAL = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
	
	readonly AndroidJavaObject _MyClassObject;
	
	public ControlAdMob()
	{
		try
		{
			_MyClassObject = new AndroidJavaObject ("com.gartanix.admobsdk.AdMobUnityPlugin");
			ensure_not_null (_MyClassObject, "error create control AdMob");
		}
		catch(Exception){
			StaticData.log_game ("Exception on create java object admob");
		}
	}
	
	public void ShowBanner()
	{
		try
		{
			_MyClassObject.Call ("showBanner", ID_ADMOB_BANNER, 1);
		}
		catch(Exception)
		{
			
		}
	}
	
	public void HideBanner(bool shouldHide)
	{
		try
		{
			_MyClassObject.Call ("hideBanner", shouldHide);
		}
		catch(Exception)
		{
			
		}
	}
	
	public void destroyBanner()
	{
		try
		{
			_MyClassObject.Call ("destroyBanner");
		}
		catch(Exception)
		{
			
		}
	}
	
	public void resumeBanner()
	{
		try
		{
			_MyClassObject.Call ("resumeBanner");
		}
		catch(Exception)
		{
			
		}
	}
	
	public void pauseBanner()
	{
		try
		{
			_MyClassObject.Call ("pauseBanner");
		}
		catch(Exception)
		{
			
		}
	}
	
	public void showInterstital()
	{
		try
		{
			_MyClassObject.Call ("requestInterstitalAd", ID_ADMOB_INTERSTITIAL);
		}
		catch(Exception)
		{
			
		}
	}
	
	private void ensure_not_null(object mustBeNotNull, string message){
		if (mustBeNotNull == null) {
			StaticData.error_log_game("NULL is detected: " + message);
		}
	}
}

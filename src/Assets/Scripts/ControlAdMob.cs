/*
 * Wraps an Android Java plugin object for banner and interstitial ads. The constructor creates the
 * object and logs if that fails. Each public method then calls the Java method of the matching
 * name, and any exception from that call is caught and dropped, so callers get neither a result
 * nor an error back.
 */
using UnityEngine;
using System;

public class ControlAdMob
{
	private const string ID_ADMOB_BANNER       = "YOUR_ADMOB_BANNER_UNIT_ID";
	private const string ID_ADMOB_INTERSTITIAL = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
	
	/// <summary>
	/// Stays null if the constructor's creation step throws.
	/// </summary>
	readonly AndroidJavaObject plugin_object;
	
	public ControlAdMob()
	{
		try
		{
			plugin_object = new AndroidJavaObject ("com.gartanix.admobsdk.AdMobUnityPlugin");
			ensure_not_null (plugin_object, "error create control AdMob");
		}
		catch(Exception){
			StaticData.log_game ("Exception on create java object admob");
		}
	}
	
	public void ShowBanner()
	{
		try
		{
			plugin_object.Call ("showBanner", ID_ADMOB_BANNER, 1);
		}
		catch(Exception)
		{
			
		}
	}
	
	public void HideBanner(bool shouldHide)
	{
		try
		{
			plugin_object.Call ("hideBanner", shouldHide);
		}
		catch(Exception)
		{
			
		}
	}
	
	public void destroyBanner()
	{
		try
		{
			plugin_object.Call ("destroyBanner");
		}
		catch(Exception)
		{
			
		}
	}
	
	public void resumeBanner()
	{
		try
		{
			plugin_object.Call ("resumeBanner");
		}
		catch(Exception)
		{
			
		}
	}
	
	public void pauseBanner()
	{
		try
		{
			plugin_object.Call ("pauseBanner");
		}
		catch(Exception)
		{
			
		}
	}
	
	public void showInterstital()
	{
		try
		{
			plugin_object.Call ("requestInterstitalAd", ID_ADMOB_INTERSTITIAL);
		}
		catch(Exception)
		{
			
		}
	}
	
	/// <summary>
	/// Only logs; it neither throws nor stops construction.
	/// </summary>
	private void ensure_not_null(object mustBeNotNull, string message){
		if (mustBeNotNull == null) {
			StaticData.error_log_game("NULL is detected: " + message);
		}
	}
}

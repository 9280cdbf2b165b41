/*
 * Keeps a single ControlAdMob for the whole run of the app: the first instance to wake renames its
 * object, keeps it across scene loads and stores a new controller in the static field, and any
 * later instance destroys its own object. The remaining public methods take one string argument
 * and only write banner and interstitial ad events to the game log.
 */
using UnityEngine;

public class AdMobManager : MonoBehaviour
{
	public static ControlAdMob cntrladmob = null;

	void Awake () 
	{
		if (cntrladmob == null) 
		{
			// A fixed name lets name-based messaging find this object.
			gameObject.name = GetType().ToString();
			DontDestroyOnLoad (transform.gameObject);
			cntrladmob = new ControlAdMob ();
		}
		else
		{
			Destroy (transform.gameObject);
		}
		
	}

	#region AdMob listeners

	//AdMob Banner
	public void onAdLoadedBanner(string empty) 
	{
		StaticData.log_game ("onAdLoadedBanner");
	}
	
	public void onAdFailedToLoadBanner(string errorCode) 
	{
		StaticData.log_game ("onAdFailedToLoadBanner: " + errorCode);
	}

	public void onAdOpenedBanner(string empty) 
	{
		StaticData.log_game ("onAdOpenedBanner");
	}
	
	public void onAdClosedBanner(string empty) 
	{
		StaticData.log_game ("onAdClosedBanner");
	}
	
	public void onAdLeftApplicationBanner(string empty) 
	{
		StaticData.log_game ("onAdLeftApplicationBanner");
	}
	
	//AdMob Interstitial
	public void onAdLoadedInterstitial(string empty) 
	{
		StaticData.log_game ("onAdLoadedInterstitial");
	}
	
	public void onAdFailedToLoadInterstitial(string errorCode) 
	{
		StaticData.log_game ("onAdFailedToLoadInterstitial: " + errorCode);
	}
	
	public void onAdOpenedInterstitial(string empty) 
	{
		StaticData.log_game ("onAdOpenedInterstitial");
	}
	
	public void onAdClosed(string empty) 
	{
		StaticData.log_game ("onAdClosed");
	}
	
	public void onAdLeftApplication(string empty) 
	{
		StaticData.log_game ("onAdLeftApplication");
	}
	
	#endregion
}

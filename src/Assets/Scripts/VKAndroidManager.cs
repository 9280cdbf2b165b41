/*
 * Keeps a single ControlVK alive across scenes with the same first-instance-wins pattern as the ad
 * manager, so later copies destroy themselves. Each plugin callback logs its name and then raises
 * the matching StaticData event.
 */
using UnityEngine;

public class VKAndroidManager : MonoBehaviour
{
	public static ControlVK cntrlvk = null;
	
	void Awake () 
	{
		if (cntrlvk == null) 
		{
			gameObject.name = GetType().ToString();
			DontDestroyOnLoad (transform.gameObject);
			cntrlvk = new ControlVK ();
		}
		else
		{
			Destroy (transform.gameObject);
		}
			
	}
	#region PluginVk callbacks

	public void onTokenExpired(string empty) 
	{
		Debug.Log("onTokenExpired");
		// The null check skips the call when no handler is attached, which would otherwise throw.
		if (StaticData.eventTokenExpired != null) 
		{
			StaticData.eventTokenExpired();
		}
	}
	public void onAccessDenied(string authorizationError) 
	{
		Debug.Log("onAccessDenied: " + authorizationError);
		
		if (StaticData.eventAccessDenied != null) 
		{
			// The error text is only logged; handlers receive no arguments.
			StaticData.eventAccessDenied();
		}
	}
	public void onReceiveNewToken(string empty) 
	{
		Debug.Log("onReceiveNewToken");
		
		if (StaticData.eventReceiveNewToken != null) 
		{
			StaticData.eventReceiveNewToken();
		}
	}
	public void onAcceptUserToken(string empty) 
	{
		Debug.Log("onAcceptUserToken");
		
		if (StaticData.eventAcceptUserToken != null) 
		{
			StaticData.eventAcceptUserToken();
		}
	}
	public void onVkShareComplete(string empty)
	{
		Debug.Log ("onVkShareComplete");
		
		if (StaticData.eventVkShareComplete != null) 
		{
			StaticData.eventVkShareComplete();
		}
	}
	public void onVkShareCancel(string empty)
	{
		Debug.Log ("onVkShareCancel");
		
		if (StaticData.eventVkShareCancel != null) 
		{
			StaticData.eventVkShareCancel();
		}
	}
	/// <summary>
	/// Only logs the string it receives.
	/// </summary>
	public void MethodA(string str) {
		Debug.Log ("MethodA: " + str);
	}

	
	#endregion
	
}

/*
 * Wraps the Java VK plug-in reached through AndroidJavaObject. Each method calls a Java method by
 * name and logs, rather than throws, any exception. If the object cannot be created the field
 * stays null, so later calls land in their catch blocks and IsLoggedVK answers false.
 */
using UnityEngine;
using System;

public class ControlVK
{
	readonly AndroidJavaObject plugin_object;
	
	public ControlVK()
	{
		try
		{
			plugin_object = new AndroidJavaObject ("com.gartanix.vksdk.VKUnityPlugin");
			ensure_not_null (plugin_object, "error create control VK");
		}
		catch(Exception){
			StaticData.log_game ("Exception on create java object vk");
		}
	}
	
	public void LoginVK()
	{
		try
		{
			plugin_object.Call ("login");
		}
		catch(Exception e)
		{
			StaticData.error_log_game ("Exception on login vk: " + e.Message);
		}
	}
	
	public void LogoutVK()
	{
		try
		{
			plugin_object.Call ("logout");
		}
		catch(Exception e)
		{
			StaticData.error_log_game ("Exception on logout vk: " + e.Message);
		}
		
		// Subscribers hear of the logout even when the Java call threw.
		if (StaticData.eventVKLogOut != null) 
		{
			StaticData.eventVKLogOut();
		}
	}
	
	public bool IsLoggedVK()
	{
		try
		{
			return plugin_object.Call<bool> ("isLogged");
		}
		catch(Exception)
		{
			return false;
		}
	}
	
	public void PostToWallVK(string imagePath, string photoId, string message, string appName, string link)
	{
		try
		{
			plugin_object.Call ("postToWall", imagePath, photoId, message, appName, link);
		}
		catch(Exception e)
		{
			StaticData.error_log_game ("Exception on post to wall vk: " + e.Message);
		}
	}
	
	private void ensure_not_null(object mustBeNotNull, string message){
		if (mustBeNotNull == null) {
			StaticData.error_log_game("NULL is detected: " + message);
		}
	}
}

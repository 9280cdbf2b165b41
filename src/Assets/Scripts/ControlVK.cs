using UnityEngine;
using System;

public class ControlVK
{
	readonly AndroidJavaObject _MyClassObject;
	
	public ControlVK()
	{
		try
		{
			_MyClassObject = new AndroidJavaObject ("com.gartanix.vksdk.VKUnityPlugin");
			ensure_not_null (_MyClassObject, "error create control VK");
		}
		catch(Exception){
			StaticData.log_game ("Exception on create java object vk");
		}
	}
	
	public void LoginVK()
	{
		try
		{
			_MyClassObject.Call ("login");
		}
		catch(Exception)
		{
			
		}
	}
	
	public void LogoutVK()
	{
		try
		{
			_MyClassObject.Call ("logout");
		}
		catch(Exception)
		{
			
		}
		
		if (StaticData.eventVKLogOut != null) 
		{
			StaticData.eventVKLogOut();
		}
	}
	
	public bool IsLoggedVK()
	{
		try
		{
			return _MyClassObject.Call<bool> ("isLogged");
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
			_MyClassObject.Call ("postToWall", imagePath, photoId, message, appName, link);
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

/*
 * Test screen whose click handlers drive VK login, logout and wall posting, and AdMob banner and
 * interstitial calls; each is skipped when its controller is null. Start builds its own ControlVK
 * and ControlAdMob. Posting to the wall first saves a JPG of the board area between two corner
 * objects, then passes that file's path to the post call.
 */
using UnityEngine;
using System.IO;
using System;

public class TestScriptVK : MonoBehaviour
{
	[SerializeField] public GameObject cornerdesk1;
	[SerializeField] public GameObject cornerdesk2;
	
	private ControlVK cntrlvk;

	public static ControlAdMob cntrladmob;
	private string NameFileGamePole;

	void Start () 
	{
		cntrlvk = new ControlVK ();
		cntrladmob = new ControlAdMob();
	}
	
	public void MethodA(string str) 
	{
		Debug.Log("MethodA: " + str);
	}
	
	public void MethodB(string str) 
	{
		Debug.Log("MethodB: " + str);
	}
		
	public void OnClickTEst1()
	{
	}
	
	public void OnClickLogin()
	{
		if (cntrlvk != null) 
		{
			cntrlvk.LoginVK();
		}
	}
	
	public void OnClickLogout()
	{
		if (cntrlvk != null) 
		{
			cntrlvk.LogoutVK();
		}
	}
	
	public void OnClickPostToWall()
	{
		// Must run first: it sets NameFileGamePole, the path the post uses.
		SaveScreenPoleToJPGFile ();
		if (cntrlvk != null)
		{
			cntrlvk.PostToWallVK(NameFileGamePole, "photo100000000_200000000", "The Game over!\nYour win!", "GARTANIX GAME", "http://www.google.ru");
		}
	}
	
	//AdMob
	public void OnClickShowBanner()
	{
		if (cntrladmob == null) 
		{
			StaticData.error_log_game ("cntrladmob is null!");
		}
		
		if (cntrladmob != null)
			cntrladmob.ShowBanner();
	}
	
	public void OnClickHideBanner()
	{
		if (cntrladmob != null)
			cntrladmob.HideBanner(true);
	}
	
	public void OnClickDestroyBanner()
	{
		if (cntrladmob != null)
			cntrladmob.destroyBanner();
	}
	
	public void OnClickShowInterstitial()
	{
		if (cntrladmob != null)
			cntrladmob.showInterstital();
	}

	public void SaveScreenPoleToJPGFile()
	{
		DeleteJpgScreenFileForPoleGame ();
		

		Vector3 corner1 = Camera.main.WorldToScreenPoint (cornerdesk1.transform.position);
		Vector3 corner2 = Camera.main.WorldToScreenPoint (cornerdesk2.transform.position);
		// Size in pixels between the corners' screen points; for example, corners at (100, 50) and
		// (500, 450) give a 400 by 400 capture starting at (100, 50).
		int w = (int)(corner2.x - corner1.x);
		int h = (int)(corner2.y - corner1.y);
		
		Texture2D t = new Texture2D (w, h, TextureFormat.RGB24, false);
		t.ReadPixels (new Rect ((int)corner1.x, (int)corner1.y, w, h), 0, 0);
		t.Apply ();
		// The captured texture is resized to 200 by 200 before encoding.
		TextureScale.Bilinear (t, 200, 200);
		
		byte[] bytes = t.EncodeToJPG ();
		UnityEngine.Object.Destroy (t);

		NameFileGamePole = GetNameFileScreenShotPoleGame ();
		File.WriteAllBytes (NameFileGamePole, bytes);
	}

	public string GetNameFileScreenShotPoleGame()
	{
		// Each call makes a new GUID file name under persistentDataPath/Settings, creating that
		// folder when it is missing.
		string NameFile = Application.persistentDataPath + "/Settings";
		if (!Directory.Exists (NameFile)) 
		{
			Directory.CreateDirectory (NameFile);
		}
		Guid g = Guid.NewGuid ();
		NameFile = NameFile + "/" + g + ".jpg";
		return NameFile;
	}

	public void DeleteJpgScreenFileForPoleGame()
	{
		// Any exception from the delete is swallowed; after a successful delete the stored path is
		// cleared.
		try
		{
			if (NameFileGamePole != string.Empty) 
			{
				File.Delete (NameFileGamePole);
				NameFileGamePole = string.Empty;

			}
		}
		catch
		{
		}
	}
}

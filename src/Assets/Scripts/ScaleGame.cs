/*
 * Keeps the UI root's manual height fitted to the screen: Awake sizes it once, and Update re-sizes
 * it whenever the screen size differs from the values cached by ChangeScaleForScreen.
 */
using UnityEngine;
using System.Xml.Serialization;

public class ScaleGame : MonoBehaviour {

	public GameObject GUIRoot;
	float screenH, screenW;
	

	public GameObject panelborder;


	UIRoot uiroot;

	// Use this for initialization
	void Awake () {
		
		uiroot = GUIRoot.GetComponent<UIRoot>();
		ChangeScaleForScreen();
		return;
	}
	//--------------------------
	void Start () {
	
	
	}
	//--------------------------
	
	// Update is called once per frame
	void Update () {
		
		if(screenW != Screen.width || screenH != Screen.height) 
		{
			ChangeScaleForScreen();
		}
	}
	//--------------------------
	private void ChangeScaleForScreen()
	{
		screenW = Screen.width;
		screenH = Screen.height;
		
		StaticData.log_game("Changed. W=" + screenW + " H=" + screenH);

		BoxCollider bc = panelborder.GetComponent<BoxCollider>();
		if(screenW < screenH) 
		{
			// This reduces to bc.size.x * screenH / screenW; e.g. an 800x600 panel on a 600x1000
			// screen gives 1333.
			uiroot.manualHeight = (int)(bc.size.y * (bc.size.x / bc.size.y) * (screenH / screenW));

			if(uiroot.manualHeight < (int)bc.size.y) uiroot.manualHeight = (int)bc.size.y;
		}
		else
		{
			uiroot.manualHeight = (int)bc.size.y;
		}

		return;
	}	
}

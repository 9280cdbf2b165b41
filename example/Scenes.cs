// The host's part of the scenes: what the Unity editor's scene and prefab files held, built in code.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Maps each scene name to the method that builds it, registers the four sound clips under
	/// their own names, then registers the editor's prefabs.
	/// </summary>
	public static void Register()
	{
		EngineHost.RegisterScene("GameMainMenu", MainMenu);
		EngineHost.RegisterScene("GamePole", GamePole);
		EngineHost.RegisterScene("GameEditPlay", GameEditPlay);
		EngineHost.RegisterScene("TestVK", TestVK);
		foreach(string clip in new[] { "putfigure", "check", "win", "gong2" })
			EngineHost.RegisterResource(clip, new AudioClip(clip));
		RegisterEditPrefabs();
	}

	//----------------------------------------------------------------------
	public static GameObject Obj(string name, GameObject parent, float x, float y, bool active = true)
	{
		// The parent is set before localPosition, so x and y are relative to the parent; a null
		// parent leaves the object at the root. Deactivation comes last.
		GameObject go = new GameObject(name);
		if(parent != null)
			go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0);
		if(!active)
			go.SetActive(false);
		return go;
	}

	public static BoxCollider Collider(GameObject go, float w, float h)
	{
		BoxCollider bc = go.AddComponent<BoxCollider>();
		// Depth is 0, so each collider is a flat w by h rectangle centred on the object unless its
		// center is changed, as the desks' are.
		bc.size = new Vector3(w, h, 0);
		return bc;
	}

	/// <summary>
	/// Every button gets a 160 by 80 collider; with a null target, no click handler is added.
	/// </summary>
	public static UIButton Button(string name, GameObject parent, float x, float y, MonoBehaviour target, string method)
	{
		GameObject go = Obj(name, parent, x, y);
		Collider(go, 160, 80);
		UIButton b = go.AddComponent<UIButton>();
		if(target != null)
			b.onClick.Add(new EventDelegate(target, method));
		return b;
	}

	public static UILabel Label(string name, GameObject parent, float x, float y, string text)
	{
		UILabel l = Obj(name, parent, x, y).AddComponent<UILabel>();
		l.text = text;
		return l;
	}

	/// <summary>
	/// The handler, when given, is added only after value is set, so setting the start value calls
	/// no handler.
	/// </summary>
	public static UIToggle Toggle(string name, GameObject parent, float x, float y, int group, bool on, MonoBehaviour target, string method)
	{
		GameObject go = Obj(name, parent, x, y);
		Collider(go, 160, 80);
		UIToggle t = go.AddComponent<UIToggle>();
		t.group = group;
		t.value = on;
		if(target != null)
			t.onChange.Add(new EventDelegate(target, method));
		return t;
	}

	// the plug-ins' receivers, kept across scenes
	static void Managers()
	{
		// These are root objects with the names Program's send command looks for, so Find can
		// reach them.
		new GameObject("AdMobManager").AddComponent<AdMobManager>();
		new GameObject("VKAndroidManager").AddComponent<VKAndroidManager>();
	}

	//----------------------------------------------------------------------
	static void MainMenu()
	{
		GameObject root = Obj("UI Root", null, 0, 0);
		root.AddComponent<UIRoot>();
		GameObject border = Obj("PanelBorder", root, 400, 640);
		Collider(border, 800, 1280).enabled = false;
		ScaleGame scale = root.AddComponent<ScaleGame>();
		scale.GUIRoot = root;
		scale.panelborder = border;

		MainSceneGame m = Obj("MainSceneGame", root, 0, 0).AddComponent<MainSceneGame>();
		GameObject main = Obj("PanelMainMenu", root, 0, 0);
		Button("BtnPlay", main, 400, 900, m, "ClickBtnPlay");
		Button("BtnEdit", main, 400, 780, m, "ClickBtnPlayEdit");
		m.facebook_btn = Button("BtnVK", main, 200, 660, m, "ClickBtnFB").gameObject;
		Button("BtnHome", main, 400, 660, m, "ClickBtnHome");
		// The sound toggle has no change handler; an extra UIButton on the same object calls
		// ClickBtnSound on click.
		UIToggle sound = Toggle("TglSound", main, 600, 660, 0, false, null, null);
		sound.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(m, "ClickBtnSound"));
		m.sound_btn = sound.gameObject;
		Button("BtnExit", main, 400, 540, m, "CLickBtnExit");

		GameObject yesno = Obj("PanelYesNo", root, 0, 0, false);
		Label("LblContinue", yesno, 400, 800, "Continue the previous game?");
		Button("BtnYes", yesno, 250, 650, m, "ClickBtnYes");
		Button("BtnNo", yesno, 550, 650, m, "CLickBtnNo");

		GameObject pre = Obj("PanelPreSettings", root, 0, 0, false);
		// Group 1 pairs white with black and group 2 pairs PC with user; white and PC start on.
		m.state_white_color_game = Toggle("TglWhite", pre, 250, 1000, 1, true, m, "ClickTglWhiteFiguries").gameObject;
		m.state_black_color_game = Toggle("TglBlack", pre, 550, 1000, 1, false, m, "ClickTglBlackFiguries").gameObject;
		m.state_pc_type_game = Toggle("TglPC", pre, 250, 880, 2, true, m, "ClickTglUserPC").gameObject;
		m.state_user_type_game = Toggle("TglUser", pre, 550, 880, 2, false, m, "ClickTglUserUser").gameObject;
		GameObject slider = Obj("SliderDifficulty", pre, 400, 760);
		Collider(slider, 600, 60);
		// Each change of the difficulty slider goes to ClickSliderValueDifficulty.
		slider.AddComponent<UISlider>().onChange.Add(new EventDelegate(m, "ClickSliderValueDifficulty"));
		m.difficulty_game = slider;
		Button("BtnPlayGame", pre, 400, 620, m, "ClickBtnPreSettingsPlay");
		Button("BtnMenu", pre, 400, 500, m, "ClickBtnMainMenu");

		// The yes/no and pre-settings panels start inactive; MainSceneGame gets all three panels.
		m.panel_mainmenu = main;
		m.panel_yesno_loadpregame = yesno;
		m.panel_presettingsgame = pre;
		// The plugin receivers are made last, outside UI Root.
		Managers();
	}

	//----------------------------------------------------------------------
	static void TestVK()
	{
		GameObject root = Obj("UI Root", null, 0, 0);
		root.AddComponent<UIRoot>();
		// TestVK gets its own corners, spanning 0 to 800 like the board's, and eight buttons wired
		// to its test handlers.
		TestScriptVK t = Obj("TestScriptVK", root, 0, 0).AddComponent<TestScriptVK>();
		t.cornerdesk1 = Obj("cornerdesk1", root, 0, 0);
		t.cornerdesk2 = Obj("cornerdesk2", root, 800, 800);
		Button("BtnLogin", root, 150, 1200, t, "OnClickLogin");
		Button("BtnLogout", root, 400, 1200, t, "OnClickLogout");
		Button("BtnPost", root, 650, 1200, t, "OnClickPostToWall");
		Button("BtnShowBanner", root, 150, 1100, t, "OnClickShowBanner");
		Button("BtnHideBanner", root, 400, 1100, t, "OnClickHideBanner");
		Button("BtnDestroyBanner", root, 650, 1100, t, "OnClickDestroyBanner");
		Button("BtnInterstitial", root, 150, 1000, t, "OnClickShowInterstitial");
		Button("BtnTest1", root, 400, 1000, t, "OnClickTEst1");
		Managers();
	}
}

using UnityEngine;

/// <summary>
/// Controller of the main menu scene with its resume prompt and pre-game settings panel.
/// </summary>
public class MainSceneGame : MonoBehaviour {
	public GameObject panel_mainmenu;
	public GameObject panel_yesno_loadpregame;
	public GameObject panel_presettingsgame;

	public GameObject difficulty_game;
	public GameObject state_white_color_game;
	public GameObject state_black_color_game;
	public GameObject state_pc_type_game;
	public GameObject state_user_type_game;
	public GameObject sound_btn;
	public GameObject facebook_btn;

	public static GameObject self_object;

	/// <summary>
	/// Mirror of GamePole.Awake: only the logout handler stays registered, so VK callbacks during
	/// the menu cannot drive GamePole's posting steps.
	/// </summary>
	void Awake() {
		self_object = this.gameObject;

		StaticData.eventVKLogOut = new MessageEventDelegate (CheckStateVKBtn);
		StaticData.eventVkShareComplete = null;
		StaticData.eventVkShareCancel = null;
		StaticData.eventAcceptUserToken = null;
		StaticData.eventReceiveNewToken = null;
		StaticData.eventAccessDenied = null;
		StaticData.eventTokenExpired = null;

		StoreWayOfSet.LoadPreviousGame ();
	}

	void Start () {
		UIToggle s_btn = sound_btn.GetComponent<UIToggle> ();
		// The toggle is inverted relative to sound_play, so checked means muted.
		if (!StaticData.sound_play) {
			NGUITools.soundVolume = 0;
			s_btn.value = true;
		} else {
			NGUITools.soundVolume = 1;
			s_btn.value = false;
		}

		InitPreSettingsGame ();

		CheckStateVKBtn ();

		StaticData.DeleteJpgScreenFileForPoleGame ();
		// In FEN mode the menu opens straight on the pre-game settings.
		switch (StaticData.mode_game) {
		case StaticData.MODE_GAME.STANDART:
			break;
		case StaticData.MODE_GAME.FEN:
			panel_mainmenu.SetActive (false);
			panel_presettingsgame.SetActive(true);
			panel_yesno_loadpregame.SetActive (false);
			break;
		}	

		// The menu shows no banner, and the play buttons bring it back.
		AdMobManager.cntrladmob.destroyBanner ();
	}
	
	void Update () {
	
	}

	/// <summary>
	/// Обработка нажатия на кнопку обычная игра
	/// </summary>
	public void ClickBtnPlay () {
		StaticData.mode_game = StaticData.MODE_GAME.STANDART;
		StaticData.new_position = string.Empty;

		UIButton c_btn = facebook_btn.GetComponent<UIButton> ();
		c_btn.isEnabled = true;

		// With a saved game, the resume prompt is shown and its board position is put into
		// new_position.
		if (StaticData.load_pred_game) {
			panel_mainmenu.SetActive(false);
			panel_presettingsgame.SetActive(false);
			panel_yesno_loadpregame.SetActive (true);
			StaticData.new_position = StoreSettingsGame.get_settings ().Position_desk;
		} else {
			panel_mainmenu.SetActive(false);
			panel_presettingsgame.SetActive(true);
			panel_yesno_loadpregame.SetActive(false);
		}

		AdMobManager.cntrladmob.ShowBanner ();
		AdMobManager.cntrladmob.HideBanner (false);
	}

	/// <summary>
	/// Обработка нажатия на кнопку игра по конфигурации
	/// </summary>
	public void ClickBtnPlayEdit () {
		StoreSettingsGame.Dump ();
		StaticData.new_position = string.Empty;
		Application.LoadLevel("GameEditPlay");
	}

	/// <summary>
	/// Обработка нажатия на кнопку Facebook
	/// </summary>
	public void ClickBtnFB () {
		UIButton c_btn = facebook_btn.GetComponent<UIButton> ();
		if (!VKAndroidManager.cntrlvk.IsLoggedVK ()) {
			VKAndroidManager.cntrlvk.LoginVK ();
		} else {
			c_btn.isEnabled = false;
		}
	}

	/// <summary>
	/// Обработка нажатия на кнопку домой
	/// </summary>
	public void ClickBtnHome () {
		Application.OpenURL ("http://www.games.example/en/Main/");
	}

	/// <summary>
	/// Обработка нажатия на кнопку звук вкл.выкл.
	/// </summary>
	public void ClickBtnSound () {
		if (StaticData.sound_play) {
			StaticData.sound_play = false;
			NGUITools.soundVolume = 0;
		} else {
			StaticData.sound_play = true;
			NGUITools.soundVolume = 1;
		}

		StoreSettingsGame.Dump ();
	}

	/// <summary>
	/// Обработка нажатия на кнопку Да (загрузить предыдущую игру)
	/// </summary>
	public void ClickBtnYes () {
		// The saved mode is stored as a number and cast back to the enum.
		StaticData.mode_game = (StaticData.MODE_GAME)StoreSettingsGame.get_settings ().Mode_game_save;
		Application.LoadLevel ("GamePole");
	}

	/// <summary>
	/// Обработка нажатия на кнопку Нет (не загружать предыдущую игру)
	/// </summary>
	public void CLickBtnNo () {
		// Cleared so a later Play goes straight to the settings.
		StaticData.load_pred_game = false;
		panel_yesno_loadpregame.SetActive (false);
		panel_presettingsgame.SetActive (true);
		panel_mainmenu.SetActive (false);
	}

	/// <summary>
	/// Обработка нажатия на кнопку выход
	/// </summary>
	public void CLickBtnExit () {
		AdMobManager.cntrladmob.destroyBanner ();
		Application.Quit ();
	}

	/// <summary>
	/// Обработка нажатия на кнопку основной меню
	/// </summary>
	public void ClickBtnMainMenu () {
		// In FEN mode, Main Menu leads back to the editor scene.
		switch (StaticData.mode_game) {
		case StaticData.MODE_GAME.STANDART:
			panel_presettingsgame.SetActive (false);
			panel_yesno_loadpregame.SetActive (false);
			panel_mainmenu.SetActive (true);
			CheckStateVKBtn ();
			AdMobManager.cntrladmob.HideBanner (true);
			break;
		case StaticData.MODE_GAME.FEN:
			AdMobManager.cntrladmob.destroyBanner();
			Application.LoadLevel("GameEditPlay");
			break;
		}
	}

	/// <summary>
	/// Обработка нажатия на кнопку Предварительных настроек при старте игры
	/// </summary>
	public void ClickBtnPreSettingsPlay () {
		StoreSettingsGame.FullDump ();
		UISlider c_s_difficulty = difficulty_game.GetComponent<UISlider> ();
		// Difficulty is read from the slider here too, not only in its change handler.
		StaticData.difficulty_game = c_s_difficulty.value;
		Application.LoadLevel("GamePole");
		// Calls after LoadLevel still run within this handler, so the move store is reset here for
		// the chosen color and game type.
		StoreWayOfSet.ClearListStore (StaticData.state_color_game, StaticData.state_type_game);
		StoreWayOfSet.Dump (0, 0, 0, 0, true);

		AdMobManager.cntrladmob.ShowBanner ();
		AdMobManager.cntrladmob.HideBanner (false);
	}

	/// <summary>
	/// Обработка нажатия на кнопку Тогла выбора Черные фигуры
	/// </summary>
	public void ClickTglBlackFiguries () {
		StaticData.state_color_game = StaticData.COLOR_GAME_FIGURE.BLACK;
	}

	/// <summary>
	/// Обработка нажатия на кнопку Тогла выбора Белые фигуры
	/// </summary>
	public void ClickTglWhiteFiguries () {
		StaticData.state_color_game = StaticData.COLOR_GAME_FIGURE.WHITE;
	}

	/// <summary>
	/// Обработка нажатия на кнопку Тогла выбора Игра с человеком
	/// </summary>
	public void ClickTglUserUser () {
		StaticData.state_type_game = StaticData.TYPE_GAME.USER;
	}

	/// <summary>
	/// Обработка нажатия на кнопку Тогла выбора Игра с компьютером
	/// </summary>
	public void ClickTglUserPC () {
		StaticData.state_type_game = StaticData.TYPE_GAME.PC;
	}

	/// <summary>
	/// Обработка события изменения значения слайдера выбора уровня сложности игры
	/// </summary>
	public void ClickSliderValueDifficulty () {
		UISlider c_s_difficulty = difficulty_game.GetComponent<UISlider> ();
		StaticData.difficulty_game = c_s_difficulty.value;
	}

	/// <summary>
	/// Initialize all states of pregame settings
	/// </summary>
	void InitPreSettingsGame () {
		// Each pair of toggles is set from StaticData, so exactly one of each pair is on for the
		// known values.
		UIToggle c_tgl_whitecolor = state_white_color_game.GetComponent<UIToggle> ();
		UIToggle c_tgl_blackcolor = state_black_color_game.GetComponent<UIToggle> ();
		UIToggle c_tgl_pc = state_pc_type_game.GetComponent<UIToggle> ();
		UIToggle c_tgl_user = state_user_type_game.GetComponent<UIToggle> ();

		switch (StaticData.state_color_game) {
		case StaticData.COLOR_GAME_FIGURE.WHITE:
			c_tgl_whitecolor.value = true;
			c_tgl_blackcolor.value = false;
			break;
		case StaticData.COLOR_GAME_FIGURE.BLACK:
			c_tgl_whitecolor.value = false;
			c_tgl_blackcolor.value = true;
			break;
		}

		switch (StaticData.state_type_game) {
		case StaticData.TYPE_GAME.PC:
			c_tgl_pc.value = true;
			c_tgl_user.value = false;
			break;
		case StaticData.TYPE_GAME.USER:
			c_tgl_pc.value = false;
			c_tgl_user.value = true;
			break;
		}

		UISlider c_s_difficulty = difficulty_game.GetComponent<UISlider> ();
		c_s_difficulty.value = StaticData.difficulty_game;
	}

	/// <summary>
	/// Обработка событий передачи сообщений от модулей игры
	/// </summary>
	public void OnEventMessageThinking (string args) {
	}

	//EventMessage ------------------------------------------------------------------
	void OnApplicationPause(bool pauseStatus) {
	}

	void OnApplicationFocus (bool focusStatus) {
		if (focusStatus) {
		}
	}

	/// <summary>
	/// Also used as the logout callback and requires self_object, set in Awake. The button is
	/// enabled only while logged out, and ClickBtnFB disables it once a login is found.
	/// </summary>
	public static void CheckStateVKBtn () {
		MainSceneGame current_mod = self_object.GetComponent<MainSceneGame> ();

		UIButton c_btn = current_mod.facebook_btn.GetComponent<UIButton> ();
		c_btn.isEnabled = !VKAndroidManager.cntrlvk.IsLoggedVK ();
	}
}

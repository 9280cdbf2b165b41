/*
 * Drives a pre-game settings screen: Start copies the shared StaticData choices (piece color,
 * opponent type, difficulty) into the toggles and slider, and the click handlers write the
 * player's changes back into StaticData. ClickBtnPlay stores the slider value once more, then
 * loads the "GamePole" scene with the settings left in StaticData; ClickBtnMainMenu loads
 * "GameMainMenu" without saving the slider.
 */
using UnityEngine;

public class PreSettingGame : MonoBehaviour {

	public GameObject difficulty_game;
	public GameObject state_white_color_game;
	public GameObject state_black_color_game;
	public GameObject state_pc_type_game;
	public GameObject state_user_type_game;

	// Use this for initialization
	void Start () {
	
	UIToggle tglwhitecolor = state_white_color_game.GetComponent<UIToggle>();
	UIToggle tglblackcolor = state_black_color_game.GetComponent<UIToggle>();
	
	UIToggle tglpctype = state_pc_type_game.GetComponent<UIToggle>();
	UIToggle tglusertype = state_user_type_game.GetComponent<UIToggle>();

	// Both toggles of a pair are set so that exactly one shows as on; a value other than WHITE or
	// BLACK leaves both toggles as the scene set them.
	switch(StaticData.state_color_game)
	{
		case StaticData.COLOR_GAME_FIGURE.WHITE:
			tglwhitecolor.value = true;
			tglblackcolor.value = false;
		break;
		case StaticData.COLOR_GAME_FIGURE.BLACK:
			tglwhitecolor.value = false;
			tglblackcolor.value = true;
		break;
	}
	
	// Same pairing for the opponent type: PC turns on the PC toggle, USER turns on the user
	// toggle.
	switch(StaticData.state_type_game)
	{
		case StaticData.TYPE_GAME.PC:
			tglpctype.value = true;
			tglusertype.value = false;
		break;
		case StaticData.TYPE_GAME.USER:
			tglpctype.value = false;
			tglusertype.value = true;
		break;
	}

	UISlider dslider = difficulty_game.GetComponent<UISlider>();
	dslider.value = StaticData.difficulty_game;
    }
    //-------------------------------
	// Update is called once per frame
	void Update () {
	}
	//-------------------------------
	public void ClickBtnMainMenu()
	{
		Application.LoadLevel("GameMainMenu");
	}
	//-------------------------------
	public void ClickBtnPlay()
	{
		UISlider dslider = difficulty_game.GetComponent<UISlider>();
		// Reading the slider here stores the difficulty exactly as it stands when Play is pressed.
		StaticData.difficulty_game = dslider.value;
		Application.LoadLevel("GamePole");
	}
	//-------------------------------
	public void ClickTglBlackFiguries()
	{
		StaticData.state_color_game = StaticData.COLOR_GAME_FIGURE.BLACK;
	}
	//-------------------------------
	public void ClickTglWhiteFiguries()
	{
		StaticData.state_color_game = StaticData.COLOR_GAME_FIGURE.WHITE;
	}
	//-------------------------------
	public void ClickTglUserUser()
	{
		StaticData.state_type_game = StaticData.TYPE_GAME.USER;
	}
	//-------------------------------
	public void ClickTglUserPC()
	{
		StaticData.state_type_game = StaticData.TYPE_GAME.PC;
	}
	//-------------------------------
	public void ClickSliderValueDifficulty()
	{
		// Called as the slider moves, so StaticData follows the slider live.
		UISlider dslider = difficulty_game.GetComponent<UISlider>();
		StaticData.difficulty_game = dslider.value;
	}
}

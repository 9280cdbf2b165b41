/*
 * Holds the game's shared settings and state as static fields: enums for side, opponent and start
 * mode, engine hash sizes, wheel constants, win counters and the delegate slots that other classes
 * fill and raise for VK events. It also gives logging wrappers over Unity's Debug, a search for a
 * named descendant, removal of a saved screenshot file and a guarded call that shows an
 * interstitial ad.
 */
using UnityEngine;
using System.IO;

public static class StaticData
{
	public enum COLOR_GAME_FIGURE
	{
		NONE = 0,
		WHITE,
		BLACK
	};

	public enum TYPE_GAME
	{
		PC = 0,
		USER
	};

	public enum MODE_GAME
	{
		STANDART = 0,
		FEN
	};

	// engine hash size, MB
	public const int max_memory_engine_chess_low = 16;
	public const int max_memory_engine_chess_middle = 32;
	public const int max_memory_engine_chess_hard = 64;

	// log wheel: degrees between labels, rotation speed per pointer move, limit of the speed (degrees a second)
	public const float delta_angle_label_scroll = 10.0f;
	public const float max_rotationSpeed = 50.0f;
	public const float max_angle_label_scroll = 200.0f;

	public const float duration_alpha_figure = 0.3f;

	/// <summary>
	/// The defaults set a game as white against the computer from the standard start position.
	/// </summary>
	public static COLOR_GAME_FIGURE state_color_game = COLOR_GAME_FIGURE.WHITE;
	public static TYPE_GAME state_type_game = TYPE_GAME.PC;
	public static MODE_GAME mode_game = MODE_GAME.STANDART;
	public static float difficulty_game = 0.0f;
	public static bool sound_play = true;
	public static bool load_pred_game = false;
	public static string new_position = string.Empty;
	public static bool is_edited_position = false;
	public static bool fl_allow_update_result_data = true;

	public static int number_win_white = 0;
	public static int number_win_black = 0;
	public static int number_win_user = 0;
	public static int number_win_pc = 0;

	/// <summary>
	/// The path of the screenshot file that DeleteJpgScreenFileForPoleGame removes; empty means
	/// there is nothing to delete.
	/// </summary>
	public static string NameFileGamePole = string.Empty;
	public static string StrWin = string.Empty;

	public static MessageEventDelegate eventVKLogOut;
	public static MessageEventDelegate eventVkShareComplete;
	public static MessageEventDelegate eventVkShareCancel;
	public static MessageEventDelegate eventAcceptUserToken;
	public static MessageEventDelegate eventReceiveNewToken;
	public static MessageEventDelegate eventAccessDenied;
	public static MessageEventDelegate eventTokenExpired;

	//----------------------------------------------------------------------
	public static void log_game(string message, bool is_detail = false)
	{
		Debug.Log(message);
	}
	//----------------------------------------------------------------------
	public static void error_log_game(string message, bool is_detail = false)
	{
		Debug.LogError(message);
	}
	//----------------------------------------------------------------------
	public static GameObject getChildGameObject(GameObject fromGameObject, string withName)
	{
		// Passing true includes inactive descendants, and the root itself is in the array, which
		// the loop skips.
		Transform[] ts = fromGameObject.transform.GetComponentsInChildren<Transform>(true);
		foreach(Transform t in ts)
		{
			// The first match in the order GetComponentsInChildren returns wins; null comes back
			// when no descendant has the name.
			if(t != fromGameObject.transform && t.gameObject.name == withName)
				return t.gameObject;
		}
		return null;
	}
	//----------------------------------------------------------------------
	public static void DeleteJpgScreenFileForPoleGame()
	{
		try
		{
			if(!string.IsNullOrEmpty(NameFileGamePole))
			{
				// If Delete throws, the empty catch swallows the error and the name is kept,
				// because the reset comes only after a successful delete.
				File.Delete(NameFileGamePole);
				NameFileGamePole = string.Empty;
			}
		}
		catch
		{
		}
	}
	//----------------------------------------------------------------------
	public static void ShowInterstitial()
	{
		// Nothing happens when the ad manager has not been set yet.
		if(AdMobManager.cntrladmob != null)
			AdMobManager.cntrladmob.showInterstital();
	}
}

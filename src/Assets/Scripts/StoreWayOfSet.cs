/*
 * Keeps the game on disk as XML files in the Settings folder under Application.persistentDataPath.
 * LoadPreviousGame first copies the saved settings and win counters into StaticData, then reads
 * the unfinished game into the shared WayOfSet. NewMove, AddNewInfoMove and UndoMove change that
 * object in memory only, and Dump writes it to disk together with the clocks. SaveFile and
 * LoadFile serve the settings and result classes through XmlSerializer. Errors are logged with
 * StaticData.error_log_game instead of thrown, and a failed load gives null or a fresh game.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml.Serialization;

public static class StoreWayOfSet
{
	private const string c_name_file = "wayofset.xml";

	/// <summary>
	/// The game being played. GetData hands out this same object, but LoadPreviousGame and
	/// ClearListStore replace it, so an object taken earlier from GetData stops being the one that
	/// Dump saves.
	/// </summary>
	private static WayOfSet data = new WayOfSet();

	//----------------------------------------------------------------------
	// settings, win counters and the unfinished game from disk
	public static void LoadPreviousGame()
	{
		// Load also replaces StoreSettingsGame's shared instance. If no file is found, StaticData
		// keeps its current values.
		StoreSettingsGame settings = StoreSettingsGame.Load();
		if(settings != null)
		{
			StaticData.sound_play = settings.sound;
			StaticData.state_color_game = settings.colour;
			StaticData.state_type_game = settings.opponent;
			StaticData.difficulty_game = settings.difficulty;
		}

		StoreResultGame result = StoreResultGame.Load();
		if(result != null)
		{
			StaticData.number_win_white = result.number_win_white;
			StaticData.number_win_black = result.number_win_black;
			StaticData.number_win_user = result.number_win_user;
			StaticData.number_win_pc = result.number_win_pc;
		}

		// Reset first, so a missing file or a failed read leaves an empty game rather than the
		// previous one.
		data = new WayOfSet();
		string namefile = GetNameFile(c_name_file, false);
		if(File.Exists(namefile))
		{
			try
			{
				data = SerializatorWayOfSet.DeXml(namefile);
			}
			catch(Exception e)
			{
				StaticData.error_log_game("error load game: " + e.Message);
				data = new WayOfSet();
			}
		}

		// A game counts as unfinished only when at least one move was kept. An empty move list,
		// such as one saved right after ClearListStore, loads as no game.
		StaticData.load_pred_game = data.fullset.Count != 0;
		if(StaticData.load_pred_game)
		{
			// the unfinished game is played on as it was started
			StaticData.state_color_game = data.colorDesk;
			StaticData.state_type_game = data.typegame;
		}
	}
	//----------------------------------------------------------------------
	public static WayOfSet GetData()
	{
		return data;
	}
	//----------------------------------------------------------------------
	public static void ClearListStore(StaticData.COLOR_GAME_FIGURE color, StaticData.TYPE_GAME type)
	{
		// The new empty game has zero clocks and allowupdateresultgame set to true until the next
		// Dump fills them in.
		data = new WayOfSet();
		data.colorDesk = color;
		data.typegame = type;
	}
	//----------------------------------------------------------------------
	public static void Dump(int secwhite, int minwhite, int secblack, int minblack, bool allowupdate)
	{
		// The clocks and the flag are written only here, so the file carries the values passed to
		// the most recent Dump.
		data.timesecwhite = secwhite;
		data.timeminwhite = minwhite;
		data.timesecblack = secblack;
		data.timeminblack = minblack;
		data.allowupdateresultgame = allowupdate;
		// A failed save is logged and the game in memory is kept, so play goes on without a saved
		// copy.
		try
		{
			SerializatorWayOfSet.SaveXml(data, GetNameFile(c_name_file, true));
		}
		catch(Exception e)
		{
			StaticData.error_log_game("error save game: " + e.Message);
		}
	}
	//----------------------------------------------------------------------
	public static void NewMove()
	{
		data.fullset.Add(new MoveItem());
	}
	//----------------------------------------------------------------------
	public static void AddNewInfoMove(ItemMoveWay item)
	{
		// If no move exists yet, the first item opens one, so an item never lacks a move to join.
		if(data.fullset.Count == 0)
			NewMove();
		data.fullset[data.fullset.Count - 1].AddItem(item);
	}
	//----------------------------------------------------------------------
	public static void UndoMove()
	{
		// Removes the whole last move, with all its items. On an empty list it does nothing.
		if(data.fullset.Count != 0)
			data.fullset.RemoveAt(data.fullset.Count - 1);
	}
	//----------------------------------------------------------------------
	public static void SetColorDesk(StaticData.COLOR_GAME_FIGURE color)
	{
		data.colorDesk = color;
	}
	//----------------------------------------------------------------------
	public static void SetOnlyOneStepForUndo(bool onlyonestep)
	{
		data.onlyonstepforeundo = onlyonestep;
	}
	//----------------------------------------------------------------------
	// a settings object to its XML file in the store folder (Application.persistentDataPath/Settings)
	internal static void SaveFile(string namefile, object obj)
	{
		try
		{
			// The serializer is built from the object's runtime type, so any serializable class
			// can be stored. FileMode.Create replaces an existing file.
			XmlSerializer serializer = new XmlSerializer(obj.GetType());
			using(FileStream stream = new FileStream(GetNameFile(namefile, true), FileMode.Create))
			{
				serializer.Serialize(stream, obj);
			}
		}
		catch(Exception e)
		{
			StaticData.error_log_game("error save " + namefile + ": " + e.Message);
		}
	}
	//----------------------------------------------------------------------
	// the object kept in that file, null when there is none
	internal static T LoadFile<T>(string namefile) where T : class
	{
		string fullname = GetNameFile(namefile, false);
		if(!File.Exists(fullname))
			return null;
		try
		{
			XmlSerializer serializer = new XmlSerializer(typeof(T));
			using(FileStream stream = new FileStream(fullname, FileMode.Open))
			{
				return serializer.Deserialize(stream) as T;
			}
		}
		catch(Exception e)
		{
			StaticData.error_log_game("error load " + namefile + ": " + e.Message);
			// A read or parse error gives null, the same as a missing file, so the caller cannot
			// tell the two apart.
			return null;
		}
	}
	//----------------------------------------------------------------------
	private static string GetNameFile(string namefile, bool create_folder)
	{
		// For example, "result.xml" becomes persistentDataPath + "/Settings/result.xml". Only
		// saving creates the folder.
		string folder = Application.persistentDataPath + "/Settings";
		if(create_folder && !Directory.Exists(folder))
			Directory.CreateDirectory(folder);
		return folder + "/" + namefile;
	}
}

using System;
using System.IO;
using System.Xml.Serialization;

public class StoreResultGame
{
	private const string c_name_file = "result.xml";

	public int number_win_white = 0;
	public int number_win_black = 0;
	public int number_win_user = 0;
	public int number_win_pc = 0;

	//----------------------------------------------------------------------
	public static void Dump()
	{
		StoreResultGame r = new StoreResultGame();
		r.number_win_white = StaticData.number_win_white;
		r.number_win_black = StaticData.number_win_black;
		r.number_win_user = StaticData.number_win_user;
		r.number_win_pc = StaticData.number_win_pc;
		try
		{
			XmlSerializer serializer = new XmlSerializer(typeof(StoreResultGame));
			using(FileStream stream = new FileStream(StoreWayOfSet.GetNameFile(c_name_file, true), FileMode.Create))
			{
				serializer.Serialize(stream, r);
			}
		}
		catch(Exception e)
		{
			StaticData.error_log_game("error save result: " + e.Message);
		}
	}
	//----------------------------------------------------------------------
	// the kept counters, null when there are none
	internal static StoreResultGame Load()
	{
		string namefile = StoreWayOfSet.GetNameFile(c_name_file, false);
		if(!File.Exists(namefile))
			return null;
		try
		{
			XmlSerializer serializer = new XmlSerializer(typeof(StoreResultGame));
			using(FileStream stream = new FileStream(namefile, FileMode.Open))
			{
				return serializer.Deserialize(stream) as StoreResultGame;
			}
		}
		catch(Exception e)
		{
			StaticData.error_log_game("error load result: " + e.Message);
			return null;
		}
	}
}

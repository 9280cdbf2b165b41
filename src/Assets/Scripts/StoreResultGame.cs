/// <summary>
/// Saves and loads the four win counters as result.xml. Dump copies the counters from StaticData
/// into a fresh instance and writes it through StoreWayOfSet.SaveFile, so whatever the file held
/// before is replaced by StaticData's current values. Load reads the file back through
/// StoreWayOfSet.LoadFile and gives null when the file is missing or cannot be read.
/// </summary>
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
		StoreWayOfSet.SaveFile(c_name_file, r);
	}
	//----------------------------------------------------------------------
	// the kept counters, null when there are none
	internal static StoreResultGame Load()
	{
		return StoreWayOfSet.LoadFile<StoreResultGame>(c_name_file);
	}
}

/// <summary>
/// Keeps one shared settings instance and writes it to settings.xml. get_settings creates that
/// instance on first use, and Load replaces it. Dump copies sound, colour, opponent and difficulty
/// from StaticData into the instance and saves all of it, so Mode_game_save and Position_desk are
/// written with whatever values they last held. FullDump first takes those two from
/// StaticData.mode_game and new_position, then calls Dump. Load returns null when nothing is read,
/// yet still leaves a default instance in place. A Dump made before Load, or after a failed Load,
/// therefore writes the default mode and an empty position.
/// </summary>
public class StoreSettingsGame
{
	private const string c_name_file = "settings.xml";

	public bool sound = true;
	public StaticData.COLOR_GAME_FIGURE colour = StaticData.COLOR_GAME_FIGURE.WHITE;
	public StaticData.TYPE_GAME opponent = StaticData.TYPE_GAME.PC;
	public float difficulty = 0.0f;
	public int Mode_game_save = (int)StaticData.MODE_GAME.STANDART;
	public string Position_desk = string.Empty;

	private static StoreSettingsGame settings = null;

	//----------------------------------------------------------------------
	public static StoreSettingsGame get_settings()
	{
		if(settings == null)
			settings = new StoreSettingsGame();
		return settings;
	}
	//----------------------------------------------------------------------
	// sound, colour, opponent and difficulty; the kept game's mode and position stay
	public static void Dump()
	{
		StoreSettingsGame s = get_settings();
		s.sound = StaticData.sound_play;
		s.colour = StaticData.state_color_game;
		s.opponent = StaticData.state_type_game;
		s.difficulty = StaticData.difficulty_game;
		Save(s);
	}
	//----------------------------------------------------------------------
	// also the mode and the start position of the game being started
	public static void FullDump()
	{
		StoreSettingsGame s = get_settings();
		s.Mode_game_save = (int)StaticData.mode_game;
		s.Position_desk = StaticData.new_position;
		Dump();
	}
	//----------------------------------------------------------------------
	// the kept settings from disk, null when there are none
	internal static StoreSettingsGame Load()
	{
		StoreSettingsGame loaded = StoreWayOfSet.LoadFile<StoreSettingsGame>(c_name_file);
		settings = (loaded != null) ? loaded : new StoreSettingsGame();
		return loaded;
	}
	//----------------------------------------------------------------------
	private static void Save(StoreSettingsGame s)
	{
		StoreWayOfSet.SaveFile(c_name_file, s);
	}
}

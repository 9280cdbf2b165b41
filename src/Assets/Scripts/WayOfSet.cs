/*
 * Holds one saved game in the shape XmlSerializer writes: board colour, opponent, the four clock
 * values, two flags, and the moves under Moves as MoveItem elements.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlType("WayOfSet")]
public class WayOfSet
{
	/// <summary>
	/// XmlSerializer runs this constructor first, so any element missing from the file keeps these
	/// defaults.
	/// </summary>
	public WayOfSet()
	{
		colorDesk = StaticData.COLOR_GAME_FIGURE.WHITE;
		typegame = StaticData.TYPE_GAME.PC;
		allowupdateresultgame = true;
		onlyonstepforeundo = false;
		fullset = new List<MoveItem>();
	}

	public StaticData.COLOR_GAME_FIGURE colorDesk;
	public StaticData.TYPE_GAME typegame;

	public int timesecwhite;
	public int timeminwhite;
	public int timesecblack;
	public int timeminblack;

	public bool allowupdateresultgame;
	public bool onlyonstepforeundo;

	[XmlArray("Moves")]
	[XmlArrayItem("MoveItem")]
	public List<MoveItem> fullset;
}

/*
 * Saves a WayOfSet to an XML file and loads it back with XmlSerializer. ItemMoveWay and MoveItem
 * are registered as extra types so that the recorded moves inside it can be written and read. Each
 * ItemMoveWay describes one piece's step: an id, the cell and kind before and after, and two
 * flags. MoveItem groups such steps into a list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;



[XmlType("ItemMoveWay")]
public class ItemMoveWay
{
	/// <summary>
	/// Sets the defaults of id -1 and NONE kinds; XmlSerializer calls this constructor when reading
	/// and then overwrites each value found in the file.
	/// </summary>
	public ItemMoveWay()
	{
		IdFgrs = -1;
		PreviousPos = new Vector2 ();
		NewPos = new Vector2 ();
		PreviousKind = EngineChess.t_kind_figures.NONE;
		NewKind = EngineChess.t_kind_figures.NONE;
		isEnable = true;
		isMoveForEngine = false;
	}

	[XmlElement("IdFgrs")]
	public int IdFgrs {get; set;}

	[XmlElement("PreviousPos")]
	public Vector2 PreviousPos {get; set;}

	[XmlElement("NewPos")]
	public Vector2 NewPos {get; set;}

	[XmlElement("PreviousKind")]
	public EngineChess.t_kind_figures PreviousKind {get; set;}

	[XmlElement("NewKind")]
	public EngineChess.t_kind_figures NewKind {get; set;}

	[XmlElement("Enable")]
	public bool isEnable;

	[XmlElement("MoveForEngine")]
	public bool isMoveForEngine;


}
//--------------------------------------
[XmlType("MoveItem")]
[XmlInclude(typeof(ItemMoveWay))]
public class MoveItem 
{
	public MoveItem()
	{
		fullset = new List<ItemMoveWay>();
	}

	public void AddItem(ItemMoveWay item)
	{
		fullset.Add(item);
	}

	public ItemMoveWay GetItem(int index)
	{
		return fullset[index];
	}

	[XmlArray("Moves")]
	[XmlArrayItem("ItemMove")]
	public List<ItemMoveWay> fullset;

}
//---------------------
public class SerializatorWayOfSet {


	public SerializatorWayOfSet()
	{ }
	
	public static void SaveXml(WayOfSet dataway, string datapath)
	{ 
		// Define the extra types to serialize:
		Type[] extraTypes = {typeof(ItemMoveWay), typeof(MoveItem)};

		XmlSerializer serializer = new XmlSerializer(typeof(WayOfSet), extraTypes);
		
		// FileMode.Create replaces any file already at datapath.
		using(FileStream fs = new FileStream(datapath, FileMode.Create))
		{
			serializer.Serialize(fs, dataway);
		}
	}
	//-------------------------
	public static WayOfSet DeXml(string datapath)
	{
		Type[] extraTypes = {typeof(ItemMoveWay), typeof(MoveItem)};
		
		XmlSerializer serializer = new XmlSerializer(typeof(WayOfSet), extraTypes);
		
		// FileMode.Open throws if no file exists at datapath.
		using(FileStream fs = new FileStream(datapath, FileMode.Open))
		{
			XmlReaderSettings settings = new XmlReaderSettings();
			// A null XmlResolver keeps the reader from resolving external resources that the file
			// refers to.
			settings.XmlResolver = null;
			XmlReader reader = XmlReader.Create(fs, settings);
			
			WayOfSet wayofset = (WayOfSet)serializer.Deserialize(reader);
			reader.Close();
			
			return wayofset;
		}
	}
}

/*
 * Lists, saves, loads and deletes game positions kept as XML files in a Positions folder under the
 * persistent data path. On start, each file is deserialized into a PositionGame and shown as a
 * grid row, whose labels hold the title, the position and the full file path. Clicking a row
 * copies its title and path into the dialog's fields, and Load, Delete and a resave all read those
 * fields. A single yes/no panel confirms both delete and overwrite, and state_dialog records which
 * of the two Yes should run. If Load or Delete is pressed with no file selected, the title sprite
 * blinks through a chain of alpha tweens.
 */
using UnityEngine;

using System;
using System.Collections;
using System.IO;
using System.Xml.Serialization;

public class DialogSaveLoad : MonoBehaviour
{
	/// <summary>
	/// Set just before the yes/no panel is shown and read by ObClickYes to pick the action.
	/// </summary>
	private enum STATE_DIALOG_YES_NO
	{
		NONE,
		DELETE, 
		RESAVE
	}

	/// <summary>
	/// Blink step; each finished tween moves it from ST1 to ST2 to ST3 and then back to NONE.
	/// </summary>
	private enum STATE_BLIMK_SPRITE
	{
		NONE,
		ST1,
		ST2,
		ST3
	}

	/// <summary>
	/// Alpha at the dim point of a blink; each fade lasts alpha_duration_sprite seconds.
	/// </summary>
	private const float alpha_end_sprite = 0.32f;
	private const float alpha_duration_sprite = 0.2f;

	public GameObject panelYesNo;
	public GameObject gridPosition;  
	public GameObject labelLoadDel;
	public GameObject inputName;
	public GameObject stringDialog;
	public GameObject loadTitleSprite;

	/// <summary>
	/// Inactive template that every grid row is cloned from.
	/// </summary>
	private GameObject prefabItemPositionGame;
	private GameObject selecteditempos;
	/// <summary>
	/// Row whose title matched in IsTitlePositionPresent; a resave relabels this row instead of
	/// adding one.
	/// </summary>
	private GameObject find_item_position;

	private string datapath = string.Empty;
	/// <summary>
	/// Path the next save writes: a new GUID path, or the matched row's existing path.
	/// </summary>
	private string new_name_file_position = string.Empty;

	// for delete or load: use this vars
	private string load_title_position = string.Empty;
	/// <summary>
	/// Path taken from the clicked row; while it is empty, File.Exists fails and Load or Delete
	/// blinks instead.
	/// </summary>
	private string load_name_file_position = string.Empty;

	private UILabel uilbloaddel;
	private UIInput uiinputname;
	private UILabel uistringdialog;
	private TweenAlpha uitweenalpha;

	STATE_DIALOG_YES_NO state_dialog = STATE_DIALOG_YES_NO.NONE;
	STATE_BLIMK_SPRITE state_blimk_alpha = STATE_BLIMK_SPRITE.NONE;

	/// <summary>
	/// Static so GetSelfObject can hand this dialog to other scripts; the most recent Awake sets
	/// it.
	/// </summary>
	static private GameObject self_object;

	void Awake () 
	{
		self_object = gameObject;
		prefabItemPositionGame = Instantiate (Resources.Load("prefab/ItemPositionGame")) as GameObject;
		prefabItemPositionGame.name = "ItemPositionGame";
		prefabItemPositionGame.SetActive (false);
		uilbloaddel = labelLoadDel.GetComponent<UILabel> ();
		uiinputname = inputName.GetComponent<UIInput> ();
		uistringdialog = stringDialog.GetComponent<UILabel> ();
		panelYesNo.SetActive (false);

		uitweenalpha = loadTitleSprite.GetComponent<TweenAlpha> ();
		uitweenalpha.enabled = false;
		// Each finished tween calls OnFinishedTweenAlpha, which drives the next blink step.
		EventDelegate.Set (uitweenalpha.onFinished, OnFinishedTweenAlpha);
	}

	void Start () 
	{
		// Set in Start, after Awake, and needed by getListSavedPositionsGame below.
		datapath = Application.persistentDataPath + "/Positions";
		if(!Directory.Exists(datapath))
			Directory.CreateDirectory(datapath);
		getListSavedPositionsGame ();
	}

	public void OnClickSave()
	{
		// On a match this call also sets find_item_position and new_name_file_position, so
		// confirming overwrites that row's file.
		if (IsTitlePositionPresent (uiinputname.value)) {
			state_dialog = STATE_DIALOG_YES_NO.RESAVE;
			uistringdialog.text = "Rewrite \"" + uiinputname.value + "\" ?";
			panelYesNo.SetActive (true);
		} else {
			// GUID file names mean titles never need to be valid file names and two titles never
			// share a file.
			new_name_file_position = datapath + "/" + Guid.NewGuid ().ToString () + ".xml";
			SavePosition (true);
		}
	}
	
	public void OnClickLoad()
	{
		if (File.Exists (load_name_file_position)) {
			XmlSerializer serializer = new XmlSerializer (typeof(PositionGame));
			FileStream stream = new FileStream (load_name_file_position, FileMode.Open);
			PositionGame pos = serializer.Deserialize (stream) as PositionGame;
			stream.Close();
			// The loaded position reaches the next scene through StaticData.
			StaticData.new_position = pos.NewPosition;
			StaticData.log_game("load position game: " + StaticData.new_position);
			StaticData.is_edited_position = false;
			Application.LoadLevel("GameEditPlay");
		} else {
			StartBlimkSpriteLoadPosition();
		}
	}

	public void OnClickDelete()
	{
		if (File.Exists (load_name_file_position)) {
			state_dialog = STATE_DIALOG_YES_NO.DELETE;
			// The prompt shows the selected title, not the file path.
			uistringdialog.text = "Delete \"" + uilbloaddel.text + "\" ?";
			panelYesNo.SetActive (true);
		} else {
			StartBlimkSpriteLoadPosition();
		}
	}

	public void OnClickEdit()
	{
		StaticData.is_edited_position = false;
		Application.LoadLevel("GameEditPlay");
	}

	public void ObClickYes()
	{
		switch (state_dialog) {
		case STATE_DIALOG_YES_NO.DELETE:
			// Clearing the selection afterwards makes a second Delete press fail File.Exists and
			// blink.
			File.Delete(load_name_file_position);
			DeleteItemFromList();
			load_name_file_position = string.Empty;
			load_title_position = string.Empty;
			uilbloaddel.text = string.Empty;
			selecteditempos = null;
			break;
		case STATE_DIALOG_YES_NO.RESAVE:
			// SavePosition(false) recreates the file at the same path and relabels the existing
			// row.
			File.Delete(new_name_file_position);
			SavePosition(false);
			break;
		default:
			break;
		}
		panelYesNo.SetActive(false);
	}

	public void OnClickNo()
	{
		panelYesNo.SetActive (false);
	}


	void getListSavedPositionsGame()
	{
		if(Directory.Exists(datapath))
		{
			DirectoryInfo dirinfo = new DirectoryInfo(datapath);
			FileInfo[] filepos = dirinfo.GetFiles("*.xml");
			
			foreach (FileInfo fi in filepos) {
				GameObject newitem = GetNewItemPositionGame();
				XmlSerializer serializer = new XmlSerializer (typeof(PositionGame));
				FileStream stream = new FileStream (fi.FullName, FileMode.Open);
				PositionGame pos = serializer.Deserialize (stream) as PositionGame;
				stream.Close();
				// Labels are found by child name; passing true also fills children that are
				// inactive.
				Transform[] widgets = newitem.transform.GetComponentsInChildren<Transform>(true);
				foreach (Transform widget in widgets) {
					UILabel lbl = widget.gameObject.GetComponent<UILabel>();
					if(lbl != null)
					{
						if(widget.gameObject.name == "TitleFile")
							lbl.text = pos.NamePosition;
						else if(widget.gameObject.name == "PosGame")
							lbl.text = pos.NewPosition;
						else if(widget.gameObject.name == "NameFile")
							lbl.text = fi.FullName;
					}
				}
				newitem.name = pos.NamePosition;
				// One coroutine is started per file, and each one repositions the grid.
				StartCoroutine(UpdateGridPos());
			}
		}
	}

	IEnumerator UpdateGridPos()
	{
		// Repositioning waits until the end of the frame, after this frame's row additions and
		// removals.
		yield return new WaitForEndOfFrame();
		if(gridPosition != null)
		{
			UIGrid grid = gridPosition.GetComponent<UIGrid>();
			grid.Reposition();
		}
	}

	/// <summary>
	/// With is_new_item true a row is added; with false the row found by IsTitlePositionPresent is
	/// reused.
	/// </summary>
	void SavePosition(bool is_new_item)
	{
		GameObject item_save = null;

		PositionGame position = new PositionGame();
		position.NewPosition = StaticData.new_position;
		position.NamePosition = uiinputname.value;
		StaticData.log_game("save position: " + position.NewPosition + " " + position.NamePosition);
		
		XmlSerializer serializer = new XmlSerializer (typeof(PositionGame));
		FileStream stream = new FileStream (new_name_file_position, FileMode.Create);
		serializer.Serialize (stream, position);
		stream.Close();

		if (is_new_item)
			item_save = GetNewItemPositionGame ();
		else
			item_save = find_item_position;

		Transform[] widgets = item_save.transform.GetComponentsInChildren<Transform>(true);
		foreach (Transform widget in widgets) {
			UILabel lbl = widget.gameObject.GetComponent<UILabel>();
			if(lbl != null)
			{
				if(widget.gameObject.name == "TitleFile")
					lbl.text = uiinputname.value;
				else if(widget.gameObject.name == "PosGame")
					lbl.text = StaticData.new_position;
				else if(widget.gameObject.name == "NameFile")
					lbl.text = new_name_file_position;
			}
		}

		item_save.name = position.NamePosition;
		StartCoroutine(UpdateGridPos());
	}

	static public GameObject GetSelfObject()
	{
		return self_object;
	}
	
	/// <summary>
	/// Copies the row's title into the delete label and the name input, and its path into
	/// load_name_file_position, so Load, Delete and a following Save all act on this row.
	/// </summary>
	public void UpdateClickItemPositionGame(GameObject itemposition)
	{
		selecteditempos = itemposition;
		Transform[] widgets = itemposition.transform.GetComponentsInChildren<Transform>(true);
		foreach (Transform widget in widgets) {
			UILabel lbl = widget.gameObject.GetComponent<UILabel>();
			if(lbl != null)
			{
				if(widget.gameObject.name == "TitleFile")
				{
					load_title_position = lbl.text;
					uilbloaddel.text = lbl.text;
					uiinputname.value = lbl.text;
				}
				else if(widget.gameObject.name == "NameFile")
				{
					load_name_file_position = lbl.text;
				}
			}
		}
	}

	void DeleteItemFromList()
	{
		// Searches the whole subtree under the grid for the selected row object.
		Transform[] widgets = gridPosition.transform.GetComponentsInChildren<Transform>(true);
		foreach (Transform widget in widgets) {
			if(widget.gameObject == selecteditempos)
			{
				NGUITools.Destroy(widget.gameObject);
				break;
			}
		}
		StartCoroutine(UpdateGridPos());
	}

	/// <summary>
	/// Stops at the first TitleFile label whose text equals the title exactly. On no match it
	/// returns false and leaves find_item_position and new_name_file_position unchanged.
	/// </summary>
	bool IsTitlePositionPresent(string new_title_pos)
	{
		bool is_present = false;
		bool is_search = true;
		Transform[] widgets = gridPosition.transform.GetComponentsInChildren<Transform>(true);
		foreach (Transform widget in widgets) {
			if(widget.gameObject.name == "TitleFile")
			{
				UILabel lbl = widget.gameObject.GetComponent<UILabel>();
				if(lbl != null)
				{
					if(lbl.text == new_title_pos)
					{
						// A TitleFile label's parent is taken as the row.
						find_item_position = widget.gameObject.transform.parent.gameObject;
						is_present = true;
						is_search = false;
						Transform[] widgets2 = widget.gameObject.transform.parent.GetComponentsInChildren<Transform>(true);
						foreach (Transform widget2 in widgets2) {
							if(widget2.gameObject.name == "NameFile")
							{
								lbl = widget2.gameObject.GetComponent<UILabel>();
								new_name_file_position = lbl.text;
								break;
							}
						}
						break;
					}
				}
			}
			if(is_search == false)
				break;
		}
		return is_present;
	}

	void DeleteAllItemsPosition()
	{
		// Children are destroyed from the last index down to the first.
		int children = gridPosition.transform.childCount;
		for (int i = children - 1; i >= 0; --i) {
			Destroy(gridPosition.transform.GetChild(i).gameObject);
		}
	}

	private GameObject GetNewItemPositionGame()
	{
		// The template is active only while it is cloned, so the clone starts active but the
		// template stays hidden.
		prefabItemPositionGame.SetActive (true);
		GameObject newitem = NGUITools.AddChild (gridPosition, prefabItemPositionGame);
		prefabItemPositionGame.SetActive (false);
		
		// The click handler is added by type name and must then call AttachNotify.
		newitem.AddComponent ("SelectItemPositioGame");
		SelectItemPositioGame select = newitem.GetComponent<SelectItemPositioGame>();
		select.AttachNotify ();
		return newitem;
	}

	/// <summary>
	/// Trace: StartBlimkSpriteLoadPosition fades 1 to 0.32 and sets ST1; then ST1 fades 0.32 to 1,
	/// ST2 fades 1 to 0.32, and ST3 fades 0.32 to 1 and sets NONE. The next finish hits default, so
	/// a blink is two dips.
	/// </summary>
	private void OnFinishedTweenAlpha()
	{
		switch (state_blimk_alpha) {
		case STATE_BLIMK_SPRITE.ST1:
			uitweenalpha.from = alpha_end_sprite; 
			uitweenalpha.to = 1.0f;
			uitweenalpha.enabled = true;
			TweenAlpha.Begin (this.loadTitleSprite, alpha_duration_sprite, 1.0f);
			state_blimk_alpha = STATE_BLIMK_SPRITE.ST2;
			break;
		case STATE_BLIMK_SPRITE.ST2:
			uitweenalpha.from = 1.0f; 
			uitweenalpha.to = alpha_end_sprite;
			uitweenalpha.enabled = true;
			TweenAlpha.Begin (this.loadTitleSprite, alpha_duration_sprite, alpha_end_sprite);
			state_blimk_alpha = STATE_BLIMK_SPRITE.ST3;
			break;
		case STATE_BLIMK_SPRITE.ST3:
			uitweenalpha.from = alpha_end_sprite; 
			uitweenalpha.to = 1.0f;
			uitweenalpha.enabled = true;
			TweenAlpha.Begin (this.loadTitleSprite, alpha_duration_sprite, 1.0f);
			state_blimk_alpha = STATE_BLIMK_SPRITE.NONE;
			break;
		default:
			break;
		}
	}

	private void StartBlimkSpriteLoadPosition()
	{
		// Starts the first fade down and arms ST1 for the callback chain.
		uitweenalpha.from = 1.0f; 
		uitweenalpha.to = alpha_end_sprite;
		uitweenalpha.enabled = true;
		TweenAlpha.Begin (this.loadTitleSprite, alpha_duration_sprite, alpha_end_sprite);
		state_blimk_alpha = STATE_BLIMK_SPRITE.ST1;
	}
}

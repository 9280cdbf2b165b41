// The host's GameEditPlay scene: the position editor, its trays and the save/load dialog.
using UnityEngine;
using static EngineChess;
using static StaticData;

public static partial class Scenes
{
	/// <summary>
	/// These are parallel arrays: each kind pairs with the name at the same index, which becomes
	/// the suffix of the tray figure's object name, as in "WhiteKing". Both must keep the same
	/// length and order.
	/// </summary>
	static readonly t_kind_figures[] tray_kinds = { t_kind_figures.KING, t_kind_figures.FERZE, t_kind_figures.ROOK, t_kind_figures.BISHOP, t_kind_figures.HORSE };
	static readonly string[] tray_names = { "King", "Queen", "Rook", "Bishop", "Knight" };

	/// <summary>
	/// These are made through EngineHost.CreateAsset instead of under a scene root, and are
	/// registered under resource paths.
	/// </summary>
	static void RegisterEditPrefabs()
	{
		// the pawns PoleEdit gives back to a tray
		EngineHost.RegisterResource("prefab/fig61", EditFigure("fig61", null, COLOR_GAME_FIGURE.WHITE, t_kind_figures.PAWN, true));
		EngineHost.RegisterResource("prefab/fig62", EditFigure("fig62", null, COLOR_GAME_FIGURE.BLACK, t_kind_figures.PAWN, true));

		// a line of the saved positions' list
		GameObject item = EngineHost.CreateAsset("ItemPositionGame");
		Collider(item, 700, 70);
		item.AddComponent<UIButton>();
		Label("TitleFile", item, -200, 0, "");
		Label("PosGame", item, 100, 0, "");
		// NameFile starts inactive, so Find and show do not see it.
		Label("NameFile", item, 0, 0, "").gameObject.SetActive(false);
		EngineHost.RegisterResource("prefab/ItemPositionGame", item);
	}

	// a figure of the editor: collider, button, tween, PositionEditFig, drag and drop
	static GameObject EditFigure(string name, GameObject parent, COLOR_GAME_FIGURE color, t_kind_figures kind, bool asset = false)
	{
		// With asset set, the figure comes from CreateAsset with no parent; otherwise it is a
		// scene object at the origin of parent.
		GameObject go = asset ? EngineHost.CreateAsset(name) : Obj(name, parent, 0, 0);
		bool castling = kind == t_kind_figures.OO || kind == t_kind_figures.OOO;
		Collider(go, castling ? 40 : 100, castling ? 40 : 100);	// a castling token on the board keeps to the corner
		go.AddComponent<UIButton>();
		// The position tween is added disabled, so it does not run until something enables it.
		go.AddComponent<TweenPosition>().enabled = false;
		PositionEditFig pe = go.AddComponent<PositionEditFig>();
		pe.color_figure = color;
		pe.kind_figure = kind;
		// EditFigsDragDrop is added after PositionEditFig, which it fetches with GetComponent when
		// a drag ends.
		go.AddComponent<EditFigsDragDrop>();
		return go;
	}

	// a tray: scroll view and grid; K Q R B N, 8 pawns (extra pieces are copies), the castling tokens' back slots
	static GameObject Tray(string side, GameObject parent, float y, COLOR_GAME_FIGURE color, out GameObject grid, out GameObject oo_back, out GameObject ooo_back)
	{
		// Object names are built from side and colour: side "Top" gives TopDragScrollFigs >
		// TopScrollView > TopGrid, holding figures such as BlackQueen, BlackPawn1 to BlackPawn8
		// and CastlingBlackOO.
		string c = color == COLOR_GAME_FIGURE.WHITE ? "White" : "Black";
		GameObject drag = Obj(side + "DragScrollFigs", parent, 0, 0);
		GameObject scroll = Obj(side + "ScrollView", drag, 0, 0);
		scroll.AddComponent<UIScrollView>();
		grid = Obj(side + "Grid", scroll, 50, y);
		UIGrid g = grid.AddComponent<UIGrid>();
		g.cellWidth = 100;
		g.cellHeight = 100;
		// Cells are 100 units wide and 8 to a line: the 5 pieces, 8 pawns and 2 back slots make 15
		// cells, a line of 8 and a line of 7.
		g.maxPerLine = 8;
		for(int i = 0; i < tray_kinds.Length; i++)
			EditFigure(c + tray_names[i], grid, color, tray_kinds[i]);
		for(int i = 1; i <= 8; i++)
			EditFigure(c + "Pawn" + i, grid, color, t_kind_figures.PAWN);
		// Each castling token sits inside its own back slot, so Reposition places the slot and the
		// token moves with it; EditFigsDragDrop returns a dropped token to this slot, not to the
		// grid.
		oo_back = Obj("OO" + c + "Back", grid, 0, 0);
		EditFigure("Castling" + c + "OO", oo_back, color, t_kind_figures.OO);
		ooo_back = Obj("OOO" + c + "Back", grid, 0, 0);
		EditFigure("Castling" + c + "OOO", ooo_back, color, t_kind_figures.OOO);
		g.Reposition();
		// The outermost object is returned; the grid and back slots go out through the out
		// parameters for PoleEdit.
		return drag;
	}

	//----------------------------------------------------------------------
	static void GameEditPlay()
	{
		GameObject root = Obj("UI Root", null, 0, 0);
		root.AddComponent<UIRoot>();
		GameObject border = Obj("PanelBorder", root, 400, 640);
		// The border covers the 800 by 1280 layout from its centre at (400, 640); its collider
		// starts disabled.
		Collider(border, 800, 1280).enabled = false;

		// the trays above the board: black (rows y 1150, 1050), white (950, 850)
		GameObject top_grid, bottom_grid, oo_b, ooo_b, oo_w, ooo_w;
		GameObject top = Tray("Top", root, 1150, COLOR_GAME_FIGURE.BLACK, out top_grid, out oo_b, out ooo_b);
		GameObject bottom = Tray("Bottom", root, 950, COLOR_GAME_FIGURE.WHITE, out bottom_grid, out oo_w, out ooo_w);

		// the board: PoleEdit; a drop on it lands on its collider
		GameObject desk = Sprite("Desk", root, 0, 0, "pole");
		// The board spans 0 to 800 from the desk's origin, matching cornerdesk1 and cornerdesk2,
		// so the collider's centre is moved to (400, 400).
		Collider(desk, 800, 800).center = new Vector3(400, 400, 0);
		PoleEdit pole = desk.AddComponent<PoleEdit>();
		pole.cornerdesk1 = Obj("cornerdesk1", desk, 0, 0);
		pole.cornerdesk2 = Obj("cornerdesk2", desk, 800, 800);
		pole.selectFig1 = Sprite("SelectFig1", desk, 0, 0, "select", false);
		pole.selectFig2 = Sprite("SelectFig2", desk, 0, 0, "select", false);
		pole.topDragScrollFigs = top;
		pole.bottomDragScrollFigs = bottom;
		pole.topGrid = top_grid;
		pole.bottomGrid = bottom_grid;
		pole.oo_b_back = oo_b;
		pole.ooo_b_back = ooo_b;
		pole.oo_w_back = oo_w;
		pole.ooo_w_back = ooo_w;
		pole.panelBorder = border;
		pole.rootDragDropFigs = Obj("RootDragDrop", root, 0, 0);	// a dragged figure's parent: the board's origin

		// the editor's buttons
		Button("BtnPlayPosition", root, 150, 1240, pole, "ClickBtnPlayPosition");
		Button("BtnSaveLoad", root, 400, 1240, pole, "ClickBtnSaveLoad");
		Button("BtnEditMenu", root, 650, 1240, pole, "ClickBtnMainMenu");

		// the save/load dialog over the editor
		GameObject dialog = Obj("PanelSaveLoad", root, 0, 0, false);
		Collider(Obj("SaveLoadShade", dialog, 400, 640), 800, 1280);
		DialogSaveLoad d = dialog.AddComponent<DialogSaveLoad>();
		d.loadTitleSprite = Sprite("LoadTitleSprite", dialog, 400, 1220, "title_load");
		d.loadTitleSprite.AddComponent<TweenAlpha>().enabled = false;
		d.labelLoadDel = Label("LblLoadDel", dialog, 400, 1140, "").gameObject;
		d.inputName = Obj("InputName", dialog, 400, 1060);
		Collider(d.inputName, 600, 70);
		d.inputName.AddComponent<UIInput>();
		GameObject list = Obj("GridPositions", dialog, 400, 960);
		UIGrid lg = list.AddComponent<UIGrid>();
		lg.cellHeight = 80;
		lg.maxPerLine = 1;
		d.gridPosition = list;
		Button("BtnSave", dialog, 100, 150, d, "OnClickSave");
		Button("BtnLoad", dialog, 300, 150, d, "OnClickLoad");
		Button("BtnDelete", dialog, 500, 150, d, "OnClickDelete");
		Button("BtnDialogEdit", dialog, 700, 150, d, "OnClickEdit");
		// The yes/no panel is nested in the dialog and also starts inactive, so it can only show
		// while the dialog is active.
		GameObject yesno = Obj("PanelSaveLoadYesNo", dialog, 0, 0, false);
		Collider(Obj("YesNoShade", yesno, 400, 640), 800, 1280);
		d.stringDialog = Label("LblDialog", yesno, 400, 700, "").gameObject;
		Button("BtnDialogYes", yesno, 250, 550, d, "ObClickYes");
		Button("BtnDialogNo", yesno, 550, 550, d, "OnClickNo");
		d.panelYesNo = yesno;
		pole.dialogSaveLoad = dialog;
	}
}

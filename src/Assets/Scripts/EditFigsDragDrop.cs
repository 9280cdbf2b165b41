using UnityEngine;

//----------------------------------------------------------------------
public class EditFigsDragDrop : UIDragDropItem {
	//----------------------------------------------------------------------
	[SerializeField]
	bool is_new_figure = false;	// a copy off a tray, not yet in PoleEdit's arrays

	//----------------------------------------------------------------------
	// a copy made by PoleEdit (cloneOnDrag still on) is a new figure
	public void StartDD()
	{
		is_new_figure = cloneOnDrag;
		cloneOnDrag = false;
	}
	//----------------------------------------------------------------------
	public void OnDragDropStartDD()
	{
		OnDragDropStart();
	}
	//----------------------------------------------------------------------
	public void OnDragDropReleaseDD(GameObject surface)
	{
		OnDragDropRelease(surface);
	}
	//----------------------------------------------------------------------
	// cloneOnDrag: the copy (made with the flag on) is dragged, the tray keeps this figure
	protected override void StartDragging()
	{
		is_new_figure = cloneOnDrag;
		base.StartDragging();
		if (is_new_figure) {
			is_new_figure = false;
			GetComponent<PositionEditFig>().mustDeletePawn = false;
		}
	}
	//----------------------------------------------------------------------
	protected override void OnDragDropStart()
	{
		base.OnDragDropStart();
		PoleEdit.HideSelectFig1();
		PoleEdit.HideSelectFig2();
		transform.parent = PoleEdit.GetRootDragDrop().transform;
		NGUITools.BringForward(gameObject);
	}
	//----------------------------------------------------------------------
	// on a free cell of the board the figure stands there, else it goes back to its tray
	protected override void OnDragDropRelease(GameObject surface)
	{
		base.OnDragDropRelease(surface);
		PoleEdit pole = PoleEdit.GetSelfObject().GetComponent<PoleEdit>();
		PositionEditFig fig = GetComponent<PositionEditFig>();
		GameObject grid = (fig.color_figure == StaticData.COLOR_GAME_FIGURE.WHITE) ? pole.bottomGrid : pole.topGrid;
		bool castling = (fig.kind_figure == EngineChess.t_kind_figures.OO || fig.kind_figure == EngineChess.t_kind_figures.OOO);
		bool on_desk = (surface != null && (surface == pole.gameObject || surface.transform.parent == pole.transform));

		transform.parent = pole.transform;
		fig.SetXDesk(-1);	// not to be found on its old cell
		Vector2 cell = fig.ScreenPosToXYDeskPos();
		if (fig.kind_figure == EngineChess.t_kind_figures.PAWN && (cell.y == 0 || cell.y == 7)) {
			cell = GetFreeXYCellDesk(cell);
		}

		if (on_desk && (castling || pole.GetFigureForYXPosDesk(cell) == null)) {
			if (castling) {
				// castling tokens keep to the board's corner by their rook
				Vector3 c1 = pole.cornerdesk1.transform.localPosition;
				Vector3 c2 = pole.cornerdesk2.transform.localPosition;
				transform.localPosition = new Vector3((fig.kind_figure == EngineChess.t_kind_figures.OO) ? c2.x - 20 : c1.x + 20,
					(fig.color_figure == StaticData.COLOR_GAME_FIGURE.WHITE) ? c1.y + 20 : c2.y - 20, 0);
			} else {
				fig.SetXYPosGrid((int)cell.x, (int)cell.y);
			}
			if (is_new_figure) {
				pole.AddNewFigureToArray(gameObject);
			}
			if (fig.mustDeletePawn) {
				pole.DeletePawnFromArray(gameObject);
			}
		} else if (is_new_figure) {
			// the tray has this figure still
			NGUITools.Destroy(gameObject);
		} else if (castling) {
			transform.parent = GetBackCastling(pole, fig).transform;
			transform.localPosition = Vector3.zero;
		} else {
			transform.parent = grid.transform;
			pole.UpdateArrayFigsForBack(gameObject);
		}
		is_new_figure = false;
		fig.mustDeletePawn = false;
		grid.GetComponent<UIGrid>().Reposition();
	}
	//----------------------------------------------------------------------
	GameObject GetBackCastling(PoleEdit pole, PositionEditFig fig)
	{
		if (fig.color_figure == StaticData.COLOR_GAME_FIGURE.WHITE) {
			return (fig.kind_figure == EngineChess.t_kind_figures.OO) ? pole.oo_w_back : pole.ooo_w_back;
		}
		return (fig.kind_figure == EngineChess.t_kind_figures.OO) ? pole.oo_b_back : pole.ooo_b_back;
	}
	//----------------------------------------------------------------------
	// a free cell for a pawn: the nearest rank from 2 to 7, then the nearest column
	public Vector2 GetFreeXYCellDesk(Vector2 pos)
	{
		PoleEdit pole = PoleEdit.GetSelfObject().GetComponent<PoleEdit>();
		int y0 = (pos.y < 1) ? 1 : ((pos.y > 6) ? 6 : (int)pos.y);
		for (int dy = 0; dy < 6; dy++) {
			for (int dx = 0; dx < 16; dx++) {
				Vector2 cell = new Vector2(pos.x + ((dx % 2 == 0) ? dx / 2 : -(dx + 1) / 2), (y0 < 4) ? y0 + dy : y0 - dy);
				if (cell.x >= 0 && cell.x <= 7 && pole.GetFigureForYXPosDesk(cell) == null) {
					return cell;
				}
			}
		}
		return pos;
	}
}

/*
 * Keeps a chess piece on a board-editing screen in step with the board grid: it turns cell indices
 * into local positions, snaps or animates itself there, and reads its position back as a cell. The
 * cell-to-position rule is the index times PoleEdit.GetSizeCell() plus PoleEdit.GetPointCorner0(),
 * and the reverse rounds and then clamps or range-checks to 0..7. Awake wires the TweenPosition
 * and UIButton events, so both components must sit on the same object. Presses alternate between
 * two states; on the first, a piece parked on a top or bottom grid is cloned through PoleEdit and
 * a highlight may be shown, and each finished move hides both highlights.
 */
using UnityEngine;

//----------------------------------------------------------------------
public class PositionEditFig : MonoBehaviour {
	//----------------------------------------------------------------------
	public enum t_state_press { 
		NONE,
		FIRST,
		SECOND
	}

	/// <summary>
	/// Length of the move animation, used by both SetTweenXYPosGrid and SetTweenXYScreen.
	/// </summary>
	const float    c_duration_tween_pos = 0.2f;
	public bool    mustDeletePawn = false;
	public StaticData.COLOR_GAME_FIGURE  color_figure;
    /// <summary>
    /// PAWN turns on the back-rank cell check in ScreenPosToXYDeskPos, and OO or OOO skip the
    /// selection highlight in OnPressButton.
    /// </summary>
    public EngineChess.t_kind_figures    kind_figure = EngineChess.t_kind_figures.PAWN; // сюда запишется значение только при рождении!!!
	/// <summary>
	/// Cell indices are written by SetXYPosGrid and SetTweenXYPosGrid; SetTweenXYScreen resets both
	/// to 0 even though the piece is then off-grid.
	/// </summary>
	public int     current_x_desk = 0;
	public int     current_y_desk = 0;
	/// <summary>
	/// Each OnPressButton call toggles this value, so the clone and highlight work in the FIRST
	/// branch runs only on every other call, starting with the first.
	/// </summary>
	t_state_press  state_press = t_state_press.FIRST;
	
	void Awake()
		{
        // Handlers are attached in Awake so they exist before any tween or press can fire.
        InitSelfEvent();
		}
	//----------------------------------------------------------------------
	void Start() {
	}
	//----------------------------------------------------------------------
	void Update() {
	}
	//----------------------------------------------------------------------
	public void InitSelfEvent() {
		// перевод по позиции
		TweenPosition tpos = GetComponent<TweenPosition> ();
		// EventDelegate.Set replaces the list's contents, so calling InitSelfEvent again does not
		// stack duplicate handlers.
		EventDelegate.Set(tpos.onFinished, OnFinishedTweenPosition);
		
		UIButton btn = GetComponent<UIButton> ();
		EventDelegate.Set (btn.onClick, OnClickButton);
		EventDelegate.Set (btn.onPress, OnPressButton);
	}
	//---------------------------------------------------------------------- 
    public void SetXYPosGrid(int x, int y) {
        Vector3 p;
        p = new Vector3();

        current_x_desk = x;
        current_y_desk = y;
        // Example: with cell size 60 and corner x of -210, column 3 gives 3 * 60 - 210 = -30.
        p.x = current_x_desk * PoleEdit.GetSizeCell() + PoleEdit.GetPointCorner0().x;
        p.y = current_y_desk * PoleEdit.GetSizeCell() + PoleEdit.GetPointCorner0().y;
        p.z = 0;

        gameObject.transform.localPosition = p;
    }
	//---------------------------------------------------------------------- 
    public Vector2 ScreenPosToXYDeskPos() {
        int  col, row;

        {
            // Reverse of the SetXYPosGrid formula: with cell size 60 and corner -210, x = -25
            // gives 185 / 60 = 3.08, rounded to 3; results outside the board are clamped to 0 or
            // 7.
            col = (int)Mathf.Round((gameObject.transform.localPosition.x - PoleEdit.GetPointCorner0().x) / PoleEdit.GetSizeCell());

            if (col < 0)
            {
                col = 0;
            }
            else if (col > 7)
            {
                col = 7;
            }
        }

        {
            row = (int)Mathf.Round((gameObject.transform.localPosition.y - PoleEdit.GetPointCorner0().y) / PoleEdit.GetSizeCell());

            if (row < 0)
            {
                row = 0;
            }
            else if (row > 7)
            {
                row = 7;
            }
        }

        // Если белый пешка ... то необходимо проверить, а не занят ли этот столбец! (если белый пешка, а идет такое условие, значит гдето на 8 горизонтале есть черная пешка!)
        if (kind_figure == EngineChess.t_kind_figures.PAWN)
        {
            Vector2 new_col_row;

            new_col_row = new Vector2(col, row);
        
            // Only used for pawns on a back rank, but then EditFigsDragDrop must be on the same
            // object.
            EditFigsDragDrop  tmp_edit_figs_drag_drop = gameObject.GetComponent<EditFigsDragDrop>();

            switch (color_figure)
            {
                case StaticData.COLOR_GAME_FIGURE.WHITE:
                    // A white pawn landing on row 0, or a black pawn on row 7, takes whatever cell
                    // GetFreeXYCellDesk returns; any other row, colour or kind keeps the clamped
                    // cell.
                    if (row == 0)
                        new_col_row = tmp_edit_figs_drag_drop.GetFreeXYCellDesk(new_col_row);
                    break;

                case StaticData.COLOR_GAME_FIGURE.BLACK:
                    if (row == 7)
                        new_col_row = tmp_edit_figs_drag_drop.GetFreeXYCellDesk(new_col_row);
                    break;
            }

            // The Vector2 components are floats, so they are cast back to int before being
            // returned as a new Vector2.
            col = (int)new_col_row.x;
            row = (int)new_col_row.y;
        }

		return new Vector2(col, row);
	}
	//----------------------------------------------------------------------
	public bool IsFigureUnderDesk () {
        // Uses the same rounding as ScreenPosToXYDeskPos but without clamping: a ratio of 7.4
        // rounds to 7 and counts as on the board, while 7.6 rounds to 8 and makes the result
        // false.
        bool  valid_position = true;

        {
            int col = (int)Mathf.Round((gameObject.transform.localPosition.x - PoleEdit.GetPointCorner0().x) / PoleEdit.GetSizeCell());

            if (col < 0)
            {
                valid_position = false;
            }
            else if (col > 7)
            {
                valid_position = false;
            }
        }

        {
            int row = (int)Mathf.Round((gameObject.transform.localPosition.y - PoleEdit.GetPointCorner0().y) / PoleEdit.GetSizeCell());

            if (row < 0)
            {
                valid_position = false;
            }
            else if (row > 7)
            {
                valid_position = false;
            }
        }

        return valid_position;
	}
	//---------------------------------------------------------------------- 
    public void SetTweenXYPosGrid(int x, int y)
    {
        Vector3 p;
        p = new Vector3();

        // The indices change at once, before the animation has run, so GetXDesk and GetYDesk
        // already report the target cell.
        current_x_desk = x;
        current_y_desk = y;
        p.x = current_x_desk * PoleEdit.GetSizeCell() + PoleEdit.GetPointCorner0().x;
        p.y = current_y_desk * PoleEdit.GetSizeCell() + PoleEdit.GetPointCorner0().y;
        p.z = 0;

        TweenPosition tp = GetComponent<TweenPosition>();
        tp.enabled = true;
        tp.from = gameObject.transform.localPosition;
        tp.to = p;

        // поставить на передний план
		NGUITools.BringForward (this.gameObject);

        // Play the animation in the forward direction.
		TweenPosition.Begin(this.gameObject, c_duration_tween_pos, p);
    }
	//---------------------------------------------------------------------- 
	public void SetTweenXYScreen(Vector3 pos)
	{
        Vector3 p;
        p = new Vector3();

        // The target is a raw local position, not a cell, so no grid indices apply; z is forced to
        // 0 as on the board.
        current_x_desk = 0;
        current_y_desk = 0;
		p.x = pos.x;
		p.y = pos.y;
        p.z = 0;

        TweenPosition tp = GetComponent<TweenPosition>();
        tp.enabled = true;
        tp.from = gameObject.transform.localPosition;
        tp.to = p;

        // поставить на передний план
		NGUITools.BringForward (this.gameObject);

        // Play the animation in the forward direction.
		TweenPosition.Begin(this.gameObject, c_duration_tween_pos, p);
	}

	//---------------------------------------------------------------------- 
	public void OnFinishedTweenPosition() {
		// Any finished move, onto a cell or to a screen position, clears both selection
		// highlights.
		PoleEdit.HideSelectFig1 ();
		PoleEdit.HideSelectFig2 ();
	}
	//---------------------------------------------------------------------- 
	public void OnClickButton() 
	{
	}
	//---------------------------------------------------------------------- 
	public void OnPressButton() 
	{
        // Every press, in either state, marks the position as edited.
        StaticData.is_edited_position = true;
		
		switch (state_press) 
			{
		case t_state_press.FIRST:
      		state_press = t_state_press.SECOND;
  
			// Если фигура припаркована с одной из шкал фигур, то необходимо её склонировать
			// и на шкале поставить на место исходной фигуры - проверка что они не равны между собой
			if ( (gameObject.transform.parent == PoleEdit.GetBottomGrid().transform) || (gameObject.transform.parent == PoleEdit.GetTopGrid().transform) )
				{
				// The clone is made only when the PoleEdit object actually carries a PoleEdit
				// component.
				GameObject gameObject_pole_edit = PoleEdit.GetSelfObject();
				PoleEdit pole_edit = gameObject_pole_edit.GetComponent<PoleEdit>();

				if( pole_edit != null )
					pole_edit.ToCloneFigure(this.gameObject);
				}
				
			// поставить на передний план
			NGUITools.BringForward (this.gameObject);

            // Castling entries OO and OOO only hide highlight 1, while other pieces show it only
            // if they are direct children of the PoleEdit object and IsFigureUnderDesk says they
            // lie within 0..7.
            switch (kind_figure)
            {
                case EngineChess.t_kind_figures.OO:
                case EngineChess.t_kind_figures.OOO:
				    PoleEdit.HideSelectFig1 ();
                    break;

                default:
                    if (PoleEdit.GetSelfObject().transform == this.gameObject.transform.parent)
                    {
                        if (IsFigureUnderDesk())
                        {
                            PoleEdit.ShowSelectFig1(this.gameObject);
                        }
                    }
                    break;
            }
			break;
			
		case t_state_press.SECOND:
      		state_press = t_state_press.FIRST;
			break;
			}			
	}
	//---------------------------------------------------------------------- 
	public void GoToScrollView() 
	{
		switch (color_figure) 
			{
		case StaticData.COLOR_GAME_FIGURE.BLACK:
			break;
		case StaticData.COLOR_GAME_FIGURE.WHITE:
			break;
			}
	}
	//---------------------------------------------------------------------- 
	public void DisableOppositeScroll() 
	{
		switch (color_figure) 
			{
		case StaticData.COLOR_GAME_FIGURE.BLACK:
			break;
		case StaticData.COLOR_GAME_FIGURE.WHITE:
			break;
			}
	}
	//---------------------------------------------------------------------- 
	public void EnableOppositeScroll() 
	{
		switch (color_figure) 
			{
		case StaticData.COLOR_GAME_FIGURE.BLACK:
			break;
		case StaticData.COLOR_GAME_FIGURE.WHITE:
			break;
			}
	}	
	//---------------------------------------------------------------------- 
	public int GetXDesk()
    {
		return current_x_desk;
    }
	//---------------------------------------------------------------------- 
	public int GetYDesk()
	{
		return current_y_desk;
	}
	//---------------------------------------------------------------------- 
	public void SetXDesk(int x)
	{
		current_x_desk = x;
	}
	//---------------------------------------------------------------------- 
	public void SetYDesk(int y)
	{
		current_y_desk = y;
	}
}

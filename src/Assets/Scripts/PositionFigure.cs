/*
 * Drives one chess piece on an 8x8 board: it converts the piece's local position to board cells
 * and back, builds a move string from square names, asks EngineChess whether the move is legal and
 * animates the piece into place. A drop ends in TryMoveFigure, which picks a t_statefigure value
 * and starts a position tween. OnFinishedTweenPosition later reads that state to record the move,
 * remove a captured piece, castle or open the promotion panel, and then resets the state to NONE.
 * Two cell pairs are kept: x_desk/y_desk is the square the piece last settled on, and
 * current_x_desk/current_y_desk is the square being tweened to, which is copied back when a tween
 * finishes. The cell size and first-cell centre must be set, by Start or SetInfoDesk, before any
 * conversion.
 */
using UnityEngine;
using System.Text;

public class PositionFigure : MonoBehaviour {

	/// <summary>
	/// Length in seconds of every position tween started by SetTweenXYPosGrid.
	/// </summary>
	private const float c_duration_tween_pos = 0.2f;
	/// <summary>
	/// Length in seconds of the fade in and fade out of the promotion panel.
	/// </summary>
	private const float c_duration_tween_alfa_panel_select_fgrs = 0.3f;


	/// <summary>
	/// Opposite corners of the board; Start takes one eighth of the horizontal distance between
	/// them as the cell size.
	/// </summary>
	public  GameObject cornerdesk1;
	public 	GameObject cornerdesk2;
	public  GameObject panelSelectFigures;
	
	/// <summary>
	/// Local position of the centre of cell (0,0); cell (x,y) lies at tp1 + (x,y) * sizecell.
	/// </summary>
	private	Vector2 tp1 = new Vector2();
	private float sizecell;

	/// <summary>
	/// Action chosen before a position tween starts and carried out by OnFinishedTweenPosition when
	/// it ends; NONE and TWEENPOSITIONBACK play no sound and leave the move hints alone.
	/// </summary>
	public enum t_statefigure
	{
		NONE = 0,
		PRESSED,
		PRESSBTNLEFT,
		PRESSMOVE,
		TWEENPOSITIONBACK,
		TWEENPOSITIONGO,
		TWEENPOSITIONGOOFF,
		TWEENPOSITIONGOOFFPAWN,
		TWEENPOSITIONOOO,
		TWEENPOSITIONGOPAWN8,
		TWEENPOSITIONGOTHINKPAWN8,
		TWEENPOSITIONGOOFFTHINKPAWN8,

		//undo_move
		TWEENPOSLOADMOVE,
		TWEENPOSUNDOPCMOVE,
		TWEENPOSUNDOPCMOVEMOVE,
		TWEENPOSITIONGOROOK
	}

	private t_statefigure statefigure = t_statefigure.NONE;
	private Vector3 delta_pos_mouse_figure;

	/// <summary>
	/// Target cell of the latest placement or tween; it becomes the settled cell when the tween
	/// finishes.
	/// </summary>
	private int current_x_desk = 0;
	private int current_y_desk = 0;

	/// <summary>
	/// Cell the piece stood on before the current move; a rejected drop sends the piece back here.
	/// </summary>
	private int x_desk = 0;
	private int y_desk = 0;
	/// <summary>
	/// Index stored by SetIFigure and read only through GetIFigure in this class.
	/// </summary>
	private int i_figure = 0;

	/// <summary>
	/// When false, TryMoveFigure returns the piece to its cell without trying a move.
	/// </summary>
	private bool fl_active = true;

	public EngineChess.t_kind_figures kind_figure = EngineChess.t_kind_figures.NONE;
	private StaticData.COLOR_GAME_FIGURE color_figure = StaticData.COLOR_GAME_FIGURE.NONE;

	string notation_last_move = "";

	/// <summary>
	/// Callbacks are hooked in Awake so they are in place before Start and before any tween can
	/// finish.
	/// </summary>
	void Awake() { InitSelfEvent(); }
	
	// Use this for initialization
	void Start () {

		statefigure = t_statefigure.NONE;
		tp1 = new Vector2 ();

		// Example: corners at x = -400 and 400 give sizecell = 800 / 8 = 100, and tp1.x = -400 +
		// 50 = -350, the centre of the first column.
		sizecell = Mathf.Abs((cornerdesk2.transform.localPosition.x - cornerdesk1.transform.localPosition.x) / 8);
		tp1.x = cornerdesk1.transform.localPosition.x + sizecell / 2;
		tp1.y = cornerdesk1.transform.localPosition.y + sizecell / 2;

		return;
	}

	//----------------------------------------------------------------------------
	public void OnClickButton()
	{
		return;
	}
	//------------------------------
	public void OnPressButton()
	{
		// A press is reported to EngineChess as a click on this piece; click events do nothing.
		EngineChess.ClickFigure(gameObject);
		return;
	}
	//-------------------------------
	public void	TryMoveFigure()
	{
		// The piece must lie over the board after rounding to a cell and must be active; otherwise
		// it tweens back to x_desk, y_desk.
		if(IsFigureUnderDesk() && fl_active)
		{
			Vector2 p = ScreenPosToXYDeskPos();
			// A drop onto the starting cell is not a move, so only the return tween runs.
			if(p == GetXYDeskPos())
			{
				statefigure = t_statefigure.TWEENPOSITIONBACK;
				SetTweenXYPosGrid(x_desk, y_desk);
				return;
			}

			//это пешка
			if(kind_figure == EngineChess.t_kind_figures.PAWN)
			{
				//если мы переместились на восьмую горизонталь и фигура сменились
				switch(StaticData.state_color_game)
				{
					// Rows follow screen order, so the last rank depends on the side the board is
					// drawn for: drawn for white, white promotes on row 7 and black on row 0;
					// drawn for black, the rows swap.
					case StaticData.COLOR_GAME_FIGURE.WHITE:
						switch(color_figure)
						{
							case StaticData.COLOR_GAME_FIGURE.WHITE:
								if(p.y == 7)	//если это ход пешки белой на восьмую горизонталь
								{
									// A promotion goes ahead only if EngineChess accepts the
									// square pair and a trial queen promotion is legal. The piece
									// is then tweened, and the panel opens when the tween ends.
									// Otherwise the drop falls through to the ordinary move check
									// below.
									if(EngineChess.CheckPosPawn8(p, GetXYDeskPos()))
									{
										if(CheckPawn8(p))
										{
											statefigure = t_statefigure.TWEENPOSITIONGOPAWN8;
											SetTweenPosToGridFigure();
											return;
										}
									}
								}
							break;
							case StaticData.COLOR_GAME_FIGURE.BLACK:
								if(p.y == 0)	//если это ход черной на первую горизонталь
								{
									if(EngineChess.CheckPosPawn8(p, GetXYDeskPos()))
									{
										if(CheckPawn8(p))
										{
											statefigure = t_statefigure.TWEENPOSITIONGOPAWN8;
											SetTweenPosToGridFigure();
											return;
										}
									}
								}
							break;
						}
					break;
					//-------------------------
					case StaticData.COLOR_GAME_FIGURE.BLACK:
						switch(color_figure)
						{
							case StaticData.COLOR_GAME_FIGURE.WHITE:
								if(p.y == 0)	//если это ход пешки белой на первую горизонталь
								{
									if (EngineChess.CheckPosPawn8(p, GetXYDeskPos()))
									{
										if(CheckPawn8(p))
										{
											statefigure = t_statefigure.TWEENPOSITIONGOPAWN8;
											SetTweenPosToGridFigure();
											return;
										}
									}
								}
							break;
							case StaticData.COLOR_GAME_FIGURE.BLACK:
								if(p.y == 7)	//если это ход черной на восьмую горизонталь
								{
									if(EngineChess.CheckPosPawn8(p, GetXYDeskPos()))
									{
										if(CheckPawn8(p))
										{
											statefigure = t_statefigure.TWEENPOSITIONGOPAWN8;
											SetTweenPosToGridFigure();
											return;
										}
									}
								}
							break;
						}
					break;
				}
			}

			//строим запись хода
			StringBuilder stt = new StringBuilder(128);
			// The move string is the source square followed by the target square. For example,
			// with the board drawn for white, a drop from cell (4,1) onto (4,3) gives e2e4.
			string notation = XYPosDeskToXYGreco() + GetXYGreco(p);

			StaticData.log_game("try move: " + notation, true);
			// On success stt holds the engine's record of the move; that text is logged to the
			// history, tested for check and used to choose the finishing action.
			if(EngineChess.ec_CheckMove(notation, ref stt))
			{
				StaticData.log_game("<color=green>--- new move ---</color>");
				EngineChess.NewMoveStore();

				// This is the action for a quiet move. The checks below replace it, in this order,
				// for en passant, for capture or for castling.
				statefigure = t_statefigure.TWEENPOSITIONGO;

				//добавим в историю запись от движка
				GamePole.AddNewStrToLog(stt.ToString());

				//проверим на шах
				EngineChess.CheckCheck(stt.ToString());

				// The tween starts before the state is refined below; this works because the state
				// is read only when the tween finishes.
				SetTweenPosToGridFigure();

				//если это проходящий ход (пешка)
				if(EngineChess.IsXPawnPassPresentInNotation(stt.ToString(), gameObject))
				{
					statefigure = t_statefigure.TWEENPOSITIONGOOFFPAWN;
				}
				//если это ход с рубкой
				else if(EngineChess.IsXPresentInNotation(stt.ToString()))
				{
					statefigure = t_statefigure.TWEENPOSITIONGOOFF;
				}
				//если это рокировка
				else if(EngineChess.IsOOOPresentInNotation(stt.ToString()))
				{
					statefigure = t_statefigure.TWEENPOSITIONOOO;
				}

				EngineChess.DisactiveAllFiguries();

				StaticData.log_game("notation: " + stt.ToString(), true);
			}
			else
			{
				//иначе возвращаем на место
				statefigure = t_statefigure.TWEENPOSITIONBACK;
				SetTweenXYPosGrid(x_desk, y_desk);
				//----------
			}
		}
		else		//иначе возвращаем на место
		{
			statefigure = t_statefigure.TWEENPOSITIONBACK;
			SetTweenXYPosGrid(x_desk, y_desk);
		}
		return;
	}
	//--------------------------------
	public bool CheckPawn8(Vector2 currentpos)
	{
		// Trial move with a queen suffix. When the engine accepts it, ec_UndoMove is called at
		// once; the piece the player actually chooses is submitted later by CheckMovePawnTo8Row.
		bool retcode = true;
		StringBuilder sb = new StringBuilder(128);

		//строим запись хода
		string notation = XYPosDeskToXYGreco() + GetXYGreco(currentpos) + "q";

		StaticData.log_game("try spawn8: " + notation, true);
		
		if(EngineChess.ec_CheckMove(notation, ref sb))
		{
			EngineChess.ec_UndoMove();
		}
		else retcode = false;
		
		return retcode;
	}
	//-------------------------------
	public bool CheckMovePawnTo8Row(string newkind)
	{
		// Plays the promotion with newkind appended as the piece letter, as CheckPawn8 does with
		// q. The target cell is read from the piece's present position, and the panel is hidden
		// first whatever the result.
		bool retcode = true;
		StringBuilder sb = new StringBuilder(128);
		panelSelectFigures.SetActive(false);

		Vector2 p = ScreenPosToXYDeskPos();

		//строим запись хода
		string notation = XYPosDeskToXYGreco() + GetXYGreco(p) + newkind;

		StaticData.log_game("try pawn8 move: " + notation, true);

		if(EngineChess.ec_CheckMove(notation, ref sb))
		{
			StaticData.log_game("<color=green>--- new move ---</color>");
			EngineChess.NewMoveStore();

			//добавим в список сохранения хода
			EngineChess.AddNewInfoForMoveStore(gameObject, newkind);
		
			//добавим в историю запись от движка
			GamePole.AddNewStrToLog(sb.ToString());
		
			//проверим на шах
			EngineChess.CheckCheck(sb.ToString());

			//проверим на наличие фигуры после хода, если есть - мы срубили ее
			if(EngineChess.GetKindFigureForXYDesk(p) != EngineChess.t_kind_figures.NONE)
				EngineChess.RemoveFigureFromDesk(p);

			// The settled cell is updated here because OnFinishedTweenPosition returned early for
			// the promotion state and skipped this step.
			x_desk = current_x_desk;
			y_desk = current_y_desk;

			StaticData.log_game("notation pawn8: " + sb.ToString(), true);
		}
		else
		{
			retcode = false;
			// On rejection, the piece's cell and the engine's current board are written to the
			// error log.
			StaticData.error_log_game("error move pawn8. xydesk: " + GetXYDeskPos(), true);

			StringBuilder stxt = new StringBuilder (1024);
			EngineChess.ce_getDeskPosition(ref stxt);
			StaticData.error_log_game (stxt.ToString(), true);
		}
		
		return retcode;
	}
	//-------------------------------
	public void ShowPanelSelectFgrs()
	{
		// The menu flag is set and the pieces are deactivated before the fade-in, so the promotion
		// choice is the only input left open.
		panelSelectFigures.SetActive(true);
		GamePole.fl_disabel_menu = true;

		//устанавливаем, что мы выбрали фигуру
		EngineChess.SetSelectedFigure(gameObject);
		//делаем не активными все фигуры
		EngineChess.DisactiveAllFiguries();


		
		//запускаем анимацию
		TweenAlpha talfa = panelSelectFigures.GetComponent<TweenAlpha>();
		// Besides setting the component's from, to and duration, TweenAlpha.Begin fades the panel
		// to alpha 1 over 0.3 seconds.
		EngineChess.fl_show_panel_select_figure = true;
		talfa.enabled = true;
		talfa.from = 0.0f;
		talfa.to = 1.0f;
		talfa.duration = c_duration_tween_alfa_panel_select_fgrs;
		TweenAlpha.Begin(panelSelectFigures, c_duration_tween_alfa_panel_select_fgrs, 1.0f);
		//----------
	}
	//--------------------------------
	public void HidePanelSelectFgrs()
	{
		// This fades the panel to alpha 0 but does not deactivate it; CheckMovePawnTo8Row
		// deactivates it.
		EngineChess.fl_show_panel_select_figure = false;

		//запускаем анимацию
		TweenAlpha talfa = panelSelectFigures.GetComponent<TweenAlpha>();
		talfa.enabled = true;
		talfa.from = 1.0f;
		talfa.to = 0.0f;
		talfa.duration = c_duration_tween_alfa_panel_select_fgrs;

		TweenAlpha.Begin(panelSelectFigures, c_duration_tween_alfa_panel_select_fgrs, 0.0f);
		//-----------

		return;
	}
	//-------------------------------
	public void OnFinishedTweenAlpha()
	{
		// Handles the piece's own fade: when a fade ends at any alpha other than 1, a fade back to
		// 1 over StaticData.duration_alpha_figure is started, so a fade-out is always followed by
		// a fade-in; a fade that ends at 1 stops here.
		TweenAlpha talfa = GetComponent<TweenAlpha>();

		if(talfa.to != 1.0)
		{
			talfa.from = 0.0f;
			talfa.to = 1.0f;
		
			talfa.enabled = true;
		
			TweenAlpha.Begin(gameObject,
			                 StaticData.duration_alpha_figure,
			                 1.0f);
		}
	}
	//--------------------------------
	public void OnFinishedTweenPosition() 
	{
		StaticData.log_game("finishedTweenPosition: " + GetKindFigure() + " state: " + statefigure); 

		//проиграем звук поставили фигуру
		if((statefigure != t_statefigure.NONE) && (statefigure != t_statefigure.TWEENPOSITIONBACK)) EngineChess.PlayClipPutFigure();
		//------------------------------
		switch(statefigure)
		{

			// The undo animation finished: the menu is unlocked and the move is taken off the
			// list. Only when UndoGame returns 0 does the turn pass to the next colour, and it is
			// called with false instead of the true used after normal moves.
			case t_statefigure.TWEENPOSUNDOPCMOVEMOVE:
			{
				GamePole.fl_disabel_menu = false;

				//заберем ход из списка
				int retcode = EngineChess.UndoGame(false);

				if(retcode == 0)
				{
					//если сейчас очередь хода пк - попросим пк перейти к какому то ходу
					//и походить
					EngineChess.SetActiveNextColorForMoves(EngineChess.ChangeCurrentColorMove(), false);
				}
			}
				break;
			case t_statefigure.TWEENPOSUNDOPCMOVE:
				GamePole.fl_disabel_menu = false;
				break;
			case t_statefigure.TWEENPOSLOADMOVE:
				break;

			// A plain move is recorded with flag true, and then the other colour gets the turn.
			case t_statefigure.TWEENPOSITIONGO:
				//регистрируем ход движком
				//регистрируем ход остальному движку
				EngineChess.AddNewInfoForMoveStore (gameObject, true);
				EngineChess.SetActiveNextColorForMoves(EngineChess.ChangeCurrentColorMove(), true);
			break;

			// Recorded with flag false, unlike the other move states, and then the turn passes.
			case t_statefigure.TWEENPOSITIONGOROOK:
				//регистрируем ход движком
				//регистрируем ход остальному движку
				EngineChess.AddNewInfoForMoveStore(gameObject, false);
				EngineChess.SetActiveNextColorForMoves(EngineChess.ChangeCurrentColorMove(), true);
				break;

			case t_statefigure.TWEENPOSITIONGOOFFPAWN:
				//регистрируем ход движком
				//регистрируем ход остальному движку
				EngineChess.AddNewInfoForMoveStore (gameObject, true);
				// For en passant, the pawn taken stands in the column the piece moved to and in
				// the row it came from, because x_desk/y_desk still hold the source here. Example:
				// a move from (4,4) to (5,5) removes the pawn at (5,4). If no pawn is found there,
				// the engine error action runs instead.
				EngineChess.SetActiveNextColorForMoves(EngineChess.ChangeCurrentColorMove(), true);

				//если это проходящий ход (пешка) - замапим ее
				Vector2 pp = new Vector2((float)(x_desk + (current_x_desk - x_desk)), y_desk);
				//проверим, что там пешка, и срубим ее
				if(EngineChess.GetKindFigureForXYDesk(pp) != EngineChess.t_kind_figures.PAWN)
				{
					EngineChess.ActionForErrorEngine("Error remove pawn for capture en passant! " + pp);
				}
				else
				{
					//срубаем фигуру
					EngineChess.RemoveFigureFromDesk(pp);
				}
				//-------------------
				break;
			
			// The captured piece is removed from the target cell before the turn passes.
			case t_statefigure.TWEENPOSITIONGOOFF:
				//регистрируем ход движком
				//регистрируем ход остальному движку
				EngineChess.AddNewInfoForMoveStore (gameObject, true);

				//срубаем фигуру
				EngineChess.RemoveFigureFromDesk(GetXYCurrentDeskPos());

				EngineChess.SetActiveNextColorForMoves(EngineChess.ChangeCurrentColorMove(), true);
				break;
			case t_statefigure.TWEENPOSITIONOOO:
				//регистрируем ход движком
				//регистрируем ход остальному движку
				EngineChess.AddNewInfoForMoveStore (gameObject, true);
				EngineChess.ToDoOOO(GetXYCurrentDeskPos());
				break;
			// The panel opens and the method returns early. This keeps the hints visible and
			// leaves x_desk/y_desk on the source square, which CheckMovePawnTo8Row needs for its
			// move string.
			case t_statefigure.TWEENPOSITIONGOPAWN8:
				ShowPanelSelectFgrs();
				statefigure = t_statefigure.NONE;
				return;
			// These promotion states only pass the turn; the capturing variant below first removes
			// the piece on the target cell.
			case t_statefigure.TWEENPOSITIONGOTHINKPAWN8:
				EngineChess.SetActiveNextColorForMoves(EngineChess.ChangeCurrentColorMove(), true);
				break;
			case t_statefigure.TWEENPOSITIONGOOFFTHINKPAWN8:
				EngineChess.RemoveFigureFromDesk(GetXYCurrentDeskPos());
				EngineChess.SetActiveNextColorForMoves(EngineChess.ChangeCurrentColorMove(), true);
				break;
		}

		//если мы походили - разактивируем подсказки
		if((statefigure != t_statefigure.NONE) && (statefigure != t_statefigure.TWEENPOSITIONBACK))
		{
			// Hints are hidden through the EngineChess component found on EngineChess.self_object.
			GameObject self_object = EngineChess.self_object;
			EngineChess eng = self_object.GetComponent<EngineChess>();
			eng.HideAllSteps();
		}
		//-------------------------

		statefigure = t_statefigure.NONE;
		// The tween target becomes the settled cell, so the next move starts from here.
		x_desk = current_x_desk;
		y_desk = current_y_desk;

		return;
	}
	//--------------------------------
	private void SetPosToGridFigure()
	{
		// Snaps the piece, without animation, to the nearest cell, clamped to the board.
		Vector2 p = ScreenPosToXYDeskPos();
		SetXYPosGrid((int)p.x, (int)p.y);
		return;
	}
	//------------------------------
	public void SetTweenPosToGridFigure()
	{
		Vector2 p = ScreenPosToXYDeskPos();
		SetTweenXYPosGrid((int)p.x, (int)p.y);
		return;
	}
	//------------------------------
	public void SetXYPosGrid(int x, int y)
	{
		// Places the piece at once and updates both cell pairs, unlike SetTweenXYPosGrid. Example:
		// with sizecell 100 and tp1 at (-350,-350), cell (2,3) lands at (-150,-50).
		Vector3 tv = new Vector3();
		current_x_desk = x;
		current_y_desk = y;
		x_desk = x;
		y_desk = y;
		tv.x = (current_x_desk * sizecell) + tp1.x;
		tv.y = (current_y_desk * sizecell) + tp1.y;
		tv.z = 0;

		gameObject.transform.localPosition = tv;
		return;
	}
	//------------------------------
	public void SetTweenXYPosGrid(int x, int y)
	{
		Vector3 tv = new Vector3();
		current_x_desk = x;
		current_y_desk = y;

		tv.x = (current_x_desk * sizecell) + tp1.x;
		tv.y = (current_y_desk * sizecell) + tp1.y;
		tv.z = 0;

		// The tween runs from the current spot to the cell centre. BringForward raises the piece
		// in draw order so that it moves over the other widgets.
		TweenPosition tpos = GetComponent<TweenPosition>();
		tpos.from = gameObject.transform.localPosition;
		tpos.to = tv;
		tpos.enabled = true;
		NGUITools.BringForward(gameObject);
		TweenPosition.Begin(gameObject, c_duration_tween_pos, tv);

		//прячем указатель куда поставить фигуру
		EngineChess.StopBlimkPromt();
		
		return;
	}
	//-------------------------------
	public Vector2 GetXYDeskPos() { return new Vector2(x_desk, y_desk); }
	//-------------------------------
	public Vector2 GetXYCurrentDeskPos() { return new Vector2(current_x_desk, current_y_desk); }
	//-------------------------------
	public void SetXYCurrentDeskPos(Vector2 pos){ current_x_desk = (int)pos.x; current_y_desk = (int)pos.y; }
	//------------------------------
	public bool IsFigureUnderDesk()
	{
		// Unlike ScreenPosToXYDeskPos, cells outside the board are reported rather than clamped,
		// and rounding lets a piece up to half a cell past the edge still count. Example: with
		// sizecell 100, an x offset of -40 rounds to 0 and is on the board; -60 rounds to -1 and
		// is not.
		bool retcode = true;

		int x = (int)Mathf.Round((gameObject.transform.localPosition.x - tp1.x) / sizecell);
		
		if(x < 0) retcode = false;
		else if (x > 7) retcode = false;
		
		int y = (int)Mathf.Round((gameObject.transform.localPosition.y - tp1.y) / sizecell);
		
		if(y < 0) retcode = false;
		else if (y > 7) retcode = false;
		
		return retcode;
	}
	//------------------------------
	public Vector2 ScreenPosToXYDeskPos()
	{
		// Returns the nearest cell clamped to 0..7 on each axis, so the result is a board cell
		// even when the piece lies off the board.
		Vector2 p = new Vector2(0,0);
		int x = (int)Mathf.Round((gameObject.transform.localPosition.x - tp1.x) / sizecell);
		
		if(x < 0) x = 0;
		else if (x > 7) x = 7;
		
		int y = (int)Mathf.Round((gameObject.transform.localPosition.y - tp1.y) / sizecell);
		
		if(y < 0) y = 0;
		else if (y > 7) y = 7;
		
		p.x = x;
		p.y = y;
		
		return p;
	}
	//------------------------------
	public void SetColorKindFigure(StaticData.COLOR_GAME_FIGURE color, EngineChess.t_kind_figures kind)
	{
		// Stores the colour and kind and sets all three UIButton sprites to the same image for
		// that pair; a kind or colour not listed leaves the sprites unchanged.
		color_figure = color;
		kind_figure = kind;

		UIButton b = GetComponent<UIButton>();

		switch(color)
		{
			case StaticData.COLOR_GAME_FIGURE.WHITE:
				switch(kind)
				{
					case EngineChess.t_kind_figures.PAWN:
						b.normalSprite = "pawn_w";
						b.hoverSprite = "pawn_w";
						b.pressedSprite = "pawn_w";
					break;
					case EngineChess.t_kind_figures.ROOK:
						b.normalSprite = "rook_w";
						b.hoverSprite = "rook_w";
						b.pressedSprite = "rook_w";
					break;
					case EngineChess.t_kind_figures.BISHOP:
						b.normalSprite = "bishop_w";
						b.hoverSprite = "bishop_w";
						b.pressedSprite = "bishop_w";
					break;
					case EngineChess.t_kind_figures.HORSE:
						b.normalSprite = "horse_w";
						b.hoverSprite = "horse_w";
						b.pressedSprite = "horse_w";
					break;
					case EngineChess.t_kind_figures.FERZE:
						b.normalSprite = "ferze_w";
						b.hoverSprite = "ferze_w";
						b.pressedSprite = "ferze_w";
					break;
					case EngineChess.t_kind_figures.KING:
						b.normalSprite = "king_w";
						b.hoverSprite = "king_w";
						b.pressedSprite = "king_w";
					break;
				}
			break;
			case StaticData.COLOR_GAME_FIGURE.BLACK:
				switch(kind)
				{
					case EngineChess.t_kind_figures.PAWN:
						b.normalSprite = "pawn_b";
						b.hoverSprite = "pawn_b";
						b.pressedSprite = "pawn_b";
					break;
					case EngineChess.t_kind_figures.ROOK:
						b.normalSprite = "rook_b";
						b.hoverSprite = "rook_b";
						b.pressedSprite = "rook_b";
					break;
					case EngineChess.t_kind_figures.BISHOP:
						b.normalSprite = "bishop_b";
						b.hoverSprite = "bishop_b";
						b.pressedSprite = "bishop_b";
					break;
					case EngineChess.t_kind_figures.HORSE:
						b.normalSprite = "horse_b";
						b.hoverSprite = "horse_b";
						b.pressedSprite = "horse_b";
					break;
					case EngineChess.t_kind_figures.FERZE:
						b.normalSprite = "ferze_b";
						b.hoverSprite = "ferze_b";
						b.pressedSprite = "ferze_b";
					break;
					case EngineChess.t_kind_figures.KING:
						b.normalSprite = "king_b";
						b.hoverSprite = "king_b";
						b.pressedSprite = "king_b";
					break;
				}
			break;
		}
		
		return;
	}
	//------------------------------
	public StaticData.COLOR_GAME_FIGURE GetColorFigure() { return color_figure; }
	//------------------------------
	public EngineChess.t_kind_figures GetKindFigure() { return kind_figure; }
	//------------------------------
	public void SetIFigure(int ifig) { i_figure = ifig; }
	//------------------------------
	public int GetIFigure() { return i_figure; }
	//------------------------------
	public void InitSelfEvent()
	{
		// Each handler is removed before it is set, so calling this again does not register it
		// twice.
		TweenPosition tpos = GetComponent<TweenPosition>();
		EventDelegate.Remove(tpos.onFinished, OnFinishedTweenPosition);
		EventDelegate.Set(tpos.onFinished, OnFinishedTweenPosition);

		UIButton btn = GetComponent<UIButton>();
		
		EventDelegate.Remove(btn.onClick, OnClickButton);
		EventDelegate.Remove(btn.onPress, OnPressButton);

		EventDelegate.Set(btn.onClick, OnClickButton);
		EventDelegate.Set(btn.onPress, OnPressButton);

		TweenAlpha talfa = GetComponent<TweenAlpha>();
		EventDelegate.Remove(talfa.onFinished, OnFinishedTweenAlpha);
		EventDelegate.Set(talfa.onFinished, OnFinishedTweenAlpha);

		return;
	}
	//-------------------------------
	public void SetInfoDesk(Vector2 tp, float sizecell)
	{
		// Sets the first-cell centre and cell size directly; Start computes the same pair from the
		// corner objects and replaces these values if it runs afterwards.
		tp1.Set (tp.x, tp.y);
		this.sizecell = sizecell;
	}
	//-------------------------------
	public string XYPosDeskToXYGreco()
	{
		string smove = GetXYGreco(GetXYDeskPos());
		return smove;
	}
	//-------------------------------
	public string XYPosCurrentToXYGreco()
	{
		string smove = GetXYGreco(GetXYCurrentDeskPos());
		return smove;
	}
	//------------------------------
	public string GetXYGreco(Vector2 pos)
	{
		// The square name is the column letter from GetXAlfa plus row y + 1. The row is computed
		// the same way for either side, and any other state_color_game value gives an empty
		// string.
		string s = string.Empty;
		int y;

		switch(StaticData.state_color_game)
		{
			case StaticData.COLOR_GAME_FIGURE.WHITE:
				y = (int)pos.y + 1;
				s = GetXAlfa((int)pos.x) + y;
			break;
			//-----------
			case StaticData.COLOR_GAME_FIGURE.BLACK:
				y = (int)pos.y + 1;
				s = GetXAlfa((int)pos.x) + y;
			break;
		}

		return s;
	}
	//-------------------------------
	private string GetXAlfa(int x)
	{
		// When the board is drawn for black it is mirrored left to right, so column 0 is h. A
		// value outside 0..7, or another colour state, gives an empty string.
		string s = string.Empty;
		
		switch(StaticData.state_color_game)
		{
			case StaticData.COLOR_GAME_FIGURE.WHITE:
				switch (x) 
				{
				case 0:
					s = "a";
					break;
				case 1:
					s = "b";
					break;
				case 2:
					s = "c";
					break;
				case 3:
					s = "d";
					break;
				case 4:
					s = "e";
					break;
				case 5:
					s = "f";
					break;
				case 6:
					s = "g";
					break;
				case 7:
					s = "h";
					break;
				}
			break;
			case StaticData.COLOR_GAME_FIGURE.BLACK:
				switch (x) 
				{
				case 0:
					s = "h";
					break;
				case 1:
					s = "g";
					break;
				case 2:
					s = "f";
					break;
				case 3:
					s = "e";
					break;
				case 4:
					s = "d";
					break;
				case 5:
					s = "c";
					break;
				case 6:
					s = "b";
					break;
				case 7:
					s = "a";
					break;
				}
			break;
		}
		
		return s;
	}
	//-------------------------------
	public static Vector2 XYGrecoToXYDesk(string smove)
	{
		// Reverses GetXYGreco using the first two characters. Example: with the board drawn for
		// black, d7 gives x = 7 - 3 = 4 and y = 7 - 1 = 6. Any other colour state leaves x at 0.
		Vector2 p = new Vector2();
		switch(StaticData.state_color_game)
		{
			case StaticData.COLOR_GAME_FIGURE.WHITE:
				p.x  = char.ConvertToUtf32(smove, 0) - char.ConvertToUtf32("a", 0);
			break;
			case StaticData.COLOR_GAME_FIGURE.BLACK:
				p.x = 7 - (char.ConvertToUtf32(smove, 0) - char.ConvertToUtf32("a", 0));
			break;
		}

		p.y = char.ConvertToUtf32(smove, 1) - char.ConvertToUtf32("0", 0) - 1;
		return p;
	}
	//-------------------------------
	public bool isActive
	{
		// This flag is read by TryMoveFigure to decide whether a drop may become a move.
		set { fl_active = value; }
		get { return fl_active; }
	}
	//------------------------------
	public bool isEnable
	{
		// Shows or hides the whole GameObject, unlike isActive, which only blocks moves.
		set { gameObject.SetActive(value); }
		get { return gameObject.activeSelf; }
	}
	//------------------------------
	public t_statefigure isStatefigure
	{
		// Lets other code choose the action OnFinishedTweenPosition carries out when the next
		// tween ends.
		set { statefigure = value; }
		get { return statefigure; }
	}
}

/*
 * Runs one chess game screen in Unity. It lays out piece objects on an 8x8 grid and turns taps
 * into coordinate move strings for the CallerEngine wrapper, which validates them; each piece's
 * PositionFigure then animates the result. In computer games the engine's reply, or a hint, runs
 * in the background and a coroutine polls for it, then the reply is applied like a user move.
 * Every move is grouped into StoreWayOfSet records, which drive undo, saving and the replay of a
 * stored game. Static fields such as listFiguries, selectfigure, current_color_move and
 * self_object hold the shared state, and static methods reach the single component through
 * self_object, so Awake must run before any of them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class EngineChess : MonoBehaviour
{
	/// <summary>
	/// NONE is also what GetKindFigureForXYDesk returns for an empty square, and what plain move
	/// records store as PreviousKind and NewKind.
	/// </summary>
	public enum t_kind_figures: int
	{
		PAWN = 0,
		ROOK,
		KING,
		HORSE,
		FERZE,
		BISHOP,
		OO,
		OOO,
		NONE,
	};

	/// <summary>
	/// GAME is normal play. LOAD replays a stored game with animation, and a tap during replay
	/// switches to LOADATONCE, which places the remaining pieces with no tweens or waits.
	/// </summary>
	private enum STATE_E_CHESS: int
	{
		GAME = 0,
		LOAD,
		LOADATONCE,
	};

	/// <summary>
	/// Two-tap move input. STEP1 means a piece is selected and marked by showStep1. STEP2 means a
	/// target square is also marked by showStep2, and the move is tried when the mouse button is
	/// released.
	/// </summary>
	public enum STATE_E_STEPS: int
	{
		NONE = 0,
		STEP1,
		STEP2,
	};

	/// <summary>
	/// Tracks the hidden score reset on the game-over screen. COUNTS is entered on the first tap
	/// and stays while taps keep coming fast enough.
	/// </summary>
	public enum STATE_E_RESET_RESULT: int
	{
		NONE = 0,
		COUNTS,
	};

	/// <summary>
	/// Longest gap in milliseconds allowed between two taps of the score reset sequence; a slower
	/// tap drops the state back to NONE.
	/// </summary>
	private const int delta_press_reset = 300;
	/// <summary>
	/// Counts only the fast taps after the first one, so the counters are cleared on the ninth tap
	/// of a quick series.
	/// </summary>
	private const int number_click_reset_result = 8;

	public GameObject startfigure = null;
	public GameObject desk = null;
	public GameObject cornerdesk1 = null;
	public GameObject cornerdesk2 = null;
	public GameObject panelGamePole = null;
	public GameObject labelTimeWhite = null;
	public GameObject labelTimeBlack = null;
	public GameObject panelWin = null;
	public GameObject labelWin = null;
	public GameObject labelnumberBlack = null;
	public GameObject labelnumberWhite = null;
	public GameObject img_win_pc = null;
	public GameObject img_win_user = null;
	public GameObject img_win_white = null;
	public GameObject img_win_black = null;
	public GameObject showpoint1 = null;
	public GameObject showpoint2 = null;
	public GameObject lightCheck = null;
	public GameObject showStep1 = null;
	public GameObject showStep2 = null;
	public GameObject labelMessageGame = null;

	/// <summary>
	/// Engine wrapper created in Awake; every engine query in this class goes through it, including
	/// the static bridges reached via self_object.
	/// </summary>
	[HideInInspector] public CallerEngine clrng;

	/// <summary>
	/// Centre of grid cell (0,0) and the cell size, both in the desk's local space; they are handed
	/// to every PositionFigure through SetInfoDesk.
	/// </summary>
	private Vector2 tp1_lcl;
	private float sizecell_lcl;
	/// <summary>
	/// Same geometry in world space, used to map world taps to grid cells and back; the y origin is
	/// taken from cornerdesk2 rather than cornerdesk1.
	/// </summary>
	private Vector2 tp1_gl;
	private float sizecell_gl;
	/// <summary>
	/// Delay before ChangeGlobalInfoDesk measures the desk. It is still 0 when Start launches the
	/// first run, and 0.1 seconds for runs started later by a screen size change.
	/// </summary>
	private float pause_for_update;
	
	/// <summary>
	/// Engine memory tier, picked in Awake from the difficulty value and also written to the log by
	/// InitColorEngine.
	/// </summary>
	private int memory_engine = StaticData.max_memory_engine_chess_low;

	/// <summary>
	/// Colour whose turn it is. The clocks, piece activation, ClickFigure and the check light all
	/// read it, and InitColorEngine always resets it to WHITE.
	/// </summary>
	public static StaticData.COLOR_GAME_FIGURE current_color_move;
	
	private enum t_kind_thread_thinking: int
	{
		NONE = 0,
		THINKING,
		THINKINGPROMT,
	};
	/// <summary>
	/// Only one engine search may run at a time. StartThinking refuses while this is not NONE, and
	/// OnEventMessageThinking sets it back to NONE after reading the result.
	/// </summary>
	private static t_kind_thread_thinking s_thread_thinking = t_kind_thread_thinking.NONE;
	
	private enum t_kind_thread_time: int
	{
		NONE = 0,
		WATING,
		DONE,
	}
	
	/// <summary>
	/// Parsed parts of the last engine result: the success flag, the move in coordinate form and
	/// its algebraic notation.
	/// </summary>
	private static bool b_think_result = false;
	private static string s_think_move = String.Empty;
	private static string s_think_notation = String.Empty;

	/// <summary>
	/// Clock fields for each side. The msec fields count 0.1-second ticks from 0 to 9, seconds run
	/// from 0 to 59, and minutes wrap from 99 back to 0.
	/// </summary>
	private int time_white_msec_game = 0;
	private int time_white_sec_game = 0;
	private int time_white_min_game = 0;
	private int time_black_msec_game = 0;
	private int time_black_sec_game = 0;
	private int time_black_min_game = 0;

	/// <summary>
	/// Every piece object on the board, including captured ones, which stay in the list with
	/// isEnable false. UndoGame and LoadMoves use a piece's id from SetIFigure as its index here,
	/// so the list order must not change during a game.
	/// </summary>
	private static ArrayList listFiguries = new ArrayList();
	/// <summary>
	/// Piece whose promotion is being resolved; ChangeKindPawn8 and the promotion panel handlers
	/// read it, so it must be set before they run.
	/// </summary>
	private static GameObject selectfigure = null;

	public static bool fl_show_panel_select_figure = false;

	/// <summary>
	/// Promotion letter, one of "b", "n", "r" or "q", either chosen on the panel or read from the
	/// engine's notation.
	/// </summary>
	private static string sMovePawnNewKind = String.Empty;

	/// <summary>
	/// Set by UpdateResultData once the result is shown. It stops the clocks and switches Update
	/// from move input to the score reset taps.
	/// </summary>
	public static bool game_over = false;
	public static bool game_pause = false;

	public static AudioClip clipPutFigure;
	public static AudioClip clipTouchFigure;
	public static AudioClip clipCheck;
	public static AudioClip clipWin;

	/// <summary>
	/// Replay state; ClickFigure ignores taps while it is LOAD or LOADATONCE.
	/// </summary>
	private STATE_E_CHESS state_ec = STATE_E_CHESS.GAME;
	public	STATE_E_STEPS state_ec_steps = STATE_E_STEPS.NONE;

	/// <summary>
	/// Piece chosen in STEP1; HideAllSteps clears it.
	/// </summary>
	[HideInInspector] public GameObject step_figure = null;

	/// <summary>
	/// Static handle to this component's GameObject, set in Awake so static methods can reach the
	/// instance.
	/// </summary>
	public static GameObject self_object = null;

	public static bool is_enable_menu_win = true;
	
	/// <summary>
	/// Screen size seen by the last layout pass; Update compares it every frame to notice a resize
	/// or rotation.
	/// </summary>
	private float screenH;
	private float screenW;
	
	/// <summary>
	/// Makes the first ChangeGlobalInfoDesk run build the position; later runs only redo the
	/// layout.
	/// </summary>
	private bool is_start_game = true;
	
	/// <summary>
	/// pre_time_reset holds Time.time, in whole milliseconds, of the previous counted tap.
	/// </summary>
	private int count_press_reset_result_game = 0;
	private int pre_time_reset = 0;
	private STATE_E_RESET_RESULT state_reset_result = STATE_E_RESET_RESULT.NONE;

	/// <summary>
	/// Prepares the scene before Start: it loads the stored game data and the sound clips, then
	/// creates the engine and sets its memory size.
	/// </summary>
	private void Awake()
	{
		// StoreWayOfSet.LoadPreviousGame runs first, because InitPosition and
		// InitFiguresForNewPosition read the store through GetData when load_pred_game is set.
		StoreWayOfSet.LoadPreviousGame();
		clipPutFigure = Resources.Load("putfigure", typeof(AudioClip)) as AudioClip;
		clipCheck = Resources.Load("check", typeof(AudioClip)) as AudioClip;
		// The win sound depends on the game mode; for any other mode clipWin keeps whatever the
		// static field already held.
		switch(StaticData.mode_game)
		{
			case StaticData.MODE_GAME.STANDART: clipWin  = Resources.Load("win", typeof(AudioClip)) as AudioClip; break;
			case StaticData.MODE_GAME.FEN: clipWin  = Resources.Load("gong2", typeof(AudioClip)) as AudioClip; break;
		}
		self_object = gameObject;
		// Static fields outlive a scene reload in Unity, so the search flag and the piece list are
		// reset here. Otherwise a stale flag would block StartThinking, and the list would still
		// hold destroyed objects.
		s_thread_thinking = t_kind_thread_thinking.NONE;
		
		listFiguries.Clear();

		// Init engine
		clrng = new CallerEngine();

		// Example: difficulty_game 0.25 gives (25 + 1) * 1000 = 26000, the low tier; 0.5 gives
		// 51000, the middle tier; 0.6 gives 61000, the hard tier.
		int difficulty = GetDifficultyGame();

		if(difficulty < 30000)
		   memory_engine = StaticData.max_memory_engine_chess_low;
		else if(difficulty >= 30000 && difficulty < 60000)
			memory_engine = StaticData.max_memory_engine_chess_middle;
		else
			memory_engine = StaticData.max_memory_engine_chess_hard;

		// The engine is initialised once per scene here; InitColorEngine then starts each new game
		// on it.
		clrng.ce_InitChess(false, memory_engine);
	}

	private void Start()
	{
		StaticData.log_game("start engine: pregame-" + StaticData.load_pred_game +
		                    " number_win_white-" + StaticData.number_win_white + 
		                    " number_win_black-" + StaticData.number_win_black + 
		                    " number_win_user-" + StaticData.number_win_user + 
		                    " number_win_pc-" + StaticData.number_win_pc);
		
		AnimationR.StopShowAnimR(0.0f);
		
		tp1_lcl = new Vector2();
		tp1_gl = new Vector2();

		// This first run is started before pause_for_update is set below, so it waits 0 seconds.
		// It also builds the starting position through StartPosition.
		StartCoroutine(ChangeGlobalInfoDesk());

		// The clock coroutine runs for the life of the component and checks game_pause and
		// game_over on every tick.
		pause_for_update = 0.1f;
		StartCoroutine(UpdateTimeGame());
	}
	
	/// <summary>
	/// Each frame this redoes the layout if the screen size changed. It then handles either the
	/// score reset taps, when the game is over, or the two-tap move input and the replay skip.
	/// </summary>
	private void Update()
	{
		// A change in either dimension, such as a rotation, starts a new layout pass. screenW and
		// screenH are only updated after that pass has waited.
		if((screenW != UnityEngine.Screen.width) || (screenH != UnityEngine.Screen.height))
		{
			StartCoroutine(ChangeGlobalInfoDesk());
		}

		if(game_over)
		{
			switch(state_reset_result)
			{
				// The first tap only records its time and opens the count; it is not counted
				// itself.
				case STATE_E_RESET_RESULT.NONE:
					if(Input.GetMouseButtonDown(0))
					{
						pre_time_reset = (int)(Time.time * 1000);
						state_reset_result = STATE_E_RESET_RESULT.COUNTS;
						count_press_reset_result_game = 0;
					}
					break;
				case STATE_E_RESET_RESULT.COUNTS:
					if(Input.GetMouseButtonDown(0))
					{
						// Example: taps at 1000, 1200 and 1450 ms count twice. A tap at 1800 ms,
						// 350 ms after the last one, returns the state to NONE and is not counted.
						if(pre_time_reset + delta_press_reset > (int)(Time.time * 1000))
						{
							count_press_reset_result_game++;
							pre_time_reset = (int)(Time.time * 1000);
							// Once the count reaches number_click_reset_result, every further fast
							// tap resets the counters again. Only the counters of the current game
							// type are cleared, redrawn and saved with StoreResultGame.Dump.
							if(count_press_reset_result_game >= number_click_reset_result)
							{
								switch(StaticData.state_type_game)
								{
									case StaticData.TYPE_GAME.PC: StaticData.number_win_user = 0; StaticData.number_win_pc = 0; break;
									case StaticData.TYPE_GAME.USER: StaticData.number_win_white = 0; StaticData.number_win_black = 0; break;
								}
								switch(StaticData.state_type_game)
								{
									case StaticData.TYPE_GAME.PC:
									{
										UILabel lb_win_white = labelnumberWhite.GetComponent<UILabel>();
										lb_win_white.text = (StaticData.number_win_user).ToString();
										UILabel lb_win_black = labelnumberBlack.GetComponent<UILabel>();
										lb_win_black.text = (StaticData.number_win_pc).ToString();
									}
									break;
									case StaticData.TYPE_GAME.USER:
									{
										UILabel lb_win_white = labelnumberWhite.GetComponent<UILabel>();
										lb_win_white.text = (StaticData.number_win_white).ToString();
										UILabel lb_win_black = labelnumberBlack.GetComponent<UILabel>();
										lb_win_black.text = (StaticData.number_win_black).ToString();
									}
									break;
								}
								StoreResultGame.Dump();
							}
						}
						else
						{
							state_reset_result = STATE_E_RESET_RESULT.NONE;
						}
					}
					break;
			}
		}
		else
		{
			switch(state_ec_steps)
			{
				case STATE_E_STEPS.NONE:
					break;
				case STATE_E_STEPS.STEP1:
					// While a piece is selected, a press proposes its target. The check on
					// panelGamePole means presses made while the board panel is hidden are
					// ignored.
					if(Input.GetMouseButtonDown(0) && panelGamePole.activeSelf)
					{
						Vector3 vpos3 = Camera.main.ScreenToWorldPoint(Input.mousePosition);
						ShowStep2(vpos3);
					}
					break;
				case STATE_E_STEPS.STEP2:
					if(Input.GetMouseButtonUp(0))
					{
						// Both squares are read back from the marker positions, not from the
						// piece, and turned into grid cells; GetXYGreco then builds the move
						// string for the engine.
						Vector2 step1glpos = ScreenGlPosToXYDeskPos(showStep1.transform.position);
						Vector2 vglstep2 = ScreenGlPosToXYDeskPos(showStep2.transform.position);
                        PositionFigure pf = step_figure.GetComponent<PositionFigure>();
						string smove = pf.GetXYGreco(step1glpos) + pf.GetXYGreco(vglstep2);
						StaticData.log_game("[step] try move: " + smove);
						// On success the selection is cleared. On failure the piece stays selected
						// in STEP1 and only the target marker is hidden, so another target can be
						// tapped directly.
						if(CheckMoveStep(vglstep2, smove))
						{
							HideAllSteps();
						}
						else
						{
							state_ec_steps = STATE_E_STEPS.STEP1;
							showStep2.SetActive(false);
						}
					}
					break;
			}

			switch(state_ec)
			{
				// Any tap during an animated replay makes LoadMoves place the remaining moves at
				// once.
				case STATE_E_CHESS.LOAD:
					if(Input.GetMouseButtonDown(0))
					{
						state_ec = STATE_E_CHESS.LOADATONCE;
					}
					break;
			}
		}
	}
	
	/// <summary>
	/// Sets up a board from the FEN in StaticData.new_position. It replaces the old piece objects
	/// with one per piece listed by PoleEdit, hands the FEN to the engine, then either replays a
	/// stored game or opens a fresh one. It yields once, so the new pieces exist only from the next
	/// end of frame.
	/// </summary>
	public IEnumerator InitFiguresForNewPosition()
	{
		ArrayList listwhitefigs = new ArrayList();
		ArrayList listblackfigs = new ArrayList();
		
		Debug.Log("InitFiguresForNewPosition() " + StaticData.new_position);

		PoleEdit.GetArraiesFigsForNewPosition(ref listwhitefigs, ref listblackfigs);
		
		bool is_first_figure = true;
		int i_fig = 0;
		GameObject newfigure = null;
		PositionFigure posfig = null;
		TmpFIgure tmpfig = null;
		// Every old piece except startfigure is destroyed. startfigure is only reactivated,
		// because CreateFigure clones it and it is reused as the first piece below.
		for(int i = 0; i < listFiguries.Count; i++)
		{
			GameObject fig = listFiguries[i] as GameObject;
			fig.SetActive(true);
			if(startfigure != fig)
			{
				NGUITools.Destroy(fig);
			}
		}
		listFiguries.Clear();
		// Waiting for the end of the frame lets the destroyed objects go before new ones are
		// created. When this runs from the first layout pass, ChangeGlobalInfoDesk has also
		// computed tp1_lcl and sizecell_lcl by then.
		yield return new WaitForEndOfFrame();
		
		// Resets the engine game and sets current_color_move to WHITE before the FEN is applied
		// below.
		InitColorEngine(StaticData.state_color_game);
		
		// white figures
		for(int i = 0; i < listwhitefigs.Count; i_fig++, i++)
		{
			tmpfig = listwhitefigs[i] as TmpFIgure;
			// The first piece reuses startfigure; all the others are clones of it.
			if(is_first_figure)
			{
				is_first_figure = false;
				newfigure = startfigure;
			}
			else
			{
				newfigure = CreateFigure();
			}
			// i_fig keeps counting across the white and black loops, so the ids follow the order
			// in listFiguries, white pieces first.
			newfigure.name = "figure" + i_fig.ToString();
			listFiguries.Add(newfigure);
			
			posfig = newfigure.GetComponent<PositionFigure>();
			posfig.SetInfoDesk(tp1_lcl, sizecell_lcl);
			posfig.SetIFigure(i_fig);
			switch(StaticData.state_color_game)
			{
				case StaticData.COLOR_GAME_FIGURE.WHITE: posfig.SetXYPosGrid(tmpfig.current_x_desk, tmpfig.current_y_desk); break;
				// On a black desk the board is drawn turned around, so square (x, y) is placed at
				// (7 - x, 7 - y); for example (0,0) is shown at (7,7).
				case StaticData.COLOR_GAME_FIGURE.BLACK: posfig.SetXYPosGrid(7 - tmpfig.current_x_desk, 7 - tmpfig.current_y_desk); break;
			}
			switch(tmpfig.kind_figure)
			{
				case t_kind_figures.KING: posfig.SetColorKindFigure(StaticData.COLOR_GAME_FIGURE.WHITE, t_kind_figures.KING); break;
				case t_kind_figures.FERZE: posfig.SetColorKindFigure(StaticData.COLOR_GAME_FIGURE.WHITE, t_kind_figures.FERZE); break;
				case t_kind_figures.BISHOP: posfig.SetColorKindFigure(StaticData.COLOR_GAME_FIGURE.WHITE, t_kind_figures.BISHOP); break;
				case t_kind_figures.HORSE: posfig.SetColorKindFigure(StaticData.COLOR_GAME_FIGURE.WHITE, t_kind_figures.HORSE); break;
				case t_kind_figures.ROOK: posfig.SetColorKindFigure(StaticData.COLOR_GAME_FIGURE.WHITE, t_kind_figures.ROOK); break;
				case t_kind_figures.PAWN: posfig.SetColorKindFigure(StaticData.COLOR_GAME_FIGURE.WHITE, t_kind_figures.PAWN); break;
			}
		}
		
		// black figures
		for(int i = 0; i < listblackfigs.Count; i_fig++, i++)
		{
			tmpfig = listblackfigs[i] as TmpFIgure;
			if(is_first_figure)
			{
				is_first_figure = false;
				newfigure = startfigure;
			}
			else
			{
				newfigure = CreateFigure();
			}
			newfigure.name = "figure" + i_fig.ToString();
			listFiguries.Add(newfigure);
			
			posfig = newfigure.GetComponent<PositionFigure>();
			posfig.SetInfoDesk(tp1_lcl, sizecell_lcl);
			posfig.SetIFigure(i_fig);
			switch(StaticData.state_color_game)
			{
				case StaticData.COLOR_GAME_FIGURE.WHITE: posfig.SetXYPosGrid(tmpfig.current_x_desk, tmpfig.current_y_desk); break;
				case StaticData.COLOR_GAME_FIGURE.BLACK: posfig.SetXYPosGrid(7 - tmpfig.current_x_desk, 7 - tmpfig.current_y_desk); break;
			}
			switch(tmpfig.kind_figure)
			{
				case t_kind_figures.KING: posfig.SetColorKindFigure(StaticData.COLOR_GAME_FIGURE.BLACK, t_kind_figures.KING); break;
				case t_kind_figures.FERZE: posfig.SetColorKindFigure(StaticData.COLOR_GAME_FIGURE.BLACK, t_kind_figures.FERZE); break;
				case t_kind_figures.BISHOP: posfig.SetColorKindFigure(StaticData.COLOR_GAME_FIGURE.BLACK, t_kind_figures.BISHOP); break;
				case t_kind_figures.HORSE: posfig.SetColorKindFigure(StaticData.COLOR_GAME_FIGURE.BLACK, t_kind_figures.HORSE); break;
				case t_kind_figures.ROOK: posfig.SetColorKindFigure(StaticData.COLOR_GAME_FIGURE.BLACK, t_kind_figures.ROOK); break;
				case t_kind_figures.PAWN: posfig.SetColorKindFigure(StaticData.COLOR_GAME_FIGURE.BLACK, t_kind_figures.PAWN); break;
			}
		}

		// The FEN's side-to-move field is forced to "w" before it reaches the engine.
		SetColorForFen();
		
		StaticData.log_game("start fen game: " + StaticData.new_position);
		clrng.ce_SetPositionFen(StaticData.new_position);
		// For a black desk the engine's ce_Mirror is applied after the position is set, in line
		// with the turned board above.
		if(StaticData.state_color_game == StaticData.COLOR_GAME_FIGURE.BLACK)
		{
			clrng.ce_Mirror();
		}

		// The position read back from the engine is only written to the log.
		StringBuilder sfendesk = new StringBuilder(1024);
		clrng.ce_GetPositionFen(ref sfendesk);
		StaticData.log_game("chek fen: " + sfendesk.ToString());
		
		game_over = false;
		game_pause = false;
		
		// When a stored game is continued, the stored colour, game type, result flag and clock are
		// restored, and LoadMoves replays the moves on top of the FEN position. Otherwise the
		// clock starts at zero and the store is cleared for the new game.
		if(StaticData.load_pred_game)
		{
			WayOfSet ws = StoreWayOfSet.GetData();
			StaticData.log_game("[store] color game: " + ws.colorDesk, true);
			StaticData.state_color_game = ws.colorDesk;
			StaticData.state_type_game = ws.typegame;
			StaticData.fl_allow_update_result_data = ws.allowupdateresultgame;
			this.time_white_sec_game = ws.timesecwhite;
			this.time_white_min_game = ws.timeminwhite;
			this.time_black_sec_game = ws.timesecblack;
			this.time_black_min_game = ws.timeminblack;
			
			StartCoroutine(LoadMoves());
		}
		else
		{
			StaticData.fl_allow_update_result_data = true; // for undo on PC
			
			// free timer
			this.time_white_msec_game = 0;
			this.time_white_sec_game = 0;
			this.time_white_min_game = 0;
			this.time_black_msec_game = 0;
			this.time_black_sec_game = 0;
			this.time_black_min_game = 0;
			HideMessageGame();
			
			DisactiveAllFiguries();
			SetActiveNextColorForMoves(current_color_move, true);
			
			SetTimeWhite(string.Format("{0:D2}:{1:D2}", this.time_white_min_game, this.time_white_sec_game));
			SetTimeBlack(string.Format("{0:D2}:{1:D2}", this.time_black_min_game, this.time_black_sec_game));
			
			StoreWayOfSet.ClearListStore(StaticData.state_color_game, StaticData.state_type_game);
		}
	}

	/// <summary>
	/// Replaces the single character after the first space with "w". Example: "8/8/8/8/8/8/8/K6k b
	/// - - 0 1" becomes "8/8/8/8/8/8/8/K6k w - - 0 1".
	/// </summary>
	public void SetColorForFen()
	{
		StaticData.new_position = StaticData.new_position.Remove(StaticData.new_position.IndexOf(" ") + 1, 1);
		StaticData.new_position = StaticData.new_position.Insert(StaticData.new_position.IndexOf(" ") + 1, "w");
	}

	/// <summary>
	/// Creates the pieces with ids 0 to 31 in a fixed order that SetAllToStartPosition relies on.
	/// White gets 0-1 rooks, 2-3 bishops, 4-5 horses, 6 queen (FERZE), 7 king and 8-15 pawns; 16-31
	/// repeat this for black. No square is set here; InitPosition places them.
	/// </summary>
	public void CreateFiguries()
	{
		int i_fig = 0;
		GameObject newfigure = null;
		
		////
		// WHITE
		////
		
		listFiguries.Add(startfigure);
		// startfigure itself becomes id 0 instead of being cloned.
		startfigure.name = "figure" + i_fig.ToString();
		PositionFigure posfig = startfigure.GetComponent<PositionFigure>();
		posfig.SetInfoDesk(tp1_lcl, sizecell_lcl);
		posfig.SetIFigure(i_fig);
		posfig.SetColorKindFigure(StaticData.COLOR_GAME_FIGURE.WHITE, t_kind_figures.ROOK);
		
		/// ROOK
		i_fig++;
		// CreateFigure returns null when instantiation fails, and that piece is then left out of
		// the list.
		newfigure = CreateFigure();
		if(newfigure != null)
		{
			listFiguries.Add(newfigure);
			newfigure.name = "figure" + i_fig.ToString();
		
			posfig = newfigure.GetComponent<PositionFigure>();
			posfig.SetInfoDesk(tp1_lcl, sizecell_lcl);
			posfig.SetIFigure(i_fig);
			posfig.SetColorKindFigure(StaticData.COLOR_GAME_FIGURE.WHITE, t_kind_figures.ROOK);
		}
		
		/// BISHOP
		i_fig++;
		newfigure = CreateFigure();
		if(newfigure != null)
		{
			listFiguries.Add(newfigure);
			newfigure.name = "figure" + i_fig.ToString();
			
			posfig = newfigure.GetComponent<PositionFigure>();
			posfig.SetInfoDesk(tp1_lcl, sizecell_lcl);
			posfig.SetIFigure(i_fig);
			posfig.SetColorKindFigure(StaticData.COLOR_GAME_FIGURE.WHITE, t_kind_figures.BISHOP);
		}
		
		i_fig++;
		newfigure = CreateFigure();
		if(newfigure != null)
		{
			listFiguries.Add(newfigure);
            newfigure.name = "figure" + i_fig.ToString();
			
			posfig = newfigure.GetComponent<PositionFigure>();
			posfig.SetInfoDesk(tp1_lcl, sizecell_lcl);
			posfig.SetIFigure(i_fig);
			posfig.SetColorKindFigure(StaticData.COLOR_GAME_FIGURE.WHITE, t_kind_figures.BISHOP);
        }
		
		/// HORSE
		i_fig++;
		newfigure = CreateFigure();
		if(newfigure != null)
		{
			listFiguries.Add(newfigure);
            newfigure.name = "figure" + i_fig.ToString();
			
			posfig = newfigure.GetComponent<PositionFigure>();
			posfig.SetInfoDesk(tp1_lcl, sizecell_lcl);
			posfig.SetIFigure(i_fig);
			posfig.SetColorKindFigure(StaticData.COLOR_GAME_FIGURE.WHITE, t_kind_figures.HORSE);
        }
		
		i_fig++;
		newfigure = CreateFigure();
		if(newfigure != null)
		{
			listFiguries.Add(newfigure);
            newfigure.name = "figure" + i_fig.ToString();
			
			posfig = newfigure.GetComponent<PositionFigure>();
			posfig.SetInfoDesk(tp1_lcl, sizecell_lcl);
			posfig.SetIFigure(i_fig);
			posfig.SetColorKindFigure(StaticData.COLOR_GAME_FIGURE.WHITE, t_kind_figures.HORSE);
        }
		
		/// QUEEN
		i_fig++;
		newfigure = CreateFigure();
		if(newfigure != null)
		{
			listFiguries.Add(newfigure);
            newfigure.name = "figure" + i_fig.ToString();
			
			posfig = newfigure.GetComponent<PositionFigure>();
			posfig.SetInfoDesk(tp1_lcl, sizecell_lcl);
			posfig.SetIFigure(i_fig);
			posfig.SetColorKindFigure(StaticData.COLOR_GAME_FIGURE.WHITE, t_kind_figures.FERZE);
		}
		
		/// KING
		i_fig++;
		newfigure = CreateFigure();
		if(newfigure != null)
		{
			listFiguries.Add(newfigure);
            newfigure.name = "figure" + i_fig.ToString();
			
			posfig = newfigure.GetComponent<PositionFigure>();
			posfig.SetInfoDesk(tp1_lcl, sizecell_lcl);
			posfig.SetIFigure(i_fig);
			posfig.SetColorKindFigure(StaticData.COLOR_GAME_FIGURE.WHITE, t_kind_figures.KING);
		}
		
		/// PAWNS
		for(int i = 0; i < 8; i++)
		{
			i_fig++;
			newfigure = CreateFigure();
			if(newfigure != null)
			{
				listFiguries.Add(newfigure);
	            newfigure.name = "figure" + i_fig.ToString();
				
				posfig = newfigure.GetComponent<PositionFigure>();
				posfig.SetInfoDesk(tp1_lcl, sizecell_lcl);
				posfig.SetIFigure(i_fig);
				posfig.SetColorKindFigure(StaticData.COLOR_GAME_FIGURE.WHITE, t_kind_figures.PAWN);
			}
		}
		
		////
		// BLACK
		////
		
		/// ROOK
		i_fig++;
		newfigure = CreateFigure();
		if(newfigure != null)
		{
			listFiguries.Add(newfigure);
            newfigure.name = "figure" + i_fig.ToString();
			
			posfig = newfigure.GetComponent<PositionFigure>();
			posfig.SetInfoDesk(tp1_lcl, sizecell_lcl);
			posfig.SetIFigure(i_fig);
			posfig.SetColorKindFigure(StaticData.COLOR_GAME_FIGURE.BLACK, t_kind_figures.ROOK);
		}
		
		i_fig++;
		newfigure = CreateFigure();
		if(newfigure != null)
		{
			listFiguries.Add(newfigure);
            newfigure.name = "figure" + i_fig.ToString();
			
			posfig = newfigure.GetComponent<PositionFigure>();
			posfig.SetInfoDesk(tp1_lcl, sizecell_lcl);
			posfig.SetIFigure(i_fig);
			posfig.SetColorKindFigure(StaticData.COLOR_GAME_FIGURE.BLACK, t_kind_figures.ROOK);
		}
		
		/// BISHOP
		i_fig++;
		newfigure = CreateFigure();
		if(newfigure != null)
		{
			listFiguries.Add(newfigure);
            newfigure.name = "figure" + i_fig.ToString();
			
			posfig = newfigure.GetComponent<PositionFigure>();
			posfig.SetInfoDesk(tp1_lcl, sizecell_lcl);
			posfig.SetIFigure(i_fig);
			posfig.SetColorKindFigure(StaticData.COLOR_GAME_FIGURE.BLACK, t_kind_figures.BISHOP);
		}
		
		i_fig++;
		newfigure = CreateFigure();
		if(newfigure != null)
		{
			listFiguries.Add(newfigure);
            newfigure.name = "figure" + i_fig.ToString();
			
			posfig = newfigure.GetComponent<PositionFigure>();
			posfig.SetInfoDesk(tp1_lcl, sizecell_lcl);
			posfig.SetIFigure(i_fig);
			posfig.SetColorKindFigure(StaticData.COLOR_GAME_FIGURE.BLACK, t_kind_figures.BISHOP);
		}
		
		/// HORSE
		i_fig++;
		newfigure = CreateFigure();
		if(newfigure != null)
		{
			listFiguries.Add(newfigure);
            newfigure.name = "figure" + i_fig.ToString();
			
			posfig = newfigure.GetComponent<PositionFigure>();
			posfig.SetInfoDesk(tp1_lcl, sizecell_lcl);
			posfig.SetIFigure(i_fig);
			posfig.SetColorKindFigure(StaticData.COLOR_GAME_FIGURE.BLACK, t_kind_figures.HORSE);
		}
		
		i_fig++;
		newfigure = CreateFigure();
		if(newfigure != null)
		{
			listFiguries.Add(newfigure);
            newfigure.name = "figure" + i_fig.ToString();
			
			posfig = newfigure.GetComponent<PositionFigure>();
			posfig.SetInfoDesk(tp1_lcl, sizecell_lcl);
			posfig.SetIFigure(i_fig);
			posfig.SetColorKindFigure(StaticData.COLOR_GAME_FIGURE.BLACK, t_kind_figures.HORSE);
		}
		
		/// QUEEN
		i_fig++;
		newfigure = CreateFigure();
		if(newfigure != null)
		{
			listFiguries.Add(newfigure);
            newfigure.name = "figure" + i_fig.ToString();
			
			posfig = newfigure.GetComponent<PositionFigure>();
			posfig.SetInfoDesk(tp1_lcl, sizecell_lcl);
			posfig.SetIFigure(i_fig);
			posfig.SetColorKindFigure(StaticData.COLOR_GAME_FIGURE.BLACK, t_kind_figures.FERZE);
		}
		
		/// KING
		i_fig++;
		newfigure = CreateFigure();
		if(newfigure != null)
		{
			listFiguries.Add(newfigure);
            newfigure.name = "figure" + i_fig.ToString();
			
			posfig = newfigure.GetComponent<PositionFigure>();
			posfig.SetInfoDesk(tp1_lcl, sizecell_lcl);
			posfig.SetIFigure(i_fig);
			posfig.SetColorKindFigure(StaticData.COLOR_GAME_FIGURE.BLACK, t_kind_figures.KING);
		}
		
		/// PAWNS
		for(int i = 0; i < 8; i++)
		{
			i_fig++;
			newfigure = CreateFigure();
			if(newfigure != null)
			{
				listFiguries.Add(newfigure);
	            newfigure.name = "figure" + i_fig.ToString();
				
				posfig = newfigure.GetComponent<PositionFigure>();
				posfig.SetInfoDesk(tp1_lcl, sizecell_lcl);
				posfig.SetIFigure(i_fig);
				posfig.SetColorKindFigure(StaticData.COLOR_GAME_FIGURE.BLACK, t_kind_figures.PAWN);
			}
		}
	}

	/// <summary>
	/// Starts a standard game. Clocks and flags are reset, captured pieces come back, and every
	/// piece returns to its start square. Then either a stored game is replayed or the new game
	/// opens for the side to move.
	/// </summary>
	public void InitPosition()
	{
		StaticData.fl_allow_update_result_data = true; // for undo on PC
		
		// free timer
		this.time_white_msec_game = 0;
		this.time_white_sec_game = 0;
		this.time_white_min_game = 0;
		this.time_black_msec_game = 0;
		this.time_black_sec_game = 0;
		this.time_black_min_game = 0;
		
		game_over = false;
		game_pause = false;
		
		// Pieces captured in the last game are re-enabled here; SetAllToStartPosition only moves
		// them.
		EnableAllFiguries();
		HideMessageGame();
		SetAllToStartPosition();

		if(StaticData.load_pred_game)
		{
			WayOfSet ws = StoreWayOfSet.GetData();
			StaticData.log_game("[store] color game: " + ws.colorDesk, true);
			StaticData.state_color_game = ws.colorDesk;
			StaticData.state_type_game = ws.typegame;
			StaticData.fl_allow_update_result_data = ws.allowupdateresultgame;
			this.time_white_sec_game = ws.timesecwhite;
			this.time_white_min_game = ws.timeminwhite;
			this.time_black_sec_game = ws.timesecblack;
			this.time_black_min_game = ws.timeminblack;

			StartCoroutine(LoadMoves());
		}
		else
		{
			// White is to move after InitColorEngine, so in a computer game where the player has
			// black this call starts the engine's first move.
			DisactiveAllFiguries();
			SetActiveNextColorForMoves(current_color_move, true);
			
			SetTimeWhite(string.Format("{0:D2}:{1:D2}", this.time_white_min_game, this.time_white_sec_game));
			SetTimeBlack(string.Format("{0:D2}:{1:D2}", this.time_black_min_game, this.time_black_sec_game));
			
			StoreWayOfSet.ClearListStore(StaticData.state_color_game, StaticData.state_type_game);
		}		
	}
	
	/// <summary>
	/// Places the pieces by list index, so it needs the order from CreateFiguries. On a white desk,
	/// white uses rows 0-1 and black rows 6-7. On a black desk the colours swap rows and the king
	/// and queen swap files, king on 3 and queen on 4, matching the turned board.
	/// </summary>
	public void SetAllToStartPosition()
	{
		int currentpos = 0;
		GameObject figure = null;
		
		switch(StaticData.state_color_game)
		{
			case StaticData.COLOR_GAME_FIGURE.WHITE:
			{
				currentpos = 0;
				InitColorEngine(StaticData.COLOR_GAME_FIGURE.WHITE);
				
				// first line
				InitStartPosFigure(listFiguries[currentpos] as GameObject, 0, 0);
				currentpos++;
				// Indexes 0 to 7 go to files 0, 7, 2, 5, 1, 6, 3, 4: rooks on the corners, then
				// bishops, horses, queen and king.
				InitStartPosFigure(listFiguries[currentpos] as GameObject, 7, 0);
				currentpos++;
				InitStartPosFigure(listFiguries[currentpos] as GameObject, 2, 0);
				currentpos++;
				InitStartPosFigure(listFiguries[currentpos] as GameObject, 5, 0);
				currentpos++;
				InitStartPosFigure(listFiguries[currentpos] as GameObject, 1, 0);
				currentpos++;
				InitStartPosFigure(listFiguries[currentpos] as GameObject, 6, 0);
				currentpos++;
				InitStartPosFigure(listFiguries[currentpos] as GameObject, 3, 0);
				currentpos++;
				InitStartPosFigure(listFiguries[currentpos] as GameObject, 4, 0);
				// second line
				for(int i = 0; i < 8; i++)
				{
					currentpos++;
					figure = listFiguries[currentpos] as GameObject;
					
					PositionFigure posfig = figure.GetComponent<PositionFigure>();
					// Pawns also get their kind set back to PAWN, which undoes any promotion from
					// the last game; other pieces keep their kind.
					posfig.SetColorKindFigure(StaticData.COLOR_GAME_FIGURE.WHITE, t_kind_figures.PAWN);
					posfig.isStatefigure = PositionFigure.t_statefigure.NONE;
					TweenPosition tweenpos = posfig.GetComponent<TweenPosition>();
					tweenpos.enabled = false;
					
					posfig.SetXYPosGrid(i, 1);
				}
				
				// seventh line
				
				currentpos++;
				InitStartPosFigure(listFiguries[currentpos] as GameObject, 0, 7);
				currentpos++;
				InitStartPosFigure(listFiguries[currentpos] as GameObject, 7, 7);
				currentpos++;
				InitStartPosFigure(listFiguries[currentpos] as GameObject, 2, 7);
				currentpos++;
				InitStartPosFigure(listFiguries[currentpos] as GameObject, 5, 7);
				currentpos++;
				InitStartPosFigure(listFiguries[currentpos] as GameObject, 1, 7);
				currentpos++;
				InitStartPosFigure(listFiguries[currentpos] as GameObject, 6, 7);
				currentpos++;
				InitStartPosFigure(listFiguries[currentpos] as GameObject, 3, 7);
				currentpos++;
				InitStartPosFigure(listFiguries[currentpos] as GameObject, 4, 7);
				// eighth line
				for(int i = 0; i < 8; i++)
				{
					currentpos++;
					figure = listFiguries[currentpos] as GameObject;
					PositionFigure posfig = figure.GetComponent<PositionFigure>();
					posfig.isStatefigure = PositionFigure.t_statefigure.NONE;
					posfig.SetColorKindFigure(StaticData.COLOR_GAME_FIGURE.BLACK, t_kind_figures.PAWN);
					TweenPosition tweenpos = posfig.GetComponent<TweenPosition>();
					tweenpos.enabled = false;
					
					posfig.SetXYPosGrid(i, 6);
				}
			}
			break;
			case StaticData.COLOR_GAME_FIGURE.BLACK:
			{
				currentpos = 0;
				InitColorEngine(StaticData.COLOR_GAME_FIGURE.BLACK);
				
				// first line
				InitStartPosFigure(listFiguries[currentpos] as GameObject, 0, 7);
				currentpos++;
				InitStartPosFigure(listFiguries[currentpos] as GameObject, 7, 7);
				currentpos++;
				InitStartPosFigure(listFiguries[currentpos] as GameObject, 2, 7);
				currentpos++;
				InitStartPosFigure(listFiguries[currentpos] as GameObject, 5, 7);
				currentpos++;
				InitStartPosFigure(listFiguries[currentpos] as GameObject, 1, 7);
				currentpos++;
				InitStartPosFigure(listFiguries[currentpos] as GameObject, 6, 7);
				currentpos++;
				InitStartPosFigure(listFiguries[currentpos] as GameObject, 4, 7);
				currentpos++;
				InitStartPosFigure(listFiguries[currentpos] as GameObject, 3, 7);
				// second line
				for(int i = 0; i < 8; i++)
				{
					currentpos++;
					figure = listFiguries[currentpos] as GameObject;
					PositionFigure posfig = figure.GetComponent<PositionFigure>();
					posfig.isStatefigure = PositionFigure.t_statefigure.NONE;
					posfig.SetColorKindFigure(StaticData.COLOR_GAME_FIGURE.WHITE, t_kind_figures.PAWN);
					TweenPosition tweenpos = posfig.GetComponent<TweenPosition>();
					tweenpos.enabled = false;
					
					posfig.SetXYPosGrid(i, 6);
				}
				
				// seventh line
				
				currentpos++;
				InitStartPosFigure(listFiguries[currentpos] as GameObject, 0, 0);
				currentpos++;
				InitStartPosFigure(listFiguries[currentpos] as GameObject, 7, 0);
				currentpos++;
				InitStartPosFigure(listFiguries[currentpos] as GameObject, 2, 0);
				currentpos++;
				InitStartPosFigure(listFiguries[currentpos] as GameObject, 5, 0);
				currentpos++;
				InitStartPosFigure(listFiguries[currentpos] as GameObject, 1, 0);
				currentpos++;
				InitStartPosFigure(listFiguries[currentpos] as GameObject, 6, 0);
				currentpos++;
				InitStartPosFigure(listFiguries[currentpos] as GameObject, 4, 0);
				currentpos++;
				InitStartPosFigure(listFiguries[currentpos] as GameObject, 3, 0);
				// eighth line
				for(int i = 0; i < 8; i++)
				{
					currentpos++;
					figure = listFiguries[currentpos] as GameObject;
					PositionFigure posfig = figure.GetComponent<PositionFigure>();
					posfig.isStatefigure = PositionFigure.t_statefigure.NONE;
					posfig.SetColorKindFigure(StaticData.COLOR_GAME_FIGURE.BLACK, t_kind_figures.PAWN);
					TweenPosition tweenpos = posfig.GetComponent<TweenPosition>();
					tweenpos.enabled = false;
					
					posfig.SetXYPosGrid(i, 1);
				}
			}
			break;
		}
	}

	/// <summary>
	/// Turns off any running tween and clears the piece's state before snapping it to its cell, so
	/// an animation from the previous game cannot carry on.
	/// </summary>
	private void InitStartPosFigure(GameObject figure, int x, int y)
	{
		PositionFigure posfig = figure.GetComponent<PositionFigure>();
		TweenPosition tweenpos = posfig.GetComponent<TweenPosition>();
		tweenpos.enabled = false;
		posfig.isStatefigure = PositionFigure.t_statefigure.NONE;
		posfig.SetXYPosGrid(x, y);
	}
	
	/// <summary>
	/// Called after each finished move with the side now to move. In a computer game, if that side
	/// is not the player's colour, the engine is asked to move unless the game is already over;
	/// otherwise that colour's pieces are made active. With check_go set, a game over also closes
	/// input, saves the moves and opens the result panel.
	/// </summary>
	public static void SetActiveNextColorForMoves(StaticData.COLOR_GAME_FIGURE color, bool check_go)
	{
		StaticData.log_game("--- end move --- [check_go-" + check_go + "]");
		switch(StaticData.state_type_game)
		{
			case StaticData.TYPE_GAME.PC:
				
				// if now user move
				if(StaticData.state_color_game != color)
				{
					EngineChess en = self_object.GetComponent<EngineChess>();
					StringBuilder notation = new StringBuilder(128);

					StaticData.log_game("is GameOver (PC)?");
					if(en.clrng.ce_IsGameOver(ref notation))
					{
						StaticData.log_game("game over (PC): " + notation.ToString(), true);
						// When the game is already over on the computer's turn, a flag is set for
						// UndoGame. On its next run UndoGame clears the flag, treats the undo as a
						// single step and flips the side to move.
						StoreWayOfSet.SetOnlyOneStepForUndo(true);
					}
					else
					{
						// No piece is activated here on the computer's turn; DoneThinking plays
						// the engine's move once the search ends.
						en.StartThinking(t_kind_thread_thinking.THINKING);
					}
				}
				else
				{
					// make active figures
					SetActiveFiguriesFromColor(color);
				}
				
				break;
				
			case StaticData.TYPE_GAME.USER:
				
				// make active figures
				SetActiveFiguriesFromColor(color);
				
				break;
		}
		
		// The engine is asked again even if the branch above already asked, because only this
		// check opens the result panel.
		if(check_go)
		{
			// and check is game over
			EngineChess en = self_object.GetComponent<EngineChess>();
			StringBuilder notation = new StringBuilder(128);

			StaticData.log_game("is GameOver?");
			if(en.clrng.ce_IsGameOver(ref notation))
			{
				DisactiveAllFiguries();
				DumpMoves();
				en.ShowPanelWin(notation.ToString());
			}
			StaticData.log_game("game over: " + notation.ToString(), true);
		}
	}

	/////////////////////////////////

	private GameObject CreateFigure()
	{
		// Clones startfigure under the desk with the same position and scale. It points the
		// clone's UIButton tween at the clone's "Background" child; failures are only logged.
		GameObject figure = Instantiate(startfigure) as GameObject;
		
		if(figure)
		{
			figure.transform.parent = desk.transform;
			figure.transform.localPosition = startfigure.transform.localPosition;
			figure.transform.position = startfigure.transform.position;
			figure.transform.localScale = startfigure.transform.localScale;
			
			GameObject chbg = StaticData.getChildGameObject(figure, "Background");
			if(chbg)
			{
				UIButton btn = figure.GetComponent<UIButton>();
				btn.tweenTarget = chbg;
			}
			else
			{
				StaticData.error_log_game("error bg is null", true);
			}
        }
		else
		{
			StaticData.error_log_game("error figure is null", true);
		}
		return figure;
	}
	
	/// <summary>
	/// Applies the engine's move to the board. It finds the piece on the source square, opens a new
	/// move record and logs the notation, then picks the animation state from the notation and
	/// starts the tween. OnEventMessageThinking must set s_think_move and s_think_notation first.
	/// </summary>
	private void DoneThinking()
	{
		StaticData.log_game("done thinking: " + s_think_move + " " + s_think_notation, true);
		
		// The source square is parsed from the whole move string; the target is taken from the
		// text after its first two characters.
		Vector2 vposend = PositionFigure.XYGrecoToXYDesk(s_think_move);
		GameObject figure = GetFigureForYXPosDesk(vposend);

		if(figure)
		{
			StaticData.log_game("<color=green>--- new move ---</color>");
			NewMoveStore();

			GamePole.AddNewStrToLog(s_think_notation);
			
			String sMoveNewPosDesk = s_think_move.Substring(2);
			vposend = PositionFigure.XYGrecoToXYDesk(sMoveNewPosDesk);
			PositionFigure posfig = figure.GetComponent<PositionFigure>();
			// The target is stored as the current desk position before the notation checks,
			// because IsXPawnPassPresentInNotation compares that position with the source to
			// detect en passant.
			posfig.SetXYCurrentDeskPos(vposend);
			posfig.isStatefigure = PositionFigure.t_statefigure.TWEENPOSITIONGO;

			CheckCheck(s_think_notation);

			// En passant is tested before a plain capture, because its notation also contains "x";
			// castling is only checked when there is no capture.
			if(IsXPawnPassPresentInNotation(s_think_notation, figure))
				posfig.isStatefigure = PositionFigure.t_statefigure.TWEENPOSITIONGOOFFPAWN;				
			else if(IsXPresentInNotation(s_think_notation))
				posfig.isStatefigure = PositionFigure.t_statefigure.TWEENPOSITIONGOOFF;
			else if(IsOOOPresentInNotation(s_think_notation))
				posfig.isStatefigure = PositionFigure.t_statefigure.TWEENPOSITIONOOO;

			// A promotion, marked by "=" in the notation, overrides the states above. Example: for
			// "exd8=N+" the capture variant is kept, and GetCharPawn8ForNotation returns "n".
			if(IsPawn8PresentInNotation(s_think_notation))
			{
				if(IsXPresentInNotation(s_think_notation))
				{
					posfig.isStatefigure = PositionFigure.t_statefigure.TWEENPOSITIONGOOFFTHINKPAWN8;				
				}
				else
				{
					posfig.isStatefigure = PositionFigure.t_statefigure.TWEENPOSITIONGOTHINKPAWN8;
				}
				selectfigure = figure;
				// The letter is stored before the record and the kind change, since both read
				// sMovePawnNewKind and selectfigure.
				sMovePawnNewKind = GetCharPawn8ForNotation(s_think_notation);
				AddNewInfoForMoveStore(figure, sMovePawnNewKind);
				ChangeKindPawn8();
			}
			
			// The tween starts last, after the state and kind are settled.
			posfig.SetTweenXYPosGrid((int)vposend.x, (int)vposend.y);
		}
		else
		{
			ActionForErrorEngine("error get figure for pos: " + vposend + " color engine: " + StaticData.state_color_game);
		}
	}

///////////////////////////////////////	
	private void StartThinking(t_kind_thread_thinking thinkgoal)
	{
		// Returns without starting anything if the engine already reports a game over or another
		// search is running.
		StringBuilder notation = new StringBuilder(128);
		if(clrng.ce_IsGameOver(ref notation))
		{
			return;
		}
		
		if(s_thread_thinking != t_kind_thread_thinking.NONE)
			return;
		
		StaticData.log_game("thinking...", true);
		
		// The goal is stored before the search starts; OnEventMessageThinking uses it to choose
		// between playing the move and showing it as a hint.
		s_thread_thinking = thinkgoal;
		
		AnimationR.StartShowAnimR();
		
		if(clrng.ce_RunThinking())
		{
			StartCoroutine(WaitRunThinking());
		}
		else
		{
			// If the search fails to start, the flag is reset so a later request can start one.
			s_thread_thinking = t_kind_thread_thinking.NONE;
			AnimationR.StopShowAnimR(AnimationR.c_duration_tween_alfa);
			ActionForErrorEngine("Error start thinking!");
		}
	}
	
	/// <summary>
	/// Polls the engine every 0.2 seconds until it reports the search finished, then hands the
	/// result text to OnEventMessageThinking once.
	/// </summary>
	private IEnumerator WaitRunThinking()
	{
		while(true)
		{
			yield return new WaitForSeconds(0.2f);
			if(clrng.ce_GetStateThinking())
			{
				OnEventMessageThinking(clrng.ce_ResultThinking());
				break;
			}
		}
	}
	
	public void OnEventMessageThinking(string args)
	{
		StaticData.log_game("thinking done: " + args, true);

		StringBuilder sfendesk1 = new StringBuilder(128);
		clrng.ce_GetPositionFen(ref sfendesk1);
		StaticData.log_game("fen: " + sfendesk1.ToString());
		
		// The result has the form "flag;move;notation", for example "true;e7e5;e5". Any other
		// field count is reported through ActionForErrorEngine, which also unlocks the menu.
		string[] strings = args.Split(';');
		
		// The flag is lowered before the comparison, so "True" also counts as success.
		b_think_result = String.Compare(strings[0].ToLower(), "true") == 0;
		if(b_think_result == true)
		{
			switch(s_thread_thinking)
			{
				case t_kind_thread_thinking.THINKING:
				{
					if(strings.Length == 3)
					{
						s_think_move = strings[1];
						s_think_notation = strings[2];
						
						AnimationR.StopShowAnimR(AnimationR.c_duration_tween_alfa);
						
						// do pc move
						DoneThinking();
					}
					else
					{
						ActionForErrorEngine("Error get number prms for thiking");
					}
					
				}
				break;
				
				case t_kind_thread_thinking.THINKINGPROMT:
				{
					if(strings.Length == 3)
					{
						s_think_move = strings[1];
						s_think_notation = strings[2];
						
						AnimationR.StopShowAnimR(AnimationR.c_duration_tween_alfa);
						
						// make promt
						Vector2 vposstart = PositionFigure.XYGrecoToXYDesk(s_think_move.Substring(0, 2));
						// A hint reads the source and target squares from the move. It raises the
						// blink markers and any pieces on those squares, then makes both squares
						// blink.
						Vector2 vposend = PositionFigure.XYGrecoToXYDesk(s_think_move.Substring(2, 2));
						
						NGUITools.BringForward(showpoint1);
						NGUITools.BringForward(showpoint2);
						
						GameObject figurecurr = GetFigureForYXPosDesk(vposstart);
						if(figurecurr != null)
							NGUITools.BringForward(figurecurr);
						figurecurr = GetFigureForYXPosDesk(vposend);
						if(figurecurr != null)
							NGUITools.BringForward(figurecurr);

						StartBlimkPromt(vposstart, vposend);
						// The hint's move is then taken back in the engine with ec_UndoMove; the
						// board pieces are never moved for a hint.
						ec_UndoMove();
					}
					else
					{
						ActionForErrorEngine("Error get number prms for thiking");
					}
					
				}
				break;
			}
		}
		else
		{
			ActionForErrorEngine("Error result thinking!");
			AnimationR.StopShowAnimR(AnimationR.c_duration_tween_alfa);
		}
		
		// hint_lost is computed before the flag is cleared, and the flag must be NONE before the
		// StartThinking call below, which would otherwise return at once.
		bool hint_lost = !b_think_result && s_thread_thinking == t_kind_thread_thinking.THINKINGPROMT;
		s_thread_thinking = t_kind_thread_thinking.NONE;
		// a move made during the hint: the computer's answer waited for it
		if(hint_lost && StaticData.state_type_game == StaticData.TYPE_GAME.PC && current_color_move != StaticData.state_color_game)
			StartThinking(t_kind_thread_thinking.THINKING);
	}

	/// <summary>
	/// Runs when the promotion panel's fade ends. If the panel is now closed, the piece's
	/// CheckMovePawnTo8Row checks the chosen letter. A valid promotion passes the turn, changes the
	/// pawn's kind and unlocks the menu; otherwise the pawn tweens back to its source square.
	/// </summary>
	public void OnFinishedTweenAlphaPanelSelectFigs()
	{
		PositionFigure posfig = selectfigure.GetComponent<PositionFigure>();
		if(fl_show_panel_select_figure == false)
		{
			if(posfig.CheckMovePawnTo8Row(sMovePawnNewKind))
			{
				SetActiveNextColorForMoves(ChangeCurrentColorMove(), true);
				ChangeKindPawn8();
				GamePole.fl_disabel_menu = false;
			}
			else
			{
				posfig.isStatefigure = PositionFigure.t_statefigure.TWEENPOSITIONBACK;
				posfig.SetTweenXYPosGrid((int)posfig.GetXYDeskPos().x, (int)posfig.GetXYDeskPos().y);
			}
		}	
	}
	
	/// <summary>
	/// Every piece in the list, captured or not, gets isActive set from its colour.
	/// </summary>
	public static void SetActiveFiguriesFromColor(StaticData.COLOR_GAME_FIGURE color)
	{
		for(int i = 0; i < listFiguries.Count; i++)
		{
			GameObject fig = listFiguries[i] as GameObject;
			PositionFigure posfig = fig.GetComponent<PositionFigure>();
			if(posfig.GetColorFigure() == color)
				posfig.isActive = true;
			else
				posfig.isActive = false;
		}
	}
	
	/// <summary>
	/// Flips the side to move and returns the new side.
	/// </summary>
	public static StaticData.COLOR_GAME_FIGURE ChangeCurrentColorMove()
	{
		switch(current_color_move)
		{
			case StaticData.COLOR_GAME_FIGURE.WHITE: current_color_move = StaticData.COLOR_GAME_FIGURE.BLACK; break;
			case StaticData.COLOR_GAME_FIGURE.BLACK: current_color_move = StaticData.COLOR_GAME_FIGURE.WHITE; break;
		}
		return current_color_move;
	}
	
	/// <summary>
	/// Disables the first enabled piece on the square and records it as a non-engine item of the
	/// current move record, which UndoGame later re-enables. If no enabled piece is there, only an
	/// error is logged.
	/// </summary>
	public static void RemoveFigureFromDesk(Vector2 pos)
	{
		for(int i = 0; i < listFiguries.Count; i++)
		{
			GameObject fig = listFiguries[i] as GameObject;
			PositionFigure posfig = fig.GetComponent<PositionFigure>();

			if(posfig.isEnable == true && posfig.GetXYDeskPos() == pos)
			{
				posfig.isEnable = false;
				AddNewInfoForMoveStore(fig, false);
				return;
			}
		}
		ActionForErrorEngine("error pos from remove figure: " + pos);
	}

	public static bool IsXPresentInNotation(string notation)
	{
		bool b = false;
		if(notation.Contains("x"))
			b = true;

		return b;
	}

	/// <summary>
	/// Detects en passant: the capturing piece is a pawn, its current position is one file away
	/// from its desk position, and no enabled piece stands on the target. It must run after the
	/// target is set as the current position, while the desk position is still the source.
	/// </summary>
	public static bool IsXPawnPassPresentInNotation(string notation, GameObject figure)
	{
		if(notation.Contains("x"))
		{
			PositionFigure pf = figure.GetComponent<PositionFigure>();
			switch(pf.GetKindFigure())
			{
			case t_kind_figures.PAWN:
				
				Vector2 pcurr = pf.GetXYCurrentDeskPos();
				Vector2 pdest = pf.GetXYDeskPos();
				
				if(Mathf.Abs(pcurr.x - pdest.x) == 1.0f && GetKindFigureForXYDesk(pcurr) == t_kind_figures.NONE)
				{
					StaticData.log_game("it`s capture en passant!", true);
					return true;
				}
				break;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Matches both kinds of castling, since "O-O-O" also contains "O-O".
	/// </summary>
	public static bool IsOOOPresentInNotation(string notation)
	{
		bool b = false;
		if(notation.Contains("O-O-O") || notation.Contains("O-O"))
			b = true;
		
		return b;
	}
	
	/// <summary>
	/// "=" appears in the notation only for a promotion, as in "e8=Q".
	/// </summary>
	public bool IsPawn8PresentInNotation(string notation)
	{
		bool b = false;
		if(notation.Contains("="))
			b = true;
		
		return b;
	}

///////////////////
	public static void ToDoOOO(Vector2 pos_king)
	{
		// Moves the castling rook after the king, choosing the rook's corner and new cell from the
		// king's target cell. On a white desk, a king on file 2 moves the rook from file 0 to 3,
		// and a king on file 6 moves it from 7 to 5. On a black desk the files are mirrored: a
		// king on 1 moves the rook from 0 to 2, and a king on 5 moves it from 7 to 4.
		Vector2 posrook = new Vector2();
		Vector2 posnewrook = new Vector2();

		switch(StaticData.state_color_game)
		{
			case StaticData.COLOR_GAME_FIGURE.WHITE:
			{
				if(pos_king == new Vector2(2, 0))
				{
					posrook.Set(0, 0);
					posnewrook.Set(3, 0);
				}
				else if(pos_king == new Vector2(2, 7))
				{
					posrook.Set(0, 7);
					posnewrook.Set(3, 7);
				}
				else if(pos_king == new Vector2(6, 0))
				{
					posrook.Set(7, 0);
					posnewrook.Set(5, 0);
				}
				else if(pos_king == new Vector2(6, 7))
				{
					posrook.Set(7, 7);
					posnewrook.Set(5, 7);
				}
				
				// move rook
				for(int i = 0; i < listFiguries.Count; i++)
				{
					GameObject fig = listFiguries[i] as GameObject;
					PositionFigure posfig = fig.GetComponent<PositionFigure>();
					// The first piece found on the rook's cell is tweened; its colour and kind are
					// not checked.
					if(posfig.GetXYDeskPos() == posrook)
					{
						NGUITools.BringForward(fig);
						posfig.isStatefigure = PositionFigure.t_statefigure.TWEENPOSITIONGOROOK;
						posfig.SetTweenXYPosGrid((int)posnewrook.x, (int)posnewrook.y);
						break;
					}
				}
			}
				break;
			case StaticData.COLOR_GAME_FIGURE.BLACK:
			{
				if(pos_king == new Vector2(1, 0))
				{
					posrook.Set(0, 0);
					posnewrook.Set(2, 0);
				}
				else if(pos_king == new Vector2(1, 7))
				{
					posrook.Set(0, 7);
					posnewrook.Set(2, 7);
				}
				else if(pos_king == new Vector2(5, 0))
				{
					posrook.Set(7, 0);
					posnewrook.Set(4, 0);
				}
				else if(pos_king == new Vector2(5, 7))
				{
					posrook.Set(7, 7);
					posnewrook.Set(4, 7);
				}
				
				// move rook
				for(int i = 0; i < listFiguries.Count; i++)
				{
					GameObject fig = listFiguries[i] as GameObject;
					PositionFigure posfig = fig.GetComponent<PositionFigure>();
					if(posfig.GetXYDeskPos() == posrook)
					{
						NGUITools.BringForward(fig);
						posfig.isStatefigure = PositionFigure.t_statefigure.TWEENPOSITIONGOROOK;
						posfig.SetTweenXYPosGrid((int)posnewrook.x, (int)posnewrook.y);
						break;
					}
				}
			}
				break;
		}
	}
	
	/// <summary>
	/// Closes input for every piece; callers reopen it for one colour through
	/// SetActiveNextColorForMoves or SetActiveFiguriesFromColor.
	/// </summary>
	public static void DisactiveAllFiguries()
	{
		PositionFigure posfig = null;
		GameObject fig = null;
		for(int i = 0; i < listFiguries.Count; i++)
		{
			fig = listFiguries[i] as GameObject;
			posfig = fig.GetComponent<PositionFigure>();
			posfig.isActive = false;
		}
	}
	
	/// <summary>
	/// Brings every captured piece back into play before a new standard game.
	/// </summary>
	public static void EnableAllFiguries()
	{
		PositionFigure posfig = null;
		GameObject fig = null;
		for(int i = 0; i < listFiguries.Count; i++)
		{
			fig = listFiguries[i] as GameObject;
			posfig = fig.GetComponent<PositionFigure>();
			if(posfig.isEnable == false)
				posfig.isEnable = true;
		}
	}
	
	/// <summary>
	/// Mirrors rank digits by replacing each digit d with 9 - d and copying every other character.
	/// Example: "e2e4" becomes "e7e5" and "Nf3" becomes "Nf6"; a "0" would become "9".
	/// </summary>
	public static string RotateAllYInNotation(string notation)
	{
		string str = string.Empty;
		
		for(int i = 0; i < notation.Length; i++)
		{
			if(notation[i] >= '0' && notation[i] <= '9')
			{
				// The difference between the two code points is the digit's numeric value.
				int int32 = Char.ConvertToUtf32(notation[i].ToString(), 0) - 
					Char.ConvertToUtf32("0", 0);
				int32 = 9 - int32;
				str += int32.ToString();
			}
			else
			{
				str += notation[i];
			}
		}
		return str;
	}
	
	/// <summary>
	/// Returns the kind of the enabled piece on the cell, or NONE when no enabled piece is there.
	/// </summary>
	public static t_kind_figures GetKindFigureForXYDesk(Vector2 pos)
	{
		t_kind_figures kf = t_kind_figures.NONE;
		PositionFigure posfig = null;
		GameObject fig = null;
		for(int i = 0; i < listFiguries.Count; i++)
		{
			fig = listFiguries[i] as GameObject;
			posfig = fig.GetComponent<PositionFigure>();
			if(posfig.isEnable == true && posfig.GetXYDeskPos() == pos)
			{
				kf = posfig.GetKindFigure();
				break;
			}
		}
		
		return kf;
	}

	/// <summary>
	/// Sets the piece that ChangeKindPawn8 and the promotion handlers read.
	/// </summary>
	public static void SetSelectedFigure(GameObject figure)
	{
		selectfigure = figure;
	}

///////////////////	
	public void OnClickBtnPromt()
	{
		// Ignored while the menu is locked; StartThinking also refuses while any search is
		// running.
		if(GamePole.fl_disabel_menu)
			return;		

		StartThinking(t_kind_thread_thinking.THINKINGPROMT);
	}
	
	public void onClickBtnUndo()
	{
		// Undo is refused while a search is running, so the engine position is never taken back
		// during a search.
		if(GamePole.fl_disabel_menu || s_thread_thinking != t_kind_thread_thinking.NONE)
			return;
		
		HideAllSteps();
		int countdone = 0;
		switch(StaticData.state_type_game)
		{
			case StaticData.TYPE_GAME.PC:
				// Only 0 or 1 engine undos per call are accepted in a computer game; any other
				// count is logged as an error.
				countdone = UndoGame(true);
				if(countdone != 1 && countdone != 0)
				{
					ActionForErrorEngine("Error count undo PC(2): " + countdone);
				}
				break;
			case StaticData.TYPE_GAME.USER:
				countdone = UndoGame(false);
				if(countdone != 1)
				{
					if(countdone != 0)
						ActionForErrorEngine("Error count undo PC(3): " + countdone);
				}
				else
				{
					// In a two-player game the turn only changes when exactly one move was taken
					// back. check_go is false, so the restored position is not tested for game
					// over.
					SetActiveNextColorForMoves(ChangeCurrentColorMove(), false);
				}
				break;
		}
	}
	
	/// <summary>
	/// Each promotion button hides the panel and stores its letter, which
	/// OnFinishedTweenAlphaPanelSelectFigs then reads through sMovePawnNewKind.
	/// </summary>
	public void OnClickSelectBishop()
	{
		PositionFigure posfig = selectfigure.GetComponent<PositionFigure>();
		posfig.HidePanelSelectFgrs();
		
		sMovePawnNewKind = "b";
	}

	public void OnClickSelectHorse()
	{
		PositionFigure posfig = selectfigure.GetComponent<PositionFigure>();
		posfig.HidePanelSelectFgrs();
		
		sMovePawnNewKind = "n";
	}

	public void OnCLickSelectRook()
	{
		PositionFigure posfig = selectfigure.GetComponent<PositionFigure>();
		posfig.HidePanelSelectFgrs();
		
		sMovePawnNewKind = "r";
	}

	public void OnClickSelectFerze()
	{
		PositionFigure posfig = selectfigure.GetComponent<PositionFigure>();
		posfig.HidePanelSelectFgrs();

		sMovePawnNewKind = "q";
	}

	/// <summary>
	/// Takes the last character of the notation, or the one before it when the notation ends in
	/// "+", and lowers it. Example: "e8=Q+" gives "q", and "bxa1=R" gives "r".
	/// </summary>
	public string GetCharPawn8ForNotation(string notation)
	{
		string stridfigure = String.Empty;

		if(notation[notation.Length - 1] == '+')
		{
			stridfigure = Char.ToString(notation[notation.Length - 2]);
		}
		else
		{
			stridfigure = Char.ToString(notation[notation.Length - 1]);
		}
		stridfigure = stridfigure.ToLower();			
		return stridfigure;
	}

	/// <summary>
	/// Changes the selected piece's kind, keeping its colour, according to sMovePawnNewKind; an
	/// unknown letter only logs an error and leaves the piece as it is.
	/// </summary>
	public static void ChangeKindPawn8()
	{
		PositionFigure posfig = selectfigure.GetComponent<PositionFigure>();
		if(sMovePawnNewKind == "b")
		{
			posfig.SetColorKindFigure(posfig.GetColorFigure(), EngineChess.t_kind_figures.BISHOP);
		}
		else if(sMovePawnNewKind == "n")
		{
			posfig.SetColorKindFigure(posfig.GetColorFigure(), EngineChess.t_kind_figures.HORSE);
		}
		else if(sMovePawnNewKind == "r")
		{
			posfig.SetColorKindFigure(posfig.GetColorFigure(), EngineChess.t_kind_figures.ROOK);
		}
		else if(sMovePawnNewKind == "q")
		{
			posfig.SetColorKindFigure(posfig.GetColorFigure(), EngineChess.t_kind_figures.FERZE);
		}
		else
		{
			StaticData.error_log_game("error: not correct char for spawn8", true);
		}
	}

//////////////////////////////////
	private int GetDifficultyGame()
	{
		// The result also becomes the engine time limit in InitColorEngine. Example:
		// difficulty_game 0.3 gives (30 + 1) * 1000 = 31000.
		int difficulty = (int)((StaticData.difficulty_game  * 100 + 1) * 1000);
		return difficulty;
	}

	/// <summary>
	/// Shows the end of a game. It takes a board screenshot and shows an interstitial, then
	/// switches to the result panel and sets its label from the engine's result text. Win counters
	/// are updated at most once per game, and the coroutine ends by saving the counters and the
	/// moves.
	/// </summary>
	public IEnumerator UpdateResultData(string notation)
	{
		StaticData.log_game("show end game");
		// Half a second passes before the capture. The end-of-frame yield is needed because
		// ReadPixels in SaveScreenPoleToJPGFile copies from the frame just rendered.
		yield return new WaitForSeconds(0.5f);
		yield return new WaitForEndOfFrame();
		SaveScreenPoleToJPGFile();

		yield return new WaitForSeconds(0.5f);
		
		
		StaticData.ShowInterstitial();
		
		GamePole.fl_disabel_menu = true;
		// game_over is set only after the screenshot and the ad, so the clocks keep running during
		// those waits.
		game_over = true;
		panelGamePole.SetActive(false);
		panelWin.SetActive(true);
		switch(StaticData.state_type_game)
		{
			case StaticData.TYPE_GAME.PC:
				img_win_user.SetActive(true);
				img_win_pc.SetActive(true);
				img_win_white.SetActive(false);
				img_win_black.SetActive(false);
				break;
			case StaticData.TYPE_GAME.USER:
				img_win_user.SetActive(false);
				img_win_pc.SetActive(false);
				img_win_white.SetActive(true);
				img_win_black.SetActive(true);
				if(StaticData.fl_allow_update_result_data)
				{
					NGUITools.PlaySound(clipWin);
				}
				break;
		}
		
		UILabel lb = labelWin.GetComponent<UILabel>();
		// Draws are matched by their exact result strings; any other text counts as a win for one
		// side.
		if(String.Compare(notation, "1/2-1/2 {Draw: stalemate}") == 0)
		{
			lb.text = "Stalemate";
			StaticData.log_game("GAME OVER: Stalemate");
		}
		else if(String.Compare(notation, "1/2-1/2 {Draw: material}") == 0)
		{
			lb.text = "Draw";
			StaticData.log_game("GAME OVER: Draw");
		}
		else if(String.Compare(notation, "1/2-1/2 {Draw: 3rd repetition}") == 0)
		{
			lb.text = "Draw";
			StaticData.log_game("GAME OVER: Draw (2)");
		}
		else
		{
			// On a white desk, "0-1 {Black mates}" is a loss for the player or a black win. On a
			// black desk the same text is shown as a loss for the player or a white win. Any other
			// result is read the other way round.
			switch(StaticData.state_color_game)
			{
				case StaticData.COLOR_GAME_FIGURE.WHITE:
				{
					if(String.Compare(notation, "0-1 {Black mates}") == 0)
					{
						switch(StaticData.state_type_game)
						{
							case StaticData.TYPE_GAME.PC: 
								lb.text = "YOU LOST!";
								StaticData.log_game("YOU LOST! (PC)");
								StaticData.StrWin = "Games completed.\nYou lost."; 
								if(StaticData.fl_allow_update_result_data)
								{
									StaticData.number_win_pc++;
								}
								break;
							case StaticData.TYPE_GAME.USER:
								lb.text = "BLACK WON!";
								StaticData.log_game("BLACK WON! (USER)");
								StaticData.StrWin = "Games completed.\nBlack won!";
								if(StaticData.fl_allow_update_result_data)
								{
									StaticData.number_win_black++;
								}
								break;
						}
					}
					else
					{
						switch(StaticData.state_type_game)
						{
							case StaticData.TYPE_GAME.PC:
								lb.text = "YOU WON!";
								StaticData.log_game("YOU WON! (PC)");
								StaticData.StrWin = "Games completed.\nYou won!";
								if(StaticData.fl_allow_update_result_data)
								{
									StaticData.number_win_user++;
									NGUITools.PlaySound(clipWin);
								}
								break;
							case StaticData.TYPE_GAME.USER:
								lb.text = "WHITE WON!";
								StaticData.log_game("WHITE WON! (USER)");
								StaticData.StrWin = "Games completed.\nWhite won!";
								if(StaticData.fl_allow_update_result_data)
								{
									StaticData.number_win_white++;
								}
								break;
						}
					}
				}
				break;
				case StaticData.COLOR_GAME_FIGURE.BLACK:
				{
					if(String.Compare(notation, "0-1 {Black mates}") == 0)
					{
						switch(StaticData.state_type_game)
						{
							case StaticData.TYPE_GAME.PC: 
								lb.text = "YOU LOST!";
								StaticData.log_game("YOU LOST! (PC bl)");
								StaticData.StrWin = "Games completed.\nYou lost.";
								if(StaticData.fl_allow_update_result_data)
								{
									StaticData.number_win_pc++;
								}
								break;
							case StaticData.TYPE_GAME.USER:
								lb.text = "WHITE WON!";
								StaticData.log_game("WHITE WON! (USER bl)");
								StaticData.StrWin = "Games completed.\nWhite won!";
								if(StaticData.fl_allow_update_result_data)
								{
									StaticData.number_win_white++;
								}
								break;
						}
					}
					else
					{
						switch(StaticData.state_type_game)
						{
							case StaticData.TYPE_GAME.PC:
								lb.text = "YOU WON!";
								StaticData.log_game("YOU WON! (PC bl)");
								StaticData.StrWin = "Games completed.\nYou won!";
								if(StaticData.fl_allow_update_result_data)
								{
									StaticData.number_win_user++;
									NGUITools.PlaySound(clipWin);
								}
								break;
							case StaticData.TYPE_GAME.USER:
								lb.text = "BLACK WON!";
								StaticData.log_game("BLACK WON! (USER bl)");
								StaticData.StrWin = "Games completed.\nBlack won!";
								if(StaticData.fl_allow_update_result_data)
								{
									StaticData.number_win_black++;
								}
								break;
						}
					}
				}
				break;
			}
		}
		
		// The flag always ends false, so showing a result again for the same game, for example
		// after ClickBtnBackGame, leaves the counters alone; DumpMoves saves the flag with the
		// game.
		if(StaticData.fl_allow_update_result_data)
			StaticData.fl_allow_update_result_data = false;
		
		// The white label shows the player's or white's wins, and the black label the computer's
		// or black's, depending on the game type.
		switch(StaticData.state_type_game)
		{
			case StaticData.TYPE_GAME.PC:
			{
				UILabel lb_win_white = labelnumberWhite.GetComponent<UILabel>();
				lb_win_white.text = (StaticData.number_win_user).ToString();
				UILabel lb_win_black = labelnumberBlack.GetComponent<UILabel>();
				lb_win_black.text = (StaticData.number_win_pc).ToString();
			}
			break;
			case StaticData.TYPE_GAME.USER:
			{
				UILabel lb_win_white = labelnumberWhite.GetComponent<UILabel>();
				lb_win_white.text = (StaticData.number_win_white).ToString();
				UILabel lb_win_black = labelnumberBlack.GetComponent<UILabel>();
				lb_win_black.text = (StaticData.number_win_black).ToString();
			}
			break;
		}
		
		StoreResultGame.Dump();
		DumpMoves();
	}
	
	/// <summary>
	/// Closes the pause panel first, then runs UpdateResultData as a coroutine.
	/// </summary>
	public void ShowPanelWin(string notation)
	{
		GamePole.ClosePauseGame();
		StartCoroutine(UpdateResultData(notation));
	}

	/// <summary>
	/// Unlocks the menu and shows the board panel again.
	/// </summary>
	public void HidePanelWin()
	{
		GamePole.fl_disabel_menu = false;
		panelGamePole.SetActive(true);
		panelWin.SetActive(false);
	}

	/// <summary>
	/// Result panel buttons do nothing while is_enable_menu_win is false. Before the main menu
	/// loads, the moves are saved, the banner is removed and the mode goes back to STANDART.
	/// </summary>
	public void ClickBtnMainMenu()
	{
		if(!is_enable_menu_win)
			return;

		DumpMoves();
		
		AdMobManager.cntrladmob.destroyBanner();
		
		StaticData.mode_game = StaticData.MODE_GAME.STANDART;
		Application.LoadLevel("GameMainMenu");
	}
	
	public void CLickBtnResetGame()
	{
		if(!is_enable_menu_win)
			return;
		
		// load_pred_game is cleared, so InitPosition or InitFiguresForNewPosition starts a fresh
		// game instead of replaying the store.
		StaticData.load_pred_game = false;
		HidePanelWin();
		
		switch(StaticData.mode_game)
		{
			case StaticData.MODE_GAME.STANDART:  InitPosition(); break;
			case StaticData.MODE_GAME.FEN: StartCoroutine(InitFiguresForNewPosition()); break;
		}
		
		// The check light is also hidden and the move log panel emptied.
		WrapShowLightCheck(false);
		GamePole.ClearListStrLog();
	}
	
	/// <summary>
	/// Returns to the board after the result without resetting it; check_go is false, so the result
	/// panel does not open again at once.
	/// </summary>
	public void ClickBtnBackGame()
	{
		if(!is_enable_menu_win)
			return;
		
		game_over = false;
		HidePanelWin();
		DisactiveAllFiguries();
		SetActiveNextColorForMoves(current_color_move, false);
	}
	
	public void ClickBtnGC()
	{
		if(!is_enable_menu_win)
			return;
	}
	
	public void SetTimeWhite(string stime)
	{
		UILabel lb_timer = labelTimeWhite.GetComponent<UILabel>();
		lb_timer.text = stime;
	}
	
	public void SetTimeBlack(string stime)
	{
		UILabel lb_timer = labelTimeBlack.GetComponent<UILabel>();
		lb_timer.text = stime;
	}
	
	public void SetMessageGame(string smessage)
	{
		labelMessageGame.SetActive(true);
		UILabel lb_timer = labelMessageGame.GetComponent<UILabel>();
		lb_timer.text = smessage;
	}
	
	public void HideMessageGame()
	{
		labelMessageGame.SetActive(false);
	}
	
	/// <summary>
	/// Ticks every 0.1 seconds for as long as the component lives, adding time to the side to move
	/// unless the game is paused or over.
	/// </summary>
	public IEnumerator UpdateTimeGame()
	{
		while(true) 
		{
			if(!game_pause && !game_over)
			{
				switch(current_color_move)
				{
					case StaticData.COLOR_GAME_FIGURE.WHITE: 
						IncWhiteTime();
						break;
					case StaticData.COLOR_GAME_FIGURE.BLACK:
						IncBlackTime();
						break;
				}
			}
			
			yield return new WaitForSeconds(0.1f);
		}
	}

	/// <summary>
	/// Ten ticks make one second. The label is refreshed at each second boundary before the seconds
	/// field advances, so it shows the value from before this tick. Minutes wrap from 99 to 0.
	/// </summary>
	private void IncWhiteTime()
	{
		this.time_white_msec_game++;
		if(this.time_white_msec_game == 10)
		{
			UpdateLblTimeGame();
			this.time_white_msec_game = 0;
			this.time_white_sec_game++;
			if(this.time_white_sec_game == 60)
			{
				this.time_white_sec_game = 0;
				this.time_white_min_game++;
				if(this.time_white_min_game == 100)
				{
					this.time_white_min_game = 0;
					
				}
			}
		}
	}
	
	private void IncBlackTime()
	{
		this.time_black_msec_game++;
		if(this.time_black_msec_game == 10)
		{
			UpdateLblTimeGame();
			this.time_black_msec_game = 0;
			this.time_black_sec_game++;
			if(this.time_black_sec_game == 60)
			{
				this.time_black_sec_game = 0;
				this.time_black_min_game++;
				if(this.time_black_min_game == 100)
				{
					this.time_black_min_game = 0;
					
				}
			}
		}
	}
	
	/// <summary>
	/// Only the label of the side to move is refreshed; both desk colours take the same path.
	/// </summary>
	private void UpdateLblTimeGame()
	{
		switch(StaticData.state_color_game)
		{
			case StaticData.COLOR_GAME_FIGURE.WHITE: 
			    switch(current_color_move)
			    {
			        case StaticData.COLOR_GAME_FIGURE.WHITE:
			            SetTimeWhite(string.Format("{0:D2}:{1:D2}", this.time_white_min_game, this.time_white_sec_game));
				        break;
			        case StaticData.COLOR_GAME_FIGURE.BLACK:
				        SetTimeBlack(string.Format("{0:D2}:{1:D2}", this.time_black_min_game, this.time_black_sec_game));
				        break;
			    }
			    break;
			case StaticData.COLOR_GAME_FIGURE.BLACK:
			    switch(current_color_move)
			    {
			        case StaticData.COLOR_GAME_FIGURE.WHITE:
					    SetTimeWhite(string.Format("{0:D2}:{1:D2}", this.time_white_min_game, this.time_white_sec_game));
					    break;
				    case StaticData.COLOR_GAME_FIGURE.BLACK:
				        SetTimeBlack(string.Format("{0:D2}:{1:D2}", this.time_black_min_game, this.time_black_sec_game));
				        break;
			    }
			    break;
		}
	}

	/// <summary>
	/// A "+" in the notation lights the king in check, plays the check sound and shows "CHECK"; any
	/// other move hides the message. It must run before the side to move is flipped, because
	/// ShowLightCheck picks the king whose colour is not current_color_move.
	/// </summary>
	public static void CheckCheck(string notation)
	{
		EngineChess engchess = self_object.GetComponent<EngineChess>();
		
		if(notation.Contains("+"))
		{
			engchess.WrapShowLightCheck(true);
			PlayClipCheck();
			engchess.SetMessageGame("CHECK");
		}
		else
		{
			engchess.HideMessageGame();
		}
	}
	
	/// <summary>
	/// Pre-checks a pawn step onto the last row for the promotion path. The step must be exactly
	/// one row, either straight onto an empty cell or one file aside onto an occupied cell that is
	/// not a king. Example: (4,6) to (5,7) with a rook there passes, while the same step onto an
	/// empty cell or a king fails.
	/// </summary>
	public static bool CheckPosPawn8(Vector2 newpos, Vector2 currentpos)
	{
		bool fl_result_move = true;

		if(Mathf.Abs(newpos.y - currentpos.y) != 1)
			return false;
		
		t_kind_figures kind_figure_prev = EngineChess.GetKindFigureForXYDesk(newpos);
		StaticData.log_game("kind pawn8: " + kind_figure_prev + " newpos: " + newpos + " currpos:" + currentpos, true);
		if(newpos.x == currentpos.x)
		{
			if(kind_figure_prev != t_kind_figures.NONE)
				return false;
		}
		else if(Mathf.Abs(newpos.x - currentpos.x) == 1)
		{
			if(kind_figure_prev == t_kind_figures.NONE ||
			   kind_figure_prev == t_kind_figures.KING)
				return false;
		}
		else if(Mathf.Abs(newpos.x - currentpos.x) >= 1)
		{
			// Reached only when the file distance is more than one, since a one-file step is
			// handled above.
			fl_result_move = false;
		}

		return fl_result_move;
	}
	
/////////////////// CHESS ENGINE METHODS ////////////////////	
	public static bool ec_CheckMove(string command, ref StringBuilder notation)
	{
		// Static bridges to the engine through self_object; CheckMoveStep uses ec_CheckMove, and
		// UndoGame and hints use ec_UndoMove.
		EngineChess engchess = self_object.GetComponent<EngineChess>();
		return engchess.clrng.ce_CheckMove(command, ref notation);
	}
	
	public static bool ec_UndoMove()
	{
		EngineChess engchess = self_object.GetComponent<EngineChess>();
		return engchess.clrng.ce_UndoMove();
	}
	
	/// <summary>
	/// Reverts the last move record. Each item's piece gets its old kind back, tweens to its
	/// previous cell and is re-enabled if it was captured. Each engine item whose cell changed also
	/// takes back one engine move and hides the check light and step markers. The return value is
	/// the number of engine undos.
	/// </summary>
	public static int UndoGame(bool undo)
	{
		int pccountundo = 0;
		EngineChess engchess = self_object.GetComponent<EngineChess>();
		WayOfSet ws = StoreWayOfSet.GetData();
		
		// With an empty store nothing happens and 0 is returned.
		if(ws.fullset.Count != 0)
		{
			GamePole.fl_disabel_menu = true;
			
			MoveItem mi = ws.fullset[ws.fullset.Count - 1];
			for(int i = 0; i < mi.fullset.Count; i++)
			{
				ItemMoveWay imv = mi.fullset[i];
				
				// get information
				GameObject figure = listFiguries[imv.IdFgrs] as GameObject;
				NGUITools.BringForward(figure);
				PositionFigure posfig = figure.GetComponent<PositionFigure>();
				
				// if kind of figure change - change kind on previous
				if(imv.PreviousKind != imv.NewKind)
				{
					// A promotion is reverted by restoring the kind the piece had before this
					// record.
					posfig.SetColorKindFigure(posfig.GetColorFigure(), imv.PreviousKind);
				}
				
				// undo once or twice
				if(ws.onlyonstepforeundo)
				{
					// The single-step flag is consumed on the first item: undo becomes false, and
					// the turn is flipped and given to that colour.
					undo = false;
					ws.onlyonstepforeundo = false;
					SetActiveFiguriesFromColor(ChangeCurrentColorMove());
				}
				
				// The state chosen here tells PositionFigure which undo animation the piece runs.
				if(undo)
				{
					// notebook <--- figure
					if(imv.isMoveForEngine)
						posfig.isStatefigure = PositionFigure.t_statefigure.TWEENPOSUNDOPCMOVEMOVE;
					else
						posfig.isStatefigure = PositionFigure.t_statefigure.TWEENPOSUNDOPCMOVE;
				}
				else
				{
					// notebook figure(user)---- (pc) <--- figure
					posfig.isStatefigure = PositionFigure.t_statefigure.TWEENPOSUNDOPCMOVE;
				}
				GamePole.fl_disabel_menu = true;
				posfig.SetTweenXYPosGrid((int)imv.PreviousPos.x, (int)imv.PreviousPos.y);
				
				if(imv.isEnable == false)
				{
					posfig.isEnable = true;
				}
				
				// count undo pc
				if(imv.isMoveForEngine == true && imv.NewPos != imv.PreviousPos)
				{
					// Only items marked as engine moves whose cell actually changed are counted,
					// and each one takes back exactly one engine move.
					pccountundo++;
					
					// undo engine
					ec_UndoMove();
					
					// hide marks check promt steps
					
				    engchess.WrapShowLightCheck(false);
					
					engchess.HideAllSteps();
				}
			}
			
			// The store drops the record, the shorter list is saved, and the log panel loses its
			// last line.
			StoreWayOfSet.UndoMove();
			DumpMoves();
			
			// undo log on panel
			GamePole.UndoLog();
		
		    engchess.HideMessageGame();
		}
		
		StaticData.log_game("undogame result: " + pccountundo + " " + undo, true);
		
		return pccountundo;
	}
	
	public static void ce_getDeskPosition(ref StringBuilder deskpos)
	{
		EngineChess engchess = self_object.GetComponent<EngineChess>();
		engchess.clrng.ce_getDeskPosition(ref deskpos);
	}
	
	/// <summary>
	/// Logs the error and unlocks the menu, so an engine error does not leave the buttons locked.
	/// </summary>
	public static void ActionForErrorEngine(string logmessage)
	{
		StaticData.error_log_game(logmessage, true);
		GamePole.fl_disabel_menu = false;
	}

	/////////////////////
	public static void DebugThink()
	{
		EngineChess engchess = self_object.GetComponent<EngineChess>();
		engchess.StartThinking(t_kind_thread_thinking.THINKING);
	}
	
	/////////////////////
	public static void NewMoveStore()
	{
		// Opens a new move record; items added afterwards by AddNewInfoForMoveStore belong to this
		// move. It also hides the previous move's check light and step markers.
		StaticData.log_game("<color=green>[store] new move</color>", true);
		StoreWayOfSet.NewMove();
		
		EngineChess engchess = self_object.GetComponent<EngineChess>();
		engchess.WrapShowLightCheck(false);
		engchess.HideAllSteps();
	}

	/// <summary>
	/// Records a piece's source (desk position) and target (current desk position) and whether the
	/// engine moved it. The store is saved at once so a stored game can be continued. Both kinds
	/// are NONE, so UndoGame leaves the kind alone.
	/// </summary>
	public static void AddNewInfoForMoveStore(GameObject figure, bool moveForEngine)
	{
		PositionFigure posfig = figure.GetComponent<PositionFigure>();
		ItemMoveWay imw = new ItemMoveWay();
		imw.IdFgrs = posfig.GetIFigure();
		imw.PreviousPos = posfig.GetXYDeskPos();
		imw.NewPos = posfig.GetXYCurrentDeskPos();
		imw.PreviousKind = t_kind_figures.NONE;
		imw.NewKind = t_kind_figures.NONE;
		imw.isEnable = posfig.isEnable;
		imw.isMoveForEngine = moveForEngine;
		
		StoreWayOfSet.AddNewInfoMove(imw);
		
		// do foundation of moves for restore game
		DumpMoves();

		StaticData.log_game("<color=yellow>[store] " 
		                    + " moveForEngine=" + moveForEngine
	                        + " kind: " + posfig.GetKindFigure()
		                    + " id: " + imw.IdFgrs
		                    + " prvpos: " + imw.PreviousPos 
		                    + " newpos: " + imw.NewPos 
		                    + " prvknd: " + imw.PreviousKind 
		                    + " newknd: " + imw.NewKind 
		                    + " isendl: " + imw.isEnable + "</color>");
	}
	
	/// <summary>
	/// Records a promotion: the previous kind is the pawn's current kind, and the new kind comes
	/// from StrKindToFigureKind.
	/// </summary>
	public static void AddNewInfoForMoveStore(GameObject figure, string newkind)
	{
		PositionFigure posfig = figure.GetComponent<PositionFigure>();
		ItemMoveWay imw = new ItemMoveWay();
		imw.IdFgrs = posfig.GetIFigure();
		imw.PreviousPos = posfig.GetXYDeskPos();
		imw.NewPos = posfig.GetXYCurrentDeskPos();
		imw.PreviousKind = posfig.GetKindFigure();
		imw.NewKind = StrKindToFigureKind(newkind);
		imw.isEnable = posfig.isEnable;
		imw.isMoveForEngine = true;
		
		StoreWayOfSet.AddNewInfoMove(imw);
		
		// do foundation of moves for restore game
		DumpMoves();
		
		StaticData.log_game("<color=yellow>[store] " 
			+ " newkind=" + newkind
			+ " id: " + imw.IdFgrs
			+ " prvpos: " + imw.PreviousPos 
			+ " newpos: " + imw.NewPos 
			+ " prvknd: " + imw.PreviousKind 
			+ " newknd: " + imw.NewKind 
			+ " isendl: " + imw.isEnable + "</color>");
	}

	/// <summary>
	/// Any kind other than bishop, horse or rook maps to "q", so FERZE gives "q"; LoadMoves appends
	/// this letter to a replayed promotion move.
	/// </summary>
	private string KindFigureToKindStr(t_kind_figures kind)
	{
		string snewkind = "q";
		switch(kind)
		{
			case t_kind_figures.BISHOP: snewkind = "b"; break;
			case t_kind_figures.HORSE: snewkind = "n"; break;
			case t_kind_figures.ROOK: snewkind = "r"; break;
		}

		return snewkind;
	}
	
	/// <summary>
	/// The letter is read from sMovePawnNewKind, and the only caller here passes that same value.
	/// An unknown letter gives NONE and an error log.
	/// </summary>
	private static t_kind_figures StrKindToFigureKind(string newkind)
	{
		t_kind_figures newkindfigure = t_kind_figures.NONE;
		if(sMovePawnNewKind == "b")
		{
			newkindfigure = t_kind_figures.BISHOP;
		}
		else if(sMovePawnNewKind == "n")
		{
			newkindfigure = t_kind_figures.HORSE;
		}
		else if(sMovePawnNewKind == "r")
		{
			newkindfigure = t_kind_figures.ROOK;
		}
		else if(sMovePawnNewKind == "q")
		{
			newkindfigure = t_kind_figures.FERZE;
		}
		else
		{
			StaticData.error_log_game("error: not correct char for newkind", true);
		}
		return newkindfigure;
	}
	
///////////////////

	private void InitColorEngine(StaticData.COLOR_GAME_FIGURE colordesk)
	{
		// Starts a new engine game for the desk colour. It sets the board sprite, the engine's
		// side flag, the stored colour and the time limit; white always moves first.
		UISprite spr = desk.GetComponent<UISprite>();
		switch(colordesk)
		{
			case StaticData.COLOR_GAME_FIGURE.WHITE:
				spr.spriteName = "pole";
				clrng.ce_NewParty(false);
				current_color_move = StaticData.COLOR_GAME_FIGURE.WHITE;
				StoreWayOfSet.SetColorDesk(StaticData.COLOR_GAME_FIGURE.WHITE);
				break;
				
			case StaticData.COLOR_GAME_FIGURE.BLACK:
				spr.spriteName = "pole_inv";
				clrng.ce_NewParty(true);
				current_color_move = StaticData.COLOR_GAME_FIGURE.WHITE;
				StoreWayOfSet.SetColorDesk(StaticData.COLOR_GAME_FIGURE.BLACK);
				break;
		}
		
		StaticData.log_game("difficulty game: " + GetDifficultyGame() + " memory: " + memory_engine + " Mb", true);

		// The same difficulty value that chose the memory tier becomes the engine's time limit.
		clrng.ce_SetTimeLimits(GetDifficultyGame());
	}
	
	/// <summary>
	/// Replays the stored game on the current board item by item, resubmitting each piece move to
	/// the engine so its position matches the board. It first waits for the pieces' fade, then
	/// keeps the menu locked until the replay ends.
	/// </summary>
	public IEnumerator LoadMoves()
	{
		yield return new WaitForSeconds(StaticData.duration_alpha_figure);
		
		// From here a tap in Update can switch the state to LOADATONCE; the switch takes effect
		// from the next item.
		state_ec = STATE_E_CHESS.LOAD;
		
		GamePole.fl_disabel_menu = true;
		
		int countmove = 0;
		AnimationR.StartShowAnimR();
		
		WayOfSet ws = StoreWayOfSet.GetData();
		for(int i = 0; i < ws.fullset.Count; i++)
		{
			MoveItem mv = ws.fullset[i];
			
			countmove = 0;

			for(int j = 0; j < mv.fullset.Count; j++)
			{
				ItemMoveWay mvw = mv.fullset[j];
				
				bool fl_move_engine = mvw.isMoveForEngine;

				StaticData.log_game("[store] load id: " + mvw.IdFgrs + 
					                " prvpos: " + mvw.PreviousPos +
					                " newpos: " + mvw.NewPos +
					                " prvknd: " + mvw.PreviousKind +
					                " newknd: " + mvw.NewKind +
					                " isendl: " + mvw.isEnable +
					                " ismove: " + mvw.isMoveForEngine, true);
				
				// IdFgrs is used directly as the index into listFiguries.
				GameObject go = listFiguries[mvw.IdFgrs] as GameObject;
				NGUITools.BringForward(go);
				NGUITools.BringForward(AnimationR.GetAnimRObject());
				PositionFigure posfig = go.GetComponent<PositionFigure>();
				
				StaticData.log_game("i " + i + " j " + j + " " + posfig.GetKindFigure(), true);

				posfig.isStatefigure = PositionFigure.t_statefigure.TWEENPOSLOADMOVE;
			
				switch(state_ec)
				{
					case STATE_E_CHESS.LOAD: 
					    posfig.SetTweenXYPosGrid((int)mvw.NewPos.x, (int)mvw.NewPos.y); break;
					
					case STATE_E_CHESS.LOADATONCE: 
					    posfig.SetXYPosGrid((int)mvw.NewPos.x, (int)mvw.NewPos.y);
						posfig.isStatefigure = PositionFigure.t_statefigure.NONE;
						break;
				}
			
				// Items recorded as captured disable their piece again.
				if(mvw.isEnable == false)
				{
					posfig.isEnable = false;
				}
				
				if(fl_move_engine)
					countmove++;

				// Only engine items whose cell changed are resubmitted. A promotion also sets the
				// new kind and appends its letter from KindFigureToKindStr, such as "q", to the
				// move string.
				if(mvw.PreviousPos != mvw.NewPos && fl_move_engine)
				{
					string snewkind = String.Empty;
					if(mvw.PreviousKind != mvw.NewKind)
					{
						posfig.SetColorKindFigure(posfig.GetColorFigure(), mvw.NewKind);
						snewkind = KindFigureToKindStr(mvw.NewKind);
					}
					
					string smove = posfig.GetXYGreco(mvw.PreviousPos) + posfig.GetXYGreco(mvw.NewPos) + snewkind;
					StringBuilder notation = new StringBuilder(32);
					// A move the engine rejects is only logged; the replay continues with the next
					// item.
					if(!clrng.ce_CheckMove(smove, ref notation))
					{
						ActionForErrorEngine("[store] error move pregame: " + smove);						
					}
					else
					{
						StaticData.log_game("[store] new move " + smove + " " + notation.ToString(), true);
						
						GamePole.AddNewStrToLog(notation.ToString());

						// ChangeCurrentColorMove already sets the field; the assignment stores the
						// same value.
						current_color_move = ChangeCurrentColorMove();
					}
				}

				switch(state_ec)
				{
					case STATE_E_CHESS.LOAD:
						yield return new WaitForSeconds(0.2f);break;
					case STATE_E_CHESS.LOADATONCE:
						break;
				}
			}
			
			// More than two engine moves in one record is only logged.
			if(countmove > 2)
			{
				StaticData.error_log_game("[store] count move > 2 " + countmove, true);
			}
		}
		
		switch(state_ec)
		{
			case STATE_E_CHESS.LOAD: break;
			case STATE_E_CHESS.LOADATONCE:
				yield return new WaitForSeconds(0.0f); break;
		}
		
		SetTimeWhite(string.Format("{0:D2}:{1:D2}", this.time_white_min_game, this.time_white_sec_game));
		SetTimeBlack(string.Format("{0:D2}:{1:D2}", this.time_black_min_game, this.time_black_sec_game));
		
		DisactiveAllFiguries();
		// check_go is true, so a stored game that had already ended shows its result again.
		SetActiveNextColorForMoves(current_color_move, true);
		AnimationR.StopShowAnimR(AnimationR.c_duration_tween_alfa);
		state_ec = STATE_E_CHESS.GAME;
		GamePole.fl_disabel_menu = false;
	}

	/// <summary>
	/// Saves the store with each clock's minutes and seconds, without the tenths, plus the result
	/// flag.
	/// </summary>
	public static void DumpMoves()
	{
		EngineChess engchess = self_object.GetComponent<EngineChess>();
		StoreWayOfSet.Dump(
			engchess.time_white_sec_game,
			engchess.time_white_min_game,
			engchess.time_black_sec_game,
			engchess.time_black_min_game, 
			StaticData.fl_allow_update_result_data);
	}
	///////////
	public void StartBlimkPromt(Vector2 posfrom, Vector2 posto)
	{
		// Makes the hint's source and target cells blink.
		BlimkCells c1 = showpoint1.GetComponent<BlimkCells>();
		c1.SetXYPosGrid((int)posfrom.x, (int)posfrom.y);
		c1.StartBlimk();

		BlimkCells c2 = showpoint2.GetComponent<BlimkCells>();
		c2.SetXYPosGrid((int)posto.x, (int)posto.y);
		c2.StartBlimk();
	}

	/// <summary>
	/// Stops each blink only if it is running.
	/// </summary>
	public static void StopBlimkPromt()
	{
		EngineChess engchess = self_object.GetComponent<EngineChess>();
		BlimkCells c1 = engchess.showpoint1.GetComponent<BlimkCells>();
		if(c1.IsBlimk())
			c1.StopBlimk();

		BlimkCells c2 = engchess.showpoint2.GetComponent<BlimkCells>();
		if(c2.IsBlimk())
			c2.StopBlimk();
	}

	public static void PlayClipPutFigure()
	{
		NGUITools.PlaySound(clipPutFigure);
	}
	
	public static void PlayClipCheck()
	{
		NGUITools.PlaySound(clipCheck);
	}

	/// <summary>
	/// Runs ShowLightCheck as a coroutine on this instance, which static callers reach through
	/// self_object.
	/// </summary>
	private void WrapShowLightCheck(bool isshow)
	{
		StartCoroutine(ShowLightCheck(isshow));
	}

	/// <summary>
	/// With isshow set, places the light under the king whose colour is not current_color_move and
	/// raises the king above it; otherwise hides the light.
	/// </summary>
	public IEnumerator ShowLightCheck(bool isshow)
	{
		if(isshow)
        {
    		// get position king
	    	GameObject king = GetPosKing(current_color_move);

		    // If no king is found, GetPosKing has already logged the error and the light is left
		    // as it was.
		    if(king != null)
		    {
	    		lightCheck.SetActive(true);
		    	lightCheck.transform.localPosition = king.transform.localPosition;
		    	NGUITools.BringForward(lightCheck);
				yield return new WaitForSeconds(0);
			    NGUITools.BringForward(king);
            }
			yield return new WaitForSeconds(0);
		
        }
		else
        {
			lightCheck.SetActive(false);
			yield return new WaitForSeconds(0);
		}
	}
	
	/// <summary>
	/// Returns the first king whose colour differs from the given one, or null after logging an
	/// error.
	/// </summary>
	public static GameObject GetPosKing(StaticData.COLOR_GAME_FIGURE colorfigure)
	{
		for(int i = 0; i < listFiguries.Count; i++)
		{
			GameObject fig = listFiguries[i] as GameObject;
			PositionFigure posfig = fig.GetComponent<PositionFigure>();
			if(posfig.GetKindFigure() == t_kind_figures.KING &&
			   posfig.GetColorFigure() != colorfigure)
				return fig;
		}
		
		ActionForErrorEngine("Error get King for color " + colorfigure);
		
		return null;
	}
	
	/////

	public static void ClickFigure(GameObject figure)
	{
		// Selects a piece for the two-tap move. Taps are ignored during replay and in STEP2, and
		// only a piece of the side to move that is not already selected is taken.
		EngineChess engchess = self_object.GetComponent<EngineChess>();

		switch(engchess.state_ec) 
		{
			case STATE_E_CHESS.LOAD: 
			case STATE_E_CHESS.LOADATONCE: 
				return;
			default:
			{
				switch(engchess.state_ec_steps)
				{
					case STATE_E_STEPS.NONE:
					case STATE_E_STEPS.STEP1:
					{
						PositionFigure posfigure = figure.GetComponent<PositionFigure>();
						if(current_color_move == posfigure.GetColorFigure() && engchess.step_figure != figure)
						{
							engchess.step_figure = figure;
							engchess.state_ec_steps = STATE_E_STEPS.STEP1;
							
							engchess.showStep1.SetActive(true);
							// The marker is placed on the piece's cell in world space, and any
							// earlier target marker is hidden.
							engchess.showStep1.transform.position = engchess.PosXYDeskToGLXYScreen(posfigure.GetXYDeskPos());
							
							engchess.showStep2.SetActive(false);
						}
					}
						break;
				}
			}
			break;
		}
	}

	/// <summary>
	/// Clears the selection and both markers; it runs after every finished move and before an undo.
	/// </summary>
	public void HideAllSteps()
	{
		step_figure = null;
		state_ec_steps = STATE_E_STEPS.NONE;
		
		showStep1.SetActive(false);
		showStep2.SetActive(false);
	}
	
	/// <summary>
	/// Turns a world tap into a cell and accepts it as the target only if all of these hold: the
	/// cell is on the board, it holds no piece of the selected colour, it is not the selected
	/// piece's own cell, and the promotion panel is closed.
	/// </summary>
	private void ShowStep2(Vector2 pospress)
	{
		Vector2 posxy = ScreenGlPosToXYDeskPos(pospress);
		if(posxy.x >= 0 && posxy.x <= 7 && posxy.y >= 0 && posxy.y <= 7)
		{
			GameObject figure = GetFigureForYXPosDesk(posxy);
			PositionFigure to_step_posfig = step_figure.GetComponent<PositionFigure>();
			
			if(figure != null)
			{
				PositionFigure figure_posfig = figure.GetComponent<PositionFigure>();
				if(figure_posfig.GetColorFigure() == to_step_posfig.GetColorFigure())
					return;
			}
			
			// On an occupied cell the marker is raised first, then the piece is raised over it.
			if(figure != step_figure && to_step_posfig.panelSelectFigures.activeSelf == false)
			{
				showStep2.SetActive(true);
				showStep2.transform.position = PosXYDeskToGLXYScreen(posxy);
				if(figure != null)
				{
					NGUITools.BringForward(showStep2);
					NGUITools.BringForward(figure);
				}
				state_ec_steps = STATE_E_STEPS.STEP2;
			}
		}
	}

	/// <summary>
	/// Converts a cell to the world position of its centre: x = col * cell + tp1_gl.x and y = (row
	/// - 8) * cell + tp1_gl.y. Example: with a cell of 0.1 and tp1_gl (-0.35, 0.45), cell (0,0)
	/// maps to (-0.35, -0.35) and cell (7,7) to (0.35, 0.35).
	/// </summary>
	public Vector2 PosXYDeskToGLXYScreen(Vector2 xyposdesk)
	{
		Vector2 gl = new Vector2();
		gl.x = xyposdesk.x * sizecell_gl + tp1_gl.x;
		gl.y = (xyposdesk.y - 8) * sizecell_gl + tp1_gl.y;
		return gl;
	}

	/// <summary>
	/// Inverse of PosXYDeskToGLXYScreen, rounded to the nearest cell. With the numbers above,
	/// (-0.35, -0.35) gives (0, 8 + round(-8)) = (0,0); a tap off the board gives values outside
	/// 0..7, which ShowStep2 rejects.
	/// </summary>
	public Vector2 ScreenGlPosToXYDeskPos(Vector2 posxy)
	{
		int x = (int)Mathf.Round((posxy.x - tp1_gl.x) / sizecell_gl);
		int y = 8 + (int)Mathf.Round((posxy.y - tp1_gl.y) / sizecell_gl);
		return new Vector2(x, y);
	}
	
	/// <summary>
	/// Returns the enabled piece on the cell, or null. An empty target cell during a hint is an
	/// expected null, which the log text notes.
	/// </summary>
	private GameObject GetFigureForYXPosDesk(Vector2 posfig)
	{
		for(int i = 0; i < listFiguries.Count; i++)
		{
			GameObject fig = listFiguries[i] as GameObject;
			PositionFigure posfigure = fig.GetComponent<PositionFigure>();
			if(posfigure.isEnable && posfigure.GetXYDeskPos() == posfig)
			{
				return fig;
			}
		}
		StaticData.log_game("error get figure for step: " + posfig + " (except promt)", true);
		return null;
	}
	
	//////
	private void StartPosition()
	{
		// Builds the first position by mode: standard mode creates the pieces and places them, and
		// FEN mode starts InitFiguresForNewPosition.
		switch(StaticData.mode_game)
		{
			case StaticData.MODE_GAME.STANDART: CreateFiguries(); InitPosition(); break;
			case StaticData.MODE_GAME.FEN: StartCoroutine(InitFiguresForNewPosition()); break;
		}
	}

	/// <summary>
	/// Measures the desk from its two corner objects and pushes the result to every piece. Update
	/// starts this on each screen size change, and the first run also builds the position through
	/// StartPosition.
	/// </summary>
	private IEnumerator ChangeGlobalInfoDesk()
	{
		yield return new WaitForSeconds(pause_for_update);

		// Several runs may be started before the first one records the screen size; this flag
		// limits StartPosition to a single call.
		if(is_start_game)
		{
			is_start_game = false;
			StartPosition();
		}
		
		screenW = UnityEngine.Screen.width;
		screenH = UnityEngine.Screen.height;
		
		// LOCAL
		tp1_lcl = new Vector2();
		// The local cell size is one eighth of the corners' x distance, and tp1_lcl is the centre
		// of cell (0,0), half a cell in from cornerdesk1 on both axes. Example: corners at x -400
		// and 400 give a cell of 100 and a centre x of -350.
		sizecell_lcl = Mathf.Abs((cornerdesk2.transform.localPosition.x - cornerdesk1.transform.localPosition.x) / 8);
		tp1_lcl.x = cornerdesk1.transform.localPosition.x + sizecell_lcl / 2;
		tp1_lcl.y = cornerdesk1.transform.localPosition.y + sizecell_lcl / 2;

		// WORLD
		sizecell_gl = Mathf.Abs(cornerdesk1.transform.position.x - cornerdesk2.transform.position.x) / 8;
		tp1_gl = new Vector2();
		tp1_gl.x = cornerdesk1.transform.position.x + sizecell_gl / 2;
		// The world y origin lies half a cell beyond cornerdesk2's y, and the row - 8 term in the
		// conversions measures rows from there.
		tp1_gl.y = cornerdesk2.transform.position.y + sizecell_gl / 2;
		
		// update info in figures
		for(int i = 0; i < listFiguries.Count; i++)
		{
			GameObject fig = listFiguries[i] as GameObject;
			PositionFigure posfig = fig.GetComponent<PositionFigure>();
			posfig.SetInfoDesk(tp1_lcl, sizecell_lcl);
			// Pieces that are mid-move, whose target differs from their desk position, keep their
			// tween and are not snapped.
			if(posfig.GetXYDeskPos() != posfig.GetXYCurrentDeskPos())
				continue;
			posfig.SetXYPosGrid((int)posfig.GetXYDeskPos().x, (int)posfig.GetXYDeskPos().y);
		}
	}

////
	private bool CheckMoveStep(Vector2 newposdesk, string smove)
	{
		// Tries the selected piece's move. A pawn making a valid promotion step onto its last row
		// only starts the promotion tween and returns true; the engine check then happens in
		// OnFinishedTweenAlphaPanelSelectFigs. Any other move goes to the engine: on success it is
		// recorded, logged and animated and input is closed, while on failure the piece tweens
		// back and false is returned.
		bool fl_result_move = false;

		PositionFigure posfig = step_figure.GetComponent<PositionFigure>();
		GameObject figgo_step = step_figure;

		if(posfig.GetKindFigure() == t_kind_figures.PAWN)
		{	
			switch(StaticData.state_color_game)
			{
				case StaticData.COLOR_GAME_FIGURE.WHITE:
					switch(posfig.GetColorFigure())
					{
						case StaticData.COLOR_GAME_FIGURE.WHITE:
							// The last row depends on the desk: pawns of the player's colour
							// promote on row 7 and the other colour's pawns on row 0, for either
							// desk colour.
							if(newposdesk.y == 7 && CheckPosPawn8(newposdesk, posfig.GetXYDeskPos()) && posfig.CheckPawn8(newposdesk))
							{
								// pawn8
								posfig.isStatefigure = PositionFigure.t_statefigure.TWEENPOSITIONGOPAWN8;
								posfig.SetTweenXYPosGrid((int)newposdesk.x, (int)newposdesk.y);

								return true;
							}
							break;
						case StaticData.COLOR_GAME_FIGURE.BLACK:
							if(newposdesk.y == 0 && CheckPosPawn8(newposdesk, posfig.GetXYDeskPos()) && posfig.CheckPawn8(newposdesk))
							{
								// pawn8
								posfig.isStatefigure = PositionFigure.t_statefigure.TWEENPOSITIONGOPAWN8;
								posfig.SetTweenXYPosGrid((int)newposdesk.x, (int)newposdesk.y);
								
								return true;
							}
							break;
					}
					break;
				case StaticData.COLOR_GAME_FIGURE.BLACK:
					switch(posfig.GetColorFigure())
					{
						case StaticData.COLOR_GAME_FIGURE.WHITE:
							if(newposdesk.y == 0 && CheckPosPawn8(newposdesk, posfig.GetXYDeskPos()) && posfig.CheckPawn8(newposdesk))
							{
								// pawn8
								posfig.isStatefigure = PositionFigure.t_statefigure.TWEENPOSITIONGOPAWN8;
								posfig.SetTweenXYPosGrid((int)newposdesk.x, (int)newposdesk.y);
								
								return true;
							}
							break;
						case StaticData.COLOR_GAME_FIGURE.BLACK:
							if(newposdesk.y == 7 && CheckPosPawn8(newposdesk, posfig.GetXYDeskPos()) && posfig.CheckPawn8(newposdesk))
							{
								// pawn8
								posfig.isStatefigure = PositionFigure.t_statefigure.TWEENPOSITIONGOPAWN8;
								posfig.SetTweenXYPosGrid((int)newposdesk.x, (int)newposdesk.y);
								
								return true;
							}
							break;
					}
					break;
			}	
		}
		
		StringBuilder notation = new StringBuilder(128);
		if(ec_CheckMove(smove, ref notation))
		{
			StaticData.log_game("<color=green>--- new move ---</color>");
			// The new record must be opened before any of this move's pieces are recorded into it.
			NewMoveStore();
			
			posfig.isStatefigure = PositionFigure.t_statefigure.TWEENPOSITIONGO;

			GamePole.AddNewStrToLog(notation.ToString());

			CheckCheck(notation.ToString());

			NGUITools.BringForward(step_figure);
			posfig.SetTweenXYPosGrid((int)newposdesk.x, (int)newposdesk.y);

			if(IsXPawnPassPresentInNotation(notation.ToString(), figgo_step))
				posfig.isStatefigure = PositionFigure.t_statefigure.TWEENPOSITIONGOOFFPAWN;				
			else if(IsXPresentInNotation(notation.ToString()))
				posfig.isStatefigure = PositionFigure.t_statefigure.TWEENPOSITIONGOOFF;
			else if(IsOOOPresentInNotation(notation.ToString()))
				posfig.isStatefigure = PositionFigure.t_statefigure.TWEENPOSITIONOOO;

			// After a legal move, input is closed for every piece.
			DisactiveAllFiguries();
			
			StaticData.log_game("[step] notation: " + notation.ToString(), true);
			
			fl_result_move = true;
		}
		else
		{
			// For an illegal move the piece tweens back to its desk cell.
			posfig.isStatefigure = PositionFigure.t_statefigure.TWEENPOSITIONBACK;
			posfig.SetTweenXYPosGrid((int)posfig.GetXYDeskPos().x, (int)posfig.GetXYDeskPos().y);
		}
		
		return fl_result_move;
	}

/////////
	public void SaveScreenPoleToJPGFile()
	{
		// Captures the screen area between the two corner objects, scales it to 150 x 150 and
		// encodes it as JPG. It writes the image under a new file name, which is stored in
		// StaticData.NameFileGamePole.
		StaticData.DeleteJpgScreenFileForPoleGame();

		EngineChess engchess = self_object.GetComponent<EngineChess>();
		Vector3 corner1 = Camera.main.WorldToScreenPoint(engchess.cornerdesk1.transform.position);
		Vector3 corner2 = Camera.main.WorldToScreenPoint(engchess.cornerdesk2.transform.position);
		// Width and height come from the corners' screen positions, so cornerdesk2 must lie up and
		// to the right of cornerdesk1 on screen for a positive size.
		int width = (int)(corner2.x - corner1.x);
		int height = (int)(corner2.y - corner1.y);
		Texture2D sht = new Texture2D(width, height, TextureFormat.RGB24, false);
		sht.ReadPixels(new Rect((int)corner1.x, (int)corner1.y, width, height), 0 , 0);
		sht.Apply();
		
		// small
		TextureScale.Bilinear(sht, 150, 150);
		
		// The texture is destroyed once its bytes are encoded.
		byte[] bytes = sht.EncodeToJPG();
		GameObject.Destroy(sht);
		
		StaticData.NameFileGamePole = GetNameFileScreenShotPoleGame();
		
		File.WriteAllBytes(StaticData.NameFileGamePole, bytes);
		StaticData.log_game("png file: " + StaticData.NameFileGamePole);
	}
	
	/// <summary>
	/// Creates the "Img" folder under persistentDataPath if needed and deletes every .jpg in it. It
	/// returns a path named by a new GUID, so each screenshot gets a file name not used before.
	/// </summary>
	public static string GetNameFileScreenShotPoleGame()
	{
		string strFolderNewPicture = String.Empty;
		strFolderNewPicture = Application.persistentDataPath + "/Img";
		if(!Directory.Exists(strFolderNewPicture))
		{
			Directory.CreateDirectory(strFolderNewPicture);
		}
		
		// delete all old files
		DirectoryInfo dir = new DirectoryInfo(strFolderNewPicture);
		// File names are collected first and deleted in a second loop.
		FileInfo[] info = dir.GetFiles("*.jpg");
		ArrayList listfiles_for_delete = new ArrayList();
		foreach (FileInfo f in info) 
		{
			listfiles_for_delete.Add(f.FullName);
		}
		
		for(int i = 0; i < listfiles_for_delete.Count; i++)
		{
			File.Delete(listfiles_for_delete[i] as string);	
		}

		// for delete cach image
		System.Guid guid = System.Guid.NewGuid();

		strFolderNewPicture += "/" + guid.ToString() + ".jpg";
		
		return strFolderNewPicture;
	}
}

/*
 * Runs a chess position editor: figures are dragged between two scrolling grids of spare pieces
 * (black in the top grid, white in the bottom grid) and an 8x8 board, and the editor keeps piece
 * counts plausible by trading pawns for extra pieces and back. The board geometry is computed
 * twice, in local space from the two corner objects for placing markers and in world space for
 * reading mouse clicks. Update drives a small selection state machine that the static
 * ShowSelectFig/HideSelectFig methods switch between. Positions go out as a FEN string through
 * StaticData.new_position and, when that string is set on start, are read back in by replaying
 * simulated drag-drops onto the board.
 */
using UnityEngine;
using System.Collections;

using static EngineChess;

/// <summary>
/// Most board state is static so other scripts can reach it through the static getters; a second
/// live instance would overwrite it.
/// </summary>
public class PoleEdit : MonoBehaviour {

	public GameObject topDragScrollFigs;
	public GameObject bottomDragScrollFigs;
	public GameObject topGrid;
	public GameObject bottomGrid;
	public GameObject rootDragDropFigs;
	public GameObject panelBorder;
	public GameObject selectFig1;
	public GameObject selectFig2;
	public GameObject cornerdesk1;
	public GameObject cornerdesk2;

	public GameObject ooo_w_back;
	public GameObject ooo_b_back;
	public GameObject oo_w_back;
	public GameObject oo_b_back;
	public GameObject dialogSaveLoad;

	/// <summary>
	/// Centre of cell (0,0) and cell size in the board's local space, set in Start and used by
	/// every local cell-to-position conversion.
	/// </summary>
	private static Vector2 pointcorner0 = new Vector2();
	private static float sizecell0 = 1;

	/// <summary>
	/// NONE means nothing is picked, SEL_FIG means a figure is picked and the next click chooses a
	/// cell, and SEL_CELL means a target cell is marked and the move happens on mouse release.
	/// </summary>
	public enum t_state_sel_figure {
		NONE,
		SEL_FIG,
		SEL_CELL
	};
	private static t_state_sel_figure state_sel_figure;

	private static GameObject self_object = null; 
	private static GameObject topDragScroll;
	private static GameObject bottomDragScroll;
	private static GameObject rootDragDrop;
	private static GameObject figure_selected = null; 
	private static GameObject panelBorderst;
	private static GameObject topGridSt;
	private static GameObject bottomGridSt;
	private static GameObject selectFigSt1;
	private static GameObject selectFigSt2;
	private float screenH;
	private float screenW;
	/// <summary>
	/// World-space counterparts of pointcorner0 and sizecell0, recomputed by ChangeGlobalInfoDesk
	/// whenever the screen size changes, used only to convert clicks.
	/// </summary>
	private Vector2 tp1_gl;
	private float sizecell_gl;
	/// <summary>
	/// Every figure object of one colour, whether it sits in its grid or on the board;
	/// ToCloneFigure and the delete/back methods count kinds through these lists.
	/// </summary>
	private ArrayList listWhiteFiguries; 
	private ArrayList listBlackFiguries;

	/// <summary>
	/// Set just before UpdateGridFigs is started, so that coroutine knows which grid and scroll
	/// view to refresh.
	/// </summary>
	private GameObject gridforupdate;
	private GameObject dragscrollviewforupdate;
	/// <summary>
	/// Hidden templates used to create replacement pawns in UpdateArrayFigsForBack.
	/// </summary>
	private GameObject prefabpawnw;
	private GameObject prefabpawnb;

	void Awake() {
		self_object = gameObject;
		listWhiteFiguries = new ArrayList();
		listBlackFiguries = new ArrayList();
		// Instantiated and then deactivated, so the templates never show or take input until one
		// is briefly activated for copying.
		prefabpawnw = Instantiate(Resources.Load("prefab/fig61")) as GameObject;
		prefabpawnw.name = "fig61";
		prefabpawnw.SetActive(false);
		prefabpawnb = Instantiate(Resources.Load("prefab/fig62")) as GameObject;
		prefabpawnb.name = "fig61";
		prefabpawnb.SetActive(false);
	}
		

	// Use this for initialization
	void Start () {
		state_sel_figure = t_state_sel_figure.NONE;

		Vector2 point1;
		point1 = new Vector2 ();
		// The two corners span eight cells; for corners at x = -400 and x = 400, sizecell is 100
		// and cell (0,0) is centred at x = -350.
		float sizecell = Mathf.Abs (cornerdesk2.transform.localPosition.x - cornerdesk1.transform.localPosition.x) / 8;
		point1.x = cornerdesk1.transform.localPosition.x + sizecell/2;
		point1.y = cornerdesk1.transform.localPosition.y + sizecell/2;

		pointcorner0 = point1;
		sizecell0 = sizecell;
		topDragScroll = topDragScrollFigs; 
		bottomDragScroll = bottomDragScrollFigs;
		rootDragDrop = rootDragDropFigs;
		panelBorderst = panelBorder;
		topGridSt = topGrid; 
		bottomGridSt = bottomGrid;
		selectFigSt1 = selectFig1;
		selectFigSt2 = selectFig2;

		// The world-space geometry is filled in only after this coroutine's 0.1 second wait, so
		// clicks before then use zero values.
		StartCoroutine (ChangeGlobalInfoDesk ());
		InitArraiesFigures ();
		// The figure lists must be filled first, because loading a position picks its objects from
		// them.
		if (StaticData.new_position != "") {
			SetFiguresOnPoleForNewPositionGame ();
		}
	}
	
	// Update is called once per frame 
	void Update () {
		// Caching the screen size inside ChangeGlobalInfoDesk is what stops this from firing again
		// once the recalculation has run.
		if (screenW != Screen.width || screenH != Screen.height) {
			StartCoroutine (ChangeGlobalInfoDesk ());
		}
		switch (state_sel_figure) {
		case t_state_sel_figure.NONE: 
			break;
		case t_state_sel_figure.SEL_FIG: 
			// The Vector3 world point is passed as a Vector2, so its z is dropped before the cell
			// is worked out.
			if (Input.GetMouseButtonDown (0)) {
				Vector3 poss = Camera.main.ScreenToWorldPoint (Input.mousePosition); 
				ShowStep2 (poss);
			}
			break;
		// The move target is read back from the selectFig2 marker's position rather than from the
		// mouse, so the figure goes to the cell ShowStep2 marked.
		case t_state_sel_figure.SEL_CELL:
			if(Input.GetMouseButtonUp (0)) {
				if(figure_selected != null) {
					PositionEditFig position_edit_figure = figure_selected.GetComponent<PositionEditFig>(); 
					Vector2 posselxy = ScreenPosToXYDeskPos(selectFig2);
					position_edit_figure.SetTweenXYPosGrid((int)posselxy.x, (int)posselxy.y);
				}
			}
			break;
		}
	}

	/// <summary>
	/// Collects every figure in the grids (inactive ones included) into the colour lists: the top
	/// grid supplies black and the bottom grid supplies white.
	/// </summary>
	void InitArraiesFigures() {
		Transform[] tss = topGrid.transform.GetComponentsInChildren<Transform> (true); 
		foreach (Transform t in tss) {
			PositionEditFig position_edit_figure = t.gameObject.GetComponent<PositionEditFig> ();
			if (position_edit_figure != null) {
				listBlackFiguries.Add (t.gameObject);
			}
		}
		tss = bottomGrid.transform.GetComponentsInChildren<Transform> (true); 
		foreach (Transform t in tss) {
			PositionEditFig position_edit_figure = t.gameObject.GetComponent<PositionEditFig> ();
			if (position_edit_figure != null) {
				listWhiteFiguries.Add (t.gameObject);
			}
		}
	}

	/// <summary>
	/// Decides, for a figure about to be dragged, whether the drag should leave a copy behind
	/// (cloneOnDrag) and whether placing it should use up a pawn (mustDeletePawn). Kings and
	/// castling markers are never cloned and keep their flags unchanged.
	/// </summary>
	public void ToCloneFigure(GameObject figure) {
		int count_pawn = 0;
		int count_same_kind = 0;
		PositionEditFig posedfig = figure.GetComponent<PositionEditFig> ();
		if (posedfig != null) {
			// Returning here leaves cloneOnDrag exactly as it was.
			switch (posedfig.kind_figure) {
			case t_kind_figures.KING:
			case t_kind_figures.OO:
			case t_kind_figures.OOO:
				return;
			}
			ArrayList arrayfigs=null;
			GameObject parentfigure=null;
			switch (posedfig.color_figure) {
			case StaticData.COLOR_GAME_FIGURE.WHITE: 
				arrayfigs = listWhiteFiguries; 
				parentfigure = bottomGrid;
				break;
			case StaticData.COLOR_GAME_FIGURE.BLACK: 
				arrayfigs = listBlackFiguries; 
				parentfigure = topGrid;
				break;
			}
			// Pawns still waiting in the grid are counted only for non-pawn figures, so for a pawn
			// count_pawn stays 0.
			if (posedfig.kind_figure != t_kind_figures.PAWN) {
				Transform[] tss = parentfigure.transform.GetComponentsInChildren<Transform> (true); 
				foreach (Transform t in tss) {
					PositionEditFig next_figure = t.gameObject.GetComponent<PositionEditFig> ();
					if (next_figure != null) {
						if (next_figure.kind_figure == t_kind_figures.PAWN) {
							count_pawn++;
						}
					}
				}
			}
			// The same-kind count covers the colour's whole list, board and grid together.
			switch (posedfig.kind_figure) {
			case t_kind_figures.FERZE: 
				for (int i = 0; i < arrayfigs.Count; i++) {
					GameObject gm = (GameObject)arrayfigs [i];
					PositionEditFig pof = gm.GetComponent<PositionEditFig> ();
					if (pof.kind_figure == t_kind_figures.FERZE) {
						count_same_kind++;
					}
				}
				break;
			case t_kind_figures.BISHOP: 
				for (int i = 0; i < arrayfigs.Count; i++) {
					GameObject gm = (GameObject)arrayfigs [i];
					PositionEditFig pof = gm.GetComponent<PositionEditFig> ();
					if (pof.kind_figure == t_kind_figures.BISHOP) {
						count_same_kind++;
					}
				}
				break;
			case t_kind_figures.HORSE: 
				for (int i = 0; i < arrayfigs.Count; i++) {
					GameObject gm = (GameObject)arrayfigs [i];
					PositionEditFig pof = gm.GetComponent<PositionEditFig> ();
					if (pof.kind_figure == t_kind_figures.HORSE) {
						count_same_kind++;
					}
				}
				break;
			case t_kind_figures.ROOK: 
				for (int i = 0; i < arrayfigs.Count; i++) {
					GameObject gm = (GameObject)arrayfigs [i];
					PositionEditFig pof = gm.GetComponent<PositionEditFig> ();
					if (pof.kind_figure == t_kind_figures.ROOK) {
						count_same_kind++;
					}
				}
				break;
			}

			// Cloning is switched off first and only switched back on by the rules below.
			EditFigsDragDrop edfdd = figure.GetComponent<EditFigsDragDrop> ();
			if (edfdd != null) {
				edfdd.cloneOnDrag = false;
			}
			switch (posedfig.kind_figure) {
			// Because count_pawn is never counted for a pawn, this branch always marks a dragged
			// pawn as one to delete.
			case t_kind_figures.PAWN: 
				if (count_pawn == 0) {
					posedfig.mustDeletePawn = true; 
				}
				break;
			// With pawns left, queens can keep being copied while fewer than 9 exist, and each
			// queen beyond the first costs a pawn; with no pawns left, no copy is offered.
			case t_kind_figures.FERZE: 
				if (count_pawn != 0) {
					if (edfdd != null) {
						if (count_same_kind < 9) {
							edfdd.cloneOnDrag = true;
						}
						if (count_same_kind > 1) {
							posedfig.mustDeletePawn = true;
						}
					}
				}
				break;
			// With pawns left, copies are allowed while fewer than 10 exist and every piece beyond
			// two costs a pawn; for example 3 rooks sets mustDeletePawn. With no pawns, a copy is
			// offered only while fewer than 2 exist.
			case t_kind_figures.ROOK: 
			case t_kind_figures.HORSE: 
			case t_kind_figures.BISHOP: 
				if (count_pawn != 0) {
					if (edfdd != null) {
						if (count_same_kind < 10) {
							edfdd.cloneOnDrag = true;
						}
						if (count_same_kind > 2) {
							posedfig.mustDeletePawn = true;
						}
					}
				} else {
					if (edfdd != null) {
						if(count_same_kind < 2) {
							edfdd.cloneOnDrag = true;
						}
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// Removes the pawn paid for a placed extra piece and, once the grid has no pawns, clears extra
	/// pieces out of the grid; the figure must carry PositionEditFig or nothing happens.
	/// </summary>
	public void DeletePawnFromArray(GameObject figure) {
		PositionEditFig posedfig = figure.GetComponent<PositionEditFig> ();
		ArrayList arrayfigs=null;
		GameObject parentfigure=null;
		GameObject scrollfigure = null;
		if (posedfig != null) {
			switch (posedfig.color_figure) {
			case StaticData.COLOR_GAME_FIGURE.WHITE: 
				arrayfigs = listWhiteFiguries; 
				parentfigure = bottomGrid;
				scrollfigure = bottomDragScroll;
				break;
			case StaticData.COLOR_GAME_FIGURE.BLACK: 
				arrayfigs = listBlackFiguries; 
				parentfigure = topGrid;
				scrollfigure = topDragScroll;
				break;
			}
			Transform[] tss = parentfigure.transform.GetComponentsInChildren<Transform> (true);

			// Only the first pawn found in the grid is removed and destroyed.
			if (posedfig.kind_figure != t_kind_figures.PAWN) {
				foreach (Transform t in tss) {
					PositionEditFig next_figure = t.gameObject.GetComponent<PositionEditFig> ();
					if (next_figure != null) {
						if (next_figure.kind_figure == t_kind_figures.PAWN) {
							arrayfigs.Remove(t.gameObject);
							NGUITools.Destroy(t.gameObject);
							break;
						}
					}
				}
			}

			// Pawns are counted in the grid only, while the other kinds are counted over the whole
			// colour list.
			int count_pawn = 0;
			int count_rook = 0;
			int count_horse = 0;
			int count_bishop = 0;
			int count_fers = 0;

			tss = parentfigure.transform.GetComponentsInChildren<Transform> (true); 
			foreach (Transform t in tss) {
				PositionEditFig next_figure = t.gameObject.GetComponent<PositionEditFig> ();
				if (next_figure != null) {
					switch (next_figure.kind_figure) {
					case t_kind_figures.PAWN:
						count_pawn++;
						break;
					}
					continue;
				}
			}

			for (int i = 0; i < arrayfigs.Count; i++) {
				PositionEditFig next_figure_item = ((GameObject)arrayfigs [i]).GetComponent<PositionEditFig> ();
				if (next_figure_item != null) {
					switch (next_figure_item.kind_figure) {
					case t_kind_figures.ROOK:
						count_rook++;
						break;
					case t_kind_figures.HORSE:
						count_horse++;
						break;
					case t_kind_figures.BISHOP:
						count_bishop++;
						break;
					case t_kind_figures.FERZE:
						count_fers++;
						break;
					}
				}
			}

			// With no pawns left, every grid figure of a kind whose total exceeds its starting
			// count (2 rooks, knights or bishops, 1 queen) is collected, leaving out the figure
			// just placed.
			if (count_pawn == 0) {
				ArrayList list_delete_figs = new ArrayList();
				tss = parentfigure.transform.GetComponentsInChildren<Transform> (true);
				foreach (Transform t in tss) {
					if( t.gameObject != figure) {
						PositionEditFig next_figure = t.gameObject.GetComponent<PositionEditFig> ();
						if (next_figure != null) {
							switch (next_figure.kind_figure) {
							case t_kind_figures.ROOK:
								if (count_rook > 2) {
									list_delete_figs.Add (t.gameObject);
								}
								break;
							case t_kind_figures.HORSE:
								if (count_horse > 2) {
									list_delete_figs.Add (t.gameObject);
								}
								break;
							case t_kind_figures.BISHOP:
								if (count_bishop > 2) {
									list_delete_figs.Add (t.gameObject);
								}
								break;
							case t_kind_figures.FERZE:
								if (count_fers > 1) {
									list_delete_figs.Add (t.gameObject);
								}
								break;
							}
						}
					}
				}
				// Removal happens after the scan so the array being iterated is not changed inside
				// the loop.
				for(int i=0;i < list_delete_figs.Count;i++) {
					arrayfigs.Remove((GameObject)list_delete_figs[i]);
					NGUITools.Destroy((GameObject)list_delete_figs[i]);
				}
			}

			// Hands the affected grid and scroll view to UpdateGridFigs through fields, since that
			// coroutine takes no arguments.
			gridforupdate = parentfigure;
			dragscrollviewforupdate = scrollfigure;
			StartCoroutine(UpdateGridFigs());
		}
	}


	/// <summary>
	/// Each step waits for the end of a frame so the grid sees children added or destroyed earlier,
	/// then the scroll view is refreshed against the repositioned grid.
	/// </summary>
	public IEnumerator UpdateTopGridFigs() {
		yield return new WaitForEndOfFrame();

		UIGrid uigrid = topGrid.GetComponent<UIGrid>();
		uigrid.Reposition();

		yield return new WaitForEndOfFrame();

		// Only the first UIScrollView found under the scroll object is updated.
		Transform[] tts = topDragScrollFigs.transform.GetComponentsInChildren<Transform> (true); 
		foreach (Transform t in tts) {
			UIScrollView uiscroll = t.gameObject.GetComponent<UIScrollView> ();
			if (uiscroll != null) {
				uiscroll.UpdatePosition();
				uiscroll.UpdateScrollbars(true);
				break;
			}
		}

		yield return new WaitForEndOfFrame();
	}

	public IEnumerator UpdateBottomGridFigs() {
		yield return new WaitForEndOfFrame();
		
		UIGrid uigrid = bottomGrid.GetComponent<UIGrid>();
		uigrid.Reposition();
		
		yield return new WaitForEndOfFrame();

		Transform[] tts = bottomDragScrollFigs.transform.GetComponentsInChildren<Transform> (true); 
		foreach (Transform t in tts) {
			UIScrollView uiscroll = t.gameObject.GetComponent<UIScrollView> ();
			if (uiscroll != null) {
				uiscroll.UpdatePosition();
				uiscroll.UpdateScrollbars(true);
				break;
			}
		}
		
		yield return new WaitForEndOfFrame();
	}

	/// <summary>
	/// Relies on dragscrollviewforupdate having been set by the caller before the coroutine starts.
	/// </summary>
	public IEnumerator UpdateScrollGrid() {
		yield return new WaitForEndOfFrame();
		Transform[] tts = dragscrollviewforupdate.transform.GetComponentsInChildren<Transform> (true); 
		foreach (Transform t in tts) {
			UIScrollView uiscroll = t.gameObject.GetComponent<UIScrollView> ();
			if (uiscroll != null) {
				uiscroll.UpdatePosition();
				uiscroll.UpdateScrollbars(true);
				break;
			}
		}
	}

	/// <summary>
	/// Repositions whichever grid was stored in gridforupdate, then starts a further coroutine to
	/// refresh its scroll view one frame later.
	/// </summary>
	public IEnumerator UpdateGridFigs() {
		yield return new WaitForEndOfFrame();
		if (gridforupdate != null) {
			UIGrid uigrid = gridforupdate.GetComponent<UIGrid> ();
			uigrid.Reposition ();
			StartCoroutine (UpdateScrollGrid ());
		}
	}

	/// <summary>
	/// Adds the new figure to array.
	/// </summary>
	/// <param name="figure">Figure.</param>
	public void AddNewFigureToArray(GameObject figure) {
		// The figure must carry PositionEditFig with a white or black colour; otherwise
		// listfigures stays null when Add is reached.
		ArrayList listfigures = null;
		PositionEditFig poseditfigure = figure.GetComponent<PositionEditFig> ();
		if (poseditfigure != null) {
			switch(poseditfigure.color_figure) {
			case StaticData.COLOR_GAME_FIGURE.WHITE: 
				listfigures = listWhiteFiguries;
				break;
			case StaticData.COLOR_GAME_FIGURE.BLACK:
				listfigures = listBlackFiguries;
				break;
			}
		}
		listfigures.Add (figure);
	}

	/// <summary>
	/// Updates the array figs for back.
	/// </summary>
	/// <param name="figure">Figure.</param>
	public void UpdateArrayFigsForBack(GameObject figure) {
		// Handles a figure coming back from the board to its grid: it may give back a pawn and may
		// drop the returned figure if its kind is already waiting in the grid.
		ArrayList listfigures = null;
		GameObject parentgm = null;
		int count_pawn = 0;
		int count_fers = 0;
		int count_horse = 0;
		int count_bishop = 0;
		int count_rook = 0;
		Transform[] tss = null;
		bool grid_changed = false;
		PositionEditFig poseditfigure = figure.GetComponent<PositionEditFig> ();
		if (poseditfigure != null) {
			switch(poseditfigure.color_figure) {
			case StaticData.COLOR_GAME_FIGURE.WHITE: 
				listfigures = listWhiteFiguries;
				parentgm = bottomGrid;
				break;
			case StaticData.COLOR_GAME_FIGURE.BLACK:
				listfigures = listBlackFiguries;
				parentgm = topGrid;
				break;
			}
			for (int i = 0; i < listfigures.Count; i++) {
				PositionEditFig poseditfig = ((GameObject)listfigures [i]).GetComponent<PositionEditFig> ();
				// all the pawns, and the other pieces that stay on the board
				if (poseditfig != null && (poseditfig.kind_figure == t_kind_figures.PAWN || ((GameObject)listfigures [i]).transform.parent == transform)) {
					switch(poseditfig.kind_figure) {
					case t_kind_figures.PAWN: 
						count_pawn++;  
						break;
					case t_kind_figures.FERZE: 
						count_fers++; 
						break;
					case t_kind_figures.BISHOP: 
						count_bishop++; 
						break;
					case t_kind_figures.HORSE: 
						count_horse++; 
						break;
					case t_kind_figures.ROOK: 
						count_rook++; 
						break;
					}
				}
			}

			// Subtracting the starting counts leaves only the extras; for example 6 pawns, 3 rooks
			// and 1 queen give 6 + 1 + 0 = 7.
			if (count_fers > 0) count_fers--; 
			if (count_rook <= 1) {
				count_rook = 0;
			} else {
				count_rook -= 2; 
			}
			if (count_horse <= 1) {
				count_horse = 0; 
			} else {
				count_horse -= 2; 
			}
			if (count_bishop <= 1) {
				count_bishop = 0; 
			} else {
				count_bishop -= 2; 
			}

			// Only rooks, knights, bishops and queens can give a pawn back, and only while pawns
			// plus extras stay under 8.
			switch(poseditfigure.kind_figure) {
			case t_kind_figures.ROOK: 
			case t_kind_figures.HORSE: 
			case t_kind_figures.FERZE: 
			case t_kind_figures.BISHOP: 
				if(count_pawn + count_bishop + count_horse + count_rook + count_fers < 8) {
					GameObject gm = null;
					switch(poseditfigure.color_figure) {
					case StaticData.COLOR_GAME_FIGURE.WHITE: 
						// The template is active only while it is copied, so the new pawn starts
						// active but the template itself stays hidden.
						prefabpawnw.SetActive(true);
						gm = NGUITools.AddChild(parentgm, prefabpawnw);
						prefabpawnw.SetActive(false);
						break;
					case StaticData.COLOR_GAME_FIGURE.BLACK:
						prefabpawnb.SetActive(true);
						gm = NGUITools.AddChild(parentgm, prefabpawnb);
						prefabpawnb.SetActive(false);
						break;
					}
					// Setting the world position after the local one decides where the pawn ends
					// up; the grid's Reposition then lines it up.
					gm.transform.localPosition = Vector3.zero;
					gm.transform.position = Vector3.zero;
					gm.transform.localScale = Vector3.one;
					PositionEditFig newpose = gm.GetComponent<PositionEditFig>();
					newpose.InitSelfEvent();
					gm.name = "fig61";

					listfigures.Add(gm);

					grid_changed = true;
				}
				break;
			}

			// If the grid already holds another figure of the returned kind, the returned figure
			// is removed from the list and destroyed instead of being kept.
			tss = parentgm.transform.GetComponentsInChildren<Transform> (true); 
			foreach (Transform t in tss) {
				PositionEditFig posed = t.gameObject.GetComponent<PositionEditFig> ();
				if (posed != null) {
					switch(posed.kind_figure) {
					case t_kind_figures.ROOK: 
					case t_kind_figures.HORSE: 
					case t_kind_figures.FERZE: 
					case t_kind_figures.BISHOP: 
						if(poseditfigure.kind_figure == posed.kind_figure) {
							if(figure != t.gameObject) {
								listfigures.Remove(figure);
								NGUITools.Destroy(figure);
								grid_changed = true;
							}
						}
						break;
					}
				}
			}

			// The grid is only repositioned when a pawn was added or a figure destroyed.
			if (grid_changed) {
				StartCoroutine (UpdateGridFigs());
			}
		}
	}

	/// <summary>
	/// Turns a click into a target cell for the figure picked in SEL_FIG, accepting only empty
	/// cells on the board.
	/// </summary>
	private void ShowStep2(Vector2 pospress) {
		Vector2 posxy = ScreenGlPosToXYDeskPos (pospress);
		if (posxy.x >= 0 && posxy.x <= 7 && posxy.y >= 0 && posxy.y <= 7) {
			GameObject figure = GetFigureForYXPosDesk(posxy);
			// A white pawn may not be dropped on row 0 and a black pawn may not be dropped on row
			// 7.
			if(figure == null) { 
				if(figure_selected != null) {
					PositionEditFig pos_ed_fig = figure_selected.GetComponent<PositionEditFig>(); 
					switch(pos_ed_fig.kind_figure) {
					case t_kind_figures.PAWN: 
						switch(pos_ed_fig.color_figure) {
						case StaticData.COLOR_GAME_FIGURE.WHITE: 
							if(posxy.y == 0) {
								return;
							}
							break;
						case StaticData.COLOR_GAME_FIGURE.BLACK: 
							if(posxy.y == 7) {
								return;
							}
							break;
						}
						break;
					}
				}
				selectFig2.SetActive(true);
				selectFig2.transform.localPosition = PosXYDeskToXYScreen(posxy);
				state_sel_figure = t_state_sel_figure.SEL_CELL;
			}
		}
	}

	/// <summary>
	/// Local-space cell centre; cell (2,3) with size 100 and corner (-350,-350) gives (-150,-50).
	/// </summary>
	public Vector2 PosXYDeskToXYScreen(Vector2 xyposdesk) {
		Vector2 retvec = new Vector2();
		retvec.x = xyposdesk.x * GetSizeCell() + GetPointCorner0().x;
		retvec.y = xyposdesk.y * GetSizeCell() + GetPointCorner0().y;
		return retvec;
	}

	/// <summary>
	/// Works on world coordinates from the cached click geometry and is not clamped, so clicks off
	/// the board give values outside 0..7. With sizecell_gl 0.5 and tp1_gl (-1.75, 2.25), a click
	/// at (-0.75, 1.25) gives x = 2 and y = 8 - 2 = 6.
	/// </summary>
	public Vector2 ScreenGlPosToXYDeskPos(Vector2 posxy) {
		int x = (int)Mathf.Round ((posxy.x - tp1_gl.x)/sizecell_gl);
		int y = 8 + (int)Mathf.Round ((posxy.y - tp1_gl.y)/sizecell_gl);
		return new Vector2 (x, y);
	}

	/// <summary>
	/// Inverse of PosXYDeskToXYScreen on the object's local position, with both results clamped
	/// into 0..7; a local x of -460 with the numbers above rounds to -1 and is clamped to 0.
	/// </summary>
	public Vector2 ScreenPosToXYDeskPos(GameObject figure) {

		int x = (int)Mathf.Round ((figure.transform.localPosition.x - GetPointCorner0().x)/GetSizeCell());
		if (x < 0) {
			x = 0;
		} else if (x > 7) {
			x = 7;
		}
		int y = (int)Mathf.Round ((figure.transform.localPosition.y - GetPointCorner0().y)/GetSizeCell());
		if (y < 0) {
			y = 0;
		} else if (y > 7) {
			y = 7;
		}

		return new Vector2 (x,y);
	}

	/// <summary>
	/// The 0.1 second wait comes before the screen size is cached, so Update keeps starting new
	/// copies of this coroutine until the first one finishes.
	/// </summary>
	private IEnumerator ChangeGlobalInfoDesk() {
		yield return new WaitForSeconds(0.1f);
		screenW = Screen.width;
		screenH = Screen.height;
		// The x origin comes from cornerdesk1 and the y origin from cornerdesk2, so row numbers
		// are counted back from 8 in ScreenGlPosToXYDeskPos.
		sizecell_gl = Mathf.Abs(cornerdesk1.transform.position.x - cornerdesk2.transform.position.x) / 8;
		tp1_gl = new Vector2 ();
		tp1_gl.x = cornerdesk1.transform.position.x + sizecell_gl/2;
		tp1_gl.y = cornerdesk2.transform.position.y + sizecell_gl/2;
	}

	/// <summary>
	/// Gets the figure for yxposdesk.
	/// </summary>
	/// <returns>The figure for yxposdesk.</returns>
	/// <param name="pos">Position.</param>
	public GameObject GetFigureForYXPosDesk(Vector2 pos) {
		// Searches every descendant of the board, inactive ones included, and returns the first
		// piece on that cell; castling markers are skipped because they also carry cell
		// coordinates.
		GameObject fig = null;
		Transform[] tss = gameObject.transform.GetComponentsInChildren<Transform> (true); 
		foreach (Transform t in tss) {
			PositionEditFig pfig = t.gameObject.GetComponent<PositionEditFig>();
			if(pfig != null) {
				if(pfig.GetXDesk() == (int)pos.x && pfig.GetYDesk() == (int)pos.y) {
					if(pfig.kind_figure != t_kind_figures.OO && 
					   pfig.kind_figure != t_kind_figures.OOO) {
						fig = t.gameObject;
						break;
					}
				}
			} 
		}
		return fig;
	}

	/// <summary>
	/// Gets the fen.
	/// </summary>
	/// <returns>The fen.</returns>
	public string GetFen() {
		// Builds a FEN string: rows 7 down to 0 separated by "/", then the side letter "w", the
		// castling field and "-" for the en passant field.
		bool wcastl_oo = false;
		bool wcastl_ooo = false;
		bool bcastl_oo = false;
		bool bcastl_ooo = false;
		string fen = "";
		ArrayList rowarray = new ArrayList ();
		// An 8x8 table indexed [y][x]; every piece's GetYDesk and GetXDesk must lie in 0..7 to be
		// placed.
		for (int y = 1; y <= 8; y++) {
			ArrayList columnarray = new ArrayList();
			for(int x=1;x <= 8;x++) {
				columnarray.Add (null);
			}
			rowarray.Add(columnarray);
		}
		// Castling markers only raise flags; every other figure goes into the table.
		ArrayList arraygms = new ArrayList ();
		Transform[] tts = gameObject.transform.GetComponentsInChildren<Transform> (true); 
		foreach (Transform t in tts) {
			PositionEditFig pedfig = t.gameObject.GetComponent<PositionEditFig>();
			if(pedfig != null) {
				switch(pedfig.kind_figure) {
				case t_kind_figures.OO: 
					switch(pedfig.color_figure) {
					case StaticData.COLOR_GAME_FIGURE.WHITE: 
						wcastl_oo = true; 
						break;
					case StaticData.COLOR_GAME_FIGURE.BLACK: 
						bcastl_oo = true; 
						break;
					}
					break;
				case t_kind_figures.OOO: 
					switch(pedfig.color_figure) {
					case StaticData.COLOR_GAME_FIGURE.WHITE: 
						wcastl_ooo = true; 
						break;
					case StaticData.COLOR_GAME_FIGURE.BLACK: 
						bcastl_ooo = true; 
						break;
					}
					break;
				default: 
					arraygms.Add(t.gameObject);
					break;
				}
			} 
		}
		// A second figure on the same cell overwrites the first in the table.
		for (int i=0;i < arraygms.Count;i++) {
			GameObject gmitem = (GameObject)arraygms [i];
			PositionEditFig posedfigitem = gmitem.GetComponent<PositionEditFig> ();
			((ArrayList)rowarray [posedfigitem.GetYDesk ()]) [posedfigitem.GetXDesk()] = gmitem;
		}
		// Runs of empty cells are written as a digit; a row with a rook at x 0 and a king at x 4
		// becomes "R3K3".
		int empt = 0;
		for (int y = 7; y >= 0; y--) {
			empt = 0;
			ArrayList arofgms = (ArrayList)rowarray[y];
			for (int x=0; x < 8; x++) {
				if(arofgms[x] != null) {
					if(empt != 0) {
						fen += empt;
						empt = 0;
					}
					GameObject gmitem = (GameObject)arofgms[x];
					PositionEditFig posedfigitem = gmitem.GetComponent<PositionEditFig>();
					switch(posedfigitem.color_figure) {
					case StaticData.COLOR_GAME_FIGURE.WHITE: 
						switch(posedfigitem.kind_figure) {
						case t_kind_figures.KING: 
							fen += "K";
							break;
						case t_kind_figures.FERZE: 
							fen += "Q";
							break;
						case t_kind_figures.BISHOP: 
							fen += "B";
							break;
						case t_kind_figures.HORSE: 
							fen += "N";
							break;
						case t_kind_figures.ROOK: 
							fen += "R";
							break;
						case t_kind_figures.PAWN: 
							fen += "P";
							break;
						}
						break;
					case StaticData.COLOR_GAME_FIGURE.BLACK: 
						switch(posedfigitem.kind_figure) {
						case t_kind_figures.KING: 
							fen += "k";
							break;
						case t_kind_figures.FERZE: 
							fen += "q";
							break;
						case t_kind_figures.BISHOP: 
							fen += "b";
							break;
						case t_kind_figures.HORSE: 
							fen += "n";
							break;
						case t_kind_figures.ROOK: 
							fen += "r";
							break;
						case t_kind_figures.PAWN: 
							fen += "p";
							break;
						}
						break;
					}
				} else {
					empt++;
				}
			}
			// Flushes a trailing run, so an empty row becomes "8".
			if(empt != 0) {
				fen += empt;
			}
			// The last row is followed by a space before the side field.
			if(y > 0) {
				fen += "/";
			} else {
				fen += " ";
			}
		}
		fen += "w ";
		// Castling letters follow the order K, Q, k, q, and "-" is written when no marker is on
		// the board.
		string castl = string.Empty;
		if (wcastl_oo) {
			castl = "K";
		}
		if (wcastl_ooo) {
			castl += "Q";
		}
		if (bcastl_oo) {
			castl += "k";
		}
		if (bcastl_ooo) {
			castl += "q";
		}
		if (castl == string.Empty) {
			castl = "-";
		}
		fen += castl;
		fen += " -";
		return fen;
	}

	/// <summary>
	/// Reads the piece placement field of StaticData.new_position into temporary figures with their
	/// cells, starting at (0,7) and stopping at the first space.
	/// </summary>
	public static void GetArraiesFigsForNewPosition(ref ArrayList listwhitefigs,ref ArrayList listblackfigs) {
		string tmpfen = StaticData.new_position;
		int x = 0;
		int y = 7;
		TmpFIgure tmpfig = null;
		// "/" only moves down a row; x goes back to 0 through the wrap below once it reaches 8.
		while (tmpfen.Length != 0) {
			string curch = tmpfen.Substring(0,1);
			tmpfen = tmpfen.Remove(0,1);
			if(curch == " ") {
				break;
			}
			if(curch == "/") {
				y--;
			} else {
				if(curch == "R") {
					tmpfig = new TmpFIgure();
					tmpfig.color_figure = StaticData.COLOR_GAME_FIGURE.WHITE;
					tmpfig.kind_figure = t_kind_figures.ROOK;
				} else if(curch == "N") {
					tmpfig = new TmpFIgure();
					tmpfig.color_figure = StaticData.COLOR_GAME_FIGURE.WHITE;
					tmpfig.kind_figure = t_kind_figures.HORSE;
				} else if(curch == "B") {
					tmpfig = new TmpFIgure();
					tmpfig.color_figure = StaticData.COLOR_GAME_FIGURE.WHITE;
					tmpfig.kind_figure = t_kind_figures.BISHOP;
				} else if(curch == "Q") {
					tmpfig = new TmpFIgure();
					tmpfig.color_figure = StaticData.COLOR_GAME_FIGURE.WHITE;
					tmpfig.kind_figure = t_kind_figures.FERZE;
				} else if(curch == "K") {
					tmpfig = new TmpFIgure();
					tmpfig.color_figure = StaticData.COLOR_GAME_FIGURE.WHITE;
					tmpfig.kind_figure = t_kind_figures.KING;
				} else if(curch == "P") {
					tmpfig = new TmpFIgure();
					tmpfig.color_figure = StaticData.COLOR_GAME_FIGURE.WHITE;
					tmpfig.kind_figure = t_kind_figures.PAWN;
				} else if(curch == "r") {
					tmpfig = new TmpFIgure();
					tmpfig.color_figure = StaticData.COLOR_GAME_FIGURE.BLACK;
					tmpfig.kind_figure = t_kind_figures.ROOK;
				} else if(curch == "n") {
					tmpfig = new TmpFIgure();
					tmpfig.color_figure = StaticData.COLOR_GAME_FIGURE.BLACK;
					tmpfig.kind_figure = t_kind_figures.HORSE;
				} else if(curch == "b") {
					tmpfig = new TmpFIgure();
					tmpfig.color_figure = StaticData.COLOR_GAME_FIGURE.BLACK;
					tmpfig.kind_figure = t_kind_figures.BISHOP;
				} else if(curch == "q") {
					tmpfig = new TmpFIgure();
					tmpfig.color_figure = StaticData.COLOR_GAME_FIGURE.BLACK;
					tmpfig.kind_figure = t_kind_figures.FERZE;
				} else if(curch == "k") {
					tmpfig = new TmpFIgure();
					tmpfig.color_figure = StaticData.COLOR_GAME_FIGURE.BLACK;
					tmpfig.kind_figure = t_kind_figures.KING;
				} else if(curch == "p") {
					tmpfig = new TmpFIgure();
					tmpfig.color_figure = StaticData.COLOR_GAME_FIGURE.BLACK;
					tmpfig.kind_figure = t_kind_figures.PAWN;
				} 
				// A digit skips that many cells; "8" takes x from 0 to 8, which then wraps to 0.
				if(curch.ToCharArray()[0] >= '1' && curch.ToCharArray()[0] <= '8') {
					x += PoleEdit.StringToInt(curch);
				} else {
					// A character that is neither a piece letter nor a digit still moves x on by
					// one cell but adds no figure.
					if(tmpfig != null) {
						tmpfig.current_x_desk = x;
						tmpfig.current_y_desk = y;
						switch(tmpfig.color_figure) {
						case StaticData.COLOR_GAME_FIGURE.WHITE:
							listwhitefigs.Add(tmpfig);
							break;
						case StaticData.COLOR_GAME_FIGURE.BLACK:
							listblackfigs.Add(tmpfig);
							break;
						}
					}
					x++;
				}
				tmpfig = null;
				// The wrap is checked after every character, so a row's count has to reach exactly
				// 8 for the next row to start at x 0.
				if(x == 8) {
					x = 0;
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds a loaded position by replaying a drag-drop for each FEN piece, using a grid figure
	/// of the same kind for each one, then restores the castling markers and refreshes both grids.
	/// </summary>
	private void SetFiguresOnPoleForNewPositionGame() {
		ArrayList listwhitefigs_fen = new ArrayList ();
		ArrayList listblackfigs_fen = new ArrayList ();

		GetArraiesFigsForNewPosition (ref listwhitefigs_fen, ref listblackfigs_fen);
		// A working copy is iterated, so the loop does not walk the colour list itself while
		// figures are placed.
		ArrayList listwhitefigs = new ArrayList ();
		for (int i = 0; i < listWhiteFiguries.Count; i++) {
			listwhitefigs.Add (listWhiteFiguries [i]);
		}

		// Non-pawn pieces are placed in a pass before the pawns, because ToCloneFigure's decisions
		// depend on how many pawns remain in the grid.
		for (int i = 0; i < listwhitefigs_fen.Count; i++) {
			TmpFIgure figino1 = (TmpFIgure)listwhitefigs_fen[i];
			if(figino1.kind_figure == t_kind_figures.PAWN) {
				continue;
			}
			for(int j = 0;j < listwhitefigs.Count;j++) {
				GameObject figino2 = (GameObject)listwhitefigs[j];
				if(SoftReplaceFigure(figino1,figino2)) {
					break;
				}
			}
		}

		// The copy is rebuilt before the pawn pass so it reflects the colour list after the first
		// pass.
		listwhitefigs.Clear ();
		for (int i = 0; i < listWhiteFiguries.Count; i++) {
			listwhitefigs.Add (listWhiteFiguries [i]);
		}

		for (int i = 0; i < listwhitefigs_fen.Count; i++) {
			TmpFIgure figino1 = (TmpFIgure)listwhitefigs_fen[i];
			if(figino1.kind_figure == t_kind_figures.PAWN) {
				for(int j = 0;j < listwhitefigs.Count;j++) {
					GameObject figino2 = (GameObject)listwhitefigs[j];
					if(SoftReplaceFigure(figino1,figino2)) {
						// Each matched pawn object is dropped from the working copy so the next
						// FEN pawn uses a different one.
						listwhitefigs.Remove(figino2);
						break;
					}
				}
			}
		}

		ArrayList listblackfigs = new ArrayList ();
		for (int i = 0; i < listBlackFiguries.Count; i++) {
			listblackfigs.Add (listBlackFiguries [i]);
		}
		
		for (int i = 0; i < listblackfigs_fen.Count; i++) {
			TmpFIgure figino1 = (TmpFIgure)listblackfigs_fen[i];
			if(figino1.kind_figure == t_kind_figures.PAWN) {
				continue;
			}
			for(int j = 0;j < listblackfigs.Count;j++) {
				GameObject figino2 = (GameObject)listblackfigs[j];
				if(SoftReplaceFigure(figino1,figino2)) {
					break;
				}
			}
		}
		
		listblackfigs.Clear ();
		for (int i = 0; i < listBlackFiguries.Count; i++) {
			listblackfigs.Add (listBlackFiguries [i]);
		}
		
		for (int i = 0; i < listblackfigs_fen.Count; i++) {
			TmpFIgure figino1 = (TmpFIgure)listblackfigs_fen[i];
			if(figino1.kind_figure == t_kind_figures.PAWN) {
				for(int j = 0;j < listblackfigs.Count;j++) {
					GameObject figino2 = (GameObject)listblackfigs[j];
					if(SoftReplaceFigure(figino1,figino2)) {
						listblackfigs.Remove(figino2);
						break;
					}
				}
			}
		}

		// Removing up to the first space plus three characters skips the placement field, the side
		// letter and its space; "... w KQkq -" leaves "KQkq -".
		string tmpfen = StaticData.new_position;
		tmpfen = tmpfen.Remove (0, tmpfen.IndexOf (" ") + 3);
		while (tmpfen.Length != 0) {
			string curch = tmpfen.Substring (0, 1);
			tmpfen = tmpfen.Remove (0, 1);
			if (curch == " ") {
				break;
			}
			// Each castling letter moves that colour's matching marker onto the board through the
			// same drag-drop replay.
			if (curch == "K") {
				TmpFIgure tmpfig = new TmpFIgure ();
				tmpfig.current_x_desk = 0;
				tmpfig.current_y_desk = 0;
				tmpfig.color_figure = StaticData.COLOR_GAME_FIGURE.WHITE;
				tmpfig.kind_figure = t_kind_figures.OO;
				for (int i = 0; i < listWhiteFiguries.Count; i++) {
					GameObject gm = (GameObject)listWhiteFiguries [i];
					if (SoftReplaceFigure (tmpfig, gm)) {
						break;
					}
				}
			} else if (curch == "Q") {
				TmpFIgure tmpfig = new TmpFIgure ();
				tmpfig.current_x_desk = 0;
				tmpfig.current_y_desk = 0;
				tmpfig.color_figure = StaticData.COLOR_GAME_FIGURE.WHITE;
				tmpfig.kind_figure = t_kind_figures.OOO;
				for (int i = 0; i < listWhiteFiguries.Count; i++) {
					GameObject gm = (GameObject)listWhiteFiguries [i];
					if (SoftReplaceFigure (tmpfig, gm)) {
						break;
					}
				}
			} else if (curch == "k") {
				TmpFIgure tmpfig = new TmpFIgure ();
				tmpfig.current_x_desk = 0;
				tmpfig.current_y_desk = 0;
				tmpfig.color_figure = StaticData.COLOR_GAME_FIGURE.BLACK;
				tmpfig.kind_figure = t_kind_figures.OO;
				for (int i = 0; i < listBlackFiguries.Count; i++) {
					GameObject gm = (GameObject)listBlackFiguries [i];
					if (SoftReplaceFigure (tmpfig, gm)) {
						break;
					}
				}
			} else if (curch == "q") {
				TmpFIgure tmpfig = new TmpFIgure ();
				tmpfig.current_x_desk = 0;
				tmpfig.current_y_desk = 0;
				tmpfig.color_figure = StaticData.COLOR_GAME_FIGURE.BLACK;
				tmpfig.kind_figure = t_kind_figures.OOO;
				for (int i = 0; i < listBlackFiguries.Count; i++) {
					GameObject gm = (GameObject)listBlackFiguries [i];
					if (SoftReplaceFigure (tmpfig, gm)) {
						break;
					}
				}
			}
		}
		// Both grids are refreshed because pieces of both colours may have left them.
		StartCoroutine(UpdateTopGridFigs ());
		StartCoroutine(UpdateBottomGridFigs ());
	}

	/// <summary>
	/// Returns false without changes when the kinds differ; on a match it places a figure of that
	/// kind on the given cell and returns true. The grid figure must carry EditFigsDragDrop.
	/// </summary>
	private bool SoftReplaceFigure(TmpFIgure fig, GameObject figure) {
		bool retbool = false;
		PositionEditFig position_edit_figure = figure.GetComponent<PositionEditFig> ();
		// ToCloneFigure sets cloneOnDrag and mustDeletePawn just as a real drag would start.
		if (fig.kind_figure == position_edit_figure.kind_figure) {
			ToCloneFigure (figure);
			EditFigsDragDrop edfdd = figure.GetComponent<EditFigsDragDrop> ();
			if (edfdd.cloneOnDrag) {
				// When a copy is allowed, the copy is added under the board and moved instead, and
				// the original's flags are reset so it stays in its grid.
				GameObject figurecopy = NGUITools.AddChild(gameObject, figure);
				figurecopy.name = figure.name;
				edfdd.cloneOnDrag = false;
				position_edit_figure.mustDeletePawn = false;
				figure = figurecopy;
				position_edit_figure = figure.GetComponent<PositionEditFig> ();
			}
			// Rereads the component because figure may now be the copy.
			edfdd = figure.GetComponent<EditFigsDragDrop> ();
			edfdd.StartDD ();
			edfdd.OnDragDropStartDD();
			// The cell is set between drag start and release, so the release handler sees the
			// figure at its target cell.
			position_edit_figure.SetXYPosGrid (fig.current_x_desk, fig.current_y_desk);
			edfdd.OnDragDropReleaseDD (gameObject);
			retbool = true;
		}
		return retbool;
	}

	/// <summary>
	/// Determines whether this instance is figures on desk.
	/// </summary>
	/// <returns><c>true</c> if this instance is figures on desk; otherwise, <c>false</c>.</returns>
	public bool IsFiguresOnDesk() {
		// Counts any PositionEditFig under the board, castling markers included, so a colour with
		// only a marker still counts as present.
		bool w_on_desk = false;
		bool b_on_desk = false;
		Transform[] tss = gameObject.transform.GetComponentsInChildren<Transform> (true); 
		foreach (Transform t in tss) {
			PositionEditFig posed = t.gameObject.GetComponent<PositionEditFig>();
			if(posed != null) {
				switch(posed.color_figure) {
				case StaticData.COLOR_GAME_FIGURE.WHITE:
					w_on_desk = true;
					break;
				case StaticData.COLOR_GAME_FIGURE.BLACK:
					b_on_desk = true;
					break;
				}
			}
		}
		return (w_on_desk & b_on_desk);
	}

	/// <summary>
	/// The position is only accepted when both colours have something on the board; it is then
	/// stored as FEN before the menu scene loads.
	/// </summary>
	public void ClickBtnPlayPosition() {
		if (IsFiguresOnDesk ()) {
			StaticData.mode_game = StaticData.MODE_GAME.FEN;
			StaticData.new_position = GetFen ();
			Application.LoadLevel ("GameMainMenu");
		}
	}

	/// <summary>
	/// The FEN is stored before the dialog opens, so StaticData.new_position holds the current
	/// board while the dialog is shown.
	/// </summary>
	public void ClickBtnSaveLoad() {
		StaticData.new_position = GetFen ();
		dialogSaveLoad.SetActive (true);
	}

	/// <summary>
	/// Switches back to the standard mode before leaving the editor.
	/// </summary>
	public void ClickBtnMainMenu() {
		StaticData.mode_game = StaticData.MODE_GAME.STANDART;
		Application.LoadLevel ("GameMainMenu");
	}

	/// <summary>
	/// Maps "1" to "8" onto their values and anything else onto 0.
	/// </summary>
	private static int StringToInt(string s) {
		int retint = 0;
		if (s == "1") {
			retint = 1;
		} else if (s == "2") {
			retint = 2;
		} else if (s == "3") {
			retint = 3;
		} else if (s == "4") {
			retint = 4;
		} else if (s == "5") {
			retint = 5;
		} else if (s == "6") {
			retint = 6;
		} else if (s == "7") {
			retint = 7;
		} else if (s == "8") {
			retint = 8;
		}
		return retint;
	}

	/// <summary>
	/// The static getters return values copied from the inspector fields in Start; before then they
	/// hold their earlier or default values.
	/// </summary>
	public static Vector2 GetPointCorner0() {
		return pointcorner0;
	}

	public static float GetSizeCell() {
		return sizecell0;
	}

	public static GameObject GetSelfObject() {
		return self_object;
	}

	public static GameObject GetTopScrollFigs() {
		return topDragScroll;
	}

	public static GameObject GetBottomScrollFigs() {
		return bottomDragScroll;
	}

	public static GameObject GetRootDragDrop() {
		return rootDragDrop;
	}

	public static GameObject GetPanelBorder() {
		return panelBorderst;
	}

	public static GameObject GetTopGrid() {
		return topGridSt;
	}

	public static GameObject GetBottomGrid() {
		return bottomGridSt;
	}

	public static GameObject GetSelectFig1() {
		return selectFigSt1;
	}

	public static GameObject GetSelectFig2() {
		return selectFigSt2;
	}

	/// <summary>
	/// Marks a figure as picked and shows the first marker on its cell; calls are ignored while a
	/// target cell is already marked (SEL_CELL).
	/// </summary>
	public static void ShowSelectFig1(GameObject figure) {
		switch (state_sel_figure) {
		case t_state_sel_figure.NONE:
		case t_state_sel_figure.SEL_FIG: 
			figure_selected = figure;
			PositionEditFig posfig = figure.GetComponent<PositionEditFig>();
			Vector3 posvec = new Vector3 ();
			posvec.x = posfig.GetXDesk() * GetSizeCell() + GetPointCorner0().x;
			posvec.y = posfig.GetYDesk() * GetSizeCell() + GetPointCorner0().y;
			posvec.z = 0;
			GetSelectFig1().transform.localPosition = posvec;
			GetSelectFig1().SetActive(true);
			state_sel_figure = t_state_sel_figure.SEL_FIG;
			break;
		}
	}

	/// <summary>
	/// Shows the target marker on a cell without changing the selection state.
	/// </summary>
	public static void ShowSelectFig2(int x, int y) {
		Vector3 posvec = new Vector3 ();
		posvec.x = x * GetSizeCell() + GetPointCorner0().x;
		posvec.y = y * GetSizeCell() + GetPointCorner0().y;
		posvec.z = 0;
		GetSelectFig2().transform.localPosition = posvec;
		GetSelectFig2().SetActive(true);
	}

	/// <summary>
	/// Clears the selection and returns to NONE, which stops Update from reacting to clicks.
	/// </summary>
	public static void HideSelectFig1() {
		GetSelectFig1().SetActive (false);
		figure_selected = null;
		state_sel_figure = t_state_sel_figure.NONE;
	}

	/// <summary>
	/// Only hides the target marker; the selection state is left unchanged.
	/// </summary>
	public static void HideSelectFig2() {
		GetSelectFig2().SetActive (false);
	}
}

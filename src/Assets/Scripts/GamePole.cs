/*
 * Runs the chess board scene's interface: it switches the game, pause, log and game-over panels,
 * keeps a static list of move lines, shows them on a wheel of labels the player turns by dragging,
 * and drives posting a board image to the VK wall. Awake points the StaticData VK event delegates
 * at the static handlers at the end, which only change stpostvk; Update then advances that post
 * state machine once per frame and turns the wheel while a drag lasts. AddNewStrToLog and UndoLog
 * edit listStrLog, and InitStartPositionScroll copies the window
 * head_for_liststrlog..tail_for_liststrlog of it onto the labels. OnTopBorderScroll and
 * OnBottomBorderScroll recycle one label per call to slide that window, and set which turn
 * direction the drag may still apply.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Awake stores the instance in self_object, and the log lists, window indices and post state are
/// static, so they are shared by every instance.
/// </summary>
public class GamePole: MonoBehaviour {
	/// <summary>
	/// Steps of posting to the VK wall; WAITLOGIN and WAITPOST do nothing until an event handler
	/// moves the state on, and CANCEL restores the menu.
	/// </summary>
	enum statepostvk {
		NONE,
		START,
		LOGOUT,
		POSTIMG,
		WAITLOGIN,
		WAITPOST,
		CANCEL
	};

	/// <summary>
	/// Drag phases: PRESSBTN is set by PressBtnScrollLog and lasts one Update, PRESSBTNLEFT lasts
	/// until the mouse button is released.
	/// </summary>
	enum statescroll {
		NONE,
		PRESSBTN,
		PRESSBTNLEFT,
	};

	/// <summary>
	/// Which way the wheel may turn: UP allows only negative z rotation, DOWN only positive, UPDOWN
	/// both and NONE none; the border handlers switch between them when the log has no more lines
	/// on one side.
	/// </summary>
	enum statescrolllabels {
		NONE,
		UPDOWN,
		UP,
		DOWN,
	};

	public GameObject panelGame;
	public GameObject panelPause;
	public GameObject panelLog;
	public GameObject panelGameOver;

	public UISprite foneBtnScroll;
	public GameObject centerScroll;
	public UILabel  startlabelScroll;
	public GameObject tp1;
	public GameObject tp2;

	/// <summary>
	/// When true, the menu, pause and log buttons ignore clicks; PostImgToWallVK sets it while a VK
	/// post runs.
	/// </summary>
	public static bool fl_disabel_menu;
	/// <summary>
	/// True when the last log line is complete or the log is empty, so the next half-move starts a
	/// new numbered line.
	/// </summary>
	private static bool is_first_part = true;

	private bool flPressBtnScroll;
	private statescroll state_scroll;

	private statescrolllabels state_scroll_labels;

	/// <summary>
	/// Wheel labels in angular order; index 0 and the last index are the two ends that the border
	/// handlers recycle.
	/// </summary>
	public static ArrayList listLabelLog;
	private static ArrayList listStrLog;

	/// <summary>
	/// Indices into listStrLog of the lines on the first and last label; the border handlers move
	/// both by one so their distance stays the same.
	/// </summary>
	private static int head_for_liststrlog;
	private static int tail_for_liststrlog;

	private static string s_new_log;

	/// <summary>
	/// Lets the static pause methods reach this instance's panels; they do nothing while it is
	/// null.
	/// </summary>
	public static GameObject self_object;

	DeviceOrientation current_orientation;

	/// <summary>
	/// Static so the static VK event handlers can set it; PostImgToWallVK reads it each frame.
	/// </summary>
	private static statepostvk stpostvk = statepostvk.NONE;

	void Awake () {
		// Registers this scene's static handlers as the VK callbacks and clears the logout
		// callback, which MainSceneGame sets to its own method.
		self_object = this.gameObject;

		StaticData.eventVKLogOut = null;
		StaticData.eventVkShareComplete = new MessageEventDelegate (EventVkShareComplete);
		StaticData.eventVkShareCancel = new MessageEventDelegate(EventVkShareCancel);
		StaticData.eventAcceptUserToken = new MessageEventDelegate(EventAcceptUserToken);
		StaticData.eventReceiveNewToken = new MessageEventDelegate(EventReceiveNewToken);
		StaticData.eventAccessDenied = new MessageEventDelegate(EventAccessDenied);
		StaticData.eventTokenExpired = new MessageEventDelegate(EventTokenExpired);

		fl_disabel_menu = false;
		head_for_liststrlog = 0;
		tail_for_liststrlog = 0;
		state_scroll = statescroll.NONE;
		state_scroll_labels = statescrolllabels.NONE;

		// Fresh lists replace any left in the static fields from an earlier load of the scene.
		listLabelLog = new ArrayList ();
		listStrLog = new ArrayList ();

		AdMobManager.cntrladmob.HideBanner (false);
	}

	void Start () {	
		// The log is cleared before the labels are built; InitLabelScroll must run only once,
		// since each call adds another set of clones.
		ClearListStrLog ();
		InitLabelScroll ();
	}
	
	void Update () {
	
	    PostImgToWallVK ();

		if (Input.deviceOrientation != current_orientation) {
			current_orientation = Input.deviceOrientation;
		}

		switch (state_scroll) {
		case statescroll.NONE:
			break;
		// The drag starts only if the button goes down in the first Update after
		// PressBtnScrollLog; otherwise the press is dropped.
		case statescroll.PRESSBTN:
			if (Input.GetMouseButtonDown (0)) {
				state_scroll = statescroll.PRESSBTNLEFT;
			}
			else {
				state_scroll = statescroll.NONE;
			}
			break;
		case statescroll.PRESSBTNLEFT:
			Vector3 centerBtn = Camera.main.ScreenToWorldPoint (Camera.main.WorldToScreenPoint (foneBtnScroll.transform.position));
			Vector3 worldmousepos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			// Mouse movement since the last frame; the larger axis decides which branch turns the
			// wheel.
			float x_axis = Input.GetAxis ("Mouse X");
			float y_axis = Input.GetAxis ("Mouse Y");

			if (x_axis != 0 && Mathf.Abs(x_axis) > Mathf.Abs(y_axis)) {

				// The rate is clamped to plus or minus max_angle_label_scroll and then scaled by
				// Time.deltaTime, so it is degrees per second. For example, with a product of 250
				// and a limit of 180 the wheel turns 180 times deltaTime.
				float angle = x_axis * StaticData.max_rotationSpeed;
				if (Mathf.Abs (angle) > StaticData.max_angle_label_scroll) {
					angle = StaticData.max_angle_label_scroll * Mathf.Sign (angle);
				}
				// Moving right below the centre turns by +angle and above it by -angle, as a hand
				// turns a wheel. Checked case by case, UP passes only negative turns and DOWN only
				// positive ones, whichever side the pointer is on.
				switch (state_scroll_labels) {
				case statescrolllabels.NONE:
					break;
				case statescrolllabels.UP:
					if (worldmousepos.y < centerBtn.y) {
						if (angle < 0) {
							// The background and the label holder turn together so they stay
							// aligned.
							foneBtnScroll.transform.Rotate (0, 0, angle * Time.deltaTime);
							centerScroll.transform.Rotate (0, 0, angle * Time.deltaTime);
						}
					} else {
						if (angle > 0) {
							foneBtnScroll.transform.Rotate (0, 0, -angle * Time.deltaTime);
							centerScroll.transform.Rotate (0, 0, -angle * Time.deltaTime);
						}
					}
					break;
				case statescrolllabels.DOWN:
					if (worldmousepos.y < centerBtn.y) {
						if (angle > 0) {
							foneBtnScroll.transform.Rotate (0, 0, angle * Time.deltaTime);
							centerScroll.transform.Rotate (0, 0, angle * Time.deltaTime);
						}
					} else {
						if (angle < 0) {
							foneBtnScroll.transform.Rotate (0, 0, -angle * Time.deltaTime);
							centerScroll.transform.Rotate (0, 0, -angle * Time.deltaTime);
						}
					}
					break;
				case statescrolllabels.UPDOWN:
					if (worldmousepos.y < centerBtn.y) {
						foneBtnScroll.transform.Rotate (0, 0, angle * Time.deltaTime);
						centerScroll.transform.Rotate (0, 0, angle * Time.deltaTime);
					} else {
						foneBtnScroll.transform.Rotate (0, 0, -angle * Time.deltaTime);
						centerScroll.transform.Rotate (0, 0, -angle * Time.deltaTime);
					}
					break;
				}

			} else if (y_axis != 0) {
				// Vertical drags use the pointer's side instead: left of the centre turns by
				// -angle, right by +angle, with the same UP and DOWN sign limits.
				float angle = y_axis * StaticData.max_rotationSpeed;
				if (Mathf.Abs(angle) > StaticData.max_angle_label_scroll) {
					angle = StaticData.max_angle_label_scroll * Mathf.Sign (angle);
				}
				switch (state_scroll_labels) {
				case statescrolllabels.NONE:
					break;
				case statescrolllabels.UP:
					if (worldmousepos.x < centerBtn.x) {
						if (angle > 0) {
							foneBtnScroll.transform.Rotate (0, 0, -angle * Time.deltaTime);
							centerScroll.transform.Rotate (0, 0, -angle * Time.deltaTime);
						}
					} else {
						if (angle < 0) {
							foneBtnScroll.transform.Rotate (0, 0, angle * Time.deltaTime);
							centerScroll.transform.Rotate (0, 0, angle * Time.deltaTime);
						}
					}
					break;
				case statescrolllabels.DOWN:
					if (worldmousepos.x < centerBtn.x) {
						if (angle < 0) {
							foneBtnScroll.transform.Rotate (0, 0, -angle * Time.deltaTime);
							centerScroll.transform.Rotate (0, 0, -angle * Time.deltaTime);
						}
					} else {
						if (angle > 0) {
							foneBtnScroll.transform.Rotate (0, 0, angle * Time.deltaTime);
							centerScroll.transform.Rotate (0, 0, angle * Time.deltaTime);
						}
					}
					break;
				case statescrolllabels.UPDOWN:
					if (worldmousepos.x < centerBtn.x) {
						foneBtnScroll.transform.Rotate (0,0,-angle*Time.deltaTime);
						centerScroll.transform.Rotate (0, 0, -angle * Time.deltaTime);
					} else {
						foneBtnScroll.transform.Rotate (0,0,angle*Time.deltaTime);
						centerScroll.transform.Rotate(0,0,angle*Time.deltaTime);
					}
					break;
				}
			}
			// Releasing the button ends the drag; the wheel keeps its angle.
			if (Input.GetMouseButtonUp (0)) {
				state_scroll = statescroll.NONE;
			}
			break;
		}
	}

	/// <summary>
	/// Shows the log panel and rebuilds the wheel from the current log.
	/// </summary>
	void ShowAllStrLog() {
		panelLog.SetActive (true);
		InitStartPositionScroll ();
	}


	/// <summary>
	/// Инициализа скролла
	/// </summary>
	void InitLabelScroll () {

		// Let d be delta_angle_label_scroll. Seven clones at +d..+7d are each inserted at index 0,
		// so index 0 holds +7d; the template goes to index 7; eight clones at -d..-8d fill indices
		// 8..15.
		float angle = 0;

		for (int i=0; i<7; i++) {
			angle = angle + StaticData.delta_angle_label_scroll;
			UILabel new_labellog = Instantiate (startlabelScroll) as UILabel;
			if (new_labellog) {
				//переносит созданный элемент в скроллинг
				new_labellog.transform.parent = centerScroll.transform;
				//устанавливаем его координаты относительно стартового
				new_labellog.transform.localPosition = startlabelScroll.transform.localPosition;
				// Setting the world position after the local one puts the clone exactly on the
				// template in world space.
				new_labellog.transform.position = startlabelScroll.transform.position;

				//растягиваем его до нужных размеров
				new_labellog.transform.localScale = startlabelScroll.transform.localScale;
				//стыкуем его правильно со всеми остальными
				new_labellog.transform.RotateAround (centerScroll.transform.position, Vector3.back, angle);

				listLabelLog.Insert (0, new_labellog);
			} else {
				StaticData.error_log_game ("Error create Instantiate!");
			}
		}

		listLabelLog.Add (startlabelScroll);

		angle = 0;
		for (int i=0; i<8; i++) {
			angle = angle - StaticData.delta_angle_label_scroll;
			UILabel new_labellog = Instantiate (startlabelScroll) as UILabel;
			if (new_labellog) {
				//переносит созданный элемент в скроллинг
				new_labellog.transform.parent = centerScroll.transform;
				//устанавливаем его координаты относительно стартового
				new_labellog.transform.localPosition = startlabelScroll.transform.localPosition;
				new_labellog.transform.position = startlabelScroll.transform.position;

				//растягиваем его до нужных размеров
				new_labellog.transform.localScale = startlabelScroll.transform.localScale;
				//стыкуем его правильно со всеми остальными
				new_labellog.transform.RotateAround (centerScroll.transform.position, Vector3.back, angle);

				listLabelLog.Add (new_labellog);
			} else {
				StaticData.error_log_game ("Error create Instantiate!");
			}
		}
	}

	public void InitStartPositionScroll () {
		//обнуляем координаты центра
		foneBtnScroll.transform.Rotate (0, 0, -foneBtnScroll.transform.localRotation.eulerAngles.z);
		centerScroll.transform.Rotate (0, 0, -centerScroll.transform.localRotation.eulerAngles.z);

		//отдаляем все лэйблы от центра на углы, равные их индексу
		for(int i=0; i<listLabelLog.Count; i++){
			UILabel current_label = (UILabel)listLabelLog[i];
			current_label.text = string.Empty;

			// Undoes each label's own angle around the centre: angles under 90 are turned back
			// about Vector3.back, larger ones are read as negative and turned forward by 360 minus
			// the angle, so z=340 turns forward 20 and reaches 0.
			if (current_label.transform.localRotation.eulerAngles.z < 90) {
				current_label.transform.RotateAround (centerScroll.transform.position, Vector3.back, current_label.transform.localRotation.eulerAngles.z);
			} else {
				current_label.transform.RotateAround (centerScroll.transform.position, Vector3.forward, 360-current_label.transform.localRotation.eulerAngles.z);
			}
		}
		//приближаем первые до стартовой позиции
		float angle;
		// Re-spreads the labels into the InitLabelScroll layout: indices 0..6 at 7d..d about
		// Vector3.back, index 7 at zero, 8..15 at d..8d about Vector3.forward. The fixed indices
		// up to 15 need all 16 labels.
		angle = StaticData.delta_angle_label_scroll*7;
		for(int i=0; i<7; i++){
			UILabel current_label = (UILabel)listLabelLog[i];
			current_label.transform.RotateAround (centerScroll.transform.position, Vector3.back, angle);
			angle = angle - StaticData.delta_angle_label_scroll;
		}

		//отдаляем последующие в нужную позицию
		angle = 0;
		for (int i=8; i<16; i++) {
			UILabel current_label = (UILabel)listLabelLog[i];
			angle = angle + StaticData.delta_angle_label_scroll;
			current_label.transform.RotateAround (centerScroll.transform.position, Vector3.forward, angle);
		}
		//оставляем лэйблы пустыми
		for (int i=0; i<listLabelLog.Count; i++) {
			UILabel current_label = (UILabel)listLabelLog[i];
			current_label.text = string.Empty;
		}

		// With fewer lines than labels, or the window at the start, lines are shown from the first
		// one; otherwise the saved window head..tail is shown again.
		if (listStrLog.Count < listLabelLog.Count || head_for_liststrlog == 0) {

			state_scroll_labels = statescrolllabels.NONE;

			int j = 0;
			head_for_liststrlog = 0;
			tail_for_liststrlog = 0;
			// Fills labels from index 0 and counts them; tail ends as that count minus one. Five
			// lines give tail 4 and state NONE; 20 lines fill all 16 labels, tail 15, state
			// UPDOWN; an empty log leaves tail at -1.
			for (int i=0; i<listStrLog.Count; i++) {
				if(j < listLabelLog.Count){
					UILabel current_label = (UILabel)listLabelLog[j];
					current_label.text = (string)listStrLog[i];
					j++;
					tail_for_liststrlog++;
				}
			}
			
			// The wheel turns only when lines outnumber labels; exactly 16 lines keeps NONE.
			if(listStrLog.Count > listLabelLog.Count){
				state_scroll_labels = statescrolllabels.UPDOWN;
			}
			tail_for_liststrlog--;
		} else {
			state_scroll_labels = statescrolllabels.UPDOWN;

			int j = 0;
			for (int i=head_for_liststrlog; i<=tail_for_liststrlog; i++) {
				if(j < listLabelLog.Count){
					UILabel current_label = (UILabel)listLabelLog[j];
					current_label.text = (string)listStrLog[i];
					j++;
				}
			}
		}
	}

	/// <summary>
	/// Обработка события соприкосновения центрального круга с верхней границей экрана
	/// </summary>
	public void OnTopBorderScroll () {
		//Обработка события когда центр колеса коснулся верхней границы

		if (state_scroll_labels != statescrolllabels.UPDOWN && state_scroll_labels != statescrolllabels.UP) {
			// Acts only when turning toward this border is allowed.
			return;
		}

		if (tail_for_liststrlog+1 < listStrLog.Count) {

			UILabel last = (UILabel)listLabelLog[0];
			listLabelLog.RemoveAt(0);
			listLabelLog.Add(last);
			
			float angle = Quaternion.Angle(((UILabel)listLabelLog[listLabelLog.Count-2]).transform.rotation, last.transform.rotation);
			last.transform.RotateAround (centerScroll.transform.position, Vector3.back, -(angle + StaticData.delta_angle_label_scroll));
			if (tail_for_liststrlog+1 < listStrLog.Count) {
				head_for_liststrlog++;
				tail_for_liststrlog++;
				state_scroll_labels = statescrolllabels.UPDOWN;
			}
			last.text = (string)listStrLog[tail_for_liststrlog];

		} else {
			// No line after tail, so only the opposite direction stays open until the bottom
			// handler moves the window.
			state_scroll_labels = statescrolllabels.DOWN;
		}
	}

	public void OnBottomTP3 () {
	}

	public void OnBottomTP4 () {
	}

	/// <summary>
	/// Обработка события соприкосновения центрального круга с нижней границей экрана
	/// </summary>
	public void OnBottomBorderScroll () {
		//Обработка события когда центр колеса коснулся нижней границы
		if (state_scroll_labels != statescrolllabels.UPDOWN && state_scroll_labels != statescrolllabels.DOWN) {
			return;
		}


		// Mirror of OnTopBorderScroll: while head is above 0 the last label moves to index 0,
		// turned back by its gap to the label now at index 1 plus d, and shows the line at the new
		// head.
		if (head_for_liststrlog-1 >= 0) {

			UILabel last = (UILabel)listLabelLog[listLabelLog.Count-1];
			listLabelLog.RemoveAt(listLabelLog.Count-1);
			listLabelLog.Insert(0, last);
			
			float angle = Quaternion.Angle(((UILabel)listLabelLog[1]).transform.rotation, last.transform.rotation);
			last.transform.RotateAround (centerScroll.transform.position, Vector3.back, angle + StaticData.delta_angle_label_scroll);
			if (head_for_liststrlog-1 >= 0) {
				head_for_liststrlog--;
				tail_for_liststrlog--;
				state_scroll_labels = statescrolllabels.UPDOWN;
			}

			last.text = (string)listStrLog[head_for_liststrlog];

		} else {
			// At the first line only the opposite direction stays open.
			state_scroll_labels = statescrolllabels.UP;
		}
	}

	/// <summary>
	/// Обработка нажатия на клавишу Undo
	/// </summary>
	public static void UndoLog() {
		// Undo works on half-moves: an incomplete last line is removed whole, a complete one loses
		// its second half-move.
		if (listStrLog.Count != 0) {
			if (is_first_part == false) {
				is_first_part = true;
				// After removing, tail is clamped to the last index and to 0; if head is no longer
				// below tail it moves back by the label count, not below 0. Labels keep their text
				// until InitStartPositionScroll refills them.
				listStrLog.RemoveAt(listStrLog.Count-1);

				if(listStrLog.Count-1 < tail_for_liststrlog){
					tail_for_liststrlog = listStrLog.Count-1;
				}

				if(tail_for_liststrlog < 0){
					tail_for_liststrlog = 0;
				}

				if(head_for_liststrlog >= tail_for_liststrlog){
					head_for_liststrlog = head_for_liststrlog - listLabelLog.Count;
					if(head_for_liststrlog < 0){
						head_for_liststrlog = 0;
					}
				}

			} else {

				is_first_part = false;
				string str_part =(string)listStrLog[listStrLog.Count-1];
				// Splits on the space character and rebuilds the line from its number and first
				// half-move, so "3. e4 e5" becomes "3. e4". The number is listStrLog.Count, which
				// matches because AddNewStrToLog numbers each line Count+1 when adding it.
				string [] mas_parts = str_part.Split(" "[0]);

				int count_move = listStrLog.Count;
				listStrLog[listStrLog.Count-1] = count_move.ToString()+". "+ mas_parts[1];

			}
		}
	}

	/// <summary>
	/// Add new string to list log scroll
	/// </summary>
	/// <param name="str">Current str.</param>
	public static void AddNewStrToLog (string str) {
		// For BLACK the text first passes through EngineChess.RotateAllYInNotation.
		string newstr = str;
		switch (StaticData.state_color_game) {
		case StaticData.COLOR_GAME_FIGURE.WHITE:
			break;
		case StaticData.COLOR_GAME_FIGURE.BLACK:
			newstr = EngineChess.RotateAllYInNotation(str);
			break;
		}

		if (is_first_part) {
			int count_move = listStrLog.Count+1;
			is_first_part = false;
			listStrLog.Add (count_move.ToString()+". "+newstr.Clone ());
		} else {
			string current_move = (string)listStrLog [listStrLog.Count-1];
			current_move = current_move + " "+newstr.Clone();
			listStrLog [listStrLog.Count-1] = current_move;
			is_first_part = true;
		}
	}

	/// <summary>
	/// Clears the list string log.
	/// </summary>
	public static void ClearListStrLog() {
		// Resets the pairing flag and the window along with the lines; the labels are not touched.
		is_first_part = true;
		head_for_liststrlog = 0;
		tail_for_liststrlog = 0;
		listStrLog.Clear ();
	}

	/// <summary>
	/// Обработка нажатия на кнопку главное меню
	/// </summary>
	public void ClickBtnMainMenu () {
		if (fl_disabel_menu) {
			return;
		}
		// Saves the moves, removes the banner and loads the main menu scene in standard mode.
		EngineChess.DumpMoves ();

		AdMobManager.cntrladmob.destroyBanner ();

		StaticData.mode_game = StaticData.MODE_GAME.STANDART;

		Application.LoadLevel ("GameMainMenu");
	}

	/// <summary>
	/// Обработка нажатия на кнопку Пауза
	/// </summary>
	public void ClickBtnPause () {
		if (fl_disabel_menu) {
			return;
		}

		SetPauseGame();
	}

	/// <summary>
	/// Обработка нажатия на кнопку Лог
	/// </summary>
	public void ClickBtnLog () {
		if (fl_disabel_menu) {
			return;
		}

		// Only the log panel stays visible; ClickBtnResume brings the game panel back.
		panelGame.SetActive (false);
		panelGameOver.SetActive (false);
		ShowAllStrLog ();
	}

	/// <summary>
	/// Обработка нажатия на кнопку Resume
	/// </summary>
	public void ClickBtnResume () {
		// Clears the engine pause and shows only the game panel.
		EngineChess.game_pause = false;
		panelPause.SetActive (false);
		panelLog.SetActive (false);
		panelGame.SetActive (true);
		panelGameOver.SetActive (false);
	}

	/// <summary>
	/// Обработка нажатия на кнопку post img on wall vk
	/// </summary>
	public void OnClickPostImgWallVK() {
		// Only requests the post; PostImgToWallVK starts it on the next Update.
		stpostvk = statepostvk.START;
	
	}

	public void PostImgToWallVK () {
		// Each state that calls the VK manager first moves to a wait state, so login and post are
		// each requested once; the static event handlers below then move the state on.
		switch (stpostvk) {
		case statepostvk.NONE:
			break;
		case statepostvk.START:
			// Menu buttons stay disabled and the animation runs until the CANCEL step.
			fl_disabel_menu = true;
			AnimationR.StartShowAnimR ();
			if (!VKAndroidManager.cntrlvk.IsLoggedVK ()) {
				stpostvk = statepostvk.LOGOUT;
			} else {
				stpostvk = statepostvk.POSTIMG;
			}

			break;
		case statepostvk.LOGOUT:
			stpostvk = statepostvk.WAITLOGIN;
			VKAndroidManager.cntrlvk.LoginVK();
			break;
		case statepostvk.WAITLOGIN:
			break;
		case statepostvk.POSTIMG:
			stpostvk = statepostvk.WAITPOST;
			VKAndroidManager.cntrlvk.PostToWallVK(StaticData.NameFileGamePole, "YOUR_VK_PHOTO_ID", StaticData.StrWin, "Example Games", "http://www.games.example");
			break;
		case statepostvk.WAITPOST:
			break;
		case statepostvk.CANCEL:
			stpostvk = statepostvk.NONE;		
			fl_disabel_menu = false;
			AnimationR.StopShowAnimR (AnimationR.c_duration_tween_alfa);
			break;
		}
	}
	/// <summary>
	/// Обработка нажатия на кнопку прокрутки логов
	/// </summary>
	public void PressBtnScrollLog () {
		// Arms a drag for the next Update.
		state_scroll = statescroll.PRESSBTN;
	}

	private void TestListLog () {
		// Sixty calls to AddNewStrToLog, paired into 30 log lines.
		for (int i=0; i<60; i++) {
			string str = i.ToString (); 
			str = str + ". e";
			AddNewStrToLog (str);
		}
	}

	public static void ClosePauseGame () {
		// Has no effect while the game-over panel is shown.
		if (self_object != null) {
			GamePole c_gamepole = self_object.GetComponent<GamePole> ();
			if (!c_gamepole.panelGameOver.activeSelf) {
				fl_disabel_menu = false;
				c_gamepole.panelPause.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Called when pressed the pause game key or if app is close
	/// </summary>
	public static void SetPauseGame () {
		// Skipped while the game-over panel is active; otherwise pauses the engine and shows only
		// the pause panel.
		if (self_object != null) {
			GamePole c_gamepole = self_object.GetComponent<GamePole> ();
			if (!c_gamepole.panelGameOver.activeSelf) {
				fl_disabel_menu = false;
				EngineChess.game_pause = true;
				//включаем панель паузы
				c_gamepole.panelLog.SetActive (false);
				c_gamepole.panelGame.SetActive (false);
				c_gamepole.panelGameOver.SetActive (false);
				c_gamepole.panelPause.SetActive (true);
			}
		}
	}

	//EventMessage ------------------------------------------------------------------
	void OnApplicationPause(bool pauseStatus) {
		// Pauses the game when the application goes to the background.
		if (pauseStatus) {
			SetPauseGame();
		}
	}

	void OnApplicationFocus (bool focusStatus) {
		if (focusStatus) {
		}
	}


	//------------------------------------------------------------------------------
	void ChangeOrientation () {
		StaticData.log_game ("new orientation: "+current_orientation);
	}
	/// <summary>
	/// Events response from VK ok
	/// </summary>
	public static void  EventVkShareComplete () {
		// A finished share and a cancelled one both end the post through CANCEL.
		stpostvk = statepostvk.CANCEL;
	}

	public static void EventVkShareCancel () {
		stpostvk = statepostvk.CANCEL;
	}

	public static void EventAcceptUserToken () {
		// A token, accepted or newly received, lets the post go ahead.
		stpostvk = statepostvk.POSTIMG;
	}

	public static void EventReceiveNewToken () {
		stpostvk = statepostvk.POSTIMG;
	}

	public static void EventAccessDenied () {
		// Denied access and an expired token end the post without posting.
		stpostvk = statepostvk.CANCEL;
	}

	public static void EventTokenExpired () {
		stpostvk = statepostvk.CANCEL;
	}
}

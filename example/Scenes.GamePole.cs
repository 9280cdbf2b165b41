// The host's GamePole scene: the board, the figure prefab, the game, pause, log and result panels.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Adds a UISprite with the named sprite to a new object made by Obj; active false makes it
	/// start hidden.
	/// </summary>
	static GameObject Sprite(string name, GameObject parent, float x, float y, string sprite, bool active = true)
	{
		GameObject go = Obj(name, parent, x, y, active);
		go.AddComponent<UISprite>().spriteName = sprite;
		return go;
	}

	//----------------------------------------------------------------------
	static void GamePole()
	{
		// The scene's controllers, GamePole and EngineChess, sit on their own objects under the
		// root; the buttons below are wired to them by method name.
		GameObject root = Obj("UI Root", null, 0, 0);
		root.AddComponent<UIRoot>();
		GamePole pole = Obj("GamePole", root, 0, 0).AddComponent<GamePole>();
		EngineChess engine = Obj("EngineChess", root, 0, 0).AddComponent<EngineChess>();

		// the board
		GameObject desk = Sprite("Desk", root, 0, 0, "pole");
		// The corners mark the board's 0 to 800 span in desk space; the engine, the figure prefab
		// and both hint cells get the same pair, so they share one cell mapping.
		GameObject corner1 = Obj("cornerdesk1", desk, 0, 0);
		GameObject corner2 = Obj("cornerdesk2", desk, 800, 800);
		engine.desk = desk;
		engine.cornerdesk1 = corner1;
		engine.cornerdesk2 = corner2;
		// The check light, the step marks and the hint cells start hidden.
		engine.lightCheck = Sprite("LightCheck", desk, 0, 0, "check", false);
		engine.showStep1 = Sprite("ShowStep1", desk, 0, 0, "step", false);
		engine.showStep2 = Sprite("ShowStep2", desk, 0, 0, "step", false);
		engine.showpoint1 = HintCell("ShowPoint1", desk, corner1, corner2);
		engine.showpoint2 = HintCell("ShowPoint2", desk, corner1, corner2);

		// the promotion panel
		GameObject select = Obj("PanelSelectFigures", root, 0, 0, false);
		TweenAlpha select_alpha = select.AddComponent<TweenAlpha>();
		select_alpha.enabled = false;
		select_alpha.onFinished.Add(new EventDelegate(engine, "OnFinishedTweenAlphaPanelSelectFigs"));
		Button("BtnSelectFerze", select, 250, 500, engine, "OnClickSelectFerze");
		Button("BtnSelectRook", select, 550, 500, engine, "OnCLickSelectRook");
		Button("BtnSelectBishop", select, 250, 300, engine, "OnClickSelectBishop");
		Button("BtnSelectHorse", select, 550, 300, engine, "OnClickSelectHorse");

		// the figure prefab: every figure is a copy of it
		GameObject figure = Obj("figure", desk, 50, 50);
		Collider(figure, 100, 100);
		// The button's tween target is the Background sprite child, whose sprite starts as pawn_w.
		figure.AddComponent<UIButton>().tweenTarget = Sprite("Background", figure, 0, 0, "pawn_w");
		figure.AddComponent<TweenPosition>().enabled = false;
		figure.AddComponent<TweenAlpha>().enabled = false;
		PositionFigure pf = figure.AddComponent<PositionFigure>();
		pf.cornerdesk1 = corner1;
		pf.cornerdesk2 = corner2;
		pf.panelSelectFigures = select;
		figure.AddComponent<UIDragObject>();
		// UIDragObject moves the figure while it is dragged; at drag end the trigger calls
		// TryMoveFigure on the same figure's PositionFigure.
		figure.AddComponent<UIEventTrigger>().onDragEnd.Add(new EventDelegate(pf, "TryMoveFigure"));
		engine.startfigure = figure;

		// the game panel
		GameObject game = Obj("PanelGame", root, 0, 0);
		Button("BtnMenu", game, 100, 1200, pole, "ClickBtnMainMenu");
		Button("BtnPause", game, 300, 1200, pole, "ClickBtnPause");
		Button("BtnLog", game, 500, 1200, pole, "ClickBtnLog");
		Button("BtnHint", game, 200, 1080, engine, "OnClickBtnPromt");
		Button("BtnUndo", game, 600, 1080, engine, "onClickBtnUndo");
		engine.labelTimeWhite = Label("LblTimeWhite", game, 150, 900, "00:00").gameObject;
		engine.labelTimeBlack = Label("LblTimeBlack", game, 650, 900, "00:00").gameObject;
		// The message label starts hidden between the two clocks.
		engine.labelMessageGame = Label("LblMessage", game, 400, 900, "").gameObject;
		engine.labelMessageGame.SetActive(false);
		engine.panelGamePole = game;
		pole.panelGame = game;

		// the result panel
		GameObject win = Obj("PanelWin", root, 0, 0, false);
		engine.labelWin = Label("LblWin", win, 400, 1000, "").gameObject;
		engine.labelnumberWhite = Label("LblNumberWhite", win, 200, 900, "0").gameObject;
		engine.labelnumberBlack = Label("LblNumberBlack", win, 600, 900, "0").gameObject;
		// The four side labels pair up on two spots, (100, 900) and (500, 900), so each spot holds
		// two overlapping labels.
		engine.img_win_user = Label("ImgWinUser", win, 100, 900, "YOU").gameObject;
		engine.img_win_pc = Label("ImgWinPC", win, 500, 900, "PC").gameObject;
		engine.img_win_white = Label("ImgWinWhite", win, 100, 900, "WHITE").gameObject;
		engine.img_win_black = Label("ImgWinBlack", win, 500, 900, "BLACK").gameObject;
		Button("BtnReset", win, 150, 1200, engine, "CLickBtnResetGame");
		Button("BtnBack", win, 400, 1200, engine, "ClickBtnBackGame");
		Button("BtnWinMenu", win, 650, 1200, engine, "ClickBtnMainMenu");
		Button("BtnPostVK", win, 400, 1080, pole, "OnClickPostImgWallVK");
		engine.panelWin = win;
		pole.panelGameOver = win;

		// the pause panel
		GameObject pause = Obj("PanelPause", root, 0, 0, false);
		// The pause and log panels start inactive, each with a full 800 by 1280 shade collider
		// behind its buttons.
		Collider(Obj("PauseShade", pause, 400, 640), 800, 1280);
		Button("BtnResume", pause, 400, 700, pole, "ClickBtnResume");
		Button("BtnPauseLog", pause, 400, 580, pole, "ClickBtnLog");
		Button("BtnPauseMenu", pause, 400, 460, pole, "ClickBtnMainMenu");
		pole.panelPause = pause;

		// the log panel and its wheel
		GameObject log = Obj("PanelLog", root, 0, 0, false);
		Collider(Obj("LogShade", log, 400, 640), 800, 1280);
		Button("BtnLogResume", log, 650, 1200, pole, "ClickBtnResume");
		GameObject wheel = Sprite("WheelLog", log, 0, 640, "wheel");
		Collider(wheel, 400, 800);
		// The wheel reacts to a press, not a click, calling PressBtnScrollLog; its sprite is
		// handed over as foneBtnScroll.
		wheel.AddComponent<UIButton>().onPress.Add(new EventDelegate(pole, "PressBtnScrollLog"));
		pole.foneBtnScroll = wheel.GetComponent<UISprite>();
		pole.centerScroll = Obj("CenterScroll", log, 0, 640);
		pole.startlabelScroll = Label("LabelLog", pole.centerScroll, 350, 0, "");
		// tp1 and tp2 mark two heights, 1180 and 100, at x 350, which matches LabelLog's x under
		// CenterScroll.
		pole.tp1 = Obj("tp1", log, 350, 1180);
		pole.tp2 = Obj("tp2", log, 350, 100);
		pole.panelLog = log;

		// the thinking sign
		GameObject anim = Obj("AnimR", root, 400, 850);
		anim.AddComponent<UILabel>().text = "thinking...";
		// TweenAlpha is added before AnimationR because AnimationR's Awake fetches it with
		// GetComponent and hooks its onFinished.
		anim.AddComponent<TweenAlpha>().enabled = false;
		anim.AddComponent<AnimationR>();
	}

	/// <summary>
	/// A hint cell is a hidden sprite with a disabled fade tween and a BlimkCells that shares the
	/// board's corners.
	/// </summary>
	static GameObject HintCell(string name, GameObject desk, GameObject corner1, GameObject corner2)
	{
		GameObject cell = Sprite(name, desk, 0, 0, "hint", false);
		cell.AddComponent<TweenAlpha>().enabled = false;
		BlimkCells b = cell.AddComponent<BlimkCells>();
		b.cornerdesk1 = corner1;
		b.cornerdesk2 = corner2;
		return cell;
	}
}

/*
 * Plays the game scene through Game.Run as a user would: taps built by Game.Taps, drags of named
 * figures and button clicks. The printed board, labels and buttons are read back with Game.Board
 * and Game.Shown. Several tests call Run again on the same Game, so that data folder carries a
 * kept game into a new process. Some tests read the stored moves from wayofset.xml. The nested
 * Kept class writes a stored game itself through the static stores before it launches the app.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// J8-J16: the game scene, from the menu as a user plays it
public class GameTests
{
	/// <summary>
	/// The start position as Game.Board returns it: rank 8 first, with each row closed by a slash.
	/// </summary>
	const string start = "rnbqkbnr/pppppppp/......../......../......../......../PPPPPPPP/RNBQKBNR/";
	const string vs_pc = "click BtnPlay; click BtnPlayGame; wait 0.5; ";
	const string two_players = "click BtnPlay; click TglUser; click BtnPlayGame; wait 0.5; ";
	const string fools_mate = "f2f3 e7e5 g2g4 d8h4";

	[Fact]
	public void J8_PlayAgainstTheComputer()
	{
		// After e4 and the reply, figure11 is dragged to 350 350 (d4) and figure8 to 50 450 (a5),
		// on the same grid as Taps.
		string o = new Game().Run(vs_pc + Game.Taps("e2e4") + "wait 3; drag figure11 350 350; wait 3; drag figure8 50 450; wait 0.5; show; click BtnLog; show");
		string[] rows = Game.Board(o).Split('/');
		Assert.Equal("PPP..PPP", rows[6]);
		Assert.Equal("RNBQKBNR", rows[7]);
		// The first 27 characters are three rows of nine (ranks 8 to 6), so the computer's replies
		// must have changed them.
		Assert.NotEqual(start.Substring(0, 27), Game.Board(o).Substring(0, 27));
		// The alternation accepts two log labels in a row, or otherwise any "2. d4" in the output.
		Assert.Matches(@"label \S+: 1\. e4 \S+\nlabel \S+: 2\. d4 \S+|2\. d4", o);
		Assert.Equal(2, Regex.Matches(o, "thinking done: true;").Count);
	}

	[Fact]
	public void J9_TwoPlayersAndTheSpecialMoves()
	{
		Game g = new Game();
		// The first move, e7e5 with white to move, is refused, as the first board check shows.
		// e5d6 is the en-passant capture, and c7b8 reaches the last rank and waits for a piece
		// choice.
		string o = g.Run(two_players + Game.Taps("e7e5", "e2e4", "a7a6", "e4e5", "d7d5", "e5d6") + "show; "
			+ Game.Taps("g8f6", "g1f3", "e7e6", "f1c4", "b7b6", "e1g1", "c8b7", "d6c7", "a6a5", "c7b8") + "wait 0.4; show; click BtnSelectFerze; wait 1; show");
		// Cut at the first tap of g8f6 (650 750), so Board reads the show made just before it.
		Assert.Equal("rnbqkbnr/.pp.pppp/p..P..../......../......../......../PPPP.PPP/RNBQKBNR/", Game.Board(o.Substring(0, o.IndexOf("> tap 650 750"))));
		Assert.Equal("enabled", Game.Shown(o.Substring(0, o.IndexOf("> click BtnSelectFerze")), "button", "BtnSelectFerze"));
		// b8 holds the new queen (Q in the top row), and e1g1 left the rook on f1 and the king on
		// g1.
		Assert.Equal("rQ.qkb.r/.b...ppp/.p..pn../p......./..B...../.....N../PPPP.PPP/RNBQ.RK./", Game.Board(o));
		// A second Run on the same folder resumes the game, and its log holds move 7 as dxc7 a5.
		// The refused e7e5 counts for nothing.
		Assert.Contains("7. dxc7 a5", g.Run("click BtnPlay; click BtnYes; wait 0.5; tap 780 1270; wait 0.5; click BtnLog; show"));

		// what the store keeps: the taken pawn, the rook that follows the king, the new kind
		WayOfSet ws = SerializatorWayOfSet.DeXml(Path.Combine(g.data, "Settings", "wayofset.xml"));
		// fullset[4] is the fifth half-move, exd6. Among its records is the taken pawn, disabled
		// and last on (3, 4), which is d5 counted from zero.
		Assert.Contains(ws.fullset[4].fullset, m => !m.isEnable && m.PreviousPos == new Vector2(3, 4));
		// fullset[10] is O-O, counting e4, a6, e5, d5, exd6, Nf6, Nf3, e6, Bc4, b6: the king and
		// the rook both change square and stay on row 0.
		Assert.Equal(2, ws.fullset[10].fullset.Count(m => m.NewPos != m.PreviousPos && m.NewPos.y == 0));
		// fullset[14] is cxb8, after Bb7, dxc7 and a5 at 11 to 13.
		Assert.Contains(ws.fullset[14].fullset, m => m.PreviousKind == EngineChess.t_kind_figures.PAWN && m.NewKind == EngineChess.t_kind_figures.FERZE);

		// undo takes the promotion and the capture back, one move against a player
		o = g.Run("click BtnPlay; click BtnYes; wait 0.5; tap 780 1270; wait 0.5; click BtnUndo; wait 1; show");
		// In two-player mode a single undo takes back cxb8=Q: the pawn is on c7 again and black's
		// knight is back on b8.
		Assert.Equal("rn.qkb.r/.bP..ppp/.p..pn../p......./..B...../.....N../PPPP.PPP/RNBQ.RK./", Game.Board(o));
	}

	[Fact]
	public void J10_PlayAsBlack()
	{
		string o = new Game().Run("click BtnPlay; click TglBlack; click BtnPlayGame; wait 3; show; click BtnLog; show");
		string[] rows = Game.Board(o).Split('/');
		// The board is turned for black, so the bottom row holds black's back rank read from h to
		// a, with the king before the queen.
		Assert.Equal("rnbkqbnr", rows[7]);
		Assert.Contains('K', rows[0]);
		// The computer, playing white, has moved first: its move in the log ends on rank 3 or 4.
		Assert.Matches(@"label \S+: 1\. [A-Za-z]*[34]\n", o);
	}

	[Fact]
	public void J11_HintBlinksAndLeavesThePosition()
	{
		string o = new Game().Run(vs_pc + "click BtnHint; wait 2; show; click BtnHint; " + Game.Taps("e2e4") + "wait 3; show");
		// Everything before the second hint click: the blinking ShowPoint items and the show after
		// them.
		string hint = o.Substring(0, o.LastIndexOf("> click BtnHint"));
		Assert.Contains("fading ShowPoint1", hint);
		Assert.Contains("fading ShowPoint2", hint);
		Assert.Equal(start, Game.Board(hint));
		// a move made before the hint shows: the computer still answers it
		Assert.NotEqual(start.Substring(0, 18), Game.Board(o).Substring(0, 18));
	}

	[Fact]
	public void J12_Undo()
	{
		Game g = new Game();
		// Undo after e4 and the reply restores the start position and leaves no stored move.
		Assert.Equal(start, Game.Board(g.Run(vs_pc + Game.Taps("e2e4") + "wait 3; click BtnUndo; wait 2; show")));
		Assert.Empty(SerializatorWayOfSet.DeXml(Path.Combine(g.data, "Settings", "wayofset.xml")).fullset);
		string o = new Game().Run(two_players + Game.Taps("e2e4", "d7d5") + "click BtnUndo; wait 1; show");
		// Two players: the undo takes back only d5, and e4 stays.
		Assert.Equal("rnbqkbnr/pppppppp/......../......../....P.../......../PPPP.PPP/RNBQKBNR/", Game.Board(o));

		// no undo while the computer thinks
		o = new Game().Run(vs_pc + Game.Taps("e2e4") + "wait 3; " + Game.Taps("d2d4") + "click BtnUndo; wait 3; show");
		// Row 4 is rank 4 and holds both the d and e pawns, so the undo clicked while the computer
		// was thinking changed nothing.
		Assert.Equal("...PP...", Game.Board(o).Split('/')[4]);
		Assert.Equal(2, Regex.Matches(o, "thinking done: true;").Count);

		// the user's mating move undone: the user's figures are dragged again
		o = new Game().Run("click BtnEdit; wait 0.3; drag WhiteKing 150 550; drag BlackKing 50 750; drag WhiteRook 750 50; click BtnPlayPosition; click BtnPlayGame; wait 1.5; "
			+ "tap 750 50; tap 750 750; wait 3; click BtnBack; click BtnUndo; wait 1; drag figure1 650 50; wait 3; show");
		// The edit puts the kings on b6 and a8 and a rook on h1, and the user mates with Rh8.
		// After the undo, figure1 can be dragged to 650 50, so the rook ends on g1.
		Assert.EndsWith("......R./", Game.Board(o));
	}

	/// <summary>
	/// Kept sets process-wide state, the PERSISTENT_DATA_PATH variable and the static game
	/// settings, and runs in its own named collection.
	/// </summary>
	[Collection("Store")]
	public class Kept
	{
		// J13: a kept game of 17 moves, restored, then paused and its log shown and turned
		[Fact]
		public void J13_PauseResumeAndTheLogWheel()
		{
			Game g = new Game();
			// Game.Run hands this variable only to the launched app; here it is also set for this
			// test process before the static stores below write.
			Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", g.data);
			StaticData.state_color_game = StaticData.COLOR_GAME_FIGURE.WHITE;
			StaticData.state_type_game = StaticData.TYPE_GAME.USER;
			StoreSettingsGame.Dump();
			StoreWayOfSet.ClearListStore(StaticData.state_color_game, StaticData.state_type_game);
			// Each i is one half-move: i / 4 gives the file, (i / 2) % 2 the first or second step
			// and i % 2 the colour. For example, i = 7 is black, file 1, second step: figure 25
			// goes from (1, 5) to (1, 4).
			for(int i = 0; i < 34; i++)
			{
				int x = i / 4, y = (i / 2) % 2, black = i % 2;
				ItemMoveWay m = new ItemMoveWay { isMoveForEngine = true, IdFgrs = 8 + 16 * black + x };
				m.PreviousPos = new Vector2(x, black == 0 ? 1 + y : 6 - y);
				m.NewPos = new Vector2(x, black == 0 ? 2 + y : 5 - y);
				// The last two half-moves, i = 32 and 33, move figures 4 and 20 from (1, 0) and
				// (1, 7) to (2, 2) and (2, 5). That is Nc3 Nc6, making 17 full moves.
				if(i >= 32)
				{
					m.IdFgrs = 4 + 16 * black;
					m.PreviousPos = new Vector2(1, 7 * black);
					m.NewPos = new Vector2(2, black == 0 ? 2 : 5);
				}
				StoreWayOfSet.NewMove();
				StoreWayOfSet.AddNewInfoMove(m);
			}
			StoreWayOfSet.Dump(0, 0, 0, 0, true);

			string o = g.Run("click BtnPlay; click BtnYes; wait 0.5; tap 780 1270; wait 0.5; click BtnPause; show; click BtnResume; pause; show; resume; click BtnPauseLog; show; swipe 100 900 300 500; send GamePole OnTopBorderScroll; show");
			Assert.Equal("enabled", Game.Shown(o.Substring(0, o.IndexOf("> click BtnResume")), "button", "BtnResume"));
			Assert.Contains("button BtnPauseMenu: enabled", o.Substring(o.IndexOf("> pause")));
			// The first 32 half-moves push every pawn two single steps, so the pawns meet on ranks
			// 4 and 5, with the knights on c3 and c6.
			Assert.Equal("r.bqkbnr/......../..n...../pppppppp/PPPPPPPP/..N...../......../R.BQKBNR/", Game.Board(o));
			int shown = o.LastIndexOf("> click BtnPauseLog");
			Assert.Contains("label LabelLog: 8. d4 d5", o.Substring(shown));
			// Between opening the log and the sent OnTopBorderScroll, the last move "17. Nc3 Nc6"
			// is not shown; after the message it is.
			Assert.DoesNotContain("17. Nc3 Nc6", o.Substring(shown, o.LastIndexOf("> send") - shown));
			Assert.Contains("17. Nc3 Nc6", o.Substring(o.LastIndexOf("> send")));

			// a tap on the pause panel is not a move of the figure chosen before it
			o = new Game().Run(two_players + Game.Taps("e2e4", "a7a6", "e4e5", "a6a5") + "tap 450 450; click BtnPause; tap 400 580; wait 0.5; show");
			// Row 3 is rank 5, with black's pawn on a5 and white's still on e5. The tap on e5
			// chose that pawn, but the later tap on the pause panel moved nothing.
			Assert.Equal("p...P...", Game.Board(o).Split('/')[3]);
			Assert.NotNull(Game.Shown(o, "button", "BtnLogResume"));
		}
	}

	[Fact]
	public void J14_TheClockOfTheSideToMoveRuns()
	{
		string o = new Game().Run(two_players + "wait 2.2; show; " + Game.Taps("e2e4") + "wait 2.2; show");
		// The text before the last GamePole scene line holds the first show's labels.
		int second = o.LastIndexOf("scene: GamePole");
		// After two seconds only white's clock has reached 00:01. After e4, black's clock runs as
		// well.
		Assert.Equal("00:01", Game.Shown(o.Substring(0, second), "label", "LblTimeWhite"));
		Assert.Equal("00:00", Game.Shown(o.Substring(0, second), "label", "LblTimeBlack"));
		Assert.Equal("00:01", Game.Shown(o, "label", "LblTimeWhite"));
		Assert.Equal("00:01", Game.Shown(o, "label", "LblTimeBlack"));
	}

	[Fact]
	public void J15_GameOver()
	{
		Game g = new Game();
		string o = g.Run(two_players + Game.Taps(fools_mate.Split(' ')) + "wait 2; show; click BtnBack; show; click BtnPause");
		Assert.Equal("BLACK WON!", Game.Shown(o, "label", "LblWin"));
		Assert.Equal("1", Game.Shown(o, "label", "LblNumberBlack"));
		Assert.Contains("android: AdMobUnityPlugin.requestInterstitalAd", o);
		// The finished game leaves exactly one JPEG of the board in the Img folder.
		Assert.Single(Directory.GetFiles(Path.Combine(g.data, "Img"), "*.jpg"));
		Assert.Equal("CHECK", Game.Shown(o, "label", "LblMessage"));

		// the finished game continued after the app closed is not counted again; after the menu a new game's buttons work
		string taps = string.Concat(Enumerable.Repeat("tap 780 1270; ", 9));
		// The kept finished game, continued in a new process, keeps black's count at 1. A new
		// two-player game mated the same way raises it to 2, and BtnReset sets it to 0 and
		// restores the start position.
		o = g.Run("click BtnPlay; click BtnYes; wait 0.5; tap 780 1270; wait 3; show; click BtnWinMenu; click BtnPlay; click BtnNo; click TglUser; click BtnPlayGame; wait 0.5; click BtnPause; show; click BtnResume; "
			+ Game.Taps(fools_mate.Split(' ')) + "wait 2; show; " + taps + "show; click BtnReset; wait 0.5; show");
		Assert.Equal("1", Game.Shown(o.Substring(0, o.IndexOf("> click BtnWinMenu")), "label", "LblNumberBlack"));
		Assert.Equal("enabled", Game.Shown(o.Substring(0, o.IndexOf("> click BtnResume")), "button", "BtnResume"));
		// The cut ends at the first of the nine taps at 780 1270 after the resume, so it reads the
		// show right after the second mate.
		Assert.Equal("2", Game.Shown(o.Substring(0, o.IndexOf("> tap 780", o.IndexOf("> click BtnResume"))), "label", "LblNumberBlack"));
		Assert.Equal("0", Game.Shown(o, "label", "LblNumberBlack"));
		Assert.Equal(start, Game.Board(o));
	}

	// the result panel's branches, from positions set in the editor (squares as white sees them)
	static string Result(string drags, string black, string moves)
	{
		string o = new Game().Run("click BtnEdit; wait 0.3; " + drags + "click BtnPlayPosition; " + black + "click BtnPlayGame; wait 1.5; " + moves + "wait 3; show");
		// The result label, then white's and black's counts, as in "Stalemate 0:0".
		return Game.Shown(o, "label", "LblWin") + " " + Game.Shown(o, "label", "LblNumberWhite") + ":" + Game.Shown(o, "label", "LblNumberBlack");
	}

	[Fact]
	public void J15_ResultBranches()
	{
		// White king on h1, black king on a8, queen on b6. Kg1 (750 50 to 650 50) stalemates
		// black, so neither count changes.
		Assert.Equal("Stalemate 0:0", Result("drag WhiteKing 750 50; drag BlackKing 50 750; drag WhiteQueen 150 550; ", "", "tap 750 50; tap 650 50; "));
		// The user plays a2a3, with the king on h1 boxed in by its own pawns on g2 and h2 and
		// black's queen on e8; the computer wins.
		Assert.Equal("YOU LOST! 0:1", Result("drag WhiteKing 750 50; drag WhitePawn1 650 150; drag WhitePawn2 750 150; drag WhitePawn3 50 150; drag BlackKing 50 750; drag BlackQueen 450 750; ", "", "tap 50 150; tap 50 250; "));
		// Playing black turns the board, so the taps at 50 50 and 50 750 are h8 and h1. Qh1 mates
		// the king on a1, hemmed in by black's king on b3.
		Assert.Equal("YOU WON! 1:0", Result("drag WhiteKing 50 50; drag BlackKing 150 250; drag BlackQueen 750 750; ", "click TglBlack; ", "tap 50 50; tap 50 750; "));
		// With the board turned for black, 250 650 is f2 and 450 50 is d8, so these taps replay
		// fool's mate.
		string o = new Game().Run("click BtnPlay; click TglBlack; click TglUser; click BtnPlayGame; wait 0.5; tap 250 650; tap 250 550; wait 0.4; tap 350 150; tap 350 350; wait 0.4; tap 150 650; tap 150 450; wait 0.4; tap 450 50; tap 50 450; wait 3; show");
		Assert.Equal("BLACK WON!", Game.Shown(o, "label", "LblWin"));

		// a promotion chosen after the screen turned; the new game's clocks; the result not counted again when continued
		Game g = new Game();
		// The pawn goes from g7 to g8, the screen is set to 1280 by 800 before the piece is
		// chosen, and the new queen on g8 mates the king on a8 beside white's king on b6.
		o = g.Run("click BtnEdit; wait 0.3; drag WhiteKing 150 550; drag BlackKing 50 750; drag WhitePawn1 650 650; click BtnPlayPosition; click TglUser; click BtnPlayGame; wait 2.5; "
			+ "tap 650 650; tap 650 750; wait 0.6; screen 1280 800; wait 0.3; click BtnSelectFerze; wait 3; show; click BtnReset; wait 0.5; show");
		Assert.Equal("1", Game.Shown(o.Substring(0, o.IndexOf("> click BtnReset")), "label", "LblNumberWhite"));
		// After BtnReset the new game's white clock starts at zero.
		Assert.Equal("00:00", Game.Shown(o, "label", "LblTimeWhite"));
		Assert.Null(Game.Shown(o.Substring(o.LastIndexOf("scene:")), "label", "LblMessage"));
		// Continuing the finished kept game in a new process leaves white's count at 1.
		Assert.Equal("1", Game.Shown(g.Run("click BtnPlay; click BtnYes; wait 0.5; tap 780 1270; wait 3; show"), "label", "LblNumberWhite"));
	}

	[Fact]
	public void J16_TheKeptGameIsRestoredAsBlack()
	{
		Game g = new Game();
		string o = g.Run("click BtnPlay; click TglBlack; click BtnPlayGame; wait 3; tap 350 150; tap 350 350; wait 3; show; click BtnMenu");
		string before = Game.Board(o);
		// The kept game, restored as black, must show the same turned board the first run left.
		o = g.Run("click BtnPlay; click BtnYes; wait 3; show; tap 450 150; tap 450 250; wait 3; show");
		Assert.Equal(before, Game.Board(o.Substring(0, o.IndexOf("> tap 450 150"))));
		Assert.Contains("[step] notation: d3", o);
		// On the board turned for black, row 5, column 4 is d6, where the pawn tapped from d7 (450
		// 150 to 450 250) must stand.
		Assert.Equal('p', Game.Board(o).Split('/')[5][4]);
	}
}

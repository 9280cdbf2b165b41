/*
 * Exercises the position editor through Game.Run. Figures are dragged to screen points, then the
 * board, tray, castling marks and printed FEN are read back with Game.Board and Game.Shown. The
 * shared kings script places both kings first. The tests then cover the editor's placement rules,
 * figures returning to the tray, playing an edited position, and the save, load and delete
 * dialogs. They check the Positions folder inside each Game's own data directory.
 */
using System.IO;
using Xunit;

// J17-J19: the position editor, playing a position, saved positions
public class EditorTests
{
	/// <summary>
	/// Drag targets use the same grid as Game.Taps: 50 + 100 per file or rank, seen from white's
	/// side. So 450 50 is e1 and 450 750 is e8.
	/// </summary>
	const string kings = "click BtnEdit; wait 0.3; drag WhiteKing 450 50; drag BlackKing 450 750; ";

	[Fact]
	public void J17_TraysBoardRulesAndFen()
	{
		// On that grid, 250 250 is c3, 150 50 is b1 and 650 750 is g8, yet the pawns end on b2 and
		// g7. The later taps on c3 and then e2 move the king, which is why the saved FEN has it on
		// e2.
		string o = new Game().Run(kings + "drag WhiteKing 250 250; drag WhiteQueen 250 250; drag WhitePawn2 150 50; drag BlackPawn1 650 750; "
			+ "drag WhiteRook 50 50; drag WhiteRook 750 50; drag WhiteRook 350 50; drag CastlingWhiteOO 300 300; show; "
			+ "tap 250 250; tap 450 150; wait 0.5; click BtnSaveLoad; type InputName p; click BtnSave; show");
		// one king (it moved), the queen back from an occupied square, pawns kept off ranks 1 and 8, the 3rd rook took a pawn
		Assert.Equal("....k.../......p./......../......../......../..K...../.P....../R..R...R/", Game.Board(o.Substring(0, o.IndexOf("> tap"))));
		// Shown reads the last show, which follows the save, so this is the tray after every drag
		// and the king's move.
		Assert.Equal("QRBNPPPPPP", Game.Shown(o, "tray", "BottomGrid"));
		Assert.Equal("on board", Game.Shown(o, "castling", "CastlingWhiteOO"));
		// The castling field K comes from the CastlingWhiteOO mark dropped on the board, and the
		// trailing p is the name typed into InputName.
		Assert.Contains("save position: 4k3/6p1/8/8/8/8/1P2K3/R2R3R w K - p", o);
	}

	[Fact]
	public void J17_CountersOnReturn()
	{
		// Each swipe starts on a figure's square (350 50 is d1) and ends at 400 1000, beyond the
		// 800 points that the eight ranks span.
		string o = new Game().Run(kings + "drag WhiteRook 50 50; drag WhiteRook 750 50; drag WhiteRook 350 50; show; "
			+ "swipe 350 50 400 1000; drag WhiteQueen 250 250; drag WhiteQueen 550 250; swipe 550 250 400 1000; show; "
			+ "swipe 750 50 400 1000; swipe 50 50 400 1000; swipe 250 250 400 1000; drag CastlingBlackOOO 300 300; swipe 20 780 400 1000; show");
		// The newline makes this match the whole tray line, so a tray with more letters after
		// these would fail.
		Assert.Contains("tray BottomGrid: QRBNPPPPPPP\n", o);
		// the extra rook and the extra queen back: each gives its pawn back at once
		Assert.Equal("QRBNPPPPPPPP", Game.Shown(o.Substring(0, o.IndexOf("> swipe 750 50")), "tray", "BottomGrid"));
		// After the remaining rooks and the queen are swiped off, the tray reads the same twelve
		// letters as it did before those swipes.
		Assert.Equal("QRBNPPPPPPPP", Game.Shown(o, "tray", "BottomGrid"));
		// Only the kings remain, on e8 and e1.
		Assert.Equal("....k.../......../......../......../......../......../......../....K.../", Game.Board(o));
		// Null means the last show printed no castling line at all for CastlingBlackOOO.
		Assert.Null(Game.Shown(o, "castling", "CastlingBlackOOO"));
	}

	[Fact]
	public void J18_PlayThePosition()
	{
		Game g = new Game();
		// BlackRook goes to 50 750 (a8) and WhitePawn3 to 250 350 (c4), which gives the FEN
		// r3k3/8/8/8/2P5/8/8/4K3 checked below.
		string o = g.Run(kings + "drag BlackRook 50 750; drag WhitePawn3 250 350; click BtnPlayPosition; show; click BtnMenu; wait 0.3; show; "
			+ "click BtnPlayPosition; click TglBlack; click BtnPlayGame; wait 2; show; click BtnMenu; wait 0.3; click BtnPlay; show");
		Assert.Equal("enabled", Game.Shown(o, "button", "BtnPlayGame"));
		// The board printed at the first show, with rows separated by newlines: the rook on a8 in
		// the top row and the pawn on c4 four rows lower.
		Assert.Contains("board:\nr...k...\n........\n........\n........\n..P.....\n........\n........\n....K...\n", o);
		Assert.Contains("start fen game: r3k3/8/8/8/2P5/8/8/4K3 w - -", o);
		// as black: the turned board, the computer (white) has moved; the game is offered again, as it was
		string played = Game.Board(o.Substring(0, o.LastIndexOf("> click BtnMenu")));
		// Seen from black the files run from h to a, so a8 lands in the eighth column and e8 in
		// the fourth.
		Assert.EndsWith("...k...r/", played);
		Assert.Equal("Continue the previous game?", Game.Shown(o, "label", "LblContinue"));
		// A second Run on the same data folder resumes the kept game with BtnYes, and its board
		// must match the one left before the menu.
		Assert.Equal(played, Game.Board(g.Run("click BtnPlay; click BtnYes; wait 2; show")));
	}

	[Fact]
	public void J19_SaveListLoadDelete()
	{
		Game g = new Game();
		string o = g.Run(kings + "click BtnSaveLoad; click BtnLoad; show; type InputName a; click BtnSave; show");
		// Each Game has a fresh data folder, so BtnLoad finds no stored position here.
		Assert.NotNull(Game.Shown(o, "fading", "LoadTitleSprite"));
		Assert.Equal("4k3/8/8/8/8/8/8/4K3 w - -", Game.Shown(o, "label", "PosGame"));
		// Saving under "a" again raises the rewrite dialog, which BtnDialogYes confirms. The queen
		// is then dragged from f6 (550 550) to a1 (50 50), and loading "a" must put it back on f6.
		o = g.Run(kings + "drag BlackQueen 550 550; click BtnSaveLoad; type InputName a; click BtnSave; show; click BtnDialogYes; "
			+ "click BtnDialogEdit; drag BlackQueen 50 50; click BtnSaveLoad; click a; click BtnLoad; wait 0.3; show");
		Assert.Equal("Rewrite \"a\" ?", Game.Shown(o, "label", "LblDialog"));
		Assert.Contains("load position game: 4k3/8/5q2/8/8/8/8/4K3 w - -", o);
		Assert.Equal("....k.../......../.....q../......../......../......../......../....K.../", Game.Board(o));
		// Rewriting keeps a single file in Positions, not two.
		Assert.Single(Directory.GetFiles(Path.Combine(g.data, "Positions")));
		o = g.Run("click BtnEdit; click BtnSaveLoad; click a; click BtnDelete; show; click BtnDialogYes; show");
		Assert.Equal("Delete \"a\" ?", Game.Shown(o, "label", "LblDialog"));
		// Cutting at the last scene line limits the search to the screen drawn after the delete.
		Assert.Null(Game.Shown(o.Substring(o.LastIndexOf("scene:")), "button", "a"));
		Assert.Empty(Directory.GetFiles(Path.Combine(g.data, "Positions")));
	}
}

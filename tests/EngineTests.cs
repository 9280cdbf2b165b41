/*
 * Calls the CallerEngine wrapper directly, without the app, to check several things: move legality
 * and SAN output, FEN round trips, castling, en-passant and promotion rules, game-over messages,
 * mirroring, undo and the threaded search. Play, Fen and Over wrap the calls that fill a
 * StringBuilder passed by ref. Think starts a search, polls until it reports done, and bounds how
 * long that took.
 */
using System.Diagnostics;
using System.Text;
using System.Threading;
using Xunit;

public class EngineTests
{
	private CallerEngine ce = new CallerEngine();

	/// <summary>
	/// xUnit builds a new instance for each test, so every test starts from its own freshly
	/// initialised engine.
	/// </summary>
	public EngineTests()
	{
		ce.ce_InitChess(false, 4);
	}

	// Plays the moves; their SANs, "-" for an illegal one.
	private string Play(string fen, string moves)
	{
		// With a null fen, play continues from the engine's current position, which lets a test
		// chain several calls.
		if(fen != null)
			ce.ce_SetPositionFen(fen);
		StringBuilder sb = new StringBuilder();
		string s = "";
		foreach(string m in moves.Split(' '))
			s += (ce.ce_CheckMove(m, ref sb) ? sb.ToString() : "-") + " ";
		return s.Trim();
	}

	private string Fen()
	{
		StringBuilder sb = new StringBuilder();
		ce.ce_GetPositionFen(ref sb);
		return sb.ToString();
	}

	private string Over(string fen)
	{
		if(fen != null)
			ce.ce_SetPositionFen(fen);
		StringBuilder sb = new StringBuilder();
		bool over = ce.ce_IsGameOver(ref sb);
		// Game over must come exactly when a message was written, so an empty string means the
		// game goes on.
		Assert.Equal(over, sb.Length > 0);
		return sb.ToString();
	}

	[Fact]
	public void LegalAndIllegalMoves()
	{
		ce.ce_NewParty(false);
		string start = Fen();
		// From the start position, e2e5 is no pawn move, e7e5 is black's move while white is to
		// play, and e1e2 runs into white's own pawn.
		Assert.Equal("- - -", Play(null, "e2e5 e7e5 e1e2"));
		Assert.Equal(start, Fen());
		Assert.Equal("e4 e5 Nf3 Nc6 Bb5 a6 Bxc6 dxc6", Play(null, "e2e4 e7e5 g1f3 b8c6 f1b5 a7a6 b5c6 d7c6"));
		// check (a mate), then no move; a pinned piece may not move
		Assert.Equal("e4 e5 Qh5 Ke7 Qxe5+ -", Play(START, "e2e4 e7e5 d1h5 e8e7 h5e5 d7d6"));
		// The rook on e2 shields its king from the rook on e7, so it may not leave the e-file.
		Assert.Equal("-", Play("4k3/4r3/8/8/8/8/4R3/4K3 w - - 0 1", "e2d2"));
		// disambiguation by file, then by rank
		Assert.Equal("Nbd2", Play("4k3/8/8/8/8/8/8/RN2KN1R w - - 0 1", "b1d2"));
		// The rooks on a8 and a1 share a file, so only the rank digit tells them apart.
		Assert.Equal("R1a3", Play("R7/7k/8/8/8/8/8/R3K3 w - - 0 1", "a1a3"));
	}

	private const string START = "rnbqkbnr/pppppppp/8/8/8/8/PPPPPPPP/RNBQKBNR w KQkq - 0 1";
	/// <summary>
	/// Only kings and rooks stand on the back ranks, with all four castling rights, so both
	/// castlings are open to each side.
	/// </summary>
	private const string CASTLE = "r3k2r/pppppppp/8/8/8/8/PPPPPPPP/R3K2R w KQkq - 0 1";

	[Fact]
	public void SpecialMoves()
	{
		// The FEN checked next shows the king and rook on c1 and d1 and on g8 and f8, every right
		// gone, and the halfmove clock at 2.
		Assert.Equal("O-O-O O-O", Play(CASTLE, "e1c1 e8g8"));
		Assert.Equal("r4rk1/pppppppp/8/8/8/8/PPPPPPPP/2KR3R w - - 2 2", Fen());
		// a rook that moved and came back, a king that moved: no castling
		Assert.Equal("Rg1 Kd8 Rh1 Ke8 - - O-O-O", Play(CASTLE, "h1g1 e8d8 g1h1 d8e8 e1g1 e8c8 e1c1"));
		// a captured rook loses its right
		Assert.Equal("Bxa8", Play("r3k2r/8/8/8/8/8/6B1/R3K2R w KQkq - 0 1", "g2a8"));
		// Only black's queenside right is gone, since the rook taken on a8 was the one it depended
		// on: KQkq becomes KQk, with black to move.
		Assert.Equal("B3k2r/8/8/8/8/8/8/R3K2R b KQk - 0 1", Fen());
		// So e8c8 is refused while e8g8 is still played.
		Assert.Equal("- O-O", Play(null, "e8c8 e8g8"));
		// not through check, not out of check
		Assert.Equal("- O-O-O", Play("r3k2r/8/8/8/8/8/5r2/R3K2R w KQkq - 0 1", "e1g1 e1c1"));
		// The rook on e2 gives check, and castling out of check is refused on both sides.
		Assert.Equal("- -", Play("r3k2r/8/8/8/8/8/4r3/R3K2R w KQkq - 0 1", "e1g1 e1c1"));
		// en passant, only right after the double step
		Assert.Equal("e4 a6 e5 d5 exd6", Play(START, "e2e4 a7a6 e4e5 d7d5 e5d6"));
		// The capture removes the d5 pawn: rank 5 is empty in this FEN, and the capturing pawn
		// stands on d6.
		Assert.Equal("rnbqkbnr/1pp1pppp/p2P4/8/8/8/PPPP1PPP/RNBQKBNR b KQkq - 0 3", Fen());
		// With a3 and a6 played in between, exf6 is no longer allowed.
		Assert.Equal("e4 d5 e5 f5 a3 a6 -", Play(START, "e2e4 d7d5 e4e5 f7f5 a2a3 a7a6 e5f6"));
		// promotion: the piece must be named
		const string PROMO = "1n5k/P7/8/8/8/8/8/K7 w - - 0 1";
		// a7a8 without a piece letter is refused. The queen that takes on b8 checks the king on h8
		// along the empty eighth rank.
		Assert.Equal("- axb8=Q+", Play(PROMO, "a7a8 a7b8q"));
		Assert.Equal("axb8=N", Play(PROMO, "a7b8n"));
		Assert.Equal("a8=R", Play(PROMO, "a7a8r"));
		Assert.Equal("a8=B", Play(PROMO, "a7a8b"));
	}

	[Fact]
	public void GameOverMessages()
	{
		ce.ce_NewParty(false);
		Assert.Equal("", Over(null));
		Assert.Equal("f3 e5 g4 Qh4+", Play(null, "f2f3 e7e5 g2g4 d8h4"));
		Assert.Equal("0-1 {Black mates}", Over(null));
		Assert.Equal("Ra8+", Play("6k1/5ppp/8/8/8/8/8/R5K1 w - - 0 1", "a1a8"));
		Assert.Equal("1-0 {White mates}", Over(null));
		Assert.Equal("1/2-1/2 {Draw: stalemate}", Over("7k/5Q2/6K1/8/8/8/8/8 b - - 0 1"));
		// King and knight against king is a draw by material, but with a second knight, as in the
		// next FEN, the game is not over.
		Assert.Equal("1/2-1/2 {Draw: material}", Over("8/8/8/4k3/8/8/3n4/4K3 w - - 0 1"));
		Assert.Equal("1/2-1/2 {Draw: material}", Over("8/8/8/4k3/8/8/8/4K3 w - - 0 1"));
		Assert.Equal("", Over("8/8/8/4k3/8/8/3nn3/4K3 w - - 0 1"));
		ce.ce_NewParty(false);
		// Both knights go out and back, so the start position occurs a second time, which is no
		// draw yet. Playing the same four moves again makes it the third time.
		Play(null, "g1f3 g8f6 f3g1 f6g8");
		Assert.Equal("", Over(null));
		Play(null, "g1f3 g8f6 f3g1 f6g8");
		Assert.Equal("1/2-1/2 {Draw: 3rd repetition}", Over(null));
	}

	[Fact]
	public void MirrorAndUndo()
	{
		// Passing true gives a start position with black to move, as the FEN shows, so white's
		// e2e4 is refused.
		ce.ce_NewParty(true);
		Assert.Equal("rnbqkbnr/pppppppp/8/8/8/8/PPPPPPPP/RNBQKBNR b KQkq - 0 1", Fen());
		Assert.Equal("- e5 d4", Play(null, "e2e4 e7e5 d2d4"));
		ce.ce_SetPositionFen("r3k2r/ppp2ppp/8/3pP3/8/8/PPP2PPP/R3K2R w Kq d6 0 10");
		// The ranks are flipped and the colours swapped. The black pawn on d5 becomes a white pawn
		// on d4 and the white pawn on e5 a black one on e4. The rights Kq become Qk, the side to
		// move changes, and the en-passant square d6 becomes d3.
		ce.ce_Mirror();
		Assert.Equal("r3k2r/ppp2ppp/8/8/3Pp3/8/PPP2PPP/R3K2R b Qk d3 0 10", Fen());
		// Black takes en passant on d3, then white castles queenside with the Q right it gained
		// from the mirror.
		Assert.Equal("exd3 O-O-O", Play(null, "e4d3 e1c1"));

		ce.ce_NewParty(false);
		Play(null, "e2e4 e7e5");
		// Each undo takes back one half-move, first e5 and then e4. A third undo has nothing left
		// to take back and returns false.
		Assert.True(ce.ce_UndoMove());
		Assert.Equal("rnbqkbnr/pppppppp/8/8/4P3/8/PPPP1PPP/RNBQKBNR b KQkq - 0 1", Fen());
		Assert.True(ce.ce_UndoMove());
		Assert.False(ce.ce_UndoMove());
		Assert.Equal(START, Fen());
	}

	private string Think(string fen, int ms)
	{
		ce.ce_SetPositionFen(fen);
		ce.ce_SetTimeLimits(ms);
		Stopwatch clock = Stopwatch.StartNew();
		Assert.True(ce.ce_RunThinking());
		// The search runs on its own thread; this polls every 5 ms until the engine reports that
		// it is done.
		while(!ce.ce_GetStateThinking())
			Thread.Sleep(5);
		// The whole wait may run at most 250 ms past the limit given to the engine.
		Assert.InRange(clock.ElapsedMilliseconds, 0, ms + 250);
		return ce.ce_ResultThinking();
	}

	[Fact]
	public void ThinkingFindsMateAndTakesQueen()
	{
		// The result reads true;move;SAN, and the engine's move is also played, which is why Over
		// then reports the mate.
		Assert.Equal("true;a1a8;Ra8+", Think("6k1/5ppp/8/8/8/8/8/R5K1 w - - 0 1", 500));
		Assert.Equal("1-0 {White mates}", Over(null));
		Assert.Equal("true;f3e5;Nxe5", Think("rnb1kbnr/pppp1ppp/8/4q3/8/5N2/PPPPPPPP/RNBQKB1R w KQkq - 0 1", 500));
		// Undo succeeds, so the knight's capture on e5 was played on the board.
		Assert.True(ce.ce_UndoMove());
		// Black is stalemated, so the result is just false, with no move.
		Assert.Equal("false", Think("7k/5Q2/6K1/8/8/8/8/8 b - - 0 1", 200));
	}
}

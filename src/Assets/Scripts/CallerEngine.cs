using System.Text;
using System.Threading;

//----------------------------------------------------------------------
// The calls EngineChess makes on the chess engine (its board, rules and thinking).
public class CallerEngine
{
	private ChessEngine.Board board = new ChessEngine.Board();
	private ChessEngine.Search search;
	private object lock_board = new object();
	private int time_limit_ms = 1000;
	private int hash_mb = 16;
	private int version_board;
	private volatile bool is_thinking;
	private string result_thinking = "false";

	//----------------------------------------------------------------------
	// The first figure is the native library's own switch and means nothing here; hash_mb is the hash size.
	public void ce_InitChess(bool flag, int hash_mb)
	{
		this.hash_mb = hash_mb;
		search = null;
		ce_NewParty(false);
	}
	//----------------------------------------------------------------------
	// A new game from the start position; inverted: the board mirrored, for a game as black.
	public void ce_NewParty(bool inverted)
	{
		lock(lock_board)
		{
			board.SetFen(ChessEngine.Board.START_FEN);
			if(inverted)
				board.Mirror();
			version_board++;
		}
	}
	//----------------------------------------------------------------------
	public void ce_SetTimeLimits(int ms)
	{
		time_limit_ms = ms;
	}
	//----------------------------------------------------------------------
	// Plays "e2e4" / "e7e8q" when legal and writes its SAN into notation; false and nothing changed otherwise.
	public bool ce_CheckMove(string move, ref StringBuilder notation)
	{
		notation.Clear();
		lock(lock_board)
		{
			ChessEngine.Move m;
			if(!board.ParseMove(move, out m))
				return false;
			notation.Append(board.ToSan(m));
			board.MakeMove(m);
			version_board++;
			return true;
		}
	}
	//----------------------------------------------------------------------
	public bool ce_UndoMove()
	{
		lock(lock_board)
		{
			version_board++;
			return board.UnmakeMove();
		}
	}
	//----------------------------------------------------------------------
	public bool ce_IsGameOver(ref StringBuilder message)
	{
		message.Clear();
		ChessEngine.GameResult result;
		lock(lock_board)
		{
			result = board.GetResult();
		}
		switch(result)
		{
			case ChessEngine.GameResult.WhiteMates: message.Append("1-0 {White mates}"); break;
			case ChessEngine.GameResult.BlackMates: message.Append("0-1 {Black mates}"); break;
			case ChessEngine.GameResult.Stalemate: message.Append("1/2-1/2 {Draw: stalemate}"); break;
			case ChessEngine.GameResult.Material: message.Append("1/2-1/2 {Draw: material}"); break;
			case ChessEngine.GameResult.Repetition: message.Append("1/2-1/2 {Draw: 3rd repetition}"); break;
		}
		return result != ChessEngine.GameResult.None;
	}
	//----------------------------------------------------------------------
	public bool ce_SetPositionFen(string fen)
	{
		lock(lock_board)
		{
			version_board++;
			return board.SetFen(fen);
		}
	}
	//----------------------------------------------------------------------
	public void ce_GetPositionFen(ref StringBuilder fen)
	{
		fen.Clear();
		lock(lock_board)
		{
			fen.Append(board.GetFen());
		}
	}
	//----------------------------------------------------------------------
	// Ranks flipped, colours and the side to move swapped.
	public void ce_Mirror()
	{
		lock(lock_board)
		{
			board.Mirror();
			version_board++;
		}
	}
	//----------------------------------------------------------------------
	public void ce_getDeskPosition(ref StringBuilder deskpos)
	{
		deskpos.Clear();
		lock(lock_board)
		{
			deskpos.Append(board.ToText());
		}
	}
	//----------------------------------------------------------------------
	// Starts the search on a background thread; the move found is played on the board.
	public bool ce_RunThinking()
	{
		if(is_thinking)
			return false;
		if(search == null)
			search = new ChessEngine.Search(hash_mb);

		ChessEngine.Board copy;
		int version;
		lock(lock_board)
		{
			copy = board.Clone();
			version = version_board;
		}
		is_thinking = true;
		result_thinking = "false";
		Thread thread = new Thread(() => Think(copy, version));
		thread.IsBackground = true;
		thread.Start();
		return true;
	}
	//----------------------------------------------------------------------
	private void Think(ChessEngine.Board copy, int version)
	{
		string result = "false";
		ChessEngine.Move m;
		if(search.Think(copy, time_limit_ms, out m))
		{
			lock(lock_board)
			{
				// the board changed meanwhile: the move belongs to another position
				if(version == version_board)
				{
					string san = board.ToSan(m);
					board.MakeMove(m);
					version_board++;
					result = "true;" + m + ";" + san;
				}
			}
		}
		result_thinking = result;
		is_thinking = false;
	}
	//----------------------------------------------------------------------
	// True when the thinking is done.
	public bool ce_GetStateThinking()
	{
		return !is_thinking;
	}
	//----------------------------------------------------------------------
	public string ce_ResultThinking()
	{
		return result_thinking;
	}
}

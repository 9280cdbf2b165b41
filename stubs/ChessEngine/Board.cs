// Stands in for the native chess engine library: the board and the rules (moves, FEN, SAN, game end).
using System;
using System.Collections.Generic;
using System.Text;

namespace ChessEngine
{
	// A move from square to square (a1 = 0 .. h8 = 63); promo is the piece type a pawn becomes, or 0.
	public struct Move
	{
		public int from;
		public int to;
		public int promo;

		public Move(int from, int to, int promo)
		{
			this.from = from;
			this.to = to;
			this.promo = promo;
		}

		// "e2e4", "e7e8q"
		public override string ToString()
		{
			string s = Board.SquareName(from) + Board.SquareName(to);
			if(promo != 0)
				s += Board.piece_chars[promo];
			return s;
		}
	}

	public enum GameResult
	{
		None,
		WhiteMates,
		BlackMates,
		Stalemate,
		Material,
		Repetition
	}

	// Pieces are signed: white positive, black negative. Side to move: WHITE = 1, BLACK = -1.
	public class Board
	{
		public const int PAWN = 1, KNIGHT = 2, BISHOP = 3, ROOK = 4, QUEEN = 5, KING = 6;
		public const int WHITE = 1, BLACK = -1;
		public const string START_FEN = "rnbqkbnr/pppppppp/8/8/8/8/PPPPPPPP/RNBQKBNR w KQkq - 0 1";
		public const string piece_chars = " pnbrqk";

		// castling rights bits: K = 1, Q = 2, k = 4, q = 8
		public int[] squares = new int[64];
		public int side = WHITE;
		public int castle;
		public int ep = -1;
		public int halfmove;
		public int fullmove = 1;
		public ulong key;

		private struct Undo
		{
			public Move move;
			public int captured;
			public bool ep_capture;
			public int castle;
			public int ep;
			public int halfmove;
			public ulong key;
		}

		private List<Undo> history = new List<Undo>();
		private List<ulong> keys = new List<ulong>();

		private static readonly (int df, int dr)[] knight_dirs = { (1, 2), (2, 1), (2, -1), (1, -2), (-1, -2), (-2, -1), (-2, 1), (-1, 2) };
		private static readonly (int df, int dr)[] bishop_dirs = { (1, 1), (1, -1), (-1, -1), (-1, 1) };
		private static readonly (int df, int dr)[] rook_dirs = { (1, 0), (-1, 0), (0, 1), (0, -1) };
		private static readonly (int df, int dr)[] king_dirs = { (1, 0), (-1, 0), (0, 1), (0, -1), (1, 1), (1, -1), (-1, -1), (-1, 1) };

		private static readonly ulong[] zobrist = MakeZobrist();

		public Board()
		{
			SetFen(START_FEN);
		}

		//----------------------------------------------------------------------
		// FEN
		//----------------------------------------------------------------------
		public bool SetFen(string fen)
		{
			string[] parts = (fen ?? "").Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if(parts.Length == 0)
				return false;

			int[] board = new int[64];
			int rank = 7, file = 0;
			foreach(char c in parts[0])
			{
				if(c == '/')
				{
					rank--;
					file = 0;
				}
				else if(c >= '1' && c <= '8')
				{
					file += c - '0';
				}
				else
				{
					int type = piece_chars.IndexOf(char.ToLower(c));
					if(type <= 0 || rank < 0 || file > 7)
						return false;
					board[rank * 8 + file] = char.IsUpper(c) ? type : -type;
					file++;
				}
			}
			if(rank != 0)
				return false;

			squares = board;
			side = parts.Length > 1 && parts[1] == "b" ? BLACK : WHITE;
			castle = 0;
			if(parts.Length > 2)
			{
				foreach(char c in parts[2])
					castle |= c == 'K' ? 1 : c == 'Q' ? 2 : c == 'k' ? 4 : c == 'q' ? 8 : 0;
			}
			ep = parts.Length > 3 ? ParseSquare(parts[3]) : -1;
			halfmove = parts.Length > 4 && int.TryParse(parts[4], out int h) ? h : 0;
			fullmove = parts.Length > 5 && int.TryParse(parts[5], out int f) ? f : 1;
			ResetHistory();
			return true;
		}

		public string GetFen()
		{
			StringBuilder sb = new StringBuilder();
			for(int rank = 7; rank >= 0; rank--)
			{
				int empty = 0;
				for(int file = 0; file < 8; file++)
				{
					int p = squares[rank * 8 + file];
					if(p == 0)
					{
						empty++;
						continue;
					}
					if(empty > 0)
						sb.Append(empty);
					empty = 0;
					char c = piece_chars[Math.Abs(p)];
					sb.Append(p > 0 ? char.ToUpper(c) : c);
				}
				if(empty > 0)
					sb.Append(empty);
				if(rank > 0)
					sb.Append('/');
			}
			sb.Append(side == WHITE ? " w " : " b ");
			string rights = ((castle & 1) != 0 ? "K" : "") + ((castle & 2) != 0 ? "Q" : "") +
				((castle & 4) != 0 ? "k" : "") + ((castle & 8) != 0 ? "q" : "");
			sb.Append(rights == "" ? "-" : rights);
			sb.Append(' ').Append(ep >= 0 ? SquareName(ep) : "-");
			sb.Append(' ').Append(halfmove).Append(' ').Append(fullmove);
			return sb.ToString();
		}

		// Ranks flipped, colours and side to move swapped: the same game seen from the other side.
		public void Mirror()
		{
			int[] board = new int[64];
			for(int sq = 0; sq < 64; sq++)
				board[sq ^ 56] = -squares[sq];
			squares = board;
			side = -side;
			castle = ((castle & 3) << 2) | ((castle >> 2) & 3);
			if(ep >= 0)
				ep ^= 56;
			ResetHistory();
		}

		public Board Clone()
		{
			Board b = (Board)MemberwiseClone();
			b.squares = (int[])squares.Clone();
			b.history = new List<Undo>();
			b.keys = new List<ulong>(keys);
			return b;
		}

		// A text picture of the board, white at the bottom.
		public string ToText()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("  +-----------------+\n");
			for(int rank = 7; rank >= 0; rank--)
			{
				sb.Append(rank + 1).Append(" | ");
				for(int file = 0; file < 8; file++)
				{
					int p = squares[rank * 8 + file];
					char c = p == 0 ? '.' : piece_chars[Math.Abs(p)];
					sb.Append(p > 0 ? char.ToUpper(c) : c).Append(' ');
				}
				sb.Append("|\n");
			}
			sb.Append("  +-----------------+\n");
			sb.Append("    a b c d e f g h\n");
			sb.Append(side == WHITE ? "white to move" : "black to move");
			return sb.ToString();
		}

		//----------------------------------------------------------------------
		// Making and taking back moves
		//----------------------------------------------------------------------
		public void MakeMove(Move m)
		{
			Undo u = new Undo { move = m, captured = squares[m.to], castle = castle, ep = ep, halfmove = halfmove, key = key };
			int p = squares[m.from];
			int type = Math.Abs(p);

			squares[m.to] = m.promo != 0 ? m.promo * side : p;
			squares[m.from] = 0;
			if(type == PAWN && m.to == ep)
			{
				int cap = m.to - 8 * side;
				u.captured = squares[cap];
				u.ep_capture = true;
				squares[cap] = 0;
			}
			if(type == KING && Math.Abs(m.to - m.from) == 2)
				MoveCastlingRook(m, false);

			castle &= CastleMask(m.from) & CastleMask(m.to);
			ep = -1;
			if(type == PAWN && Math.Abs(m.to - m.from) == 16)
			{
				// only when an enemy pawn stands beside to take en passant
				int left = Step(m.to, -1, 0), right = Step(m.to, 1, 0);
				if((left >= 0 && squares[left] == -PAWN * side) || (right >= 0 && squares[right] == -PAWN * side))
					ep = (m.from + m.to) / 2;
			}
			halfmove = type == PAWN || u.captured != 0 ? 0 : halfmove + 1;
			if(side == BLACK)
				fullmove++;
			side = -side;
			key = ComputeKey();

			history.Add(u);
			keys.Add(key);
		}

		public bool UnmakeMove()
		{
			if(history.Count == 0)
				return false;
			Undo u = history[history.Count - 1];
			history.RemoveAt(history.Count - 1);
			keys.RemoveAt(keys.Count - 1);

			side = -side;
			Move m = u.move;
			int p = m.promo != 0 ? PAWN * side : squares[m.to];
			squares[m.from] = p;
			if(u.ep_capture)
			{
				squares[m.to] = 0;
				squares[m.to - 8 * side] = u.captured;
			}
			else
			{
				squares[m.to] = u.captured;
			}
			if(Math.Abs(p) == KING && Math.Abs(m.to - m.from) == 2)
				MoveCastlingRook(m, true);
			if(side == BLACK)
				fullmove--;
			castle = u.castle;
			ep = u.ep;
			halfmove = u.halfmove;
			key = u.key;
			return true;
		}

		// The rook's part of castling (m is the king's move), or its taking back.
		private void MoveCastlingRook(Move m, bool back)
		{
			int corner = m.to > m.from ? m.to + 1 : m.to - 2;
			int beside = (m.from + m.to) / 2;
			int from = back ? beside : corner, to = back ? corner : beside;
			squares[to] = squares[from];
			squares[from] = 0;
		}

		//----------------------------------------------------------------------
		// Move generation
		//----------------------------------------------------------------------

		// Moves that obey the pieces' rules but may leave the own king in check.
		public void GenerateMoves(List<Move> list, bool captures_only)
		{
			for(int sq = 0; sq < 64; sq++)
			{
				int p = squares[sq];
				if(p == 0 || Math.Sign(p) != side)
					continue;
				switch(Math.Abs(p))
				{
					case PAWN: AddPawnMoves(list, sq, captures_only); break;
					case KNIGHT: AddMoves(list, sq, knight_dirs, false, captures_only); break;
					case BISHOP: AddMoves(list, sq, bishop_dirs, true, captures_only); break;
					case ROOK: AddMoves(list, sq, rook_dirs, true, captures_only); break;
					case QUEEN: AddMoves(list, sq, king_dirs, true, captures_only); break;
					case KING:
						AddMoves(list, sq, king_dirs, false, captures_only);
						if(!captures_only)
							AddCastling(list, sq);
						break;
				}
			}
		}

		public List<Move> LegalMoves()
		{
			List<Move> moves = new List<Move>();
			GenerateMoves(moves, false);
			List<Move> legal = new List<Move>();
			foreach(Move m in moves)
			{
				MakeMove(m);
				if(!MoverInCheck())
					legal.Add(m);
				UnmakeMove();
			}
			return legal;
		}

		private void AddMoves(List<Move> list, int from, (int df, int dr)[] dirs, bool slide, bool captures_only)
		{
			foreach(var d in dirs)
			{
				int to = Step(from, d.df, d.dr);
				while(to >= 0)
				{
					int target = squares[to];
					if(target != 0)
					{
						if(Math.Sign(target) != side)
							list.Add(new Move(from, to, 0));
						break;
					}
					if(!captures_only)
						list.Add(new Move(from, to, 0));
					if(!slide)
						break;
					to = Step(to, d.df, d.dr);
				}
			}
		}

		private void AddPawnMoves(List<Move> list, int from, bool captures_only)
		{
			int start_rank = side == WHITE ? 1 : 6;
			int one = Step(from, 0, side);
			if(one < 0)
				return;
			if(squares[one] == 0)
			{
				if(!captures_only || IsLastRank(one))
					AddPawnMove(list, from, one);
				int two = Step(one, 0, side);
				if(!captures_only && from >> 3 == start_rank && squares[two] == 0)
					list.Add(new Move(from, two, 0));
			}
			for(int df = -1; df <= 1; df += 2)
			{
				int to = Step(from, df, side);
				if(to >= 0 && ((squares[to] != 0 && Math.Sign(squares[to]) != side) || to == ep))
					AddPawnMove(list, from, to);
			}
		}

		private void AddPawnMove(List<Move> list, int from, int to)
		{
			if(!IsLastRank(to))
			{
				list.Add(new Move(from, to, 0));
				return;
			}
			for(int promo = QUEEN; promo >= KNIGHT; promo--)
				list.Add(new Move(from, to, promo));
		}

		// Not out of, through or into check; the king and rook on their squares, nothing between.
		private void AddCastling(List<Move> list, int from)
		{
			int home = side == WHITE ? 4 : 60;
			int short_bit = side == WHITE ? 1 : 4;
			int long_bit = side == WHITE ? 2 : 8;
			if(from != home || IsAttacked(home, -side))
				return;
			if((castle & short_bit) != 0 && squares[home + 3] == ROOK * side && squares[home + 1] == 0 && squares[home + 2] == 0 &&
				!IsAttacked(home + 1, -side) && !IsAttacked(home + 2, -side))
				list.Add(new Move(home, home + 2, 0));
			if((castle & long_bit) != 0 && squares[home - 4] == ROOK * side && squares[home - 1] == 0 && squares[home - 2] == 0 &&
				squares[home - 3] == 0 && !IsAttacked(home - 1, -side) && !IsAttacked(home - 2, -side))
				list.Add(new Move(home, home - 2, 0));
		}

		//----------------------------------------------------------------------
		// Attacks and checks
		//----------------------------------------------------------------------
		private bool IsAttacked(int sq, int by)
		{
			if(sq < 0)
				return false;
			for(int df = -1; df <= 1; df += 2)
			{
				int s = Step(sq, df, -by);
				if(s >= 0 && squares[s] == PAWN * by)
					return true;
			}
			return Hits(sq, knight_dirs, false, KNIGHT * by, KNIGHT * by) ||
				Hits(sq, king_dirs, false, KING * by, KING * by) ||
				Hits(sq, rook_dirs, true, ROOK * by, QUEEN * by) ||
				Hits(sq, bishop_dirs, true, BISHOP * by, QUEEN * by);
		}

		private bool Hits(int sq, (int df, int dr)[] dirs, bool slide, int piece1, int piece2)
		{
			foreach(var d in dirs)
			{
				int s = Step(sq, d.df, d.dr);
				while(s >= 0)
				{
					int p = squares[s];
					if(p == piece1 || p == piece2)
						return true;
					if(p != 0 || !slide)
						break;
					s = Step(s, d.df, d.dr);
				}
			}
			return false;
		}

		private int KingSquare(int color)
		{
			return Array.IndexOf(squares, KING * color);
		}

		public bool InCheck(int color)
		{
			return IsAttacked(KingSquare(color), -color);
		}

		// After MakeMove: did the side that just moved leave its king in check?
		public bool MoverInCheck()
		{
			return InCheck(-side);
		}

		//----------------------------------------------------------------------
		// Notation and game end
		//----------------------------------------------------------------------

		// Finds the legal move written "e2e4" / "e7e8q"; false when there is none.
		public bool ParseMove(string text, out Move move)
		{
			move = new Move();
			if(text == null || (text.Length != 4 && text.Length != 5))
				return false;
			int from = ParseSquare(text.Substring(0, 2));
			int to = ParseSquare(text.Substring(2, 2));
			int promo = text.Length == 5 ? piece_chars.IndexOf(char.ToLower(text[4])) : 0;
			foreach(Move m in LegalMoves())
			{
				if(m.from == from && m.to == to && m.promo == promo)
				{
					move = m;
					return true;
				}
			}
			return false;
		}

		// SAN of a legal move, before it is made: "Nbd2", "exd5", "O-O", "e8=Q+".
		public string ToSan(Move m)
		{
			int type = Math.Abs(squares[m.from]);
			StringBuilder sb = new StringBuilder();
			if(type == KING && Math.Abs(m.to - m.from) == 2)
			{
				sb.Append(m.to > m.from ? "O-O" : "O-O-O");
			}
			else
			{
				bool capture = squares[m.to] != 0 || (type == PAWN && m.to == ep);
				if(type == PAWN)
				{
					if(capture)
						sb.Append(SquareName(m.from)[0]);
				}
				else
				{
					sb.Append(char.ToUpper(piece_chars[type]));
					bool other = false, same_file = false, same_rank = false;
					foreach(Move o in LegalMoves())
					{
						if(o.to != m.to || o.from == m.from || Math.Abs(squares[o.from]) != type)
							continue;
						other = true;
						same_file |= (o.from & 7) == (m.from & 7);
						same_rank |= (o.from >> 3) == (m.from >> 3);
					}
					if(other && !same_file)
						sb.Append(SquareName(m.from)[0]);
					else if(other && !same_rank)
						sb.Append(SquareName(m.from)[1]);
					else if(other)
						sb.Append(SquareName(m.from));
				}
				if(capture)
					sb.Append('x');
				sb.Append(SquareName(m.to));
				if(m.promo != 0)
					sb.Append('=').Append(char.ToUpper(piece_chars[m.promo]));
			}
			MakeMove(m);
			if(InCheck(side))
				sb.Append('+');
			UnmakeMove();
			return sb.ToString();
		}

		public GameResult GetResult()
		{
			if(LegalMoves().Count == 0)
			{
				if(!InCheck(side))
					return GameResult.Stalemate;
				return side == WHITE ? GameResult.BlackMates : GameResult.WhiteMates;
			}
			int minors = 0;
			foreach(int p in squares)
			{
				int type = Math.Abs(p);
				if(type == PAWN || type == ROOK || type == QUEEN)
					return RepetitionCount() >= 3 ? GameResult.Repetition : GameResult.None;
				if(type == KNIGHT || type == BISHOP)
					minors++;
			}
			if(minors <= 1)
				return GameResult.Material;
			return RepetitionCount() >= 3 ? GameResult.Repetition : GameResult.None;
		}

		// How many times the current position has stood on the board in this game.
		public int RepetitionCount()
		{
			int count = 0;
			foreach(ulong k in keys)
			{
				if(k == key)
					count++;
			}
			return count;
		}

		//----------------------------------------------------------------------
		// Helpers
		//----------------------------------------------------------------------
		private static int Step(int sq, int df, int dr)
		{
			int file = (sq & 7) + df, rank = (sq >> 3) + dr;
			if(file < 0 || file > 7 || rank < 0 || rank > 7)
				return -1;
			return rank * 8 + file;
		}

		public static string SquareName(int sq)
		{
			return ((char)('a' + (sq & 7))).ToString() + (char)('1' + (sq >> 3));
		}

		public static int ParseSquare(string s)
		{
			if(s.Length != 2 || s[0] < 'a' || s[0] > 'h' || s[1] < '1' || s[1] > '8')
				return -1;
			return (s[1] - '1') * 8 + (s[0] - 'a');
		}

		private static bool IsLastRank(int sq)
		{
			return sq >> 3 == 0 || sq >> 3 == 7;
		}

		// The castling rights that survive a move from or to this square.
		private static int CastleMask(int sq)
		{
			switch(sq)
			{
				case 0: return ~2;
				case 4: return ~3;
				case 7: return ~1;
				case 56: return ~8;
				case 60: return ~12;
				case 63: return ~4;
			}
			return ~0;
		}

		private void ResetHistory()
		{
			history.Clear();
			keys.Clear();
			key = ComputeKey();
			keys.Add(key);
		}

		private ulong ComputeKey()
		{
			ulong k = zobrist[13 * 64 + castle];
			for(int sq = 0; sq < 64; sq++)
			{
				if(squares[sq] != 0)
					k ^= zobrist[(squares[sq] + 6) * 64 + sq];
			}
			if(ep >= 0)
				k ^= zobrist[13 * 64 + 16 + (ep & 7)];
			if(side == BLACK)
				k ^= zobrist[13 * 64 + 24];
			return k;
		}

		private static ulong[] MakeZobrist()
		{
			Random random = new Random(20240601);
			ulong[] table = new ulong[13 * 64 + 25];
			for(int i = 0; i < table.Length; i++)
				table[i] = (ulong)random.NextInt64() ^ ((ulong)random.NextInt64() << 32);
			return table;
		}
	}
}

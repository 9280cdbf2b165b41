// Stands in for the native chess engine library: the search (alpha-beta, iterative deepening, time limit).
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace ChessEngine
{
	public class Search
	{
		public const int INF = 1000000;
		public const int MATE = 100000;

		private const int EXACT = 0, LOWER = 1, UPPER = 2;

		private struct Entry
		{
			public ulong key;
			public Move move;
			public int score;
			public short depth;
			public byte flag;
		}

		private static readonly int[] piece_value = { 0, 100, 320, 330, 500, 900, 0 };

		// Piece-square tables from white's side, rank 8 first (the simplified evaluation function's).
		private static readonly int[][] pst =
		{
			null,
			new int[] {  0,  0,  0,  0,  0,  0,  0,  0,  50, 50, 50, 50, 50, 50, 50, 50,  10, 10, 20, 30, 30, 20, 10, 10,
				5,  5, 10, 25, 25, 10,  5,  5,   0,  0,  0, 20, 20,  0,  0,  0,   5, -5,-10,  0,  0,-10, -5,  5,
				5, 10, 10,-20,-20, 10, 10,  5,   0,  0,  0,  0,  0,  0,  0,  0 },
			new int[] { -50,-40,-30,-30,-30,-30,-40,-50, -40,-20,  0,  0,  0,  0,-20,-40, -30,  0, 10, 15, 15, 10,  0,-30,
				-30,  5, 15, 20, 20, 15,  5,-30, -30,  0, 15, 20, 20, 15,  0,-30, -30,  5, 10, 15, 15, 10,  5,-30,
				-40,-20,  0,  5,  5,  0,-20,-40, -50,-40,-30,-30,-30,-30,-40,-50 },
			new int[] { -20,-10,-10,-10,-10,-10,-10,-20, -10,  0,  0,  0,  0,  0,  0,-10, -10,  0,  5, 10, 10,  5,  0,-10,
				-10,  5,  5, 10, 10,  5,  5,-10, -10,  0, 10, 10, 10, 10,  0,-10, -10, 10, 10, 10, 10, 10, 10,-10,
				-10,  5,  0,  0,  0,  0,  5,-10, -20,-10,-10,-10,-10,-10,-10,-20 },
			new int[] {  0,  0,  0,  0,  0,  0,  0,  0,   5, 10, 10, 10, 10, 10, 10,  5,  -5,  0,  0,  0,  0,  0,  0, -5,
				-5,  0,  0,  0,  0,  0,  0, -5,  -5,  0,  0,  0,  0,  0,  0, -5,  -5,  0,  0,  0,  0,  0,  0, -5,
				-5,  0,  0,  0,  0,  0,  0, -5,   0,  0,  0,  5,  5,  0,  0,  0 },
			new int[] { -20,-10,-10, -5, -5,-10,-10,-20, -10,  0,  0,  0,  0,  0,  0,-10, -10,  0,  5,  5,  5,  5,  0,-10,
				-5,  0,  5,  5,  5,  5,  0, -5,   0,  0,  5,  5,  5,  5,  0, -5, -10,  5,  5,  5,  5,  5,  0,-10,
				-10,  0,  5,  0,  0,  0,  0,-10, -20,-10,-10, -5, -5,-10,-10,-20 },
			new int[] { -30,-40,-40,-50,-50,-40,-40,-30, -30,-40,-40,-50,-50,-40,-40,-30, -30,-40,-40,-50,-50,-40,-40,-30,
				-30,-40,-40,-50,-50,-40,-40,-30, -20,-30,-30,-40,-40,-30,-30,-20, -10,-20,-20,-20,-20,-20,-20,-10,
				20, 20,  0,  0,  0,  0, 20, 20,  20, 30, 10,  0,  0, 10, 30, 20 }
		};

		private Entry[] table;
		private Board board;
		private Stopwatch clock = new Stopwatch();
		private long time_limit_ms;
		private bool stopped;
		private long nodes;
		private int depth_now;

		public Search(int hash_mb)
		{
			// about 32 bytes an entry; kept between 1 and 64 MB
			int mb = Math.Clamp(hash_mb, 1, 64);
			table = new Entry[mb * 1024 * 1024 / 32];
		}

		// Best move for the side to move within the time limit; false when there is no legal move.
		public bool Think(Board start, int time_ms, out Move best)
		{
			board = start;
			// a tenth of the time kept for starting the thread and writing the move
			time_limit_ms = Math.Max(1, time_ms - time_ms / 10);
			stopped = false;
			nodes = 0;
			clock.Restart();

			List<Move> root = board.LegalMoves();
			best = root.Count > 0 ? root[0] : new Move();
			if(root.Count == 0)
				return false;
			if(root.Count == 1)
				return true;

			for(depth_now = 1; depth_now <= 64; depth_now++)
			{
				root.Remove(best);
				root.Insert(0, best);
				int alpha = -INF;
				foreach(Move m in root)
				{
					board.MakeMove(m);
					int score = -AlphaBeta(depth_now - 1, -INF, -alpha, 1);
					board.UnmakeMove();
					if(stopped)
						break;
					if(score > alpha)
					{
						alpha = score;
						best = m;
					}
				}
				if(stopped)
					break;
				// a mate found, or too little time left for one more depth
				if(Math.Abs(alpha) > MATE - 1000 || clock.ElapsedMilliseconds * 3 > time_limit_ms)
					break;
			}
			return true;
		}

		private bool TimeUp()
		{
			nodes++;
			if(depth_now > 1 && (nodes & 1023) == 0 && clock.ElapsedMilliseconds >= time_limit_ms)
				stopped = true;
			return stopped;
		}

		private int AlphaBeta(int depth, int alpha, int beta, int ply)
		{
			if(TimeUp())
				return 0;
			if(board.halfmove >= 100 || board.RepetitionCount() >= 2)
				return 0;
			bool in_check = board.InCheck(board.side);
			if(in_check)
				depth++;
			if(depth <= 0)
				return Quiesce(alpha, beta, ply);

			// the table: a cut-off, or at least a move to try first
			ref Entry e = ref table[board.key % (ulong)table.Length];
			Move hash_move = new Move();
			if(e.key == board.key)
			{
				hash_move = e.move;
				int s = FromTable(e.score, ply);
				if(e.depth >= depth && (e.flag == EXACT || (e.flag == LOWER && s >= beta) || (e.flag == UPPER && s <= alpha)))
					return s;
			}

			List<Move> moves = new List<Move>();
			board.GenerateMoves(moves, false);
			int[] order = Order(moves, hash_move);

			int alpha_start = alpha, best_score_here = -INF, legal = 0;
			Move best = new Move();
			for(int i = 0; i < moves.Count; i++)
			{
				Move m = PickNext(moves, order, i);
				board.MakeMove(m);
				if(board.MoverInCheck())
				{
					board.UnmakeMove();
					continue;
				}
				legal++;
				int score = -AlphaBeta(depth - 1, -beta, -alpha, ply + 1);
				board.UnmakeMove();
				if(stopped)
					return 0;
				if(score > best_score_here)
				{
					best_score_here = score;
					best = m;
				}
				if(score > alpha)
					alpha = score;
				if(alpha >= beta)
					break;
			}
			if(legal == 0)
				return in_check ? -MATE + ply : 0;

			e.key = board.key;
			e.move = best;
			e.depth = (short)depth;
			e.score = ToTable(best_score_here, ply);
			e.flag = (byte)(best_score_here >= beta ? LOWER : best_score_here > alpha_start ? EXACT : UPPER);
			return best_score_here;
		}

		// Captures and promotions only, until the position is quiet.
		private int Quiesce(int alpha, int beta, int ply)
		{
			if(TimeUp())
				return 0;
			int stand = Evaluate(board);
			if(stand >= beta)
				return stand;
			if(stand > alpha)
				alpha = stand;

			List<Move> moves = new List<Move>();
			board.GenerateMoves(moves, true);
			int[] order = Order(moves, new Move());
			for(int i = 0; i < moves.Count; i++)
			{
				Move m = PickNext(moves, order, i);
				board.MakeMove(m);
				if(board.MoverInCheck())
				{
					board.UnmakeMove();
					continue;
				}
				int score = -Quiesce(-beta, -alpha, ply + 1);
				board.UnmakeMove();
				if(stopped)
					return 0;
				if(score >= beta)
					return score;
				if(score > alpha)
					alpha = score;
			}
			return alpha;
		}

		// Material and piece squares, from the side to move.
		private static int Evaluate(Board b)
		{
			int score = 0;
			for(int sq = 0; sq < 64; sq++)
			{
				int p = b.squares[sq];
				if(p == 0)
					continue;
				int type = Math.Abs(p);
				int index = p > 0 ? (7 - (sq >> 3)) * 8 + (sq & 7) : sq;
				int v = piece_value[type] + pst[type][index];
				score += p > 0 ? v : -v;
			}
			return score * b.side;
		}

		// The table's move first, then captures by the most valuable victim and least valuable attacker.
		private int[] Order(List<Move> moves, Move hash_move)
		{
			int[] order = new int[moves.Count];
			for(int i = 0; i < moves.Count; i++)
			{
				Move m = moves[i];
				int victim = Math.Abs(board.squares[m.to]);
				int attacker = Math.Abs(board.squares[m.from]);
				if(m.from == hash_move.from && m.to == hash_move.to && m.promo == hash_move.promo && m.from != m.to)
					order[i] = 100000;
				else if(victim != 0)
					order[i] = 10000 + piece_value[victim] * 10 - attacker;
				if(m.promo != 0)
					order[i] += 5000 + piece_value[m.promo];
			}
			return order;
		}

		private static Move PickNext(List<Move> moves, int[] order, int i)
		{
			int best = i;
			for(int j = i + 1; j < moves.Count; j++)
			{
				if(order[j] > order[best])
					best = j;
			}
			(moves[i], moves[best]) = (moves[best], moves[i]);
			(order[i], order[best]) = (order[best], order[i]);
			return moves[i];
		}

		// Mate scores are kept in the table as distance from the position, not from the root.
		private static int ToTable(int score, int ply)
		{
			return score > MATE - 1000 ? score + ply : score < -MATE + 1000 ? score - ply : score;
		}

		private static int FromTable(int score, int ply)
		{
			return score > MATE - 1000 ? score - ply : score < -MATE + 1000 ? score + ply : score;
		}
	}
}

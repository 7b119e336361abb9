// Finds a way through a generated board by the rules the board plays by: a tap goes to an orthogonal
// neighbour not yet passed that is no count tile; a tile met for the first time takes effect, a
// special one moves the walker or the tiles, and then the tile under the walker takes effect.
using System.Collections.Generic;
using System.Linq;

sealed class BoardSolver
{
	readonly GridGeneration.Cell[,] m_Board;
	readonly int m_Width, m_Height;
	int[,] m_Table;
	bool[] m_Passed;
	int m_X, m_Y;

	public BoardSolver(GridGeneration.Cell[,] board)
	{
		m_Board = board;
		m_Width = board.GetLength(0);
		m_Height = board.GetLength(1);
	}

	/// <summary>
	/// The taps of a route from Start to End that takes exactly that many taps and uses every special
	/// tile when allSpecials is set; null when there is none.
	/// </summary>
	public List<Sweeper.Coord> Route(int taps, bool allSpecials)
	{
		m_Table = new int[m_Width, m_Height];
		m_Passed = new bool[m_Width * m_Height];
		for (int x = 0; x < m_Width; x++)
			for (int y = 0; y < m_Height; y++)
			{
				m_Table[x, y] = x + y * m_Width;
				if (m_Board[x, y].Type == Sweeper.Types.Start)
				{
					m_X = x;
					m_Y = y;
					m_Passed[m_Table[x, y]] = true;
				}
			}
		var route = new List<Sweeper.Coord>();
		return Search(taps, allSpecials, route) ? route : null;
	}

	Sweeper.Types Type(int tile) { return m_Board[tile % m_Width, tile / m_Width].Type; }

	bool Search(int taps, bool allSpecials, List<Sweeper.Coord> route)
	{
		if (route.Count == taps)
			return false;

		foreach (var step in new[] { new Sweeper.Coord(0, 1), new Sweeper.Coord(0, -1), new Sweeper.Coord(1, 0), new Sweeper.Coord(-1, 0) })
		{
			int x = m_X + step.X, y = m_Y + step.Y;
			if (x < 0 || y < 0 || x >= m_Width || y >= m_Height || m_Passed[m_Table[x, y]] || Type(m_Table[x, y]) == Sweeper.Types.Count)
				continue;

			var saved = (m_Table.Clone() as int[,], m_Passed.Clone() as bool[], m_X, m_Y);
			m_X = x;
			m_Y = y;
			route.Add(new Sweeper.Coord(x, y));

			string outcome = Arrive();
			bool won = outcome == "end" && route.Count == taps && (!allSpecials || SpecialsUsed());
			if (won || (outcome == "stand" && Search(taps, allSpecials, route)))
				return true;

			route.RemoveAt(route.Count - 1);
			(m_Table, m_Passed, m_X, m_Y) = saved;
		}
		return false;
	}

	bool SpecialsUsed()
	{
		return Enumerable.Range(0, m_Passed.Length).All(t => m_Passed[t] || !IsMover(Type(t)));
	}

	static bool IsMover(Sweeper.Types type)
	{
		return type == Sweeper.Types.Throw || type == Sweeper.Types.MoveLine || type == Sweeper.Types.MoveBoard || type == Sweeper.Types.Swap;
	}

	/// <summary>
	/// The tile under the walker takes effect: "stand" when the walker can go on, "end" on End, "dead"
	/// on red, "stuck" where the game offers no next move.
	/// </summary>
	string Arrive()
	{
		int tile = m_Table[m_X, m_Y];
		if (m_Passed[tile])
			return "stand";
		m_Passed[tile] = true;

		Sweeper.Directions dir = m_Board[tile % m_Width, tile / m_Width].Direction;
		switch (Type(tile))
		{
			case Sweeper.Types.Blue: return "stand";
			case Sweeper.Types.End: return "end";
			case Sweeper.Types.Red: return "dead";
			case Sweeper.Types.Throw:
				m_X += dir == Sweeper.Directions.Right ? 2 : dir == Sweeper.Directions.Left ? -2 : 0;
				m_Y += dir == Sweeper.Directions.Up ? 2 : dir == Sweeper.Directions.Down ? -2 : 0;
				if (m_X < 0 || m_Y < 0 || m_X >= m_Width || m_Y >= m_Height)
					return "stuck";
				return Arrive();
			case Sweeper.Types.MoveLine:
				Sweeper.ShiftArray(m_Table, dir, new Sweeper.Coord(m_X, m_Y));
				return Arrive();
			case Sweeper.Types.MoveBoard:
				for (int i = 0; i < (Sweeper.IsVertical(dir) ? m_Width : m_Height); i++)
					Sweeper.ShiftArray(m_Table, dir, new Sweeper.Coord(i, i));
				return Arrive();
			case Sweeper.Types.Swap:
				int ox = m_X + (dir == Sweeper.Directions.Right ? 1 : dir == Sweeper.Directions.Left ? -1 : 0);
				int oy = m_Y + (dir == Sweeper.Directions.Up ? 1 : dir == Sweeper.Directions.Down ? -1 : 0);
				// at the edge there is no line to swap with and nothing moves
				if (ox < 0 || oy < 0 || ox >= m_Width || oy >= m_Height)
					return Arrive();
				for (int i = 0; i < (Sweeper.IsVertical(dir) ? m_Width : m_Height); i++)
				{
					int ax = Sweeper.IsVertical(dir) ? i : m_X, ay = Sweeper.IsVertical(dir) ? m_Y : i;
					int bx = Sweeper.IsVertical(dir) ? i : ox, by = Sweeper.IsVertical(dir) ? oy : i;
					(m_Table[ax, ay], m_Table[bx, by]) = (m_Table[bx, by], m_Table[ax, ay]);
				}
				return Arrive();
			default: return "stuck";
		}
	}
}

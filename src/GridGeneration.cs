using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Random board maker of the normal levels: walks a route of Moves taps from Start to End that
/// carries the level's special tiles, then fills the tiles the route never touched with red, blue
/// and count tiles. Grid holds every tile at its place before any command moves it.
/// </summary>
public class GridGeneration : MonoBehaviour
{
	public static GridGeneration instance;

	public int Width;
	public int Height;
	/// <summary>
	/// Taps from Start to End, the last one landing on End; throws and shifts are not taps.
	/// </summary>
	public int Moves;
	public bool BlockRadials;
	public bool ForceRadial;
	public int QtThrow;
	public int QtMoveLine;
	public int QtMoveBoard;
	public int QtSwap;

	public Cell[,] Grid;

	System.Action m_Success;

	// tiles the route has fixed, by their origin place (x + y * Width); null is untouched
	Cell[] m_Tiles;
	int m_Budget;

	// search steps one route may take before the walk starts over from another Start
	const int BUDGET = 400;

	// Up, Down, Left, Right, in the order of Sweeper.Directions
	static readonly int[] DX = { 0, 0, -1, 1 };
	static readonly int[] DY = { 1, -1, 0, 0 };

	// in the order of the quotas
	static readonly Sweeper.Types[] SPECIALS =
	{
		Sweeper.Types.Throw, Sweeper.Types.MoveLine, Sweeper.Types.MoveBoard, Sweeper.Types.Swap
	};

	public class Cell
	{
		public Sweeper.Types Type;
		public Sweeper.Directions Direction;
		public Vector2 Position;

		public Cell(Sweeper.Types type, Vector2 position)
		{
			Type = type;
			Position = position;
		}
	}

	void Awake()
	{
		instance = this;
	}

	public void SetSuccess(System.Action action)
	{
		m_Success = action;
	}

	public void GenerateRandom()
	{
		bool found = false;

		while (!found)
		{
			m_Tiles = new Cell[Width * Height];
			m_Budget = BUDGET;

			int[,] places = new int[Width, Height];

			for (int x = 0; x < Width; x++)
			{
				for (int y = 0; y < Height; y++)
				{
					places[x, y] = x + y * Width;
				}
			}

			int sx = Random.Range(0, Width);
			int sy = Random.Range(0, Height);
			m_Tiles[places[sx, sy]] = NewCell(Sweeper.Types.Start, places[sx, sy]);

			int[] quota = { QtThrow, QtMoveLine, QtMoveBoard, QtSwap };
			found = Walk(places, sx, sy, 0, quota);
		}

		FillRest();

		Grid = new Cell[Width, Height];

		for (int i = 0; i < Width * Height; i++)
		{
			Grid[i % Width, i / Width] = m_Tiles[i];
		}

		if (m_Success != null)
			m_Success();
	}

	/// <summary>
	/// Tries every tap from (x, y) in random order, depth first; the tapped tile becomes blue or a
	/// special, and the last tap's tile becomes End.
	/// </summary>
	bool Walk(int[,] places, int x, int y, int taps, int[] quota)
	{
		if (--m_Budget < 0)
			return false;

		// taps still to make before the one onto End, each able to carry one special
		int left = Moves - 1 - taps;
		int specials = quota[0] + quota[1] + quota[2] + quota[3];

		if (specials > left)
			return false;

		int[] dirs = { 0, 1, 2, 3 };
		Sweeper.ShuffleArrayUnity(dirs);

		foreach (int d in dirs)
		{
			int nx = x + DX[d];
			int ny = y + DY[d];

			if (nx < 0 || nx >= Width || ny < 0 || ny >= Height || m_Tiles[places[nx, ny]] != null)
				continue;

			int tile = places[nx, ny];

			if (left == 0)
			{
				// End must leave room for a red tile, and a count tile when one is forced
				if (CountUntouched() - 1 < (ForceRadial ? 2 : 1))
					continue;

				m_Tiles[tile] = NewCell(Sweeper.Types.End, tile);
				return true;
			}

			// a special is tried first as often as the quotas still need one per tap left
			bool specialFirst = Random.Range(0, left) < specials;

			if (specialFirst && WalkSpecial(places, nx, ny, taps, quota))
				return true;

			m_Tiles[tile] = NewCell(Sweeper.Types.Blue, tile);

			if (Walk(places, nx, ny, taps + 1, quota))
				return true;

			m_Tiles[tile] = null;

			if (!specialFirst && specials > 0 && WalkSpecial(places, nx, ny, taps, quota))
				return true;

			if (m_Budget < 0)
				return false;
		}

		return false;
	}

	/// <summary>
	/// Puts a special on the tile just tapped at (x, y), plays its command on a copy of the places
	/// and walks on from where the walker then stands, on a passed tile or a fresh blue one.
	/// </summary>
	bool WalkSpecial(int[,] places, int x, int y, int taps, int[] quota)
	{
		int tile = places[x, y];

		int[] kinds = { 0, 1, 2, 3 };
		Sweeper.ShuffleArrayUnity(kinds);

		foreach (int k in kinds)
		{
			if (quota[k] == 0)
				continue;

			int[] dirs = { 0, 1, 2, 3 };
			Sweeper.ShuffleArrayUnity(dirs);

			foreach (int d in dirs)
			{
				var direction = (Sweeper.Directions)d;
				int[,] after = (int[,])places.Clone();
				int wx = x;
				int wy = y;

				switch (SPECIALS[k])
				{
					case Sweeper.Types.Throw:
						// every throw goes two tiles (Grid.ApplyBlocks)
						wx += 2 * DX[d];
						wy += 2 * DY[d];

						if (wx < 0 || wx >= Width || wy < 0 || wy >= Height)
							continue;
						break;

					case Sweeper.Types.MoveLine:
						Sweeper.ShiftArray(after, direction, new Sweeper.Coord(x, y));
						break;

					case Sweeper.Types.MoveBoard:
						ShiftAllCmd.ShiftAll(after, direction);
						break;

					case Sweeper.Types.Swap:
						int ox = x + DX[d];
						int oy = y + DY[d];

						if (ox < 0 || ox >= Width || oy < 0 || oy >= Height)
							continue;

						// rows trade places for Up/Down, columns for Left/Right
						SwapLineCmd.SwapLines(after, new Sweeper.Coord(x, y), direction);
						break;
				}

				m_Tiles[tile] = NewCell(SPECIALS[k], tile);
				m_Tiles[tile].Direction = direction;

				int under = after[wx, wy];
				bool fresh = m_Tiles[under] == null;

				if (fresh)
					m_Tiles[under] = NewCell(Sweeper.Types.Blue, under);

				quota[k]--;

				if (Walk(after, wx, wy, taps + 1, quota))
					return true;

				quota[k]++;

				if (fresh)
					m_Tiles[under] = null;

				m_Tiles[tile] = null;

				if (m_Budget < 0)
					return false;
			}
		}

		return false;
	}

	/// <summary>
	/// The tiles the route never touched: one surely red, one a count tile when forced, the others
	/// now and then a count tile when allowed, else red or blue.
	/// </summary>
	void FillRest()
	{
		var rest = new List<int>();

		for (int i = 0; i < m_Tiles.Length; i++)
		{
			if (m_Tiles[i] == null)
				rest.Add(i);
		}

		int[] order = rest.ToArray();
		Sweeper.ShuffleArrayUnity(order);

		for (int i = 0; i < order.Length; i++)
		{
			Sweeper.Types type;

			if (i == 0)
				type = Sweeper.Types.Red;
			else if (i == 1 && ForceRadial)
				type = Sweeper.Types.Count;
			else if (!BlockRadials && Random.Range(0, 8) == 0)
				type = Sweeper.Types.Count;
			else
				type = Random.Range(0, 2) == 0 ? Sweeper.Types.Red : Sweeper.Types.Blue;

			m_Tiles[order[i]] = NewCell(type, order[i]);
		}
	}

	int CountUntouched()
	{
		int count = 0;

		for (int i = 0; i < m_Tiles.Length; i++)
		{
			if (m_Tiles[i] == null)
				count++;
		}

		return count;
	}

	Cell NewCell(Sweeper.Types type, int tile)
	{
		return new Cell(type, new Vector2(tile % Width, tile / Width));
	}
}

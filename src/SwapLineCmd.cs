/// <summary>
/// Exchanges the cell's row with the next row up or down, or its column with the next column left or
/// right. At the edge of the board there is no next line and nothing moves.
/// </summary>
public class SwapLineCmd : BoardCmd
{
	private GridCell m_Cell;
	private Sweeper.Directions m_Direction;

	public SwapLineCmd(GridCell cell, Sweeper.Directions direction)
	{
		m_Cell = cell;
		m_Direction = direction;
	}

	protected override void Move(GridCell[,] cells)
	{
		int width = cells.GetLength(0), height = cells.GetLength(1);
		int x = m_Cell.GridIndex.X, y = m_Cell.GridIndex.Y;

		switch (m_Direction)
		{
			case Sweeper.Directions.Up: SwapRows(cells, y, y + 1, width, height); break;
			case Sweeper.Directions.Down: SwapRows(cells, y, y - 1, width, height); break;
			case Sweeper.Directions.Left: SwapColumns(cells, x, x - 1, width, height); break;
			case Sweeper.Directions.Right: SwapColumns(cells, x, x + 1, width, height); break;
		}
	}

	static void SwapRows(GridCell[,] cells, int a, int b, int width, int height)
	{
		if (b < 0 || b >= height) return;

		for (int x = 0; x < width; x++)
		{
			GridCell tmp = cells[x, a];
			cells[x, a] = cells[x, b];
			cells[x, b] = tmp;
		}
	}

	static void SwapColumns(GridCell[,] cells, int a, int b, int width, int height)
	{
		if (b < 0 || b >= width) return;

		for (int y = 0; y < height; y++)
		{
			GridCell tmp = cells[a, y];
			cells[a, y] = cells[b, y];
			cells[b, y] = tmp;
		}
	}
}

/// <summary>
/// Exchanges the cell's row with the next row up or down, or its column with the next column left or
/// right. At the edge of the board there is no next line and nothing moves.
/// </summary>
public class SwapLineCmd : BoardCmd {
    public SwapLineCmd(GridCell cell, Sweeper.Directions direction) : base(cell, direction) { }

    protected override void Move(GridCell[,] cells)
    {
        SwapLines(cells, m_Cell.GridIndex, m_Direction);
    }

    /// <summary>
    /// The same move on any table; GridGeneration makes it on its table of tile places.
    /// </summary>
    public static void SwapLines<T>(T[,] table, Sweeper.Coord cell, Sweeper.Directions direction)
    {
        int dx = direction == Sweeper.Directions.Right ? 1 : direction == Sweeper.Directions.Left ? -1 : 0;
        int dy = direction == Sweeper.Directions.Up ? 1 : direction == Sweeper.Directions.Down ? -1 : 0;
        int width = table.GetLength(0), height = table.GetLength(1);

        if (cell.X + dx < 0 || cell.X + dx >= width || cell.Y + dy < 0 || cell.Y + dy >= height)
            return;

        // a row is walked along x, a column along y
        for (int i = 0; i < (dy != 0 ? width : height); i++)
        {
            int x = dy != 0 ? i : cell.X, y = dy != 0 ? cell.Y : i;
            T tmp = table[x, y];
            table[x, y] = table[x + dx, y + dy];
            table[x + dx, y + dy] = tmp;
        }
    }
}

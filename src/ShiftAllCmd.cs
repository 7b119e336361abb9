/// <summary>
/// Moves every column (Up, Down) or every row (Left, Right) of the board one place, as ShiftLineCmd
/// does with one.
/// </summary>
public class ShiftAllCmd : BoardCmd {
    public ShiftAllCmd(Sweeper.Directions direction) : base(null, direction) { }

    protected override void Move(GridCell[,] cells)
    {
        ShiftAll(cells, m_Direction);
    }

    /// <summary>
    /// The same move on any table; GridGeneration makes it on its table of tile places.
    /// </summary>
    public static void ShiftAll<T>(T[,] table, Sweeper.Directions direction)
    {
        int lines = Sweeper.IsVertical(direction) ? table.GetLength(0) : table.GetLength(1);

        for (int i = 0; i < lines; i++)
            Sweeper.ShiftArray(table, direction, new Sweeper.Coord(i, i));
    }
}

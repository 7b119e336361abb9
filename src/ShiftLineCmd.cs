/// <summary>
/// Moves the cell's column (Up, Down) or row (Left, Right) one place, the tile pushed off the edge
/// coming back at the other end.
/// </summary>
public class ShiftLineCmd : BoardCmd {
    public ShiftLineCmd(GridCell cell, Sweeper.Directions direction) : base(cell, direction) { }

    protected override void Move(GridCell[,] cells)
    {
        Sweeper.ShiftArray(cells, m_Direction, m_Cell.GridIndex);
    }
}

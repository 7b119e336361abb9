/// <summary>
/// Moves every column (Up, Down) or every row (Left, Right) of the board one place, as ShiftLineCmd
/// does with one.
/// </summary>
public class ShiftAllCmd : BoardCmd
{
	private Sweeper.Directions m_Direction;

	public ShiftAllCmd(Sweeper.Directions direction)
	{
		m_Direction = direction;
	}

	protected override void Move(GridCell[,] cells)
	{
		int lines = Sweeper.IsVertical(m_Direction) ? cells.GetLength(0) : cells.GetLength(1);

		for (int i = 0; i < lines; i++)
			Sweeper.ShiftArray(cells, m_Direction, new Sweeper.Coord(i, i));
	}
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the commands that move tiles: the walker is let go first and stays where it is, the tiles
/// slide to their new places in Grid's table and animationEndedEvent is raised once they are there.
/// </summary>
public abstract class BoardCmd : Command {
    public event Action animationEndedEvent;

    // the tapped tile's cell (none for ShiftAllCmd) and the way the tiles go
    protected GridCell m_Cell;
    protected Sweeper.Directions m_Direction;

    protected BoardCmd(GridCell cell, Sweeper.Directions direction) {
        m_Cell = cell;
        m_Direction = direction;
    }

    /// <summary>
    /// The table of tiles after the move, filled from Grid's current table.
    /// </summary>
    protected abstract void Move(GridCell[,] cells);

    public override void Execute()
    {
        Grid grid = Grid.instance;
        Grid.PlayerObject.transform.SetParent(null);

        GridCell[,] cells = new GridCell[grid.Width, grid.Height];
        for (int x = 0; x < grid.Width; x++)
            for (int y = 0; y < grid.Height; y++)
                cells[x, y] = grid.GetCell(x, y);

        Move(cells);

        List<GridCell> moved = new List<GridCell>();
        for (int x = 0; x < grid.Width; x++)
        {
            for (int y = 0; y < grid.Height; y++)
            {
                if (cells[x, y] == grid.GetCell(x, y))
                    continue;

                grid.SetCell(x, y, cells[x, y]);
                cells[x, y].GridIndex = new Sweeper.Coord(x, y);
                moved.Add(cells[x, y]);
            }
        }

        if (moved.Count == 0 && animationEndedEvent != null)
            animationEndedEvent();

        // every tile slides for the same time, so the last one started ends the move
        for (int i = 0; i < moved.Count; i++)
            MoveObject(moved[i].gameObject, moved[i].transform.position, grid.GridToWorld(moved[i].GridIndex), grid.m_ShiftAnimDuration,
                i == moved.Count - 1 ? animationEndedEvent : null);
    }
}

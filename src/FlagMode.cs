/*
 * Runs a flag-placing mode in which a ghost marker moves over the grid's cells instead of the
 * player. Toggle switches between Enable and Disable. Enable fades in the board's flag shadow,
 * turns the active cell overlays off, and places the ghost on the nearest cell around the player
 * that is neither special nor already passed by the player; Disable reverses those steps. Move
 * then steps the ghost to the nearest such cell in a given direction and tweens it there, and
 * ToggleFlag flips the flag on the cell under the ghost. Coord is the shared position: Enable sets
 * it, Move updates it in place, and ToggleFlag reads it.
 */
using UnityEngine;
using Rewired;

public class FlagMode : MonoBehaviourSingletonPersistent <FlagMode>
{
    /// <summary>
    /// True while the mode is on; Toggle, Enable and Disable keep it in step with the shadow,
    /// overlays and ghost.
    /// </summary>
    public bool Active;
    public Transform FlagGhost;
    public bool Block = true;
    /// <summary>
    /// Grid position of the ghost, in the same cell indices that GetCell takes.
    /// </summary>
    public Sweeper.Coord Coord;

    [Header("Dev")]
    public UnityEngine.UI.Text flagModeLbl;


    /// <summary>
    /// Flips Active and runs the matching transition; Enable and Disable also set Active
    /// themselves, so calling either one directly still leaves the flag consistent.
    /// </summary>
    public void Toggle()
    {
        if (Active)
        {
            Active = false;
            Disable();
        }
        else
        {
            Active = true;
            Enable();
        }
    }

    void Enable()
    {
        Active = true;
        // Tweens the "Flag Shadow" child of the grid background to white at 25% alpha over 0.2
        // seconds; Disable tweens the same object back to clear.
        RectTransform board = Grid.instance.Background.Find("Flag Shadow").GetComponent<RectTransform>();
        LeanTween.color(board, new Color(1, 1, 1, 0.25f), 0.2f);

        foreach (BlockOverlay b in Grid.instance.ActiveCellOverlays)
        {
            b.TurnOff(false);
        }

        bool found = false;
        int r = 1;
        // Search centre; r starts at 1, so the player's own cell is chosen only when the search
        // finds nothing.
        Sweeper.Coord start = Grid.instance.GetPlayer().CurrentCell.GridIndex.Clone();
        GridCell cell = null;
        // Rings stop once they lie wholly off the board; with no free cell that is not special
        // the ghost stays on the player's cell.
        while (!found && r < Mathf.Max(Grid.instance.Width, Grid.instance.Height))
        {
            // Ring r is walked in five runs: the top edge from (0, r) to (r, r), the right edge
            // down to (r, -r), the bottom edge to (-r, -r), the left edge up to (-r, r), then the
            // rest of the top edge from (-r, r) to (-1, r). For r = 1 that visits (0,1), (1,1),
            // (1,0), (1,-1), (0,-1), (-1,-1), (-1,0), (-1,1). Each run's condition also checks
            // found, so a match skips every remaining run.
            for (int c = 0; c <= r && !found; c++)
            {
                Sweeper.Coord checking = start + new Sweeper.Coord(c,r);
                cell = Grid.instance.GetCell(checking.X, checking.Y);
                // A candidate must exist on the board, must not be special and must not have been
                // passed by the player.
                if (cell != null && !cell.IsSpecial() && !cell.PlayerPassed)
                {
                    found = true;
                }
            }
            for (int c = -r + 1; c <= r && !found; c++)
            {
                Sweeper.Coord checking = start + new Sweeper.Coord(r, -c);
                cell = Grid.instance.GetCell(checking.X, checking.Y);
                if (cell != null && !cell.IsSpecial() && !cell.PlayerPassed)
                {
                    found = true;
                }
            }
            for (int c = -r + 1; c <= r && !found; c++)
            {
                Sweeper.Coord checking = start + new Sweeper.Coord(-c, -r);
                cell = Grid.instance.GetCell(checking.X, checking.Y);
                if (cell != null && !cell.IsSpecial() && !cell.PlayerPassed)
                {
                    found = true;
                }
            }
            for (int c = -r + 1; c <= r && !found; c++)
            {
                Sweeper.Coord checking = start + new Sweeper.Coord(-r, c);
                cell = Grid.instance.GetCell(checking.X, checking.Y);
                if (cell != null && !cell.IsSpecial() && !cell.PlayerPassed)
                {
                    found = true;
                }
            }
            for (int c = -r; c < 0 && !found; c++)
            {
                Sweeper.Coord checking = start + new Sweeper.Coord(c, r);
                cell = Grid.instance.GetCell(checking.X, checking.Y);
                if (cell != null && !cell.IsSpecial() && !cell.PlayerPassed)
                {
                    found = true;
                }
            }

            r++;
        }


        // Each loop exits the moment found becomes true, so cell still refers to the matching cell
        // here; when nothing matched, the ghost falls back to the player's position.
        Coord = found ? cell.GridIndex.Clone() : start;

        FadeFlagGhost(true);

        // The ghost sits one unit along -Z from the cell's world position; Move tweens to the same
        // offset, so snapped and tweened positions agree.
        FlagGhost.position = Grid.instance.GridToWorld(Coord) + Vector3.back;
    }

    /// <summary>
    /// Undoes Enable: clears the shadow, fades the ghost out and turns the cell overlays back on,
    /// leaving Coord as it was.
    /// </summary>
    void Disable()
    {
        Active = false;
        RectTransform board = Grid.instance.Background.Find("Flag Shadow").GetComponent<RectTransform>();
        LeanTween.color(board, Color.clear, 0.2f);

        FadeFlagGhost(false);

        foreach (BlockOverlay b in Grid.instance.ActiveCellOverlays)
        {
            b.TurnOn();
        }
    }

    /// <summary>
    /// Searches for the nearest eligible cell in direction d and moves the ghost there; if there is
    /// none, Coord is unchanged and no tween or sound plays.
    /// </summary>
    public void Move (Sweeper.Directions d)
    {
        GridCell nextCell = null;
        // check holds the start position that all offsets are measured from, while Coord is
        // changed only once a target is found.
        Sweeper.Coord check = Coord.Clone();
        bool moved = false;
        int h = 0, v = 0;
        int gridW = Grid.instance.Width;
        int gridH = Grid.instance.Height;

        // In every case h is the sideways offset and v the step along d. The outer loop raises h
        // while either sideways row or column is still on the board, and the inner loop walks v
        // from 1 to the board edge, so a smaller sideways offset always wins over a nearer step.
        // At equal h the left and right cases try the Y - h row first, and the up and down cases
        // try the X + h column first.
        switch (d)
        {
            case Sweeper.Directions.Right:
                
                // Example: ghost at (2, 3) on a grid 6 wide. h = 0 tries (3,3), (4,3), (5,3); if
                // all are special or passed, h = 1 tries (3,2), (3,4), (4,2), (4,4), (5,2), (5,4),
                // and so on.
                for (; !moved && (check.Y + h < gridH || check.Y - h >= 0); h++)
                {
                    v = 0;
                    // Stops once X + v reaches the last column, so a ghost already on the right
                    // edge cannot move right.
                    while (check.X + v < gridW - 1 && !moved)
                    {
                        v++;

                        if (check.Y - h >= 0)
                        {
                            nextCell = Grid.instance.GetCell(check.X + v, check.Y - h);

                            if (!nextCell.IsSpecial() && !nextCell.PlayerPassed)
                            {
                                Coord.X += v;
                                Coord.Y -= h;
                                moved = true;
                            }
                        }

                        if (!moved && h > 0)
                        {
                            if (check.Y + h < gridH)
                            {
                                nextCell = Grid.instance.GetCell(check.X + v, check.Y + h);

                                if (!nextCell.IsSpecial() && !nextCell.PlayerPassed)
                                {
                                    Coord.X += v;
                                    Coord.Y += h;
                                    moved = true;
                                }
                            }
                        }
                    }
                }
                break;


            case Sweeper.Directions.Left:
                
                for (; !moved && (check.Y + h < gridH || check.Y - h >= 0); h++)
                {
                    v = 0;
                    // Mirror of the right case: v grows until X - v reaches column 0.
                    while (check.X - v > 0 && !moved)
                    {
                        v++;

                        if (check.Y - h >= 0)
                        {
                            nextCell = Grid.instance.GetCell(check.X - v, check.Y - h);

                            if (!nextCell.IsSpecial() && !nextCell.PlayerPassed)
                            {
                                Coord.X -= v;
                                Coord.Y -= h;
                                moved = true;
                            }
                        }

                        if (!moved && h > 0)
                        {
                            if (check.Y + h < gridH)
                            {
                                nextCell = Grid.instance.GetCell(check.X - v, check.Y + h);

                                if (!nextCell.IsSpecial() && !nextCell.PlayerPassed)
                                {
                                    Coord.X -= v;
                                    Coord.Y += h;
                                    moved = true;
                                }
                            }
                        }
                    }
                }
                break;


            case Sweeper.Directions.Down:
                
                // Vertical moves swap the roles: h shifts the column and v walks the rows, so the
                // ghost prefers to stay in its column.
                for (; !moved && (check.X + h < gridW || check.X - h >= 0); h++)
                {
                    v = 0;
                    // Walks down until Y - v reaches row 0.
                    while (check.Y - v > 0 && !moved)
                    {
                        v++;

                        if (check.X + h < gridW)
                        {
                            nextCell = Grid.instance.GetCell(check.X + h, check.Y - v);

                            if (!nextCell.IsSpecial() && !nextCell.PlayerPassed)
                            {
                                Coord.X += h;
                                Coord.Y -= v;
                                moved = true;
                            }
                        }

                        if (!moved && h > 0)
                        {
                            if (check.X - h >= 0)
                            {
                                nextCell = Grid.instance.GetCell(check.X - h, check.Y - v);

                                if (!nextCell.IsSpecial() && !nextCell.PlayerPassed)
                                {
                                    Coord.X -= h;
                                    Coord.Y -= v;
                                    moved = true;
                                }
                            }
                        }
                    }
                }
                break;
            

            case Sweeper.Directions.Up:
                
                for (; !moved && (check.X + h < gridW || check.X - h >= 0); h++)
                {
                    v = 0;
                    // Walks up until Y + v reaches the last row.
                    while (check.Y + v < gridH - 1 && !moved)
                    {
                        v++;

                        if (check.X + h < gridW)
                        {
                            nextCell = Grid.instance.GetCell(check.X + h, check.Y + v);

                            if (!nextCell.IsSpecial() && !nextCell.PlayerPassed)
                            {
                                Coord.X += h;
                                Coord.Y += v;
                                moved = true;
                            }
                        }

                        if (!moved && h > 0)
                        {
                            if (check.X - h >= 0)
                            {
                                nextCell = Grid.instance.GetCell(check.X - h, check.Y + v);

                                if (!nextCell.IsSpecial() && !nextCell.PlayerPassed)
                                {
                                    Coord.X -= h;
                                    Coord.Y += v;
                                    moved = true;
                                }
                            }
                        }
                    }
                }
                break;
        }


        // Feedback happens only on an actual move: a 0.12-second ease-out tween to the new cell
        // plus the generic button sound.
        if (moved)
        {
            LeanTween.move(FlagGhost.gameObject, Grid.instance.GridToWorld(Coord) + Vector3.back, 0.120f).setEaseOutQuint();
            SoundEffectsPlayer.Instance.Play("sfx-botao-generico", false, false, 0.9f,1.1f);
        }
    }

    /// <summary>
    /// Flips the flag on the cell at Coord, the cell the ghost was last placed on.
    /// </summary>
    public void ToggleFlag()
    {
        GridCell cell = Grid.instance.GetCell(Coord.X, Coord.Y);
        cell.ToggleFlag();
    }


    /// <summary>
    /// Fades every sprite under the ghost to white or to Sweeper.Colors.whiteClear over 0.2
    /// seconds. Each sprite's running tweens are cancelled first, so a quick toggle cannot leave an
    /// older fade finishing after the new one.
    /// </summary>
    void FadeFlagGhost(bool fadeIn)
    {
        SpriteRenderer[] instances = FlagGhost.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer r in instances)
        {
            LeanTween.cancel(r.gameObject);
            LeanTween.color(r.gameObject, fadeIn ? Color.white : Sweeper.Colors.whiteClear, 0.2f);
        }
    }
}

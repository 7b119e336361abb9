using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class FlagTests
{
	public FlagTests(GameFixture game)
	{
	}

	[Fact]
	public void HoldingATilePlacesItsFlagAndHoldingAgainRemovesIt()
	{
		// as after a new start, whatever a flag tutorial played before has set: the counter is in view
		GameManager.Instance.CurrentProgression.EnableFlag = JsonUtility.FromJson<Progression>(Resources.Load<TextAsset>("Progression").text).EnableFlag;
		Grid grid = Play.Level("B", 2);
		// A zero anchored position means the flag counter is in view.
		Assert.Equal(Vector3.zero, ((SceneLevel)GameScene.Instance).FlagCount.anchoredPosition3D);
		int flags = grid.FlagCount;
		GridCell cell = grid.PossibleCellOptions[0];

		Play.Hold(cell);
		Assert.True(cell.IsFlagged);
		Assert.NotNull(cell.ThisFlag);
		Assert.Equal(flags - 1, grid.FlagCount);
		// "D2" pads to two digits, e.g. 7 shows as "07".
		Assert.Equal((flags - 1).ToString("D2"), grid.FlagCountText.text);
		// Holding places a flag without moving the walker off Start.
		Assert.Equal(Sweeper.Types.Start, Play.Walker().Type);

		Play.Hold(cell);
		Assert.False(cell.IsFlagged);
		Assert.Equal(flags, grid.FlagCount);
	}

	/// <summary>
	/// No flag goes on Start or End; no more flags than the count; the flag on the red tile stepped on
	/// comes back, and the death costs one (the red tile is known); a death with every flag placed
	/// takes back the one on a blue tile.
	/// </summary>
	[Fact]
	public void FlagsAreLimitedByTheirCountAndADeathWithAllPlacedTakesOneBack()
	{
		Grid grid = Play.Level("S", 1);
		var route = Play.Solve(grid);
		// Holding Start or End must place no flag.
		Play.Hold(Play.Walker());
		Play.Hold(grid.GetAllCellsOfType(Sweeper.Types.End)[0]);
		Assert.Empty(Flagged(grid));

		int flags = grid.FlagCount;
		GridCell next = Play.ToRed(grid, route);
		// next comes first so it is surely flagged before the flags run out; the blue tile comes
		// last and finds none left.
		var reds = grid.GetAllCellsOfType(Sweeper.Types.Red).Where(c => c != next).Prepend(next).ToList();
		GridCell blue = grid.GetAllCellsOfType(Sweeper.Types.Blue).First(c => !route.Contains(c.GridIndex));
		foreach (GridCell cell in reds.Append(blue))
			Play.Hold(cell);
		Assert.Equal(0, grid.FlagCount);
		Assert.False(blue.IsFlagged);
		Assert.Equal(flags, Flagged(grid).Count());

		// The flag on next comes back and the death costs one, so the counter stays at zero.
		Play.Die(grid, route);
		Assert.False(next.IsFlagged);
		Assert.Equal("00", grid.FlagCountText.text);

		next = Play.ToRed(grid, route);
		// Frees one flag, either the one on next or any placed flag, so that the blue tile can
		// take it.
		Play.Hold(next.IsFlagged ? next : Flagged(grid).First());
		Play.Hold(blue);
		Assert.Equal(0, grid.FlagCount);

		// Every flag is placed, so this death takes back the one on the blue tile.
		Play.Die(grid, route);
		Assert.False(blue.IsFlagged);
		Assert.Equal(0, grid.FlagCount);
	}

	static System.Collections.Generic.IEnumerable<GridCell> Flagged(Grid grid)
	{
		// Index i maps to column i % Width and row i / Width; with Width 5, i = 7 gives (2, 1).
		return Enumerable.Range(0, grid.Width * grid.Height).Select(i => grid.GetCell(i % grid.Width, i / grid.Width)).Where(c => c.IsFlagged);
	}

	[Fact]
	public void FlagModeMovesItsGhostOverFreeTilesAndTogglesTheirFlags()
	{
		Grid grid = Play.Level("A", 2);
		FlagMode mode = FlagMode.Instance;
		Sweeper.Coord walker = Play.Walker().GridIndex;

		mode.Toggle();
		Engine.Run(Play.SETTLE);
		Assert.True(mode.Active);
		Assert.True(Free(grid, mode.Coord));
		// The largest of the two offsets is 1, so the ghost starts on a tile next to the walker,
		// diagonals included.
		Assert.Equal(1, System.Math.Max(System.Math.Abs(mode.Coord.X - walker.X), System.Math.Abs(mode.Coord.Y - walker.Y)));
		Assert.All(grid.ActiveCellOverlays, o => Assert.False(o.GetComponent<SpriteRenderer>().enabled));

		Sweeper.Coord from = mode.Coord.Clone();
		// Moves toward the wider side of the board so there is room to move.
		Sweeper.Directions dir = from.X < grid.Width / 2 ? Sweeper.Directions.Right : Sweeper.Directions.Left;
		mode.Move(dir);
		Engine.Run(Play.SETTLE);
		Assert.True(Free(grid, mode.Coord));
		Assert.True(dir == Sweeper.Directions.Right ? mode.Coord.X > from.X : mode.Coord.X < from.X);
		// Compared as Vector2 so that depth is ignored.
		Assert.Equal((Vector2)grid.GridToWorld(mode.Coord), (Vector2)mode.FlagGhost.position);

		GridCell cell = grid.GetCell(mode.Coord.X, mode.Coord.Y);
		mode.ToggleFlag();
		Assert.True(cell.IsFlagged);
		mode.ToggleFlag();
		Assert.False(cell.IsFlagged);

		mode.Toggle();
		Engine.Run(Play.SETTLE);
		Assert.False(mode.Active);
		Assert.All(grid.ActiveCellOverlays, o => Assert.True(o.GetComponent<SpriteRenderer>().enabled));

		// on and off again within one frame
		mode.Toggle();
		mode.Toggle();
		Engine.Run(Play.SETTLE);
		Assert.All(grid.ActiveCellOverlays, o => Assert.True(o.GetComponent<SpriteRenderer>().enabled));
	}

	static bool Free(Grid grid, Sweeper.Coord at)
	{
		GridCell cell = grid.GetCell(at.X, at.Y);
		// A coordinate with no cell is never free.
		return cell != null && !cell.IsSpecial() && !cell.PlayerPassed;
	}
}

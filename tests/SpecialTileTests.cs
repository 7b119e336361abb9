using System;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class SpecialTileTests
{
	public SpecialTileTests(GameFixture game)
	{
	}

	static GridCell[,] Table(Grid grid)
	{
		var table = new GridCell[grid.Width, grid.Height];
		for (int x = 0; x < grid.Width; x++)
			for (int y = 0; y < grid.Height; y++)
				table[x, y] = grid.GetCell(x, y);
		return table;
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True(Mathf.Abs(expected.x - actual.x) < 0.01f && Mathf.Abs(expected.y - actual.y) < 0.01f, expected + " != " + actual);
	}

	/// <summary>
	/// The route is walked until its next tap steps on the special tile. Throw carries the walker two
	/// tiles on; the board tiles move the tiles as Sweeper.ShiftArray does, or swap two lines, and the
	/// walker stays where it was. The tile now under the walker takes effect and the route goes on to End.
	/// </summary>
	[Theory]
	[InlineData(Sweeper.Types.Throw, "C", 5)]
	[InlineData(Sweeper.Types.MoveLine, "C", 3)]
	[InlineData(Sweeper.Types.MoveBoard, "C", 9)]
	[InlineData(Sweeper.Types.Swap, "C", 9)]
	public void ASpecialTileMovesTheWalkerOrTheTilesAndTheNewTileTakesEffect(Sweeper.Types type, string island, int level)
	{
		Grid grid = Play.Level(island, level);
		var route = Play.RouteTo(grid, Play.Solve(grid), type);
		Sweeper.Coord at = route[0];
		GridCell special = grid.GetCell(at.X, at.Y);
		Sweeper.Directions dir = special.Direction;
		bool vertical = Sweeper.IsVertical(dir);
		int dx = dir == Sweeper.Directions.Right ? 1 : dir == Sweeper.Directions.Left ? -1 : 0;
		int dy = dir == Sweeper.Directions.Up ? 1 : dir == Sweeper.Directions.Down ? -1 : 0;
		GridCell[,] table = Table(grid), expected = Table(grid);
		if (type == Sweeper.Types.Throw)
			at = new Sweeper.Coord(at.X + 2 * dx, at.Y + 2 * dy);
		if (type == Sweeper.Types.MoveLine)
			Sweeper.ShiftArray(expected, dir, at);
		for (int i = 0; type == Sweeper.Types.MoveBoard && i < (vertical ? grid.Width : grid.Height); i++)
			Sweeper.ShiftArray(expected, dir, new Sweeper.Coord(i, i));
		for (int i = 0; type == Sweeper.Types.Swap && i < (vertical ? grid.Width : grid.Height) && grid.GetCell(at.X + dx, at.Y + dy) != null; i++)
		{
			int x = vertical ? i : at.X, y = vertical ? at.Y : i;
			expected[x, y] = table[x + dx, y + dy];
			expected[x + dx, y + dy] = table[x, y];
		}

		Play.Tap(special);

		for (int x = 0; x < grid.Width; x++)
			for (int y = 0; y < grid.Height; y++)
			{
				Assert.Same(expected[x, y], grid.GetCell(x, y));
				Assert.Equal(new Sweeper.Coord(x, y), grid.GetCell(x, y).GridIndex);
			}
		GridCell under = grid.GetCell(at.X, at.Y);
		Assert.Same(under, Play.Walker());
		Assert.True(special.PlayerPassed && under.PlayerPassed);
		Near(under.transform.position, Grid.PlayerObject.transform.position);
		PlayingTests.AssertCounts(grid);

		Play.Route(grid, route.Skip(1));
		Assert.True(Engine.RunUntil(() => EndLevelMenu.Instance.AnimDone));
		Assert.Equal(3, grid.GetLives());
	}

	[Fact]
	public void APortalCarriesTheWalkerToItsExitWhichThenTakesEffect()
	{
		Grid grid = Play.Level("A", 2);
		GridCell entrance = grid.PossibleCellOptions.First(c => c.Type == Sweeper.Types.Blue);
		GridCell exit = grid.GetAllCellsOfType(Sweeper.Types.Blue).First(c => !grid.PossibleCellOptions.Contains(c));
		Portal(entrance, BlockPortal.Type.Entrance, exit);
		Portal(exit, BlockPortal.Type.Exit, entrance);

		Play.Tap(entrance);
		Engine.Run(Play.SETTLE);

		Assert.Same(exit, Play.Walker());
		Assert.True(entrance.PlayerPassed && exit.PlayerPassed);
		Near(exit.transform.position, Grid.PlayerObject.transform.position);
		Assert.NotEmpty(grid.PossibleCellOptions);
		Assert.All(grid.PossibleCellOptions, c => Assert.Equal(1, Math.Abs(c.GridIndex.X - exit.GridIndex.X) + Math.Abs(c.GridIndex.Y - exit.GridIndex.Y)));
	}

	/// <summary>
	/// A portal tile with the pair's place as its target, as a designed board in a scene would hold it:
	/// nothing in the game builds a portal.
	/// </summary>
	static void Portal(GridCell cell, BlockPortal.Type type, GridCell pair)
	{
		cell.ReplaceBlock(Sweeper.Types.Portal, false);
		cell.IsEntry = type == BlockPortal.Type.Entrance;
		var portal = cell.GetComponentInChildren<BlockPortal>();
		portal.CellType = type;
		portal.TargetPosition = new Vector2(pair.GridIndex.X, pair.GridIndex.Y);
		cell.ApplyVariables();
	}

	/// <summary>
	/// A death after a tile moved the board puts every tile back in its place, the walker on Start.
	/// </summary>
	[Fact]
	public void ADeathAfterTheTilesMovedPutsThemBack()
	{
		Grid grid = Play.Level("C", 9, 3);
		GridCell[,] origin = Table(grid);
		var route = Play.RouteTo(grid, Play.Solve(grid), Sweeper.Types.MoveBoard);
		Play.Tap(grid.GetCell(route[0].X, route[0].Y));
		Assert.NotSame(origin[route[0].X, route[0].Y], grid.GetCell(route[0].X, route[0].Y));

		Play.Die(grid, route.Skip(1).ToList());

		for (int x = 0; x < grid.Width; x++)
			for (int y = 0; y < grid.Height; y++)
			{
				Assert.Same(origin[x, y], grid.GetCell(x, y));
				Assert.Equal(new Sweeper.Coord(x, y), grid.GetCell(x, y).GridIndex);
				Near(grid.GridToWorld(new Sweeper.Coord(x, y)), grid.GetCell(x, y).transform.position);
			}
		Assert.Equal(Sweeper.Types.Start, Play.Walker().Type);
	}
}

/*
 * Tests the random board generator. The first test checks that a level scene's Grid builds the
 * board GridGeneration made and sets the walker on Start, including under several fixed seeds. The
 * second runs every level of the progression under 20 seeds and checks the tile counts, the
 * positions and that BoardSolver finds a route in the level's move count.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class LevelGenerationTests
{
	public LevelGenerationTests(GameFixture game)
	{
	}

	[Fact]
	public void ALevelSceneGeneratesItsBoardAndTheGridBuildsIt()
	{
		Grid grid = Play.Level("A", 3);
		Level level = GameManager.Instance.GetCurrentLevel();

		Assert.Equal(level.Width, grid.Width);
		Assert.Equal(level.Height, grid.Height);
		// The Grid keeps the generator's own array, not a copy with equal values.
		Assert.Same(GridGeneration.instance.Grid, grid.Board);
		for (int x = 0; x < grid.Width; x++)
			for (int y = 0; y < grid.Height; y++)
				Assert.Equal(grid.Board[x, y].Type, grid.GetCell(x, y).Type);
		Assert.Equal(Sweeper.Types.Start, Play.Walker().Type);
		// A non-null route means the board can be solved in level.Moves taps.
		Assert.NotNull(new BoardSolver(grid.Board).Route(level.Moves, true));

		// the claw sets the walker down on Start once the tiles have dropped
		foreach (int seed in new[] { 7034, 7062, 7100, 7200 })
		{
			// The third argument seeds the generation, so each of these boards can be reproduced.
			Play.Level("C", 7, seed);
			Assert.Equal(Sweeper.Types.Start, Play.Walker().Type);
		}
	}

	/// <summary>
	/// Every level of the progression data, with many seeds: one Start and one End, the level's quotas
	/// of special tiles, no portal, count tiles as the level allows, a red tile, and a route of exactly
	/// Moves taps that uses every special tile.
	/// </summary>
	[Fact]
	public void EveryLevelOfTheProgressionGivesABoardThatFollowsItsRules()
	{
		// A separate generator on its own object is used so that no level scene is needed. It is
		// destroyed at the end.
		var generation = new GameObject("Generation Check").AddComponent<GridGeneration>();
		foreach (Island island in GameManager.Instance.CurrentProgression.Islands)
		{
			foreach (Level level in island.Levels)
			{
				for (int seed = 0; seed < 20; seed++)
				{
					// Seeding before each run makes a failing case repeatable, and where names the
					// level and the seed in the failure message.
					UnityEngine.Random.InitState(seed);
					generation.Width = level.Width;
					generation.Height = level.Height;
					generation.Moves = level.Moves;
					generation.BlockRadials = level.BlockRadials;
					generation.ForceRadial = level.ForceRadial;
					generation.QtThrow = level.Throw;
					generation.QtMoveLine = level.MoveLine;
					generation.QtMoveBoard = level.MoveBoard;
					generation.QtSwap = level.Swap;
					bool done = false;
					// done is checked right after GenerateRandom, so the success callback must
					// have run before GenerateRandom returns.
					generation.SetSuccess(() => done = true);
					generation.GenerateRandom();
					Assert.True(done);

					// Cast flattens the two-dimensional grid into a single list of cells.
					var types = generation.Grid.Cast<GridGeneration.Cell>().Select(c => c.Type).ToList();
					string where = island.Id + "-" + level.Index + " seed " + seed;
					Assert.True(1 == types.Count(t => t == Sweeper.Types.Start), where);
					Assert.True(1 == types.Count(t => t == Sweeper.Types.End), where);
					Assert.True(level.Throw == types.Count(t => t == Sweeper.Types.Throw), where);
					Assert.True(level.MoveLine == types.Count(t => t == Sweeper.Types.MoveLine), where);
					Assert.True(level.MoveBoard == types.Count(t => t == Sweeper.Types.MoveBoard), where);
					Assert.True(level.Swap == types.Count(t => t == Sweeper.Types.Swap), where);
					Assert.DoesNotContain(Sweeper.Types.Portal, types);
					Assert.Contains(Sweeper.Types.Red, types);
					if (level.BlockRadials)
						Assert.DoesNotContain(Sweeper.Types.Count, types);
					if (level.ForceRadial)
						Assert.Contains(Sweeper.Types.Count, types);
					for (int x = 0; x < level.Width; x++)
						for (int y = 0; y < level.Height; y++)
							Assert.Equal(new Vector2(x, y), generation.Grid[x, y].Position);
					Assert.True(new BoardSolver(generation.Grid).Route(level.Moves, true) != null, where);
				}
			}
		}
		Object.Destroy(generation.gameObject);
	}
}

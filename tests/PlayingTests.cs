/*
 * Tests for play on a level: tapping a route to End, the red-tile numbers on rows, columns and
 * count tiles, the lives lost on red tiles, and the retry screen. Further tests cover a win that
 * opens the special island, and GameManager's score keeping and next-level lookup. Play.Solve
 * gives a route, Play.Route walks it, and Play.Die walks until a red tile.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class PlayingTests
{
	public PlayingTests(GameFixture game)
	{
	}

	[Fact]
	public void TapsWalkTheRouteToEndAndWinTheLevel()
	{
		Grid grid = Play.Level("A", 2);
		// Clearing both scores means any value read afterwards comes from this win.
		PlayerPrefs.DeleteKey(PlayerPrefsKeys.GetLevelScoreKey("A", 2));
		PlayerPrefs.DeleteKey(PlayerPrefsKeys.GetLevelScoreKey("A", 3));
		var route = Play.Solve(grid);

		// A blue tile that is not among the possible cells is ignored, so the walker stays on
		// Start.
		Play.Tap(grid.GetAllCellsOfType(Sweeper.Types.Blue).First(c => !grid.PossibleCellOptions.Contains(c)));
		Assert.Equal(Sweeper.Types.Start, Play.Walker().Type);
		Play.Tap(grid.GetCell(route[0].X, route[0].Y));
		Assert.Equal(route[0], Play.Walker().GridIndex);

		Play.Route(grid, route.Skip(1));
		Engine.Run(6f);

		Assert.True(grid.GameOver);
		Assert.Equal(3, PlayerPrefs.GetInt(PlayerPrefsKeys.GetLevelScoreKey("A", 2)));
		// The default of -1 tells a missing key apart from the 0 that unlocks A-3.
		Assert.Equal(0, PlayerPrefs.GetInt(PlayerPrefsKeys.GetLevelScoreKey("A", 3), -1));
		Assert.True(EndLevelMenu.Instance.NextBtsGroup.activeSelf);
	}

	[Fact]
	public void LampsAndCountTilesShowTheRedTilesOfTheirLineAndAround()
	{
		Grid grid = Play.Level("C", 3);
		Assert.NotEmpty(grid.GetAllCellsOfType(Sweeper.Types.Count));
		AssertCounts(grid);
	}

	/// <summary>
	/// Each column and row label must show its number of red tiles. GetCell returning null outside
	/// the board counts as not red, which covers count tiles on the edge.
	/// </summary>
	internal static void AssertCounts(Grid grid)
	{
		bool Red(int x, int y) => grid.GetCell(x, y) != null && grid.GetCell(x, y).Type == Sweeper.Types.Red;
		for (int x = 0; x < grid.Width; x++)
			Assert.Equal(Enumerable.Range(0, grid.Height).Count(y => Red(x, y)).ToString(), grid.ColumnNumbers[x].Txt.text);
		for (int y = 0; y < grid.Height; y++)
			Assert.Equal(Enumerable.Range(0, grid.Width).Count(x => Red(x, y)).ToString(), grid.RowNumbers[y].Txt.text);
		foreach (GridCell count in grid.GetAllCellsOfType(Sweeper.Types.Count))
		{
			int x = count.GridIndex.X, y = count.GridIndex.Y;
			// Index i runs from 0 to 8 over a 3×3 block, with dx = i%3-1 and dy = i/3-1. For
			// example i=0 is (-1,-1) and i=8 is (+1,+1), while i=4 is the tile itself and is
			// skipped.
			int around = Enumerable.Range(0, 9).Count(i => i != 4 && Red(x + i % 3 - 1, y + i / 3 - 1));
			Assert.Equal(around.ToString(), count.GetComponentInChildren<BlockCount>().Txt.text);
		}
	}

	[Fact]
	public void ARedTileCostsALifeAndTheBoardRestartsWithTheDeathTileShown()
	{
		Grid grid = Play.Level("A", 2);
		// The third star's height is recorded before the death, because the death lowers it by
		// 175.
		RectTransform star = LevelStars.Instance.Stars[2];
		float starY = star.anchoredPosition3D.y;

		GridCell red = Play.Die(grid, Play.Solve(grid));

		Assert.Equal(2, grid.GetLives());
		Assert.Equal(starY - 175, star.anchoredPosition3D.y, 3);
		Assert.Equal(Sweeper.Types.Start, Play.Walker().Type);
		Assert.True(red.PlayerPassed);
		Assert.False(red.IsCovered);
		Assert.NotNull(red.ThisMarker);
		Assert.DoesNotContain(red, grid.PossibleCellOptions);
		foreach (GridCell cell in grid.GetAllCellsOfType(Sweeper.Types.Blue).Concat(grid.GetAllCellsOfType(Sweeper.Types.Red)))
			Assert.True(cell == red || cell.IsCovered && !cell.PlayerPassed);

		// a tile that fades out and at once in again stays shown
		GridCell blue = grid.GetAllCellsOfType(Sweeper.Types.Blue)[0];
		// The tile hides, then shows again at once, and after settling its Base must still be
		// active.
		blue.Show(false);
		blue.Hide(true);
		blue.Show(true);
		Engine.Run(Play.SETTLE);
		Assert.True(blue.GetComponentInChildren<Block>(true).Base.gameObject.activeSelf);
	}

	[Fact]
	public void LosingTheLastLifeShowsTheRetryScreen()
	{
		string key = PlayerPrefsKeys.GetLevelScoreKey("S", 1);
		// A score of 0 makes S-1 open without earning anything.
		PlayerPrefs.SetInt(key, 0);
		Grid grid = Play.Level("S", 1);
		var route = Play.Solve(grid);

		GridCell first = Play.Die(grid, route);
		// After two deaths the level goes on, and the first death tile stays shown.
		Play.Die(grid, route);
		Assert.False(grid.GameOver);
		Assert.True(first.PlayerPassed && !first.IsCovered);
		Play.Die(grid, route);

		Assert.True(grid.GameOver);
		Assert.Equal(0, grid.GetLives());
		Assert.True(Engine.RunUntil(() => EndLevelMenu.Instance.Active));
		Assert.True(EndLevelMenu.Instance.RetryBtsGroup.activeSelf);
		Assert.False(EndLevelMenu.Instance.NextBtsGroup.activeSelf);
		// A lost level leaves the saved score at 0.
		Assert.Equal(0, PlayerPrefs.GetInt(key));
	}

	[Fact]
	public void AWinThatOpensTheSpecialIslandShowsTheSpecialEndScreen()
	{
		// B-8 is open with a score of 0. S-1 has no score and the special island starts locked.
		int[] stars = { 3, 3, 3, 3, 3, 2, 0, 0, -1, -1 };
		for (int i = 0; i < stars.Length; i++)
			PlayerPrefs.SetInt(PlayerPrefsKeys.GetLevelScoreKey("B", i + 1), stars[i]);
		PlayerPrefs.DeleteKey(PlayerPrefsKeys.GetLevelScoreKey("S", 1));
		Island special = GameManager.Instance.GetIslandById("S").Island;
		Assert.False(special.GetUnlocked());

		Grid grid = Play.Win("B", 8);

		Assert.True(special.GetUnlocked());
		Assert.True(EndLevelMenu.Instance.SpecialBtsGroup.activeSelf);
		Assert.False(EndLevelMenu.Instance.NextBtsGroup.activeSelf);

		// going on and winning the next level skips the map's opening show: the island's first level is open all the same
		Play.Button(EndLevelMenu.Instance, "Next");
		grid = Play.Started(2, grid);
		Play.Route(grid, Play.Solve(grid));
		Assert.True(Engine.RunUntil(() => EndLevelMenu.Instance.AnimDone && EndLevelMenu.Instance.NextBtsGroup.activeSelf));
		Play.Button(EndLevelMenu.Instance, "Exit");
		LevelMapScene.Entered(null);
		Assert.Equal(ButtonLevel.States.Unlocked, ButtonLevel.GetButton("S", 1).State);
	}

	[Fact]
	public void AWinKeepsTheBestScoreAndUnlocksTheNextLevel()
	{
		GameManager game = GameManager.Instance;
		// The current level is set directly, so GameManager is tested without loading a scene.
		game.CurrentIslandId = "A";
		game.CurrentLevelIndex = 3;
		string key = PlayerPrefsKeys.GetLevelScoreKey("A", 3), next = PlayerPrefsKeys.GetLevelScoreKey("A", 4);

		// From -1, Won(1) stores 1. Won(3) and then Won(2) leave 3, so only a higher score
		// replaces the one saved.
		PlayerPrefs.SetInt(key, -1);
		game.Won(1);
		Assert.Equal(1, PlayerPrefs.GetInt(key));
		game.Won(3);
		game.Won(2);
		Assert.Equal(3, PlayerPrefs.GetInt(key));

		// An existing score of 2 is left alone, while -1 is raised to 0.
		PlayerPrefs.SetInt(next, 2);
		game.UnlockNextLevel();
		Assert.Equal(2, PlayerPrefs.GetInt(next));
		PlayerPrefs.SetInt(next, -1);
		game.UnlockNextLevel();
		Assert.Equal(0, PlayerPrefs.GetInt(next));
	}

	[Fact]
	public void TheNextLevelFollowsOnItsIslandThenOnTheNextNormalIsland()
	{
		GameManager game = GameManager.Instance;
		Level level;
		Island island;
		game.CurrentIslandId = "A";
		game.CurrentLevelIndex = 3;
		Assert.True(game.TryGetNextLevelAndItsIsland(out level, out island));
		Assert.Equal(("A", 4), (island.Id, level.Index));
		Assert.Same(level, game.GetNextLevel());

		// After level 10 of A, the next level is B-1.
		game.CurrentLevelIndex = 10;
		Assert.True(game.TryGetNextLevelAndItsIsland(out level, out island));
		Assert.Equal(("B", 1), (island.Id, level.Index));
		game.GoToNextLevel();
		Assert.Equal(("B", 1), (game.CurrentIslandId, game.CurrentLevelIndex));

		// after the last normal island comes a special one, which is not entered by Next
		string special = PlayerPrefsKeys.GetLevelScoreKey("S", 1);
		// With S-1's key deleted, nothing after C-10 counts as next. GoToNextLevel and
		// UnlockNextLevel change neither the current level nor the key.
		PlayerPrefs.DeleteKey(special);
		game.CurrentIslandId = "C";
		game.CurrentLevelIndex = 10;
		Assert.False(game.TryGetNextLevelAndItsIsland(out level, out island));
		Assert.Null(game.GetNextLevel());
		game.GoToNextLevel();
		game.UnlockNextLevel();
		Assert.Equal(("C", 10), (game.CurrentIslandId, game.CurrentLevelIndex));
		Assert.False(PlayerPrefs.HasKey(special));

		// The special island's level 5 has no next level either.
		game.CurrentIslandId = "S";
		game.CurrentLevelIndex = 5;
		Assert.Null(game.GetNextLevel());
	}
}

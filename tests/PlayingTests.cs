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
		PlayerPrefs.DeleteKey(PlayerPrefsKeys.GetLevelScoreKey("A", 2));
		PlayerPrefs.DeleteKey(PlayerPrefsKeys.GetLevelScoreKey("A", 3));
		var route = new BoardSolver(grid.Board).Route(GameManager.Instance.GetCurrentLevel().Moves, true);

		Play.Tap(grid.GetCell(route[0].X, route[0].Y));
		Assert.Equal(route[0], Play.Walker().GridIndex);

		Play.Route(grid, route.Skip(1));
		Engine.Run(6f);

		Assert.True(grid.GameOver);
		Assert.Equal(3, PlayerPrefs.GetInt(PlayerPrefsKeys.GetLevelScoreKey("A", 2)));
		Assert.Equal(0, PlayerPrefs.GetInt(PlayerPrefsKeys.GetLevelScoreKey("A", 3), -1));
		Assert.True(EndLevelMenu.Instance.NextBtsGroup.activeSelf);
	}
}

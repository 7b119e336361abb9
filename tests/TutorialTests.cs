using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("Game")]
public class TutorialTests
{
	public TutorialTests(GameFixture game)
	{
	}

	static SceneLevel Scene => (SceneLevel)MonoBehaviourSingleton<GameScene>.Instance;
	static TutorialDynamic Window => GameManager.Instance.Dynamic;
	static bool Open => Window.TutorialMessageObj.activeSelf;
	static string Hint => Window.TutorialMessageObj.transform.Find("Hint").GetComponent<Text>().text;

	static bool Ready(Grid grid)
	{
		return grid == Grid.instance && !grid.PlayerDied && Grid.PlayerObject != null && grid.PossibleCellOptions.Count > 0;
	}

	/// <summary>
	/// The shortest route to End that uses every special tile.
	/// </summary>
	static List<Sweeper.Coord> Solve(Grid grid)
	{
		for (int taps = 1; ; taps++)
		{
			var route = new BoardSolver(grid.Board).Route(taps, true);
			if (route != null)
				return route;
		}
	}

	/// <summary>
	/// Plays the step to End; gives the next step's board once its walker is on Start.
	/// </summary>
	static Grid PlayStep(Grid grid)
	{
		Play.Route(grid, Solve(grid));
		if (grid.LastTutorial)
		{
			Engine.Run(6f);
			return grid;
		}
		Assert.True(Engine.RunUntil(() => Grid.instance != grid && Ready(Grid.instance)));
		Engine.Run(Play.SETTLE);
		return Grid.instance;
	}

	/// <summary>
	/// Walks over blue tiles to the nearest red tile not stepped on yet that passes the test, and steps
	/// on it: true when a window opens after the death, false when the board restarts without one,
	/// null when there is no such tile.
	/// </summary>
	static bool? Die(Grid grid, Func<GridCell, bool> which = null)
	{
		var from = new Dictionary<GridCell, GridCell> { [Play.Walker()] = null };
		var queue = new Queue<GridCell>(from.Keys);
		while (queue.Count > 0)
		{
			GridCell cell = queue.Dequeue();
			for (int d = 0; d < 4; d++)
			{
				GridCell next = grid.GetCell(cell.GridIndex.X + (d - 1) % 2, cell.GridIndex.Y + (d - 2) % 2);
				if (next == null || next.PlayerPassed || !from.TryAdd(next, cell))
					continue;
				if (next.Type == Sweeper.Types.Blue)
					queue.Enqueue(next);
				if (next.Type != Sweeper.Types.Red || (which != null && !which(next)))
					continue;
				var path = new List<GridCell>();
				for (GridCell c = next; c != Play.Walker(); c = from[c])
					path.Insert(0, c);
				path.ForEach(Play.Tap);
				Assert.True(grid.PlayerDied);
				Assert.True(Engine.RunUntil(() => Open || Ready(grid)));
				Engine.Run(0.5f);
				return Open;
			}
		}
		return null;
	}

	/// <summary>
	/// Presses the window's button as the event system would.
	/// </summary>
	static void Press()
	{
		Window.TutorialMessageObj.GetComponentInChildren<Button>().onClick.Invoke();
		Engine.Run(0.5f);
	}

	static void Close()
	{
		Press();
		if (Open)
			Press();
		Assert.False(Open);
	}

	static void CloseAndRestart(Grid grid)
	{
		Close();
		Assert.False(Window.Active);
		Assert.True(Engine.RunUntil(() => Ready(grid)));
		Assert.Equal(Sweeper.Types.Start, Play.Walker().Type);
	}

	static void AssertEndMenu(Grid grid)
	{
		Assert.True(grid.GameOver);
		Assert.True(EndLevelMenu.Instance.Active);
		Assert.True(EndLevelMenu.Instance.NextBtsGroup.activeSelf);
	}

	[Fact]
	public void TheWalkAndReadingStepsPlayOneAfterAnotherToTheEndMenu()
	{
		PlayerPrefs.DeleteKey(PlayerPrefsKeys.GetLevelScoreKey("A", 2));
		Grid grid = Play.Level("A", 1);
		Assert.Equal(GameTexts.Shared.TUTORIAL_LEVEL, Scene.TxtMobileLevel.text);
		var walk = (TutorialWalk)Scene.TutorialObjs[0];
		float finger = walk.RootFinger.transform.localPosition.x;
		Play.Tap(grid.GetCell(1, 0));
		Assert.Equal(finger + grid.SpacingX, walk.RootFinger.transform.localPosition.x, 3);

		for (int step = 1; step < 4; step++)
		{
			Assert.Equal(step, Scene.CurrentTutorialStep);
			Assert.Same(Scene.TutorialObjs[step - 1].gameObject, grid.gameObject);
			grid = PlayStep(grid);
			Assert.False(Scene.TutorialObjs[step - 1].gameObject.activeSelf);
			Assert.Equal(Sweeper.Types.Start, Play.Walker().Type);
		}
		Assert.Equal(4, Scene.CurrentTutorialStep);
		// a later step's board counts its sweeps too
		int sweeps = PlayerPrefs.GetInt(PlayerPrefsKeys.SWEEP_COUNT);
		PlayStep(grid);
		Assert.True(PlayerPrefs.GetInt(PlayerPrefsKeys.SWEEP_COUNT) > sweeps);
		AssertEndMenu(grid);
		Assert.Equal(0, PlayerPrefs.GetInt(PlayerPrefsKeys.GetLevelScoreKey("A", 2), -1));
	}

	[Fact]
	public void TheSpecialStepsShowTheSpecialWindowAtTheFirstDeathAndPlayThrough()
	{
		Grid grid = Play.Level("A", 7);
		Assert.Equal(5, Scene.CurrentTutorialStep);
		Assert.True(Die(grid));
		Assert.Equal(GameTexts.Tutorial.SPECIAL, Hint);
		CloseAndRestart(grid);

		grid = PlayStep(PlayStep(grid));
		Assert.Equal(7, Scene.CurrentTutorialStep);
		PlayStep(grid);
		AssertEndMenu(grid);
	}

	[Fact]
	public void TheFlagStepGuidesTwoFlagsThenLetsTheWalkerGoOn()
	{
		Grid grid = Play.Level("B", 1);
		Assert.True(GameManager.Instance.FlagTutorial);
		Assert.True(Engine.RunUntil(() => Window.Active));
		Assert.Equal(GameTexts.Tutorial.FLAG_1, Hint);
		Play.Tap(grid.GetCell(0, 1));
		Play.Hold(grid.GetCell(1, 1));
		Assert.Equal(Sweeper.Types.Start, Play.Walker().Type);
		Assert.False(grid.GetCell(1, 1).IsFlagged);

		// the pointed tile is held at once, while the finger still rises to it
		Window.TutorialMessageObj.GetComponentInChildren<Button>().onClick.Invoke();
		Assert.Equal(GameTexts.Tutorial.FLAG_2, Hint);
		Assert.False(Window.TutorialMessageObj.GetComponentInChildren<Button>(true).gameObject.activeSelf);
		Play.Hold(grid.GetCell(1, 1));
		Assert.True(grid.GetCell(1, 1).IsFlagged);
		Assert.Equal(GameTexts.Tutorial.FLAG_3, Hint);
		Play.Hold(grid.GetCell(2, 1));
		Assert.False(grid.GetCell(2, 1).IsFlagged);
		Play.Hold(grid.GetCell(1, 0));
		Assert.True(grid.GetCell(1, 0).IsFlagged);
		Assert.Equal(GameTexts.Tutorial.FLAG_4, Hint);
		Press();
		Assert.False(Open);

		// on island B a tutorial death opens no window: the board restarts
		Assert.False(Die(grid));
		PlayStep(grid);
		AssertEndMenu(grid);
	}

	[Fact]
	public void TheRadialStepCountsAndShowsTheRadialWindowAtTheFirstDeath()
	{
		Grid grid = Play.Level("C", 1);
		BlockCount count = grid.GetAllCellsOfType(Sweeper.Types.Count).Single().GetComponentInChildren<BlockCount>();
		Assert.Equal("1", count.Txt.text);
		Assert.True(Die(grid));
		Assert.Equal(GameTexts.Tutorial.RADIAL, Hint);
		Assert.Contains("Enlarge", count.GetComponent<Animator>().Triggers);
		CloseAndRestart(grid);
		Assert.Contains("Shrink", count.GetComponent<Animator>().Triggers);

		// every red tile died on and every blue one walked: flag mode finds no free tile, and its
		// ghost stays on the walker
		while (Die(grid) is bool window)
			if (window)
				CloseAndRestart(grid);
		for (int y = 0; y < 3; y++)
			Play.Tap(grid.GetCell(1, y));
		var enter = new System.Threading.Thread(FlagMode.Instance.Toggle) { IsBackground = true };
		enter.Start();
		Assert.True(enter.Join(5000));
		Assert.True(FlagMode.Instance.Coord == Play.Walker().GridIndex);
		FlagMode.Instance.Toggle();

		Play.Tap(grid.GetCell(2, 2));
		Engine.Run(6f);
		AssertEndMenu(grid);
	}

	/// <summary>
	/// In a tutorial every death opens a window; the basic ones alternate, the second one has two pages.
	/// </summary>
	[Fact]
	public void TutorialDeathsOnIslandAAlternateTheTwoBasicWindows()
	{
		Grid grid = Play.Level("A", 1);
		var hints = new List<string>();
		for (int death = 0; death < 2; death++)
		{
			Assert.True(Die(grid));
			hints.Add(Hint);
			if (Hint == GameTexts.Tutorial.MINES_COLUMN)
			{
				Press();
				Assert.Equal(GameTexts.Tutorial.MINES_LINE, Hint);
			}
			CloseAndRestart(grid);
		}
		Assert.Equal(new[] { GameTexts.Tutorial.MINES_COLUMN, GameTexts.Tutorial.MINES_OVERALL }, hints.OrderBy(h => h == GameTexts.Tutorial.MINES_OVERALL));
	}

	/// <summary>
	/// In a level a window needs two deaths; above level 7 of island A two special windows in a row
	/// give way to a basic one.
	/// </summary>
	[Fact]
	public void LevelsOfIslandAShowAWindowFromTheSecondDeath()
	{
		Grid grid = Play.Level("A", 2);
		Assert.False(Die(grid));
		Assert.True(Die(grid));
		Assert.Contains(Hint, new[] { GameTexts.Tutorial.MINES_OVERALL, GameTexts.Tutorial.MINES_COLUMN });

		// leaving hides the window: the next level's Retry has none to close
		Play.Button(UpperBar.Instance, "Pause");
		Play.Button(MenuPause.Instance, "Exit");
		AudioSource close = SoundEffectsPlayer.Instance.GetComponents<AudioSource>().Single(a => a.clip.name == "sfx-tutorial-window-close");
		bool sound = SoundEffectsPlayer.Instance.Enabled;
		SoundEffectsPlayer.Instance.Unmute();
		try
		{
			grid = Play.Level("A", 2);
			int closes = close.OneShots;
			Play.Button(UpperBar.Instance, "Retry");
			Play.Started(2, grid);
			Assert.Equal(closes, close.OneShots);
		}
		finally
		{
			if (!sound)
				SoundEffectsPlayer.Instance.Mute();
		}

		for (int i = 0; i < 3; i++)
		{
			grid = Play.Level("A", 8);
			Assert.False(Die(grid));
			Assert.True(Die(grid));
			Assert.Equal(i < 2, Hint == GameTexts.Tutorial.SPECIAL);
			CloseAndRestart(grid);
		}
	}

	/// <summary>
	/// On island C the radial window opens at the first death, and only next to a count tile.
	/// </summary>
	[Fact]
	public void LevelsOfIslandCShowTheRadialWindowOnlyNextToACountTile()
	{
		var seen = new HashSet<bool>();
		for (int seed = 1; seen.Count < 2 && seed < 20; seed++)
		{
			bool near = seen.Contains(false);
			Grid grid = Play.Level("C", 3, seed);
			bool? window = Die(grid, c => near == grid.GetSurroundingCells(c.GridIndex.X, c.GridIndex.Y).Any(n => n.Type == Sweeper.Types.Count));
			if (window == null)
				continue;
			Assert.Equal(near, window);
			seen.Add(near);
		}
		Assert.Equal(2, seen.Count);
		Assert.Equal(GameTexts.Tutorial.RADIAL, Hint);
		CloseAndRestart(Grid.instance);
	}
}

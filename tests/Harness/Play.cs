// What a player does: opens a level from the map, taps and holds tiles, presses buttons; frames
// are stepped until the game has answered.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

static class Play
{
	/// <summary>
	/// Time enough for a move, a command or a flag to finish.
	/// </summary>
	public const float SETTLE = 1f;

	/// <summary>
	/// Opens the level from the map by its button, with the random numbers seeded at the tap, and waits
	/// until the walker stands on Start with its first moves offered. A level the saved game holds
	/// locked is saved as open first, with no stars.
	/// </summary>
	public static Grid Level(string islandId, int levelIndex, int seed = 1)
	{
		string key = PlayerPrefsKeys.GetLevelScoreKey(islandId, levelIndex);
		if (PlayerPrefs.GetInt(key, -1) < 0)
			PlayerPrefs.SetInt(key, 0);
		ButtonLevel button = LevelMapScene.Show(islandId, levelIndex);
		int scene = GameManager.Instance.GetIslandById(islandId).Island.Levels[levelIndex - 1].IsTutorial ? 3 : 2;
		Grid before = Grid.instance;
		UnityEngine.Random.InitState(seed);
		LevelMapScene.Tap(button);
		return Started(scene, before);
	}

	/// <summary>
	/// Waits until the scene is in with a new board and the walker on Start with its first moves offered.
	/// </summary>
	public static Grid Started(int scene, Grid before)
	{
		Assert(Engine.RunUntil(() => SceneManager.GetActiveScene().buildIndex == scene && Grid.instance != null && Grid.instance != before
			&& Grid.PlayerObject != null && Grid.instance.PossibleCellOptions != null && Grid.instance.PossibleCellOptions.Count > 0), "the level did not start");
		Engine.Run(SETTLE);
		return Grid.instance;
	}

	/// <summary>
	/// The solver's route through the current level's board, using every special tile.
	/// </summary>
	public static List<Sweeper.Coord> Solve(Grid grid)
	{
		return new BoardSolver(grid.Board).Route(GameManager.Instance.GetCurrentLevel().Moves, true);
	}

	/// <summary>
	/// Opens the level and walks the route to End; returns once the end screen has slid in.
	/// </summary>
	public static Grid Win(string islandId, int levelIndex, int seed = 1)
	{
		Grid grid = Level(islandId, levelIndex, seed);
		Route(grid, Solve(grid));
		Assert(Engine.RunUntil(() => EndLevelMenu.Instance.AnimDone), "the level was not won");
		Engine.Run(SETTLE);
		return grid;
	}

	/// <summary>
	/// Taps the route until its next tap steps on a tile of that type; returns the rest of the route.
	/// </summary>
	public static List<Sweeper.Coord> RouteTo(Grid grid, List<Sweeper.Coord> route, Sweeper.Types type)
	{
		while (grid.GetCell(route[0].X, route[0].Y).Type != type)
		{
			Tap(grid.GetCell(route[0].X, route[0].Y));
			route = route.GetRange(1, route.Count - 1);
		}
		return route;
	}

	/// <summary>
	/// Walks the route until a red tile is offered and steps on it. The clips play their events: the
	/// dying walker goes back to its pool leaving a death marker, the crack uncovers the tile. Returns
	/// the red tile once the board has restarted or the level is lost.
	/// </summary>
	public static GridCell Die(Grid grid, List<Sweeper.Coord> route)
	{
		GridCell red = ToRed(grid, route);
		Tap(red);
		Grid.PlayerObject.GetComponentInChildren<AnimationAnchors>().Ari_ReturnToPool();
		red.GetComponentInChildren<BlockCrack>().ReturnToPool();
		Assert(Engine.RunUntil(() => grid.GameOver || Grid.PlayerObject != null && grid.PossibleCellOptions.Count > 0), "the board did not restart");
		Engine.Run(SETTLE);
		return red;
	}

	/// <summary>
	/// Walks the route until a red tile is offered; returns it.
	/// </summary>
	public static GridCell ToRed(Grid grid, List<Sweeper.Coord> route)
	{
		GridCell red = null;
		foreach (Sweeper.Coord tap in route)
		{
			red = grid.PossibleCellOptions.Find(c => c.Type == Sweeper.Types.Red);
			if (red != null)
				break;
			Tap(grid.GetCell(tap.X, tap.Y));
		}
		Assert(red != null, "no red tile was offered on the way");
		return red;
	}

	/// <summary>
	/// Presses the active menu button "action Button" under that object and lets the game answer.
	/// </summary>
	public static void Button(Component root, string action)
	{
		Press(System.Array.Find(root.GetComponentsInChildren<ButtonMenu>(), b => b.name == action + " Button"));
		Engine.Run(SETTLE);
	}

	public static void Tap(GridCell cell)
	{
		Vector3 point = Camera.main.WorldToScreenPoint(cell.transform.position);
		Input.SetMouse(point, true);
		Engine.Step();
		Input.SetMouse(point, false);
		Engine.Step();
		Engine.Run(SETTLE);
	}

	public static void Hold(GridCell cell)
	{
		Vector3 point = Camera.main.WorldToScreenPoint(cell.transform.position);
		Input.SetMouse(point, true);
		Engine.Run(0.6f);
		Input.SetMouse(point, false);
		Engine.Run(SETTLE);
	}

	/// <summary>
	/// Points at a UI button, presses and releases it, as the event system does.
	/// </summary>
	public static void Press(MonoBehaviour button)
	{
		(button as IPointerEnterHandler)?.OnPointerEnter(new PointerEventData());
		((IPointerDownHandler)button).OnPointerDown(new PointerEventData());
		((IPointerUpHandler)button).OnPointerUp(new PointerEventData());
	}

	public static GridCell Walker()
	{
		return Grid.instance.GetPlayer().CurrentCell;
	}

	/// <summary>
	/// Taps along the route the solver finds, until the walker reaches End.
	/// </summary>
	public static void Route(Grid grid, IEnumerable<Sweeper.Coord> taps)
	{
		foreach (Sweeper.Coord tap in taps)
			Tap(grid.GetCell(tap.X, tap.Y));
	}

	static void Assert(bool condition, string message)
	{
		if (!condition)
			throw new Xunit.Sdk.XunitException(message);
	}
}

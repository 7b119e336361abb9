// What a player does: loads a level as the level map's Play does, taps and holds tiles, presses
// buttons; frames are stepped until the game has answered.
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
	/// Opens the level as the level map does (the curtain closes, then the level scene loads), with the
	/// random numbers seeded, and waits until the walker stands on Start with its first moves offered.
	/// </summary>
	public static Grid Level(string islandId, int levelIndex, int seed = 1)
	{
		UnityEngine.Random.InitState(seed);
		GameManager.Instance.CurrentIslandId = islandId;
		GameManager.Instance.CurrentLevelIndex = levelIndex;
		int scene = GameManager.Instance.GetCurrentLevel().IsTutorial ? 3 : 2;
		Grid before = Grid.instance;
		Vignette.Instance.Activate(true, () => GameManager.Instance.LoadAsync(scene));
		Assert(Engine.RunUntil(() => SceneManager.GetActiveScene().buildIndex == scene && Grid.instance != null && Grid.instance != before
			&& Grid.PlayerObject != null && Grid.instance.PossibleCellOptions != null && Grid.instance.PossibleCellOptions.Count > 0), "the level did not start");
		Engine.Run(SETTLE);
		return Grid.instance;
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
	/// Presses and releases a UI button as the event system does.
	/// </summary>
	public static void Press(MonoBehaviour button)
	{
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

// The tutorial scene (build index 3): the level parts of the Game scene, and the tutorial steps that
// SceneLevel enters from the level's TutorialId on, each step with its own static board.
using UnityEngine;
using UnityEngine.UI;
using static BaseScene;
using static Prefabs;

static class TutorialScene
{
	/// <summary>
	/// The boards of steps 1 to 9, top row first. S start, E end, B blue, R red, C count; T throw,
	/// L move line, M move board, W swap, each followed by its direction (^ v &lt; &gt;).
	/// </summary>
	static readonly string[] Boards =
	{
		"R R E/R R B/S B B",
		"E B R/R B B/S B R",
		"R B E/B B R/S R B",
		"B R E/B R B/S B B",
		"R R E/T> R B/S R R",
		"R B E/R R B/S L^ B",
		"R R E/R B B/S W^ B",
		"B B E/B R B/S R R",
		"R B E/C B R/S B R",
	};

	public static void Build()
	{
		SceneLevel scene = LevelScene.Common();
		var walk = Step<TutorialWalk>(scene, 1);
		walk.RootFinger = Child(walk.gameObject, "Root Finger");
		Child<SpriteRenderer>(walk.RootFinger, "Finger").gameObject.AddComponent<Animator>();
		walk.FingerPos = new Vector3(-CELL_SIZE, -CELL_SIZE, -2);
		walk.Splash = Child<SpriteRenderer>(walk.gameObject, "Splash");
		walk.SplashPos = new Vector3(-CELL_SIZE, -CELL_SIZE, -1);

		var flag = Step<TutorialFlag>(scene, 8);
		flag.PopupCanvas = Rect(flag.gameObject, "Popup Canvas").GetComponent<RectTransform>();
		flag.PopupText = Rect(flag.PopupCanvas.gameObject, "Popup Text").GetComponent<RectTransform>();
		flag.PopupText.gameObject.AddComponent<Text>();
		flag.Splash = Child<SpriteRenderer>(flag.gameObject, "Splash");
		// its Awake belongs to entering the flag tutorial (flags enabled, pause off until its window)
		flag.gameObject.SetActive(false);

		scene.TutorialObjs = new SceneTutorialAbstract[]
		{
			walk, Step<TutorialReading>(scene, 2), Step<TutorialReading>(scene, 3), Step<TutorialReading>(scene, 4),
			Step<TutorialSpecial>(scene, 5), Step<TutorialReading>(scene, 6), Step<TutorialReading>(scene, 7),
			flag, Step<TutorialRadial>(scene, 9)
		};
	}

	/// <summary>
	/// A step object: its script, its Grid and the cells of its board in the Block Holder, row by row.
	/// </summary>
	static T Step<T>(SceneLevel scene, int step) where T : SceneTutorialAbstract
	{
		var holder = new GameObject("Tutorial " + step);
		Grid grid = LevelScene.Board(holder, scene);
		string[] rows = Boards[step - 1].Split('/');
		grid.IsTutorialStatic = true;
		grid.LastTutorial = step == 4 || step >= 7;
		grid.Height = rows.Length;
		grid.Width = rows[0].Split(' ').Length;
		GameObject cells = Child(holder, "Block Holder");
		for (int y = 0; y < grid.Height; y++)
		{
			string[] tiles = rows[grid.Height - 1 - y].Split(' ');
			for (int x = 0; x < grid.Width; x++)
			{
				var cell = Child<GridCell>(cells, "Cell " + x + ":" + y);
				cell.Type = (Sweeper.Types)"BRTMLWCSE".IndexOf(tiles[x][0]);
				if (tiles[x].Length > 1)
					cell.Direction = (Sweeper.Directions)"^v<>".IndexOf(tiles[x][1]);
			}
		}
		T tutorial = holder.AddComponent<T>();
		tutorial.MinLoadTime = 0.2f;
		return tutorial;
	}
}

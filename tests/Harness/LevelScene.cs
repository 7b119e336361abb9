// The level scenes: Game (build index 2) with a generated board, and the parts that the Tutorial
// scene (build index 3) shares with it.
using UnityEngine;
using UnityEngine.UI;
using static BaseScene;
using static Prefabs;

/// <summary>
/// Builds a level scene's objects in code and wires them into the level scripts' fields, as a scene
/// asset would hold them. Build calls Common first, because Common returns the SceneLevel whose
/// flag counter Board reads; the GridGeneration object is added last. Common lays out the cameras,
/// the level script and its canvas, then hangs each menu under that canvas. Every menu button goes
/// through MenuButton, so the Play helpers can find it by one naming rule.
/// </summary>
static class LevelScene
{
	/// <summary>
	/// Game scene: the shared level parts and one Grid that GridGeneration fills.
	/// </summary>
	public static void Build()
	{
		SceneLevel scene = Common();
		// Board reads scene.FlagCount, which Common has just set, so swapping these calls would
		// leave the grid without its counter text.
		Board(new GameObject("Grid"), scene);
		new GameObject("Grid Generation").AddComponent<GridGeneration>();
	}

	/// <summary>
	/// Cameras, the level scene script, the walker pool and the level's UI.
	/// </summary>
	public static SceneLevel Common()
	{
		GameObject main = new GameObject("Main Camera") { tag = "MainCamera" };
		// A camera looks along +z, so z -10 puts it in front of the board at z 0; orthographicSize
		// 10 shows 20 world units from top to bottom.
		main.transform.position = new Vector3(0, 0, -10);
		main.AddComponent<Camera>().orthographicSize = 10;
		GameObject ui = new GameObject("UI Camera");
		ui.AddComponent<Camera>();

		var scene = new GameObject("Scene Level").AddComponent<SceneLevel>();
		// Each shake component sits on the camera it moves: one on the grid camera, one on the UI
		// camera.
		scene.GridCameraShake = main.AddComponent<CustomCameraShake>();
		scene.UICameraShake = ui.AddComponent<CustomCameraShake>();
		// The canvas is a child of the SceneLevel object, so every UI part built below lives under
		// the level script's object.
		GameObject canvas = Rect(scene.gameObject, "Canvas");
		scene.TxtEndMenuLevel = Child<Text>(canvas, "End Menu Level");
		scene.TxtMobileLevel = Child<Text>(canvas, "Level");
		scene.TxtMobileResume = Child<Text>(canvas, "Resume");
		scene.TxtTvLevel = Child<Text>(canvas, "Tv Level");
		scene.TxtTvResume = Child<Text>(canvas, "Tv Resume");
		scene.TxtTvTutorial = Child<Text>(canvas, "Tv Tutorial");
		scene.FlagCount = Rect(canvas, "Flag Count").GetComponent<RectTransform>();
		// This Text is not stored here; Board finds it under FlagCount.
		Rect(scene.FlagCount.gameObject, "Flag Count Text").AddComponent<Text>();
		scene.MinLoadTime = 0.2f;
		scene.GridAnimTime = 0.3f;

		// The pool is handed the Walker prefab named "Player" for the level's walker.
		new GameObject("Player Pool").AddComponent<PlayerPool>().PlayerPrefab = Walker("Player");

		UpperBar(canvas);
		BoxedTutorial(canvas);
		EndLevelMenu(canvas);
		MenuPause(canvas);
		FlagMode();
		return scene;
	}

	/// <summary>
	/// A board on that object, as the scene holds it: lamps and cells come from the prefabs.
	/// </summary>
	public static Grid Board(GameObject holder, SceneLevel scene)
	{
		var grid = holder.AddComponent<Grid>();
		// Cells and their texts use the same CELL_SIZE step, so a cell's text lines up with the
		// cell.
		grid.SpacingX = grid.SpacingY = CELL_SIZE;
		grid.TextSpacingX = grid.TextSpacingY = CELL_SIZE;
		grid.CamDistX = 0.92f;
		grid.CamDistY = 0.2f;
		grid.MobileMinSize = 8;
		grid.DropDuration = 0.3f;
		// Passing true includes inactive objects, so the counter text is found even if the counter
		// is hidden.
		grid.FlagCountText = scene.FlagCount.GetComponentInChildren<Text>(true);

		grid.Background = Child(holder, "Background").transform;
		Child<Image>(grid.Background.gameObject, "Background");
		Child<Image>(grid.Background.gameObject, "Tiled");
		Rect(grid.Background.gameObject, "Flag Shadow").AddComponent<Image>();
		// The Base image lies two levels down, under its own holder, not straight on the grid
		// object.
		grid.Base = Rect(Rect(holder, "Base Holder"), "Base").AddComponent<Image>();
		return grid;
	}

	static void UpperBar(GameObject canvas)
	{
		var bar = Child<UpperBar>(canvas, "Upper Bar");
		bar.Pause = MenuButton(bar.gameObject, "Pause");
		bar.Retry = MenuButton(bar.gameObject, "Retry");
		// the help window's menu button
		MenuButton(bar.gameObject, "Tutorial");
		bar.Stars = Rect(bar.gameObject, "Stars").GetComponent<RectTransform>();
		var stars = Child<LevelStars>(bar.Stars.gameObject, "Level Stars");
		// There are exactly three stars; i counts from 0, so the names run "Star 1" to "Star 3".
		stars.Stars = new RectTransform[3];
		for (int i = 0; i < 3; i++)
			stars.Stars[i] = Rect(stars.gameObject, "Star " + (i + 1)).GetComponent<RectTransform>();
	}

	/// <summary>
	/// A holder with a menu button inside, named "<action> Button" as ButtonMenu reads its action.
	/// </summary>
	static RectTransform MenuButton(GameObject parent, string action)
	{
		GameObject holder = Rect(parent, action);
		// Play.Button finds a button by this name, so "Exit" here is what Play.Button(root,
		// "Exit") presses.
		GameObject button = Rect(holder, action + " Button");
		button.AddComponent<Button>();
		button.AddComponent<ButtonMenu>().Icon = Child<Image>(button, "Icon");
		// This gives the holder, not the button, so UpperBar's Pause and Retry fields point at the
		// holders.
		return holder.GetComponent<RectTransform>();
	}

	static void BoxedTutorial(GameObject canvas)
	{
		var boxed = Child<BoxedTutorial>(canvas, "Boxed Tutorial");
		GameObject go = boxed.gameObject;
		boxed.Header = Rect(go, "Header").GetComponent<RectTransform>();
		Child<Text>(boxed.Header.gameObject, "Title");
		boxed.Box = Rect(go, "Box").GetComponent<RectTransform>();
		boxed.Text_ = Child<Text>(boxed.Box.gameObject, "Text");
		boxed.BtLeft = Rect(boxed.Box.gameObject, "Left").AddComponent<Button>();
		boxed.BtRight = Rect(boxed.Box.gameObject, "Right").AddComponent<Button>();
		boxed.BtOK = Rect(go, "OK").GetComponent<RectTransform>();
		boxed.BtOK.gameObject.AddComponent<Button>();
		Child<Text>(boxed.BtOK.gameObject, "Text");
		boxed.BlackBG = Rect(go, "Black").GetComponent<RectTransform>();
		boxed.BlackBG.gameObject.AddComponent<Image>();
		boxed.MobileNodes = Child(go, "Mobile Nodes").transform;
		// The node loop runs eight times, naming them "Node (1)" to "Node (8)", each with a
		// Highlight holding an Icon.
		for (int i = 1; i <= 8; i++)
		{
			GameObject node = Child(boxed.MobileNodes.gameObject, "Node (" + i + ")");
			node.AddComponent<Image>();
			Rect(Child(node, "Highlight"), "Icon");
		}
		boxed.TvNodes = Child(go, "Tv Nodes").transform;
		boxed.Thumb = Rect(go, "Thumb").AddComponent<BoxedTutorialButton>();
		boxed.Thumb.Glow = Rect(boxed.Thumb.gameObject, "Glow").GetComponent<RectTransform>();
		boxed.Thumb.Glow.gameObject.AddComponent<Image>();
		boxed.icon = Rect(boxed.Thumb.gameObject, "Notification").GetComponent<RectTransform>();
		// The notification icon starts hidden.
		boxed.icon.gameObject.SetActive(false);
		boxed.AnimTime = 0.2f;
		boxed.Page = 1;
	}

	static void EndLevelMenu(GameObject canvas)
	{
		var menu = Child<EndLevelMenu>(canvas, "End Level Menu");
		GameObject go = menu.gameObject;
		menu.gameObject.AddComponent<RectTransform>();
		menu.Content = Rect(go, "Content").GetComponent<RectTransform>();
		menu.Ari = Child<Animator>(go, "Ari");
		menu.BtShare = Rect(go, "Share").GetComponent<RectTransform>();
		menu.Txt = Child<Text>(menu.Content.gameObject, "Text");
		// Each group has its own "Exit Button". Play.Button's lookup skips inactive objects, so
		// which Exit it presses depends on which groups are active at the time.
		menu.NextBtsGroup = Group(menu.Content.gameObject, "Next Buttons", "Next", "Retry", "Exit");
		menu.RetryBtsGroup = Group(menu.Content.gameObject, "Retry Buttons", "Retry", "Exit");
		menu.SpecialBtsGroup = Group(menu.Content.gameObject, "Special Buttons", "Next", "Exit");
		menu.VoidStars = new RectTransform[3];
		for (int i = 0; i < 3; i++)
			menu.VoidStars[i] = Rect(menu.Content.gameObject, "Void Star " + (i + 1)).GetComponent<RectTransform>();

		// The end menu copies this star template; its Trail and End particle systems are found by
		// name.
		GameObject star = Engine.Prefab("UI Star");
		star.AddComponent<RectTransform>();
		var endStar = star.AddComponent<EndLevelStar>();
		endStar.Trail = Child<ParticleSystem>(star, "Trail");
		endStar.End = Child<ParticleSystem>(star, "End");
		menu.UIStarPrefab = star;
		menu.StarNativeSize = new Vector2(120, 120);
	}

	static GameObject Group(GameObject parent, string name, params string[] actions)
	{
		GameObject group = Rect(parent, name);
		foreach (string action in actions)
			MenuButton(group, action);
		return group;
	}

	static void MenuPause(GameObject canvas)
	{
		var pause = Child<MenuPause>(canvas, "Menu Pause");
		pause.BlackBg = Rect(pause.gameObject, "Black").GetComponent<RectTransform>();
		pause.BlackBg.gameObject.AddComponent<Image>();
		// ImageClick lets the dark background behind the pause menu take clicks.
		pause.BlackBg.gameObject.AddComponent<ImageClick>();
		pause.MobileContent = Rect(pause.gameObject, "Mobile Content").GetComponent<RectTransform>();
		foreach (string action in new[] { "Play", "Music", "Sound", "Exit" })
			MenuButton(pause.MobileContent.gameObject, action);
		pause.tvOSContent = Rect(pause.gameObject, "Tv Content").GetComponent<RectTransform>();
		// A chained assignment sets both durations to 0.2.
		pause.FadeDuration = pause.SlideDuration = 0.2f;
		pause.BgAlpha = 0.6f;
	}

	static void FlagMode()
	{
		var mode = new GameObject("Flag Mode").AddComponent<FlagMode>();
		// The flag ghost is a Transform with a sprite child, not a UI element.
		mode.FlagGhost = Child(mode.gameObject, "Ghost").transform;
		Child<SpriteRenderer>(mode.FlagGhost.gameObject, "Sprite");
	}
}

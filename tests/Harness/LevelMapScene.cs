// The level map scene (build index 1) as the scene asset holds it: one island per island of the
// progression with its level buttons and ways, the camera that drags between them, the walker under
// its own camera, and the settings, language and end-game menus. Then what a player does on the map.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static BaseScene;
using static Prefabs;

static class LevelMapScene
{
	/// <summary>
	/// Normal islands lie this far apart in a row, a special island as far above the one naming it.
	/// </summary>
	public const float SPACING = 2000f;

	public static void Build()
	{
		var scene = new GameObject("Scene Level Select").AddComponent<SceneLevelSelect>();
		CameraMovement camera = MapCamera();
		var map = new GameObject("Map Canvas");
		map.AddComponent<RectTransform>();
		map.AddComponent<Canvas>();
		scene.LevelToken = Rect(map, "Level Token").AddComponent<Image>();
		Island[] islands = GameManager.Instance.CurrentProgression.Islands;
		camera.Islands = islands.Select(island => Island(map, island, islands)).ToArray();

		var walkerCamera = new GameObject("Walker Camera").AddComponent<Camera>();
		scene.MobilePlayer = Object.Instantiate(Walker("Ari"), walkerCamera.transform);
		scene.tvOSPlayer = Child(new GameObject("tvOS"), "tvOS Player");

		var ui = new GameObject("UI Canvas");
		ui.AddComponent<RectTransform>();
		ui.AddComponent<Canvas>();
		Language(ui, Settings(ui));
		EndGame(ui);
	}

	static CameraMovement MapCamera()
	{
		var go = new GameObject("Main Camera") { tag = "MainCamera" };
		go.AddComponent<Camera>().orthographicSize = 960;
		// in front of the islands: every press on the map reaches the camera first
		go.AddComponent<BoxCollider>().size = new Vector3(1e5f, 1e5f, 1);
		var movement = go.AddComponent<CameraMovement>();
		movement.Sensitivity = 2;
		movement.ReturnDuration = 0.2f;
		Serialize(movement, "m_SwipeTime", 0.3f);
		Serialize(movement, "m_SwipeLen", 1e4f);
		Serialize(movement, "m_SwipeDisplacement", 1500f);
		movement.MouseArea = Area(go, "Mouse Area", Vector3.zero, 200, 200);
		Area(movement.MouseArea, "Left", Vector3.left * 1100, 2000, 200);
		Area(movement.MouseArea, "Right", Vector3.right * 1100, 2000, 200);
		Area(movement.MouseArea, "Up", Vector3.up * 1100, 200, 2000);
		Area(movement.MouseArea, "Down", Vector3.down * 1100, 200, 2000);
		movement.MouseArea.SetActive(false);
		return movement;
	}

	static GameObject Area(GameObject parent, string name, Vector3 at, float width, float height)
	{
		GameObject area = Child(parent, name);
		area.tag = "Mouse Area";
		area.transform.localPosition = at;
		area.AddComponent<BoxCollider>().size = new Vector3(width, height, 1);
		return area;
	}

	static IslandObject Island(GameObject map, Island data, Island[] all)
	{
		GameObject go = Rect(map, "Island " + data.Id);
		int index = System.Array.IndexOf(all, data);
		var ways = new List<Sweeper.Directions>();
		IslandObject island;
		if (data.IsSpecial)
		{
			index = System.Array.FindIndex(all, i => i.SpecialIslandId == data.Id);
			go.transform.localPosition = new Vector3(index * SPACING, SPACING);
			ways.Add(Sweeper.Directions.Down);
			var special = go.AddComponent<SpecialIslandObject>();
			special.Lock = Child<Animator>(go, "Lock").gameObject;
			special.Message = Child<Animator>(go, "Message").gameObject;
			special.Message.SetActive(false);
			special.StarText = Child<Text>(go, "Stars");
			special.Bar1 = Child<Image>(go, "Bar 1");
			special.Bar2 = Child<Image>(go, "Bar 2");
			special.Bar3 = Child<Image>(go, "Bar 3");
			special.SizeBar1 = 10;
			special.SizeBar2 = special.SizeBar3 = 5;
			island = special;
		}
		else
		{
			go.transform.localPosition = new Vector3(index * SPACING, 0);
			if (index > 0)
				ways.Add(Sweeper.Directions.Left);
			if (index + 1 < all.Count(i => !i.IsSpecial))
				ways.Add(Sweeper.Directions.Right);
			if (data.SpecialIslandId != "")
				ways.Add(Sweeper.Directions.Up);
			island = go.AddComponent<IslandObject>();
		}
		Serialize(island, "m_Id", data.Id);
		island.NavigationDirections = ways.ToArray();

		var screen = go.AddComponent<ScreenAnimator>();
		screen.ScreenImage = Child<Image>(go, "Screen");
		screen.Bg = Child<Image>(go, "Screen Back");
		screen.TxtName = Child<Text>(go, "Screen Name");
		screen.StaticSprites = new[] { Sprite(1), Sprite(1) };
		screen.AllSprites = new Sprite[10];
		// long static spells: the screens take no random numbers while a test's seeded level loads
		screen.MinTime = screen.MaxTime = 100;

		// the buttons lie behind the camera's collider
		GameObject levels = Rect(go, "Levels");
		levels.transform.localPosition = Vector3.forward * 100;
		GameObject wayHolder = Rect(go, "Ways");
		for (int i = 1; i <= data.Levels.Length; i++)
		{
			GameObject button = Rect(levels, "Button Level (" + i + ")");
			button.tag = "Button Level";
			button.transform.localPosition = new Vector3(i * 100 - 550, -500);
			button.AddComponent<BoxCollider>().size = new Vector3(80, 80, 1);
			button.AddComponent<ButtonLevel>().Level = i;
			Child<Text>(button, "Text");
			Child<Image>(button, "Back");
			GameObject info = Rect(button, "Info");
			foreach (string image in new[] { "Star 1", "Star 2", "Star 3", "Lock" })
				Rect(info, image).AddComponent<Image>();
			if (i > 1)
				Child<Image>(wayHolder, "Way (" + (i - 1) + ")");
		}
		return island;
	}

	/// <summary>
	/// The settings menu with its items; gives the Language item's icon.
	/// </summary>
	static Image Settings(GameObject ui)
	{
		var menu = Rect(ui, "Settings Menu").AddComponent<SettingsMenuLevelSelect>();
		GameObject go = menu.gameObject;
		menu.Anim = go.AddComponent<Animator>();
		menu.Butt = Rect(go, "Button").AddComponent<Button>();
		menu.Arrow = Rect(go, "Arrow").AddComponent<Button>();
		menu.IconOK = Rect(menu.Butt.gameObject, "Icon").AddComponent<Image>();
		menu.IconGlow = Rect(menu.Butt.gameObject, "Glow").AddComponent<Image>();
		menu.Hamburger = Sprite(1);
		menu.HamburgerGlow = Sprite(1.2f);
		menu.MenuItems = new[] { "Language", "Achievement", "Music", "Sound" }.Select(action =>
		{
			GameObject button = Rect(Rect(go, action), action + " Button");
			button.AddComponent<Button>();
			button.AddComponent<ButtonMenu>().Icon = Rect(button, "Icon").AddComponent<Image>();
			return button.AddComponent<Animator>();
		}).ToArray();
		return menu.MenuItems[0].GetComponent<ButtonMenu>().Icon;
	}

	static void Language(GameObject ui, Image icon)
	{
		var menu = Rect(ui, "Language Menu").AddComponent<LanguageMenu>();
		menu.Icon = icon;
		menu.Black = Rect(menu.gameObject, "Black").AddComponent<Image>();
		menu.Window = Rect(menu.gameObject, "Window").GetComponent<RectTransform>();
		menu.Window.localPosition = menu.WindowOffset = Vector3.down * 2000;
		menu.TextHeader = Child<Text>(menu.Window.gameObject, "Header");
		menu.BtOK = Rect(menu.Window.gameObject, "OK").AddComponent<Button>();
		foreach (string code in new[] { "US", "FR", "IT", "DE", "ES", "BR", "RU", "CH", "JP" })
		{
			GameObject flag = Rect(menu.Window.gameObject, code);
			flag.AddComponent<Image>().sprite = Sprite(1);
			var button = flag.AddComponent<Button>();
			button.onClick.AddListener(() => menu.ButtonChangeLanguage(code));
			Serialize(menu, "Icon" + code, button);
		}
	}

	static void EndGame(GameObject ui)
	{
		var menu = Rect(ui, "End Game Menu").AddComponent<EndGameMenu>();
		GameObject go = menu.gameObject;
		menu.Cam = Child<Camera>(go, "End Game Camera");
		menu.Cam.gameObject.SetActive(false);
		menu.Content = Rect(go, "Content").GetComponent<RectTransform>();
		menu.Content.localPosition = Vector3.down * 2030;
		menu.Content.gameObject.SetActive(false);
		menu.AriHead = Child<Animator>(menu.Content.gameObject, "Ari Head");
		menu.TxtYouWon = Child<Text>(menu.Content.gameObject, "You Won");
		menu.TxtThankYou = Child<Text>(menu.Content.gameObject, "Thank You");
		menu.TxtComment = Child<Text>(menu.Content.gameObject, "Comment");
		menu.TxtExit = Child<Text>(menu.Content.gameObject, "Exit");
		menu.BlackVisible = Black(go, "Black Visible");
		menu.BlackInvisible = Black(go, "Black Invisible");
	}

	static RectTransform Black(GameObject parent, string name)
	{
		GameObject black = Rect(parent, name);
		black.AddComponent<Image>();
		black.SetActive(false);
		return black.GetComponent<RectTransform>();
	}

	public static SceneLevelSelect Current { get { return GameScene.Instance as SceneLevelSelect; } }

	/// <summary>
	/// False while a loaded map has not taken input yet: its entry opens the curtain on a delay, so a
	/// level or map loaded through the curtain before then would never load.
	/// </summary>
	public static bool Settled { get { return Current == null || Current.CanPress || EndGameMenu.Instance.Active; } }

	/// <summary>
	/// Plays the level and leaves it by the pause menu: the map is built again from the saved game,
	/// with that level selected.
	/// </summary>
	public static SceneLevelSelect Open(string island, int level)
	{
		Play.Level(island, level);
		return ToMap();
	}

	/// <summary>
	/// Leaves what is on screen for the map as a player does: a level by its end screen's Exit, or by
	/// Pause and Exit; the end-game screen by its exit button.
	/// </summary>
	public static SceneLevelSelect ToMap()
	{
		Engine.RunUntil(() => !Vignette.Instance.Active && Settled);
		if (Current == null)
		{
			EndLevelMenu end = EndLevelMenu.Instance;
			// a level that has ended shows its end screen
			Engine.RunUntil(() => end.AnimDone || !end.Active && !Grid.instance.GameOver);
			if (!end.AnimDone && MenuPause.Instance.State != MenuPause.States.Paused)
				Play.Button(UpperBar.Instance, "Pause");
			Play.Button(end.AnimDone ? end : (Component)MenuPause.Instance, "Exit");
			return Entered(null);
		}
		if (EndGameMenu.Instance.Active)
		{
			// the exit button's click
			EndGameMenu.Instance.Bt_Exit();
			Engine.RunUntil(() => Current.CanPress);
			Engine.Run(1f);
		}
		return Current;
	}

	/// <summary>
	/// On the map, swipes along the islands' ways to the level's island and gives its button. A map
	/// that shows the level locked is built again first, as scores saved since may open it.
	/// </summary>
	public static ButtonLevel Show(string island, int level)
	{
		ToMap();
		if (ButtonLevel.GetButton(island, level).State == ButtonLevel.States.Locked)
		{
			ButtonLevel selected = ButtonLevel.SelectedButton;
			Open(selected.IslandObj.GetIslandId(), selected.Level);
		}
		Transform camera = CameraMovement.Instance.transform;
		Vector3 target = IslandObject.GetIslandObjectById(island).transform.position;
		for (int i = 0; i < 5 && (Vector2)camera.position != (Vector2)target; i++)
		{
			Vector3 at = camera.position;
			Touch(Middle, (at.y > target.y ? Vector3.up : at.x < target.x ? Vector3.left : at.x > target.x ? Vector3.right : Vector3.down) * 700, 30);
		}
		return ButtonLevel.GetButton(island, level);
	}

	/// <summary>
	/// Loads the map again through the curtain with the game's own selection.
	/// </summary>
	public static SceneLevelSelect Reload()
	{
		Engine.RunUntil(() => Settled);
		SceneLevelSelect before = Current;
		Vignette.Instance.Activate(true, () => GameManager.Instance.LoadAsync(1));
		return Entered(before);
	}

	/// <summary>
	/// Waits until a new map has taken input or shows the end of the game.
	/// </summary>
	public static SceneLevelSelect Entered(SceneLevelSelect before)
	{
		Xunit.Assert.True(Engine.RunUntil(() => Current != null && Current != before && Settled), "the map was not entered");
		Engine.Run(0.5f);
		return Current;
	}

	/// <summary>
	/// Plays the level to its End tile, then leaves by the end menu's Exit for the map.
	/// </summary>
	public static SceneLevelSelect Win(string island, int level)
	{
		Play.Win(island, level);
		return ToMap();
	}

	public static Vector3 Middle { get { return new Vector3(Screen.width / 2, Screen.height / 2); } }

	/// <summary>
	/// A touch: pressed at a screen point, moved by that many pixels over the frames, let go. A button
	/// under it gets the pointer events as the event system gives them.
	/// </summary>
	public static void Touch(Vector3 from, Vector3 by, int frames, ButtonLevel button = null)
	{
		Input.SetMouse(from, true);
		Engine.Step();
		button?.OnPointerEnter(null);
		button?.OnPointerDown(null);
		for (int i = 1; i <= frames; i++)
		{
			Input.SetMouse(from + by * i / frames, true);
			Engine.Step();
		}
		Input.SetMouse(from + by, false);
		Engine.Step();
		button?.OnPointerUp(null);
		Engine.Run(1f);
	}

	public static void Tap(ButtonLevel button)
	{
		Touch(Camera.main.WorldToScreenPoint(button.transform.position), Vector3.zero, 0, button);
	}

	/// <summary>
	/// Saves these stars for the island's first levels and clears the others' scores.
	/// </summary>
	public static void Scores(string island, params int[] stars)
	{
		foreach (Level level in GameManager.Instance.GetIslandById(island).Island.Levels)
		{
			string key = PlayerPrefsKeys.GetLevelScoreKey(island, level.Index);
			if (level.Index <= stars.Length)
				PlayerPrefs.SetInt(key, stars[level.Index - 1]);
			else
				PlayerPrefs.DeleteKey(key);
		}
	}
}

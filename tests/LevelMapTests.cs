/*
 * Tests for the level map. They cover button states and stars from saved scores, camera moves
 * between islands by dragging, taps that load the Game scene (build index 2) or the tutorial scene
 * (3), the selection after a win, and the special island's star bars and lock. Scores gives each
 * level of an island its saved score in order, and Open loads the map with a level selected. Win
 * plays a level to the end and returns to the map.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static ButtonLevel.States;
using static LevelMapScene;

[Collection("Game")]
public class LevelMapTests
{
	public LevelMapTests(GameFixture game)
	{
	}

	static ButtonLevel Button(string island, int level)
	{
		return ButtonLevel.GetButton(island, level);
	}

	static bool Shown(string island, int level, string image)
	{
		// Reports whether the Image at Info/<image> under the level's button is enabled.
		return Button(island, level).transform.Find("Info/" + image).GetComponent<Image>().enabled;
	}

	static int Scene()
	{
		// The active scene's build index: 1 for the map, 2 for a game level and 3 for the
		// tutorial.
		return SceneManager.GetActiveScene().buildIndex;
	}

	[Fact]
	public void TheMapShowsTheSavedScoresMovesBetweenIslandsAndPlaysATappedLevel()
	{
		Scores("A", 3, 2, 0);
		Open("A", 3);

		Assert.Equal(Unlocked, Button("A", 1).State);
		Assert.True(Shown("A", 1, "Star 1") && Shown("A", 1, "Star 2") && Shown("A", 1, "Star 3"));
		// For a score of 2, Star 2 and Star 3 are shown and Star 1 is hidden.
		Assert.False(Shown("A", 2, "Star 1") || Shown("A", 2, "Lock"));
		Assert.True(Shown("A", 2, "Star 2") && Shown("A", 2, "Star 3"));
		Assert.Equal(Selected, Button("A", 3).State);
		Assert.Equal(Locked, Button("A", 4).State);
		Assert.True(Shown("A", 4, "Lock"));

		Transform camera = CameraMovement.Instance.transform;
		// A long drag to the left moves the camera one island spacing to the right. A short drag
		// to the right then brings it back to the origin.
		Touch(Middle, Vector3.left * 700, 30);
		Assert.Equal(new Vector3(SPACING, 0), camera.position);
		Touch(Middle, Vector3.right * 150, 5);
		Assert.Equal(Vector3.zero, camera.position);

		Tap(Button("A", 2));
		// Loading waits for the Game scene and for the vignette to end. After that the chosen
		// island and level are found in PlayerPrefs.
		Assert.True(Engine.RunUntil(() => Scene() == 2 && !Vignette.Instance.Active));
		Assert.Equal("A", PlayerPrefs.GetString(PlayerPrefsKeys.CURRENTLY_SELECTED_ISLAND_ID));
		Assert.Equal(2, PlayerPrefs.GetInt(PlayerPrefsKeys.CURRENTLY_SELECTED_LEVEL_1BASED_INDEX));
	}

	[Fact]
	public void AfterAWinTheExitLeadsBackToTheMapWithTheNextLevelSelected()
	{
		Scores("A", 3, 0);
		Win("A", 2);

		Assert.Equal(3, Button("A", 2).Stars);
		Assert.Equal(Selected, Button("A", 3).State);
		Assert.Equal(3, PlayerPrefs.GetInt(PlayerPrefsKeys.CURRENTLY_SELECTED_LEVEL_1BASED_INDEX));
	}

	[Fact]
	public void AfterTheLastLevelOfAnIslandTheSelectionGoesToTheNextNormalIsland()
	{
		// Island A has ten levels, and the 0 leaves A-10 open to win. With B's scores cleared,
		// winning moves the selection and the camera to island B.
		Scores("A", 3, 3, 3, 3, 3, 3, 3, 3, 3, 0);
		Scores("B");
		Win("A", 10);
		Assert.Equal(Selected, Button("B", 1).State);
		Assert.Equal(new Vector3(SPACING, 0), CameraMovement.Instance.transform.position);

		// the island after C is special: the selection stays
		PlayerPrefs.SetInt(PlayerPrefsKeys.FINISHED_THE_GAME, 1);
		Scores("C", 3, 3, 3, 3, 3, 3, 3, 3, 3, 0);
		Win("C", 10);
		Assert.Equal(Selected, Button("C", 10).State);
		Assert.Equal("C", GameManager.Instance.CurrentIslandId);
	}

	[Fact]
	public void ALockedLevelDoesNotPlayAndATutorialLevelOpensTheTutorialScene()
	{
		Scores("A", 0);
		SceneLevelSelect map = Open("A", 1);

		// A-2 has no saved score, so the tap leaves the map in scene 1, still pressable, with A-1
		// selected.
		Tap(Button("A", 2));
		Assert.Equal(1, Scene());
		Assert.True(map.CanPress);
		Assert.Equal(Selected, Button("A", 1).State);

		Grid before = Grid.instance;
		// A-1 is a tutorial level, so it opens scene 3 with a new Grid.
		Tap(Button("A", 1));
		Play.Started(3, before);
	}

	[Fact]
	public void DragsFollowTheIslandsWaysAndAPressOnALevelThatTurnsIntoADragPlaysNothing()
	{
		Scores("B", 0);
		Open("B", 1);
		Transform camera = CameraMovement.Instance.transform;

		Touch(Middle, Vector3.down * 700, 30);
		// On island B a downward drag reaches (SPACING, SPACING). A second one stays there, and an
		// upward drag returns to (SPACING, 0).
		Assert.Equal(new Vector3(SPACING, SPACING), camera.position);
		Touch(Middle, Vector3.down * 700, 30);
		Assert.Equal(new Vector3(SPACING, SPACING), camera.position);
		Touch(Middle, Vector3.up * 700, 30);
		Assert.Equal(new Vector3(SPACING, 0), camera.position);

		ButtonLevel b1 = Button("B", 1);
		// The drag starts on button B-1, yet it only moves the camera. The map stays open and
		// buttons are not left blocked.
		Touch(Camera.main.WorldToScreenPoint(b1.transform.position), Vector3.left * 700, 30, b1);
		Assert.Equal(new Vector3(2 * SPACING, 0), camera.position);
		Assert.Equal(1, Scene());
		Assert.False(ButtonLevel.Blocked);

		// a swipe that starts off the buttons leaves them as they were: the button still plays
		Touch(Middle, Vector3.right * 700, 30);
		Grid before = Grid.instance;
		Tap(b1);
		Play.Started(3, before);
	}

	[Fact]
	public void TheSpecialIslandBarsCountTheStarsOfItsIslandAndItsLockOpensAtTheThreshold()
	{
		// "13" is 3+3+3+3+1, with the -1 of B-5 adding nothing. That level is locked, and so is
		// S-1 while S has no scores.
		Scores("B", 3, 3, 3, 3, -1, 1);
		Scores("S");
		Open("B", 1);
		var special = (SpecialIslandObject)IslandObject.GetIslandObjectById("S");
		Assert.Equal("13", special.StarText.text);
		Assert.Equal(1f, special.Bar1.fillAmount);
		Assert.Equal(0.6f, special.Bar2.fillAmount, 3);
		Assert.Equal(0f, special.Bar3.fillAmount);
		Assert.Equal(Locked, Button("B", 5).State);
		Assert.Equal(Locked, Button("S", 1).State);
		Assert.Null(special.Lock.GetComponent<Animator>().CurrentState);

		// a saved score for its first level opens the island with stars short of the threshold
		Scores("S", 0);
		Open("B", 1);
		special = (SpecialIslandObject)IslandObject.GetIslandObjectById("S");
		Assert.Equal(Unlocked, Button("S", 1).State);
		Assert.Equal("OpenSpecialLevel", special.Lock.GetComponent<Animator>().CurrentState);

		Scores("S");
		// 3×6+2 gives 20 stars, which fills the third bar and opens the lock.
		Scores("B", 3, 3, 3, 3, 3, 3, 2);
		Open("B", 1);
		special = (SpecialIslandObject)IslandObject.GetIslandObjectById("S");
		Assert.Equal(1f, special.Bar3.fillAmount, 3);
		Assert.Equal("OpenSpecialLevel", special.Lock.GetComponent<Animator>().CurrentState);
	}
}

/*
 * Tests for the end-of-level menu, the retry button and the pause menu. Next after a win leads to
 * the next level, its tutorial or the map. Retry restarts with full lives, and Exit goes back to
 * the map. The music and sound toggles are saved in PlayerPrefs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[Collection("Game")]
public class MenuTests
{
	public MenuTests(GameFixture game)
	{
	}

	/// <summary>
	/// Next after a win: the next level, or its tutorial, or the map after the last island.
	/// </summary>
	[Theory]
	[InlineData("A", 2, 2, "A", 3)]
	[InlineData("A", 6, 3, "A", 7)]
	[InlineData("S", 5, 1, "S", 5)]
	public void NextOpensTheNextLevelItsTutorialOrTheMap(string island, int level, int scene, string nextIsland, int nextLevel)
	{
		Grid grid = Play.Win(island, level);
		// After the win, none of the level's star objects is active.
		Assert.All(LevelStars.Instance.Stars, star => Assert.False(star.gameObject.activeSelf));

		Play.Button(EndLevelMenu.Instance, "Next");

		Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().buildIndex == scene));
		// Only a Game scene has a board whose height can be checked against the level.
		if (scene == 2)
			Assert.Equal(GameManager.Instance.GetCurrentLevel().Height, Play.Started(2, grid).Height);
		Assert.Equal((nextIsland, nextLevel), (GameManager.Instance.CurrentIslandId, GameManager.Instance.CurrentLevelIndex));
	}

	[Fact]
	public void RetryPlaysTheLevelAgainAndExitGoesBackToTheMap()
	{
		Grid grid = Play.Level("A", 2);
		Play.Die(grid, Play.Solve(grid));

		Play.Button(UpperBar.Instance, "Retry");
		Grid again = Play.Started(2, grid);
		// The restart brings back all 3 lives, with every red tile covered and none passed.
		Assert.Equal(3, again.GetLives());
		Assert.Equal(("A", 2), (GameManager.Instance.CurrentIslandId, GameManager.Instance.CurrentLevelIndex));
		Assert.Empty(again.GetAllCellsOfType(Sweeper.Types.Red).Where(c => c.PlayerPassed || !c.IsCovered));

		Play.Button(UpperBar.Instance, "Pause");
		Play.Button(MenuPause.Instance, "Exit");
		Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().buildIndex == 1));
	}

	[Fact]
	public void PauseOpensTheMenuWhoseMusicAndSoundTogglesAreSaved()
	{
		Grid grid = Play.Level("A", 2);
		AudioSource music = MusicPlayer.Instance.GetComponent<AudioSource>();

		Play.Button(UpperBar.Instance, "Pause");
		Assert.Equal(MenuPause.States.Paused, MenuPause.Instance.State);
		Assert.True(MenuPause.Instance.MobileContent.gameObject.activeSelf);
		// the menu lies in front of the board
		Play.Tap(grid.PossibleCellOptions[0]);
		Assert.Equal(Sweeper.Types.Start, Play.Walker().Type);

		// Running the loop twice flips each toggle and then flips it back, leaving the saved
		// settings as they were.
		for (int i = 0; i < 2; i++)
		{
			// A missing music key counts as on.
			bool on = PlayerPrefs.GetInt(PlayerPrefsKeys.IS_MUSIC_ENABLED, 1) == 1;
			Play.Button(MenuPause.Instance, "Music");
			Assert.Equal(on ? 0 : 1, PlayerPrefs.GetInt(PlayerPrefsKeys.IS_MUSIC_ENABLED));
			Assert.Equal(!on, music.isPlaying);

			bool sound = SoundEffectsPlayer.Instance.Enabled;
			Play.Button(MenuPause.Instance, "Sound");
			Assert.Equal(!sound, SoundEffectsPlayer.Instance.Enabled);
			Assert.Equal(sound ? 0 : 1, PlayerPrefs.GetInt(PlayerPrefsKeys.IS_SOUND_ENABLED));
		}

		Play.Button(MenuPause.Instance, "Play");
		Assert.Equal(MenuPause.States.Unpaused, MenuPause.Instance.State);
		Assert.False(MenuPause.Instance.MobileContent.gameObject.activeSelf);
	}
}

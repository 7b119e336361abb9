// Starts the game once for all tests, as the engine would: the base scene with InitializationScript,
// then frames until the level map (build index 1) is in. The game's statics allow one start a process.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameFixture
{
	public readonly StringWriter Log = new StringWriter();
	public readonly bool MusicPlayingAtStart;
	public readonly bool SoundEnabledAtStart;
	public readonly int FirstLevelScoreAtStart;
	public readonly float PlaytimeAtStart;
	public readonly int PayingUserAtStart;

	public GameFixture()
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		// a saved setting that the start must honour: the sound was switched off in an earlier run
		PlayerPrefs.SetInt(PlayerPrefsKeys.IS_SOUND_ENABLED, 0);

		Console.SetOut(Log);
		Engine.DefineScene(1, LevelMapScene.Build);
		Engine.DefineScene(2, LevelScene.Build);
		Engine.DefineScene(3, TutorialScene.Build);
		Engine.Build(() => BaseScene.Build(Prefabs.Global()));

		if (!Engine.RunUntil(() => SceneManager.GetActiveScene().buildIndex == 1))
			throw new InvalidOperationException("the game did not start:\n" + Log);

		MusicPlayingAtStart = MusicPlayer.Instance.GetComponent<AudioSource>().isPlaying;
		SoundEnabledAtStart = SoundEffectsPlayer.Instance.Enabled;
		Island first = GameManager.Instance.CurrentProgression.Islands[0];
		FirstLevelScoreAtStart = PlayerPrefs.GetInt(PlayerPrefsKeys.GetLevelScoreKey(first.Id, first.Levels[0].Index), -1);
		PlaytimeAtStart = PlayerPrefs.GetFloat(PlayerPrefsKeys.PLAYTIME);
		PayingUserAtStart = PlayerPrefs.GetInt(PlayerPrefsKeys.IS_PAYING_USER);
		Engine.Run(2f);
	}
}

[CollectionDefinition("Game")]
public sealed class GameCollection : ICollectionFixture<GameFixture>
{
}

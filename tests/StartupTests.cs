using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[Collection("Game")]
public class StartupTests
{
	readonly GameFixture m_Game;

	public StartupTests(GameFixture game)
	{
		m_Game = game;
	}

	[Fact]
	public void StartingTheGameSignsInSetsUpAndLoadsTheLevelMap()
	{
		Island first = GameManager.Instance.CurrentProgression.Islands[0];
		Assert.Equal(0, PlayerPrefs.GetInt(PlayerPrefsKeys.GetLevelScoreKey(first.Id, 1), -1));
		Assert.True(PlayerPrefs.HasKey(PlayerPrefsKeys.PLAYTIME));
		Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsKeys.IS_PAYING_USER));
		Assert.True(AchievementInterface.Autenticated);
		Assert.Contains("Loading game progress from the cloud", m_Game.Log.ToString());
		Assert.False(m_Game.SoundEnabledAtStart);
		Assert.True(m_Game.MusicPlayingAtStart);
		Assert.NotNull(PoolManager.Instance.transform.Find("Flag"));
		Assert.Equal("A", BoxedTutorialDict.Dict[0].ThisIsland.Id);
		Assert.Null(GameObject.FindObjectOfType<InitializationScript>().transform.parent);
		Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
	}
}

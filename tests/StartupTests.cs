using UnityEngine;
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
		Assert.Equal(0, m_Game.FirstLevelScoreAtStart);
		// seeded with 5 s, then the start's time played is added
		Assert.InRange(m_Game.PlaytimeAtStart, 5, 10);
		Assert.Equal(1, m_Game.PayingUserAtStart);
		Assert.Contains("Loading game progress from the cloud", m_Game.Log.ToString());
		Assert.False(m_Game.SoundEnabledAtStart);
		Assert.True(m_Game.MusicPlayingAtStart);
		Assert.NotNull(PoolManager.Instance.transform.Find("Flag"));
		Assert.Equal("A", BoxedTutorialDict.Dict[0].ThisIsland.Id);
		Assert.Equal(-1, GameObject.FindObjectOfType<InitializationScript>().gameObject.scene.buildIndex);
	}
}

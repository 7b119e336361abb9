using UnityEngine;
using Xunit;

[Collection("Game")]
public class PlaytimeTests
{
	public PlaytimeTests(GameFixture game)
	{
	}

	[Fact]
	public void TimePlayedMovesIntoThePlaytimeOnce()
	{
		GameManager.Instance.UpdatePlaytime();
		PlayerPrefs.SetFloat(PlayerPrefsKeys.PLAYTIME, 100);

		Engine.Run(2f);
		GameManager.Instance.UpdatePlaytime();
		Assert.Equal(102, PlayerPrefs.GetFloat(PlayerPrefsKeys.PLAYTIME), 1);
		float once = PlayerPrefs.GetFloat(PlayerPrefsKeys.PLAYTIME);
		GameManager.Instance.UpdatePlaytime();
		Assert.Equal(once, PlayerPrefs.GetFloat(PlayerPrefsKeys.PLAYTIME));
	}
}

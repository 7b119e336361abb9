/*
 * Tests for the BoxedTutorial help window: the number of pages that open with level progress, the
 * page dots, the notification on the icon and the thumb, paging with the left and right buttons,
 * and the achievement for the last page. Open sets progress through the score keys of four
 * tutorial levels, loads level A-2 and returns the window's singleton. The saved
 * LAST_BOX_TUTORIAL_PAGE decides which pages count as seen.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[Collection("Game")]
public class HelpPageTests
{
	public HelpPageTests(GameFixture game)
	{
	}

	/// <summary>
	/// Opens a level with the tutorial levels up to the given one unlocked, the rest locked.
	/// </summary>
	static BoxedTutorial Open(string islandId, int levelIndex)
	{
		// open stays true up to and including the matching pair, then turns false. The named level
		// and the ones before it get a score of 0, and the later ones are deleted. For Open("A",
		// 7), A-1 and A-7 are set, while B-1 and C-1 are deleted.
		bool open = true;
		foreach (var (island, level) in new[] { ("A", 1), ("A", 7), ("B", 1), ("C", 1) })
		{
			if (open)
				PlayerPrefs.SetInt(PlayerPrefsKeys.GetLevelScoreKey(island, level), 0);
			else
				PlayerPrefs.DeleteKey(PlayerPrefsKeys.GetLevelScoreKey(island, level));
			open &= !(island == islandId && level == levelIndex);
		}
		// The level played is always A-2, whichever level set the progress.
		Play.Level("A", 2);
		return MonoBehaviourSingleton<BoxedTutorial>.Instance;
	}

	static void PressThumb(BoxedTutorial help)
	{
		((IPointerEnterHandler)help.Thumb).OnPointerEnter(new PointerEventData());
		Play.Press(help.Thumb);
		Engine.Run(0.5f);
	}

	static Color Dot(BoxedTutorial help, int page)
	{
		// Each dot is the child "Node (n)" under MobileNodes. An open page shows white, and the
		// first locked page shows half white.
		return help.MobileNodes.Find("Node (" + page + ")").GetComponent<Image>().color;
	}

	[Fact]
	public void PagesOpenWithProgressAndTheNotificationLastsUntilTheLastOpenPageIsSeen()
	{
		// With no page saved as seen, the open pages notify.
		PlayerPrefs.DeleteKey(PlayerPrefsKeys.LAST_BOX_TUTORIAL_PAGE);
		BoxedTutorial help = Open("A", 7);
		Assert.Equal(6, help.AvailablePages);
		Assert.Equal(Color.white, Dot(help, 6));
		Assert.Equal(Color.white * 0.5f, Dot(help, 7));
		Assert.True(help.icon.gameObject.activeSelf);

		Play.Button(UpperBar.Instance, "Tutorial");
		Assert.True(help.WindowActive);
		Assert.True(help.Box.gameObject.activeSelf);
		Assert.Equal(GameTexts.TextualTutorial.SLIDE_1, help.Text_.text);
		// the window lies in front of the board
		Play.Tap(Grid.instance.PossibleCellOptions[0]);
		Assert.Equal(Sweeper.Types.Start, Play.Walker().Type);
		// Pressing left on page 1 leaves the window on page 1.
		help.BtLeft.onClick.Invoke();
		Assert.Equal(1, help.Page);
		// Four presses take the window from page 1 to page 5, which is still short of the last
		// open page, so the icon stays.
		for (int page = 2; page <= 5; page++)
			help.BtRight.onClick.Invoke();
		Assert.True(help.icon.gameObject.activeSelf);
		help.BtRight.onClick.Invoke();
		// The second press lands on page 6, which is the last open page, so the page stays at 6.
		help.BtRight.onClick.Invoke();
		Assert.Equal(6, help.Page);
		Assert.Equal(GameTexts.TextualTutorial.SLIDE_6, help.Text_.text);
		Assert.False(help.icon.gameObject.activeSelf);
		Assert.False(help.Thumb.NotificationOn);
		Assert.Equal(6, PlayerPrefs.GetInt(PlayerPrefsKeys.LAST_BOX_TUTORIAL_PAGE));

		PressThumb(help);
		Assert.False(help.WindowActive);
		Assert.False(help.Box.gameObject.activeSelf);
	}

	/// <summary>
	/// A page opened after the last one seen notifies again; the last of all pages earns its
	/// achievement; once seen, the next level shows no notification.
	/// </summary>
	[Fact]
	public void ANewPageNotifiesAgainAndTheLastPageEarnsItsAchievement()
	{
		// Pages 1 to 6 count as seen. C-1 opens 8 pages, so pages 7 and 8 are new and the thumb
		// notifies.
		PlayerPrefs.SetInt(PlayerPrefsKeys.LAST_BOX_TUTORIAL_PAGE, 6);
		BoxedTutorial help = Open("C", 1);
		AchievementTests.ClearKept();
		Assert.Equal(8, help.AvailablePages);
		Assert.Equal(Color.white, Dot(help, 8));
		Assert.True(help.Thumb.NotificationOn);

		// Six presses reach page 7. The achievement waits for page 8.
		for (int page = 2; page <= 7; page++)
			help.BtRight.onClick.Invoke();
		Assert.False(AchievementTests.Kept().ContainsKey("ACHIEVEMENT_25_ID"));
		help.BtRight.onClick.Invoke();
		Assert.Equal(8, help.Page);
		Assert.Equal("100", AchievementTests.Kept()["ACHIEVEMENT_25_ID"]);
		Assert.False(help.Thumb.NotificationOn);

		help = Open("C", 1);
		Assert.False(help.Thumb.NotificationOn);

		// B-1 leaves C-1 locked, so 7 pages open.
		Open("B", 1);
		Assert.Equal(7, MonoBehaviourSingleton<BoxedTutorial>.Instance.AvailablePages);
	}
}

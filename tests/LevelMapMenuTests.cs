/*
 * Tests for the level map's settings menu and language menu. Each test saves scores, opens the map
 * on island A and drives the menu through its buttons, its Escape key and its animator triggers.
 * The language tests reset the language to English and delete the saved choice in finally, so the
 * other tests in the Game collection start from English.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static LevelMapScene;

[Collection("Game")]
public class LevelMapMenuTests
{
	public LevelMapMenuTests(GameFixture game)
	{
	}

	static string Saved()
	{
		// This is the saved language code string, such as "US", "FR" or "BR".
		return PlayerPrefs.GetString(PlayerPrefsKeys.SELECTED_LANGUAGE);
	}

	[Fact]
	public void ChoosingALanguageChangesTheTextsAndIsKept()
	{
		try
		{
			// Saving "US" first makes the menu open in English.
			PlayerPrefs.SetString(PlayerPrefsKeys.SELECTED_LANGUAGE, "US");
			Scores("A", 0);
			Open("A", 1);
			LanguageMenu menu = LanguageMenu.Instance;
			Assert.Equal("LANGUAGE", menu.TextHeader.text);

			Play.Button(SettingsMenuLevelSelect.Instance, "Language");
			// Opening the window also blocks camera movement.
			Assert.True(menu.Active && CameraMovement.Blocked && menu.Window.gameObject.activeSelf);
			menu.IconFR.onClick.Invoke();
			Assert.Equal("LANGUE", menu.TextHeader.text);
			Assert.Same(menu.IconFR.image.sprite, menu.Icon.sprite);
			Assert.Equal(Color.white, menu.IconFR.image.color);
			Assert.NotEqual(Color.white, menu.IconUS.image.color);
			// The choice is saved at once, before OK is pressed.
			Assert.Equal("FR", Saved());
			menu.BtOK.onClick.Invoke();
			Engine.Run(1f);
			Assert.False(menu.Active || CameraMovement.Blocked || menu.Window.gameObject.activeSelf);

			// The runtime language is reset to English, so only the saved "FR" can bring French
			// back when the map reopens.
			GameTexts.SetLanguage(LanguageCode.EN);
			Open("A", 1);
			Assert.Equal("LANGUE", LanguageMenu.Instance.TextHeader.text);
			Assert.Equal(LanguageCode.FR, GameTexts.GetLanguage());
		}
		finally
		{
			GameTexts.SetLanguage(LanguageCode.EN);
			PlayerPrefs.DeleteKey(PlayerPrefsKeys.SELECTED_LANGUAGE);
		}
	}

	[Fact]
	public void WithNoSavedChoiceTheMenuTakesTheCurrentLanguageAndAnUnknownOneIsEnglish()
	{
		try
		{
			Scores("A", 0);
			// With no saved choice, the current language PT is taken and saved as "BR", with the
			// BR icon.
			GameTexts.SetLanguage(LanguageCode.PT);
			PlayerPrefs.DeleteKey(PlayerPrefsKeys.SELECTED_LANGUAGE);
			Open("A", 1);
			Assert.Equal("BR", Saved());
			Assert.Same(LanguageMenu.Instance.IconBR.image.sprite, LanguageMenu.Instance.Icon.sprite);

			// An unknown code falls back to English and the US icon, but the saved string is left
			// unchanged.
			PlayerPrefs.SetString(PlayerPrefsKeys.SELECTED_LANGUAGE, "XX");
			Open("A", 1);
			LanguageMenu menu = LanguageMenu.Instance;
			Assert.Equal(LanguageCode.EN, GameTexts.GetLanguage());
			Assert.Same(menu.IconUS.image.sprite, menu.Icon.sprite);
			Assert.Equal("XX", Saved());

			Play.Button(SettingsMenuLevelSelect.Instance, "Language");
			// Escape closes the menu as OK does, and unblocks the camera.
			Input.PressKey(KeyCode.Escape);
			Engine.Run(1f);
			Assert.False(menu.Active || CameraMovement.Blocked);
		}
		finally
		{
			GameTexts.SetLanguage(LanguageCode.EN);
			PlayerPrefs.DeleteKey(PlayerPrefsKeys.SELECTED_LANGUAGE);
		}
	}

	[Fact]
	public void TheSettingsButtonOpensAndClosesTheMenuAndItsItems()
	{
		Scores("A", 0);
		SceneLevelSelect map = Open("A", 1);
		SettingsMenuLevelSelect menu = SettingsMenuLevelSelect.Instance;
		// Each item starts with two Close triggers, and the menu animator with one Reset.
		Assert.All(menu.MenuItems, item => Assert.Equal(new[] { "Close", "Close" }, item.Triggers));
		Assert.Equal(new[] { "Reset" }, menu.Anim.Triggers);
		Assert.False(menu.Arrow.enabled);
		Assert.Same(menu.Hamburger, menu.IconOK.sprite);
		// The menu canvas renders through the map's camera, which is the parent of AriAnim.
		Assert.Same(map.AriAnim.transform.parent.GetComponent<Camera>(), menu.transform.parent.GetComponent<Canvas>().worldCamera);

		menu.Butt.onClick.Invoke();
		Assert.True(menu.IsOn && menu.Arrow.enabled);
		Assert.Equal("Open", menu.Anim.Triggers.Last());
		// the opening clip shows the items one by one
		for (int i = 0; i < menu.MenuItems.Length; i++)
			menu.ShowMenuItem(i);
		Assert.All(menu.MenuItems, item => Assert.Equal("Open", item.Triggers.Last()));

		menu.Butt.onClick.Invoke();
		Assert.False(menu.IsOn || menu.Arrow.enabled);
		Assert.Equal("Close", menu.Anim.Triggers.Last());

		menu.Butt.onClick.Invoke();
		menu.Arrow.onClick.Invoke();
		Assert.False(menu.IsOn || menu.Arrow.enabled);
		// By now the triggers are Reset, Open, Close, Open and Close. Skipping 3 leaves the second
		// Open and the Close from the Arrow.
		Assert.Equal(new[] { "Open", "Close" }, menu.Anim.Triggers.Skip(3));

		// each item answers a press and a second one
		foreach (Animator item in menu.MenuItems)
		{
			// Each item is pressed twice. After a second of run time the language menu must not be
			// active.
			Play.Press(item.GetComponent<ButtonMenu>());
			Play.Press(item.GetComponent<ButtonMenu>());
		}
		Engine.Run(1f);
		Assert.False(LanguageMenu.Instance.Active);
	}
}

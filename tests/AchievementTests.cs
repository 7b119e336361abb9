using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

/// <summary>
/// Tests in the "Game" collection run one at a time and share one GameFixture, so PlayerPrefs and
/// the kept file carry over from test to test unless a test resets them.
/// </summary>
[Collection("Game")]
public class AchievementTests
{
	readonly GameFixture m_Game;

	public AchievementTests(GameFixture game)
	{
		m_Game = game;
	}

	/// <summary>
	/// One line per achievement, "id&lt;TAB&gt;progress", e.g. "ACHIEVEMENT_13_ID\t40".
	/// </summary>
	static string KeptPath => Path.Combine(Application.persistentDataPath, "PlayGames", "Achievements.txt");

	/// <summary>
	/// The progress that the Play Games stand-in keeps for each achievement id.
	/// </summary>
	internal static Dictionary<string, string> Kept()
	{
		// A missing file reads as no progress at all. Each line splits at its first tab; a
		// repeated id makes ToDictionary throw.
		return File.Exists(KeptPath) ? File.ReadAllLines(KeptPath).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
	}

	internal static void ClearKept()
	{
		File.Delete(KeptPath);
	}

	sealed class Recorder : ISocialPlatform
	{
		public readonly List<string> Calls = new List<string>();
		public ILocalUser localUser { get { return null; } }
		/// <summary>
		/// The callback runs at once with true, so the caller sees the report succeed within the
		/// same call.
		/// </summary>
		public void ReportProgress(string id, double progress, Action<bool> callback) { Calls.Add(id + " " + progress); callback(true); }
		public void ShowAchievementsUI() { Calls.Add("dialog"); }
	}

	/// <summary>
	/// Swaps the recorder in only while the action runs; the finally puts the previous platform
	/// back even if the action throws.
	/// </summary>
	static Recorder Record(Action action)
	{
		ISocialPlatform active = Social.Active;
		var recorder = new Recorder();
		Social.Active = recorder;
		try { action(); }
		finally { Social.Active = active; }
		return recorder;
	}

	[Fact]
	public void SweepsAndDeathsInALevelAreCountedAndReportedAtTheirThresholds()
	{
		Grid grid = Play.Level("A", 2, 1);
		var route = new BoardSolver(grid.Board).Route(GameManager.Instance.GetCurrentLevel().Moves, true);
		// Both counts sit one below a threshold: one sweep takes 499 to 500 and one death takes 49
		// to 50.
		PlayerPrefs.SetInt(PlayerPrefsKeys.SWEEP_COUNT, 499);
		PlayerPrefs.SetInt(PlayerPrefsKeys.DEATH_COUNT, 49);
		ClearKept();

		Play.Tap(grid.GetCell(route[0].X, route[0].Y));
		Assert.Equal(500, PlayerPrefs.GetInt(PlayerPrefsKeys.SWEEP_COUNT));
		Assert.Equal("100", Kept()["ACHIEVEMENT_13_ID"]);
		Assert.False(Kept().ContainsKey("ACHIEVEMENT_16_ID"));

		Play.Tap(grid.PossibleCellOptions.First(c => c.Type == Sweeper.Types.Red));
		Assert.Equal(50, PlayerPrefs.GetInt(PlayerPrefsKeys.DEATH_COUNT));
		// A death adds no sweep, so the sweep count stays at 500.
		Assert.Equal(500, PlayerPrefs.GetInt(PlayerPrefsKeys.SWEEP_COUNT));
		Assert.Equal("100", Kept()["ACHIEVEMENT_16_ID"]);
	}

	[Fact]
	public void TheMapsAchievementButtonShowsTheAchievementsKeptForThePlayer()
	{
		LevelMapScene.ToMap();
		Directory.CreateDirectory(Path.GetDirectoryName(KeptPath));
		File.WriteAllLines(KeptPath, new[] { "ACHIEVEMENT_04_ID\t100", "ACHIEVEMENT_13_ID\t40" });
		SettingsMenuLevelSelect menu = SettingsMenuLevelSelect.Instance;
		// Opens the settings menu so that its Achievement item can be pressed.
		menu.Butt.onClick.Invoke();
		// Log length before the press, so only what the dialog writes is searched.
		int from = m_Game.Log.GetStringBuilder().Length;

		Play.Button(menu, "Achievement");
		menu.Butt.onClick.Invoke();

		string shown = m_Game.Log.ToString().Substring(from);
		Assert.Contains("Achievement ACHIEVEMENT_04_ID: 100%", shown);
		Assert.Contains("Achievement ACHIEVEMENT_13_ID: 40%", shown);
	}

	/// <summary>
	/// The start reports again every count achievement whose threshold the saved count has passed.
	/// </summary>
	[Fact]
	public void TheStartReReportsTheCountAchievementsAlreadyEarned()
	{
		PlayerPrefs.SetInt(PlayerPrefsKeys.SWEEP_COUNT, 2000);
		PlayerPrefs.SetInt(PlayerPrefsKeys.DEATH_COUNT, 300);
		var init = UnityEngine.Object.FindObjectOfType<InitializationScript>();
		// The method is private and found by name, so renaming it makes reReport null and the
		// Invoke fail.
		MethodInfo reReport = typeof(InitializationScript).GetMethod("TryUnlockPossiblyBlockedAchievements", BindingFlags.Instance | BindingFlags.NonPublic);

		Recorder recorder = Record(() => reReport.Invoke(init, null));

		// Each call reads "id progress"; "ACHIEVEMENT_" is 12 characters, so Substring(12, 2) is
		// the two-digit number, e.g. "13".
		Assert.Equal(new[] { "13", "14", "16", "17", "18" }, recorder.Calls.Select(c => c.Substring(12, 2)));
	}
}

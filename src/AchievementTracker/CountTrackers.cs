namespace AchievementTracker
{
    internal static class SweepCount
    {
        public static void Initialize()
        {
            // Each sweep adds one to the saved count, so the 500th, 2000th and 5000th sweeps
            // report the three achievements.
            Grid.instance.Evt_PlayerSweep += () => SavedCount.Increase(PlayerPrefsKeys.SWEEP_COUNT,
                new[] { 500, 2000, 5000 },
                new[] { Achievements.Achievement13, Achievements.Achievement14, Achievements.Achievement15 });
        }
    }

    internal static class DeathCount
    {
        public static void Initialize()
        {
            Grid.instance.Evt_PlayerDied += () => SavedCount.Increase(PlayerPrefsKeys.DEATH_COUNT,
                new[] { 50, 150, 300 },
                new[] { Achievements.Achievement16, Achievements.Achievement17, Achievements.Achievement18 });
        }
    }

    internal static class SavedCount
    {
        /// <summary>
        /// Adds one to the count saved under key; each achievement is reported when the count reaches
        /// its threshold, the way InitializationScript re-reports them.
        /// </summary>
        public static void Increase(string key, int[] thresholds, Achievements[] achievements)
        {
            // A key not yet saved reads as 0, so the first event saves a count of 1.
            int count = PlayerPrefsWrapper.GetInt(key, 0) + 1;
            PlayerPrefsWrapper.SetInt(key, count);

            for (int i = 0; i < thresholds.Length; i++)
            {
                // Equality, not >=, reports each achievement only on the event that reaches its
                // threshold, so a saved count already past 500 never reports that one here.
                // Achievements pair with thresholds by index, so it needs at least as many
                // entries.
                if (count == thresholds[i])
                    AchievementInterface.ReportAchievement(achievements[i], 100f);
            }
        }
    }
}

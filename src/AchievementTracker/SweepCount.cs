namespace AchievementTracker
{
    internal static class SweepCount
    {
        public static void Initialize()
        {
            Grid.instance.Evt_PlayerSweep += EarnAchievement;
        }

        private static void EarnAchievement()
        {
            // Counts every sweep into the saved total; each achievement is reported when the total
            // reaches its threshold.
            int count = PlayerPrefsWrapper.GetInt(PlayerPrefsKeys.SWEEP_COUNT, 0) + 1;
            PlayerPrefsWrapper.SetInt(PlayerPrefsKeys.SWEEP_COUNT, count);

            if (count == 500)
                AchievementInterface.ReportAchievement(Achievements.Achievement13, 100f);
            if (count == 2000)
                AchievementInterface.ReportAchievement(Achievements.Achievement14, 100f);
            if (count == 5000)
                AchievementInterface.ReportAchievement(Achievements.Achievement15, 100f);
        }
    }
}

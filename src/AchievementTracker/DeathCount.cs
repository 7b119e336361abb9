namespace AchievementTracker
{
    internal static class DeathCount
    {
        public static void Initialize()
        {
            Grid.instance.Evt_PlayerDied += EarnAchievement;
        }

        private static void EarnAchievement()
        {
            // Counts every death into the saved total; each achievement is reported when the total
            // reaches its threshold.
            int count = PlayerPrefsWrapper.GetInt(PlayerPrefsKeys.DEATH_COUNT, 0) + 1;
            PlayerPrefsWrapper.SetInt(PlayerPrefsKeys.DEATH_COUNT, count);

            if (count == 50)
                AchievementInterface.ReportAchievement(Achievements.Achievement16, 100f);
            if (count == 150)
                AchievementInterface.ReportAchievement(Achievements.Achievement17, 100f);
            if (count == 300)
                AchievementInterface.ReportAchievement(Achievements.Achievement18, 100f);
        }
    }
}

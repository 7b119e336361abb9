/*
 * Reports Achievement04 with 100 each time the level-select scene raises its advanced-levels
 * animation event; Initialize needs the current scene to be a SceneLevelSelect.
 */
namespace AchievementTracker
{
    internal static class UnlockAdvancedLevels
    {
        public static void Initialize()
        {
            SceneLevelSelect levelSelectRef = MonoBehaviourSingleton<GameScene>.Instance as SceneLevelSelect;
            levelSelectRef.Evt_AdvancedLevelsAnim += EarnAchievement;
        }

        private static void EarnAchievement()
        {
            AchievementInterface.ReportAchievement(Achievements.Achievement04, 100f);
        }
    }
}

/*
 * Reports Achievement25 with 100 when the boxed tutorial's page changes and the current page
 * equals its page count.
 */
namespace AchievementTracker
{
    internal static class TextTutorial
    {
        public static void Initialize()
        {
            BoxedTutorial boxedTutRef = MonoBehaviourSingleton<BoxedTutorial>.Instance;
            // Each call to Initialize adds one more handler to the tutorial's page event.
            boxedTutRef.Evt_UpdatedPage += EarnAchievement;
        }

        private static void EarnAchievement()
        {
            if (MonoBehaviourSingleton<BoxedTutorial>.Instance.Page == MonoBehaviourSingleton<BoxedTutorial>.Instance.NoPages)
                AchievementInterface.ReportAchievement(Achievements.Achievement25, 100f);
        }
    }
}

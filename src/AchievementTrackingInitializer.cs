/// <summary>
/// Starts the achievement trackers that belong to a scene, once its objects are in place.
/// </summary>
public static class AchievementTrackingInitializer
{
    public enum Scenes
    {
        Level,
        LevelSelect
    }

    public static void InitializeAllFromScene(Scenes scene)
    {
        switch (scene)
        {
            case Scenes.Level:
                AchievementTracker.TextTutorial.Initialize();
                AchievementTracker.SweepCount.Initialize();
                AchievementTracker.DeathCount.Initialize();
                break;

            case Scenes.LevelSelect:
                AchievementTracker.UnlockAdvancedLevels.Initialize();
                break;
        }
    }
}

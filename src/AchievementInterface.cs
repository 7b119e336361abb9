using System;
using System.Reflection;

using UnityEngine;

using GooglePlayGames;

/// <summary>
/// The game's one door to the achievements service: every report and the sign-in go through the
/// platform that Initialize makes active.
/// </summary>
public static class AchievementInterface
{
    public static bool Autenticated
    {
        get { return Social.localUser.authenticated; }
    }

    /// <summary>
    /// Must run before Authenticate, which asks the active platform's local user.
    /// </summary>
    public static void Initialize()
    {
        PlayGamesPlatform.Activate();
    }

    public static void Authenticate(Action<bool> callback)
    {
        Social.localUser.Authenticate(callback);
    }

    /// <summary>
    /// Reports the member's AchievementIdAttribute id; 100 percent unlocks the achievement.
    /// </summary>
    public static void ReportAchievement(Achievements achievement, float percent)
    {
        string id = typeof(Achievements).GetField(achievement.ToString()).GetCustomAttribute<AchievementIdAttribute>().Id;

        Social.ReportProgress(id, percent, delegate { });
    }

    public static void ShowAchievementsDialog()
    {
        Social.ShowAchievementsUI();
    }
}

using System;

/// <summary>
/// Carries the Play Games id of an Achievements member; AchievementInterface reports by this id.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class AchievementIdAttribute : Attribute
{
    public string Id
    {
        get;
        private set;
    }

    public AchievementIdAttribute(string id)
    {
        this.Id = id;
    }
}

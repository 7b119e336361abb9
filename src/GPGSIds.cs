/// <summary>
/// Lists the game's 27 achievements as enum members, each tagged with its identifier string through
/// AchievementIdAttribute, and keeps event identifiers as string constants in GPGSIds. The enum's
/// own numeric values are the defaults 0 to 26 in declaration order, so inserting or reordering
/// members changes the number behind every later member while the attribute strings stay with their
/// members.
/// </summary>
public enum Achievements
{
    [AchievementIdAttribute("ACHIEVEMENT_01_ID")]Achievement01,
    [AchievementIdAttribute("ACHIEVEMENT_02_ID")]Achievement02,
    [AchievementIdAttribute("ACHIEVEMENT_03_ID")]Achievement03,
    [AchievementIdAttribute("ACHIEVEMENT_04_ID")]Achievement04,
    [AchievementIdAttribute("ACHIEVEMENT_05_ID")]Achievement05,
    [AchievementIdAttribute("ACHIEVEMENT_06_ID")]Achievement06,
    [AchievementIdAttribute("ACHIEVEMENT_07_ID")]Achievement07,
    [AchievementIdAttribute("ACHIEVEMENT_08_ID")]Achievement08,
    [AchievementIdAttribute("ACHIEVEMENT_09_ID")]Achievement09,
    [AchievementIdAttribute("ACHIEVEMENT_10_ID")]Achievement10,
    [AchievementIdAttribute("ACHIEVEMENT_11_ID")]Achievement11,
    [AchievementIdAttribute("ACHIEVEMENT_12_ID")]Achievement12,
    [AchievementIdAttribute("ACHIEVEMENT_13_ID")]Achievement13,
    [AchievementIdAttribute("ACHIEVEMENT_14_ID")]Achievement14,
    [AchievementIdAttribute("ACHIEVEMENT_15_ID")]Achievement15,
    [AchievementIdAttribute("ACHIEVEMENT_16_ID")]Achievement16,
    [AchievementIdAttribute("ACHIEVEMENT_17_ID")]Achievement17,
    [AchievementIdAttribute("ACHIEVEMENT_18_ID")]Achievement18,
    [AchievementIdAttribute("ACHIEVEMENT_19_ID")]Achievement19,
    [AchievementIdAttribute("ACHIEVEMENT_20_ID")]Achievement20,
    [AchievementIdAttribute("ACHIEVEMENT_21_ID")]Achievement21,
    [AchievementIdAttribute("ACHIEVEMENT_22_ID")]Achievement22,
    [AchievementIdAttribute("ACHIEVEMENT_23_ID")]Achievement23,
    [AchievementIdAttribute("ACHIEVEMENT_24_ID")]Achievement24,
    [AchievementIdAttribute("ACHIEVEMENT_25_ID")]Achievement25,
    [AchievementIdAttribute("ACHIEVEMENT_26_ID")]Achievement26,
    [AchievementIdAttribute("ACHIEVEMENT_27_ID")]Achievement27,
}

/// <summary>
/// Constants are fixed at compile time, so code that uses them picks up a changed ID only after it
/// is rebuilt.
/// </summary>
public static class GPGSIds
{
    public const string event_evento1 = "EVENT_01_ID"; // <Event>
}

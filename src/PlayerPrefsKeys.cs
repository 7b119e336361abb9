/// <summary>
/// Names under which the game keeps its settings and progress in PlayerPrefs.
/// </summary>
public static class PlayerPrefsKeys
{
    public const string PLAYTIME = "PLAYTIME";
    public const string IS_PAYING_USER = "IS_PAYING_USER";
    public const string IS_SOUND_ENABLED = "IS_SOUND_ENABLED";
    public const string IS_MUSIC_ENABLED = "IS_MUSIC_ENABLED";
    public const string SELECTED_LANGUAGE = "SELECTED_LANGUAGE";
    public const string CURRENTLY_SELECTED_ISLAND_ID = "CURRENTLY_SELECTED_ISLAND_ID";
    public const string CURRENTLY_SELECTED_LEVEL_1BASED_INDEX = "CURRENTLY_SELECTED_LEVEL_1BASED_INDEX";
    public const string FINISHED_THE_GAME = "FINISHED_THE_GAME";
    public const string FINISHED_THE_GAME_ADVANCED_LEVELS = "FINISHED_THE_GAME_ADVANCED_LEVELS";
    public const string DEATH_COUNT = "DEATH_COUNT";
    public const string SWEEP_COUNT = "SWEEP_COUNT";
    public const string LAST_BOX_TUTORIAL_PAGE = "LAST_BOX_TUTORIAL_PAGE";

    /// <summary>
    /// For example island "B" and level 3 give "LEVEL_SCORE_B_3".
    /// </summary>
    public static string GetLevelScoreKey(string islandId, int levelIndex)
    {
        return "LEVEL_SCORE_" + islandId + "_" + levelIndex;
    }
}

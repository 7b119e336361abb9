using System;

[Serializable]
public class Island
{
    public string Id;
    public bool IsSpecial;
    /// <summary>
    /// Id of the special island next to this one; empty when there is none.
    /// </summary>
    public string SpecialIslandId = string.Empty;
    /// <summary>
    /// Stars to win on the normal island that names this special island before it opens.
    /// </summary>
    public int StarsToUnlock;
    public Level[] Levels;

    /// <summary>
    /// An island is open with its first level; a normal island after the first also once the last
    /// level of the island before it is won, and a special island once it is open by stars.
    /// </summary>
    public bool GetUnlocked()
    {
        if (Levels[0].GetUnlocked())
            return true;

        if (IsSpecial)
            return OpenByStars();

        Island[] islands = GameManager.Instance.CurrentProgression.Islands;
        int index = Array.IndexOf(islands, this);
        if (index <= 0)
            return false;

        Island before = islands[index - 1];
        return PlayerPrefsWrapper.GetInt(PlayerPrefsKeys.GetLevelScoreKey(before.Id, before.Levels[before.Levels.Length - 1].Index), -1) > 0;
    }

    /// <summary>
    /// A special island opens once the normal island that names it has won StarsToUnlock stars.
    /// </summary>
    public bool OpenByStars()
    {
        foreach (Island island in GameManager.Instance.CurrentProgression.Islands)
            if (island.SpecialIslandId.Equals(Id))
                return GameManager.Instance.GetIslandScore(island) >= StarsToUnlock;

        return false;
    }
}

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
    /// An island is open with its first level; a special island also opens once the normal island
    /// that names it has won StarsToUnlock stars.
    /// </summary>
    public bool GetUnlocked()
    {
        if (Levels[0].GetUnlocked())
            return true;

        if (IsSpecial)
        {
            foreach (Island island in GameManager.Instance.CurrentProgression.Islands)
                if (island.SpecialIslandId.Equals(Id))
                    return GameManager.Instance.GetIslandScore(island) >= StarsToUnlock;
        }

        return false;
    }
}

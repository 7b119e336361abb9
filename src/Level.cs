using System;

[Serializable]
public class Level
{
    /// <summary>
    /// 1-based position of the level on its island.
    /// </summary>
    public int Index;
    public int Width;
    public int Height;
    /// <summary>
    /// Steps the walker takes from Start to End on the generated board.
    /// </summary>
    public int Moves;
    public bool BlockRadials;
    public bool ForceRadial;
    public int Throw;
    public int MoveLine;
    public int MoveBoard;
    public int Swap;
    public bool IsTutorial;
    /// <summary>
    /// 1-based index of the tutorial step the Tutorial scene opens with.
    /// </summary>
    public int TutorialId;

    [NonSerialized]
    public string IslandId;

    /// <summary>
    /// A level is open once a score of 0 or more is saved for it; -1 or no score means locked. The
    /// first level of a special island is also open while its island is open by stars.
    /// </summary>
    public bool GetUnlocked()
    {
        if (PlayerPrefsWrapper.GetInt(PlayerPrefsKeys.GetLevelScoreKey(IslandId, Index), -1) >= 0)
            return true;

        if (Index != 1)
            return false;

        Island island = GameManager.Instance.GetIslandById(IslandId).Island;
        return island.IsSpecial && island.OpenByStars();
    }
}

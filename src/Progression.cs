using System;
using UnityEngine;

/// <summary>
/// Islands and levels of the game, in play order: the normal islands first, then the special ones.
/// The selected island and level are kept in PlayerPrefs.
/// </summary>
[Serializable]
public class Progression
{
    public Island[] Islands;
    public bool EnableFlag;

    public int NormalIslandsCount
    {
        get
        {
            int count = 0;
            foreach (Island island in Islands)
                if (!island.IsSpecial)
                    count++;
            return count;
        }
    }

    public void Initialize()
    {
        foreach (Island island in Islands)
            foreach (Level level in island.Levels)
                level.IslandId = island.Id;

        LoadState();
    }

    public void SaveState()
    {
        PlayerPrefsWrapper.SetString(PlayerPrefsKeys.CURRENTLY_SELECTED_ISLAND_ID, GameManager.Instance.CurrentIslandId);
        PlayerPrefsWrapper.SetInt(PlayerPrefsKeys.CURRENTLY_SELECTED_LEVEL_1BASED_INDEX, GameManager.Instance.CurrentLevelIndex);
    }

    public void LoadState()
    {
        GameManager.Instance.CurrentIslandId = PlayerPrefsWrapper.GetString(PlayerPrefsKeys.CURRENTLY_SELECTED_ISLAND_ID, Islands[0].Id);
        GameManager.Instance.CurrentLevelIndex = PlayerPrefsWrapper.GetInt(PlayerPrefsKeys.CURRENTLY_SELECTED_LEVEL_1BASED_INDEX, 1);
    }
}

/*
 * Persistent singleton holding per-session fields for islands, levels, deaths and tutorials,
 * alongside entry points for entering, dying on and finishing levels or tutorials; the event
 * methods run no statements, NextTutorialIndex returns -1 and FirstSessionEnded returns false.
 */
using UnityEngine;

public class FlurryMgr : MonoBehaviourSingletonPersistent<FlurryMgr>
{
    string CurrIslandToSave;
    int CurrLevelToSave;
    string LastIslandPlayed;
    int LastLevelPlayed;
    int CurrDeathCount;
    bool CompletedAllLevels;
    bool WonLevel;
    int CurrTutorialIndex;
    int CurrDeathCount_Tutorial;
    bool FirstSessionLogged;

    void Start()
    {
    }

    void LoadPrefs()
    {
    }

    void SavePrefs()
    {
    }

    public void EnterLevel()
    {
    }

    public void DiedOnLevel()
    {
    }

    public void FinishedLevel()
    {
    }

    public void DiedOnTutorial()
    {
    }

    public void FinishedTutorial()
    {
    }

    int NextTutorialIndex()
    {
        return -1;
    }

    public bool FirstSessionEnded()
    {
        return false;
    }

    public void ClosedTheGame()
    {
    }
}

/*
 * Keeps one game manager alive across scene loads and holds the player's place in the progression:
 * CurrentIslandId and the 1-based CurrentLevelIndex drive every level and island lookup. Scenes
 * are loaded additively beside the scene at index 0, and the scene at index 1 is swapped out on
 * each load. Won and Lost feed the counters that TryTutorialCall reads to pick a basic, special or
 * radial tutorial. Won also records the best score and snapshots whether the adjacent special
 * island and the next island are unlocked, before and after saving it. Small MEC coroutine helpers
 * delay actions by frames, by seconds or until a condition holds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using MEC;

public class GameManager : MonoBehaviour
{
    [HideInInspector]
    public bool MusicOn, SfxOn;
    [HideInInspector]
    public bool FlagTutorial;
    /// <summary>
    /// Deaths counted by TryTutorialCall since a tutorial last showed; most tutorials wait until it
    /// reaches 2, and Won or a shown tutorial resets it.
    /// </summary>
    public int DeathsSinceLastTutorial;
    private static GameManager _instance;
    private bool m_ActivatedTutorial;
    public bool WonLastLevel;
    /// <summary>
    /// Seconds accumulated each frame by Update and flushed to the saved playtime by
    /// UpdatePlaytime.
    /// </summary>
    private float mPlaytimeElapsedSinceLastUpdateToPlayerPrefs;

    #region TutorialStateVariables
    public bool AnimateNextIsland;

    /// <summary>
    /// On the first island above level 7, once this many special tutorials have shown in a row, the
    /// next call shows a basic one instead.
    /// </summary>
    private const int MAX_CONSECUTIVE_SPECIAL_TUT_CALLS = 2;
    /// <summary>
    /// On the second island above level 1, a basic tutorial needs at least this many losses since
    /// the last tutorial.
    /// </summary>
    private const int MIN_CONSECUTIVE_LOSSES_TO_SHOW_BASIC_ON_ISLAND_B = 1;
    /// <summary>
    /// Counts basic tutorials shown; its parity alternates between Basic1 and Basic2.
    /// </summary>
    private int mBasicTutorialCount;
    private int mConsecutiveSpecialTutorialCalls;
    private int mNumberOfConsecutiveGameLossesWithoutTutorialShown;
    #endregion

    #region UnlockStates
    /// <summary>
    /// Set by Won around saving the score; comparing a BEFORE value with its AFTER value shows
    /// whether that win changed the island's unlocked state. The Clear methods reset each group.
    /// </summary>
    public bool AdjacentSpecialIslandUnlockState_BEFORE_LastLevelWin { get; private set; }
    public bool AdjacentSpecialIslandUnlockState_AFTER_LastLevelWin { get; private set; }
    public Island BufferedAdjacentSpecialIsland { get; private set; }
    public bool NextIslandUnlockState_BEFORE_LastLevelWin { get; private set; }
    public bool NextIslandUnlockState_AFTER_LastLevelWin { get; private set; }
    public Island BufferedNextIsland { get; private set; }
    #endregion

    /// <summary>
    /// Uses the cached instance first, then any GameManager in the loaded scenes, and only then
    /// instantiates the "Game Manager" prefab.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameManager>();
                if (_instance == null)
                    _instance = Instantiate(GlobalPrefabs.Prefabs["Game Manager"]).GetComponent<GameManager>();
            }
            return _instance;
        }
    }

    private void Awake()
    {
        // The count includes this object, so more than one means another manager already exists
        // and this copy removes itself.
        if (FindObjectsOfType<GameManager>().Length > 1)
            Destroy(gameObject);
        else
            DontDestroyOnLoad(gameObject);
    }

    public void Initialize()
    {
        CurrentProgression.Initialize();
    }

    /// <summary>
    /// Adds the accumulated seconds to the stored total and zeroes the accumulator, so repeated
    /// calls never count the same time twice.
    /// </summary>
    public void UpdatePlaytime()
    {
        PlayerPrefsWrapper.IncFloat(PlayerPrefsKeys.PLAYTIME, mPlaytimeElapsedSinceLastUpdateToPlayerPrefs);
        mPlaytimeElapsedSinceLastUpdateToPlayerPrefs = 0f;
    }

    private void Update()
    {
        mPlaytimeElapsedSinceLastUpdateToPlayerPrefs += Time.deltaTime;
    }

    public void LoadAsync(int buildIndex, bool comingFromInitializationScript = false)
    {
        m_ActivatedTutorial = false;
        ButtonMenu.CanClick = true;


        // Passed to the cloud save: true when build index 1 is loaded through a normal load rather
        // than from the initialization script.
        bool isComingFromLevelSelectionScene = buildIndex == 1 && !comingFromInitializationScript;
        AndroidCloudSaver.Instance.TrySaveToCloud(isComingFromLevelSelectionScene);


        // With two scenes open, the swap runs across frames: make scene 0 active, unload the scene
        // at index 1 on the next frame, start the new additive load the frame after, and make it
        // active once it finishes. An active TutorialDynamic then fetches its camera again.
        if (SceneManager.sceneCount == 2)
        {
            SceneManager.SetActiveScene(SceneManager.GetSceneAt(0));

            Timing.RunCoroutine(_CoroutCallOnNextFrame(() =>
            {
                SceneManager.UnloadSceneAsync(SceneManager.GetSceneAt(1).buildIndex);

                Timing.RunCoroutine(_CoroutCallOnNextFrame(() =>
                {
                    AsyncOperation asyncOp = SceneManager.LoadSceneAsync(buildIndex, LoadSceneMode.Additive);

                    CallWhen(() =>
                    {
                        SceneManager.SetActiveScene(SceneManager.GetSceneAt(1)); //Faz a cena que acabou de ser criada ser a nova cena ativa

                        if (MonoBehaviourSingletonPersistent<TutorialDynamic>.Instance && MonoBehaviourSingletonPersistent<TutorialDynamic>.Instance.Active)
                            MonoBehaviourSingletonPersistent<TutorialDynamic>.Instance.GetCamera();

                        Vignette.Instance.LoadBar(0.25f);
                    }, () =>
                    {
                        return asyncOp.isDone;
                    });
                }));
            }));
        }

        else
        {
            // With only the base scene open, the new scene is loaded straight away.
            AsyncOperation asyncOp = SceneManager.LoadSceneAsync(buildIndex, LoadSceneMode.Additive);

            CallWhen(() =>
            {
                Vignette.Instance.LoadBar(0.25f);
                SceneManager.SetActiveScene(SceneManager.GetSceneAt(1)); //Faz a cena que acabou de ser criada ser a nova cena ativa
            }, () =>
            {
                return asyncOp.isDone;
            });
        }
    }

    public void ReloadAsync()
    {
        // LoadAsync makes the loaded scene active, so this normally reloads the scene at index 1
        // by unloading it and loading it again.
        int index = SceneManager.GetActiveScene().buildIndex;
        LoadAsync(index);
    }

    /// <summary>
    /// Values below 1 are raised to 1; for example, frames = 0 still waits one frame before action
    /// runs.
    /// </summary>
    public void CallAfterFrames(Action action, int frames)
    {
        if (frames < 1)
            frames = 1;

        Timing.RunCoroutine(_CoroutCallAfterFrames(action, frames));
    }
    IEnumerator<float> _CoroutCallAfterFrames(Action action, int frames)
    {
        while (frames > 0)
        {
            frames--;
            yield return Timing.WaitForOneFrame;
        }
        action();
    }

    IEnumerator<float> _CoroutCallOnNextFrame(Action action)
    {
        yield return Timing.WaitForOneFrame;
        action();
    }

    /// <summary>
    /// Polls function once per frame and runs action one frame after it first returns true, so even
    /// a condition that is already true delays the action by a frame.
    /// </summary>
    public void CallWhen(Action action, Func<bool> function)
    {
        Timing.RunCoroutine(CoroutCallWhen(action, function));
    }
    IEnumerator<float> CoroutCallWhen(Action action, Func<bool> function)
    {
        while (!function())
        {
            yield return Timing.WaitForOneFrame;
        }
        yield return Timing.WaitForOneFrame;
        action();
    }

    /// <summary>
    /// Runs action after time seconds, measured by MEC's WaitForSeconds.
    /// </summary>
    public void CallDelayed(Action action, float time)
    {
        Timing.RunCoroutine(CoroutCallDelayed(action, time));
    }
    IEnumerator<float> CoroutCallDelayed(Action action, float delay)
    {
        yield return Timing.WaitForSeconds(delay);
        action();
    }

    public TutorialDynamic Dynamic
    {
        get
        {
            // Unity's overloaded null test also treats a destroyed object as null, so after
            // DestroyDynamic the next read instantiates a fresh "Tutorial" prefab and hooks its
            // first child's Canvas to the camera named "UI Camera".
            if (objDynamic == null)
            {
                objDynamic = Instantiate(GlobalPrefabs.Prefabs["Tutorial"]);

                Camera c = null;

                foreach (Camera cam in Camera.allCameras)
                    if (cam.name.Equals("UI Camera"))
                    {
                        c = cam;
                        break;
                    }
                if (c == null)
                {
                    Debug.LogError("Faltando UI Camera");
                    return null;
                }

                objDynamic.transform.GetChild(0).GetComponent<Canvas>().worldCamera = c;
            }

            return objDynamic.GetComponent<TutorialDynamic>();
        }
        private set { }
    }
    private GameObject objDynamic;

    public void DestroyDynamic()
    {
        if (Dynamic != null)
        {
            Destroy(Dynamic.gameObject);
            Dynamic = null;
        }
    }

    /// <summary>
    /// Records a win: clears the loss and death counters, then takes the unlock snapshots on either
    /// side of the score save.
    /// </summary>
    public void Won(int score)
    {
        mNumberOfConsecutiveGameLossesWithoutTutorialShown = 0;
        DeathsSinceLastTutorial = 0;
        WonLastLevel = true;

        OnBEFORESaveLevelWonScore();


        // Keeps the higher of the stored score (0 when missing) and the new one: stored 120 with
        // score 90 keeps 120, and stored -1 with score 50 saves 50.
        int currentScore = PlayerPrefsWrapper.GetInt(PlayerPrefsKeys.GetLevelScoreKey(GetCurrentIslandIndexPair().Island.Id, GetCurrentLevel().Index), 0);

        if (currentScore < score) //Tive que refoçar a logica de que uma cena de patch pode invalidar o score salvo pelo script dos níveis (scores negativos invalidam scores mais baixos)
            PlayerPrefsWrapper.SetInt(PlayerPrefsKeys.GetLevelScoreKey(GetCurrentIslandIndexPair().Island.Id, GetCurrentLevel().Index), score);

        OnAFTERSaveLevelWonScore();
    }

    void OnBEFORESaveLevelWonScore()
    {
        AdjacentSpecialIslandUnlockState_BEFORE_LastLevelWin = false;
        BufferedAdjacentSpecialIsland = null;

        IslandIndexPair currentIsland = GetCurrentIslandIndexPair();

        // Only islands with a non-empty SpecialIslandId have an adjacent special island to track;
        // otherwise it stays null and both of its states stay false.
        if (!currentIsland.Island.SpecialIslandId.Equals(string.Empty))
        {
            BufferedAdjacentSpecialIsland = GetIslandById(GetCurrentIslandIndexPair().Island.SpecialIslandId).Island;
            AdjacentSpecialIslandUnlockState_BEFORE_LastLevelWin = BufferedAdjacentSpecialIsland.GetUnlocked();
        }

        BufferedNextIsland = Instance.GetNextIsland();
        // On the last island there is no next island, so both next-island states stay false.
        NextIslandUnlockState_BEFORE_LastLevelWin = BufferedNextIsland != null ? BufferedNextIsland.GetUnlocked() : false;
    }

    void OnAFTERSaveLevelWonScore()
    {
        AdjacentSpecialIslandUnlockState_AFTER_LastLevelWin = false;
        if (BufferedAdjacentSpecialIsland != null)
            AdjacentSpecialIslandUnlockState_AFTER_LastLevelWin = BufferedAdjacentSpecialIsland.GetUnlocked();


        NextIslandUnlockState_AFTER_LastLevelWin = BufferedNextIsland != null ? BufferedNextIsland.GetUnlocked() : false;
    }

    public void ClearAdjacentSpecialIslandUnlockStates()
    {
        AdjacentSpecialIslandUnlockState_BEFORE_LastLevelWin = false;
        AdjacentSpecialIslandUnlockState_AFTER_LastLevelWin = false;
        BufferedAdjacentSpecialIsland = null;
    }

    public void ClearNextIslandUnlockStates()
    {
        NextIslandUnlockState_BEFORE_LastLevelWin = false;
        NextIslandUnlockState_AFTER_LastLevelWin = false;
        BufferedNextIsland = null;
    }

    /// <summary>
    /// Makes the following level playable by writing score 0 when its key is missing or negative,
    /// without ever lowering a positive score: -1 becomes 0, 80 stays 80. Nothing happens when
    /// TryGetNextLevelAndItsIsland finds no next level.
    /// </summary>
    public void UnlockNextLevel()
    {
        Level nextLevel;
        Island islandOfNextLevel;
        if (TryGetNextLevelAndItsIsland(out nextLevel, out islandOfNextLevel))
        {
            string nextLevelKey = PlayerPrefsKeys.GetLevelScoreKey(islandOfNextLevel.Id, nextLevel.Index);

            if (!PlayerPrefsWrapper.HasKey(nextLevelKey) || PlayerPrefsWrapper.GetInt(nextLevelKey, 0) < 0)
                PlayerPrefsWrapper.SetInt(nextLevelKey, 0);
        }
    }

    public void Lost()
    {
        WonLastLevel = false;
        mNumberOfConsecutiveGameLossesWithoutTutorialShown++;
    }

    /// <summary>
    /// Decides after a death, or after a call from a tutorial that does not count as a death,
    /// whether to start a tutorial and which one; it returns true only when one was started.
    /// </summary>
    public bool TryTutorialCall(bool fromTutorial)
    {
        if (!fromTutorial)
            DeathsSinceLastTutorial++;

        // Basic branch: the first island below level 7; the first island above level 7 after
        // MAX_CONSECUTIVE_SPECIAL_TUT_CALLS special tutorials in a row; or the second island above
        // level 1 after enough losses without a tutorial. Level 7 on the first island never
        // matches here and always reaches the special branch.
        if ((CurrentIslandId == CurrentProgression.Islands[0].Id && CurrentLevelIndex < 7) ||
            (CurrentIslandId == CurrentProgression.Islands[0].Id && CurrentLevelIndex > 7 && mConsecutiveSpecialTutorialCalls >= MAX_CONSECUTIVE_SPECIAL_TUT_CALLS) ||
            (CurrentIslandId == CurrentProgression.Islands[1].Id && CurrentLevelIndex > 1 && mNumberOfConsecutiveGameLossesWithoutTutorialShown >= MIN_CONSECUTIVE_LOSSES_TO_SHOW_BASIC_ON_ISLAND_B))
        {
            // Outside tutorials, fewer than 2 deaths returns false without touching the counters.
            if (!fromTutorial && DeathsSinceLastTutorial < 2)
                return false;

            // Example: a count of 0 shows Basic1 and leaves the count at 1, so the next basic call
            // shows Basic2.
            switch (mBasicTutorialCount++ % 2)
            {
                case 0:
                    Timing.RunCoroutine(Dynamic._RunTutorial(true, Grid.instance.IsTutorialStatic, TutorialDynamic.TutorialTypes.Basic1));
                    break;

                case 1:
                    Timing.RunCoroutine(Dynamic._RunTutorial(true, Grid.instance.IsTutorialStatic, TutorialDynamic.TutorialTypes.Basic2));
                    break;
            }

            // A basic tutorial restarts both streaks, so on the first island above level 7 the
            // next qualifying call goes back to the special branch.
            mConsecutiveSpecialTutorialCalls = 0;
            mNumberOfConsecutiveGameLossesWithoutTutorialShown = 0;
        }

        else if (CurrentIslandId == CurrentProgression.Islands[0].Id && CurrentLevelIndex >= 7)
        {
            if (GetCurrentLevel().IsTutorial) //Se for um nível de tutorial, mostra o tuto independente do número de mortes
            {
                Timing.RunCoroutine(Dynamic._RunTutorial(true, Grid.instance.IsTutorialStatic, TutorialDynamic.TutorialTypes.Special));
            }
            else
            {
                if (!fromTutorial && DeathsSinceLastTutorial < 2)
                    return false;

                bool mustHaveSpecialTuts = true;
                if (mustHaveSpecialTuts)
                {
                    Timing.RunCoroutine(Dynamic._RunTutorial(true, Grid.instance.IsTutorialStatic, TutorialDynamic.TutorialTypes.Special));
                    // Counts special tutorials in a row; at MAX_CONSECUTIVE_SPECIAL_TUT_CALLS the
                    // basic branch takes over for levels above 7.
                    mConsecutiveSpecialTutorialCalls++;
                }
                else
                    return false;
            }
        }

        else if (CurrentIslandId == CurrentProgression.Islands[2].Id)
        {
            if (GetCurrentLevel().IsTutorial) //Se for um nível de tutorial, mostra o tuto independente do número de mortes
            {
                Timing.RunCoroutine(Dynamic._RunTutorial(true, Grid.instance.IsTutorialStatic, TutorialDynamic.TutorialTypes.Radial));
            }
            else
            {
                // Outside a tutorial level there is no death threshold here: the radial tutorial
                // shows only when a cell returned by GetSurroundingCells around the player's cell
                // has type Count.
                bool existRadialCells = false;

                // The player's cell is the GridCell on the player's parent transform.
                GridCell centralCell = Grid.instance.GetPlayer().transform.parent.GetComponent<GridCell>();

                foreach (GridCell cell in Grid.instance.GetSurroundingCells(centralCell.GridIndex.X, centralCell.GridIndex.Y))
                    if (cell.Type == Sweeper.Types.Count)
                    {
                        existRadialCells = true;
                        break;
                    }

                if (existRadialCells)
                    Timing.RunCoroutine(Dynamic._RunTutorial(true, Grid.instance.IsTutorialStatic, TutorialDynamic.TutorialTypes.Radial));
                else
                    return false;
            }
        }

        else
            return false;

        // Reached only when a tutorial was started; every false return above leaves the death
        // count in place.
        DeathsSinceLastTutorial = 0;
        return true;
    }

    #region Levels

    /// <summary>
    /// Builds IslandColors once, in the same order as CurrentProgression.Islands, with the island's
    /// Back colour in a and c and its Pattern colour in b; later calls return at once.
    /// </summary>
    public void SaveIslandColors()
    {
        if (IslandColors != null)
            return;

        Island[] islands = CurrentProgression.Islands;
        IslandColors = new ColorStruct[islands.Length];

        for (int i = 0; i < islands.Length; i++)
        {
            IslandObject obj = IslandObject.GetIslandObjectById(islands[i].Id);
            IslandColors[i] = new ColorStruct(obj.Back, obj.Pattern, obj.Back);
        }
    }

    public struct ColorStruct
    {
        public Color a, b, c;

        public ColorStruct (Color a, Color b, Color c)
        {
            this.a = a;
            this.b = b;
            this.c = c;
        }
    }

    /// <summary>
    /// An island together with its position in CurrentProgression.Islands; GetIslandById returns
    /// (null, -1) when no island has the id.
    /// </summary>
    public struct IslandIndexPair
    {
        public Island Island;
        public int Index;

        public IslandIndexPair (Island island, int index)
        {
            this.Island = island;
            this.Index = index;
        }
    }

    public string CurrentIslandId;
    /// <summary>
    /// 1-based: GetCurrentLevel reads Levels[CurrentLevelIndex - 1], and IsLastLevelOfCurrentIsland
    /// compares it to Levels.Length.
    /// </summary>
    public int CurrentLevelIndex;
    public Progression CurrentProgression;
    public ColorStruct[] IslandColors;

    /// <summary>
    /// Expects CurrentIslandId to name an island in the progression; an unknown id gives island
    /// index -1.
    /// </summary>
    public Level GetCurrentLevel()
    {
        int islandIndex = GetCurrentIslandIndexPair().Index;
        return CurrentProgression.Islands[islandIndex].Levels[CurrentLevelIndex - 1];
    }

    public IslandIndexPair GetCurrentIslandIndexPair()
    {
        return GetIslandById(CurrentIslandId);
    }

    public IslandIndexPair GetIslandById(string id)
    {
        for (int i = 0; i < CurrentProgression.Islands.Length; i++)
            if (CurrentProgression.Islands[i].Id.Equals(id))
                return new IslandIndexPair(CurrentProgression.Islands[i], i);

        return new IslandIndexPair(null, -1);
    }

    public Island GetIslandByIndex(int index)
    {
        if (index < CurrentProgression.Islands.Length)
            return CurrentProgression.Islands[index];

        return null;
    }

    public void UpdateCurrentIslandAndLevelVariables (ButtonLevel button)
    {
        CurrentIslandId = button.IslandObj.GetIslandId();
        CurrentLevelIndex = button.Level;
    }

    public bool IsLastLevelOfCurrentIsland()
    {
        Island currentIsland = GetCurrentIslandIndexPair().Island;
        return currentIsland.Levels.Length == CurrentLevelIndex;
    }

    public Island GetNextIsland()
    {
        int index = GetCurrentIslandIndexPair().Index;
        if (index >= CurrentProgression.Islands.Length - 1)
            return null;

        return GetIslandByIndex(index + 1);
    }

    public Level GetNextLevel()
    {
        // Treats Level.Index as 1-based. With 10 levels, Index 4 gives position 3 and returns
        // Levels[4]. Index 10 moves on to the next island's first level, or returns null when
        // there is no next island or it is special.
        int levelIndex = GetCurrentLevel().Index - 1;
        if (levelIndex >= GetCurrentIslandIndexPair().Island.Levels.Length - 1)
        {
            Island nextIsland = GetNextIsland();
            if (nextIsland == null || nextIsland.IsSpecial)
                return null;

            return nextIsland.Levels[0];
        }

        return GetCurrentIslandIndexPair().Island.Levels[levelIndex + 1];
    }

    /// <summary>
    /// Same rule as GetNextLevel, but also returns the island that owns the next level and reports
    /// success as a bool.
    /// </summary>
    public bool TryGetNextLevelAndItsIsland (out Level nextLevel, out Island itsIsland)
    {
        int levelIndex = GetCurrentLevel().Index - 1;
        if (levelIndex >= GetCurrentIslandIndexPair().Island.Levels.Length - 1)
        {
            Island nextIsland = GetNextIsland();
            if (nextIsland == null || nextIsland.IsSpecial)
            {
                nextLevel = null;
                itsIsland = null;
                return false;
            }

            nextLevel = nextIsland.Levels[0];
            itsIsland = nextIsland;
            return true;
        }

        nextLevel = GetCurrentIslandIndexPair().Island.Levels[levelIndex + 1];
        itsIsland = GetCurrentIslandIndexPair().Island;
        return true;
    }

    /// <summary>
    /// Advances CurrentLevelIndex; a next Index of 1 means the level is on the next island, so
    /// CurrentIslandId moves too. GetNextIsland still works after the index change because it
    /// depends only on CurrentIslandId.
    /// </summary>
    public void GoToNextLevel()
    {
        Level nextLevel = GetNextLevel();
        if (nextLevel == null)
            return;

        this.CurrentLevelIndex = nextLevel.Index;
        if (this.CurrentLevelIndex == 1)
        {
            Island nextIsland = GetNextIsland();
            if (nextIsland == null)
                return;

            this.CurrentIslandId = nextIsland.Id;
        }
    }

    /// <summary>
    /// Sums the saved scores for every level, counting missing keys and negative values as 0:
    /// scores of -1, 30 and 50 give 80.
    /// </summary>
    public int GetIslandScore(Island island)
    {
        int total = 0;

        for (int i = 0; i < island.Levels.Length; i++)
        {
            int score = PlayerPrefsWrapper.GetInt(PlayerPrefsKeys.GetLevelScoreKey(island.Id, island.Levels[i].Index), 0);
            total += Mathf.Max(0, score);
        }

        return total;
    }

    #endregion
}

/*
 * Keeps game progress in a Google Play Games saved game by packing player prefs and per-level
 * scores into a bracketed ASCII string. The static constructor creates one hidden instance. That
 * instance counts time toward the next save once Initialize has succeeded for an authenticated
 * player. Initialize triggers one load: the saved game is opened with longest-playtime conflict
 * resolution. SavedGameOpened then either reads the cloud data into prefs, when the cloud playtime
 * is larger, or turns saving on and writes the local data. The mSaving flag tells the shared open
 * and select callbacks which way a request goes, so it must be set before each open.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using UnityEngine;

using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames.BasicApi;

public class AndroidCloudSaver : MonoBehaviour
{
    /// <summary>
    /// Used as the saved-game name; when it is empty, load and save go through the Play Games
    /// selection UI instead.
    /// </summary>
    private const string CLOUD_FILE_NAME = "SweeperGenius_CloudSave";
    /// <summary>
    /// Throttle window for TrySaveToCloud: 3 × 60 = 180 seconds between unforced saves.
    /// </summary>
    private const float MINIMUM_SECONDS_BETWEEN_SAVES = 3.0f * 60.0f;

    /// <summary>
    /// Set once by Initialize for an authenticated player; it gates the save timer and SaveToCloud.
    /// </summary>
    private bool mInitialized;
    /// <summary>
    /// Direction of the pending request, read by SavedGameSelected and SavedGameOpened;
    /// LoadFromCloud clears it and SaveToCloud sets it.
    /// </summary>
    private bool mSaving;
    private string mAutoSaveName;
    private Texture2D mScreenImage;

    /// <summary>
    /// Seconds counted by Update after initialization; reset only when SaveToCloud gets past its
    /// guards.
    /// </summary>
    private float mTimeElapsedSinceLastSave;


    public static AndroidCloudSaver Instance
    {
        get;
        private set;
    }

    /// <summary>
    /// Must be true for SaveToCloud to write; the load path turns it on when local playtime is not
    /// behind the cloud.
    /// </summary>
    public bool SaveEnabled
    {
        get;
        set;
    }


    /// <summary>
    /// Runs before the first use of the class, so Instance refers to a component on its own new
    /// GameObject.
    /// </summary>
    static AndroidCloudSaver()
    {
        GameObject gameObj = new GameObject("AndroidCloudSaver");
        AndroidCloudSaver.Instance = gameObj.AddComponent<AndroidCloudSaver>();
    }

    void Awake()
    {
        // Keeps the saver's GameObject across scene loads so its timer and cached cover image
        // survive.
        DontDestroyOnLoad(this);
    }

    void Update()
    {
        if (this.mInitialized)
        {
            this.mTimeElapsedSinceLastSave += Time.deltaTime;
        }
    }

    /// <summary>
    /// Going to the background forces a save, bypassing the 180-second throttle.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            this.TrySaveToCloud(true);
        }
    }

    void OnApplicationQuit()
    {
        this.TrySaveToCloud(true);
    }

    /// <summary>
    /// Does nothing until the player is authenticated, so it can be called again later; the first
    /// call that passes starts the timer and loads once.
    /// </summary>
    public void Initialize()
    {
        if (!AchievementInterface.Autenticated)
        {
            return;
        }

        if (!this.mInitialized)
        {
            this.mInitialized = true;
            this.mTimeElapsedSinceLastSave = 0.0f;
            this.LoadFromCloud();
        }
    }

    public void LoadFromCloud()
    {
        Debug.Log("[SWEEPER] Loading game progress from the cloud.");

        this.mSaving = false;

        string cloudFileName = CLOUD_FILE_NAME;

        // With the fixed nonempty name the else branch runs, and because mSaving is false,
        // SavedGameOpened treats the open as a load.
        if (cloudFileName == null || cloudFileName.Equals(string.Empty))
        {
            ((PlayGamesPlatform)Social.Active).SavedGame.ShowSelectSavedGameUI("Select saved game to load", 4, false, false, SavedGameSelected);
        }
        else
        {
            ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(cloudFileName, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, SavedGameOpened);
        }
    }

    public void TrySaveToCloud(bool force = false)
    {
        // Runs before the throttle check, even when no save follows.
        GameManager.Instance.UpdatePlaytime();

        // Example: with 200 s elapsed, 200 compared with 180 is positive, so it saves; at 90 s
        // only a forced call saves.
        if (this.mTimeElapsedSinceLastSave.CompareTo(MINIMUM_SECONDS_BETWEEN_SAVES) >= 0 || force)
        {
            this.SaveToCloud();
        }
    }

    /// <summary>
    /// Returns silently, without resetting the timer, when the player is not authenticated, not
    /// initialized or saving is not enabled.
    /// </summary>
    private void SaveToCloud()
    {
        if (!AchievementInterface.Autenticated)
        {
            return;
        }

        if (!this.mInitialized)
        {
            return;
        }

        if (!this.SaveEnabled)
        {
            return;
        }

        string cloudFileName = CLOUD_FILE_NAME;
        // Set before opening so the asynchronous SavedGameOpened callback commits data instead of
        // reading it.
        this.mSaving = true;

        if (cloudFileName == null || cloudFileName.Equals(string.Empty))
        {
            ((PlayGamesPlatform)Social.Active).SavedGame.ShowSelectSavedGameUI("Save game progress", 4, true, true, SavedGameSelected);
        }
        else
        {
            ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(cloudFileName, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, SavedGameOpened);
        }

        // Reset as soon as the request is sent, not when the write is confirmed, so after a failed
        // write the next unforced save still waits 180 s.
        this.mTimeElapsedSinceLastSave = 0.0f;
    }

    /// <summary>
    /// Serializes twelve fixed settings followed by one score per level, in island then level
    /// order, each as "[value] "; e.g. playtime 12.5 and paying flag 1 begin "[12.5] [1] ".
    /// BytesToPlayerPrefs reads the values back by position, so both lists must keep the same
    /// order.
    /// </summary>
    private byte[] PlayerPrefsToBytes()
    {
        string[] preferredSaveValues = new string[]
        {
            PlayerPrefsWrapper.GetFloat(PlayerPrefsKeys.PLAYTIME, 0.0f).ToString(),
            PlayerPrefsWrapper.GetInt(PlayerPrefsKeys.IS_PAYING_USER, 1).ToString(),
            PlayerPrefsWrapper.GetInt(PlayerPrefsKeys.IS_SOUND_ENABLED, -1).ToString(),
            PlayerPrefsWrapper.GetString(PlayerPrefsKeys.SELECTED_LANGUAGE, "-1"),
            PlayerPrefsWrapper.GetString(PlayerPrefsKeys.CURRENTLY_SELECTED_ISLAND_ID, "-1"),
            PlayerPrefsWrapper.GetInt(PlayerPrefsKeys.CURRENTLY_SELECTED_LEVEL_1BASED_INDEX, -1).ToString(),
            PlayerPrefsWrapper.GetInt(PlayerPrefsKeys.FINISHED_THE_GAME, -1).ToString(),
            PlayerPrefsWrapper.GetInt(PlayerPrefsKeys.FINISHED_THE_GAME_ADVANCED_LEVELS, -1).ToString(),
            PlayerPrefsWrapper.GetInt(PlayerPrefsKeys.DEATH_COUNT, 0).ToString(),
            PlayerPrefsWrapper.GetInt(PlayerPrefsKeys.SWEEP_COUNT, 0).ToString(),
            PlayerPrefsWrapper.GetInt(PlayerPrefsKeys.IS_MUSIC_ENABLED, 1).ToString(),
            PlayerPrefsWrapper.GetInt(PlayerPrefsKeys.LAST_BOX_TUTORIAL_PAGE, 0).ToString()
        };

        List<string> saveValuesList = new List<string>(preferredSaveValues);
        Island[] islandList = GameManager.Instance.CurrentProgression.Islands;

        for (int i = 0; i < islandList.Length; i++)
        {
            Island island = islandList[i];
            Level[] levelList = island.Levels;

            for (int j = 0; j < levelList.Length; j++)
            {
                Level level = levelList[j];
                // A level with no stored score is written as -1.
                saveValuesList.Add(PlayerPrefsWrapper.GetInt(PlayerPrefsKeys.GetLevelScoreKey(island.Id, level.Index), -1).ToString());
            }
        }

        string saveDataString = string.Empty;

        for (int i = 0; i < saveValuesList.Count; i++)
        {
            saveDataString += "[" + saveValuesList[i] + "] ";
        }

        return Encoding.ASCII.GetBytes(saveDataString);
    }

    /// <summary>
    /// Reads values back by position: the first twelve bracketed tokens go to the fixed settings,
    /// and the remaining tokens go to level scores in the island and level order PlayerPrefsToBytes
    /// uses.
    /// </summary>
    private void BytesToPlayerPrefs(byte[] bytes)
    {
        int iter = 0;
        string savedData = Encoding.ASCII.GetString(bytes);

        // Matches one bracketed token of non-space characters, e.g. "[12.5]".
        Regex regex = new Regex("\\[\\S+\\]");
        MatchCollection matches = regex.Matches(savedData);

        // An empty or unreadable blob leaves local prefs untouched; a blob saved before levels were
        // added restores the scores it holds, and the added levels keep their local ones.
        if (matches.Count <= 0)
        {
            return;
        }

        // Playtime is written directly, without the -1 check that Setprefs applies.
        PlayerPrefsWrapper.SetFloat(PlayerPrefsKeys.PLAYTIME, float.Parse(Regex.Replace(matches[iter++].Value, "[\\[\\]]", string.Empty)));
        this.Setprefs(PlayerPrefsKeys.IS_PAYING_USER, matches[iter++].Value, true);
        this.Setprefs(PlayerPrefsKeys.IS_SOUND_ENABLED, matches[iter++].Value, true);
        this.Setprefs(PlayerPrefsKeys.SELECTED_LANGUAGE, matches[iter++].Value, false);
        this.Setprefs(PlayerPrefsKeys.CURRENTLY_SELECTED_ISLAND_ID, matches[iter++].Value, false);
        this.Setprefs(PlayerPrefsKeys.CURRENTLY_SELECTED_LEVEL_1BASED_INDEX, matches[iter++].Value, true);
        this.Setprefs(PlayerPrefsKeys.FINISHED_THE_GAME, matches[iter++].Value, true);
        this.Setprefs(PlayerPrefsKeys.FINISHED_THE_GAME_ADVANCED_LEVELS, matches[iter++].Value, true);
        this.Setprefs(PlayerPrefsKeys.DEATH_COUNT, matches[iter++].Value, true);
        this.Setprefs(PlayerPrefsKeys.SWEEP_COUNT, matches[iter++].Value, true);
        this.Setprefs(PlayerPrefsKeys.IS_MUSIC_ENABLED, matches[iter++].Value, true);
        this.Setprefs(PlayerPrefsKeys.LAST_BOX_TUTORIAL_PAGE, matches[iter++].Value, true);

        Island[] islandList = GameManager.Instance.CurrentProgression.Islands;

        for (int i = 0; i < islandList.Length; i++)
        {
            Level[] levelList = islandList[i].Levels;

            for (int j = 0; j < levelList.Length && iter < matches.Count; j++)
            {
                string levelScoreKeyString = PlayerPrefsKeys.GetLevelScoreKey(islandList[i].Id, levelList[j].Index);
                int localSavedLevelScorePlayerPrefs = PlayerPrefsWrapper.GetInt(levelScoreKeyString, -1);
                // Brackets are stripped before parsing: "[55]" becomes 55, which replaces a local
                // 40 but not a local 70, and a cloud -1 never replaces anything.
                int cloudSavedLevelScorePlayerPrefs = int.Parse(Regex.Replace(matches[iter++].Value, "[\\[\\]]", string.Empty));

                // Scores are merged by keeping the higher value, so a cloud restore never lowers a
                // local score; other prefs are overwritten unless the copy holds the -1 mark.
                if (cloudSavedLevelScorePlayerPrefs > localSavedLevelScorePlayerPrefs)
                {
                    PlayerPrefsWrapper.SetInt(levelScoreKeyString, cloudSavedLevelScorePlayerPrefs);
                }
            }
        }
    }

    private void Setprefs(string key, string val, bool isInt)
    {
        // PlayerPrefsToBytes writes -1 for a setting never set, which leaves the local one as it is.
        if (Regex.Replace(val, "[\\[\\]]", string.Empty) == "-1")
        {
            return;
        }

        if (isInt)
        {
            // An integer key's token goes through int.Parse, while string keys such as the
            // language keep the text as stored.
            PlayerPrefsWrapper.SetInt(key, int.Parse(Regex.Replace(val, "[\\[\\]]", string.Empty)));
        }
        else
        {
            PlayerPrefsWrapper.SetString(key, Regex.Replace(val, "[\\[\\]]", string.Empty));
        }
    }

    /// <summary>
    /// A null blob from the read is ignored; otherwise prefs are overwritten or merged.
    /// </summary>
    private void ProcessCloudData(byte[] cloudData)
    {
        if (cloudData == null)
        {
            return;
        }

        this.BytesToPlayerPrefs(cloudData);
    }

    /// <summary>
    /// Handles the selection UI used when the file name is empty; the picked saved game is then
    /// opened through the same SavedGameOpened path.
    /// </summary>
    private void SavedGameSelected(SelectUIStatus status, ISavedGameMetadata game)
    {
        if (status == SelectUIStatus.SavedGameSelected)
        {
            string filename = game.Filename;

            // When saving, an empty selected name is replaced by the fixed name; a load passes the
            // name on unchanged.
            if (this.mSaving && (filename == null || filename.Length == 0))
            {
                filename = CLOUD_FILE_NAME;
            }

            ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, SavedGameOpened);
        }
        else
        {
            Debug.LogWarning("Error selecting save game: " + status);
        }
    }

    private void SavedGameOpened(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            // Runs before PLAYTIME is read, so both the save metadata and the load comparison use
            // the value after this update.
            GameManager.Instance.UpdatePlaytime();

            TimeSpan playtime = TimeSpan.FromSeconds(PlayerPrefsWrapper.GetFloat(PlayerPrefsKeys.PLAYTIME, 0.0f));

            if (this.mSaving)
            {
                Debug.Log("[SWEEPER] INSIDE SAVING ROUTINE:::");

                // The screenshot is taken once and kept as the cover image of every later save.
                if (this.mScreenImage == null)
                {
                    this.mScreenImage = this.CaptureScreenshot();
                }

                // A missing screenshot leaves the cover image out of the metadata instead of
                // stopping the save.
                byte[] pngCoverImage = this.mScreenImage != null ? this.mScreenImage.EncodeToPNG() : null;
                byte[] saveDataBytes = this.PlayerPrefsToBytes();

                SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder()
                    .WithUpdatedPlayedTime(playtime)
                    .WithUpdatedDescription("Saved Game at " + DateTime.Now);

                if (pngCoverImage != null)
                {
                    builder = builder.WithUpdatedPngCoverImage(pngCoverImage);
                }

                SavedGameMetadataUpdate metadata = builder.Build();

                ((PlayGamesPlatform)Social.Active).SavedGame.CommitUpdate(game, metadata, saveDataBytes, SavedGameWritten);
            }
            else
            {
                this.mAutoSaveName = game.Filename;

                string cloudMsg = string.Format("Cloud Playtime: {0}\nLocal playtime: {1}", game.TotalTimePlayed, playtime);

                // Example: cloud 1:00:00 against local 0:45:00 loads the cloud copy; an equal or
                // smaller cloud time goes to the save branch.
                if (game.TotalTimePlayed > playtime)
                {
                    Debug.Log("[SWEEPER] CLOUD PLAYTIME IS BIGGER THAN LOCAL PLAYTIME::: Loading");
                    ((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData(game, SavedGameLoaded);
                }
                else
                {
                    Debug.Log("[SWEEPER] LOCAL PLAYTIME IS BIGGER THAN CLOUD PLAYTIME::: Saving");
                    // Enabled here so the following SaveToCloud call passes its guard and uploads
                    // the local progress.
                    this.SaveEnabled = true;
                    this.SaveToCloud();
                }
            }
        }
        else
        {
            Debug.LogWarning("Error opening game: " + status);
        }
    }

    private Texture2D CaptureScreenshot()
    {
        // The texture is fixed at 700 × 1024; ReadPixels copies from the screen's lower-left
        // corner into it at (0, 0).
        Texture2D thumb = new Texture2D(700, 1024);
        thumb.ReadPixels(new Rect(0.0f, 0.0f, Screen.width, Screen.width / 700 * 1024), 0, 0);

        return thumb;
    }

    /// <summary>
    /// Prefs are written first, then LoadState is called on the current progression.
    /// </summary>
    private void SavedGameLoaded(SavedGameRequestStatus status, byte[] data)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            this.ProcessCloudData(data);
            GameManager.Instance.CurrentProgression.LoadState();
        }
        else
        {
            Debug.LogWarning("Error reading game: " + status);
        }
    }

    private void SavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status != SavedGameRequestStatus.Success)
        {
            Debug.LogWarning("Error saving game: " + status);
        }
    }
}

/*
 * Boots the game at startup and keeps this object alive across scenes. Awake carries on only when
 * at most one GameManager exists, and Initialize applies input, frame-rate and sleep settings,
 * seeds first-run PlayerPrefs values and starts achievement authentication. The rest of the setup
 * (paying-user flag, cloud saver, vignette, audio, pools, GameManager, tutorials and the
 * achievement catch-up) runs inside the authentication callback, whatever the outcome. That
 * callback ends by closing the loading curtain, whose own callback destroys the startup background
 * and loads scene index 1.
 */
using UnityEngine;
using System.Collections.Generic;
using peldador.Utils;

public class InitializationScript: MonoBehaviour
{
    [SerializeField]
    private GameObject InitializationBackground = null;

    /// <summary>
    /// Seconds to wait before closing the curtain when authentication succeeded; on failure the
    /// curtain is called at once.
    /// </summary>
    private const float DELAY_BEFORE_CLOSING_CURTAIN_ON_SUCCESSFUL_LOGIN = 1f;

    private void Awake()
    {
        // When more than one GameManager is found, this object destroys itself and returns before
        // DontDestroyOnLoad and Initialize, so it neither persists nor runs any of the setup
        // below.
        if(FindObjectsOfType<GameManager>().Length > 1)
        {
            Destroy(gameObject);
            return;
        }
        
        // Keeps this object across scene loads, so it stays alive while the asynchronous callbacks
        // below are pending.
        DontDestroyOnLoad(gameObject);

        Initialize();
    }

    private void Initialize()
    {
        CodeAnimationManager.Initialize();
        
        // Allows a single touch only, targets 60 frames per second and keeps the screen from
        // dimming while the game runs.
        Input.multiTouchEnabled = false;
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        
        // These PlayerPrefs seeds run before authentication starts, so they are stored before the
        // callback initializes the cloud saver and GameManager.
        UnlockFirstLevel();
        TrySaveSmallPlaytime();
        
        AchievementInterface.Initialize();
        // The callback runs the same setup for both outcomes; success only decides whether the
        // curtain waits DELAY_BEFORE_CLOSING_CURTAIN_ON_SUCCESSFUL_LOGIN before closing.
        AchievementInterface.Authenticate(delegate(bool success)
        {   
            // Stores 1 under the paying-user key every time the callback runs, regardless of
            // success.
            SetPayingUser();
           
            AndroidCloudSaver.Instance.Initialize();


            Vignette.Instance.Initialize();
            InitSoundEffectsPlayer();
            InitMusicPlayer();
            InitPools();

            GameManager.Instance.Initialize();
            BoxedTutorialDict.Initialize();
            
            // Called inside the callback, so it runs only after Authenticate has reported back.
            TryUnlockPossiblyBlockedAchievements();
            
            // On success LeanTween calls the curtain after 1 second; on failure it is called
            // immediately.
            if(success == true)
            {
                LeanTween.delayedCall(DELAY_BEFORE_CLOSING_CURTAIN_ON_SUCCESSFUL_LOGIN, CallLoadingCurtain);
            }
            else
            {
                CallLoadingCurtain();
            }
        });
    }
    
    private void CallLoadingCurtain()
    {
        // The background is destroyed and scene index 1 is loaded only inside the callback passed
        // to Vignette.Activate(true, …).
        Vignette.Instance.Activate(true,
        delegate
        {
            Destroy(InitializationBackground);
            
            GameManager.Instance.LoadAsync(1, true);
        });
    }

    /// <summary>
    /// Re-reports achievements from the stored counters on every launch, so thresholds crossed
    /// earlier are reported again at 100. Each threshold is checked on its own: a sweep count of
    /// 2500 reports Achievement13 and Achievement14 but not Achievement15, and a missing death
    /// counter reads as 0 and reports none.
    /// </summary>
    private void TryUnlockPossiblyBlockedAchievements()
    {
        int sweep_count = PlayerPrefsWrapper.GetInt(PlayerPrefsKeys.SWEEP_COUNT, 0);
        if(sweep_count >= 500)
        {
            AchievementInterface.ReportAchievement(Achievements.Achievement13, 100f);
        }
        if(sweep_count >= 2000)
        {
            AchievementInterface.ReportAchievement(Achievements.Achievement14, 100f);
        }
        if(sweep_count >= 5000)
        {
            AchievementInterface.ReportAchievement(Achievements.Achievement15, 100f);
        }

        int death_count = PlayerPrefsWrapper.GetInt(PlayerPrefsKeys.DEATH_COUNT, 0);
        if(death_count >= 50)
        {
            AchievementInterface.ReportAchievement(Achievements.Achievement16, 100f);
        }
        if(death_count >= 150)
        {
            AchievementInterface.ReportAchievement(Achievements.Achievement17, 100f);
        }
        if(death_count >= 300)
        {
            AchievementInterface.ReportAchievement(Achievements.Achievement18, 100f);
        }
    }

    private void UnlockFirstLevel()
    {
        // We first assumed that only the second level would be unlocked at startup,
        // since its corresponding score key was created beforehand.
        // Instead of messing with the grid code, though, a score of zero (basic level completion) was assigned
        // to the first level, setting it the same way as any completed level.

        Island firstIsland = GameManager.Instance.CurrentProgression.Islands[0]; // Dirty assumptions
        Level firstLevel = firstIsland.Levels[0];
        // The key is built from the first island's Id and the first level's Index, the same way
        // IslandObject reads level scores.
        string scoreKey = PlayerPrefsKeys.GetLevelScoreKey(firstIsland.Id, firstLevel.Index);

        // -1 is the no-score default, so an existing score, including 0, is never overwritten; the
        // 0 is written through both raw PlayerPrefs and the wrapper.
        if(PlayerPrefsWrapper.GetInt(scoreKey, -1) == -1)
        {
            PlayerPrefs.SetInt(scoreKey, 0);
            PlayerPrefsWrapper.SetInt(scoreKey, 0);
        }
    }
    
    /// <summary>
    /// Seeds the playtime value with 5 only when the key is missing, leaving any stored playtime
    /// unchanged.
    /// </summary>
    private void TrySaveSmallPlaytime()
    {
        if(PlayerPrefsWrapper.HasKey(PlayerPrefsKeys.PLAYTIME) == false)
        {
            PlayerPrefsWrapper.SetFloat(PlayerPrefsKeys.PLAYTIME, 5f);
        }
    }
    
    private void SetPayingUser()
    {
        PlayerPrefsWrapper.SetInt(PlayerPrefsKeys.IS_PAYING_USER, 1);
    }

    private void InitSoundEffectsPlayer()
    {
        // Per-clip volume overrides handed to SoundEffectsPlayer.Init; clips not listed get no
        // override from this data.
        SoundEffectsPlayerInitData initData = new SoundEffectsPlayerInitData();
        initData.AddChangedVolumes(new KeyValuePair<string, float>[]
            {
                new KeyValuePair<string, float>("audio-windy-1", 0.3f),
                new KeyValuePair<string, float>("audio-windy-2", 0.5f),

                new KeyValuePair<string, float>("sfx-advunlock-1-zoom-in", 0.5f),
                new KeyValuePair<string, float>("sfx-advunlock-2-shake", 0.5f),
                new KeyValuePair<string, float>("sfx-advunlock-3-open", 0.5f),
                new KeyValuePair<string, float>("sfx-advunlock-4-focus", 0.5f),
                new KeyValuePair<string, float>("sfx-advunlock-5-ui-in", 0.5f),
                new KeyValuePair<string, float>("sfx-advunlock-5-ui-out", 0.5f),
                new KeyValuePair<string, float>("sfx-advunlock-6-zoom-out", 0.5f),
            
                new KeyValuePair<string, float>("sfx-endscreen-bg-1star", 0.7f),
                new KeyValuePair<string, float>("sfx-endscreen-bg-2star", 0.7f),
                new KeyValuePair<string, float>("sfx-endscreen-bg-3star", 0.7f),
                new KeyValuePair<string, float>("sfx-endscreen-in", 0.5f),
                new KeyValuePair<string, float>("sfx-endscreen-star1-start", 0.6f),
                new KeyValuePair<string, float>("sfx-endscreen-star1-stop", 0.6f),
                new KeyValuePair<string, float>("sfx-endscreen-star2-start", 0.8f),
                new KeyValuePair<string, float>("sfx-endscreen-star2-stop", 0.8f),
                new KeyValuePair<string, float>("sfx-endscreen-star3-start", 1.0f),
                new KeyValuePair<string, float>("sfx-endscreen-star3-stop", 1.0f),
            
                new KeyValuePair<string, float>("sfx-gameplay-ari-chegando", 0.5f),
                new KeyValuePair<string, float>("sfx-gameplay-ari-morrendo-warmup", 0.5f),
                new KeyValuePair<string, float>("sfx-gameplay-ari-morrendo-voz", 0.4f),
                new KeyValuePair<string, float>("sfx-gameplay-ari-morrendo-explosao", 0.5f),
                new KeyValuePair<string, float>("sfx-gameplay-ari-morrendo-fumaca", 0.15f),
                new KeyValuePair<string, float>("sfx-gameplay-ari-roncando-1", 0.3f),
                new KeyValuePair<string, float>("sfx-gameplay-ari-roncando-2", 0.3f),
                new KeyValuePair<string, float>("sfx-gameplay-ari-varrendo-1", 0.15f),
                new KeyValuePair<string, float>("sfx-gameplay-ari-varrendo-2", 0.15f),
                new KeyValuePair<string, float>("sfx-gameplay-ari-teleport-1", 0.8f),
                new KeyValuePair<string, float>("sfx-gameplay-ari-teleport-2", 0.8f),
                new KeyValuePair<string, float>("sfx-gameplay-tile-azul-1", 0.5f),
                new KeyValuePair<string, float>("sfx-gameplay-tile-azul-2", 0.5f),
                new KeyValuePair<string, float>("sfx-gameplay-tile-azul-3", 0.5f),
                new KeyValuePair<string, float>("sfx-gameplay-tile-efeito-amarelo", 1.0f),
                new KeyValuePair<string, float>("sfx-gameplay-tile-efeito-roxo", 0.8f),
                new KeyValuePair<string, float>("sfx-gameplay-tile-efeito-verde", 0.8f),
                new KeyValuePair<string, float>("sfx-gameplay-tile-preto", 0.8f),
                new KeyValuePair<string, float>("sfx-gameplay-tile-especial-1", 0.45f),
                new KeyValuePair<string, float>("sfx-gameplay-tile-especial-2", 0.45f),
                new KeyValuePair<string, float>("sfx-gameplay-tile-especial-3", 0.45f),
                new KeyValuePair<string, float>("sfx-gameplay-tile-final-1", 0.5f),
                new KeyValuePair<string, float>("sfx-gameplay-tile-final-2", 0.5f),
                new KeyValuePair<string, float>("sfx-gameplay-tile-final-3", 0.5f),
                new KeyValuePair<string, float>("sfx-gameplay-tile-generico", 0.5f),
                new KeyValuePair<string, float>("sfx-garra-abrindo", 0.25f),
                new KeyValuePair<string, float>("sfx-garra-fechando", 0.25f),
                new KeyValuePair<string, float>("sfx-garra-descendo", 0.25f),
                new KeyValuePair<string, float>("sfx-garra-subindo", 0.25f),
                new KeyValuePair<string, float>("sfx-helper-window-close", 0.5f),
                new KeyValuePair<string, float>("sfx-helper-window-open", 0.5f),

                new KeyValuePair<string, float>("sfx-lvlselect-bandeira-in", 0.65f),
                new KeyValuePair<string, float>("sfx-lvlselect-bandeira-out", 0.65f),
                new KeyValuePair<string, float>("sfx-lvlselect-fase-selecionada", 0.5f),
                new KeyValuePair<string, float>("sfx-lvlselect-ilha-swipe", 0.5f),
                new KeyValuePair<string, float>("sfx-lvlselect-soundmenu-close", 0.7f),
                new KeyValuePair<string, float>("sfx-lvlselect-soundmenu-open", 0.7f),
            
                new KeyValuePair<string, float>("sfx-tutorial-lampada", 0.5f),
                new KeyValuePair<string, float>("sfx-tutorial-tile-caindo", 0.5f),
                new KeyValuePair<string, float>("sfx-tutorial-tile-vermelho", 0.5f),
                new KeyValuePair<string, float>("sfx-tutorial-tiles-fadeout", 0.5f),
                new KeyValuePair<string, float>("sfx-tutorial-window-close", 0.5f),
                new KeyValuePair<string, float>("sfx-tutorial-window-open", 0.5f),

                new KeyValuePair<string, float>("sfx-ui-load-in", 0.5f),
                new KeyValuePair<string, float>("sfx-ui-load-out", 0.5f),
                new KeyValuePair<string, float>("sfx-ui-pause-in", 0.5f),
                new KeyValuePair<string, float>("sfx-ui-pause-out", 0.5f),
                new KeyValuePair<string, float>("sfx-botao-generico", 0.7f),

                new KeyValuePair<string, float>("sfx-ari-garra-fechou", 0.4f),
                new KeyValuePair<string, float>("sfx-ari-garra-subiu", 0.7f),
                new KeyValuePair<string, float>("sfx-ari-tile-especial-1", 0.5f),
                new KeyValuePair<string, float>("sfx-ari-tile-especial-2", 0.4f),
                new KeyValuePair<string, float>("sfx-ari-tile-especial-3", 0.4f),
                new KeyValuePair<string, float>("sfx-ari-tile-especial-4", 0.4f),
                new KeyValuePair<string, float>("sfx-ari-teleport-woohoo", 0.5f),
                new KeyValuePair<string, float>("sfx-gameplay-ari-chegando-voz", 0.5f)
            });

        SoundEffectsPlayer.Instance.Init(initData);

        // A missing IS_SOUND_ENABLED key defaults to 1, so sound starts unmuted on a first launch;
        // any other stored value mutes it.
        if(PlayerPrefsWrapper.GetInt(PlayerPrefsKeys.IS_SOUND_ENABLED, 1) == 1)
        {
            SoundEffectsPlayer.Instance.Unmute();
        }
        else
        {
            SoundEffectsPlayer.Instance.Mute();
        }
    }
    
    private void InitMusicPlayer()
    {
        MusicPlayerInitData initData = new MusicPlayerInitData();
        // The single override names "BGM-gameplay", the same track played below.
        initData.AddChangedVolumes(new KeyValuePair<string, float>[]
            {
                new KeyValuePair<string, float>("BGM-gameplay", 0.85f)
            });

        MusicPlayer.Instance.Init(initData);

        // Writes the default 1 when the key is missing, so the flag is stored from the first
        // launch on.
        if(PlayerPrefsWrapper.HasKey(PlayerPrefsKeys.IS_MUSIC_ENABLED) == false)
        {
            PlayerPrefsWrapper.SetInt(PlayerPrefsKeys.IS_MUSIC_ENABLED, 1);
        }

        // Music is started only when the flag is 1; otherwise nothing is played and no stop call
        // is made.
        if(PlayerPrefsWrapper.GetInt(PlayerPrefsKeys.IS_MUSIC_ENABLED, 1) == 1)
        {
            MusicPlayer.Instance.PlayMusic("BGM-gameplay", true);
        }
    }

    private void InitPools()
    {
        // Creates four named pools, passing 4, 2, 28 and 3 as their counts; this runs inside the
        // authentication callback, before GameManager.Instance.Initialize.
        PoolManager.Instance.CreatePool("Block Overlay", 4);
        PoolManager.Instance.CreatePool("Block Crack", 2);
        PoolManager.Instance.CreatePool("Flag", 28);
        PoolManager.Instance.CreatePool("Death Marker", 3);
    }
} // class

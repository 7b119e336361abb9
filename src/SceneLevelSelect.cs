/*
 * Runs the level-select scene. Awake removes the tvOS player hierarchy and takes the player and
 * character animation from the mobile player. Enter refreshes the islands and points the settings
 * canvas at the character's camera. After 0.4 s it lifts the vignette and starts _LevelTransition.
 * That coroutine reselects the last-played level, may show the end-game menu or play a special
 * island's unlock animation, and picks the next level to focus on. It then saves progression and
 * unblocks input through CanPress. Button_Play stores the chosen level and calls Exit, which plays
 * the claw grab; when the rope has shrunk, the vignette covers the screen and the next scene
 * loads.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;

public class SceneLevelSelect : GameScene {

    public float ButtonDelayTime;
    public UnityEngine.UI.Image LevelToken;

    [HideInInspector]
    public int latestSet;

    [HideInInspector]
    public int latestLevel;

    public float MoveCamThreshold;

    public UnityEngine.SpriteRenderer TopBar;

    public enum TLevelLock {
        Locked,
        Unlocked,
    }

    public static TLevelLock LevelLock;


    [Space]
    public UnityEngine.GameObject MobilePlayer;
    public UnityEngine.GameObject tvOSPlayer;

    /// <summary>
    /// Raised by _AnimateSpecial once the lock-opening wait has passed, before the camera moves to
    /// the island.
    /// </summary>
    public event System.Action Evt_AdvancedLevelsAnim;

    /// <summary>
    /// Gates both Escape and Button_Play; _LevelTransition sets it true at its end, and Button_Play
    /// clears it, so a second press before the scene changes does nothing.
    /// </summary>
    public bool CanPress;

    bool m_IsControllingCamera;
    ButtonLevel m_Button;

    Vector3 m_MouseFirst;

    Player PlayerObject;
    [HideInInspector]
    public CharacterAnimation AriAnim;

    /// <summary>
    /// Rewired
    /// </summary>
    Rewired.Player player;

    void Awake() {
        this.player = Rewired.ReInput.players.GetPlayer(0);

        // Removing the tvOS player's parent leaves the mobile player as the only one, and both
        // references below come from it.
        GameObject.Destroy(this.tvOSPlayer.transform.parent.gameObject);

        this.PlayerObject = this.MobilePlayer.GetComponent<Player>();
        this.AriAnim = MobilePlayer.GetComponent<CharacterAnimation>();
    }

    void Start() {
        // Cloud saving is enabled before Enter runs.
        AndroidCloudSaver.Instance.SaveEnabled = true;
        Enter();
    }

    void Update() {

        // Escape closes the end-game menu if it is open, otherwise the language menu, and quits
        // only when neither is active.
        if (Input.GetKeyDown(KeyCode.Escape) && CanPress) {
            if (MonoBehaviourSingleton<EndGameMenu>.Instance.Active) {
                MonoBehaviourSingleton<EndGameMenu>.Instance.Bt_Exit();
            }
            else if (MonoBehaviourSingleton<LanguageMenu>.Instance.Active) {
                MonoBehaviourSingleton<LanguageMenu>.Instance.Hide();
            }
            else {
                UnityEngine.Debug.Log("[SWEEPER] Quitting...");
                Application.Quit();
            }
        }
    }

    public override void Enter() {

        foreach (var item in MonoBehaviourSingleton<CameraMovement>.Instance.Islands) {
            item.UpdateIsland();
        }

        this.AriAnim.SetClawFromAri();

        // The settings menu canvas renders through the camera on the character animation's parent.
        MonoBehaviourSingleton<SettingsMenuLevelSelect>.Instance.gameObject.transform.parent.GetComponent<Canvas>().worldCamera = this.AriAnim.transform.parent.GetComponent<Camera>();

        // Enter
        LeanTween.delayedCall(0.4f, () => {
            // Runs 0.4 s after Enter: the vignette lifts, level-select achievement tracking starts
            // and the transition coroutine begins.
            Vignette.Instance.Activate(false, null);
            AchievementTrackingInitializer.InitializeAllFromScene(AchievementTrackingInitializer.Scenes.LevelSelect);

            Timing.RunCoroutine(_LevelTransition());
        });

    }

    public override void Exit(GameScenes nextState) {

        // Built here but run only through the vignette callback after the claw sequence.
        System.Action OnVigActivate = () => {


            LeanTween.cancelAll();

            switch (nextState) {
                case GameScenes.Title:
                    GameManager.Instance.LoadAsync(1, false);
                    break;

                case GameScenes.Game:
                    GameManager.Instance.LoadAsync(2, false);
                    break;

                case GameScenes.Tutorial:
                    GameManager.Instance.LoadAsync(3, false);
                    break;
            }
        };

        // Subscribed before ClawGrabSequence starts, so the rope-shrunk event raised by that
        // sequence is not missed.
        this.AriAnim.RopeShrunk += () => {
            Vignette.Instance.Activate(true, OnVigActivate);
        };
        AriAnim.ClawGrabSequence();
    }

    IEnumerator<float> _LevelTransition() {

        GameManager.IslandIndexPair currentIslandIndexPair = GameManager.Instance.GetCurrentIslandIndexPair();
        int currentLevelIndex = GameManager.Instance.GetCurrentLevel().Index;
        // The last-played level is reselected and the camera jumps to its island before the 0.85 s
        // wait.
        ButtonLevel.GetButton(currentIslandIndexPair.Island.Id, currentLevelIndex).SelectButton();
        MonoBehaviourSingleton<CameraMovement>.Instance.SetCamToIsland(currentIslandIndexPair.Island.Id, CameraMovement.CamSpeeds.Instant);

        ButtonLevel nextButtonToSelectAndFocusOn = null;

        yield return Timing.WaitForSeconds(0.85f);



        // The game counts as finished on the last normal island's last level, when it was just won
        // and had not been finished before; for example, with 5 normal islands that means Index 4
        // and the island's final level. This branch waits until the player returns from the menu.
        if (currentIslandIndexPair.Index + 1 == GameManager.Instance.CurrentProgression.NormalIslandsCount && currentLevelIndex == currentIslandIndexPair.Island.Levels.Length && GameManager.Instance.WonLastLevel
            && PlayerPrefsWrapper.GetInt(PlayerPrefsKeys.FINISHED_THE_GAME, 0) == 0) {
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(_CallEndGame()));
        }
        else if (currentIslandIndexPair.Index == GameManager.Instance.CurrentProgression.Islands.Length - 1 && currentLevelIndex == currentIslandIndexPair.Island.Levels.Length && GameManager.Instance.WonLastLevel
            && PlayerPrefsWrapper.GetInt(PlayerPrefsKeys.FINISHED_THE_GAME_ADVANCED_LEVELS, 0) == 0) {
            // The advanced-levels finish is the last island overall; its flag is saved before the
            // menu shows, and this branch does not wait.
            PlayerPrefsWrapper.SetInt(PlayerPrefsKeys.FINISHED_THE_GAME_ADVANCED_LEVELS, 1);
            MonoBehaviourSingleton<EndGameMenu>.Instance.Show();
        }

        // Setup special island unlock
        if (
            !GameManager.Instance.AdjacentSpecialIslandUnlockState_BEFORE_LastLevelWin
            && GameManager.Instance.AdjacentSpecialIslandUnlockState_AFTER_LastLevelWin
            && !currentIslandIndexPair.Island.IsSpecial) {
            // -> We know that we:
            // 1) Player was playing a regular level.
            // 2) Player won the level.
            // 3) The special island(s) adjancent to this regualr level just became avaiable to be played.

            string specialIslandId = currentIslandIndexPair.Island.SpecialIslandId;

            // An empty SpecialIslandId means the island has no adjacent special island.
            if (!specialIslandId.Equals(string.Empty)) {

                var specialIslandObj = IslandObject.GetIslandObjectById(specialIslandId) as SpecialIslandObject;
                yield return Timing.WaitUntilDone(Timing.RunCoroutine(_AnimateSpecial(specialIslandObj)));

                // After the unlock animation, focus goes to level 1 of the special island.
                nextButtonToSelectAndFocusOn = ButtonLevel.GetButton(specialIslandId, 1);
            }
        }


        // Prefer "next islands special unlocking" animation...
        if (nextButtonToSelectAndFocusOn == null || (!GameManager.Instance.NextIslandUnlockState_BEFORE_LastLevelWin && GameManager.Instance.NextIslandUnlockState_AFTER_LastLevelWin)) {
            // NextIsland unlocked check
            if (GameManager.Instance.WonLastLevel) {
                // Consumed here, so the next entry to this scene does not advance again.
                GameManager.Instance.WonLastLevel = false;
                Island nextIsland = GameManager.Instance.GetIslandByIndex(currentIslandIndexPair.Index + 1);

                // Levels below 10 advance on the same island, so level 7 leads to level 8. At
                // level 10 the target is level 1 of the next island, and only if that island
                // exists and is not special.
                if (currentLevelIndex < 10) {
                    nextButtonToSelectAndFocusOn = ButtonLevel.GetButton(currentIslandIndexPair.Island.Id, currentLevelIndex + 1);
                }
                else {
                    if (nextIsland != null && !nextIsland.IsSpecial) {
                        nextButtonToSelectAndFocusOn = ButtonLevel.GetButton(nextIsland.Id, 1);
                    }
                }
            }
        }


        // Clearing the before and after states keeps a later entry from replaying an unlock.
        GameManager.Instance.ClearNextIslandUnlockStates();

        if (nextButtonToSelectAndFocusOn != null) {
            // The current island and level follow whichever button was chosen, special or regular.
            GameManager.Instance.CurrentIslandId = nextButtonToSelectAndFocusOn.IslandObj.GetIslandId();
            GameManager.Instance.CurrentLevelIndex = nextButtonToSelectAndFocusOn.Level;
            nextButtonToSelectAndFocusOn.SelectButton();
        }

        // The zoom-out sound plays only when the island now current is a regular one.
        if (!GameManager.Instance.GetCurrentIslandIndexPair().Island.IsSpecial) {
            SoundEffectsPlayer.Instance.Play("sfx-advunlock-6-zoom-out");
        }

        MonoBehaviourSingleton<CameraMovement>.Instance.SetCamToIsland(GameManager.Instance.CurrentIslandId, CameraMovement.CamSpeeds.Slow);

        // Progress is saved before buttons, camera movement and presses are unblocked.
        GameManager.Instance.CurrentProgression.SaveState();
        ButtonLevel.Blocked = false;
        CameraMovement.Blocked = false;
        CanPress = true;
    }

    /// <summary>
    /// Plays a special island's unlock over about 6.3 s of waits. The camera focuses 312.7 units
    /// below the lock, the lock opens, the island is refreshed, the event is raised, and then the
    /// camera focuses on the island and its message shows.
    /// </summary>
    IEnumerator<float> _AnimateSpecial(SpecialIslandObject sio) {

        var lockAnim = sio.Lock.GetComponent<Animator>();
        MonoBehaviourSingleton<CameraMovement>.Instance.SoftFocus(lockAnim.transform.position + Vector3.down * 312.7f, true, true);
        SoundEffectsPlayer.Instance.Play("sfx-advunlock-1-zoom-in");
        yield return Timing.WaitForSeconds(0.4f);

        lockAnim.SetTrigger("Open");
        var pair = GameManager.Instance.GetIslandById(sio.GetIslandId());
        // The adjacent unlock states are cleared during the animation, so the unlock is not
        // replayed on a later entry.
        GameManager.Instance.ClearAdjacentSpecialIslandUnlockStates();
        // Writes 0 under the score key of the island's first level before UpdateIsland refreshes
        // the island.
        PlayerPrefsWrapper.SetInt(PlayerPrefsKeys.GetLevelScoreKey(pair.Island.Id, pair.Island.Levels[0].Index), 0);
        sio.UpdateIsland();
        yield return Timing.WaitForSeconds(1.9f);

        if (this.Evt_AdvancedLevelsAnim != null) {
            this.Evt_AdvancedLevelsAnim();
        }

        var messageAnim = sio.Message.GetComponent<Animator>();

        MonoBehaviourSingleton<CameraMovement>.Instance.SoftFocus(sio.transform.position, true, true);
        SoundEffectsPlayer.Instance.Play("sfx-advunlock-4-focus");
        yield return Timing.WaitForSeconds(0.5f);
        messageAnim.gameObject.SetActive(true);
        messageAnim.SetTrigger("Show");
        yield return Timing.WaitForSeconds(3.5f);

    }

    /// <summary>
    /// The finished flag is saved before the menu shows; the coroutine then polls every frame until
    /// the menu reports Returned.
    /// </summary>
    IEnumerator<float> _CallEndGame() {

        PlayerPrefsWrapper.SetInt(PlayerPrefsKeys.FINISHED_THE_GAME, 1);

        MonoBehaviourSingleton<EndGameMenu>.Instance.Show();

        while (!MonoBehaviourSingleton<EndGameMenu>.Instance.Returned) {
            yield return Timing.WaitForOneFrame;
        }
    }

    /// <summary>
    /// The selected button sets the current island and level, which are saved together with the
    /// island colours before Exit picks the Tutorial or Game scene from the level's IsTutorial.
    /// </summary>
    public void Button_Play() {

        if (CanPress) {

            CanPress = false;

            var bt = ButtonLevel.GetSelectedButton();
            GameManager.Instance.UpdateCurrentIslandAndLevelVariables(bt);

            GameManager.Instance.CurrentProgression.SaveState();

            GameManager.Instance.SaveIslandColors();

            if (GameManager.Instance.GetCurrentLevel().IsTutorial) {
                this.Exit(GameScenes.Tutorial);
            }
            else {
                this.Exit(GameScenes.Game);
            }
        }
    }

}

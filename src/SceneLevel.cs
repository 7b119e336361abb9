/*
 * Runs a level scene. Enter sets the level label texts, moves the flag counter when flags are off,
 * and then takes one of two paths. The tutorial path shows the step object that matches the
 * level's tutorial id. The other path copies the current level's settings into the shared grid
 * generator and starts random generation. Its success callback copies the board into the grid and
 * sets a flag that _TimedEnter polls each frame before it builds the grid, lifts the vignette and
 * starts the grid animation. Exit and Retry both lock touch, then do their cleanup and loading in
 * the vignette activation callback.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;

public class SceneLevel : GameScene {

    public CustomCameraShake GridCameraShake;
    public CustomCameraShake UICameraShake;

    [Space]
    public UnityEngine.UI.Text TxtEndMenuLevel;
    public UnityEngine.UI.Text TxtMobileLevel;
    public UnityEngine.UI.Text TxtMobileResume;
    public UnityEngine.UI.Text TxtTvLevel;
    public UnityEngine.UI.Text TxtTvResume;
    public UnityEngine.UI.Text TxtTvTutorial;

    public UnityEngine.RectTransform FlagCount;

    [Header("Enter Timings")]
    public float MinLoadTime;
    public float TopBarInTime;
    /// <summary>
    /// Delay in seconds, counted from the end of _TimedEnter's setup, before the grid's opening
    /// animation starts.
    /// </summary>
    public float GridAnimTime;

    [Header("Tutorial")]
    public SceneTutorialAbstract []TutorialObjs;
    /// <summary>
    /// Set only by the generation success callback; _TimedEnter waits on it frame by frame.
    /// </summary>
    bool GridSuccessfullyGenerated = false;
    /// <summary>
    /// One-based: step n shows TutorialObjs[n - 1].
    /// </summary>
    public int CurrentTutorialStep { get; private set; }

    void Start() {
        this.Enter();
        // Runs after Enter, so these counters are reset once the scene has been set up.
        GameManager.Instance.DeathsSinceLastTutorial = 0;
        GameManager.Instance.WonLastLevel = false;
    }

    public override void Enter() {
        MonoBehaviourSingletonPersistent<FlurryMgr>.Instance.EnterLevel();

        this.SetInGameTexts();


        // With flags disabled in the progression, the flag counter is pushed 200 units down from
        // its placed position.
        if (!GameManager.Instance.CurrentProgression.EnableFlag) {
            this.FlagCount.anchoredPosition3D += Vector3.down * 200;
        }


        // A scene with tutorial objects starts neither grid generation nor _TimedEnter here.
        if (this.TutorialObjs != null && this.TutorialObjs.Length > 0) {

            // Every step object is hidden first, so only the current step ends up active.
            for (int i = 0; i < this.TutorialObjs.Length; i++) {
                this.TutorialObjs[i].gameObject.SetActive(false);
            }

            // TutorialId must be between 1 and TutorialObjs.Length; for example, id 2 activates
            // and pre-enters TutorialObjs[1].
            this.CurrentTutorialStep = GameManager.Instance.GetCurrentLevel().TutorialId;
            this.TutorialObjs[this.CurrentTutorialStep - 1].gameObject.SetActive(true);
            this.TutorialObjs[this.CurrentTutorialStep - 1].PreEnter();
        }
        else {
            // Started before generation is configured; it keeps yielding until the success
            // callback below sets GridSuccessfullyGenerated.
            Timing.RunCoroutine(_TimedEnter());

            // Registered before GenerateRandom runs, so the callback is in place when generation
            // succeeds.
            GridGeneration.instance.SetSuccess(() => {
                Grid.instance.Board = GridGeneration.instance.Grid;
                Grid.instance.Width = GridGeneration.instance.Width;
                Grid.instance.Height = GridGeneration.instance.Height;

                GridSuccessfullyGenerated = true;
            });
            GridGeneration.instance.Width = GameManager.Instance.GetCurrentLevel().Width;
            GridGeneration.instance.Height = GameManager.Instance.GetCurrentLevel().Height;
            GridGeneration.instance.Moves = GameManager.Instance.GetCurrentLevel().Moves;
            GridGeneration.instance.BlockRadials = GameManager.Instance.GetCurrentLevel().BlockRadials;

            GridGeneration.instance.ForceRadial = GameManager.Instance.GetCurrentLevel().ForceRadial;

            // A level may not both force and block radials; that pair throws before any generation
            // starts.
            if (GridGeneration.instance.ForceRadial && GridGeneration.instance.BlockRadials) {
                throw new System.Exception();
            }

            GridGeneration.instance.QtThrow = GameManager.Instance.GetCurrentLevel().Throw;
            GridGeneration.instance.QtMoveLine = GameManager.Instance.GetCurrentLevel().MoveLine;
            GridGeneration.instance.QtMoveBoard = GameManager.Instance.GetCurrentLevel().MoveBoard;
            GridGeneration.instance.QtSwap = GameManager.Instance.GetCurrentLevel().Swap;

            GridGeneration.instance.GenerateRandom();
        }
    }
    public override void Exit(GameScenes nextState) {

        if (GameManager.Instance.FlagTutorial) {
            GameManager.Instance.FlagTutorial = false;
        }

        // Instance is tested first, so Active is read only when a TutorialDynamic instance exists.
        if (MonoBehaviourSingletonPersistent<TutorialDynamic>.Instance && MonoBehaviourSingletonPersistent<TutorialDynamic>.Instance.Active) {
            MonoBehaviourSingletonPersistent<TutorialDynamic>.Instance.GlobalDisable();
        }


        // Touch stays off for the whole transition out.
        MonoBehaviourSingleton<UpperBar>.Instance.EnableTouch(false);
        Vignette.Instance.Activate(true, () => {

            // Tweens are cancelled before grid objects return to the pool, so no running tween
            // keeps acting on pooled objects.
            LeanTween.cancelAll();
            Grid.instance.ReturnGridObjectsToPool();

            // Title, Game and Tutorial load scene indices 1, 2 and 3; any other state loads
            // nothing.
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

        });
    }

    public void Retry() {

        MonoBehaviourSingleton<UpperBar>.Instance.EnableTouch(false);

        if (MonoBehaviourSingletonPersistent<TutorialDynamic>.Instance && MonoBehaviourSingletonPersistent<TutorialDynamic>.Instance.Active) {
            MonoBehaviourSingletonPersistent<TutorialDynamic>.Instance.GlobalDisable();
        }

        // Stops any coroutine under the "tutorial-enter" tag so it cannot continue into the
        // reload.
        Timing.KillCoroutines("tutorial-enter");

        Vignette.Instance.Activate(true, () => {

            LeanTween.cancelAll();
            Grid.instance.ReturnGridObjectsToPool();
            // Dynamic objects are destroyed before the scene reload is requested.
            GameManager.Instance.DestroyDynamic();
            GameManager.Instance.ReloadAsync();
        });
    }


    IEnumerator<float> _TimedEnter() {

        while (!GridSuccessfullyGenerated) {
            yield return Timing.WaitForOneFrame;
        }

        // The grid is built hidden and scaled, and one frame passes before the reveal is
        // scheduled.
        Grid.instance.NewGrid();
        Grid.instance.SetShown(false);
        Grid.instance.ScaleBase();

        yield return Timing.WaitForOneFrame;

        // The vignette starts lifting 0.1 s later; touch and achievement tracking are turned on
        // only in the lift's callback.
        LeanTween.delayedCall(0.1f, () => {
            Vignette.Instance.Activate(false, () => {

                AchievementTrackingInitializer.InitializeAllFromScene(AchievementTrackingInitializer.Scenes.Level);
                MonoBehaviourSingleton<UpperBar>.Instance.EnableTouch(true);
            });
        });

        // Scheduled independently of the 0.1 s call; PreparePlayer is set as the start-block-ready
        // handler before the animation that can raise it.
        LeanTween.delayedCall(GridAnimTime, () => {
            Grid.instance.SetEvt_StartBlockReady(Grid.instance.PreparePlayer);
            Grid.instance.NewGridAnimation(true, false);
        });
    }

    public void SetInGameTexts() {

        // A static tutorial gets the tutorial title; otherwise the name is the LEVEL text, a
        // space, the island id, a hyphen and the level index.
        string levelName = string.Empty;
        if (Grid.instance.IsTutorialStatic) {
            levelName = GameTexts.Shared.TUTORIAL_LEVEL;
        }
        else {
            levelName = GameTexts.Shared.LEVEL + " " + GameManager.Instance.GetCurrentIslandIndexPair().Island.Id + "-" + GameManager.Instance.GetCurrentLevel().Index;
        }

        TxtTvLevel.text = levelName;
        // The same name goes on the TV, end-menu and mobile labels.
        TxtEndMenuLevel.text = TxtMobileLevel.text = levelName;
        TxtMobileLevel.text = levelName;
        this.TxtMobileResume.text = GameTexts.PauseScreen.RESUME;
    }


    /// <summary>
    /// Hides the current step, advances one, then shows and pre-enters the next; it must not be
    /// called on the last step, or the index runs past TutorialObjs.
    /// </summary>
    public void NextTutorial() {

        this.TutorialObjs[this.CurrentTutorialStep - 1].gameObject.SetActive(false);
        this.CurrentTutorialStep++;
        this.TutorialObjs[this.CurrentTutorialStep - 1].gameObject.SetActive(true);
        this.TutorialObjs[this.CurrentTutorialStep - 1].PreEnter();
        // The count trackers joined the first step's board; each later board joins them here.
        AchievementTracker.SweepCount.Initialize();
        AchievementTracker.DeathCount.Initialize();
    }
}

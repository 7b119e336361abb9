/*
 * Starts a tutorial level by building the grid hidden. After MinLoadTime the loading vignette is
 * dismissed, and once its closing event runs the upper bar and achievement tracking are set up and
 * _TimedEnter reveals the grid in timed steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;

public class TutorialSpecial : SceneTutorialAbstract {

    public bool AnimWithCover;
    public bool Transition;

    public override void Enter() {
        Grid.instance.NewGrid();
        Grid.instance.SetShown(false);
        Grid.instance.ScaleBase();

        GameManager.Instance.CallDelayed(() => {
            Vignette.Instance.Activate(false, () => {
                
                Vignette.Instance.transform.localPosition += Vector3.up * 240;
                AchievementTrackingInitializer.InitializeAllFromScene(AchievementTrackingInitializer.Scenes.Level);
                MonoBehaviourSingleton<UpperBar>.Instance.EnterLevel();
                MonoBehaviourSingleton<UpperBar>.Instance.EnableTouch(true);
                Timing.RunCoroutine(_TimedEnter());
                
            });
        }, MinLoadTime);
    }
    public override IEnumerator<float> _TimedEnter() {
        Grid.instance.SetShown(true);
        // PreparePlayer is handed to the grid as the start-block-ready handler instead of being
        // called here.
        Grid.instance.SetEvt_StartBlockReady(Grid.instance.PreparePlayer);
        Grid.instance.NewGridAnimation(false, false);

        yield return Timing.WaitForSeconds(0.2f);

        // With AnimWithCover set, the covers are left as the grid animation leaves them.
        if (!AnimWithCover)
            Grid.instance.SetCovers(true, true);

        yield return Timing.WaitForSeconds(0.2f);
        Grid.instance.ToggleCellParticlesAndAnimations(true); 
    }
}

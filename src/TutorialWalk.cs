/*
 * Runs the walking tutorial. The grid is built hidden, and after MinLoadTime and the vignette
 * closing, the upper bar is set up and _TimedEnter starts. That sequence animates the grid
 * uncovered, covers it, and shows a finger with a splash. It then creates the player and hooks
 * MoveFinger to its moving event. MoveFinger steps the finger right twice, then fades it out and
 * unhooks itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;

public class TutorialWalk : SceneTutorialAbstract {

    public GameObject RootFinger;
    public SpriteRenderer Splash;
    public Vector3 FingerPos;
    public Vector3 SplashPos;
    public float FingerSpeed = 4;
    public float FingerDelta = 5f;
    public float FingerPause = 0.2f;
    public float SplashSpeed = 0.25f;

    CoroutineHandle m_CoroutSplash;

    public override void Enter() {
        // Finger and splash go back to their inspector positions, and the finger's visual child
        // stays hidden until _TimedEnter shows it.
        RootFinger.transform.localPosition = FingerPos;
        Splash.transform.localPosition = SplashPos;
        RootFinger.transform.GetChild(0).gameObject.SetActive(false);
        Grid.instance.NewGrid();
        Grid.instance.SetShown(false);
        Grid.instance.ScaleBase();
        LeanTween.delayedCall(MinLoadTime, () => {
            Vignette.Instance.Activate(false, () => {
                
                Vignette.Instance.transform.localPosition += Vector3.up * 240;
                AchievementTrackingInitializer.InitializeAllFromScene(AchievementTrackingInitializer.Scenes.Level);
                MonoBehaviourSingleton<UpperBar>.Instance.EnterLevel();
                MonoBehaviourSingleton<UpperBar>.Instance.EnableTouch(true);
                // CancelWith ties the coroutine to the grid and finger objects, so it stops if
                // either is destroyed mid-sequence.
                Timing.RunCoroutine(_TimedEnter().CancelWith(Grid.instance.gameObject, RootFinger.gameObject));
                
            });
        });
	}
    public override IEnumerator<float> _TimedEnter() {
        Grid.instance.SetShown(true);
        Grid.instance.SetCovers(false, false);
        yield return Timing.WaitUntilDone(Timing.RunCoroutine(Grid.instance._AnimTutorial(false, false).CancelWith(Grid.instance.gameObject)));

        Grid.instance.SetCovers(true, true);
        yield return Timing.WaitForSeconds(0.2f);
        RootFinger.transform.GetChild(0).gameObject.SetActive(true);

        // Not awaited: the sequence goes on after 0.2 s while the finger's one-second rise is
        // still running.
        Timing.RunCoroutine(_FingerEffect().CancelWith(RootFinger));
        yield return Timing.WaitForSeconds(0.2f);

        Grid.instance.PreparePlayer();
        // Subscribed after PreparePlayer; the handler removes itself when the finger is dismissed.
        Grid.instance.GetPlayer().Evt_PlayerMoving += MoveFinger;

        Grid.instance.ToggleCellParticlesAndAnimations(true);
    }

    void MoveFinger() {
        GridCell nextCell = Grid.instance.GetPlayer().nextCell;

        // Example: a player heading to cell (1,0) moves the finger one SpacingX to the right, and
        // a move to (2,0) moves it another; the next step to any other cell dismisses the finger.
        if (nextCell == Grid.instance.GetCell(1,0) || nextCell == Grid.instance.GetCell(2,0)) {
            LeanTween.moveLocal(RootFinger.gameObject, RootFinger.transform.localPosition + (Vector3.right * Grid.instance.SpacingX), 0.2f).setEaseOutBack();
            // The splash jumps straight to the new column while the finger eases there over 0.2 s.
            Splash.transform.localPosition += Vector3.right * Grid.instance.SpacingX;

        } else {
            LeanTween.moveLocal(RootFinger.gameObject, RootFinger.transform.localPosition + (Vector3.down * 10), 0.5f).setEaseOutQuad().setDestroyOnComplete(true);
            // Hiding, disabling the splash and unhooking all wait for the 0.5 s fade, so the
            // finger stays visible while it fades.
            LeanTween.color(RootFinger.transform.GetChild(0).gameObject, new Color(1,1,1,0), 0.5f).setEaseOutCubic().setOnComplete(() => {
                RootFinger.SetActive(false);
                Splash.enabled = false;
                Grid.instance.GetPlayer().Evt_PlayerMoving -= MoveFinger;
            });
        }
    }

    void HideFinger() {

    }

    IEnumerator<float> _FingerEffect() {
        RootFinger.SetActive(true);
        // Drops the finger 20 units; the tween below raises it 20 units over totalTime with a
        // slight overshoot.
        RootFinger.transform.Translate(Vector3.down * 20);
        Splash.enabled = true;

        float totalTime = 1;
        Vector3 from = RootFinger.transform.position;
        Vector3 to = from + (Vector3.up * 20);

        LeanTween.move(RootFinger, to, totalTime).setEaseOutBack();
        yield return Timing.WaitForSeconds(totalTime);
        RootFinger.GetComponentInChildren<Animator>().SetTrigger("Touch");

    }
    IEnumerator<float> _SplashEffect() { 
		Splash.color = Color.white;
        float elapsedTime = 0;
        float totalTime = 0.4f;

        while (elapsedTime < totalTime) {
            elapsedTime = Mathf.Min(elapsedTime + Mathf.Sqrt(Time.deltaTime) * SplashSpeed, totalTime);
            Splash.transform.localScale = Vector3.one * (elapsedTime / totalTime);
            yield return Timing.WaitForOneFrame;
        }

        Splash.transform.localScale = Vector3.one;
        elapsedTime = 0;
        totalTime = 0.4f;

        while (elapsedTime < totalTime) {
            elapsedTime = Mathf.Min(elapsedTime + Time.deltaTime, totalTime);
            Splash.color = Color.Lerp(Color.white, new Color(1,1,1,0), elapsedTime / totalTime);
            yield return Timing.WaitForOneFrame;
        }

        Splash.color = Color.clear;
    }
}

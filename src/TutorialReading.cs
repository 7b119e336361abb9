/*
 * Scene controller for the reading tutorial. Enter rebuilds the grid and starts _TimedEnter,
 * tagged "tutorial-enter" and tied to the grid object. It plays the tutorial animation, waits 0.5
 * s, restores covers, waits 0.2 s and prepares the player.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;

public class TutorialReading : SceneTutorialAbstract {
	public bool AnimWithCover;
	public bool Transition;

	public override void Enter() {
		Grid.instance.NewGrid();
		Grid.instance.ResetGuides();

		Grid.instance.SetCovers(false, true);

		Timing.RunCoroutine(_TimedEnter().CancelWith(Grid.instance.gameObject), "tutorial-enter");
	}

	public override IEnumerator<float> _TimedEnter() {
		Grid.instance.ScaleBase();
		yield return Timing.WaitUntilDone(
			Timing.RunCoroutine(Grid.instance._AnimTutorial(false, true).CancelWith(Grid.instance.gameObject)));

		yield return Timing.WaitForSeconds(0.5f);

		Grid.instance.SetCovers(true, true);
		yield return Timing.WaitForSeconds(0.2f);
		Grid.instance.PreparePlayer();
		Grid.instance.ToggleCellParticlesAndAnimations(true);
	}
}

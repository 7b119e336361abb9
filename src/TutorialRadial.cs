/*
 * Scene controller for the radial tutorial. Enter rebuilds the grid, hides covers and clears every
 * Count block. It starts _TimedEnter at once, or after MinLoadTime and the vignette callback when
 * the vignette is active. _TimedEnter waits for the grid's radial animation, then restores covers
 * and prepares the player. CancelWith ties each coroutine to the grid's GameObject.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;

public class TutorialRadial : SceneTutorialAbstract
{
	public override void Enter() {
		Grid.instance.NewGrid();
		Grid.instance.ResetGuides();
		Grid.instance.SetCovers(false, false);
		Grid.instance.SetShown(false);
		ResetRadials();

		Grid.instance.ScaleBase();

		if (Vignette.Instance.Active) {
			GameManager.Instance.CallDelayed(() => {
				Vignette.Instance.Activate(false, () => {
					Vignette.Instance.transform.localPosition += Vector3.up * 240f;
					AchievementTrackingInitializer.InitializeAllFromScene(AchievementTrackingInitializer.Scenes.Level);
					UpperBar.Instance.EnterLevel();
					UpperBar.Instance.EnableTouch(true);

					Timing.RunCoroutine(_TimedEnter().CancelWith(Grid.instance.gameObject));
				});
			}, MinLoadTime);
		}
		else {
			Timing.RunCoroutine(_TimedEnter().CancelWith(Grid.instance.gameObject));
		}
	}

	public override IEnumerator<float> _TimedEnter() {
		Grid.instance.SetShown(true);
		Grid.instance.SetCovers(false, false);
		yield return Timing.WaitUntilDone(Timing.RunCoroutine(Grid.instance._AnimRadial(false, true).CancelWith(Grid.instance.gameObject)));
		yield return Timing.WaitForSeconds(0.5f);

		Grid.instance.SetCovers(true, true);
		yield return Timing.WaitForSeconds(0.2f);
		Grid.instance.PreparePlayer();
		Grid.instance.ToggleCellParticlesAndAnimations(true);
	}

	/// <summary>
	/// Visits every cell of the Width×Height grid and clears the block on Count cells only.
	/// </summary>
	private void ResetRadials() {
		int w = Grid.instance.Width;
		int h = Grid.instance.Height;
		for (int i = 0; i < w; i++) {
			for (int j = 0; j < h; j++) {
				if (Grid.instance.GetCell(i, j).Type == Sweeper.Types.Count) {
					Grid.instance.GetCell(i, j).GetComponentInChildren<BlockCount>().ClearBlock();
				}
			}
		}
	}
}

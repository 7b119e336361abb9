/*
 * Scene controller for the flag tutorial. Awake publishes Instance, sets the popup text, enables
 * flagging in progression and turns the pause menu off. Enter builds the grid and, after
 * MinLoadTime and the vignette's Activate(false) callback, starts _TimedEnter. That coroutine
 * animates the grid in with walking off, locks flagging on every cell and launches
 * TutorialDynamic's Flag tutorial. While its finger step waits, TutorialDynamic subscribes Popup
 * to player clicks.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;
using UnityEngine.UI;

public class TutorialFlag : SceneTutorialAbstract {

	public static TutorialFlag Instance;

	public RectTransform PopupCanvas;
	public RectTransform PopupText;
	public SpriteRenderer Splash;

	public bool Died;

	private void Awake() {
		Instance = this;

		PopupText.GetComponent<Text>().text = GameTexts.Tutorial.FLAG_POPUP;

		GameManager.Instance.CurrentProgression.EnableFlag = true;
		MenuPause.Instance.Enabled = false;
		GameManager.Instance.Dynamic.ToString();
	}

	public void SubscribeToPlayerClick() {
		Grid.instance.GetPlayer().Evt_PlayerClick += Popup;
	}

	public void UnsubscribeFromPlayerClick() {
		Grid.instance.GetPlayer().Evt_PlayerClick -= Popup;
	}

	/// <summary>
	/// Cancels running tweens so rapid clicks restart cleanly. The text fades in over 0.15 s while
	/// the canvas springs from one unit below pos to pos over 0.25 s. After 0.72 s the canvas rises
	/// another unit and the text fades out.
	/// </summary>
	private void Popup(Vector3 pos) {
		LeanTween.cancel(PopupCanvas);
		LeanTween.cancel(PopupText);

		float transition = 0.25f;
		float textTrans = 0.15f;
		float stay = 0.72f;

		pos += Vector3.zero;

		LeanTween.textColor(PopupText, Color.white, textTrans).setFromColor(Color.clear);

		LeanTween.move(PopupCanvas, pos, transition).setFrom(pos + Vector3.down).setEaseSpring()
		         .setOnComplete(() => {
			         LeanTween.move(PopupCanvas, pos + Vector3.up, transition).setDelay(stay);
			         LeanTween.textColor(PopupText, Color.clear, textTrans).setDelay(stay);
		         });
	}
	

	public override void Enter() {
		Grid.instance.NewGrid();
		Grid.instance.SetShown(false);
		Grid.instance.ScaleBase();

		LeanTween.delayedCall(MinLoadTime, () => {
			Vignette.Instance.Activate(false, () => {
				Vignette.Instance.transform.localPosition += Vector3.up * 240f;
				AchievementTrackingInitializer.InitializeAllFromScene(AchievementTrackingInitializer.Scenes.Level);
				UpperBar.Instance.EnterLevel();
				UpperBar.Instance.EnableTouch(true);

				Timing.RunCoroutine(_TimedEnter());
			});
		});

		// Set at once, before the delayed vignette callback runs.
		GameManager.Instance.FlagTutorial = true;
	}

	public override IEnumerator<float> _TimedEnter() {
		BoxedTutorial.Instance.HideThumb();
		
		// Registered before NewGridAnimation starts, so the player is prepared with walking
		// disabled.
		Grid.instance.SetEvt_StartBlockReady(delegate {
			Grid.instance.PreparePlayer();
			Grid.instance.GetPlayer().ToggleWalk(false);
		});
		Grid.instance.NewGridAnimation(false, false);

		yield return Timing.WaitForSeconds(0.2f);

		Grid.instance.ToggleCellParticlesAndAnimations(true);

		// Locks every cell. The flag steps unlock cells (1, 1) and (1, 0) one at a time, and
		// Flag1Disable unlocks all.
		for (int i = 0; i < Grid.instance.Width; i++) {
			for (int j = 0; j < Grid.instance.Height; j++) {
				Grid.instance.GetCell(i, j).AllowFlagging = false;
			}
		}

		yield return Timing.WaitForSeconds(1f);

		Timing.RunCoroutine(GameManager.Instance.Dynamic._RunTutorial(false, false, TutorialDynamic.TutorialTypes.Flag));
	}
}

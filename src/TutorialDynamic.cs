/*
 * Drives the tutorial message window that sits over the grid. Each tutorial type maps to a list of
 * step actions, and _RunTutorial invokes the current one. That step's coroutine sets the hint
 * text, highlights parts of the grid and, after a short wait, wires the window's single button to
 * the next handler. Handlers either swap the text and re-wire the button, or slide the window off,
 * hide it and schedule a grid restart. The flag tutorial hides the button and waits on a finger
 * coroutine until the player flags two chosen cells. CurrentButton and Active are shared by every
 * handler, and Start's Initialize must run before _RunTutorial indexes TutorialStructs.
 */
using System;
using System.Collections.Generic;
using MEC;
using UnityEngine;
using UnityEngine.UI;

public class TutorialDynamic : MonoBehaviourSingletonPersistent<TutorialDynamic> {
	/// <summary>
	/// Set true once a step's button is wired and false when a window closes. In Flag1Disable it is
	/// cleared only after the slide-out tween completes.
	/// </summary>
	public bool Active;
	public GameObject TutorialMessageObj;
	/// <summary>
	/// Seconds passed to CallDelayed before RestartGrid, counted from the end of a closing slide.
	/// The flag tutorial never uses it.
	/// </summary>
	public float RestartDelay;
	/// <summary>
	/// Each value's int is its index into TutorialStructs. A new value needs its own Steps list in
	/// Initialize, or CurrentStep will hit a null list.
	/// </summary>
	public enum TutorialTypes {
		Basic1,
		Basic2,
		Radial,
		Special,
		Flag
	}

	public Sprite WindowWithButton;
	public Sprite WindowNoButton;

	/// <summary>
	/// The button whose looping pulse the next handler cancels, and the one PressButton invokes. It
	/// is null while the flag finger steps run with the button hidden.
	/// </summary>
	public Button CurrentButton;

	/// <summary>
	/// Looked up by child name on first use and cached, so later steps skip the Find.
	/// </summary>
	private Text Hint {
		get {
			if (m_Hint == null) {
				m_Hint = TutorialMessageObj.transform.Find("Hint").GetComponent<Text>();
			}

			return m_Hint;
		}
	}

	private RectTransform Box {
		get {
			if (m_Box == null) {
				m_Box = TutorialMessageObj.transform.Find("Box").GetComponent<RectTransform>();
			}

			return m_Box;
		}
	}

	private Text m_Hint;
	private RectTransform m_Box;

	#region Steps

	/// <summary>
	/// Holds a tutorial's steps and which one runs next. MessageIndex wraps modulo Steps.Count, so
	/// each list here, with one step, stays at index 0: (0 + 1) % 1 = 0. An empty Steps list would
	/// throw in both CurrentStep and AdvanceStep.
	/// </summary>
	private class TutorialStruct {
		public int MessageIndex;

		public List<Action> Steps;

		public Action CurrentStep => Steps[MessageIndex];

		public void AdvanceStep() {
			MessageIndex = (MessageIndex + 1) % Steps.Count;
		}
	}

	/// <summary>
	/// Static, so every instance shares one table. It is rebuilt whenever Initialize runs.
	/// </summary>
	private static TutorialStruct[] TutorialStructs;

	#endregion

	/// <summary>
	/// Assigns the first enabled camera named exactly "UI Camera" to the Canvas on the first child.
	/// If no camera matches, the canvas keeps its current camera.
	/// </summary>
	public void GetCamera() {
		Camera uiCamera = null;
		foreach (Camera returnedCamera in Camera.allCameras) {
			if (returnedCamera.name.Equals("UI Camera")) {
				uiCamera = returnedCamera;
				break;
			}
		}

		if (uiCamera != null) {
			transform.GetChild(0).GetComponent<Canvas>().worldCamera = uiCamera;
		}
	}
	private void Start() {
		Initialize();
	}

	/// <summary>
	/// Allocates one struct per enum name, then gives each type a one-entry step list. Each entry
	/// only starts a coroutine, so invoking it returns at once.
	/// </summary>
	private void Initialize() {
		int amount = Enum.GetNames(typeof (TutorialTypes)).Length;
		TutorialStructs = new TutorialStruct[amount];
		for (int i = 0; i < amount; i++) {
			TutorialStructs[i] = new TutorialStruct();
		}

		TutorialStructs[(int) TutorialTypes.Basic1].Steps = new List<Action>();
		TutorialStructs[(int) TutorialTypes.Basic1].Steps.Add(delegate { Timing.RunCoroutine(_Basic1()); });

		TutorialStructs[(int) TutorialTypes.Basic2].Steps = new List<Action>();
		TutorialStructs[(int) TutorialTypes.Basic2].Steps.Add(delegate { Timing.RunCoroutine(_Basic2()); });

		TutorialStructs[(int) TutorialTypes.Radial].Steps = new List<Action>();
		TutorialStructs[(int) TutorialTypes.Radial].Steps.Add(delegate { Timing.RunCoroutine(_Radial1()); });

		TutorialStructs[(int) TutorialTypes.Special].Steps = new List<Action>();
		TutorialStructs[(int) TutorialTypes.Special].Steps.Add(delegate { Timing.RunCoroutine(_Special1()); });

		TutorialStructs[(int) TutorialTypes.Flag].Steps = new List<Action>();
		TutorialStructs[(int) TutorialTypes.Flag].Steps.Add(delegate { Timing.RunCoroutine(_Flag1()); });
	}

	/// <summary>
	/// Optionally waits out the player's death animation, then optionally fades the covers and
	/// waits 0.75 s. Only after that does it run the step and slide the window in.
	/// </summary>
	public IEnumerator<float> _RunTutorial(bool wait, bool hideCovers, TutorialTypes type) {
		if (wait) {
			yield return Timing.WaitForSeconds(Grid.PlayerObject.GetComponent<CharacterAnimation>().DeadTime);
		}

		if (hideCovers) {
			Grid.instance.SetCovers(false, true);
			SoundEffectsPlayer.Instance.Play("sfx-tutorial-tiles-fadeout");
			yield return Timing.WaitForSeconds(0.75f);
		}

		// The step runs before AdvanceStep, so the next run of the same type gets the following
		// index.
		TutorialStructs[(int) type].CurrentStep();
		TutorialStructs[(int) type].AdvanceStep();

		TutorialMessageObj.SetActive(true);
		var rt = TutorialMessageObj.GetComponent<RectTransform>();
		// Cancelling first stops a pending slide-out whose completion callback would otherwise
		// deactivate the window just reopened.
		LeanTween.cancel(rt);
		// Moves to a fixed position 650 units down. Closing instead moves 600 down from wherever
		// the window is.
		LeanTween.move(rt, Vector3.down * 650, 0.25f);
		SoundEffectsPlayer.Instance.Play("sfx-tutorial-window-open");
	}

	/// <summary>
	/// Lets other code trigger the active step's button as if clicked. It logs an error when no
	/// step button is current, as during the flag finger steps.
	/// </summary>
	public void PressButton() {
		if (CurrentButton != null) {
			CurrentButton.onClick.Invoke();
		}
		else {
			Debug.LogError("No current button!");
		}
	}

	/// <summary>
	/// Closes the window without stopping grid pulses or scheduling a restart.
	/// </summary>
	public void GlobalDisable() {
		Active = false;
		var rt = TutorialMessageObj.GetComponent<RectTransform>();

		LeanTween.cancel(rt);
		LeanTween.move(rt, rt.anchoredPosition3D + Vector3.down * 600f, 0.25f).setEaseInBack()
		         .setOnComplete(() => { TutorialMessageObj.SetActive(false); });

		SoundEffectsPlayer.Instance.Play("sfx-tutorial-window-close");
	}

	#region Helpers

	/// <summary>
	/// Compact layout: a 965×230 box and the hint lowered by 70. The true argument finds the button
	/// even when it is already inactive.
	/// </summary>
	private void SetWindowToNoButton() {
		Box.GetComponent<Image>().sprite = WindowNoButton;
		LeanTween.size(Box, new Vector2(965, 230), 0.1f);
		LeanTween.moveLocal(Hint.gameObject, Vector3.down * 70, 0.1f);
		var go = TutorialMessageObj.GetComponentInChildren<Button>(true).gameObject;
		if (go.activeInHierarchy) {
			go.SetActive(false);
		}
	}

	/// <summary>
	/// Tall layout: a 965×380 box and the hint raised by 83. The true argument is needed because
	/// SetWindowToNoButton may have deactivated the button.
	/// </summary>
	private void SetWindowToButton() {
		Box.GetComponent<Image>().sprite = WindowWithButton;
		LeanTween.size(Box, new Vector2(965, 380), 0.1f);
		LeanTween.moveLocal(Hint.gameObject, Vector3.up * 83, 0.1f);
		var go = TutorialMessageObj.GetComponentInChildren<Button>(true).gameObject;
		if (!go.activeInHierarchy) {
			go.SetActive(true);
		}
	}

	#endregion

	#region Tutorial Steps

	#region Basic

	/// <summary>
	/// Shows the overall hint and pulses every column and row number. After 0.4 s it binds the
	/// button to Basic1Disable.
	/// </summary>
	private IEnumerator<float> _Basic1() {
		SetWindowToButton();

		Hint.text = GameTexts.Tutorial.MINES_OVERALL;
		foreach (var col in Grid.instance.ColumnNumbers) {
			col.AnimStartPulse();
		}

		foreach (var row in Grid.instance.RowNumbers) {
			row.AnimStartPulse();
		}

		yield return Timing.WaitForSeconds(0.4f);

		Button button = TutorialMessageObj.GetComponentInChildren<Button>();
		// Clears runtime listeners from earlier steps so a press triggers only this step's
		// handler.
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(Basic1Disable);
		Active = true;

		CurrentButton = button;

		var rt = button.GetComponent<RectTransform>();
		LeanTween.cancel(rt);
		// Pulses to 1.1 and back with no loop limit, until a handler cancels this tween.
		LeanTween.scale(rt, Vector3.one * 1.1f, 0.5f).setLoopPingPong();
	}

	/// <summary>
	/// Squashes the button once, to 0.9 and back, and stops all number pulses. It then slides the
	/// window 600 down; on completion it hides the window and schedules RestartGrid after
	/// RestartDelay.
	/// </summary>
	private void Basic1Disable() {
		var rt = CurrentButton.GetComponent<RectTransform>();
		LeanTween.cancel(rt);
		LeanTween.scale(rt, Vector3.one * 0.9f, 0.2f).setLoopPingPong(1);
		Active = false;

		foreach (var col in Grid.instance.ColumnNumbers) {
			col.AnimStopPulse();
		}

		foreach (var row in Grid.instance.RowNumbers) {
			row.AnimStopPulse();
		}

		var rtb = TutorialMessageObj.GetComponent<RectTransform>();

		LeanTween.cancel(rtb);
		LeanTween.move(rtb, rtb.anchoredPosition3D + Vector3.down * 600f, 0.25f).setEaseInBack()
		         .setOnComplete(() => {
			         TutorialMessageObj.SetActive(false);
			         GameManager.Instance.CallDelayed(Grid.instance.RestartGrid, RestartDelay);
		         });
		
		SoundEffectsPlayer.Instance.Play("sfx-tutorial-window-close");
	}

	/// <summary>
	/// Two screens: first column numbers pulse with the column hint, then Basic2Next1 switches to
	/// the rows.
	/// </summary>
	private IEnumerator<float> _Basic2() {
		SetWindowToButton();
		Active = true;
		Hint.text = GameTexts.Tutorial.MINES_COLUMN;

		foreach (var col in Grid.instance.ColumnNumbers) {
			col.AnimStartPulse();
		}

		yield return Timing.WaitForSeconds(0.4f);

		Button b = TutorialMessageObj.GetComponentInChildren<Button>();
		b.onClick.RemoveAllListeners();
		b.onClick.AddListener(Basic2Next1);
		Active = true;

		CurrentButton = b;

		var rt2 = b.GetComponent<RectTransform>();
		LeanTween.cancel(rt2);
		LeanTween.scale(rt2, Vector3.one * 1.1f, 0.5f).setLoopPingPong();
	}

	/// <summary>
	/// Stops the column pulses, starts the row pulses, swaps the text and re-binds the same button
	/// to Basic2Disable.
	/// </summary>
	private void Basic2Next1() {
		foreach (var col in Grid.instance.ColumnNumbers) {
			col.AnimStopPulse();
		}

		foreach (var row in Grid.instance.RowNumbers) {
			row.AnimStartPulse();
		}

		Hint.text = GameTexts.Tutorial.MINES_LINE;

		Button b = TutorialMessageObj.GetComponentInChildren<Button>();
		b.onClick.RemoveAllListeners();
		b.onClick.AddListener(Basic2Disable);

		var rt = CurrentButton.GetComponent<RectTransform>();
		LeanTween.cancel(rt);
		LeanTween.scale(rt, Vector3.one * 0.9f, 0.2f).setLoopPingPong(1);
		Active = true;

		CurrentButton = b;

		var rt2 = b.GetComponent<RectTransform>();
		LeanTween.cancel(rt2);
		LeanTween.scale(rt2, Vector3.one * 1.1f, 0.5f).setLoopPingPong();
	}

	/// <summary>
	/// Only row pulses are stopped here, because Basic2Next1 already stopped the columns.
	/// </summary>
	private void Basic2Disable() {
		var rt = CurrentButton.GetComponent<RectTransform>();
		LeanTween.cancel(rt);
		LeanTween.scale(rt, Vector3.one * 0.9f, 0.2f).setLoopPingPong(1);
		Active = false;

		foreach (var row in Grid.instance.RowNumbers) {
			row.AnimStopPulse();
		}

		var rtb = TutorialMessageObj.GetComponent<RectTransform>();

		LeanTween.cancel(rtb);
		LeanTween.move(rtb, rtb.anchoredPosition3D + Vector3.down * 600f, 0.25f).setEaseInBack()
		         .setOnComplete(() => {
			         TutorialMessageObj.SetActive(false);
			         GameManager.Instance.CallDelayed(Grid.instance.RestartGrid, RestartDelay);
		         });
		
		SoundEffectsPlayer.Instance.Play("sfx-tutorial-window-close");
	}

	#endregion

	#region Radial

	/// <summary>
	/// Enlarges every Count cell: its block's first child scales to 1.2 over wait, and
	/// BlockCount.Enlarge runs. The button is wired only after that same wait.
	/// </summary>
	private IEnumerator<float> _Radial1() {
		SetWindowToButton();

		Hint.text = GameTexts.Tutorial.RADIAL;
		float wait = 0.25f;
		foreach (var cell in Grid.instance.GetAllCellsOfType(Sweeper.Types.Count)) {
			var block = cell.GetComponentInChildren<Block>().transform.GetChild(0).gameObject;
			LeanTween.scale(block, Vector3.one * 1.2f, wait).setEaseOutBack();

			(cell.GetComponentInChildren<Block>() as BlockCount).Enlarge();
		}

		yield return Timing.WaitForSeconds(wait);

		Button b = TutorialMessageObj.GetComponentInChildren<Button>();
		b.onClick.RemoveAllListeners();
		b.onClick.AddListener(Radial1Disable);
		Active = true;

		CurrentButton = b;
		var rt = b.GetComponent<RectTransform>();
		LeanTween.cancel(rt);
		LeanTween.scale(rt, Vector3.one * 1.1f, 0.5f).setLoopPingPong();
	}

	/// <summary>
	/// Reverses _Radial1: the block child scales back to 1 and Shrink is called on every Count
	/// cell. The window then closes with a delayed grid restart.
	/// </summary>
	private void Radial1Disable() {
		var rtx = CurrentButton.GetComponent<RectTransform>();
		LeanTween.cancel(rtx);
		LeanTween.scale(rtx, Vector3.one * 0.9f, 0.2f).setLoopPingPong(1);
		Active = false;

		foreach (var cell in Grid.instance.GetAllCellsOfType(Sweeper.Types.Count)) {
			var block = cell.GetComponentInChildren<Block>().transform.GetChild(0).gameObject;
			LeanTween.scale(block, Vector3.one, 0.25f).setEaseOutExpo();
			(cell.GetComponentInChildren<Block>() as BlockCount).Shrink();
		}

		var rt = TutorialMessageObj.GetComponent<RectTransform>();

		LeanTween.cancel(rt);
		LeanTween.move(rt, rt.anchoredPosition3D + Vector3.down * 600f, 0.25f).setEaseInBack()
		         .setOnComplete(() => {
			         TutorialMessageObj.SetActive(false);
			         GameManager.Instance.CallDelayed(Grid.instance.RestartGrid, RestartDelay);
		         });
		
		SoundEffectsPlayer.Instance.Play("sfx-tutorial-window-close");
	}

	#endregion

	#region Special

	/// <summary>
	/// Text-only step with no grid highlighting. The button is wired after 0.25 s.
	/// </summary>
	private IEnumerator<float> _Special1() {
		SetWindowToButton();

		Hint.text = GameTexts.Tutorial.SPECIAL;

		float wait = 0.25f;

		yield return Timing.WaitForSeconds(wait);

		var b = TutorialMessageObj.GetComponentInChildren<Button>();
		b.onClick.RemoveAllListeners();
		b.onClick.AddListener(Special1Disable);
		Active = true;

		CurrentButton = b;
		var rt = b.GetComponent<RectTransform>();
		LeanTween.cancel(rt);
		LeanTween.scale(rt, Vector3.one * 1.1f, 0.5f).setLoopPingPong();
	}

	private void Special1Disable() {
		var rt = CurrentButton.GetComponent<RectTransform>();
		LeanTween.cancel(rt);
		LeanTween.scale(rt, Vector3.one * 0.9f, 0.2f).setLoopPingPong(1);
		Active = false;

		var rtb = TutorialMessageObj.GetComponent<RectTransform>();
		LeanTween.cancel(rtb);
		LeanTween.move(rtb, rtb.anchoredPosition3D + Vector3.down * 600f, 0.25f).setEaseInBack()
		         .setOnComplete(() => {
			         TutorialMessageObj.SetActive(false);
			         GameManager.Instance.CallDelayed(Grid.instance.RestartGrid, RestartDelay);
		         });
		
		SoundEffectsPlayer.Instance.Play("sfx-tutorial-window-close");
	}

	#endregion

	#region Flag

	/// <summary>
	/// First flag screen. It re-enables the pause menu, which TutorialFlag.Awake turned off, and
	/// binds the button to Flag1Next1.
	/// </summary>
	private IEnumerator<float> _Flag1() {
		SetWindowToButton();

		var hint = TutorialMessageObj.transform.Find("Hint").GetComponent<Text>();
		hint.text = GameTexts.Tutorial.FLAG_1;

		float wait = 0.25f;

		yield return Timing.WaitForSeconds(wait);

		MenuPause.Instance.Enabled = true;
		
		var b = TutorialMessageObj.GetComponentInChildren<Button>();
		b.onClick.RemoveAllListeners();
		b.onClick.AddListener(Flag1Next1);
		Active = true;

		CurrentButton = b;

		var rt = b.GetComponent<RectTransform>();
		LeanTween.cancel(rt);
		LeanTween.scale(rt, Vector3.one * 1.1f, 0.5f).setLoopPingPong();
	}

	/// <summary>
	/// Hides the button and clears CurrentButton. It unlocks flagging on cell (1, 1) only and
	/// starts the finger with first = true, which spawns the finger.
	/// </summary>
	private void Flag1Next1() {
		var rt = CurrentButton.GetComponent<RectTransform>();
		LeanTween.cancel(rt);
		LeanTween.scale(rt, Vector3.one * 0.9f, 0.2f).setLoopPingPong(1);

		CurrentButton = null;

		SetWindowToNoButton();

		var hint = TutorialMessageObj.transform.Find("Hint").GetComponent<Text>();
		hint.text = GameTexts.Tutorial.FLAG_2;

		Grid.instance.GetCell(1, 1).AllowFlagging = true;
		Timing.RunCoroutine(_FlagFinger(true, false, 1, 1, Flag1Next2));
		
		SoundEffectsPlayer.Instance.Play("sfx-botao-generico");
	}

	/// <summary>
	/// Runs after the first flag lands. It unlocks cell (1, 0) and moves the existing finger there
	/// with final = true.
	/// </summary>
	private void Flag1Next2() {
		var hint = TutorialMessageObj.transform.Find("Hint").GetComponent<Text>();
		hint.text = GameTexts.Tutorial.FLAG_3;

		Grid.instance.GetCell(1, 0).AllowFlagging = true;
		Timing.RunCoroutine(_FlagFinger(false, true, 1, 0, Flag1Next3));
	}

	/// <summary>
	/// Spawned by the first _FlagFinger call and reused by the second. The final call's tween
	/// destroys it.
	/// </summary>
	private GameObject finger;

	/// <summary>
	/// When first, spawns the finger 20 units below the target and raises it 20 over 1 s; otherwise
	/// it glides from its current spot over 0.45 s. Both land at cell + back + 0.4 up. Example:
	/// spawn at cell + back + 0.4 up − 20 up, then from + 20 up gives the same point.
	/// </summary>
	private IEnumerator<float> _FlagFinger(bool first, bool final, int x, int y, Action nextCallback) {
		bool flagOn = false;
		// The finger coroutine polls this local each frame and cannot move on until the flag is
		// placed on exactly this cell; it listens from the start, as the cell takes a flag while
		// the finger still moves.
		Grid.instance.GetCell(x, y).OneTimeEvt_FlagOn += () => flagOn = true;

		if (first) {
			finger = Instantiate(GlobalPrefabs.Prefabs["Root Finger"]);

			finger.transform.position =
				Grid.instance.GetCell(x, y).transform.position + Vector3.back + Vector3.up * 0.4f + Vector3.down * 20f;
		}

		var totalTime = first ? 1f : 0.45f;
		var from = finger.transform.position;
		var to = first ? (from + Vector3.up * 20f)
			: (Grid.instance.GetCell(x, y).transform.position + Vector3.back + Vector3.up * 0.4f);

		LeanTween.move(finger, to, totalTime).setEaseOutBack();

		yield return Timing.WaitForSeconds(totalTime);

		if (first) {
			finger.GetComponentInChildren<Animator>().SetTrigger("Hold");
		}

		// Until the flag lands, each player click shows TutorialFlag's popup. The handler is
		// removed right after.
		TutorialFlag.Instance.SubscribeToPlayerClick();
		while (!flagOn) {
			yield return Timing.WaitForOneFrame;
		}

		TutorialFlag.Instance.UnsubscribeFromPlayerClick();

		if (final) {
			// Slides the finger 10 down and destroys it when the tween finishes. nextCallback
			// still runs at once, without waiting for the slide.
			LeanTween.moveLocal(finger, finger.transform.localPosition + Vector3.down * 10f, 0.5f).setEaseOutQuad()
			         .setDestroyOnComplete(true);
		}

		if (!final) {
			yield return Timing.WaitForSeconds(0.2f);
		}

		nextCallback();
	}

	/// <summary>
	/// Restores the button layout with the last flag text and binds the button to Flag1Disable.
	/// </summary>
	private void Flag1Next3() {
		SetWindowToButton();

		Hint.text = GameTexts.Tutorial.FLAG_4;

		var button = TutorialMessageObj.GetComponentInChildren<Button>(true);
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(Flag1Disable);
		Active = true;

		CurrentButton = button;

		var rt = button.GetComponent<RectTransform>();
		LeanTween.cancel(rt);
		LeanTween.scale(rt, Vector3.one * 1.1f, 0.5f).setLoopPingPong();
	}

	/// <summary>
	/// Reads CurrentButton for the squash now, because the slide-out callback nulls it 0.25 s
	/// later. On completion the callback re-enables walking and shows the thumb. It also unlocks
	/// flagging on every cell and calls PlayerOnNewBlock, with no grid restart.
	/// </summary>
	private void Flag1Disable() {
		var rt = TutorialMessageObj.GetComponent<RectTransform>();

		LeanTween.cancel(rt);
		LeanTween.move(rt, rt.anchoredPosition3D + Vector3.down * 600f, 0.25f).setEaseInBack()
		         .setOnComplete(() => {
			         TutorialMessageObj.SetActive(false);
			         Grid.instance.GetPlayer().ToggleWalk(true);
			         Active = false;
			         CurrentButton = null;

			         BoxedTutorial.Instance.ShowThumb();

			         for (int x = 0; x < Grid.instance.Width; x++) {
				         for (int y = 0; y < Grid.instance.Height; y++) {
					         Grid.instance.GetCell(x, y).AllowFlagging = true;
				         }
			         }

			         Grid.instance.PlayerOnNewBlock();
		         });

		var rt2 = CurrentButton.GetComponent<RectTransform>();
		LeanTween.cancel(rt2);
		LeanTween.scale(rt2, Vector3.one * 0.9f, 0.2f).setLoopPingPong(1);
		
		SoundEffectsPlayer.Instance.Play("sfx-tutorial-window-close");
	}

	#endregion

	#endregion
}

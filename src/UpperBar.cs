/*
 * Slides the pause and retry buttons and the stars panel in and out with LeanTween, and toggles
 * the buttons' touch handling. Every show or hide first cancels running tweens on that element, so
 * a new move replaces any unfinished one.
 */
using UnityEngine;

public class UpperBar : MonoBehaviourSingleton<UpperBar> {

	public RectTransform Pause;
	public RectTransform Retry;
	public RectTransform Stars;

	#region Monobehaviour
    void Awake(){
	}
    #endregion

    public void HideButtons(){
		LeanTween.cancel(Pause);
		LeanTween.cancel(Retry);

		// Targets are fixed positions, not offsets: shown, Pause sits at (123, -92); hidden, it
		// sits at (-123, 0).
		LeanTween.move(Pause, Vector3.left * 123, 0.2f);
		LeanTween.move(Retry, Vector3.right * 123, 0.2f);
	}
	public void ShowButtons(float time){
		LeanTween.cancel(Pause);
		LeanTween.cancel(Retry);

		LeanTween.move(Pause, (Vector3.right * 123) + (Vector3.down * 92), time).setEaseOutBack();
		LeanTween.move(Retry, (Vector3.left * 123) + (Vector3.down * 92), time).setEaseOutBack();
	}

	public void HideStars(){
		LeanTween.cancel(Stars);
		LeanTween.move(Stars, Vector3.up * 92, 0.35f).setEaseInBack();
	}
	public void ShowStars(){
		LeanTween.cancel(Stars);
		LeanTween.move(Stars, Vector3.down * 92, 0.5f).setEaseOutBack();
	}

	public void EnterLevel(){
		ShowButtons(0.25f);
		// The stars start moving 0.2 s in, while the 0.25 s button slide is still running.
		GameManager.Instance.CallDelayed(ShowStars, 0.2f);
	}

	public void EnableTouch(bool value){
		Pause.GetComponentInChildren<ButtonMenu>().enabled = value;
		Retry.GetComponentInChildren<ButtonMenu>().enabled = value;
	}

}

/*
 * Drives a lamp sprite with a number on it. SetCount swaps the lamp and glow sprites between white
 * for zero and red for positive counts, and replaces the number by flattening the text, changing
 * it, then springing it back. The other methods scale the lamp and fade its glow to enlarge,
 * shrink or pulse it, cancelling earlier tweens on the same object first. SetLayerOrder keeps the
 * text drawn just above the sprite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using MEC;

public class TextSelector : MonoBehaviour {

	[ReadOnly]
	public Sweeper.Types TextColor = Sweeper.Types.Red;
	public Text Txt;
	public Canvas TxtCanvas;
	public SpriteRenderer Glow, ThisRenderer;
	public Sprite WhiteLamp, RedLamp;
	public Sprite WhiteGlow, RedGlow;

	public bool CountUntilBlock = true;

	private bool m_SpriteOn;
	private Animation AnimComponent;
	private int m_Count;

	private const float
		DURATION_SCALE_DOWN = .25f,
		DURATION_SCALE_UP 	= .35f;

	void Awake(){
		AnimComponent=GetComponent<Animation> ();
		ThisRenderer= GetComponent<SpriteRenderer> ();
	}

	public void SetCount(int value){
		// An unchanged value does nothing, so no animation replays.
		if (m_Count == value)return;

		// Negative values keep the previous colour state.
		if (value == 0) {
			m_SpriteOn=false;
		} else if (value >0) {
			m_SpriteOn=true;
		}
		ThisRenderer.sprite = (!m_SpriteOn)? WhiteLamp:RedLamp;
		Glow.sprite= (!m_SpriteOn)? WhiteGlow:RedGlow;

		LeanTween.cancel(Txt.gameObject);
		// Scaling to (1, 0, 1) flattens the text vertically, and the new number is written only
		// once the text is flat.
		LeanTween.scale(Txt.gameObject,Vector3.one-Vector3.up,DURATION_SCALE_DOWN)
			.setEaseOutExpo()
			.setOnComplete(()=>{
				Txt.text=value.ToString ();
				LeanTween.scale(Txt.gameObject,Vector3.one,DURATION_SCALE_UP).setEaseSpring();
		});

		// Forces the text back to full scale after 0.6 s, the sum of both phases, in case the
		// tweens were cut short.
		Timing.RunCoroutine(_ResetScale().CancelWith(gameObject));

		m_Count=value;
	}

	public void IncreaseCount(){
		SetCount (m_Count+1);
	}

	IEnumerator<float> _ResetScale(){
		yield return Timing.WaitForSeconds (.6f);
		Txt.transform.localScale=Vector3.one;
	}

	public void AnimEnlarge(System.Action act){
		LeanTween.cancel (gameObject);
		LeanTween.scale (gameObject,Vector3.one*1.2f,.2f)
			.setEaseOutBack ()
			.setOnComplete(act);

		var gl=Glow.gameObject;
		// A glow that is already showing has its tween cancelled; a hidden glow is activated
		// before fading to white.
		if(gl.activeInHierarchy)LeanTween.cancel (gl);
		else gl.SetActive (true);

		LeanTween.color(gl,Color.white,16*.01f);
	}

	public void AnimShrink(System.Action act = null){
		var gl = Glow.gameObject;

		if (gl.activeInHierarchy) {
			LeanTween.cancel (gl);
			LeanTween.color (Glow.gameObject, new Color(1f,1f,1f,0f), 16 * .01f).setOnComplete (()=>gl.SetActive (false));
		}

		LeanTween.cancel (gameObject);
		LeanTween.scale(gameObject,Vector3.one,.2f)
			.setEaseInSine ()
			.setOnComplete(act);
	}

	public void AnimStartPulse(){
		LeanTween.cancel (gameObject);
		// The pulse loops between normal scale and 1.2 times that scale, playing the lamp sound
		// from onStart.
		LeanTween.scale(gameObject,Vector3.one*1.2f,.4f)
			.setLoopPingPong()
			.setOnStart(()=>
				SoundEffectsPlayer.Instance.Play("sfx-tutorial-lampada")
			);
		
		var gl=Glow.gameObject;
		gl.SetActive (true);
		LeanTween.color(gl,Color.white,40*.01f).setLoopPingPong();

	}

	public void AnimStopPulse(){
		LeanTween.cancel (gameObject);
		LeanTween.scale(gameObject,Vector3.one,.2f)
			.setEaseInQuad();

		var glow=Glow.gameObject;
		LeanTween.cancel (glow);
		LeanTween.color(glow,new Color(1f,1f,1f,0f),20*.01f)
			.setEaseInQuad()
			.setOnComplete(()=>glow.SetActive(false));
	}

	public void SetLayerOrder(int n){
		ThisRenderer.sortingOrder = n;
		// The text canvas sits one order above the sprite, so the number is drawn over the lamp.
		TxtCanvas.sortingOrder = n + 1;
	}

}

/*
 * Pooled overlay sprite that pulses toward white while on and fades to transparent when turned
 * off, optionally handing itself back to its pool by raising PoolElementActionFinished.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MEC;

public class BlockOverlay : MonoBehaviour, PoolElement {

	private SpriteRenderer ThisRenderer;
	private CoroutineHandle m_TurnOff;

	public event EventHandler<PoolManager.PoolElementActionFinishedEventArgs> PoolElementActionFinished;


	void Awake()
	{
		ThisRenderer = GetComponent<SpriteRenderer>();
		// Starts fully transparent, so nothing shows until TurnOn.
		ThisRenderer.color = Sweeper.Colors.whiteClear;
	}

	public void TurnOn()
	{
		// Cancels any pending or running fade-out so it cannot disable the renderer after turning
		// back on.
		Timing.KillCoroutines(m_TurnOff);
		LeanTween.cancel(gameObject);
		ThisRenderer.enabled = true;
		LeanTween.color(gameObject, Color.white, 0.4f).setLoopPingPong();
	}

	[ContextMenu("turn off")]
	public void TurnOff(bool returnToPool)
	{
		// The handle is kept so TurnOn can kill a fade-out still in progress; CancelWith ties the
		// coroutine to this object.
		m_TurnOff = Timing.RunCoroutine(_TurnOff(returnToPool).CancelWith(gameObject));
	}

	private IEnumerator<float> _TurnOff(bool returnToPool)
	{
		LeanTween.cancel(gameObject);
		yield return Timing.WaitForOneFrame;
		LeanTween.color(gameObject, Sweeper.Colors.whiteClear, 0.2f).setEaseOutExpo().setOnComplete(() => {
			ThisRenderer.enabled = false;
			if (returnToPool)
			{
				ReturnToPool();
			}
		});
	}

	public void ReturnToPool()
	{
		LeanTween.cancel(gameObject);
		// The color is reset so the next use starts transparent.
		ThisRenderer.color = Sweeper.Colors.whiteClear;
		PoolElementActionFinished(gameObject, null);
	}

	public void OnPopped()
	{
	}
}

/*
 * A pooled crack effect. Returning it to the pool shows its grid cell again and hides the crack at
 * once, then two seconds later resets the animator and raises PoolElementActionFinished with the
 * game object as sender.
 */
using System;
using UnityEngine;

public class BlockCrack : MonoBehaviour, PoolElement
{
	
	public GameObject Crack;
	public Animator ThisAnimator;
	
	public event EventHandler<PoolManager.PoolElementActionFinishedEventArgs> PoolElementActionFinished;
	
	public void ReturnToPool()
	{
		GetComponentInParent<GridCell>().Show(true);
		Crack.gameObject.SetActive(false);
		LeanTween.delayedCall(2f, () => 
		{
			ThisAnimator.SetTrigger("Reset");
			PoolElementActionFinished(gameObject, null);
		});
	}
	
	public void OnPopped()
	{
	}
}

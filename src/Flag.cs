/*
 * A pooled flag with an Animator; ReturnToPool hands its GameObject back by raising
 * PoolElementActionFinished with null event args.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(Animator))]
public class Flag : MonoBehaviour, PoolElement
{
	public Animator ThisAnimator;

    [HideInInspector]
    public GridCell ThisCell;

    public event EventHandler<PoolManager.PoolElementActionFinishedEventArgs> PoolElementActionFinished;

    public void ReturnToPool()
    {
        PoolElementActionFinished(this.gameObject, null);
    }

    public void OnPopped()
    {

    }
}

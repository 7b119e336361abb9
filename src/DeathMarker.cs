using System;
using UnityEngine;

/// <summary>
/// Pooled marker left on the tile where the walker died.
/// </summary>
public class DeathMarker : MonoBehaviour, PoolElement
{
    public event EventHandler<PoolManager.PoolElementActionFinishedEventArgs> PoolElementActionFinished;

    public void ReturnToPool()
    {
        PoolElementActionFinished(gameObject, null);
    }

    public void OnPopped()
    {
    }
}

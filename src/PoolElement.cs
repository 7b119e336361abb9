/*
 * Pooled object contract: it is notified when popped and raises an event once its action finishes.
 */
using System;

public interface PoolElement {
    event EventHandler<PoolManager.PoolElementActionFinishedEventArgs> PoolElementActionFinished;
    void OnPopped();
}

using UnityEngine;
using System.Threading;

/**
 * Class to yield the coroutine until a certain amount of seconds
 * has passed in the actual world, not as Unity's time sees it.
 */
public class WaitForRealSeconds : IYieldInstruction
{
		Timer mTimer;

		public WaitForRealSeconds (float seconds)
		{
				// The timer fires on a thread-pool thread, independent of Time.timeScale.
				// AsyncManager polls IsFinished once per frame. It is started only once mTimer is
				// assigned, as a short wait can fire before the constructor returns.
				mTimer = new Timer ((state) => {
						IsFinished = true;
						mTimer.Dispose ();
				}, null, Timeout.Infinite, Timeout.Infinite);
				mTimer.Change ((int)(seconds * 1000), Timeout.Infinite);
		}

		public void Cancel ()
		{
				IsFinished = true;
		}

		#region IYieldInstruction implementation

		public bool IsFinished { get; private set; }

		#endregion
}

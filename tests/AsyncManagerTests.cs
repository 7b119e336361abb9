using System;
using System.Collections;
using System.Threading;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class AsyncManagerTests
{
	static readonly MonoBehaviour NoHost = null;
	int m_Steps;

	public AsyncManagerTests(GameFixture game)
	{
	}

	IEnumerator Steps(int count)
	{
		for (; count > 0; count--)
		{
			m_Steps++;
			yield return null;
		}
	}

	[Fact]
	public void ExecuteRunsACoroutineAFrameAStepUntilItEnds()
	{
		var host = new GameObject("Async Host").AddComponent<AsyncSurrogate>();
		Coroutine routine = host.Execute(() => Steps(3));
		Assert.Equal(1, m_Steps);
		Assert.True(routine.IsExecuting());
		Engine.Step();
		Engine.Step();
		Assert.Equal(3, m_Steps);
		Assert.True(routine.IsExecuting());
		Engine.Step();
		Assert.False(routine.IsExecuting());

		// the engine ends it with its host
		routine = host.Execute(() => Steps(int.MaxValue));
		UnityEngine.Object.Destroy(host.gameObject);
		Engine.Step();
		Assert.False(routine.IsExecuting());
	}

	/// <summary>
	/// A delayed action or coroutine waits its delay, without a host too, and never runs when stopped
	/// during it; a stopped coroutine ends at its next step, also inside a real-time wait; stopping an
	/// ended one is ignored; a negative delay or a missing coroutine is refused.
	/// </summary>
	[Fact]
	public void DelaysStopsAndRealTimeWaitsEndCoroutinesAsTold()
	{
		bool ran = false, built = false;
		Coroutine delayed = NoHost.ExecuteAction(0.5f, () => ran = true);
		Engine.Run(0.4f);
		Assert.False(ran);
		Assert.True(delayed.IsExecuting());
		Engine.Run(0.2f);
		Assert.True(ran);
		Assert.False(delayed.IsExecuting());
		delayed.Stop();

		ran = false;
		delayed = NoHost.ExecuteAction(0.5f, () => ran = true);
		NoHost.Execute(0.5f, () => { built = true; return Steps(1); });
		Engine.Run(0.2f);
		Assert.False(built);
		delayed.Stop();
		Engine.Run(0.5f);
		Assert.False(ran || delayed.IsExecuting());
		Assert.True(built);

		m_Steps = 0;
		Coroutine endless = NoHost.Execute(() => Steps(int.MaxValue));
		endless.Stop();
		Assert.True(endless.IsExecuting());
		Engine.Step();
		Assert.False(endless.IsExecuting());
		Assert.Equal(1, m_Steps);

		NoHost.Execute(() => RealWait(0.05f));
		Thread.Sleep(200);
		Engine.Step();
		Assert.Equal(2, m_Steps);
		Coroutine real = NoHost.Execute(() => RealWait(60));
		real.Stop();
		Engine.Step();
		Assert.False(real.IsExecuting());
		Assert.Equal(2, m_Steps);

		// a coroutine stops another in its first step, before its own handle is kept
		endless = NoHost.Execute(() => Steps(int.MaxValue));
		NoHost.Execute(() => StopAtOnce(endless));
		Engine.Step();
		Assert.False(endless.IsExecuting());

		Assert.Throws<ArgumentOutOfRangeException>(() => NoHost.ExecuteAction(-1, () => { }));
		Assert.Throws<ArgumentNullException>(() => NoHost.Execute((Func<IEnumerator>)null));
	}

	IEnumerator StopAtOnce(Coroutine other)
	{
		other.Stop();
		yield return null;
	}

	IEnumerator RealWait(float seconds)
	{
		yield return new WaitForRealSeconds(seconds);
		m_Steps++;
	}
}

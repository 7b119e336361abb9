// Stand-in for the MEC (More Effective Coroutines) library: Timing runs IEnumerator<float> coroutines
// from the frame loop. A yielded float is the game time to wait before the next step (0: next frame).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MEC
{
	/// <summary>
	/// Names one coroutine started by Timing; the default value names none.
	/// </summary>
	public struct CoroutineHandle
	{
		internal Routine m_Routine;
	}

	sealed class Routine
	{
		public IEnumerator<float> Steps;
		public string Tag;
		public bool Done;
		public int Frame;          // frame of the last step: the next one comes in a later frame
		public float ResumeAt;     // Time.time the next step waits for
		public Routine WaitFor;    // coroutine the next step waits to end
	}

	public static class Timing
	{
		public const float WaitForOneFrame = 0f;

		static Runner s_Runner;

		static Runner Host
		{
			get
			{
				if (s_Runner == null)
				{
					var go = new GameObject("[Timing]");
					UnityEngine.Object.DontDestroyOnLoad(go);
					s_Runner = go.AddComponent<Runner>();
				}
				return s_Runner;
			}
		}

		/// <summary>
		/// Starts the coroutine: its first step runs now, the next ones from the frame loop.
		/// </summary>
		public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, string tag = null)
		{
			var routine = new Routine { Steps = coroutine, Tag = tag };
			Runner host = Host;
			host.Routines.Add(routine);
			host.Run(routine);
			return new CoroutineHandle { m_Routine = routine };
		}

		public static float WaitForSeconds(float seconds)
		{
			return seconds;
		}

		/// <summary>
		/// Yielded by a running coroutine: its next step comes once that coroutine has ended.
		/// </summary>
		public static float WaitUntilDone(CoroutineHandle handle)
		{
			s_Runner.Current.WaitFor = handle.m_Routine;
			return float.NaN;
		}

		public static void KillCoroutines(CoroutineHandle handle)
		{
			if (handle.m_Routine != null) handle.m_Routine.Done = true;
		}

		public static void KillCoroutines(string tag)
		{
			if (s_Runner == null) return;
			foreach (Routine routine in s_Runner.Routines)
				if (routine.Tag == tag) routine.Done = true;
		}

		public static void CallDelayed(float delay, Action action)
		{
			RunCoroutine(Delayed(delay, action));
		}

		static IEnumerator<float> Delayed(float delay, Action action)
		{
			yield return WaitForSeconds(delay);
			action();
		}

		/// <summary>
		/// The coroutine ends at its next step once the object is destroyed or inactive in hierarchy.
		/// </summary>
		public static IEnumerator<float> CancelWith(this IEnumerator<float> coroutine, GameObject gameObject)
		{
			return CancelWith(coroutine, gameObject, gameObject);
		}

		public static IEnumerator<float> CancelWith(this IEnumerator<float> coroutine, GameObject gameObject1, GameObject gameObject2)
		{
			while (gameObject1 != null && gameObject1.activeInHierarchy && gameObject2 != null && gameObject2.activeInHierarchy
				&& coroutine.MoveNext())
				yield return coroutine.Current;
		}

		sealed class Runner : MonoBehaviour
		{
			public readonly List<Routine> Routines = new List<Routine>();
			public Routine Current;

			void Update()
			{
				foreach (Routine routine in Routines.ToArray())
				{
					if (routine.Done || routine.Frame == Time.frameCount) continue;
					if (routine.WaitFor != null ? !routine.WaitFor.Done : Time.time < routine.ResumeAt) continue;
					Run(routine);
				}
				Routines.RemoveAll(routine => routine.Done);
			}

			/// <summary>
			/// Runs the coroutine up to its next wait. A wait for a coroutine that has already ended
			/// goes on at once; an exception ends the coroutine and is logged, as the engine does.
			/// </summary>
			public void Run(Routine routine)
			{
				Routine outer = Current;
				Current = routine;
				try
				{
					while (true)
					{
						routine.WaitFor = null;
						if (!routine.Steps.MoveNext() || routine.Done) break;
						float wait = routine.Steps.Current;
						if (float.IsNaN(wait))
						{
							if (routine.WaitFor == null || routine.WaitFor.Done) continue;
							wait = 0;
						}
						routine.ResumeAt = Time.time + wait;
						routine.Frame = Time.frameCount;
						return;
					}
				}
				catch (Exception e)
				{
					Debug.LogError(e);
				}
				finally
				{
					Current = outer;
				}
				routine.Done = true;
			}
		}
	}
}

using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/**
 * Manager class that executes generated coroutine functions. Lets the programmer execute
 * coroutines async and abort them, as well as execute some lambda expressions on specific
 * frames.
 */
public static class AsyncManager
{
		/// <summary>
		/// Created on first use so coroutines started with a null behaviour still have a host, and
		/// it then persists across scene loads.
		/// </summary>
		static AsyncSurrogate Surrogate {
				get {
						if (sSurrogate == null)
								sSurrogate = new GameObject ("AsyncSurrogate").AddComponent<AsyncSurrogate> ();
						return sSurrogate;
				}
		}

		static AsyncSurrogate sSurrogate = null;

		/// <summary>
		/// Keyed by the wrapped enumerator, because Start registers its entry before Invoke has a
		/// Coroutine handle to store.
		/// </summary>
		static Dictionary<IEnumerator, Pair> sExecuting =
		new Dictionary<IEnumerator, Pair> ();

		/**
	 * Structure that holds the Coroutine, its Running flag and the behaviour it runs on.
	 */
		class Pair
		{
				public Coroutine Routine;
				public bool Running;
				public MonoBehaviour Host;
		}

		/**
	 * Removes the entries of coroutines that the engine ended because their host was
	 * destroyed or its object deactivated; Start never gets to remove those.
	 */
		static void RemoveEnded ()
		{
				sExecuting.Where (r => r.Value.Routine != null && (r.Value.Host == null || !r.Value.Host.gameObject.activeInHierarchy))
					.Select (r => r.Key).ForEach (key => sExecuting.Remove (key));
		}

		/**
	 * Entry function to all Coroutines. Allows stopping.
	 * Adds its coroutine to the list of executing coroutines
	 * on startup, and works with Stop and IsExecuting.
	 * @param	coroutine	The coroutine to enter
	 * @return	IEnumerator	The next frame to run the coroutine
	 */
		static IEnumerator Start (IEnumerator coroutine)
		{
				if (coroutine == null)
						throw new ArgumentNullException ("coroutine");

				// Indexing instead of Add means starting the same enumerator object again replaces
				// its entry rather than throwing.
				sExecuting [coroutine] = new Pair { Routine = null, Running = true };

				while (coroutine.MoveNext()) {
						// IYieldInstruction values such as WaitForRealSeconds are polled here once
						// per frame instead of being handed to Unity, which cannot wait on them.
						var yieldInstruction = coroutine.Current as IYieldInstruction;
						if (yieldInstruction == null) {
								yield return coroutine.Current;
						} else {
								while (!yieldInstruction.IsFinished) {
										yield return new WaitForEndOfFrame ();
										// Checked inside the wait as well, so a Stop ends a long
										// custom wait at the next frame end.
										if (!sExecuting [coroutine].Running)
												break;
								}
						}

						// Running is cleared only by Stop, so a stopped routine ends here at its
						// next step and stays listed as executing until then.
						if (!sExecuting [coroutine].Running)
								break;
				}

				// Removing the entry on exit keeps the dictionary from growing; IsExecuting
				// reports false only after this point.
				sExecuting.Remove (coroutine);
		}

		/**
	 * Executes the supplied coroutine on a MonoBehaviour, after wrapping
	 * It in an entry function. Stores the resulting Coroutine in its pair
	 * so it can be stopped.
	 * @param	behaviour	The behaviour to execute the coroutine on
	 * @param	coroutine	The coroutine to execute
	 * @return	Coroutine	A reference to the executing coroutine
	 */
		static Coroutine Invoke (MonoBehaviour behaviour, IEnumerator coroutine)
		{
				RemoveEnded ();
				// StartCoroutine runs Start up to its first yield before returning, so the pair
				// already exists when it is looked up. A coroutine that finishes without yielding
				// has already removed its entry, and no handle is stored.
				behaviour = behaviour ?? Surrogate;
				var newRoutine = behaviour.StartCoroutine (Start (coroutine));
				Pair pair;
				if (sExecuting.TryGetValue (coroutine, out pair)) {
						pair.Routine = newRoutine;
						pair.Host = behaviour;
				}
				return newRoutine;
		}

		/**
	 * Entry function for ExecuteDelayed with a Function. Waits until the delay has
	 * Passed before executing the coroutine.
	 * @param	delay		The length of time to delay
	 * @param	function	The coroutine to execute
	 * @return	IEnumerator	The next frame to run the coroutine
	 */
		static IEnumerator ExecuteDelayed (float delay, Func<IEnumerator> function)
		{
				// WaitForSeconds uses scaled time, so the delay stretches or halts with
				// Time.timeScale.
				yield return new WaitForSeconds (delay);

				// The function runs only after the delay, so the coroutine it builds is not
				// created early.
				var enumerator = function.Invoke ();
				while (enumerator.MoveNext ()) {
						yield return enumerator.Current;
				}
		}

		/**
	 * Entry function for ExecuteDelayed with an Action. Waits until the delay has
	 * Passed before running the lambda.
	 * @param	delay		The length of time to delay
	 * @param	action		The lambda to execute
	 * @return	IEnumerator	The next frame to run the coroutine
	 */
		static IEnumerator ExecuteDelayed (float delay, Action action)
		{
				yield return new WaitForSeconds (delay);
				action.Invoke ();
		}

		/**
	 * Extension function on MonoBehaviours, removing the need to pass it as a
	 * Parameter. This gathers the supplied coroutine, gets its entry function,
	 * and calls Invoke on it and itself.
	 * @param 	behaviour	The behaviour to run the coroutine on
	 * @param	function	The function to be invoked, which gives us a coroutine
	 * @return	Coroutine	A reference to the executing coroutine
	 */
		public static Coroutine Invoke (this MonoBehaviour behaviour, Func<IEnumerator> function)
		{
				if (function == null)
						throw new ArgumentNullException ("function");
				return Invoke (behaviour, function.Invoke ());
		}

		/**
	 * Extension function on MonoBehaviours, removing the need to pass it as a
	 * Parameter. This gathers the supplied coroutine, gets its entry function,
	 * and calls Invoke on it and itself.
	 * @param 	behaviour	The behaviour to run the coroutine on
	 * @param	function	The function to be invoked, which gives us a coroutine
	 * @return	Coroutine	A reference to the executing coroutine
	 */
		public static Coroutine Execute (this MonoBehaviour behaviour, Func<IEnumerator> function)
		{
				if (function == null)
						throw new ArgumentNullException ("function");

				return Invoke (behaviour, function.Invoke ());
		}

		/**
	 * Extension function on MonoBehaviours, removing the need to pass it as a
	 * Parameter. This gathers the supplied coroutine, gets its entry function,
	 * and calls Invoke on it and itself.
	 * @param T		Type of the function's parameter
	 * @param	behaviour	The behaviour to run the coroutine on
	 * @param	function	The function to be invoked, which gives us a coroutine
	 * @param	parameter	The function's one parameter
	 * @return	Coroutine	A reference to the executing coroutine
	 */
		public static Coroutine Execute<T> (this MonoBehaviour behaviour, Func<T, IEnumerator> function, T parameter)
		{
				if (function == null)
						throw new ArgumentNullException ("function");

				return Invoke (behaviour, function.Invoke (parameter));
		}

		/**
	 * Extension function on MonoBehaviours, removing the need to pass it as a
	 * Parameter. This gathers the supplied coroutine, gets its entry function,
	 * and calls Invoke on it and itself.
	 * @param T1		Type of the function's first parameter
	 * @param T2		Type of the function's second parameter
	 * @param	behaviour	The behaviour to run the coroutine on
	 * @param	function	The function to be invoked, which gives us a coroutine
	 * @param	first		The function's first parameter
	 * @param	second		The function's second parameter
	 * @return	Coroutine	A reference to the executing coroutine
	 */
		public static Coroutine Execute<T1, T2> (this MonoBehaviour behaviour,
		                                         Func<T1, T2, IEnumerator> function,
		                                         T1 first, T2 second)
		{
				if (function == null)
						throw new ArgumentNullException ("function");

				return Invoke (behaviour, function.Invoke (first, second));
		}

		/**
	 * Extension function on MonoBehaviours, removing the need to pass it as a
	 * Parameter. This gathers the supplied coroutine, gets its entry function,
	 * and calls Invoke on it and itself.
	 * @param T1		Type of the function's first parameter
	 * @param T2		Type of the function's second parameter
	 * @param T3		Type of the function's third parameter
	 * @param T4		Type of the function's fourth parameter
	 * @param	behaviour	The behaviour to run the coroutine on
	 * @param	function	The function to be invoked, which gives us a coroutine
	 * @param	first		The function's first parameter
	 * @param	second		The function's second parameter
	 * @param	third		The function's third parameter
	 * @param	fourth		The function's fourth parameter
	 * @return	Coroutine	A reference to the executing coroutine
	 */
		public static Coroutine Execute<T1, T2, T3, T4> (this MonoBehaviour behaviour,
		                                                 Func<T1, T2, T3, T4, IEnumerator> function,
		                                                 T1 first,
		                                                 T2 second,
		                                                 T3 third,
		                                                 T4 fourth)
		{
				if (function == null)
						throw new ArgumentNullException ("function");

				return Invoke (behaviour, function.Invoke (first, second, third, fourth));
		}

		/**
	 * Extension function on MonoBehaviours, removing the need to pass it as a
	 * Parameter. This gathers the supplied coroutine, gets its entry function,
	 * and calls Invoke on it and itself. Allows you to add a delay before
	 * Executing the coroutine.
	 * @param 	behaviour	The behaviour to run the coroutine on
	 * @param	delay		The length of time to delay
	 * @param	function	The function to be invoked, which gives us a coroutine
	 * @return	Coroutine	A reference to the executing coroutine
	 */
		public static Coroutine Execute (this MonoBehaviour behaviour,
		                                 float delay,
		                                 Func<IEnumerator> function)
		{
				if (function == null)
						throw new ArgumentNullException ("function");

				if (delay < 0)
						throw new ArgumentOutOfRangeException ("delay", "delay must be non-negative");

				// The delayed wrapper, not the caller's coroutine, is what gets registered, so
				// stopping the returned handle also cancels a pending delay.
				return behaviour.Execute (ExecuteDelayed, delay, function);
		}

		/**
	 * Extension function on MonoBehaviours, removing the need to pass it as a
	 * Parameter. This gathers the supplied lambda, gets its entry function,
	 * and calls Invoke on it and itself. Allows you to add a delay before
	 * Executing the lambda.
	 * @param 	behaviour	The behaviour to run the coroutine on
	 * @param	delay		The length of time to delay
	 * @param	action		The lambda to be executed
	 * @return	Coroutine	A reference to the executing lambda's encapsulated
	 * coroutine
	 */
		public static Coroutine ExecuteAction (this MonoBehaviour behaviour,
		                                       float delay,
		                                       Action action)
		{
				if (action == null)
						throw new ArgumentNullException ("action");

				if (delay < 0)
						throw new ArgumentOutOfRangeException ("delay", "delay must be non-negative");

				// Start checks Running after the delay's yield and before the next step, so
				// stopping during the delay means the action never runs.
				return behaviour.Execute (ExecuteDelayed, delay, action);
		}

		/**
	 * Extension function on coroutines. Stops executing them if they
	 * are running. Throws ArgumentException if the coroutine can't be
	 * matched to a single executing entry.
	 * @param	routine	The coroutine to be stopped
	 */
		public static void Stop (this Coroutine routine)
		{
				if (routine == null)
						throw new ArgumentNullException ("routine");

				try {
					// Entries are matched by their Coroutine handle; one still in its first step has
					// none yet.
					var pairToStop = sExecuting.Where (r => routine.Equals (r.Value.Routine));

					// A routine that is unknown or already finished is ignored rather than
					// rejected.
					if(!pairToStop.IsEmpty())
						pairToStop.Single().Value.Running = false;
				} catch (InvalidOperationException) {
						// Single throws when more than one entry holds the same handle; that case
						// is reported as a bad argument.
						throw new ArgumentException ("Provided Coroutine not started with Execute", "routine");
				}
		}

		/**
	 * Extension function on coroutines. Indicates whether they are on the list
	 * of executing coroutines. A coroutine stays on the list until its entry
	 * function finishes, which happens on its next step after Stop is called.
	 * Coroutines not started by this manager are reported as not executing.
	 * @param	routine	The coroutine to check
	 * @return	bool	Whether the coroutine is running or not
	 */
		public static bool IsExecuting (this Coroutine routine)
		{
				if (routine == null)
						throw new ArgumentNullException ("routine");

				// True from the first step until Start removes the entry, including the step after
				// Stop is called, and false once the host is destroyed or deactivated.
				RemoveEnded ();
				return sExecuting.Any (r => routine.Equals (r.Value.Routine));
		}
}

using UnityEngine;

/**
 * Surrogate script used to execute coroutines when the passed in
 * MonoBehaviour == null. Used for scripts that don't wish to require a host.
 */
public class AsyncSurrogate : MonoBehaviour
{
		void Awake ()
		{
				// Keeps the shared coroutine host alive when scenes change.
				DontDestroyOnLoad (this);
		}

		void OnDestroy ()
		{
		}
}

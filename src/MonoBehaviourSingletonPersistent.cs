using UnityEngine;

/// <summary>
/// The first object of type T registers itself in Awake and survives scene loads; a second one
/// destroys itself.
/// </summary>
public class MonoBehaviourSingletonPersistent<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance { get; private set; }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this as T;
            DontDestroyOnLoad(gameObject);
        }
        else
            Destroy(gameObject);
    }
}

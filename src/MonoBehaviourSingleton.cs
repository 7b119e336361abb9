using UnityEngine;

/// <summary>
/// Instance is the live object of type T in the loaded scenes; once the cached one is destroyed the
/// next read finds the new one, and null when there is none.
/// </summary>
public class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<T>();
            return _instance;
        }
    }
}

/*
 * Persists across scene loads and, in Start, maps each assigned prefab's name to that prefab in a
 * static dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public class GlobalPrefabs : MonoBehaviour
{
    [SerializeField]
    private GameObject[] AllPrefabs;

    public static Dictionary<string, GameObject> Prefabs;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
    void Start()
    {
        Prefabs = new Dictionary<string, GameObject>();
        foreach (GameObject each in AllPrefabs)
        {
            // Add throws on duplicate prefab names.
            Prefabs.Add(each.name, each);
        }
    }
}

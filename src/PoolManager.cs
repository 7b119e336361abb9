/*
 * CreatePool fills a pool by instantiating copies under the manager and queuing them inactive. Pop
 * takes the front copy, activates it and calls OnPopped on its PoolElement, first making one copy
 * when the queue is missing or empty. Each copy subscribes at creation to its own return, so
 * elements come back through their event and there is no public push.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools of inactive copies of the GlobalPrefabs prefabs, kept across scene loads. A popped element
/// comes back to its pool when it raises PoolElementActionFinished.
/// </summary>
public class PoolManager : MonoBehaviour
{
    public class PoolElementActionFinishedEventArgs : EventArgs
    {
    }

    private static PoolManager _instance;

    public static PoolManager Instance
    {
        get
        {
            // Unity's overloaded == also treats a destroyed manager as null, so a new one is made
            // if the old object was destroyed.
            if (_instance == null)
            {
                _instance = new GameObject("Pool Manager").AddComponent<PoolManager>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    private readonly Dictionary<string, Queue<GameObject>> m_Pools = new Dictionary<string, Queue<GameObject>>();

    public void CreatePool(string prefabName, int count)
    {
        if (!m_Pools.ContainsKey(prefabName))
            m_Pools[prefabName] = new Queue<GameObject>();

        for (int i = 0; i < count; i++)
            m_Pools[prefabName].Enqueue(CreateElement(prefabName));
    }

    /// <summary>
    /// An empty pool grows by one element.
    /// </summary>
    public GameObject Pop(string prefabName)
    {
        if (!m_Pools.ContainsKey(prefabName) || m_Pools[prefabName].Count == 0)
            CreatePool(prefabName, 1);

        GameObject element = m_Pools[prefabName].Dequeue();
        element.SetActive(true);
        // Every pooled prefab needs a PoolElement component, or this call throws.
        element.GetComponent<PoolElement>().OnPopped();
        return element;
    }

    private GameObject CreateElement(string prefabName)
    {
        GameObject element = Instantiate(GlobalPrefabs.Prefabs[prefabName], transform);
        element.name = prefabName;
        element.SetActive(false);
        // The handler captures this element and its name, so each element returns to the queue it
        // was made for.
        element.GetComponent<PoolElement>().PoolElementActionFinished += (sender, args) => Return(prefabName, element);
        return element;
    }

    private void Return(string prefabName, GameObject element)
    {
        element.SetActive(false);
        element.transform.SetParent(transform, false);
        // A second finished event, raised while the element is already queued, would otherwise
        // enqueue it twice and let two callers pop the same object.
        if (!m_Pools[prefabName].Contains(element))
            m_Pools[prefabName].Enqueue(element);
    }
}

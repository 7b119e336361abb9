using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene pool of walkers made from PlayerPrefab; a walker given back waits here inactive.
/// </summary>
public class PlayerPool : MonoBehaviour
{
    public GameObject PlayerPrefab;

    private readonly Queue<GameObject> m_Players = new Queue<GameObject>();

    public GameObject Pop()
    {
        if (m_Players.Count == 0)
            return Instantiate(PlayerPrefab, transform);

        return m_Players.Dequeue();
    }

    public void Push(GameObject player)
    {
        player.SetActive(false);
        player.transform.SetParent(transform, false);
        m_Players.Enqueue(player);
    }
}

using System.Collections.Generic;
using MEC;
using UnityEngine;

/// <summary>
/// Shakes its camera for a moment around where it stood, then puts it back there.
/// </summary>
public class CustomCameraShake : MonoBehaviour
{
    public float Duration = 0.2f;
    public float Magnitude = 0.15f;
    public float TeleportDuration = 0.35f;
    public float TeleportMagnitude = 0.3f;

    private bool m_Shaking;
    private Vector3 m_Origin;
    private CoroutineHandle m_Shake;

    public void StartShake()
    {
        Shake(Duration, Magnitude);
    }

    public void StartTeleportShake()
    {
        Shake(TeleportDuration, TeleportMagnitude);
    }

    private void Shake(float duration, float magnitude)
    {
        // A shake that starts during another one keeps the first resting place.
        if (m_Shaking)
            Timing.KillCoroutines(m_Shake);
        else
            m_Origin = transform.localPosition;

        m_Shake = Timing.RunCoroutine(_Shake(duration, magnitude).CancelWith(gameObject));
    }

    private IEnumerator<float> _Shake(float duration, float magnitude)
    {
        m_Shaking = true;

        for (float elapsed = 0f; elapsed < duration; elapsed += Time.deltaTime)
        {
            transform.localPosition = m_Origin + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f) * magnitude;
            yield return Timing.WaitForOneFrame;
        }

        transform.localPosition = m_Origin;
        m_Shaking = false;
    }
}

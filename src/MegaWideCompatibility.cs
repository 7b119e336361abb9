/*
 * Detects portrait screens taller than 16:9 and adapts cameras, positions and scales to them. The
 * factor is height over width divided by 16/9. For a 1080 by 2160 screen that is 2.0 / 1.778 =
 * 1.125.
 */
using System;
using UnityEngine;

public class ChangeOrthoSizeOnAwakeIfMegaWide : MonoBehaviour
{
    void Awake()
    {
        if (MegaWideCompatibility.IsMegaWide())
        {
            Camera camera = GetComponent<Camera>();
            MegaWideCompatibility.ChangeOrthoSizeIfMegaWide(camera);
        }
    }
}

public class IncPositionIfMegaWide : MonoBehaviour
{ 
    [SerializeField]
    Vector3 _positionIncrementBase;

    void Awake()
    {
        if (MegaWideCompatibility.IsMegaWide())
        {
            // The increment grows with the factor's share of MAX_RESIZING_FACTOR. At a factor of
            // 1.125 that share is about 0.92 of the base.
            Vector3 positionIncrement = (_positionIncrementBase) * MegaWideCompatibility.GetResizingFactorPercent();
            if (GetComponent<RectTransform>() != null)
            {
                var rectTransform = GetComponent<RectTransform>();
                rectTransform.localPosition += positionIncrement;
            }
            else
            {
                this.transform.position += positionIncrement;
            }
        }
    }
}

public static class MegaWideCompatibility
{
    public const float MAX_RESIZING_FACTOR = 1.21875f;

    public static void ChangeOrthoSizeIfMegaWide(Camera camera)
    {
        if (IsMegaWide())
        {
            camera.orthographicSize *= GetResizingFactor();
        }
    }

    public static float GetResizingFactor()
    {
        float actualAspectRatio = (float)Screen.height / Screen.width;
        float standardAspectRatio = 16.0f / 9.0f;

        return actualAspectRatio / standardAspectRatio;
    }

    public static float GetResizingFactorPercent()
    {
        return GetResizingFactor() / MAX_RESIZING_FACTOR;
    }

    public static bool IsMegaWide()
    {
        // CompareTo returns 1 only when the factor exceeds 1.01. An exact 16:9 screen has a factor
        // of 1 and a landscape screen has one below 1, so neither counts.
        return (GetResizingFactor() - 1.0f).CompareTo(0.01f) == 1;
    }
}

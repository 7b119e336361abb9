/*
 * On Awake, shrinks or enlarges this object's local scale by the mega-wide resizing factor times a
 * tunable multiplier. On other screens it leaves the scale alone.
 */
using UnityEngine;

public class ScaleIfMegaWide : MonoBehaviour
{
    private enum eScaleType
    {
        Up,
        Down
    }

    [SerializeField]
    private eScaleType _scaleType = eScaleType.Down;

    [SerializeField]
    [Range(0.01f, 2.0f)]
    private float _resizingFactorMultiplier = 1.0f;

    void Awake()
    {
        if (MegaWideCompatibility.IsMegaWide())
        {
            float resizingFactor = MegaWideCompatibility.GetResizingFactor() * _resizingFactorMultiplier;
            // With a factor of 1.125 and a multiplier of 1, Down turns a scale of 1 into about
            // 0.889.
            transform.localScale = _scaleType == eScaleType.Down ? transform.localScale / resizingFactor : transform.localScale * resizingFactor;
        }
    }
}

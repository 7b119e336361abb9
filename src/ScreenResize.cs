/*
 * Keeps the canvas reference height at 1920 and sets the reference width from the screen's aspect
 * ratio.
 */
using UnityEngine;

public class ScreenResize : UnityEngine.MonoBehaviour {

    public UnityEngine.UI.CanvasScaler scaler;

    private float ScaledScreenWidth;


    void Awake () {
        Resize();
    }
		
    [ContextMenu("Resize")]
    void Resize() {

        float ratio = (float)UnityEngine.Screen.height / UnityEngine.Screen.width;

        // For example, a 1080×2160 screen gives a ratio of 2 and a width of 960.
        this.ScaledScreenWidth = 1920 / ratio;

        scaler.referenceResolution = new UnityEngine.Vector2(this.ScaledScreenWidth, 1920);
    }
}

/*
 * Handles pointer input for the help thumb. Pressing lights Glow and enlarges the button; dragging
 * off undoes this, and dragging back on repeats it. Releasing while still over the button raises
 * Evt_Clicked. m_IsOn tracks hover and m_IsClicking tracks the press. While NotificationOn is set,
 * scale tweens are skipped so the pulse on the same object keeps running.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class BoxedTutorialButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler {

    public RectTransform Glow;
    public float XShow, XHide;
    private bool m_IsClicking, m_IsOn, m_Block;
    public Vector3 originScale;
    public bool NotificationOn;

    private void Awake()
    {
        // Captured before any tween runs, so the press and pulse animations return to the authored
        // scale.
        originScale = transform.localScale;
    }

    public event Action Evt_Clicked;

	public void OnPointerDown(PointerEventData eventData)
	{
		m_IsClicking=true;

		LeanTween.cancel(Glow);
		LeanTween.color(Glow,Color.white,.1f).setEaseOutExpo();
        if (!NotificationOn)
        {
            LeanTween.cancel(gameObject);
            LeanTween.scale(gameObject, originScale * 1.2f, .1f).setEaseOutExpo();
        }
    }
	public void OnPointerUp(PointerEventData eventData)
	{
		m_IsClicking=false;

		// A release outside the button raises nothing; OnPointerExit has already faded its glow.
		if(m_Block || !m_IsOn)return;

		Evt_Clicked();

		LeanTween.cancel(Glow);
		LeanTween.color(Glow,new Color(1f,1f,1f,0f),.1f).setEaseInQuad();
        if (!NotificationOn)
        {
            LeanTween.cancel(gameObject);
            LeanTween.scale(gameObject, originScale, .1f).setEaseInQuad();
        }
    }

	public void OnPointerEnter(PointerEventData eventData)
	{
		m_IsOn=true;

		if(m_IsClicking)
		{
			LeanTween.cancel(Glow);
			LeanTween.color(Glow,Color.white,.1f).setEaseOutExpo();
            if (!NotificationOn)
            {
                LeanTween.cancel(gameObject);
                LeanTween.scale(gameObject, originScale * 1.2f, .1f).setEaseOutExpo();
            }
        }

	}
	public void OnPointerExit(PointerEventData eventData)
	{
		m_IsOn=false;

		if(m_IsClicking)
		{
			LeanTween.cancel(Glow);
			LeanTween.color(Glow,new Color(1f,1f,1f,0f),.1f).setEaseInQuad();
            if (!NotificationOn)
            {
                LeanTween.cancel(gameObject);
                LeanTween.scale(gameObject, originScale, .1f).setEaseInQuad();
            }
        }

	}
}

// Stand-in for the Unity engine's UI: graphics that hold their colour and text, buttons whose
// onClick the host invokes where a player taps, and the pointer handler interfaces.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> m_Listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { m_Listeners.Add(call); }

		public void RemoveAllListeners() { m_Listeners.Clear(); }

		public void Invoke()
		{
			foreach (UnityAction call in m_Listeners.ToArray()) call();
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData { }

	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;

		/// <summary>
		/// Nothing adds a RectTransform along with a Graphic here, unlike Unity, so this gives null
		/// where only a Transform exists.
		/// </summary>
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		float m_FillAmount = 1f;

		// the engine keeps the fill within 0..1
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

		public void SetNativeSize() { rectTransform.sizeDelta = sprite != null ? sprite.m_Size * 100f : Vector2.zero; }
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
		public int fontSize = 14, resizeTextMinSize = 10, resizeTextMaxSize = 40;
	}

	public class Button : MonoBehaviour
	{
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public Image image { get { return GetComponent<Image>(); } }
	}

	public class CanvasScaler : MonoBehaviour
	{
		public Vector2 referenceResolution;
	}
}

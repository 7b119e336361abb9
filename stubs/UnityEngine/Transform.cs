// Stand-in for the Unity engine's Transform and RectTransform: a hierarchy of positions with no
// rotation; the world position is the parent's position plus the local position.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal List<Transform> m_Children = new List<Transform>();
		internal Vector3 m_LocalPosition;
		internal Vector3 m_LocalScale = Vector3.one;

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }

		public Vector3 position
		{
			// The parent's scale does not affect the world position here, unlike Unity, where the
			// local position is scaled by the parent.
			get { return m_Parent == null ? m_LocalPosition : m_Parent.position + m_LocalPosition; }
			set { m_LocalPosition = m_Parent == null ? value : value - m_Parent.position; }
		}

		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		public Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }

		public Transform parent { get { return m_Parent; } set { SetParent(value); } }

		public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }

		public Transform GetChild(int index) { return m_Children[index]; }

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			Vector3 world = position;
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = p;
			if (p != null)
			{
				p.m_Children.Add(this);
				gameObject.MoveToScene(p.gameObject.m_Scene);
			}
			if (worldPositionStays) position = world;
			Engine.Awaken(gameObject);
		}

		public Transform Find(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/'))
			{
				current = current.m_Children.Find(c => c.name == part);
				if (current == null) return null;
			}
			return current;
		}

		public void Translate(Vector3 translation) { position += translation; }

		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

		internal virtual void CopyFrom(Transform other)
		{
			m_LocalPosition = other.m_LocalPosition;
			m_LocalScale = other.m_LocalScale;
		}

		/// <summary>
		/// Adding a RectTransform to a GameObject replaces its Transform, keeping its place in the hierarchy.
		/// </summary>
		internal void BecomeRect()
		{
			var rect = new RectTransform { m_GameObject = gameObject, m_Parent = m_Parent, m_Children = m_Children };
			rect.CopyFrom(this);
			if (m_Parent != null) m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = rect;
			foreach (Transform child in m_Children) child.m_Parent = rect;
			gameObject.m_Components[0] = rect;
			m_Destroyed = true;
		}
	}

	public class RectTransform : Transform
	{
		public enum Axis { Horizontal, Vertical }

		public Vector2 sizeDelta;

		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }

		public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			if (axis == Axis.Horizontal) sizeDelta.x = size;
			else sizeDelta.y = size;
		}

		internal override void CopyFrom(Transform other)
		{
			base.CopyFrom(other);
			if (other is RectTransform rect) sizeDelta = rect.sizeDelta;
		}
	}
}

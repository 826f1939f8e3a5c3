// Part of the engine's stand-in (UnityEngine): Transform and RectTransform, a hierarchy with local and world values.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		internal Vector3 m_localPosition = Vector3.zero;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Vector3 m_localScale = Vector3.one;

		internal Transform() { }

		public virtual Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
		public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } set { m_localRotation = Quaternion.Euler(value.x, value.y, value.z); } }

		internal Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(localPosition, m_localRotation, m_localScale);
				return m_parent == null ? local : m_parent.localToWorldMatrix * local;
			}
		}

		public Matrix4x4 worldToLocalMatrix
		{
			get
			{
				Matrix4x4 inv = Matrix4x4.InverseTRS(localPosition, m_localRotation, m_localScale);
				return m_parent == null ? inv : inv * m_parent.worldToLocalMatrix;
			}
		}

		public Vector3 position
		{
			get { return m_parent == null ? localPosition : m_parent.localToWorldMatrix.MultiplyPoint(localPosition); }
			set { localPosition = m_parent == null ? value : m_parent.worldToLocalMatrix.MultiplyPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		internal Vector3 lossyScale
		{
			get
			{
				Vector3 s = m_localScale;
				for (Transform p = m_parent; p != null; p = p.m_parent)
					s = new Vector3(s.x * p.m_localScale.x, s.y * p.m_localScale.y, s.z * p.m_localScale.z);
				return s;
			}
		}

		public Transform parent { get { return m_parent; } set { SetParent(value); } }

		// The world position, rotation and scale stay.
		public void SetParent(Transform parent)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			SetParentRaw(parent);
			position = pos;
			rotation = rot;
			Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
			m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
		}

		static float Div(float a, float b) { return b == 0f ? a : a / b; }

		internal void SetParentRaw(Transform parent)
		{
			if (m_parent == parent) return;
			if (m_parent != null) m_parent.m_children.Remove(this);
			m_parent = parent;
			if (parent != null) parent.m_children.Add(this);
			EngineHost.RefreshTree(gameObject);
		}

		public int childCount { get { return m_children.Count; } }
		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here, whereas the
		/// engine throws its own UnityException.
		/// </summary>
		public Transform GetChild(int index) { return m_children[index]; }

		internal virtual void CopyLocalFrom(Transform src)
		{
			m_localPosition = src.m_localPosition;
			m_localRotation = src.m_localRotation;
			m_localScale = src.m_localScale;
		}
	}

	public class RectTransform : Transform
	{
		public enum Axis { Horizontal = 0, Vertical = 1 }

		internal Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
		internal Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
		internal Vector2 m_anchoredPosition = Vector2.zero;
		internal Vector2 m_sizeDelta = new Vector2(100f, 100f);
		internal Vector2 m_pivot = new Vector2(0.5f, 0.5f);

		internal RectTransform() { }

		public Vector2 anchorMin { get { return m_anchorMin; } set { m_anchorMin = value; } }
		public Vector2 anchorMax { get { return m_anchorMax; } set { m_anchorMax = value; } }
		public Vector2 anchoredPosition { get { return m_anchoredPosition; } set { m_anchoredPosition = value; } }

		// The parent's rect; a root canvas covers the screen.
		Rect ParentRect
		{
			get
			{
				if (m_parent is RectTransform prt) return prt.rect;
				if (gameObject.GetComponent<Canvas>() != null) return new Rect(-Screen.width * m_pivot.x, -Screen.height * m_pivot.y, Screen.width, Screen.height);
				return new Rect(0f, 0f, 0f, 0f);
			}
		}

		Vector2 Size
		{
			get
			{
				// A root canvas always takes the exact screen size, so a CanvasScaler on it
				// changes nothing here, whereas the engine divides the screen size by the scaler's
				// factor.
				if (m_parent == null && gameObject.GetComponent<Canvas>() != null) return new Vector2(Screen.width, Screen.height);
				Rect p = ParentRect;
				return new Vector2(m_sizeDelta.x + (m_anchorMax.x - m_anchorMin.x) * p.width, m_sizeDelta.y + (m_anchorMax.y - m_anchorMin.y) * p.height);
			}
		}

		public Rect rect
		{
			get
			{
				Vector2 s = Size;
				return new Rect(-m_pivot.x * s.x, -m_pivot.y * s.y, s.x, s.y);
			}
		}

		// The point of the parent's rect that anchoredPosition is measured from.
		Vector2 AnchorReference
		{
			get
			{
				if (!(m_parent is RectTransform)) return Vector2.zero;
				Rect p = ParentRect;
				float ax = m_anchorMin.x + (m_anchorMax.x - m_anchorMin.x) * m_pivot.x;
				float ay = m_anchorMin.y + (m_anchorMax.y - m_anchorMin.y) * m_pivot.y;
				return new Vector2(p.x + p.width * ax, p.y + p.height * ay);
			}
		}

		public override Vector3 localPosition
		{
			get { Vector2 r = AnchorReference; return new Vector3(r.x + m_anchoredPosition.x, r.y + m_anchoredPosition.y, m_localPosition.z); }
			set { Vector2 r = AnchorReference; m_anchoredPosition = new Vector2(value.x - r.x, value.y - r.y); m_localPosition = new Vector3(0f, 0f, value.z); }
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			Rect p = ParentRect;
			if (axis == Axis.Horizontal) m_sizeDelta.x = size - (m_anchorMax.x - m_anchorMin.x) * p.width;
			else m_sizeDelta.y = size - (m_anchorMax.y - m_anchorMin.y) * p.height;
		}

		internal override void CopyLocalFrom(Transform src)
		{
			base.CopyLocalFrom(src);
			if (src is RectTransform r)
			{
				m_anchorMin = r.m_anchorMin; m_anchorMax = r.m_anchorMax; m_anchoredPosition = r.m_anchoredPosition;
				m_sizeDelta = r.m_sizeDelta; m_pivot = r.m_pivot;
			}
			else
			{
				m_anchoredPosition = new Vector2(src.m_localPosition.x, src.m_localPosition.y);
			}
		}
	}
}

// Part of the engine's stand-in (UnityEngine): GameObject and Component.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_isPrefab;
		Transform m_transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			m_transform = new Transform();
			Attach(m_transform);
			EngineHost.RegisterGameObject(this);
		}

		public Transform transform { get { return m_transform; } }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_transform; t != null; t = t.m_parent)
				{
					GameObject g = t.gameObject;
					if (!g.m_activeSelf || g.m_isPrefab) return false;
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			m_activeSelf = value;
			EngineHost.RefreshTree(this);
		}

		internal void Attach(Component c)
		{
			c.m_gameObject = this;
			m_components.Add(c);
		}

		// UI components live on a RectTransform: the Transform is replaced, as the engine does.
		internal void EnsureRectTransform()
		{
			if (m_transform is RectTransform) return;
			var rt = new RectTransform();
			rt.m_gameObject = this;
			rt.CopyLocalFrom(m_transform);
			rt.m_parent = m_transform.m_parent;
			if (rt.m_parent != null) rt.m_parent.m_children[rt.m_parent.m_children.IndexOf(m_transform)] = rt;
			foreach (Transform child in m_transform.m_children) { child.m_parent = rt; rt.m_children.Add(child); }
			m_transform.m_children.Clear();
			m_transform.m_parent = null;
			m_transform.m_destroyed = true;
			m_components[m_components.IndexOf(m_transform)] = rt;
			Transform old = m_transform;
			m_transform = rt;
			rt.localPosition = old.m_localPosition;
		}

		static bool NeedsRectTransform(Type t)
		{
			return typeof(UI.Graphic).IsAssignableFrom(t) || typeof(UI.ScrollRect).IsAssignableFrom(t) || typeof(UI.CanvasScaler).IsAssignableFrom(t)
				|| typeof(UI.LayoutGroup).IsAssignableFrom(t) || typeof(Canvas).IsAssignableFrom(t);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) return m_transform;
			if (componentType == typeof(RectTransform)) { EnsureRectTransform(); return m_transform; }
			if (NeedsRectTransform(componentType)) EnsureRectTransform();
			var c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			if (c is MonoBehaviour mb)
			{
				EngineHost.RegisterBehaviour(mb);
				EngineHost.Refresh(mb);
			}
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_components)
				if (c is T t && !c.m_destroyed) return t;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in m_components)
				if (c is T t && !c.m_destroyed) list.Add(t);
			return list.ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, SendMessageOptions.RequireReceiver); }

		// Calls the method of that name (any visibility, no argument) on every behaviour of the object.
		public void SendMessage(string methodName, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in m_components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || c.m_destroyed) continue;
				MethodInfo m = EngineHost.FindMethod(mb.GetType(), methodName);
				if (m == null) continue;
				received = true;
				EngineHost.Call(mb, m, null);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
	}
}

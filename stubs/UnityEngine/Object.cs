// Part of the engine's stand-in (UnityEngine): the base Object with Unity's null rule, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_destroyed;
		string m_name = "";

		public virtual string name { get { return m_name; } set { m_name = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }

		// A destroyed object compares equal to null, as in the engine.
		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x), yNull = IsNull(y);
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public override bool Equals(object other)
		{
			if (other == null) return IsNull(this);
			Object o = other as Object;
			return !ReferenceEquals(o, null) && this == o;
		}
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return IsNull(this) ? "null" : name + " (" + GetType().FullName + ")"; }

		public static T Instantiate<T>(T original) where T : Object { return (T)Copier.Copy(original, null, false); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Copier.Copy(original, parent, true); }

		// The object goes at the end of the frame.
		public static void Destroy(Object obj) { if (!IsNull(obj)) EngineHost.QueueDestroy(obj); }
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) EngineHost.DestroyNow(obj); }
		// There is one scene here, so nothing is unloaded.
		public static void DontDestroyOnLoad(Object target) { }

		internal Object ShallowCopy() { return (Object)MemberwiseClone(); }
	}

	// Instantiate: a deep copy of a GameObject tree; references into the copied tree point at the copies.
	static class Copier
	{
		internal static Object Copy(Object original, Transform parent, bool withParent)
		{
			if (ReferenceEquals(original, null) || original.m_destroyed)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject;
			Component srcComp = original as Component;
			if (srcGo == null && srcComp == null)
			{
				// Any other Object gets a shallow field copy, so the arrays and class instances it
				// holds stay shared with the original, where the engine copies its serialized
				// data.
				Object copy = original.ShallowCopy();
				copy.m_destroyed = false;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			if (srcComp != null) srcGo = srcComp.gameObject;

			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var order = new List<Component>();
			GameObject root = CreateCopy(srcGo, map, order);
			root.name = srcGo.name + "(Clone)";
			if (withParent && parent != null)
				root.transform.SetParentRaw(parent);
			else if (!withParent)
			{
				root.transform.position = srcGo.transform.position;
				root.transform.rotation = srcGo.transform.rotation;
			}
			foreach (Component c in order)
			{
				if (c is Behaviour b) ((Behaviour)map[c]).m_enabled = b.m_enabled;
				CopyFields(c, map[c], map);
			}
			foreach (Component c in order)
				if (map[c] is MonoBehaviour mb) EngineHost.RegisterBehaviour(mb);
			foreach (Component c in order)
				if (map[c] is MonoBehaviour mb) EngineHost.Refresh(mb);
			return srcComp != null ? map[srcComp] : root;
		}

		static GameObject CreateCopy(GameObject src, Dictionary<Object, Object> map, List<Component> order)
		{
			var dst = new GameObject(src.name);
			dst.m_activeSelf = src.m_activeSelf;
			if (src.transform is RectTransform) dst.EnsureRectTransform();
			dst.transform.CopyLocalFrom(src.transform);
			map[src] = dst;
			map[src.transform] = dst.transform;
			foreach (Component c in src.m_components)
			{
				if (c is Transform) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				dst.Attach(copy);
				map[c] = copy;
				order.Add(c);
			}
			foreach (Transform child in src.transform.m_children.ToArray())
			{
				GameObject cc = CreateCopy(child.gameObject, map, order);
				cc.transform.SetParentRaw(dst.transform);
			}
			return dst;
		}

		static readonly MethodInfo s_memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static readonly HashSet<Type> s_stop = new HashSet<Type> { typeof(MonoBehaviour), typeof(Behaviour), typeof(Component), typeof(Object), typeof(object) };

		/// <summary>
		/// Every instance field declared below the stop types is copied, private and non-serialized
		/// ones too, whereas the engine copies only serialized fields and leaves the rest at their
		/// initial values.
		/// </summary>
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && !s_stop.Contains(t); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(dst, MapValue(f.GetValue(src), map));
			}
		}

		static object MapValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (v is Array arr)
			{
				var a = (Array)arr.Clone();
				if (!arr.GetType().GetElementType().IsValueType)
					for (int i = 0; i < a.Length; i++) a.SetValue(MapValue(arr.GetValue(i), map), i);
				return a;
			}
			Type vt = v.GetType();
			// An object of a [Serializable] class of the scripts is copied with its fields, as the engine serializes it.
			if (vt.IsClass && vt.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(vt) && !(vt.Namespace ?? "").StartsWith("System"))
			{
				object copy = s_memberwiseClone.Invoke(v, null);
				CopyFields(v, copy, map);
				return copy;
			}
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				var src = (IList)v;
				var l = (IList)Activator.CreateInstance(vt);
				foreach (object e in src) l.Add(MapValue(e, map));
				return l;
			}
			// Any other reference, such as a dictionary, stays shared between the original and the
			// copy, where the engine would not copy it at all.
			return v;
		}
	}
}

// Part of the engine's stand-in (UnityEngine): the frame loop that the host drives (the stand-in's own entry, not Unity API).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<Invocation> s_invokes = new List<Invocation>();
		static readonly List<Object> s_destroyQueue = new List<Object>();
		static bool s_running;

		static readonly HashSet<KeyCode> s_pendingKeys = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> s_keysUp = new HashSet<KeyCode>();
		static readonly List<string> s_pendingClicks = new List<string>();
		internal static List<string> s_clicks = new List<string>();
		internal static List<string> s_guiTexts = new List<string>();
		static List<string> s_lastGuiTexts = new List<string>();
		internal static List<string> s_guiButtons = new List<string>();
		static List<string> s_lastGuiButtons = new List<string>();

		class Invocation { public MonoBehaviour target; public string method; public float time; }

		public static bool QuitRequested { get; internal set; }
		public static IReadOnlyList<string> GuiTexts { get { return s_lastGuiTexts; } }

		public static IEnumerable<GameObject> AllGameObjects() { return s_objects.FindAll(g => !InPrefab(g)); }

		static bool InPrefab(GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.m_parent)
				if (t.gameObject.m_isPrefab) return true;
			return false;
		}

		public static void PressKey(KeyCode key) { s_pendingKeys.Add(key); }
		// A click lands on a button drawn in the last OnGUI pass; false when none has that label.
		public static bool ClickGui(string label)
		{
			if (!s_lastGuiButtons.Contains(label)) return false;
			s_pendingClicks.Add(label);
			return true;
		}

		// Added to the contract: marks an object as a prefab asset, outside the scene (no life cycle; Instantiate copies it).
		public static void MakePrefab(GameObject go)
		{
			go.m_isPrefab = true;
			RemoveRef(s_objects, go);
		}

		public static void SetFocus(bool focus)
		{
			foreach (MonoBehaviour b in s_behaviours.ToArray())
				if (b.m_onEnabled && !b.m_destroyed)
				{
					Send(b, "OnApplicationFocus", focus);
					Send(b, "OnApplicationPause", !focus);
				}
		}

		// What the engine does at exit: PlayerPrefs are written.
		public static void Quit() { PlayerPrefs.Save(); }

		public static void RunFrame(float deltaTime)
		{
			s_running = true;
			// A key given to PressKey is down for exactly one frame and reported as up the next
			// frame, with no held state in between; Unity reports a key as up only when it is
			// released.
			s_keysUp = s_keysDown;
			s_keysDown = new HashSet<KeyCode>(s_pendingKeys);
			s_pendingKeys.Clear();
			s_clicks = new List<string>(s_pendingClicks);
			s_pendingClicks.Clear();

			// Pending objects (the scene's, at the first frame) get Awake and OnEnable.
			foreach (MonoBehaviour b in s_behaviours.ToArray()) Refresh(b);
			foreach (MonoBehaviour b in s_behaviours.ToArray())
				if (b.m_onEnabled && !b.m_started && !b.m_destroyed) { b.m_started = true; Send(b, "Start"); }

			Time.Advance(deltaTime);

			// There is no FixedUpdate or physics step here, unlike Unity, which runs them before
			// Update.
			foreach (MonoBehaviour b in s_behaviours.ToArray())
				if (b.m_onEnabled && b.m_started && !b.m_destroyed) Send(b, "Update");

			foreach (Invocation inv in s_invokes.ToArray())
			{
				if (inv.time > Time.time || !s_invokes.Contains(inv)) continue;
				s_invokes.Remove(inv);
				if (inv.target.m_destroyed) continue;
				MethodInfo m = FindMethod(inv.target.GetType(), inv.method);
				if (m != null) Call(inv.target, m, null);
				else Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
			}

			foreach (Coroutine co in s_coroutines.ToArray())
				if (!co.m_done && co.Ready) co.Step();
			s_coroutines.RemoveAll(c => c.m_done);

			foreach (MonoBehaviour b in s_behaviours.ToArray())
				if (b.m_onEnabled && b.m_started && !b.m_destroyed) Send(b, "LateUpdate");

			s_guiTexts = new List<string>();
			s_guiButtons = new List<string>();
			// OnGUI runs once per frame here, while Unity calls it once for each GUI event, with
			// at least a layout pass and a repaint pass every frame.
			foreach (MonoBehaviour b in s_behaviours.ToArray())
				if (b.m_onEnabled && !b.m_destroyed) Send(b, "OnGUI");
			s_lastGuiTexts = s_guiTexts;
			s_lastGuiButtons = s_guiButtons;
			s_clicks.Clear();

			while (s_destroyQueue.Count > 0)
			{
				Object o = s_destroyQueue[0];
				s_destroyQueue.RemoveAt(0);
				if (!o.m_destroyed) DestroyNow(o);
			}
		}

		internal static void RegisterGameObject(GameObject go) { s_objects.Add(go); }

		internal static void RegisterBehaviour(MonoBehaviour b)
		{
			if (b.m_registered) return;
			b.m_registered = true;
			s_behaviours.Add(b);
		}

		// Brings a behaviour's Awake/OnEnable/OnDisable in line with its object's state (once the scene runs).
		internal static void Refresh(MonoBehaviour b)
		{
			if (!s_running || !b.m_registered || b.m_destroyed) return;
			bool active = b.gameObject.activeInHierarchy;
			if (active && !b.m_awoken)
			{
				b.m_awoken = true;
				Send(b, "Awake");
				if (b.m_destroyed) return;
				active = b.gameObject.activeInHierarchy;
			}
			bool shouldBeEnabled = active && b.m_enabled && b.m_awoken;
			if (shouldBeEnabled && !b.m_onEnabled) { b.m_onEnabled = true; Send(b, "OnEnable"); }
			else if (!shouldBeEnabled && b.m_onEnabled) { b.m_onEnabled = false; Send(b, "OnDisable"); }
			if (!active) StopCoroutines(b);
		}

		internal static void RefreshTree(GameObject go)
		{
			if (!s_running) return;
			foreach (Component c in go.m_components.ToArray())
				if (c is MonoBehaviour mb) Refresh(mb);
			foreach (Transform child in go.transform.m_children.ToArray()) RefreshTree(child.gameObject);
		}

		internal static void QueueDestroy(Object o) { if (!s_destroyQueue.Exists(x => ReferenceEquals(x, o))) s_destroyQueue.Add(o); }

		internal static void DestroyNow(Object o)
		{
			if (o.m_destroyed) return;
			if (o is GameObject go)
			{
				var all = new List<GameObject>();
				CollectTree(go, all);
				foreach (GameObject g in all)
					foreach (Component c in g.m_components.ToArray())
						if (c is MonoBehaviour mb && mb.m_onEnabled) { mb.m_onEnabled = false; Send(mb, "OnDisable"); }
				foreach (GameObject g in all)
					foreach (Component c in g.m_components.ToArray())
						if (c is MonoBehaviour mb && mb.m_awoken) Send(mb, "OnDestroy");
				Transform p = go.transform.m_parent;
				if (p != null) RemoveRef(p.m_children, go.transform);
				go.transform.m_parent = null;
				foreach (GameObject g in all)
				{
					foreach (Component c in g.m_components) Forget(c);
					g.m_destroyed = true;
					RemoveRef(s_objects, g);
				}
			}
			else if (o is Component comp)
			{
				if (comp is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
				if (comp is MonoBehaviour mb)
				{
					if (mb.m_onEnabled) { mb.m_onEnabled = false; Send(mb, "OnDisable"); }
					if (mb.m_awoken) Send(mb, "OnDestroy");
				}
				RemoveRef(comp.m_gameObject.m_components, comp);
				Forget(comp);
			}
			else o.m_destroyed = true;
		}

		// By reference: a destroyed object equals null, and so every other destroyed object.
		static void RemoveRef<T>(List<T> list, T item) where T : class
		{
			int i = list.FindIndex(x => ReferenceEquals(x, item));
			if (i >= 0) list.RemoveAt(i);
		}

		static void CollectTree(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform child in go.transform.m_children) CollectTree(child.gameObject, all);
		}

		static void Forget(Component c)
		{
			c.m_destroyed = true;
			if (c is MonoBehaviour mb)
			{
				RemoveRef(s_behaviours, mb);
				StopCoroutines(mb);
				CancelInvokes(mb);
			}
		}

		internal static void AddInvoke(MonoBehaviour b, string method, float delay)
		{
			s_invokes.Add(new Invocation { target = b, method = method, time = Time.time + delay });
		}

		internal static void CancelInvokes(MonoBehaviour b) { s_invokes.RemoveAll(i => i.target == (object)b); }

		internal static void AddCoroutine(Coroutine co) { s_coroutines.Add(co); }

		static void StopCoroutines(MonoBehaviour b)
		{
			foreach (Coroutine co in s_coroutines)
				if ((object)co.m_owner == b) co.Stop();
		}

		// Messages are found by name, any visibility, as the engine does.
		static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (s_methods.TryGetValue((type, name), out MethodInfo found)) return found;
			MethodInfo result = null;
			for (Type t = type; t != null && result == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && (m.GetParameters().Length == 0 || name == "OnApplicationFocus" || name == "OnApplicationPause")) { result = m; break; }
			s_methods[(type, name)] = result;
			return result;
		}

		static void Send(MonoBehaviour b, string name, params object[] args)
		{
			MethodInfo m = FindMethod(b.GetType(), name);
			if (m == null) return;
			Call(b, m, m.GetParameters().Length == 0 ? null : args, true);
		}

		// An exception in a script is logged and the frame goes on, as in the engine.
		internal static void Call(MonoBehaviour b, MethodInfo m, object[] args, bool lifeCycle = false)
		{
			try
			{
				object r = m.Invoke(b, args);
				// A message method that returns IEnumerator (e.g. IEnumerator Start) runs as a coroutine.
				if (lifeCycle && r is System.Collections.IEnumerator e && b.gameObject.activeInHierarchy) b.StartCoroutine(e);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
		}
	}
}

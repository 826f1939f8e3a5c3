// Part of the engine's stand-in (UnityEngine): Behaviour, MonoBehaviour, Invoke and coroutines.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (this is MonoBehaviour mb) EngineHost.Refresh(mb);
			}
		}

		public bool isActiveAndEnabled { get { return m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_registered, m_awoken, m_onEnabled, m_started;

		public static void print(object message) { Debug.Log(message); }

		// Calls the method of that name (any visibility) after time seconds of scaled time.
		public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time); }
		public void CancelInvoke() { EngineHost.CancelInvokes(this); }

		// Runs the routine up to its first yield now; the engine resumes it each frame.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(this, routine);
			EngineHost.AddCoroutine(co);
			co.Step();
			return co;
		}
	}

	public sealed class WaitForSeconds
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class Coroutine
	{
		internal readonly MonoBehaviour m_owner;
		readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal bool m_done;
		int m_resumeFrame;
		float m_resumeTime;
		Coroutine m_waitCoroutine;
		WWW m_waitWWW;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_owner = owner; m_stack.Push(routine); }

		internal bool Ready
		{
			get
			{
				if (Time.frameCount < m_resumeFrame) return false;
				if (Time.time < m_resumeTime) return false;
				if (m_waitCoroutine != null && !m_waitCoroutine.m_done) return false;
				if (m_waitWWW != null && !m_waitWWW.isDone) return false;
				return true;
			}
		}

		// Advances the routine to its next yield and notes what it waits for.
		internal void Step()
		{
			m_waitCoroutine = null;
			m_waitWWW = null;
			m_resumeTime = 0f;
			while (m_stack.Count > 0)
			{
				IEnumerator top = m_stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (System.Exception e)
				{
					Debug.LogException(e);
					m_stack.Clear();
					break;
				}
				if (!more) { m_stack.Pop(); continue; }
				object y = top.Current;
				m_resumeFrame = Time.frameCount + 1;
				if (y is IEnumerator nested) { m_stack.Push(nested); continue; }
				if (y is WaitForSeconds w) m_resumeTime = Time.time + w.m_Seconds;
				else if (y is Coroutine c) m_waitCoroutine = c;
				else if (y is WWW www) m_waitWWW = www;
				return;
			}
			m_done = true;
		}

		internal void Stop() { m_stack.Clear(); m_done = true; }
	}
}

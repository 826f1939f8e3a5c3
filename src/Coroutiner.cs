/*
 * Instance creates a GameObject holding a Coroutiner on first read and returns that same one
 * afterwards.
 */
using UnityEngine;

public class Coroutiner : MonoBehaviour {
	static Coroutiner m_instance;
	public static Coroutiner Instance {
		get {
			if (m_instance == null) {
				GameObject go = new GameObject();
				m_instance = go.AddComponent<Coroutiner>();
			}
			return m_instance;
		}
	}
}

// Stand-in for the iTween plug-in: ValueTo (a float or a Vector3, with delegate "onupdate" callbacks), Hash and Stop,
// with only the keys and ease types that the game's scripts use. It runs as a component on the target, in the engine's Update.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeInBack, easeInOutCubic, easeOutBack, easeOutBounce, easeOutExpo, linear }

	object m_from, m_to;
	float m_time, m_elapsed;
	EaseType m_easeType;
	Action<float> m_onUpdateFloat;
	Action<Vector3> m_onUpdateVector;
	string m_onComplete;
	bool m_stopped;

	public static Hashtable Hash(params object[] args)
	{
		var hash = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	// Keys are read without regard to case, as iTween does.
	static object Arg(Hashtable args, string key)
	{
		foreach (DictionaryEntry e in args)
			if (string.Equals(e.Key as string, key, StringComparison.OrdinalIgnoreCase)) return e.Value;
		return null;
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.m_from = Arg(args, "from");
		tween.m_to = Arg(args, "to");
		tween.m_time = Convert.ToSingle(Arg(args, "time"));
		// A missing "easetype" throws on this cast instead of taking iTween's easeOutExpo default.
		// A missing "time" converts to 0, so the tween ends on its first Update, where iTween
		// defaults to one second.
		tween.m_easeType = (EaseType)Arg(args, "easetype");
		object onUpdate = Arg(args, "onupdate");
		tween.m_onUpdateFloat = onUpdate as Action<float>;
		tween.m_onUpdateVector = onUpdate as Action<Vector3>;
		tween.m_onComplete = Arg(args, "oncomplete") as string;
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.m_stopped = true;
			Destroy(tween);
		}
	}

	void Update()
	{
		if (m_stopped) return;
		m_elapsed += Time.deltaTime;
		bool done = m_elapsed >= m_time;
		float percentage = done || m_time <= 0f ? 1f : m_elapsed / m_time;
		float eased = Ease(m_easeType, percentage);
		if (m_from is Vector3 vFrom && m_to is Vector3 vTo)
		{
			if (m_onUpdateVector != null) m_onUpdateVector(Vector3.LerpUnclamped(vFrom, vTo, eased));
		}
		else if (m_onUpdateFloat != null) m_onUpdateFloat(Mathf.LerpUnclamped(Convert.ToSingle(m_from), Convert.ToSingle(m_to), eased));
		if (!done) return;
		m_stopped = true;
		if (m_onComplete != null) gameObject.SendMessage(m_onComplete, SendMessageOptions.DontRequireReceiver);
		Destroy(this);
	}

	// iTween's easing equations, on 0..1.
	static float Ease(EaseType type, float value)
	{
		switch (type)
		{
			case EaseType.easeInOutCubic:
				value /= .5f;
				if (value < 1) return 0.5f * value * value * value;
				value -= 2;
				return 0.5f * (value * value * value + 2);
			case EaseType.easeOutExpo:
				return -Mathf.Pow(2, -10 * value) + 1;
			case EaseType.easeInBack:
			{
				float s = 1.70158f;
				return value * value * ((s + 1) * value - s);
			}
			case EaseType.easeOutBack:
			{
				float s = 1.70158f;
				value = value - 1;
				return value * value * ((s + 1) * value + s) + 1;
			}
			case EaseType.easeOutBounce:
				if (value < (1 / 2.75f)) return 7.5625f * value * value;
				if (value < (2 / 2.75f)) { value -= (1.5f / 2.75f); return 7.5625f * value * value + .75f; }
				if (value < (2.5 / 2.75)) { value -= (2.25f / 2.75f); return 7.5625f * value * value + .9375f; }
				value -= (2.625f / 2.75f);
				return 7.5625f * value * value + .984375f;
			default:
				return value;
		}
	}
}

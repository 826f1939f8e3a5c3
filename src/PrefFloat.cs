using SecPlayerPrefs;

/// <summary>
/// A float value kept in secure local prefs; ServerFloat keeps its per-provider cache in these.
/// </summary>
public class PrefFloat : Pref {

	public float 				defaultContent; 	// Default value for content (Used for initializing)

	float 						m_content; 			// Stored Data
	public float content { get { if(!loaded) { m_content = SecurePlayerPrefs.HasKey(prefix+key) ? SecurePlayerPrefs.GetFloat(prefix+key) : defaultContent; loaded = true; GetDirty(); } return m_content; } } 	// Content

	public PrefFloat(string _key, MergeType _merge, float _default, bool _preload=false) { key = _key; checkedKey=false; loaded = false; defaultContent=_default; merge = _merge; if(_preload) { float f = content; } }

	public void SetValue(float _value, bool _deferred=false)
	{
		if(!loaded) { float f = content; }

		if (_value != m_content) {
			hasKey=true;
			checkedKey=true;
			m_content=_value;
			if(!_deferred)SecurePlayerPrefs.SetFloat(prefix+key, m_content);
			SetDirty (true, _deferred);
		}
	}
}

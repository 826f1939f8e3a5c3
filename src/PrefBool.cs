/// <summary>
/// Boolean preference stored as 1 or 0 under prefix plus key in SecurePlayerPrefs, read lazily on
/// first access with defaultContent as the fallback. SetValue loads the value first and acts only
/// on a change: it writes at once unless deferred, in which case Save writes it later, and it marks
/// the value dirty. Merge always defers: override or Server take the incoming value, Greater ORs it
/// with the current one, Lower ANDs it, Local adopts it only without a stored key, and it returns
/// 2. UploadReq adds the value under path plus key when dirty or forced.
/// </summary>
public class PrefBool : Pref {

	public bool 				defaultContent; 	// Default value for content (Used for erase and initializing)
	
	bool 						m_content; 			// Stored Data
	public bool content { get { if(!loaded) { m_content = SecPlayerPrefs.SecurePlayerPrefs.GetInt(prefix+key, defaultContent ? 1 : 0)!=0; loaded = true; GetDirty(); } return m_content; } } 	// Content
	
	public PrefBool(string _key, MergeType _merge, bool _default, bool _preload=false) { key = _key; checkedKey=false; loaded = false; defaultContent=_default; merge = _merge; if(_preload) { bool b = content; } }

    public override void Save() {
        if(deferred) {
            deferred=false;     //We don't want recursive sets in here!
            SecPlayerPrefs.SecurePlayerPrefs.SetInt(prefix+key, m_content?1:0);
            SaveDirty ();
        }
    }

	public override void UploadReq(System.Collections.Generic.Dictionary<string,object> _updater, string _path, bool _force=false) { if(GetDirty() || _force) { _updater[_path + key] = content; } }
	public void SetValue(bool _value, bool _deferred=false) 
	{
		if(!loaded) { bool b = content; }
		
		if (_value != m_content) {
			hasKey=true;
			checkedKey=true;
			m_content=_value;
			deferred = _deferred;
			if(!_deferred)SecPlayerPrefs.SecurePlayerPrefs.SetInt(prefix+key, m_content?1:0);
            SetDirty (true, _deferred);
		}
	}

	public override string ToSaveString() { return key + "\n" + (content ? "1":"0") + "\n"; }

    public override int Merge(object _value, SaveCentral.SyncState _syncState, bool _override=false) {
		bool val = (bool)_value;
		
		if(_override || merge == MergeType.Server)
		{
			SetValue(val, true);
		}
		else if(merge == MergeType.Greater)
		{
			SetValue(content || val, true);
		}
		else if(merge == MergeType.Lower)
		{
			SetValue(content && val, true);
		}
		else if(merge == MergeType.Local)
		{
            if(!HasKey()) SetValue(val, true);
        }
		
		SetDirty(val != m_content, false);

        return 2;    //Returns sincro flags
    }
	public override void Erase() { m_content = defaultContent; base.Erase(); }
}

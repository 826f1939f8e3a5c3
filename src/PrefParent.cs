using System.Collections.Generic;

/// <summary>
/// Groups prefs under its key: each registered child is stored with the parent's prefix and key
/// before its own key, and is uploaded and merged one level deeper, under _path + key + "/".
/// </summary>
public class PrefParent : Pref
{
    private List<Pref> prefs = new List<Pref>();

    public PrefParent(string _key, bool _preload, string _prefix, bool _deferred)
    {
        // A parent holds no value of its own, so there is nothing to preload or defer here.
        key = _key;
        prefix = _prefix;
    }

    /// <summary>
    /// A child parent must be registered before its own children, so that they take its prefix.
    /// </summary>
    public void Register(Pref _pref)
    {
        _pref.prefix = prefix + key;
        prefs.Add(_pref);
    }

    public override void Save()
    {
        for (int i = 0; i < prefs.Count; ++i)
        {
            prefs[i].Save();
        }
    }

    public override void Uploaded()
    {
        for (int i = 0; i < prefs.Count; ++i)
        {
            prefs[i].Uploaded();
        }
    }

    public override void UploadReq(Dictionary<string, object> _updater, string _path, bool _force = false)
    {
        for (int i = 0; i < prefs.Count; ++i)
        {
            prefs[i].UploadReq(_updater, _path + key + "/", _force);
        }
    }

    public override void SetDirty(bool _value, bool _deferred)
    {
        for (int i = 0; i < prefs.Count; ++i)
        {
            prefs[i].SetDirty(_value, _deferred);
        }
    }

    /// <summary>
    /// _value must be a dictionary keyed by the children's keys. Children missing on the server are
    /// marked dirty so they get uploaded.
    /// </summary>
    public override int Merge(object _value, SaveCentral.SyncState _syncState, bool _override = false)
    {
        Dictionary<string, object> values = (Dictionary<string, object>)_value;
        int result = 2;
        for (int i = 0; i < prefs.Count; ++i)
        {
            if (values.ContainsKey(prefs[i].key))
            {
                result += prefs[i].Merge(values[prefs[i].key], _syncState, _override);
            }
            else
            {
                prefs[i].SetDirty(true, false);
            }
        }
        return result;
    }
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A fixed number of bools, stored as separate PrefBool entries named key_0 to key_(length-1).
/// </summary>
public class PrefBoolArray : Pref
{
    public PrefBool[] prefs;

    public PrefBoolArray(string _key, Pref.MergeType _merge, bool _default, int _length, bool _preload = false)
    {
        key = _key;
        prefs = new PrefBool[_length];
        for (int i = 0; i < _length; ++i)
        {
            prefs[i] = new PrefBool(_key + "_" + i, _merge, _default, _preload);
        }
    }

    public override void Save()
    {
        for (int i = 0; i < prefs.Length; ++i)
        {
            prefs[i].Save();
        }
    }

    public override void UploadReq(Dictionary<string, object> _updater, string _path, bool _force = false)
    {
        for (int i = 0; i < prefs.Length; ++i)
        {
            prefs[i].UploadReq(_updater, _path + key + "/", _force);
        }
    }

    public override void SetDirty(bool _value, bool _deferred)
    {
        for (int i = 0; i < prefs.Length; ++i)
        {
            prefs[i].SetDirty(_value, _deferred);
        }
    }

    /// <summary>
    /// _value must be a dictionary keyed by element keys. Elements missing on the server are marked
    /// dirty so they get uploaded.
    /// </summary>
    public override int Merge(object _value, SaveCentral.SyncState _syncState, bool _override = false)
    {
        Dictionary<string, object> valueArray = (Dictionary<string, object>)_value;
        int result = 2;
        for (int i = 0; i < prefs.Length; ++i)
        {
            string keyI = key + "_" + i;
            if (valueArray.ContainsKey(keyI))
            {
                result += prefs[i].Merge(valueArray[keyI], _syncState, _override);
            }
            else
            {
                prefs[i].SetDirty(true, false);
            }
        }
        return result;
    }
}

/*
 * Groups a fixed number of PrefInt entries under one key and forwards save, upload, dirty-flag,
 * merge and erase calls to each element in index order. Each element is stored under key + "_" +
 * index. ToSaveString writes the key and element count before the elements' own save strings.
 * Merge reads a dictionary that uses those same element keys.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefIntArray : Pref
{
    public PrefInt[] prefs;

    public PrefIntArray(string _key, Pref.MergeType _merge, int _default, int _length, bool _preload = false)
    {
        key = _key;
        // The length is fixed here; for key "lvl" and length 3 the element keys are "lvl_0",
        // "lvl_1" and "lvl_2", each with an empty prefix.
        prefs = new PrefInt[_length];
        for (int i = 0; i < _length; ++i)
        {
            prefs[i] = new PrefInt(_key + "_" + i, _merge, _default, _preload, string.Empty);
        }
    }

    public override void Save()
    {
        for (int i = 0; i < prefs.Length; ++i)
        {
            prefs[i].Save();
        }
    }

    public override void Uploaded()
    {
        for (int i = 0; i < prefs.Length; ++i)
        {
            prefs[i].Uploaded();
        }
    }

    public override void UploadReq(Dictionary<string, object> _updater, string _path, bool _force = false)
    {
        for (int i = 0; i < prefs.Length; ++i)
        {
            // The array key plus "/" is appended to the path, so with path "p/" and key "lvl" the
            // elements are written under "p/lvl/".
            prefs[i].UploadReq(_updater, _path + key + "/", _force);
        }
    }

    public override string ToSaveString()
    {
        // The format is the key line, then the count line, then each element's lines in index
        // order.
        string save = key + "\n" + prefs.Length + "\n";
        for (int i = 0; i < prefs.Length; ++i)
        {
            save += prefs[i].ToSaveString();
        }

        return save;
    }

    public override bool GetDirty()
    {
        // Returns true at the first dirty element, and false when the array has zero elements.
        for (int i = 0; i < prefs.Length; ++i)
        {
            if (prefs[i].GetDirty())
                return true;
        }
        return false;
    }

    public override void SetDirty(bool _value, bool _deferred)
    {
        for (int i = 0; i < prefs.Length; ++i)
        {
            prefs[i].SetDirty(_value, _deferred);
        }
    }

    public override int Merge(object _value, SaveCentral.SyncState _syncState, bool _override = false)
    {
        // The cast throws InvalidCastException when _value is not a Dictionary<string, object>.
        Dictionary<string, object> valueArray = (Dictionary<string, object>)_value;
        // The result is 2 plus the sum of the Merge results of the elements whose keys are
        // present.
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
                // An element missing from the incoming data is marked dirty without deferring, so
                // its local value is sent on the next upload.
                prefs[i].SetDirty(true, false);
            }
        }
        return result;
    }

    public override void Erase()
    {
        for (int i = 0; i < prefs.Length; ++i)
            prefs[i].Erase();
    }

}

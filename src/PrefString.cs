/*
 * Holds one string preference that is read lazily from SecurePlayerPrefs under prefix + key,
 * falling back to the default. SetValue either writes through at once or defers the write until
 * Save, and in both cases it marks the value dirty so that UploadReq sends it. ToSaveString
 * URL-escapes the content, and Merge unescapes the incoming value before deciding whether to keep
 * it.
 */
using UnityEngine;
using SecPlayerPrefs;
using System.Collections.Generic;

public class PrefString : Pref
{
    private string defaultContent;
    private string m_content;
    /// <summary>
    /// Storage is read only on first access; after that, reads return the cached m_content.
    /// </summary>
    public string content { get { if (!loaded) { m_content = SecurePlayerPrefs.GetString(prefix + key, defaultContent); loaded = true; GetDirty(); } return m_content; } }

    public PrefString(string _key, Pref.MergeType _merge, string _default, bool _preload = false, string _prefix = "")
    {
        key = _key;
        checkedKey = false;
        loaded = false;
        prefix = _prefix;
        defaultContent = _default;
        merge = _merge;
        if (_preload)
        {
            // The value is discarded; reading content forces the load now instead of on first use.
            string val = content;
        }
    }

    public override void Save()
    {
        if (deferred)
        {
            deferred = false;
            // Only a deferred value is written here; non-deferred values were already written by
            // SetValue.
            SecurePlayerPrefs.SetString(prefix + key, m_content);
            SaveDirty();
        }
    }

    public override void UploadReq(Dictionary<string, object> _updater, string _path, bool _force = false)
    {
        if (GetDirty() || _force == true)
            _updater[_path + key] = content;
    }

    public void SetValue(string _value, bool _deferred = false)
    {
        // Loading first means the comparison below is made against the stored value and not the
        // unset field.
        if (!loaded)
        {
            string val = content;
        }
        // An equal value returns without touching storage or the dirty flag.
        if (_value != m_content)
        {
            hasKey = true;
            checkedKey = true;
            m_content = _value;
            deferred = _deferred;
            if (!_deferred)
                SecurePlayerPrefs.SetString(prefix + key, m_content);
            SetDirty(true, _deferred);
        }
    }

    public override string ToSaveString()
    {
        // Escaping keeps newlines in the content from breaking the line-based save format.
        return key + "\n" + WWW.EscapeURL(content) + "\n";
    }

    public override int Merge(object _value, SaveCentral.SyncState _syncState, bool _override = false)
    {
        string value = WWW.UnEscapeURL((string)_value);
        // Override and Server take the server value, Local keeps its own, and any other type also
        // takes the server value. The flag is then set only where the kept value differs from the
        // server's, so a local change is still uploaded.
        if (_override || merge == Pref.MergeType.Server)
            SetValue(value, true);
        else if (merge != Pref.MergeType.Local)
        {
            SetValue(value, true);
        }
        
        SetDirty(value != m_content, false);
        
        // Returns 2 whatever merge type applied.
        return 2;
    }

    public override void Erase()
    {
        // The in-memory value goes back to the default.
        m_content = defaultContent;
        base.Erase();
    }
}

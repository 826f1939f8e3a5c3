/*
 * Base class for a saved preference entry named by prefix plus key. It caches whether the secure
 * store holds that name and tracks a modified flag stored in plain PlayerPrefs. Save, Merge,
 * upload and serialization are empty or default hooks here, for subclasses to override.
 */
using System;
using System.Collections.Generic;
using SecPlayerPrefs;
using UnityEngine;
using Date = System.Int64;

public class Pref {
	public enum MergeType : int { Greater, Incremental, IncrementalBoth, Local, Lower, SpecialUnlock, Server, UploadChanges, BoatLower, Tutorial, PriorityServer, AbosuleGreater };

	public string key;
	public string prefix = string.Empty;
	protected bool checkedKey;
	public bool hasKey;
	public bool modified;
	private bool modifiedLoaded;
	protected bool loaded;
	protected bool deferred;
	public MergeType merge;

	public virtual void Save () {
	}

	/// <summary>
	/// Queries SecurePlayerPrefs only on the first call, then returns the cached result until Erase
	/// clears checkedKey.
	/// </summary>
	public bool HasKey () {
		if (!checkedKey) {
			hasKey = SecurePlayerPrefs.HasKey (prefix + key);
			checkedKey = true;
		}
		return hasKey;
	}

	public virtual void Uploaded() {
	}

	public virtual bool GetDirty() {
		// The dirty flag lives in a separate prefixed "_mod" entry in plain PlayerPrefs, not
		// SecurePlayerPrefs.
		if (!modifiedLoaded) { modified = PlayerPrefs.GetInt(prefix + key + "_mod", 0) != 0; }
		return modified;
	}
	
	public virtual bool GetDirtyLight() {
		// Entries merged as Local or Server never count as dirty here, even when modified is set.
		return GetDirty() && merge != MergeType.Local && merge != MergeType.Server;
	}

	public virtual void SaveDirty() {
		PlayerPrefs.SetInt(prefix + key + "_mod", modified ? 1 : 0);
	}

	public virtual void UploadReq (Dictionary<string, object> _updater, string _path, bool _force = false) {
	}

	/// <summary>
	/// With _deferred true, only the in-memory flag changes and SaveDirty writes it later. If the
	/// value is unchanged, nothing is written.
	/// </summary>
	public virtual void SetDirty (bool _value, bool _deferred) {
		if (modified != _value) {
			modified = _value;
			if (!_deferred) {
    			PlayerPrefs.SetInt(prefix + key + "_mod", _value ? 1 : 0);
    		}
		}
	}

	public virtual string ToSaveString () {
		return string.Empty;
	}

	public virtual int Merge (object _value, SaveCentral.SyncState _syncState, bool _override = false) {
        return 2;
	}

	public virtual void Erase () {
		checkedKey = false;
		// The default that the subclass set in memory is kept; Save writes it.
		loaded = true;
		deferred = true;
	}
}

using System;
using System.Collections.Generic;

/// <summary>
/// Builds the saved settings and syncs them with the cloud save. A sync downloads the cloud save,
/// merges each registered pref with its value by the pref's MergeType, then uploads what is dirty.
/// saveCount is the save's upload count over all devices: each upload sets it to the larger of the
/// local and the server count, plus one. saveCountServer is the count that the cloud save held at
/// the last sync, so a local count above it means that this device's save is the newer one.
/// </summary>
public static class SaveCentral {
	public enum SyncState { Downloaded }

	public static PrefInt saveCount;
	public static PrefInt saveCountServer;

	public static event Action<SyncState> onMerge;

	static List<Pref> m_prefs = null;
	static List<Pref> prefs => m_prefs ?? (m_prefs = new List<Pref> (100));

	public static void Initialize () {
		saveCount = new PrefInt("saveCount", Pref.MergeType.Local, 0);
		saveCountServer = new PrefInt("saveCountServer", Pref.MergeType.Server, 0);
		Options.Initialize ();
		GeneralStats.LoadPrefs ();
		Sync ();
	}

	public static void AddPref (Pref _pref) {
		prefs.Add(_pref);
	}

	public static Pref GetPref (string _key) {
		return prefs.Find((Pref _pref) => _pref.key == _key);
	}

	static void Sync () {
		Dictionary<string, object> save = CloudSave.Download ();
		if (save != null) {
			if (save.ContainsKey(saveCount.key)) {
				saveCountServer.SetValue((int)(long)save[saveCount.key]);
			}
			foreach (Pref pref in prefs) {
				// A pref that the cloud save doesn't hold yet is uploaded.
				if (save.ContainsKey(pref.key)) pref.Merge(save[pref.key], SyncState.Downloaded);
				else pref.SetDirty(true, false);
				// Merges set their values deferred; Save writes them and their dirty flags.
				pref.Save ();
			}
			if (onMerge != null) onMerge (SyncState.Downloaded);
		}

		Dictionary<string, object> updater = new Dictionary<string, object> ();
		foreach (Pref pref in prefs) pref.UploadReq(updater, string.Empty);
		if (updater.Count > 0) {
			saveCount.SetValue(Math.Max(saveCount.content, saveCountServer.content) + 1);
			updater[saveCount.key] = saveCount.content;
			CloudSave.Upload (updater);
			saveCountServer.SetValue(saveCount.content);
			foreach (Pref pref in prefs) {
				pref.Uploaded ();
				pref.SetDirty(false, false);
			}
		}
	}
}

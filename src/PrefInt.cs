/*
 * Holds one int setting that loads from secure player prefs on its first read, is written either
 * at once or by a later Save, and is reconciled with a server value in Merge according to its
 * merge type. Incremental settings read as a stored base plus a local change: Uploaded folds the
 * change into the base, and Merge can replace the base with the server's. UploadReq puts the full
 * value under its path when the setting is dirty or forced.
 */
using System.Collections.Generic;
using SecPlayerPrefs;

/// <summary>
/// An int value kept in secure local prefs that merges with a server copy. Incremental values are
/// split into a synced base plus a local change since the last upload.
/// </summary>
public class PrefInt : Pref {
	public int defaultContent;
	private int m_content;
	/// <summary>
	/// Only Incremental settings use this base, which is stored under its own base_ key.
	/// </summary>
	private int m_base;

	public int content {
		get {
			if (!loaded) {
				this.m_content = SecurePlayerPrefs.GetInt(prefix + key, this.defaultContent);
				if (this.merge == MergeType.Incremental) {
					this.m_base = SecurePlayerPrefs.GetInt(prefix + "base_" + key, 0);
				}
				loaded = true;
				GetDirty();
			}

			// With Incremental, a base of 10 and a local change of 3 read as 13.
			return ( merge == MergeType.Incremental )?( this.m_content+this.m_base ):( this.m_content );
		}
	}

	public PrefInt( string _key, MergeType _merge, int _default=0, bool _preload=false, string _prefix="" )
	{
		this.key = _key;
		this.checkedKey = false;
		this.loaded = false;
		this.prefix = _prefix;
		this.defaultContent = _default;
		this.merge = _merge;

		if(_preload){
			int number = this.content;
		}
	}

	public override void Save()
	{
		if( this.deferred ){
			this.deferred = false;

			SecurePlayerPrefs.SetInt( prefix+this.key, this.m_content );
			this.SaveDirty();
		}
	}

	public override void Uploaded()
	{
		if( this.merge == MergeType.Incremental ){
			if (!loaded) {
				int number = this.content;
			}

			// A base of 10 and a change of 3 become a base of 13 and a change of 0; a negative
			// base is clamped to 0.
			this.m_base += this.m_content;
			this.m_content = 0;

			if( this.m_base < 0 ){
				this.m_base = 0;
			}

			SecurePlayerPrefs.SetInt( prefix+"base_"+this.key, this.m_base );
			SecurePlayerPrefs.SetInt( prefix+this.key, this.m_content );
		}
	}

	public override void UploadReq( Dictionary<string, object> _updater, string _path, bool _force=false )
	{
		if( this.GetDirty() || _force ){
			_updater[_path+this.key] = this.content;
		}
	}

	public void SetValue( int _value, bool _deferred=false )
	{
		if (!loaded) {
			int number = this.content;
		}

		// Setting the value it already has returns without writing or marking dirty.
		if( _value != ( (this.merge != MergeType.Incremental) ? this.m_content : this.m_content+this.m_base ) ){

			this.hasKey = true;
			this.checkedKey = true;

			// With a base of 10, setting 15 stores a change of 5.
			this.m_content = (this.merge != MergeType.Incremental) ? ( _value ) : ( _value - this.m_base );

			// Save writes only when this flag is set, so a deferred value stays in memory until
			// then.
			this.deferred = _deferred;
			if( !_deferred ){
				SecurePlayerPrefs.SetInt( prefix+this.key, this.m_content );
			}

			this.SetDirty( true, _deferred );
		}
	}

	public void Add( int _qty, bool _deferred=false )
	{
		SetValue( this.content+_qty, _deferred );
	}

	public override int Merge(object _value, SaveCentral.SyncState _syncState, bool _override=false)
	{
		// The cloud save hands numbers back as boxed longs.
		int serverValue = (int)(long)_value;
		if (!loaded) {
			int number = this.content;
		}

		if ( _override || merge == MergeType.Server ){
			if( merge == MergeType.Incremental ){
				this.m_base = serverValue;
				this.m_content = 0;
				SecurePlayerPrefs.SetInt( prefix+"base_"+this.key, this.m_base );
				SecurePlayerPrefs.SetInt( prefix+this.key, this.m_content );
			}else{
				SetValue(serverValue, true);
			}
		}
		else if ( merge == MergeType.Greater ){
			int number = ( this.content >= serverValue ) ? ( this.content ) : ( serverValue );
			SetValue(number, true);
		}
		else if ( merge == MergeType.Lower ){
			int number = ( this.content <= serverValue ) ? ( this.content ) : ( serverValue );
			SetValue(number, true);
		}
		else if ( merge == MergeType.BoatLower ){
			// The side holding a non-negative value wins and is written at once; when both are
			// non-negative the server's is taken, and when both are negative the local one is
			// kept.
			if(this.content >= 0 && serverValue < 0)SetValue(this.content, false);
			else if(this.content < 0 && serverValue >= 0)SetValue(serverValue, false);
			else SetValue( ( this.content >= 0 ) ? ( serverValue ) : ( this.content ), true );
		}
		else if ( merge == MergeType.Incremental ){
			// The server base is taken only when the local save count does not exceed the
			// server's.
			if(SaveCentral.saveCount.content <= SaveCentral.saveCountServer.content){
				this.m_base = serverValue;
			}

			SecurePlayerPrefs.SetInt( prefix+"base_"+this.key, this.m_base );
		}
		else if ( merge == MergeType.Local && !HasKey() ) {
			SetValue(serverValue, true);
		}
		else if ( merge == MergeType.UploadChanges && !GetDirty() ){
			SetValue(serverValue, true);
		}

		// The setting stays dirty only if the merged value still differs from the server's, so it
		// is sent on the next upload.
		this.SetDirty((serverValue != ( (this.merge != MergeType.Incremental) ? this.m_content : this.m_content+this.m_base ) ), false );

		return 2;
	}
}

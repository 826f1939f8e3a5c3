/*
 * Keeps one long setting in secure player prefs under prefix plus key. The value is loaded lazily
 * on the first read of content and tracked as dirty for upload. In Incremental mode the value is
 * split into a synced base, saved under a "base_" key, and a local delta, and content returns
 * their sum; Uploaded folds the delta into the base. Merge reconciles a server value according to
 * the merge type. A deferred SetValue writes to storage only when Save runs.
 */
using System.Collections.Generic;
using SecPlayerPrefs;

public class PrefLong : Pref {
		public long defaultContent;
		private long m_content;
		private long m_base;

		public long content {
			get {
				if (!loaded) {
					this.m_content = SecurePlayerPrefs.GetLong(prefix + key, this.defaultContent);
					if (this.merge == MergeType.Incremental) {
						this.m_base = SecurePlayerPrefs.GetLong(prefix + "base_" + key, 0);
					}
					loaded = true;
					GetDirty();
				}

				// For example, a base of 100 and a local delta of 5 read back as 105.
				return ( merge == MergeType.Incremental )?( this.m_content+this.m_base ):( this.m_content );
			}
		}

		public PrefLong( string _key, MergeType _merge, long _default, bool _preload=false )
		{
			this.key = _key;
			this.checkedKey = false;
			this.loaded = false;
			this.defaultContent = _default;
			this.merge = _merge;
			
			// Reading content here only forces the lazy load early.
			if(_preload){
				long number = this.content;
			}
		}

		public override void Save()
		{
			// Storage is written only when a deferred SetValue is pending, and the flag is cleared
			// so the value is not written twice.
			if( this.deferred ){
				this.deferred = false;

				SecurePlayerPrefs.SetLong( prefix+this.key, this.m_content );
				this.SaveDirty();
			}
		}

		public override void Uploaded() 
		{
			if( this.merge == MergeType.Incremental ){
				if (!loaded) {
					long number = this.content;
				}

				// A base of 100 with a delta of 5 becomes a base of 105 with a delta of 0. A
				// negative result is clamped to 0.
				this.m_base += this.m_content;
				this.m_content = 0;

				if( this.m_base < 0 ){
					this.m_base = 0;
				}

				SecurePlayerPrefs.SetLong( prefix+"base_"+this.key, this.m_base );
				SecurePlayerPrefs.SetLong( prefix+this.key, this.m_content );
			}
		}

		public override void UploadReq( Dictionary<string, object> _updater, string _path, bool _force=false )
		{
			if( this.GetDirty() || _force ){
				_updater[_path+this.key] = this.content;
			}
 		}

		public void SetValue( long _value, bool _deferred=false )
		{
			if (!loaded) {
				//The following line is because for unknown reason setting a value to this value was not working.
				long number = this.content;
			}

			// Setting the value it already holds does nothing, so nothing is marked dirty or
			// written. In Incremental mode only the difference from the base is stored: a value of
			// 120 over a base of 100 stores 20.
			if( _value != ( (this.merge != MergeType.Incremental) ? this.m_content : this.m_content+this.m_base ) ){
                
				this.hasKey = true;
				this.checkedKey = true;

				this.m_content = (this.merge != MergeType.Incremental) ? ( _value ) : ( _value - this.m_base );

				this.deferred = _deferred;
				if( !_deferred ){
					SecurePlayerPrefs.SetLong( prefix+this.key, this.m_content );
				}

				this.SetDirty( true, _deferred );
			}
		}

		public override string ToSaveString()
		{
			return key + "\n" + this.content.ToString() + '\n';
		}

		public override int Merge(object _value, SaveCentral.SyncState _syncState, bool _override=false)
		{
			long serverValue = (long)_value;
			if (!loaded) {
				//The following line is because for unknown reason setting a value to this value was not working.
				long number = this.content;
			}

            // With an override or Server mode the server value wins outright. Incremental takes it
            // as the new base, clears the delta and writes both at once.
            if ( _override || merge == MergeType.Server ){
                if( merge == MergeType.Incremental ){
					this.m_base = serverValue;
					this.m_content = 0;
					SecurePlayerPrefs.SetLong( prefix+"base_"+this.key, this.m_base );
					SecurePlayerPrefs.SetLong( prefix+this.key, this.m_content );
				}else{
					SetValue(serverValue, true);
				}
            }
            else if ( merge == MergeType.Greater ){
				// Greater keeps the larger of the local and server values, and Lower below keeps
				// the smaller.
				long number = ( this.content >= serverValue ) ? ( this.content ) : ( serverValue );
				SetValue(number, true);
            }
			else if ( merge == MergeType.Lower ){
				long number = ( this.content <= serverValue ) ? ( this.content ) : ( serverValue );
				SetValue(number, true);
            }
			else if ( merge == MergeType.BoatLower ){
				// A non-negative value beats a negative one and is written at once: local 5
				// against server -1 keeps 5. When both are non-negative the server value is taken,
				// and when both are negative the local one stays.
				if(this.content >= 0 && serverValue < 0)SetValue(this.content, false);
                else if(this.content < 0 && serverValue >= 0)SetValue(serverValue, false);
				else SetValue( ( this.content >= 0 ) ? ( serverValue ) : ( this.content ), true );
            }
			else if ( merge == MergeType.Incremental ){
				if (!loaded) {
					//The following line is because for unknown reason setting a value to this value was not working.
					long number = this.content;
				}

				// The server base is adopted only when the local save count is not ahead of the
				// server's. The local delta is kept either way.
				if(SaveCentral.saveCount.content <= SaveCentral.saveCountServer.content){
					this.m_base = serverValue;
				}

				SecurePlayerPrefs.SetLong( prefix+"base_"+this.key, this.m_base );
            }
			else if ( merge == MergeType.Local && !HasKey() ) {
				SetValue(serverValue, true);
			}
			else if ( merge == MergeType.UploadChanges && !GetDirty() ){
				SetValue(serverValue, true);
            }

			// The pref stays dirty, and so is uploaded later, only when the merged value still
			// differs from the server value.
			this.SetDirty((serverValue != ( (this.merge != MergeType.Incremental) ? this.m_content : this.m_content+this.m_base ) ), false );

			return 2; 
		}

		public override void Erase()
		{
			if( this.merge == MergeType.Incremental ){
				this.m_base = 0;
			}

			// Incremental prefs also lose their base, so content reads back as the default.
			this.m_content = this.defaultContent;

			base.Erase();
		}
	}

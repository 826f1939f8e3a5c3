/*
 * Routes named trigger events to sound entries built from a data asset loaded from Resources. Each
 * sound plays either as a one-shot on a shared AudioSource or on a separate MelvovexAudioInstance
 * object. Awake sets the static instance and creates the collections before Reload, because each
 * entry registers itself through that static instance. Entries subscribe under their play and
 * cancel trigger names, and ReceiveEvent fans an event out to every subscriber. Update ticks each
 * entry so it can drop instances whose source is disabled.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Audio;

public class MelvovexAudio : MonoBehaviour
{
	public static MelvovexAudio instance;
	public static float sfxVolume = 0f;
	public static float musicVolume = 0f;


	[HideInInspector] public MelvovexAudioData data;
	/// <summary>
	/// Maps a trigger name to the entries listening for it. Keys come only from the data's trigger
	/// list, so Register indexing an unlisted name throws KeyNotFoundException.
	/// </summary>
	public Dictionary<string, List<MelvovexAudioSoundEntry>> subscription;
	public List<MelvovexAudioSoundEntry> sounds;
	public List<MelvovexAudioInstance> freeInstances;

	public AudioMixerGroup mixer;
	public AudioSource source;

	GameObject blocker;
	bool active;
	int pagina;
	bool alter;
	Texture2D tex;
	Texture2D tex2;
	GUIStyle customButton;

	public int columnas = 4;
	public int filas = 8;
	public float sc = 1f;



	/// <summary>
	/// Pairs one sound template with its live instances and keeps its subscriptions in step with
	/// that template.
	/// </summary>
	public class MelvovexAudioSoundEntry
	{
		public MelvovexAudioSound template;
		public List<MelvovexAudioInstance> instances;

		public MelvovexAudioSoundEntry(MelvovexAudioSound _template)
		{
			this.template = _template;

			this.instances = new List<MelvovexAudioInstance>();

			Register();
		}

		public void UpdateTemplate(MelvovexAudioSound _template)
		{
			Unregister();
			this.template = _template;
			Register();
		}

		public void Update(float _deltaTime)
		{
			// Walks backwards so RemoveAt does not skip the next instance; an instance whose
			// source is disabled counts as finished.
			for (int i = this.instances.Count - 1; i >= 0; i--)
			{
				if (this.instances[i].source.enabled)
					this.instances[i].AudioUpdate(_deltaTime);
				else
					this.instances.RemoveAt(i);
			}
		}

		public void Remove()
		{
			Unregister();

			for (int i = this.instances.Count - 1; i >= 0; i--)
				this.instances[i].Cancel("none");
		}

		void Unregister()
		{
			// Only the first trigger counts unless extraTriggers is set, and Register and Receive
			// use this same bound.
			for (int i = 0; i < ((this.template.extraTriggers) ? this.template.triggers.Count : 1); i++)
			{
				MelvovexAudio.instance.subscription[this.template.triggers[i].trigger].Remove(this);
			}

			if (this.template.cancel)
			{
				for (int i = 0; i < this.template.triggerCancels.Count; i++)
				{
					MelvovexAudio.instance.subscription[this.template.triggerCancels[i].trigger].Remove(this);
				}
			}
		}

		public void Receive(string _trigger, float _pan, float _volume, float _pitch)
		{
			bool shouldPlay = false;
			// Is false only for a looping sound whose first instance holds a nonzero semaphore;
			// non-looping or idle sounds always give true.
			bool loopContinue = (!this.template.loop || this.instances.Count == 0) || this.instances[0].semaphore == 0;
			bool cancel = false;
			bool actuallyTrigger = false;

			if (this.template.cancel)
			{
				for (int i = 0; i < this.template.triggerCancels.Count; i++)
				{
					cancel = cancel || _trigger == this.template.triggerCancels[i].trigger;
				}
			}

			for (int i = 0; i < ((this.template.extraTriggers) ? this.template.triggers.Count : 1); i++)
			{
				actuallyTrigger = actuallyTrigger || _trigger == this.template.triggers[i].trigger;
			}

			if (actuallyTrigger)
			{
				shouldPlay = loopContinue;
				StartSound(_pan, _volume, _pitch, _trigger);
			}

			// Cancelling is skipped when this same event just started the sound with loopContinue
			// true. An event that is both a play and a cancel trigger therefore cancels only a
			// busy loop.
			if (!shouldPlay && this.template.cancel && cancel)
			{
				for (int i = this.instances.Count - 1; i >= 0; i--)
				{
					this.instances[i].Cancel(_trigger);

					// Instances left inactive by Cancel are dropped at once; the rest stay until
					// Update finds their source disabled.
					if (!this.instances[i].isActiveAndEnabled)
						this.instances.RemoveAt(i);
				}
			}
		}

		public void StartSound(float _pan, float _volume, float _pitch, string _trigger)
		{
			// When NeedGameObject is false for this pitch, the sound plays as a one-shot on the
			// shared source. Every such one-shot overwrites that source's panStereo.
			if (this.template.NeedGameObject(_pitch))
			{
				if (this.template.loop)
				{
					// A looping sound keeps at most one instance here: repeats replay the existing
					// one instead of adding another.
					if (this.instances.Count > 0)
						this.instances[0].Replay(_pan, _volume, _pitch, _trigger);
					else
					{
						MelvovexAudioInstance instance = MelvovexAudio.instance.GetSoundInstance();
						instance.Setup(this.template, _pan, _volume, _pitch, _trigger);
						this.instances.Add(instance);
					}
				}
				else
				{
					MelvovexAudioInstance instance = MelvovexAudio.instance.GetSoundInstance();
					instance.Setup(this.template, _pan, _volume, _pitch, _trigger);
					this.instances.Add(instance);
				}
			}
			else
            {
                MelvovexAudio.instance.source.panStereo = this.template.GetPan(_pan);
                MelvovexAudio.instance.source.PlayOneShot(this.template.GetClip(), this.template.GetVolume(_volume));
            }
		}

		void Register()
		{
			for (int i = 0; i < ((this.template.extraTriggers) ? this.template.triggers.Count : 1); i++)
			{
				MelvovexAudio.instance.subscription[this.template.triggers[i].trigger].Add(this);
			}

			if (this.template.cancel)
			{
				for (int i = 0; i < this.template.triggerCancels.Count; i++)
				{
					MelvovexAudio.instance.subscription[this.template.triggerCancels[i].trigger].Add(this);
				}
			}
		}
	}

	private PrefInt debug_m_size;

	private PrefInt debug_m_filas;

	private PrefInt debug_m_columnas;

	/// <summary>
	/// Builds the PrefInt on first access, so nothing is created until a caller reads the property.
	/// The two properties below follow the same pattern with defaults 5 and 3.
	/// </summary>
	public PrefInt debug_size
	{
		get
		{
			if (debug_m_size == null)
			{
				debug_m_size = new PrefInt("debug_size", Pref.MergeType.Greater, 16, true, string.Empty);
			}
			return debug_m_size;
		}
	}
	public PrefInt debug_filas
	{
		get
		{
			if (debug_m_filas == null)
			{
				debug_m_filas = new PrefInt("debug_filas", Pref.MergeType.Greater, 5, true, string.Empty);
			}
			return debug_m_filas;
		}
	}

	public PrefInt debug_columnas
	{
		get
		{
			if (debug_m_columnas == null)
			{
				debug_m_columnas = new PrefInt("debug_columnas", Pref.MergeType.Greater, 3, true, string.Empty);
			}
			return debug_m_columnas;
		}
	}

	void Awake()
	{
		instance = this;

		// Only creates a fallback source when none is assigned; an assigned source keeps its own
		// mixer and settings.
		if (this.source == null)
		{
			this.source = this.gameObject.AddComponent<AudioSource>();
			this.source.outputAudioMixerGroup = this.mixer;
			this.source.playOnAwake = false;
		}

		// These must exist before Reload, because entry constructors add themselves to
		// subscription through the static instance set above.
		this.sounds = new List<MelvovexAudioSoundEntry>();
		this.subscription = new Dictionary<string, List<MelvovexAudioSoundEntry>>();
		this.freeInstances = new List<MelvovexAudioInstance>();

		Reload();
	}

	public void Reload()
	{
		// Resources.Load returns null when nothing exists at that path, and LoadData then
		// dereferences it.
		LoadData((MelvovexAudioData)Resources.Load("MelvovexAudio/data", typeof(MelvovexAudioData)));
	}

	void Update()
	{
		for (int i = 0; i < sounds.Count; i++)
		{
			sounds[i].Update(Time.deltaTime);
		}
	}

	public void Pause()
	{
		for (int i = 0; i < sounds.Count; i++)
		{
			foreach (MelvovexAudioInstance item in sounds[i].instances)
			{
				item.Pause();
			}
		}
	}

	public void Resume()
	{
		for (int i = 0; i < sounds.Count; i++)
		{
			foreach (MelvovexAudioInstance item in sounds[i].instances)
			{
				item.UnPause();
			}
		}
	}

	/// <summary>
	/// Music templates are skipped, so their instances keep playing; cancelled instances are not
	/// removed from the entry lists here.
	/// </summary>
	public void DestroyAllSounds()
	{
		for (int i = 0; i < sounds.Count; i++)
		{
			if (!(sounds[i].template.music))
			{
				foreach (MelvovexAudioInstance item in sounds[i].instances)
				{
					item.Cancel("none");
				}
			}
		}
	}

	/// <summary>
	/// Needs Awake to have run; the defaults are centred pan, full volume and unchanged pitch.
	/// </summary>
	public static void WEvent(string _trigger, float _pan = 0, float _volume = 1f, float _pitch = 1f)
	{
		MelvovexAudio.instance.ReceiveEvent(_trigger, _pan, _volume, _pitch);
	}

	public void ReceiveEvent(string _trigger, float _pan = 0, float _volume = 1f, float _pitch = 1f)
	{
		// A known trigger with no subscribers does nothing; only names absent from the data's
		// trigger list log an error.
		if (this.subscription.ContainsKey(_trigger))
		{
			for (int i = 0; i < this.subscription[_trigger].Count; i++)
			{
				this.subscription[_trigger][i].Receive(_trigger, _pan, _volume, _pitch);
			}
		}
		else
			Debug.LogError("[WOLOAUDIO] Unrecognized trigger: " + _trigger);
	}

	/// <summary>
	/// Calls Receive directly on the matching entry with its first trigger name, so other
	/// subscribers to that name are not reached. Loop handling still applies.
	/// </summary>
	public void PlaySound(MelvovexAudioSound _sound)
	{
		for (int i = 0; i < this.sounds.Count; i++)
		{
			if (this.sounds[i].template == _sound)
			{
				this.sounds[i].Receive(this.sounds[i].template.triggers[0].trigger, 0f, 1f, 1f);
			}
		}
	}

	public void CancelSound(MelvovexAudioSound _sound)
	{
		for (int i = 0; i < this.sounds.Count; i++)
		{
			// Does nothing for templates without cancel triggers. Otherwise it sends the first
			// cancel name to this entry only.
			if (this.sounds[i].template == _sound && _sound.cancel && _sound.triggerCancels.Count > 0)
			{
				this.sounds[i].Receive(this.sounds[i].template.triggerCancels[0].trigger, 0f, 1f, 1f);
			}
		}
	}

	void LoadData(MelvovexAudioData _data)
	{
		this.data = _data;

		//Add new triggers:
		List<string> dataTriggers = _data.triggerOptionsUpd;
		// Trigger keys are only ever added, so a reload never removes a name that existing entries
		// may still be subscribed under.
		for (int i = 0; i < dataTriggers.Count; i++)
		{
			if (!this.subscription.ContainsKey(dataTriggers[i]))
				this.subscription.Add(dataTriggers[i], new List<MelvovexAudioSoundEntry>());
		}

		//Check sounds:
		List<MelvovexAudioSoundEntry> toRemove = new List<MelvovexAudioSoundEntry>();
		// Starts as every current entry, and each template still present in the data is struck
		// off. The entries that remain are unsubscribed, have their instances cancelled and are
		// dropped.
		toRemove.AddRange(this.sounds);
		for (int i = 0; i < _data.sounds.Count; i++)
		{
			// Templates not at version 1 get CheckVersion before their triggers are used for
			// registration.
			if (_data.sounds[i].version != 1)
				_data.sounds[i].CheckVersion();

			bool foundEntry = false;
			for (int j = toRemove.Count - 1; j >= 0; j--)
			{
				if (toRemove[j].template == _data.sounds[i])
				{
					foundEntry = true;
					// A matching entry keeps its live instances and re-registers, picking up
					// trigger edits made on the same template object.
					toRemove[j].UpdateTemplate(_data.sounds[i]);
					toRemove.RemoveAt(j);
				}
			}

			if (!foundEntry)
				this.sounds.Add(new MelvovexAudioSoundEntry(_data.sounds[i]));
		}

		for (int i = 0; i < toRemove.Count; i++)
		{
			toRemove[i].Remove();
			this.sounds.Remove(toRemove[i]);
		}
	}

	public MelvovexAudioInstance GetSoundInstance()
	{
		MelvovexAudioInstance instance = null;
		// Reuses the first pooled instance when there is one; otherwise creates a new GameObject
		// parented to and positioned at this manager.
		if (this.freeInstances.Count > 0)
		{
			instance = this.freeInstances[0];
			this.freeInstances.RemoveAt(0);
			return instance;
		}
		else
		{
			instance = new GameObject("MelvovexSound").AddComponent<MelvovexAudioInstance>();
			instance.transform.parent = MelvovexAudio.instance.transform;
			instance.transform.position = MelvovexAudio.instance.transform.position;
			return instance;
		}
	}
}

/*
 * Holds the editable settings of one sound: its clip and optional variations, volume, pitch and
 * pan overrides, delay, looping, and the triggers that start or cancel it. The Get methods resolve
 * each playback value from either the caller's value or the sound's own, and NeedGameObject
 * reports whether any setting calls for more than a plain play. CheckVersion moves the older
 * single-trigger fields into the trigger lists, and Clone copies settings with fresh trigger
 * lists.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MelvovexAudioSound
{
	/// <summary>
	/// With an Auto flag set, the caller's value is used; otherwise the stored one, except that
	/// volume is multiplied rather than replaced.
	/// </summary>
	public bool volumeAuto = true;
	public float volume = 1f;
	public bool pitchAuto = true;
	public bool pitchRandom = true;
	/// <summary>
	/// pitch and pitch2 bound the random range when pitchRandom is set; otherwise pitch is used
	/// alone.
	/// </summary>
	public float pitch = 1f;
	public float pitch2 = 1f;
	public bool panAuto = true;
	public string endedTrig = "none";
	public AudioClip clip;
	public string namet;

	/// <summary>
	/// Older single-trigger field, read only by CheckVersion along with fadein, fadeout and
	/// triggerCancel.
	/// </summary>
	public string trigger;

	public bool loop;
	public bool music;

	public float delay;
	public bool useDelay;

	public float pan;
	public bool fadein;
	public bool fadeout;
	public bool cancel;

	public bool extraTriggers;
	public bool hasTriggerEnd;

	public string triggerCancel;

	/// <summary>
	/// 0 marks the older layout; CheckVersion raises it to 1.
	/// </summary>
	public int version;

	public List<MelvovexAudioSoundTrigger> triggers;
	public List<MelvovexAudioSoundTrigger> triggerCancels;

	[System.NonSerialized]
	public bool manage = false;

	public bool variationsEnabled = false;
	public List<AudioClip> variations;

	public bool hide;

	/// <summary>
	/// New sounds start with one "none" trigger, so triggers[0] exists for NeedGameObject.
	/// </summary>
	public MelvovexAudioSound()
	{
		namet = "New Sound";
		variations = new List<AudioClip>();
		triggerCancels = new List<MelvovexAudioSoundTrigger> ();
		triggers = new List<MelvovexAudioSoundTrigger> ();
		triggers.Add (new MelvovexAudioSoundTrigger () {
			trigger = "none",
			fade = false,
			fadeTime = 1f
		});
	}

	/// <summary>
	/// Clones each trigger and shares the clip and variation references; the older trigger fields,
	/// fadein, fadeout, hide and manage are not copied.
	/// </summary>
	public MelvovexAudioSound Clone()
	{
		MelvovexAudioSound newSound = new MelvovexAudioSound();

		newSound.namet = namet + " (Clone)";
		newSound.loop = loop;
		newSound.music = music;
		newSound.volume = volume;
		newSound.volumeAuto = volumeAuto;
		newSound.pitch = pitch;
		newSound.useDelay = useDelay;
		newSound.delay = delay;
		newSound.pitch2 = pitch2;
		newSound.pitchAuto = pitchAuto;
		newSound.pitchRandom = pitchRandom;
		newSound.pan = pan;
		newSound.panAuto = panAuto;
		newSound.hasTriggerEnd = hasTriggerEnd;
		newSound.endedTrig = endedTrig;
		newSound.extraTriggers = extraTriggers;
		newSound.triggers = new List<MelvovexAudioSoundTrigger> ();
		for (int i = 0; i < triggers.Count; i++) {
			newSound.triggers.Add (triggers [i].Clone ());
		}
		newSound.cancel = cancel;
		newSound.triggerCancels = new List<MelvovexAudioSoundTrigger> ();
		for (int i = 0; i < triggerCancels.Count; i++) {
			newSound.triggerCancels.Add (triggerCancels [i].Clone ());
		}
		newSound.clip = clip;
		newSound.variationsEnabled = variationsEnabled;
		newSound.variations.AddRange (variations);
		newSound.version = version;

		return newSound;
	}

	public float GetPitch(float _receivedPitch) {
		float pitchValue = 0f;

		if (pitchAuto) {
			pitchValue = _receivedPitch;
		} else {
			if (pitchRandom) {
				// The float overload of Random.Range includes both ends.
				pitchValue = Random.Range (pitch, pitch2);
			} else {
				pitchValue = pitch;
			}
		}

		return pitchValue;
	}

	public AudioClip GetClip() {
		if (variationsEnabled) {
			// The int range excludes its upper end, giving Count + 1 equal outcomes with the last
			// meaning the main clip; with 2 variations, each of the three clips has a 1/3 chance.
			int rand = Random.Range (0, variations.Count + 1);
			if (rand == variations.Count) {
				return clip;
			} else {
				return variations [rand];
			}
		} else {
			return clip;
		}
	}

	public float GetPan (float _receivedPan) {
		float panValue = 0f;

		if (panAuto) {
			panValue = _receivedPan;
		} else {
			panValue = pan;
		}

		return panValue;
	}

	public float GetVolume (float _receivedVolume) {
		float volumeValue = 0f;

		if (!volumeAuto) {
			volumeValue = volume * _receivedVolume;
		} else {
			volumeValue = _receivedVolume;
		}

		// Example: volume 0.5 with volumeAuto off, received 0.8 and sfxVolume 0.5 gives 0.2.
		return volumeValue * (music ? MelvovexAudio.musicVolume : MelvovexAudio.sfxVolume);
	}

	public bool NeedGameObject(float _receivedPitch) {
		bool needForTriggers = false;
		bool needForCancelTriggers = false;

		if (cancel) {
			for (int i = 0; i < triggerCancels.Count; i++) {
				needForCancelTriggers = needForCancelTriggers || ((triggerCancels [i].fade) && (triggerCancels[i].fadeTime > 0));
			}
		}

		// Only the first trigger counts unless extraTriggers is set.
		for (int i = 0; i < (extraTriggers ? triggers.Count : 1); i++) {
			needForTriggers = needForTriggers || ((triggers [i].fade) && (triggers[i].fadeTime > 0));
		}

		// True when a fade with a positive time, a loop, a pitch other than 1, cancel, an end
		// trigger or a positive delay is set.
		return (!(!needForTriggers && !needForCancelTriggers && !loop && GetPitch(_receivedPitch) == 1f && !cancel && !hasTriggerEnd) || (useDelay && delay > 0));
	}

	public void CheckVersion() {
		// Runs once: after the lists are built, version becomes 1 and later calls leave them
		// alone.
		if (version == 0) {
			triggers = new List<MelvovexAudioSoundTrigger> ();
			triggers.Add (new MelvovexAudioSoundTrigger () {
				trigger = trigger,
				fade = fadein,
				fadeTime = 1f
			});

			triggerCancels = new List<MelvovexAudioSoundTrigger> ();
			if (cancel) {
				triggerCancels.Add (new MelvovexAudioSoundTrigger () {
					trigger = triggerCancel,
					fade = fadeout, 
					fadeTime = 1f
				});
			}

			version = 1;
		}
	}
}

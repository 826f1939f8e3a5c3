// Part of the engine's stand-in (UnityEngine audio): AudioSource, AudioClip and AudioMixerGroup. Nothing sounds: they hold what is set, and a source plays for its clip's length.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		// A blank placeholder: it holds no samples, so it lasts no time.
		internal float length { get { return 0f; } }
	}

	public class AudioSource : Behaviour
	{
		AudioClip m_clip;
		float m_volume = 1f, m_pitch = 1f, m_panStereo;
		int m_priority = 128;
		bool m_loop, m_playOnAwake = true, m_paused;
		Audio.AudioMixerGroup m_output;
		float m_endTime = float.NegativeInfinity;
		float m_oneShotEnd = float.NegativeInfinity;
		float m_pausedLeft;

		public AudioClip clip { get { return m_clip; } set { m_clip = value; } }
		public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_pitch; } set { m_pitch = value; } }
		public float panStereo { get { return m_panStereo; } set { m_panStereo = Mathf.Clamp(value, -1f, 1f); } }
		public int priority { get { return m_priority; } set { m_priority = value; } }
		public bool loop { get { return m_loop; } set { m_loop = value; } }
		public bool playOnAwake { get { return m_playOnAwake; } set { m_playOnAwake = value; } }
		public Audio.AudioMixerGroup outputAudioMixerGroup { get { return m_output; } set { m_output = value; } }

		// Sound runs in real time, not in scaled time.
		static float Now { get { return Time.unscaledTime; } }

		public bool isPlaying
		{
			get
			{
				if (m_paused) return false;
				if (m_loop && m_clip != null && !float.IsNegativeInfinity(m_endTime)) return true;
				return Now < m_endTime || Now < m_oneShotEnd;
			}
		}

		public void Play()
		{
			m_paused = false;
			m_endTime = m_clip == null ? float.NegativeInfinity : Now + m_clip.length;
		}

		public void Pause()
		{
			if (!isPlaying) return;
			m_paused = true;
			m_pausedLeft = m_endTime - Now;
		}

		public void UnPause()
		{
			if (!m_paused) return;
			m_paused = false;
			m_endTime = Now + m_pausedLeft;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			m_oneShotEnd = Mathf.Max(m_oneShotEnd, Now + clip.length);
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object { }
}

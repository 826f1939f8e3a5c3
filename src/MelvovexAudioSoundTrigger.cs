/// <summary>
/// One trigger (or cancel) name of a sound, with the fade it starts or stops with.
/// </summary>
[System.Serializable]
public class MelvovexAudioSoundTrigger
{
	public string trigger;
	public bool fade;
	public float fadeTime;

	public MelvovexAudioSoundTrigger Clone()
	{
		return new MelvovexAudioSoundTrigger() {
			trigger = trigger,
			fade = fade,
			fadeTime = fadeTime
		};
	}
}

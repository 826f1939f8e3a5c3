using System.Collections.Generic;

/// <summary>
/// The sound bank loaded from Resources/MelvovexAudio/data: every sound, and every trigger name
/// that the sounds and the scripts use.
/// </summary>
public class MelvovexAudioData : UnityEngine.Object
{
	public List<MelvovexAudioSound> sounds;
	public List<string> triggerOptionsUpd;
}

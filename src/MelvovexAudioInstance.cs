/*
 * Plays one pooled sound on an AudioSource configured from a MelvovexAudioSound template, with an
 * optional start delay, fade-ins and fade-outs chosen by trigger name, and return to
 * MelvovexAudio.instance.freeInstances when finished. Setup arms the instance, Replay and Cancel
 * raise or lower the semaphore count of overlapping play requests, and AudioUpdate must run every
 * frame to advance the delay and fades, reapply the volume and detect the end. A Cancel only stops
 * the sound once no requests remain. ReturnObject zeroes the count and disables the source, and
 * that disabled state keeps the instance from being pooled twice.
 */
using UnityEngine;

public class MelvovexAudioInstance : MonoBehaviour
{

    MelvovexAudioSound template;
    public AudioSource source;

    float receivedPan;
    float receivedVolume;
    float receivedPitch;

    float fadeout;
    float fadeoutMax;

    float fadein;
    float fadeinMax;

    float delay;

    bool canceled;
    public int semaphore;

    bool paused;

    public void Setup(MelvovexAudioSound _template, float _pan, float _volume, float _pitch, string _trigger)
    {
        // The AudioSource is created only once and kept when the instance is reused from the pool;
        // it is routed to the shared mixer group.
        if(source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
            source.outputAudioMixerGroup = MelvovexAudio.instance.mixer;
            source.playOnAwake = false;
        }

        semaphore++;

        template = _template;

        fadeout = 0;

        fadein = 0;

        delay = 0;

        canceled = false;

        // With extraTriggers off, only the first trigger entry is checked; a matching trigger with
        // fade set gives the fade-in length, and the last match wins.
        for(int i = 0;
            i < (template.extraTriggers ? template.triggers.Count : 1);
            i++)
        {
            if(_trigger == template.triggers[i].trigger)
            {
                if(template.triggers[i].fade)
                {
                    fadein = template.triggers[i].fadeTime;
                    fadeinMax = fadein;
                }
            }
        }
        receivedPan = _pan;
        receivedVolume = _volume;
        receivedPitch = _pitch;

        // Priority 0 is Unity's highest, so music is the last to be dropped when voices run out;
        // other sounds use the middle value 128.
        source.priority = template.music ? 0 : 128;

        if(template.useDelay)
        {
            delay = template.delay;
        }

        Refresh();

        source.enabled = true;

        // A delayed sound is not started here; AudioUpdate starts it once the delay has counted
        // down.
        if(!template.useDelay || delay <= 0)
            source.Play();
    }

    public void Replay(float _pan, float _volume, float _pitch, string _trigger)
    {
        semaphore++;

        // Only a sound that is fading out is revived; otherwise the call just counts one more
        // request.
        if(fadeout <= 0)
        {
            return;
        }

        bool fade = false;
        for(int i = 0;
            i < (template.extraTriggers ? template.triggers.Count : 1);
            i++)
        {
            if(template.triggers[i].trigger == _trigger)
            {
                if(template.triggers[i].fade)
                {

                    fade = true;

                    fadein = template.triggers[i].fadeTime;
                    fadeinMax = fadein;
                }
            }
        }

        // Starts the fade-in from the level the fade-out had reached: with fadeout 0.5 of
        // fadeoutMax 2 the volume is at 25%, a fade time of 1 becomes 0.75, and GetVolume gives 1
        // - 0.75/1 = 25% again.
        if(fade)
        {
            fadein *= 1.0f - (fadeout / fadeoutMax);
        }

        fadeout = 0;
    }

    void Refresh()
    {
        source.clip = template.GetClip();
        source.loop = template.loop;
        source.pitch = template.GetPitch(receivedPitch);
        source.volume = GetVolume();
        source.panStereo = template.GetPan(receivedPan);
    }

    public void Pause()
    {
        paused = true;
        source.Pause();
    }

    public void UnPause()
    {
        paused = false;
        source.UnPause();
    }

    public void Cancel(string _trigger)
    {
        // Each Cancel releases one request; the sound is stopped only when the count drops to
        // zero.
        semaphore--;
        if(semaphore > 0)
            return;

        canceled = true;
        float fade = 0f;

        for(int i = 0; i < template.triggerCancels.Count; i++)
        {
            if(_trigger == template.triggerCancels[i].trigger)
            {
                if(template.triggerCancels[i].fade)
                {
                    fade = template.triggerCancels[i].fadeTime;
                }
            }
        }

        // A sound still waiting on its delay is returned at once, even if the cancel trigger asks
        // for a fade.
        if(fade > 0 && delay <= 0)
        {
            fadeout = fade;
            fadeoutMax = fadeout;
        }
        else
        {
            ReturnObject();
        }
    }

    public float GetVolume()
    {
        float _volume = 0f;

        // With volumeAuto the template's own volume is ignored and only the requested volume is
        // used.
        _volume = template.volumeAuto ? receivedVolume : template.volume * receivedVolume;

        // Fade-in scales the volume from 0 up to 1 as fadein counts down, and fade-out from 1 down
        // to 0; fade-in wins if both are running.
        if(fadein > 0)
        {
            _volume *= 1.0f - (fadein / fadeinMax);
        }
        else if(fadeout > 0)
        {
            _volume *= fadeout / fadeoutMax;
        }

        return _volume * (template.music ? MelvovexAudio.musicVolume : MelvovexAudio.sfxVolume);
    }

    public void ReturnObject()
    {
        // The enabled check turns a second call into a no-op, so the instance is never added to
        // the free list twice.
        if(source.enabled)
        {
            semaphore = 0;
            source.enabled = false;
            MelvovexAudio.instance.freeInstances.Add(this);
        }
    }

    public void AudioUpdate(float _deltaTime)
    {
        // While a delay is pending, fades and end detection are skipped, and a paused sound does
        // not count its delay down.
        if(template.useDelay && delay > 0)
        {
            if(!paused)
            {
                delay -= _deltaTime;
                if(delay <= 0 && !source.isPlaying && fadeout <= 0)
                {
                    source.Play();
                }
            }
        }
        else
        {
            if(fadeout > 0)
            {
                fadeout -= _deltaTime;
                if(fadeout <= 0)
                {
                    ReturnObject();
                }
            }

            if(fadein > 0)
            {
                fadein -= _deltaTime;
            }

            // A stopped, non-looping clip gives up one request per frame until the count reaches
            // zero and the block below returns it.
            if(!template.loop)
            {
                if(!source.isPlaying && source.enabled && !paused)
                    semaphore--;
            }

            if(semaphore <= 0 && !source.isPlaying)
            {
                ReturnObject();
                // The end trigger fires only for sounds that ended on their own, not for those
                // stopped through Cancel.
                if(!canceled && template.hasTriggerEnd)
                {
                    MelvovexAudio.WEvent(template.endedTrig);
                }
            }

            source.volume = GetVolume();
        }
    }
}

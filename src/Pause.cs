/*
 * Drives a pause overlay with two sub-menus. PauseButton shows the overlay, freezes scaled game
 * time, and pauses the first instance of the audio entry whose template is data.sounds[1].
 * ShakeButton swaps the pause menu for the shake menu and sets each color-help object from the
 * colorHelp option. Back either leaves the shake menu or restores time, hides the overlay and
 * resumes that instance, so it depends on the entry found by PauseButton.
 */
using UnityEngine;
using UnityEngine.UI;

public class Pause : MonoBehaviour
{
    public GameObject pauseMenu;
    public GameObject shakeMenu;
    public GameObject[] colorHelpObjects;

    MelvovexAudio.MelvovexAudioSoundEntry entry;

    public void PauseButton()
    {
        this.gameObject.SetActive(true);
        Time.timeScale = 0;
        shakeMenu.SetActive(false);
        pauseMenu.SetActive(true);
        MelvovexAudioSound ambient = MelvovexAudio.instance.data.sounds[1];
        for (int i = 0; i < MelvovexAudio.instance.sounds.Count; ++i)
        {
            // When several entries match, the last one is kept.
            if (MelvovexAudio.instance.sounds[i].template == ambient)
                entry = MelvovexAudio.instance.sounds[i];
        }
        if (entry.instances.Count > 0)
            entry.instances[0].Pause();
    }

    public void ShakeButton()
    {
        MelvovexAudio.WEvent("button", 0, 1, 1);
        shakeMenu.SetActive(true);
        pauseMenu.SetActive(false);
        foreach (GameObject helpObject in colorHelpObjects)
            helpObject.SetActive(Options.colorHelp.content);
    }

    public void Back()
    {
        if (shakeMenu.activeSelf)
        {
            MelvovexAudio.WEvent("button", 0, 1, 1);
            shakeMenu.SetActive(false);
            pauseMenu.SetActive(true);
        }
        else
        {
            MelvovexAudio.WEvent("button", 0, 1, 1);
            Time.timeScale = 1;
            this.gameObject.SetActive(false);
            // Only the first instance was paused, so only it resumes.
            if (entry.instances.Count > 0)
                entry.instances[0].UnPause();
        }
    }

    public void Quit()
    {
        this.gameObject.SetActive(false);
        Cooking.instance.Leave();
    }
}

/*
 * Keeps the game's settings as static preference objects and applies them. Initialize must run
 * first: it creates each preference with its key and default, registers it with SaveCentral and
 * sets the sound-effects volume. The public instance methods are UI handlers that flip or cycle a
 * preference and then call RefreshOptions, which reapplies the volume and redraws the board; the
 * language handlers reinitialize Localization first. A private helper builds transparent text
 * copies of the option labels per language.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

[ExecuteInEditMode]
public class Options : MonoBehaviour
{
    public static Options instance;

    /// <summary>
    /// These stay null until Initialize assigns them.
    /// </summary>
    public static PrefBool sfx;
    public static PrefBool music;
    public static PrefBool connected;
    public static PrefBool notificationsEnabled;
    public static PrefInt language;
    public static PrefBool colorHelp;
    public static ServerString hopUrl;

    public static PrefBool firstTimeConnect;

    public OptionsPanel board;

    public LocalizedText[] localizedOptionsTexts;

    public Transform localizedOptionsTextsContainer;

    public bool refresh;

    private void RefreshLocalizedOptionsText()
    {
        //BORRAMOS TODOS LOS LOCALIZEDS
        for (int i = localizedOptionsTextsContainer.childCount - 1; i >= 0; --i)
        {
            // Children are destroyed from the last index down, because DestroyImmediate removes
            // each one at once and a forward loop would skip a child.
            DestroyImmediate(localizedOptionsTextsContainer.GetChild(i).gameObject);
        }

        //LOS HAREMOS POR CADA UNO E IDIOMA
        for (int i = 5; i < Localization.langCount; ++i)
        {
            string langName = Localization.FileName(i);

            //Primero el file
            TextAsset langInfo = Resources.Load("Localization/" + langName) as TextAsset;
            var lines = langInfo.text.Split('\n');
            Dictionary<string, int> indexLines = new Dictionary<string, int>();

            for (int j = 0; j < lines.Length; ++j)
            {
                int linePos = j;

                string currentline = lines[j];
                // A literal backslash-n becomes a real line break, and trailing whitespace such as
                // a carriage return is trimmed.
                lines[linePos] = currentline.Replace("\\n", "\n").TrimEnd();

                if (currentline.StartsWith("##"))
                {
                    // A header line "## menu" at index 10 stores "menu" -> 12, the line two below
                    // it; a repeated header name makes Add throw.
                    indexLines.Add(lines[linePos].Substring(3).TrimEnd(), linePos + 2);
                }
            }

            //Ahora vamos generando los objetos para la position indicada dentro del file
            for (int j = 0; j < localizedOptionsTexts.Length; ++j)
            {
                GameObject go = Instantiate(localizedOptionsTexts[j].gameObject);

                for (int g = go.transform.childCount - 1; g >= 0; --g)
                {
                    DestroyImmediate(go.transform.GetChild(g).gameObject);
                }
                // Stripping the children and the LocalizedText component leaves a bare Text whose
                // string is set only below.
                DestroyImmediate(go.GetComponent<LocalizedText>());

                Text text = go.GetComponent<Text>();

                //LO METEMOS EN SU CONTAINER
                go.transform.SetParent(localizedOptionsTextsContainer);
                go.transform.localScale = Vector3.one;

                go.transform.localPosition = Vector3.zero;
                text.color = new Color(1, 1, 1, 0);

                //ASIGNAMOS SU P.O (EL ID)
                int startIndex = indexLines[localizedOptionsTexts[j].index];
                text.text = lines[startIndex + localizedOptionsTexts[j].id - 1];
            }
        }
    }

    public static void Initialize()
    {
        sfx = new PrefBool("options_sfx", Pref.MergeType.Local, true);
        music = new PrefBool("options_music", Pref.MergeType.Local, true);
        connected = new PrefBool("options_connected", Pref.MergeType.Local, true);
        firstTimeConnect = new PrefBool("options_firstTimeConnect", Pref.MergeType.Local, true);
        notificationsEnabled = new PrefBool("options_notifications", Pref.MergeType.Local, true);
        language = new PrefInt("options_language", Pref.MergeType.Local, Localization.GetLang());
        colorHelp = new PrefBool("options_colorHelp", Pref.MergeType.Local, false);

        SaveCentral.AddPref(sfx);
        SaveCentral.AddPref(music);
        SaveCentral.AddPref(connected);
        SaveCentral.AddPref(firstTimeConnect);
        SaveCentral.AddPref(notificationsEnabled);
        SaveCentral.AddPref(language);
        SaveCentral.AddPref(colorHelp);

        // Volume is 1 when sfx is on and 0 otherwise.
        MelvovexAudio.sfxVolume = !sfx.content ? 0 : 1;

        hopUrl = new ServerString("platonicStore", "https://play.google.com/store/apps/developer?id=Sample+Studio");
    }

    void Awake()
    {
        Options.instance = this;
    }

    public void ToggleSFXVolume()
    {
        TogglePrefBool(sfx);
    }

    public void ToggleMusicVolume()
    {
        TogglePrefBool(music);
    }

    public void ToggleNotifications()
    {
        TogglePrefBool(notificationsEnabled);
    }

    public void ToggleColorblindness()
    {
        TogglePrefBool(colorHelp);
    }

    public void ToggleGPALog()
    {
        RefreshOptions();
    }

    /// <summary>
    /// Refreshing right after storing makes the volume and the board show the new value; of these
    /// flags, only sfx has an effect here beyond the board.
    /// </summary>
    public void TogglePrefBool(PrefBool prefBool)
    {
        prefBool.SetValue(prefBool.content ? false : true);
        RefreshOptions();
    }

    public void NextLanguage()
    {
        // With langCount 10, language 9 wraps to 0.
        language.SetValue((language.content + 1) % Localization.langCount);
        Localization.Initialize();
        LocalizedText.RefreshOptions();
        RefreshOptions();
    }

    public void PreviousLanguage()
    {
        // From 0 it jumps to 9.
        language.SetValue(language.content != 0 ? language.content - 1 : 9);
        Localization.Initialize();
        LocalizedText.RefreshOptions();
        RefreshOptions();
    }

    public static void RefreshOptionsStatic()
    {
        MelvovexAudio.sfxVolume = !sfx.content ? 0 : 1;
    }

    public void RefreshOptions()
    {
        RefreshOptionsStatic();
        board.UpdateOptionsBoard();
    }

    public static void OpenMoreGamesURL()
    {
        Application.OpenURL(hopUrl.content);
    }


    public static void ShowRankings()
    {

    }

    public static void ShowAchievements()
    {

    }

    static bool onVersion = false;

    /// <summary>
    /// Testling.active drops by one per click and jumps to 10 on reaching -10, so starting from 0
    /// the tenth click leaves it at 10; onVersion switches the version label to uppercase.
    /// </summary>
    public void ClickVersion()
    {
        Belnoren.Publi.noadsDebug--;
        onVersion = true;
        board.UpdateOptionsBoard();
        Testling.active--;
        if (Testling.active == 0)
        {
        }
        if (Testling.active <= -10)
        {
            Testling.active = 10;
        }
        Belnoren.DebugMenu.TickOpen();
    }

    public static string ApplicationVersion()
    {
        // onVersion is static, so after one ClickVersion the uppercase prefix stays for the rest
        // of the run.
        string version = Options.onVersion ? "VERSION " : "Version ";

        return version + Application.version + " - Android";
    }

    public static string Gcen()
    {
        // Returns entry 7 of the options_menu section in the current language.
        return Localization.GetText("options_menu", 7);
    }
}

/*
 * Drives the options menu by mirroring stored settings (sound, music, notifications, colour help,
 * language) and server-config switches onto on/off widget pairs and buttons. Opened registers the
 * panel for back handling and calls UpdateOptionsBoard to refresh everything. Button handlers play
 * a "button" sound event and forward the press to Options or to other controllers. Close, which
 * DoBack also uses, refreshes localized texts, quests and the achievements panel before hiding the
 * panel.
 */
using UnityEngine;

public class OptionsPanel : UI_Backable
{
    /// <summary>
    /// Set by the first panel that opens; later panels do not replace it.
    /// </summary>
    public static OptionsPanel instance;
    public UnityEngine.UI.Text gamecenterPanelTitleText;
    public UnityEngine.UI.Text idText;
    public UnityEngine.UI.Text versionText;
    /// <summary>
    /// Each of these arrays holds two objects: index 1 is shown when the setting is on and index 0
    /// when it is off.
    /// </summary>
    public GameObject[] sfxSlider;
    public GameObject[] musicSlider;
    public GameObject[] notificationsSlider;
    public GameObject[] colorblindnessSlider;
    public GameObject[] gPASliderButton;
    public UnityEngine.UI.Text languageSelectedText;
    public GameObject iosRestorePanel;
    public GameObject moreGames;
    /// <summary>
    /// Static, so the server switch is fetched once, with a default of true, and shared by every
    /// panel.
    /// </summary>
    static ServerBool moreGamesSwitch;
    public GameObject codes;
    public GameObject codesButton;
    /// <summary>
    /// Can be assigned in the inspector; if it is left empty, the first refresh creates it with a
    /// default of false.
    /// </summary>
    public ServerBool codesSwitch;
    public GameObject rateStars;

    static ServerBool m_rateStarsConfig;
    /// <summary>
    /// Looked up in the server configs on first access and cached afterwards, with a default of
    /// false.
    /// </summary>
    public static ServerBool rateStarsConfig
    {get
        {
            if(m_rateStarsConfig==null)
            {
                m_rateStarsConfig = global::ServerConfigs.GetVar("rateStars", false);
            }
            return m_rateStarsConfig;
        }
    }

    public void Opened()
    {
        if(instance == null)
            instance = this;
        UI_Backable.Register(this);
        UpdateOptionsBoard();
    }

    public void Restoress()
    {

        MelvovexAudio.WEvent("button");
    }

    public void UpdateOptionsBoard()
    {
        gamecenterPanelTitleText.text = Options.Gcen();
        UpdateSFXSliderButton();
        UpdateMusicSliderButton();
        UpdateNotificationsSliderButton();
        UpdateColorblindnessSliderButton();
        UpdateLanguageSelected();
        FillVersionText();
        FillIDText();
        // The visibility of the more-games, codes and rate-stars buttons follows the server
        // switches on every refresh.
        if(moreGamesSwitch == null)
        {
            moreGamesSwitch = global::ServerConfigs.GetVar("moreGames", true);
        }
        if(moreGames.activeSelf != moreGamesSwitch.content)
        {
            moreGames.SetActive(moreGamesSwitch.content);
        }
        if(codesSwitch == null)
        {
            codesSwitch = new ServerBool("activeCode", false);
        }
        if(codesButton.activeSelf != codesSwitch.content)
            codesButton.SetActive(codesSwitch.content);


        if(rateStars.activeSelf != rateStarsConfig.content)
        {
            rateStars.SetActive(rateStarsConfig.content);
        }

        // The restore panel is always hidden when the board is refreshed.
        if(iosRestorePanel.activeSelf)
        {
            iosRestorePanel.SetActive(false);
        }
    }

    void UpdateSFXSliderButton()
    {
        // Each update checks activeSelf first, so SetActive is called only when the state actually
        // differs.
        if(sfxSlider[1].activeSelf != Options.sfx.content)
        {
            sfxSlider[1].SetActive(Options.sfx.content);
        }
        if(sfxSlider[0].activeSelf != !Options.sfx.content)
        {
            sfxSlider[0].SetActive(!Options.sfx.content);
        }
    }



    void UpdateMusicSliderButton()
    {
        if(musicSlider[1].activeSelf != Options.music.content)
        {
            musicSlider[1].SetActive(Options.music.content);
        }
        if(musicSlider[0].activeSelf != !Options.music.content)
        {
            musicSlider[0].SetActive(!Options.music.content);
        }
    }

    void UpdateNotificationsSliderButton()
    {
        if(notificationsSlider[1].activeSelf != Options.notificationsEnabled.content)
        {
            notificationsSlider[1].SetActive(Options.notificationsEnabled.content);
        }
        if(notificationsSlider[0].activeSelf != !Options.notificationsEnabled.content)
        {
            notificationsSlider[0].SetActive(!Options.notificationsEnabled.content);
        }
    }

    void UpdateColorblindnessSliderButton()
    {
        if(colorblindnessSlider[1].activeSelf != Options.colorHelp.content)
        {
            colorblindnessSlider[1].SetActive(Options.colorHelp.content);
        }
        if(colorblindnessSlider[0].activeSelf != !Options.colorHelp.content)
        {
            colorblindnessSlider[0].SetActive(!Options.colorHelp.content);
        }
    }

    void UpdateLanguageSelected()
    {
        // A stored language of -1 shows the language from Localization.GetLang instead.
        // Localization is then reinitialized, and the title text is set again afterwards so that
        // it comes from the reinitialized data.
        languageSelectedText.text = Localization.GetText("languages", Options.language.content == -1 ? Localization.GetLang() : Options.language.content);
        Localization.Initialize();
        gamecenterPanelTitleText.text = Options.Gcen();
    }

    void UpdateGPASliderButton()
    {
    }

    public void ToggleSFXVolume()
    {
        Options.instance.ToggleSFXVolume();

        MelvovexAudio.WEvent("button");
    }

    public void ToggleMusicVolume()
    {
        MelvovexAudio.WEvent("button");

        Options.instance.ToggleMusicVolume();

        // Music volume is set here straight from the stored value: 0 when music is now off, 1 when
        // it is on.
        MelvovexAudio.musicVolume = !Options.music.content ? 0 : 1 ;
    }

    public void ToggleNotifications()
    {
        MelvovexAudio.WEvent("button");
        Options.instance.ToggleNotifications();
    }

    public void ToggleColorblindness()
    {
        MelvovexAudio.WEvent("button");
        Options.instance.ToggleColorblindness();

        QuestController.instance.LoadQuests();
    }

    public void LerpToNextLanguage()
    {
        MelvovexAudio.WEvent("button");
        Options.instance.NextLanguage();
        // The label is read from the stored index directly, without the -1 fallback that
        // UpdateLanguageSelected uses.
        languageSelectedText.text = Localization.GetText("languages", Options.language.content);
    }

    public void LerpToPreviousLanguage()
    {
        MelvovexAudio.WEvent("button");
        Options.instance.PreviousLanguage();
        languageSelectedText.text = Localization.GetText("languages", Options.language.content);
    }

    public void ToggleGPALog()
    {
        MelvovexAudio.WEvent("button");
        Options.instance.ToggleGPALog();
    }

    public void OpenMoreGamesURL()
    {
        MelvovexAudio.WEvent("button");
        Options.OpenMoreGamesURL();
    }



    public void OpenRanking()
    {
        MelvovexAudio.WEvent("button");
        Options.ShowAchievements();
    }


    public void RateApp()
    {
        MelvovexAudio.WEvent("button");
        MelvovexAudio.WEvent("popup");
        LocalizedText.RefreshAll();
        // Localized texts are refreshed before the rate popup is prepared, and "options" is passed
        // as its source.
        SkinsController.instance.rateUsPopup.Prepare(false, "options");
    }

    public void Code()
    {
        MelvovexAudio.WEvent("button");
        LocalizedText.RefreshAll();
        MelvovexAudio.WEvent("popup");
        codes.SetActive(true);
    }


    public void LikeTwitter()
    {
        MelvovexAudio.WEvent("button");
        ExternalWebPlayerInteraction("twitter");
    }

    public void LikeFacebook()
    {
        MelvovexAudio.WEvent("button");
        ExternalWebPlayerInteraction("facebook");
    }

    public void LikeInstagram()
    {
        MelvovexAudio.WEvent("button");
        ExternalWebPlayerInteraction("instagram");
    }

    public void LikeWeb()
    {
        MelvovexAudio.WEvent("button");
        ExternalWebPlayerInteraction("web");
    }

    public static void ExternalWebPlayerInteraction(string socialApp)
    {
        // With no network reachability the click is silently dropped.
        if(UnityEngine.Application.internetReachability != UnityEngine.NetworkReachability.NotReachable)
            global::SocialManager.UrlClick(socialApp);
    }

    public void FillVersionText()
    {
        versionText.text = Options.ApplicationVersion();
    }

    public void FillIDText()
    {
    }

    public void Close()
    {
        MelvovexAudio.WEvent("button");
        LocalizedText.RefreshAll();
        // Texts, quests and the achievements panel are refreshed before the panel hides, so
        // settings changed here show up in the rest of the UI.
        GameControl.instance.RefreshLocalizedTexts();
        QuestController.instance.LoadQuests();
        QuestController.instance.RefreshAchievementsPanel(false);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The back action closes the panel and always returns true.
    /// </summary>
    public override bool DoBack()
    {
        Close();
        return true;
    }
}

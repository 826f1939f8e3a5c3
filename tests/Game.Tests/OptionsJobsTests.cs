using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Text.Json;
using Xunit;

public class OptionsJobsTests
{
        static string[] TenClicks(params string[] _then)
    {
        List<string> commands = new List<string> { "GameControl.OptionsMenu" };
        for (int i = 0; i < 10; i++)
            commands.Add("Options.ClickVersion");
        commands.AddRange(_then);
        commands.Add("quit");
        return commands.ToArray();
    }

    // Job 10: each toggle flips its saved setting and its slider; the previous language is saved;
    // Close hides the board.
    [Fact]
    public void OptionsTogglesAreSavedAndShown()
    {
        string data = Host.NewDataFolder();

        string output = Host.RunIn(data, "GameControl.OptionsMenu", "OptionsPanel.ToggleSFXVolume", "OptionsPanel.ToggleMusicVolume",
            "OptionsPanel.ToggleNotifications", "OptionsPanel.ToggleColorblindness", "OptionsPanel.LerpToPreviousLanguage", "OptionsPanel.Close", "quit");

        Dictionary<string, JsonElement> prefs = Host.Prefs(data);
        Assert.Equal(0, prefs["options_sfx"].GetInt32());
        Assert.Equal(0, prefs["options_music"].GetInt32());
        Assert.Equal(0, prefs["options_notifications"].GetInt32());
        Assert.Equal(1, prefs["options_colorHelp"].GetInt32());
        Assert.Equal(9, prefs["options_language"].GetInt32());
        Assert.Contains("OptionsPanel/sfxSlider[0]: on", Host.After(output, "OptionsPanel.ToggleSFXVolume"));
        Assert.Contains("OptionsPanel/colorblindnessSlider[1]: on", Host.After(output, "OptionsPanel.ToggleColorblindness"));
        Assert.Contains("OptionsPanel: off", Host.After(output, "OptionsPanel.Close"));
    }

    // What the engine reports to the game: the links and the rate page open only where a network is
    // up, so the jobs below are asserted on the branch that this machine takes.
    static readonly bool Online = NetworkInterface.GetIsNetworkAvailable();

    // Job 11: the links open (app link, then the web page); coming back to the game unlocks the
    // skins for the outside actions, also after the store's skin was seen in the skin popup.
    // Offline the links are skipped and nothing unlocks.
    [Fact]
    public void SocialLinksUnlockTheirSkinsOnComingBack()
    {
        string data = Host.NewDataFolder();

        string output = Host.RunIn(data, "GameControl.Store", "StoreController.SkinButton", "SkinsPopupController.Close",
            "OptionsPanel.LikeTwitter", "OptionsPanel.LikeFacebook", "OptionsPanel.LikeInstagram", "OptionsPanel.LikeWeb",
            "focus false", "focus true", "quit");

        Assert.Equal(Online, Host.Only(output, "OptionsPanel.LikeInstagram").Contains("OpenURL: https://www.instagram.com/"));
        Assert.All(new[] { 55, 57, 58 }, skin => Assert.Equal(Online ? 1 : 0, Host.Saved(data, "skinsUnlocked_" + skin)));
    }

    // Job 12: rating while the popup is open gives its skin, equipped, and closes the popup and the
    // options (offline the rate page is skipped and both stay); "don't show again" is saved.
    [Fact]
    public void RateUsGivesItsSkinAndDontShowAgainIsSaved()
    {
        string data = Host.NewDataFolder();

        string output = Host.RunIn(data, "GameControl.OptionsMenu", "OptionsPanel.RateApp", "RateUsPoupup.Rate", "focus false", "focus true",
            "OptionsPanel.RateApp", "RateUsPoupup.DontShowAgain", "quit");

        Assert.Equal(Online, Host.Only(output, "focus true").Contains("OptionsPanel: off"));
        Assert.Equal(Online, Host.Only(output, "focus true").Contains("RateUsPoupup: off"));
        Assert.Equal(Online ? 42 : 0, Host.Saved(data, "skinsEquipped_0"));
        Assert.Equal(0, Host.Prefs(data)["showRateUs"].GetInt32());
    }

    // Job 15: the consent text can't be fetched here, so the stored one holds; with consent shown,
    // consenting starts analytics and the minor answer stops it.
    [Fact]
    public void ConsentAnswersSwitchAnalyticsAndTheStoredTextHolds()
    {
        string data = Host.NewDataFolder();
        Host.Seed(data, new Dictionary<string, object> { { "legal_text", "Y" } });

        string output = Host.RunIn(data, "wait 4", "Belnoren.Legal.HitConsent", "Belnoren.Legal.HitMinor", "quit");

        Assert.Contains("gameAnalyticsPrefab(Clone): on", Host.After(output, "Belnoren.Legal.HitConsent"));
        Assert.Contains("gameAnalyticsPrefab(Clone): off", Host.After(output, "Belnoren.Legal.HitMinor"));
        Dictionary<string, JsonElement> prefs = Host.Prefs(data);
        Assert.Equal("Y", prefs["legal_text"].GetString());
        Assert.Equal(1, prefs["legal_minor"].GetInt32());
        Assert.Equal(1, prefs["legal_asked"].GetInt32());
    }

    // Job 17: where its prefs allow it, ten taps on the version turn the debug menu on; its "+"
    // opens the panel with the sections; KITCHEN's COINS button (a label with a newline) pays
    // 10000 coins. A label that no button on screen has is an error.
    [Fact]
    public void TenTapsOnTheVersionOpenTheDebugMenu()
    {
        string data = Host.NewDataFolder();
        Host.Seed(data, new Dictionary<string, object> { { "belnoren_debugmenu_enabledAll", 1 } });

        string output = Host.RunIn(data, TenClicks("gui \"+\"", "gui \"KITCHEN\"", "gui \"COINS\\n10000\"", "gui \"COINS\""));

        Assert.Contains("gui: +", output);
        Assert.Contains("gui: KITCHEN", Host.Only(output, "gui \"+\""));
        Assert.Contains("gui: COINS\\n10000", Host.Only(output, "gui \"KITCHEN\""));
        Assert.DoesNotContain("error:", Host.Only(output, "gui \"COINS\\n10000\""));
        Assert.Contains("error: gui \"COINS\": ArgumentException: no button \"COINS\" on screen", Host.Only(output, "gui \"COINS\""));
        Assert.Equal(1, Host.Prefs(data)["belnoren_debugmenu_active"].GetInt32());
        Assert.Equal(10000, Host.Saved(data, "coins"));
    }

    // Job 18: the Testling panel behind the ten taps, the shared records, the console of the log,
    // and the log pause.
    [Fact]
    public void DeveloperPanelsOpen()
    {
        string data = Host.NewDataFolder();
        Host.Seed(data, new Dictionary<string, object> { { "recordsCount", 1 }, { "records_0", "0\tround\t12\t\n" } });

        string output = Host.RunIn(data, TenClicks("gui \"\"", "Tabulizer.Share", "Consoler.Toggle", "GameControl.Pause", "GameControl.Pause"));

        Assert.Contains("gui: Internet access", Host.After(output, "gui \"\""));
        Assert.Contains("[Share] 0\tround\t12", Host.After(output, "Tabulizer.Share"));
        Assert.Contains("gui: Console", Host.After(output, "Consoler.Toggle"));
        Assert.Contains("GameControl/logGO: on", Host.Each(output, "GameControl.Pause")[0]);
        Assert.Contains("GameControl/logGO: off", Host.After(output, "GameControl.Pause"));
    }

    // ---- the rules that these jobs rest on ----

    // Options rules: the debug menu stays shut where its prefs don't allow it, and one section's
    // own pref opens only that section; a skin for an outside action is unlocked on coming back
    // but equipped only while its popup is open (rate from a closed popup); with the default
    // consent text consent is hidden, so the minor answer leaves analytics running.
    [Fact]
    public void DebugMenuPrefsRatePopupAndHiddenConsent()
    {
        string shut = Host.Run(TenClicks());
        Assert.DoesNotContain("gui: +", shut);

        string data = Host.NewDataFolder();
        Host.Seed(data, new Dictionary<string, object> { { "belnoren_debugmenu_sectionEnabled_kitchen", 1 } });
        string output = Host.RunIn(data, TenClicks("gui \"+\"", "OptionsPanel.RateApp", "RateUsPoupup.CloseButtons",
            "RateUsPoupup.Rate", "focus false", "focus true", "Belnoren.Legal.HitMinor"));

        Assert.Contains("gui: KITCHEN", Host.After(output, "gui \"+\""));
        Assert.DoesNotContain("gui: DATA", Host.After(output, "gui \"+\""));
        Assert.DoesNotContain("gameAnalyticsPrefab(Clone): off", Host.After(output, "Belnoren.Legal.HitMinor"));
        Assert.Equal(Online ? 1 : 0, Host.Saved(data, "skinsUnlocked_42"));
        Assert.Equal(Online ? 1 : 0, Host.Saved(data, "newSkinsUnlocked_42"));
        Assert.NotEqual(42, Host.Saved(data, "skinsEquipped_0"));
        Assert.Equal(1, Host.Saved(data, "legal_minor"));
    }
}

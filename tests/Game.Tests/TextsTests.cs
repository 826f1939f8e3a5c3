using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TextsTests
{
    // The menu starts in English; the next language's file is read at once by the options board
    // and by the menu when the options close, and the previous one brings English back. The ten
    // languages wrap round: previous from English is Korean, next from Korean is English. A first
    // start on a Spanish machine is in Spanish.
    [Fact]
    public void LanguageChangesToTheNextFileAndBack()
    {
        string output = Host.Run("GameControl.OptionsMenu", "OptionsPanel.LerpToNextLanguage", "OptionsPanel.Close",
            "GameControl.OptionsMenu", "OptionsPanel.LerpToPreviousLanguage", "OptionsPanel.Close",
            "GameControl.OptionsMenu", "OptionsPanel.LerpToPreviousLanguage", "OptionsPanel.LerpToNextLanguage", "quit");

        string[] next = Host.Each(output, "OptionsPanel.LerpToNextLanguage");
        string[] previous = Host.Each(output, "OptionsPanel.LerpToPreviousLanguage");
        string[] close = Host.Each(output, "OptionsPanel.Close");
        Assert.Contains("GameControl/record: Best: 0", output.Substring(0, output.IndexOf("> ")));
        Assert.Contains("OptionsPanel/languageSelectedText: Español", next[0]);
        Assert.Contains("GameControl/record: Récord: 0", close[0]);
        Assert.Contains("OptionsPanel/languageSelectedText: English", previous[0]);
        Assert.Contains("GameControl/record: Best: 0", close[1]);
        Assert.Contains("OptionsPanel/languageSelectedText: 한국어", previous[1]);
        Assert.Contains("OptionsPanel/languageSelectedText: English", next[1]);

        Assert.Contains("GameControl/record: Récord: 0", Host.RunWith("es_ES.UTF-8", Host.NewDataFolder(), "quit"));
    }

    // Escape closes the newest open menu, then opens the exit popup; Escape on that popup is its
    // "No"; its Yes ends the program (the command after it is never read).
    [Fact]
    public void EscapeClosesThePopupThenOpensTheExitPopupWhoseYesQuits()
    {
        string output = Host.Run("GameControl.OptionsMenu", "key Escape", "key Escape", "key Escape", "key Escape",
            "ExitPopup.Yes", "GameControl.Store", "quit");

        string[] afterKeys = Host.Each(output, "key Escape");
        Assert.Contains("OptionsPanel: off", afterKeys[0]);
        Assert.Contains("exitPopup(Clone): on", afterKeys[1]);
        Assert.Contains("exitPopup(Clone): off", afterKeys[2]);
        Assert.Contains("exitPopup(Clone): on", afterKeys[3]);
        Assert.DoesNotContain("> GameControl.Store", output);
    }

    // ---- the rules that these jobs rest on ----

    // The back stack: the newest menu goes first (the rate popup over the options), a menu closed
    // by its own button is skipped, and in a round Escape pauses and then resumes.
    [Fact]
    public void BackGoesToTheNewestOpenMenuAndPausesARound()
    {
        string output = Host.Run("GameControl.OptionsMenu", "OptionsPanel.RateApp", "key Escape", "key Escape",
            "GameControl.OptionsMenu", "OptionsPanel.Close", "GameControl.PlayButton", "wait 2", "key Escape", "key Escape", "quit");

        string[] afterKeys = Host.Each(output, "key Escape");
        Assert.Contains("RateUsPoupup: off", afterKeys[0]);
        Assert.DoesNotContain("OptionsPanel: off", afterKeys[0]);
        Assert.Contains("OptionsPanel: off", afterKeys[1]);
        Assert.Contains("Pause: on", afterKeys[2]);
        Assert.DoesNotContain("exitPopup", afterKeys[2]);
        Assert.Contains("Pause: off", afterKeys[3]);
    }
}

// Every section and id that the scripts read is in each of the ten files: a missing or extra
// line in one language would shift the texts of every section below it.
[Collection("Game statics")]
public class LocalizationFilesTests
{
    static readonly (string section, int last)[] Read = {
        ("main_menu", 4), ("options_menu", 7), ("languages", 9), ("store_menu", 2), ("quests_achievements_new", 23),
        ("quests_panel", 1), ("shake_flavors", 14), ("shake_extras", 1), ("restaurant_names", 9),
        ("burguer_ingredients_bacon", 9), ("burguer_ingredients_egg", 9), ("burguer_ingredients_lettuce", 9),
        ("burguer_ingredients_onion", 9), ("burguer_ingredients_tomato", 9), ("extras_nuggets", 9), ("extras_muffins", 9),
        ("gameover", 12), ("clienchefs", 1), ("new_skin_popup", 1), ("special_event", 3),
    };

    [Fact]
    public void EachFileHoldsEverySectionAndIdThatTheScriptsRead()
    {
        string data = Host.NewDataFolder();
        System.Environment.SetEnvironmentVariable("GAME_DATA_PATH", data);
        PlayerPrefs.DeleteAll();
        Options.language = new PrefInt("options_language", Pref.MergeType.Local, 0);

        string[] english = new string[Read.Length];
        for (int lang = 0; lang < Localization.langCount; lang++)
        {
            Options.language.SetValue(lang);
            Localization.Initialize();
            for (int s = 0; s < Read.Length; s++)
            {
                string last = Localization.GetText(Read[s].section, Read[s].last);
                string next = Localization.GetText(Read[s].section, Read[s].last + 1);
                Assert.False(last == "NOT FOUND" || last.StartsWith("##") || last.Length == 0, Localization.FileName(lang) + " " + Read[s].section);
                if (lang == 0)
                    english[s] = next;
                // The line after the last id is the next header (or the end) in every file alike.
                Assert.True(next.StartsWith("##") == english[s].StartsWith("##"), Localization.FileName(lang) + " " + Read[s].section);
            }
        }
        Options.language.SetValue(0);
        Localization.Initialize();
        Assert.Equal("Best:", Localization.GetText("main_menu", 4));
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;
using SecPlayerPrefs;
using UnityEngine;
using Xunit;

[Collection("Game statics")]
public class SaveTests
{
    static object At(Dictionary<string, object> _save, string _path)
    {
        object node = _save;
        foreach (string part in _path.Split('/'))
            node = ((Dictionary<string, object>)node)[part];
        return node;
    }

    // A setting changed in one run is read back at the next start: there the sync finds it
    // missing in the cloud save and uploads the value that was read.
    [Fact]
    public void SetValueComesBackAfterRestart()
    {
        string data = Host.NewDataFolder();

        Host.RunIn(data, "Options.ToggleMusicVolume", "quit");
        Host.RunIn(data, "quit");

        using (JsonDocument cloud = JsonDocument.Parse(File.ReadAllText(Path.Combine(data, "cloudsave.json"))))
        {
            Assert.Equal(JsonValueKind.False, cloud.RootElement.GetProperty("options_music").ValueKind);
        }
    }

    // An erased setting reads its default at once, and Save stores that default.
    [Fact]
    public void EraseGoesBackToTheDefault()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", Host.NewDataFolder());
        PlayerPrefs.DeleteAll();
        PrefString name = new PrefString("erased", Pref.MergeType.Local, "none");
        name.SetValue("chef");

        name.Erase();

        Assert.Equal("none", name.content);
        name.Save();
        Assert.Equal("none", SecurePlayerPrefs.GetString("erased", "?"));
    }

    // This device holds a save; the cloud holds a newer one from another device. Initialize
    // merges each value by its MergeType, raises onMerge, and uploads the merged save.
    [Fact]
    public void CloudSaveFromAnotherDeviceIsMergedByEachRule()
    {
        string data = Host.NewDataFolder();
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", data);
        PlayerPrefs.DeleteAll();

        GameControl.instance = new GameObject("GameControl").AddComponent<GameControl>();
        GameControl.instance.characterPrefs = Enumerable.Range(0, 40).Select(i => new GameObject("Chef" + i)).ToArray();
        SkinsController.instance = new GameObject("SkinsController").AddComponent<SkinsController>();
        SkinsController.instance.skinsBodies = new Sprite[20];
        QuestController.instance = new GameObject("QuestController").AddComponent<QuestController>();

        // This device: synced once (save count 1), then played on.
        SecurePlayerPrefs.SetInt("saveCount", 1);
        SecurePlayerPrefs.SetInt("saveCountServer", 1);
        SecurePlayerPrefs.SetInt("coins", 50);
        SecurePlayerPrefs.SetInt("gameRecord", 30);
        SecurePlayerPrefs.SetLong("lastSessionDay", 20000);
        SecurePlayerPrefs.SetInt("actualScenaario", 3);
        SecurePlayerPrefs.SetInt("options_music", 0);
        SecurePlayerPrefs.SetInt("chefProgression_1", 5);
        SecurePlayerPrefs.SetInt("activeQuests1progress", 7);

        // The other device uploaded after this one (save count 2).
        CloudSave.Upload(new Dictionary<string, object>
        {
            { "saveCount", 2 },
            { "coins", 80 },
            { "gameRecord", 10 },
            { "lastSessionDay", 19999L },
            { "chestClaimed", true },
            { "actualScenaario", 1 },
            { "activeQuests/0/readyToChange", false },
            { "normalQuestProgressionIndex", 9 },
            { "options_music", true },
            { "chefProgression/chefProgression_1", 12 },
            { "chefsEquipped/chefsEquipped_0", 3 },
            { "activeQuests/1/progress", 3 },
            { "activeQuests/2/progress", 4 },
            { "unlockedCharacters/unlockedCharacters_1", true },
        });

        List<SaveCentral.SyncState> merges = new List<SaveCentral.SyncState>();
        SaveCentral.onMerge += (SaveCentral.SyncState s) => merges.Add(s);
        SaveCentral.Initialize();

        Assert.Single(merges);

        // Greater: the higher value wins, on either side.
        Assert.Equal(80, GeneralStats.coins.content);
        Assert.Equal(30, GeneralStats.gameRecord.content);
        Assert.Equal(20000, GeneralStats.lastSessionDay.content);
        Assert.True(GeneralStats.chestClaimed.content);
        Assert.True(GeneralStats.unlockedRestaurants.prefs[1].content);
        // Lower: the lower value wins.
        Assert.Equal(1, GeneralStats.actualScenario.content);
        Assert.False(QuestController.instance.activeQuests[0].readyToChange.content);
        // Local: the cloud's value only where this device has none.
        Assert.Equal(9, GeneralStats.normalQuestProgressionIndex.content);
        Assert.False(Options.music.content);
        // Incremental: the cloud's total plus this device's change since its last upload.
        Assert.Equal(17, GeneralStats.chefsProgression.prefs[1].content);
        // UploadChanges: the cloud's value, as this device did not change it.
        Assert.Equal(3, GeneralStats.chefsEquipped.prefs[0].content);
        // Quest slots are kept apart under their parent.
        Assert.Equal(0, QuestController.instance.activeQuests[0].progress.content);
        Assert.Equal(7, QuestController.instance.activeQuests[1].progress.content);
        Assert.Equal(4, QuestController.instance.activeQuests[2].progress.content);

        // The merged save is uploaded, counted as the next save.
        Dictionary<string, object> cloud = CloudSave.Download();
        Assert.Equal(3L, At(cloud, "saveCount"));
        Assert.Equal(30L, At(cloud, "gameRecord"));
        Assert.Equal(17L, At(cloud, "chefProgression/chefProgression_1"));
        Assert.Equal(7L, At(cloud, "activeQuests/1/progress"));
        Assert.Equal(3, SaveCentral.saveCount.content);
    }
}

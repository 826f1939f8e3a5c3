using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Issue 8, jobs 4 (main-menu tabs) and 9 (store) through the host; then the rules they rest on:
// the store's daily offers, the upgrade and store badges.
public class StoreJobsTests
{
    // Job 4: the skins tab turns to the page of the new skin 20 (page 2); leaving it for another
    // tab clears that page's marks only (skin 30 is on page 3).
    [Fact]
    public void Job4_TabsClearTheNewMarksOfTheSkinsPageLeft()
    {
        string data = Host.ReturningPlayer(new Dictionary<string, object> { { "skinsUnlocked_20", 1 }, { "newSkinsUnlocked_20", 1 }, { "skinsUnlocked_30", 1 }, { "newSkinsUnlocked_30", 1 } });

        string output = Host.RunIn(data, "GameControl.Skins", "GameControl.Upgrades", "GameControl.Quests", "GameControl.Achievements", "GameControl.Chefs", "quit");

        Assert.DoesNotContain("error:", output);
        Assert.Equal(0, Host.Saved(data, "newSkinsUnlocked_20"));
        Assert.Equal(1, Host.Saved(data, "newSkinsUnlocked_30"));
    }

    // Job 9: a new day rerolls pack B away from yesterday's (75 coins); no ad is ready for PackA
    // or packcoins; PackB pays its coins; SkinButton offers the day's skin; Close shows the menu's coins.
    [Fact]
    public void Job9_StoreDailyOffersPacksSkinAndClose()
    {
        string data = Host.ReturningPlayer(new Dictionary<string, object> { { "coins", 10 }, { "lastSessionDay", "20000" }, { "packBselected", 1 } });

        string output = Host.RunIn(data, "GameControl.Store", "StoreController.PackA", "wait 1", "StoreController.packcoins", "wait 1",
            "StoreController.PackB", "wait 2", "StoreController.SkinButton", "StoreController.Close", "quit");

        int pack = Host.Saved(data, "packBselected");
        int qty = new[] { 50, 75, 100 }[pack];
        Assert.NotEqual(1, pack);
        Assert.Equal(Host.Today() / 86400, Host.Saved(data, "lastSessionDay"));
        Assert.Contains("StoreController/freePackBCoins: " + qty + " coins", Host.Only(output, "GameControl.Store"));
        Assert.Contains("StoreController/noAdtext: on", Host.Only(output, "StoreController.PackA"));
        Assert.Contains("StoreController/noAdtext: on", Host.Only(output, "StoreController.packcoins"));
        Assert.Contains("StoreController/coinsController/coinsText: " + (10 + qty), Host.Only(output, "wait 2"));
        Assert.Contains("SkinsPopupController/popup/priceText: 20", Host.Only(output, "StoreController.SkinButton"));
        Assert.Contains("StoreController: off", Host.Only(output, "StoreController.Close"));
        Assert.Contains("GameControl/coinsController/coinsText: " + (10 + qty), Host.Only(output, "StoreController.Close"));
        Assert.Equal(10 + qty, Host.Saved(data, "coins"));
        Assert.Equal(0, Host.Saved(data, "hardCoins"));
    }

    // The same day keeps the offers; the day's skin already owned is not offered for sale.
    [Fact]
    public void SameDayKeepsTheOffersAndAnOwnedSkinIsNotSold()
    {
        string data = Host.ReturningPlayer(new Dictionary<string, object> { { "lastSessionDay", (Host.Today() / 86400).ToString() }, { "packBselected", 2 }, { "storeSkin", 5 }, { "skinsUnlocked_5", 1 }, { "hardCoins", 30 } });

        string output = Host.RunIn(data, "GameControl.Store", "StoreController.SkinButton", "quit");

        Assert.Contains("StoreController/freePackBCoins: 100 coins", output);
        Assert.DoesNotContain("StoreController/skinPrice", output);
        Assert.DoesNotContain("popupCanvas", Host.Only(output, "StoreController.SkinButton"));
        Assert.Equal(2, Host.Saved(data, "packBselected"));
        Assert.Equal(5, Host.Saved(data, "storeSkin"));
        Assert.Equal(30, Host.Saved(data, "hardCoins"));
    }
}

// The upgrade and store badges of GameControl.RefreshNotified, on the game's statics with only
// what it reads.
[Collection("Game statics")]
public class UpgradeStoreBadgesTests
{
    static Image[] Images(int _n)
    {
        return Enumerable.Range(0, _n).Select(i => new GameObject("badge" + i).AddComponent<Image>()).ToArray();
    }

    static GameControl Menu()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", Host.NewDataFolder());
        PlayerPrefs.DeleteAll();
        GameControl menu = new GameObject("GameControl").AddComponent<GameControl>();
        menu.menuNotifications = Images(5);
        menu.menuButtonsBackground = Images(5);
        menu.menuButtonsIcons = Images(5);
        menu.storeNotification = Images(1)[0];
        GameControl.instance = menu;
        GameControl.upgradeNotified = false;
        GeneralStats.newSkinsUnlocked = new PrefBoolArray("newSkinsUnlocked", Pref.MergeType.Greater, false, 59);
        GeneralStats.actualScenario = new PrefInt("actualScenaario", Pref.MergeType.Lower);
        GeneralStats.chefs = Enumerable.Range(0, 4).Select(i => new Chef(new PrefInt("p" + i, Pref.MergeType.Greater), null, i, new PrefInt("s" + i, Pref.MergeType.Greater))).ToArray();
        GeneralStats.chestClaimed = new PrefBool("chestClaimed", Pref.MergeType.Greater, false);
        GeneralStats.packBAvailable = new PrefBool("packBAvailable", Pref.MergeType.Greater, false);
        GeneralStats.coins = new PrefInt("coins", Pref.MergeType.Greater);
        GeneralStats.timeUpgradeLvl = new PrefInt("timeUpgradeLvl", Pref.MergeType.Greater);
        GeneralStats.tipsUpgradeLvl = new PrefInt("tipsUpgradeLvl", Pref.MergeType.Greater);
        GeneralStats.gemsUpgradeLvl = new PrefInt("gemsUpgradeLvl", Pref.MergeType.Greater);
        QuestController.instance = new GameObject("QuestController").AddComponent<QuestController>();
        for (int i = 0; i < 3; i++)
        {
            QuestController.instance.activeQuests[i] = new QuestController.QuestInstance
            {
                qty = 10,
                progress = new PrefInt("progress" + i, Pref.MergeType.Greater),
                claimed = new PrefBool("claimed" + i, Pref.MergeType.Greater, false),
            };
        }
        foreach (QuestController.Achievement a in QuestController.achievements)
        {
            a.progression = new PrefInt("progress" + a.id, Pref.MergeType.Greater);
            a.claimedStatus = new PrefInt("claimedStatus" + a.id, Pref.MergeType.Greater);
        }
        return menu;
    }

    static bool UpgradeBadge(GameControl _menu, int _panel)
    {
        GameControl.activePanel = _panel;
        _menu.RefreshNotified();
        return _menu.menuNotifications[3].enabled;
    }

    // The upgrade badge shows while a next level is affordable (time 500 at level 0); a maxed row
    // has no next price; once the upgrades panel has been open it shows no more.
    [Fact]
    public void UpgradeBadgeUntilThePanelIsSeenAndStoreBadgeForPackB()
    {
        GameControl menu = Menu();
        GeneralStats.coins.SetValue(499);
        Assert.False(UpgradeBadge(menu, 0));
        GeneralStats.coins.SetValue(500);
        Assert.True(UpgradeBadge(menu, 0));

        GeneralStats.timeUpgradeLvl.SetValue(GeneralStats.timeUpgradesPrice.Length - 1);
        Assert.False(UpgradeBadge(menu, 0));
        GeneralStats.timeUpgradeLvl.SetValue(0);

        Assert.False(UpgradeBadge(menu, 1));
        Assert.False(UpgradeBadge(menu, 0));

        // The store badge follows pack B's daily availability.
        Assert.False(menu.storeNotification.enabled);
        GeneralStats.packBAvailable.SetValue(true);
        menu.RefreshNotified();
        Assert.True(menu.storeNotification.enabled);
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Issue 8, jobs 5 (daily quests), 6 (achievements), 8 (skins), 13 (monthly event), through the host;
// then the rules they rest on: the quest window's reset and reroll price, the menu's badges.
public class QuestJobsTests
{
    // A returning player in this quest window (burgers 15, blue shakes 10, 3 shifts), the event seen today.
    static string Player(params (string key, object value)[] _more)
    {
        Dictionary<string, object> seed = new Dictionary<string, object>
        {
            { "activeQuests0index", 0 }, { "activeQuests0readyToChange", 0 },
            { "activeQuests1index", 0 }, { "activeQuests1readyToChange", 0 }, { "activeQuests1extraInfo", 2 },
            { "activeQuests2index", 2 }, { "activeQuests2readyToChange", 0 },
        };
        foreach ((string key, object value) in _more)
            seed[key] = value;
        return Host.ReturningPlayer(seed);
    }

    // ---- the jobs ----

    [Fact]
    public void Job5_DailyQuestsClaimedThenChestThenFreeReroll()
    {
        string data = Player(("activeQuests0progress", 15), ("activeQuests1progress", 10), ("activeQuests2progress", 3));

        string output = Host.RunIn(data, "GameControl.Quests",
            "QuestController.MissionButton 0", "CoinsPopup.Close",
            "QuestController.MissionButton 1", "CoinsPopup.Close",
            "QuestController.MissionButton 2", "QuestController.ClaimChest", "wait 4", "NewSkinPopupController.Close",
            "QuestController.VideoResestQuestsButton", "QuestController.HardCoinsResetQuestsButton", "quit");

        Assert.DoesNotContain("error:", output);
        Assert.Contains("CoinsPopup/qtyText: +100", Host.Only(output, "QuestController.MissionButton 2"));
        Assert.Contains("QuestController/claimButton: on", Host.Only(output, "QuestController.MissionButton 2"));
        Assert.Contains("QuestController/resetPanel: on", Host.Only(output, "wait 4"));
        Assert.Contains("popupTitle: New outfit!", Host.Only(output, "wait 4"));
        Assert.Contains("NewSkinPopupController/popup/coinsController/coinsText: 225", Host.Only(output, "wait 4"));
        // No ad is ready: the video reroll does nothing and is not offered.
        Assert.DoesNotContain("missionPanels", Host.Only(output, "QuestController.VideoResestQuestsButton"));
        Assert.Contains("QuestController/questsPanel: on", Host.Only(output, "QuestController.HardCoinsResetQuestsButton"));
        Assert.Equal(225, Host.Saved(data, "coins"));
        Assert.Equal(1, Host.Saved(data, "claimedChests"));
        Assert.Equal(1, Enumerable.Range(0, 59).Count(i => Host.Saved(data, "skinsUnlocked_" + i) == 1));
        Assert.Equal(1, Host.Saved(data, "timesQuestsRestarted"));
        Assert.Equal(0, Host.Saved(data, "hardCoins"));
        Assert.All(new[] { 0, 1, 2 }, i => Assert.Equal(0, Host.Saved(data, "activeQuests" + i + "claimed") + Host.Saved(data, "activeQuests" + i + "progress")));
    }

    [Fact]
    public void Job6_AchievementPanelClaimsItsTierForGems()
    {
        // Burgers 60 (tier 1 of 50 ready), orders 1000 (tier 1 claimed, tier 2 of 1000 ready); the ready ones sort first.
        string data = Player(("achievementsachievement_1progress", 60),
            ("achievementsachievement_28progress", 1000), ("achievementsachievement_28claimedStatus", 1));

        string output = Host.RunIn(data, "GameControl.Achievements", "AchievementPanel[0].Button",
            "AchievementPanel[0].Button", "AchievementPanel[1].Button", "wait 2", "quit");

        Assert.Contains("achievementPanels[0]/progressionText: 60/500", Host.After(output, "GameControl.Achievements"));
        Assert.DoesNotContain("progressionText", Host.Only(output, "AchievementPanel[0].Button"));
        Assert.Contains("coinsController/hardCoinsText: 4", Host.Only(output, "wait 2"));
        Assert.Equal(4, Host.Saved(data, "hardCoins"));
        Assert.Equal(1, Host.Saved(data, "achievementsachievement_1claimedStatus"));
        Assert.Equal(2, Host.Saved(data, "achievementsachievement_28claimedStatus"));
    }

    [Fact]
    public void Job8_SkinsEquipRemoveAndBuyTheNextLocked()
    {
        // Skin 1 and 9 owned; panel 0 shows skin 0, panel 10 (page 1, slot 2) skin 9, page 5's
        // slot 1 skin 40, which has no price.
        string data = Player(("hardCoins", 60), ("skinsUnlocked_1", 1), ("skinsUnlocked_9", 1), ("newSkinsUnlocked_9", 1));

        string output = Host.RunIn(data, "GameControl.Skins", "SkinPanel[10].Button", "SkinsController.RemoveSkin",
            "SkinPanel[0].Button", "SkinsPopupController.Next", "SkinsPopupController.Next", "SkinsPopupController.Prev",
            "SkinsPopupController.Button", "quit");

        Assert.Contains("GameControl/popupCanvas: on", Host.Only(output, "SkinPanel[0].Button"));
        Assert.Contains("SkinsPopupController/popup/priceText: 50", Host.Only(output, "SkinPanel[0].Button"));
        Assert.DoesNotContain("menuPages[5]/panels[1]/price:", output);
        Assert.Contains("GameControl/popupCanvas: off", Host.Only(output, "SkinsPopupController.Button"));
        Assert.Equal(0, Host.Saved(data, "newSkinsUnlocked_9"));
        // Next skips the owned skin 1 to 2, then 3; Prev goes back to 2, which the button buys and puts on.
        Assert.Equal(1, Host.Saved(data, "skinsUnlocked_2"));
        Assert.Equal(0, Host.Saved(data, "skinsUnlocked_0") + Host.Saved(data, "skinsUnlocked_3"));
        Assert.Equal(2, Host.Saved(data, "skinsEquipped_0"));
        Assert.Equal(10, Host.Saved(data, "hardCoins"));
    }

    [Fact]
    public void Job13_MonthlyEventCollectThenCollectAll()
    {
        // First visit today: the event opens at the start; Collect pays day 1.
        string data = Player(("lastSessionDaySpecialEvent", "0"));
        string output = Host.RunIn(data, "SpecialEventController.Collect", "CoinsPopup.Close", "quit");
        Assert.Contains("SpecialEventController/panels[0]/bottomText: 100", output);
        Assert.Contains("SpecialEventController: off", Host.Only(output, "SpecialEventController.Collect"));
        Assert.Equal(100, Host.Saved(data, "coins"));
        Assert.Equal(1, Host.Saved(data, "specialEventProgression"));

        // The next day: collect all pays the four prizes one popup after another, then the month's hat.
        Host.Seed(data, new Dictionary<string, object> { { "lastSessionDaySpecialEvent", "0" } });
        output = Host.RunIn(data, "SpecialEventController.SecondPanel", "SpecialEventController.CollectAll",
            "CoinsPopup.Close", "CoinsPopup.Close", "CoinsPopup.Close", "CoinsPopup.Close", "quit");
        Assert.Contains("CoinsPopup/qtyText: +500", Host.After(output, "SpecialEventController.CollectAll"));
        Assert.Contains("popupTitle: New outfit!", Host.Only(output, "CoinsPopup.Close"));
        Assert.Equal(950, Host.Saved(data, "coins"));
        Assert.Equal(3, Host.Saved(data, "hardCoins"));
        Assert.Equal(1, Host.Saved(data, "skinsUnlocked_" + SpecialEventController.monthToSkinId[DateTime.Today.Month - 1]));
        Assert.Equal(4, Host.Saved(data, "specialEventProgression"));
    }

    // ---- the quest window ----

    // A new 12-hour window, or a stored one more than 12 hours ahead (the clock went back), renews
    // the quests, re-arms the chest and the reroll; within the window they stay.
    [Theory]
    [InlineData(12)]
    [InlineData(-36)]
    public void QuestWindowResetRenewsQuestsAndReroll(int _hoursBack)
    {
        Host.ClearOfWindowEdge(90);
        string data = Player(("startTime", Host.Window(_hoursBack).ToString()),
            ("activeQuests0progress", 15), ("activeQuests0claimed", 1), ("chestClaimed", 1),
            ("questsRestartCycle", 2), ("questsVideoRestartAvailable", 0));

        Host.RunIn(data, "wait 1", "quit");

        Assert.Equal(Host.Window(), Host.Saved(data, "startTime"));
        Assert.Equal(0, Host.Saved(data, "activeQuests0claimed") + Host.Saved(data, "activeQuests0progress"));
        Assert.Equal(0, Host.Saved(data, "chestClaimed"));
        Assert.Equal(0, Host.Saved(data, "questsRestartCycle"));
        Assert.Equal(1, Host.Saved(data, "questsVideoRestartAvailable"));
    }

    // After the first free reroll each costs (cycle + 1) x 10 gems, raises the cycle and spends the
    // video reroll; short of gems the store opens and nothing changes.
    [Fact]
    public void PaidRerollPriceGrowsThenStoreOpens()
    {
        (string, object)[] allClaimed = { ("chestClaimed", 1), ("activeQuests0claimed", 1), ("activeQuests1claimed", 1), ("activeQuests2claimed", 1) };
        string data = Player(allClaimed.Append(("timesQuestsRestarted", 1)).Append(("questsRestartCycle", 1)).Append(("hardCoins", 35)).ToArray());

        string output = Host.RunIn(data, "QuestController.HardCoinsResetQuestsButton", "quit");
        Assert.Contains("QuestController/resetQuestsPrice: 20", output);
        Assert.Equal(15, Host.Saved(data, "hardCoins"));
        Assert.Equal(2, Host.Saved(data, "questsRestartCycle"));
        Assert.Equal(0, Host.Saved(data, "questsVideoRestartAvailable"));

        // All claimed again in the same window: 30 gems now, 15 held.
        Host.Seed(data, allClaimed.ToDictionary(v => v.Item1, v => v.Item2));
        output = Host.RunIn(data, "QuestController.HardCoinsResetQuestsButton", "quit");
        Assert.Contains("QuestController/resetQuestsPrice: 30", output);
        Assert.Contains("StoreController: on", Host.Only(output, "QuestController.HardCoinsResetQuestsButton"));
        Assert.Equal(15, Host.Saved(data, "hardCoins"));
        Assert.Equal(2, Host.Saved(data, "timesQuestsRestarted"));
    }

    // A round's end adds to the open quests; a claimed one keeps its state.
    [Fact]
    public void RoundEndProgressesOpenQuestsOnly()
    {
        string data = Player(("activeQuests0progress", 15), ("activeQuests0claimed", 1), ("activeQuests2progress", 1));

        string output = Host.RunIn(data, "GameControl.PlayButton", "wait 50", "quit");

        Assert.Contains("QuestController/missionPanels[2]/progressionText: 2 / 3", Host.After(output, "wait 50"));
        Assert.Equal(2, Host.Saved(data, "activeQuests2progress"));
        Assert.Equal(15, Host.Saved(data, "activeQuests0progress"));
        Assert.Equal(1, Host.Saved(data, "activeQuests0claimed"));
    }
}

// The menu's badges (GameControl.RefreshNotified), on the game's statics with only what it reads.
// The upgrades panel counts as seen (no upgrade badge) but in the upgrade badge's own test.
[Collection("Game statics")]
public class MenuBadgesTests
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
        GameControl.upgradeNotified = true;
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

    static bool[] Badges(GameControl _menu, int _panel)
    {
        GameControl.activePanel = _panel;
        _menu.RefreshNotified();
        return _menu.menuNotifications.Select(b => b.enabled).ToArray();
    }

    // Badges: 0 skins, 2 quests, 4 achievements; panels -2 skins, 0 quests, 2 achievements.
    [Fact]
    public void BadgeShowsWhatIsReadyUnlessItsPanelIsOpen()
    {
        GameControl menu = Menu();
        Assert.Equal(new[] { false, false, false, false, false }, Badges(menu, 1));

        GeneralStats.newSkinsUnlocked.prefs[7].SetValue(true);
        QuestController.instance.activeQuests[1].progress.SetValue(10);
        QuestController.achievements[0].progression.SetValue(QuestController.achievements[0].qty[0]);
        Assert.Equal(new[] { true, false, true, false, true }, Badges(menu, 1));
        Assert.Equal(new[] { false, false, true, false, true }, Badges(menu, -2));
        Assert.Equal(new[] { true, false, false, false, true }, Badges(menu, 0));
        Assert.Equal(new[] { true, false, true, false, false }, Badges(menu, 2));

        // A fully claimed achievement has nothing to show.
        QuestController.achievements[0].claimedStatus.SetValue(3);
        Assert.False(Badges(menu, 1)[4]);
    }

    // The quests badge: a finished quest not claimed; once all are claimed, the chest until it is claimed.
    [Fact]
    public void QuestsBadgeGoesFromQuestsToChest()
    {
        GameControl menu = Menu();
        QuestController.instance.activeQuests[0].progress.SetValue(10);
        QuestController.instance.activeQuests[0].claimed.SetValue(true);
        QuestController.instance.activeQuests[1].progress.SetValue(9);
        Assert.False(Badges(menu, 1)[2]);

        QuestController.instance.activeQuests[1].claimed.SetValue(true);
        QuestController.instance.activeQuests[2].claimed.SetValue(true);
        Assert.True(Badges(menu, 1)[2]);

        GeneralStats.chestClaimed.SetValue(true);
        Assert.False(Badges(menu, 1)[2]);
    }

    // The upgrade badge shows while a next level is affordable (time 500 at level 0); a maxed row
    // has no next price; once the upgrades panel has been open it shows no more.
    [Fact]
    public void UpgradeBadgeUntilThePanelIsSeenAndStoreBadgeForPackB()
    {
        GameControl menu = Menu();
        GameControl.upgradeNotified = false;
        GeneralStats.coins.SetValue(499);
        Assert.False(Badges(menu, 0)[3]);
        GeneralStats.coins.SetValue(500);
        Assert.True(Badges(menu, 0)[3]);

        GeneralStats.timeUpgradeLvl.SetValue(GeneralStats.timeUpgradesPrice.Length - 1);
        Assert.False(Badges(menu, 0)[3]);
        GeneralStats.timeUpgradeLvl.SetValue(0);

        Assert.False(Badges(menu, 1)[3]);
        Assert.False(Badges(menu, 0)[3]);

        // The store badge follows pack B's daily availability.
        Assert.False(menu.storeNotification.enabled);
        GeneralStats.packBAvailable.SetValue(true);
        menu.RefreshNotified();
        Assert.True(menu.storeNotification.enabled);
    }
}

using System.Collections.Generic;
using Xunit;

// Issue 8, jobs 4 (main-menu tabs) and 9 (store) through the host; then the rule the store rests
// on: its daily offers (the upgrade and store badges are in MenuBadgesTests).
public class StoreJobsTests
{
    // Job 4: the skins tab turns to the page of the new skin 20 (page 2); leaving it for another
    // tab clears that page's marks only (skin 30 is on page 3). A quest's 50 coins make the first
    // upgrade (500) affordable, and its badge shows until the upgrades tab opens.
    [Fact]
    public void Job4_TabsClearTheNewMarksOfTheSkinsPageLeft()
    {
        string data = Host.ReturningPlayer(new Dictionary<string, object> { { "skinsUnlocked_20", 1 }, { "newSkinsUnlocked_20", 1 }, { "skinsUnlocked_30", 1 }, { "newSkinsUnlocked_30", 1 },
            { "coins", 450 }, { "activeQuests0index", 0 }, { "activeQuests0readyToChange", 0 }, { "activeQuests0progress", 15 } });

        string output = Host.RunIn(data, "GameControl.Skins", "GameControl.Quests", "QuestController.MissionButton 0", "GameControl.Upgrades", "GameControl.Achievements", "GameControl.Chefs", "quit");

        Assert.DoesNotContain("error:", output);
        Assert.Contains("GameControl/menuNotifications[3]: on", Host.Only(output, "QuestController.MissionButton 0"));
        Assert.Contains("GameControl/menuNotifications[3]: off", Host.Only(output, "GameControl.Upgrades"));
        Assert.Equal(0, Host.Saved(data, "newSkinsUnlocked_20"));
        Assert.Equal(1, Host.Saved(data, "newSkinsUnlocked_30"));
    }

    // Job 9: a new day rerolls pack B away from yesterday's (75 coins); no ad is ready for PackA
    // or packcoins; PackB pays its coins; SkinButton offers the day's skin, bought for 20 gems; the
    // menu's counter, back when the new-outfit popup closes, shows the saved coins and gems.
    [Fact]
    public void Job9_StoreDailyOffersPacksSkinAndClose()
    {
        string data = Host.ReturningPlayer(new Dictionary<string, object> { { "coins", 10 }, { "hardCoins", 25 }, { "lastSessionDay", "20000" }, { "packBselected", 1 } });

        string output = Host.RunIn(data, "GameControl.Store", "StoreController.PackA", "wait 1", "StoreController.packcoins", "wait 1",
            "StoreController.PackB", "wait 2", "StoreController.SkinButton",
            "SkinsPopupController.Button", "key Escape", "StoreController.Close", "quit");

        int pack = Host.Saved(data, "packBselected");
        int qty = new[] { 50, 75, 100 }[pack];
        Assert.NotEqual(1, pack);
        Assert.Equal(Host.Today() / 86400, Host.Saved(data, "lastSessionDay"));
        Assert.Contains("StoreController/freePackBCoins: " + qty + " coins", Host.Only(output, "GameControl.Store"));
        Assert.Contains("StoreController/noAdtext: on", Host.Only(output, "StoreController.PackA"));
        Assert.Contains("StoreController/noAdtext: off", Host.Each(output, "wait 1")[0]);
        Assert.Contains("StoreController/noAdtext: on", Host.Only(output, "StoreController.packcoins"));
        Assert.Contains("StoreController/coinsController/coinsText: " + (10 + qty), Host.Only(output, "wait 2"));
        Assert.Contains("SkinsPopupController/popup/priceText: 20", Host.Only(output, "StoreController.SkinButton"));
        Assert.Contains("StoreController: off", Host.Only(output, "StoreController.Close"));
        Assert.Contains("GameControl/coinsController/coinsText: " + (10 + qty), Host.Only(output, "key Escape"));
        Assert.Contains("GameControl/coinsController/hardCoinsText: 5", Host.Only(output, "key Escape"));
        Assert.Equal(10 + qty, Host.Saved(data, "coins"));
        Assert.Equal(5, Host.Saved(data, "hardCoins"));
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

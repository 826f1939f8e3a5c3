using System.Collections.Generic;
using Xunit;

// Issue 5, the menu parts through the host: buying an upgrade, the share gem (only for the
// restaurant just unlocked, once a day); then the rule the upgrade rests on (the last level).
public class MenuPartsTests
{
    // 600 coins: the gem chance (2500) is out of reach and nothing changes; the time (500) is bought.
    [Fact]
    public void UpgradeIsBoughtWithEnoughCoinsOnly()
    {
        string data = Host.ReturningPlayer(new Dictionary<string, object> { { "coins", 600 } });

        string output = Host.RunIn(data, "GameControl.Upgrades", "UpgradesPanelController.Button 2", "UpgradesPanelController.Button 0", "quit");

        Assert.Contains("GameControl/coinsController/coinsText: 600", output);
        Assert.DoesNotContain("panels[2]", Host.Only(output, "UpgradesPanelController.Button 2"));
        string bought = Host.Only(output, "UpgradesPanelController.Button 0");
        Assert.Contains("GameControl/coinsController/coinsText: 100", bought);
        Assert.Contains("UpgradesPanelController/panels[0]/lvl: 2", bought);
        Assert.Contains("UpgradesPanelController/panels[0]/price: 1000", bought);
        Assert.Equal(100, Host.Saved(data, "coins"));
        Assert.Equal(1, Host.Saved(data, "timeUpgradeLvl"));
        Assert.Equal(0, Host.Saved(data, "gemsUpgradeLvl"));
    }

    // The coins that just cover the last level buy it; then the row has no price and no next level.
    [Fact]
    public void LastLevelIsBoughtAtItsPriceThenNothingMore()
    {
        string data = Host.ReturningPlayer(new Dictionary<string, object> { { "coins", 20000 }, { "timeUpgradeLvl", 14 } });

        string output = Host.RunIn(data, "UpgradesPanelController.Button 0", "UpgradesPanelController.Button 0", "quit");

        Assert.Contains("UpgradesPanelController/panels[0]/lvl: 16", output);
        Assert.Contains("UpgradesPanelController/panels[0]/actualUpgradeInfo: +30s", output);
        Assert.DoesNotContain("panels[0]", Host.Only(output, "UpgradesPanelController.Button 0"));
        Assert.Equal(0, Host.Saved(data, "coins"));
        Assert.Equal(15, Host.Saved(data, "timeUpgradeLvl"));
    }

    // The restaurant just bought with gems (15) is shared twice: the sheet runs both times, one gem
    // is paid. The next one bought (25) on the same day pays none: today's gem is claimed.
    [Fact]
    public void ShareOfTheNewRestaurantPaysOneGemOnceADay()
    {
        string data = Host.ReturningPlayer(new Dictionary<string, object> { { "hardCoins", 100 }, { "actualScenaario", 1 } });

        string output = Host.RunIn(data, "GameControl.PlayButton", "GameControl.Share", "wait 2", "GameControl.Share", "wait 2",
            "drag MainMenuController -300 0", "wait 1", "GameControl.PlayButton", "GameControl.Share", "wait 2", "quit");

        Assert.Contains("[Share] Veggie", Host.Each(output, "GameControl.Share")[0]);
        Assert.Contains("GameControl/coinsController/hardCoinsText: 86", output);
        Assert.Contains("[Share] Japanese", Host.After(output, "GameControl.Share"));
        Assert.Equal(61, Host.Saved(data, "hardCoins"));
        Assert.Equal(1, Host.Saved(data, "unlockedCharacters_2"));
        Assert.Equal(1, Host.Saved(data, "dailyShareGemClaimed"));
    }
}

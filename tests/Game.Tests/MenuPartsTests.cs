using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Xunit;

// Issue 5, the menu parts through the host: buying an upgrade, the share gem; then the rules they
// rest on (the last level, the gem only for the restaurant just unlocked and once a day).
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

    // The restaurant just bought with gems is shared twice: the sheet runs both times, one gem is paid.
    [Fact]
    public void ShareOfTheNewRestaurantPaysOneGemOnce()
    {
        string data = Host.ReturningPlayer(new Dictionary<string, object> { { "hardCoins", 100 }, { "actualScenaario", 1 } });

        string output = Host.RunIn(data, "GameControl.PlayButton", "GameControl.Share", "wait 2", "GameControl.Share", "wait 2", "quit");

        Assert.Contains("[Share] Veggie", Host.Only(output, "GameControl.Share"));
        Assert.Contains("GameControl/coinsController/hardCoinsText: 86", output);
        Assert.Equal(86, Host.Saved(data, "hardCoins"));
        Assert.Equal(1, Host.Saved(data, "dailyShareGemClaimed"));
    }

    // No gem for sharing a restaurant owned before, nor for a new one once today's gem is claimed.
    [Theory]
    [InlineData(0, 0)]
    [InlineData(1, 1)]
    public void ShareGemOnlyForTheNewRestaurantAndOnceADay(int _scenario, int _claimed)
    {
        string data = Host.ReturningPlayer(new Dictionary<string, object> { { "hardCoins", 100 }, { "actualScenaario", _scenario }, { "dailyShareGemClaimed", _claimed } });

        string output = Host.RunIn(data, _scenario == 1 ? "GameControl.PlayButton" : "wait 0", "GameControl.Share", "wait 2", "quit");

        Assert.Contains("[Share]", output);
        Assert.Equal(_scenario == 1 ? 85 : 100, Host.Saved(data, "hardCoins"));
        Assert.Equal(_claimed, Host.Saved(data, "dailyShareGemClaimed"));
    }
}

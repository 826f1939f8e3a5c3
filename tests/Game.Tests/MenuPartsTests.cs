using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Xunit;

// Issue 5, the menu parts through the host: buying an upgrade, the share gem; then the rules they
// rest on (the last level, the gem only for the restaurant just unlocked and once a day).
public class MenuPartsTests
{
    // Start of this 12-hour quest window and of today, as QuestController counts them.
    static long Window()
    {
        DateTime now = DateTime.Now;
        return (long)(now.Date.AddHours(now.Hour >= 12 ? 12 : 0) - new DateTime(1970, 1, 1)).TotalSeconds;
    }

    static long Today()
    {
        return (long)(DateTime.Now.Date - new DateTime(1970, 1, 1)).TotalSeconds;
    }

    // A returning player in this quest window who has seen today's monthly event.
    static string Player(Dictionary<string, object> _more)
    {
        Dictionary<string, object> seed = new Dictionary<string, object>
        {
            { "ordersCompleted", 1 }, { "lastSessionDaySpecialEvent", (Today() / 86400).ToString() },
            { "startTime", Window().ToString() }, { "start24HTime", Today().ToString() },
        };
        foreach (KeyValuePair<string, object> value in _more)
            seed[value.Key] = value.Value;
        string data = Host.NewDataFolder();
        Host.Seed(data, seed);
        return data;
    }

    static int Saved(string _data, string _key)
    {
        using (JsonDocument prefs = JsonDocument.Parse(File.ReadAllText(Path.Combine(_data, "prefs.json"))))
        {
            JsonElement v;
            if (!prefs.RootElement.TryGetProperty(_key, out v))
                return 0;
            return v.ValueKind == JsonValueKind.String ? int.Parse(v.GetString()) : v.GetInt32();
        }
    }

    // What the host printed for one command only (up to the next echo).
    static string Only(string _output, string _command)
    {
        string after = Host.After(_output, _command);
        int next = after.IndexOf("\n> ");
        return next < 0 ? after : after.Substring(0, next);
    }

    // 600 coins: the gem chance (2500) is out of reach and nothing changes; the time (500) is bought.
    [Fact]
    public void UpgradeIsBoughtWithEnoughCoinsOnly()
    {
        string data = Player(new Dictionary<string, object> { { "coins", 600 } });

        string output = Host.RunIn(data, "GameControl.Upgrades", "UpgradesPanelController.Button 2", "UpgradesPanelController.Button 0", "quit");

        Assert.Contains("GameControl/coinsController/coinsText: 600", output);
        Assert.DoesNotContain("panels[2]", Only(output, "UpgradesPanelController.Button 2"));
        string bought = Only(output, "UpgradesPanelController.Button 0");
        Assert.Contains("GameControl/coinsController/coinsText: 100", bought);
        Assert.Contains("UpgradesPanelController/panels[0]/lvl: 2", bought);
        Assert.Contains("UpgradesPanelController/panels[0]/price: 1000", bought);
        Assert.Equal(100, Saved(data, "coins"));
        Assert.Equal(1, Saved(data, "timeUpgradeLvl"));
        Assert.Equal(0, Saved(data, "gemsUpgradeLvl"));
    }

    // The coins that just cover the last level buy it; then the row has no price and no next level.
    [Fact]
    public void LastLevelIsBoughtAtItsPriceThenNothingMore()
    {
        string data = Player(new Dictionary<string, object> { { "coins", 20000 }, { "timeUpgradeLvl", 14 } });

        string output = Host.RunIn(data, "UpgradesPanelController.Button 0", "UpgradesPanelController.Button 0", "quit");

        Assert.Contains("UpgradesPanelController/panels[0]/lvl: 16", output);
        Assert.Contains("UpgradesPanelController/panels[0]/actualUpgradeInfo: +30s", output);
        Assert.DoesNotContain("panels[0]", Only(output, "UpgradesPanelController.Button 0"));
        Assert.Equal(0, Saved(data, "coins"));
        Assert.Equal(15, Saved(data, "timeUpgradeLvl"));
    }

    // The restaurant just bought with gems is shared twice: the sheet runs both times, one gem is paid.
    [Fact]
    public void ShareOfTheNewRestaurantPaysOneGemOnce()
    {
        string data = Player(new Dictionary<string, object> { { "hardCoins", 100 }, { "actualScenaario", 1 } });

        string output = Host.RunIn(data, "GameControl.PlayButton", "GameControl.Share", "wait 2", "GameControl.Share", "wait 2", "quit");

        Assert.Contains("[Share] Veggie", Only(output, "GameControl.Share"));
        Assert.Contains("GameControl/coinsController/hardCoinsText: 86", output);
        Assert.Equal(86, Saved(data, "hardCoins"));
        Assert.Equal(1, Saved(data, "dailyShareGemClaimed"));
    }

    // No gem for sharing a restaurant owned before, nor for a new one once today's gem is claimed.
    [Theory]
    [InlineData(0, 0)]
    [InlineData(1, 1)]
    public void ShareGemOnlyForTheNewRestaurantAndOnceADay(int _scenario, int _claimed)
    {
        string data = Player(new Dictionary<string, object> { { "hardCoins", 100 }, { "actualScenaario", _scenario }, { "dailyShareGemClaimed", _claimed } });

        string output = Host.RunIn(data, _scenario == 1 ? "GameControl.PlayButton" : "wait 0", "GameControl.Share", "wait 2", "quit");

        Assert.Contains("[Share]", output);
        Assert.Equal(_scenario == 1 ? 85 : 100, Saved(data, "hardCoins"));
        Assert.Equal(_claimed, Saved(data, "dailyShareGemClaimed"));
    }
}

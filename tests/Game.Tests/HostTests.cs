using System.Collections.Generic;
using Xunit;

// Issue 7: the host starts the game to its main menu and takes commands. A second start showing
// what the first saved is SaveTests.SetValueComesBackAfterRestart (and MenuJobsTests' restaurant).
public class HostTests
{
    // Also issue 8, job 1: the saved settings (Spanish), record, level and coins are read at the
    // start and shown; the intro ends before the first command, so play starts a round, after an
    // unknown command that the host reports and goes on from.
    [Fact]
    public void StartsToTheMenuAndGoesOnPastAnUnknownCommand()
    {
        string data = Host.NewDataFolder();
        Host.Seed(data, new Dictionary<string, object>
        {
            { "options_language", 1 }, { "totalRecord", 120 }, { "coins", 300 }, { "hardCoins", 7 }, { "zonesLevel_0", 3 },
        });

        string output = Host.RunIn(data, "make coffee", "GameControl.PlayButton", "quit");

        Assert.Contains("GameControl/record: Récord: 120", output);
        Assert.Contains("GameControl/lvl: 4", output);
        Assert.Contains("GameControl/coinsController/coinsText: 300", output);
        Assert.Contains("GameControl/coinsController/hardCoinsText: 7", output);
        Assert.Contains("QuestController/missionPanels[2]/description: ", output);
        Assert.Contains("error: make coffee: ", output);
        Assert.Contains("Cooking/game: on", Host.After(output, "GameControl.PlayButton"));
    }
}

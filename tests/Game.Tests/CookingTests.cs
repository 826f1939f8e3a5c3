using System.Collections.Concurrent;
using System.Diagnostics;
using System.Text;
using Xunit;

public class CookingTests
{
    // A round's orders are random, so the taps are chosen from what the host prints: the host runs
    // on its own process and the commands are written while its output is read.
    sealed class LiveHost
    {
        readonly Process m_host;
        readonly BlockingCollection<string> m_lines = new BlockingCollection<string>();
        readonly StringBuilder m_output = new StringBuilder();
        readonly Task<string> m_error;

        public LiveHost(string _data)
        {
            m_host = Host.Start(_data);
            m_error = m_host.StandardError.ReadToEndAsync();
            m_host.OutputDataReceived += (s, e) => { if (e.Data != null) m_lines.Add(e.Data); else m_lines.CompleteAdding(); };
            m_host.BeginOutputReadLine();
        }

        public void Send(string _command)
        {
            m_host.StandardInput.WriteLine(_command);
        }

        // Reads on to the next line that starts with _prefix and gives the rest of it.
        public string ReadTo(string _prefix)
        {
            string line;
            while (m_lines.TryTake(out line, 120000))
            {
                m_output.AppendLine(line);
                if (line.StartsWith(_prefix))
                    return line.Substring(_prefix.Length);
            }
            Assert.Fail("no " + _prefix + " in:\n" + m_output);
            return null;
        }

        // Taps the steps of the order shown (codes like "i0 i7 i1" or "s0 c0 t0 e1"); gives the
        // number of steps.
        public int Serve()
        {
            string[] steps = ReadTo("GameControl/sequenceIndicator: ").Split(' ');
            foreach (string step in steps)
                Send(Handlers[step[0]] + " " + step.Substring(1));
            return steps.Length;
        }

        public string Finish()
        {
            m_host.StandardInput.WriteLine("quit");
            m_host.StandardInput.Close();
            Host.WaitOrKill(m_host);
            foreach (string line in m_lines.GetConsumingEnumerable())
                m_output.AppendLine(line);
            Assert.True(m_host.ExitCode == 0, m_output + m_error.Result);
            return m_output.ToString();
        }
    }

    static readonly Dictionary<char, string> Handlers = new Dictionary<char, string> {
        { 'i', "Cooking.AddIngredient" }, { 'c', "Cooking.AddColor" }, { 's', "Cooking.AddSirup" },
        { 't', "Cooking.AddTopping" }, { 'e', "Cooking.AddExtra" },
    };

    static string Shown(string _output, string _path)
    {
        int at = _output.LastIndexOf(_path + ": ");
        Assert.True(at >= 0, "no " + _path + " in:\n" + _output);
        int end = _output.IndexOf('\n', at);
        return _output.Substring(at + _path.Length + 2, end - at - _path.Length - 2).Trim();
    }

    // One order served, then the round runs out: the receipt (Escape leaves it once its ticket
    // animation shows the continue button), the saved coins and records, the quests, the XP
    // screen (its double-XP video has no ad here and changes nothing).
    [Fact]
    public void PlayingARoundToItsEnd()
    {
        string data = Host.NewDataFolder();
        LiveHost host = new LiveHost(data);
        host.Send("GameControl.PlayButton");
        int steps = host.Serve();
        host.Send("wait 60");
        host.Send("key Escape");
        host.Send("wait 8");
        host.Send("ClienchefsGameOverController.Video");
        string output = host.Finish();

        string receipt = Host.Only(output, "wait 60");
        Assert.Equal(steps.ToString(), Shown(receipt, "GameOverUI/ordersServed"));
        Assert.Equal("0", Shown(receipt, "GameOverUI/ordersMissed"));
        int coins = int.Parse(Shown(receipt, "GameOverUI/coinsWonNormal")) + int.Parse(Shown(receipt, "GameOverUI/coinsWonOnFire"));
        Assert.True(coins > 0);
        Assert.Equal(coins, Host.Saved(data, "coins"));
        Assert.Equal(coins, Host.Saved(data, "record"));
        Assert.Equal(1, Host.Saved(data, "ordersCompleted"));
        // The hard daily quest (orders, tips or rounds played) moves with any served order.
        Assert.True(Host.Saved(data, "activeQuests2progress") > 0);

        Assert.Contains("ClienchefsGameOverController: on", Host.Only(output, "key Escape"));
        Assert.Equal("Level 1", Shown(Host.Only(output, "key Escape"), "ClienchefsGameOverController/levelBarText"));
        Assert.Equal(Host.Saved(data, "ordersCompleted"), Host.Saved(data, "zonesActualXP_0"));
    }

    // Pause stops the round's time and Back starts it again; Quit leaves to the menu (where Escape
    // opens the exit popup) with nothing paid, and the next round's time runs.
    [Fact]
    public void LeavingARound()
    {
        string data = Host.NewDataFolder();
        string output = Host.RunIn(data, "GameControl.PlayButton", "wait 2", "Pause.PauseButton", "wait 3", "Pause.Back",
            "wait 1", "Pause.PauseButton", "Pause.Quit", "key Escape", "GameControl.PlayButton", "wait 2", "quit");

        Assert.DoesNotContain("gameTimeText", Host.Only(output, "wait 3"));
        Assert.Contains("GameControl/gameTimeText:", Host.Only(output, "wait 1"));
        Assert.Contains("Cooking/game: off", Host.Only(output, "Pause.Quit"));
        Assert.Contains("exitPopup(Clone): on", Host.Only(output, "key Escape"));
        Assert.DoesNotContain("GameOverUI/", output);
        Assert.Equal(0, Host.Saved(data, "coins"));
        Assert.Contains("GameControl/gameTimeText:", Host.Only(output, "wait 2"));
    }

    // A wrong tap is a fail and places nothing; a served order pays 5 coins plus one a step, plus
    // the tips upgrade's percent; a client left alone leaves angry, unserved.
    [Fact]
    public void OrdersCompletionAndFails()
    {
        string data = Host.NewDataFolder();
        Host.Seed(data, new Dictionary<string, object> { { "tipsUpgradeLvl", 15 } }); // +100 %
        LiveHost host = new LiveHost(data);
        host.Send("GameControl.PlayButton");
        host.Send("Cooking.AddTopping 2"); // no order asks for it
        int steps = host.Serve();
        host.Send("wait 60");
        string receipt = Host.Only(host.Finish(), "wait 60");

        Assert.Equal("1", Shown(receipt, "GameOverUI/ordersMissed"));
        Assert.Equal(steps.ToString(), Shown(receipt, "GameOverUI/ordersServed"));
        Assert.Equal("+" + (5 + steps) * 2, Shown(receipt, "GameOverUI/coinsWonNormal"));
        Assert.Equal("1", Shown(receipt, "GameOverUI/matchTime"));            // happy clients
        Assert.NotEqual("0", Shown(receipt, "GameOverUI/recordTime"));        // angry clients
        Assert.Equal(1, Host.Saved(data, "ordersCompleted"));
    }

    // Each served client is one XP of the restaurant; a level gained unlocks the level's
    // ingredient, extra or shake, or pays its coins or gems when there is none or it is owned; past the
    // last level no more levels come.
    [Fact]
    public void ManageXPLevelsAndRewards()
    {
        string Round(string _data)
        {
            LiveHost host = new LiveHost(_data);
            host.Send("GameControl.PlayButton");
            host.Serve();
            host.Send("wait 60");
            host.Send("GameOverUI.Back");
            host.Send("wait 8");
            return Host.After(host.Finish(), "GameOverUI.Back");
        }

        // Level 1 unlocks the tomato.
        string data = Host.NewDataFolder();
        Host.Seed(data, new Dictionary<string, object> { { "zonesActualXP_0", 9 } });
        Assert.Contains("IngredientPopup/itemName: tomato", Round(data));
        Assert.Equal(1, Host.Saved(data, "zonesLevel_0"));
        Assert.Equal(0, Host.Saved(data, "zonesActualXP_0"));
        Assert.Equal(1, Host.Saved(data, "unlockedZoneIngredients_0_0"));

        // The tomato already owned: the level's 50 coins instead.
        data = Host.NewDataFolder();
        Host.Seed(data, new Dictionary<string, object> { { "zonesActualXP_0", 9 }, { "unlockedZoneIngredients_0_0", 1 } });
        Assert.Contains("CoinsPopup/qtyText: +50", Round(data));
        Assert.Equal(1, Host.Saved(data, "zonesLevel_0"));

        // Level 3 unlocks the orange shake (shake slot 1).
        data = Host.NewDataFolder();
        Host.Seed(data, new Dictionary<string, object> { { "zonesLevel_0", 2 }, { "zonesActualXP_0", 29 } });
        Assert.Contains("IngredientPopup/itemName: orange", Round(data));
        Assert.Equal(1, Host.Saved(data, "unlockedShakeState_1"));

        // Level 9 unlocks the nuggets (extra 0).
        data = Host.NewDataFolder();
        Host.Seed(data, new Dictionary<string, object> { { "zonesLevel_0", 8 }, { "zonesActualXP_0", 89 } });
        Assert.Contains("IngredientPopup/itemName: nuggets", Round(data));
        Assert.Equal(1, Host.Saved(data, "unlockedZoneIngredients_0_5"));

        // Level 11 pays 3 gems.
        data = Host.NewDataFolder();
        Host.Seed(data, new Dictionary<string, object> { { "zonesLevel_0", 10 }, { "zonesActualXP_0", 99 } });
        Assert.Contains("CoinsPopup/qtyText: +3", Round(data));
        Assert.Equal(3, Host.Saved(data, "hardCoins"));

        // The last level reached: the XP adds up, the level stays.
        data = Host.NewDataFolder();
        Host.Seed(data, new Dictionary<string, object> { { "zonesLevel_0", 25 }, { "zonesActualXP_0", 500 } });
        string output = Round(data);
        Assert.DoesNotContain("Popup", output);
        Assert.Equal(25, Host.Saved(data, "zonesLevel_0"));
        Assert.Equal(501, Host.Saved(data, "zonesActualXP_0"));
    }
}

using System.Diagnostics;
using System.Text.Json;
using Xunit;

// Runs the host (player/) as its own process on a saved-data folder, with commands on its input,
// and hands back what it printed.
public static class Host
{
    public static string NewDataFolder()
    {
        string path = Path.Combine(Path.GetTempPath(), "gametests_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        return path;
    }

    public static string Dll()
    {
        DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "player")))
            dir = dir.Parent;
        Assert.NotNull(dir);
        return Directory.GetFiles(Path.Combine(dir.FullName, "player", "bin"), "Player.dll", SearchOption.AllDirectories).First();
    }

    public static string Run(params string[] _commands)
    {
        return RunIn(NewDataFolder(), _commands);
    }

    public static string RunIn(string _dataPath, params string[] _commands)
    {
        return RunWith(null, _dataPath, _commands);
    }

    // On a machine whose UI language is _lang (LANG); null is English.
    public static string RunWith(string _lang, string _dataPath, params string[] _commands)
    {
        using (Process host = Start(_dataPath, _lang))
        {
            Task<string> error = host.StandardError.ReadToEndAsync();
            Task<string> output = host.StandardOutput.ReadToEndAsync();
            foreach (string command in _commands)
                host.StandardInput.WriteLine(command);
            host.StandardInput.Close();
            WaitOrKill(host);
            Assert.True(host.ExitCode == 0, output.Result + error.Result);
            return output.Result;
        }
    }

    // The host on its own process, its input, output and errors redirected.
    public static Process Start(string _dataPath, string _lang = null)
    {
        ClearOfWindowEdge(20);
        ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Dll() + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        info.Environment["GAME_DATA_PATH"] = _dataPath;
        info.Environment["LANG"] = _lang ?? "C";
        info.Environment.Remove("LC_ALL");
        info.Environment.Remove("LC_MESSAGES");
        return Process.Start(info);
    }

    // A host that has not stopped in two minutes is stopped, and the test fails.
    public static void WaitOrKill(Process _host)
    {
        if (_host.WaitForExit(120000))
            return;
        _host.Kill();
        Assert.Fail("the host did not stop");
    }

    // Sets saved values before a run, in the saved-data folder's PlayerPrefs file (ints, strings).
    public static void Seed(string _dataPath, Dictionary<string, object> _values)
    {
        string file = Path.Combine(_dataPath, "prefs.json");
        Dictionary<string, object> prefs = File.Exists(file)
            ? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, object>>(File.ReadAllText(file))
            : new Dictionary<string, object>();
        foreach (KeyValuePair<string, object> value in _values)
            prefs[value.Key] = value.Value;
        File.WriteAllText(file, System.Text.Json.JsonSerializer.Serialize(prefs));
    }

    // What the host printed after the command that starts with _command (the last such one).
    public static string After(string _output, string _command)
    {
        int at = _output.LastIndexOf("> " + _command);
        Assert.True(at >= 0, "no echo of " + _command + " in:\n" + _output);
        return _output.Substring(at);
    }

    // What the host printed for one command only (up to the next echo).
    public static string Only(string _output, string _command)
    {
        string after = After(_output, _command);
        int next = after.IndexOf("\n> ");
        return next < 0 ? after : after.Substring(0, next);
    }

    // What the host printed for each run of the command that starts with _command, in order, each
    // up to the next echo.
    public static string[] Each(string _output, string _command)
    {
        return ("\n" + _output).Split("\n> ").Skip(1).Where(c => c.StartsWith(_command)).Select(c => "> " + c).ToArray();
    }

    public static Dictionary<string, JsonElement> Prefs(string _dataPath)
    {
        return JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(Path.Combine(_dataPath, "prefs.json")));
    }

    // A saved int (the SecurePlayerPrefs stand-in keeps longs as strings); 0 when it was never set.
    public static int Saved(string _dataPath, string _key)
    {
        JsonElement v;
        if (!Prefs(_dataPath).TryGetValue(_key, out v))
            return 0;
        return v.ValueKind == JsonValueKind.String ? int.Parse(v.GetString()) : v.GetInt32();
    }

    // Start of this 12-hour quest window (or of one _hoursBack before it) and of today, in seconds,
    // as QuestController counts them.
    public static long Window(int _hoursBack = 0)
    {
        DateTime now = DateTime.Now;
        return (long)(now.Date.AddHours(now.Hour >= 12 ? 12 : 0).AddHours(-_hoursBack) - new DateTime(1970, 1, 1)).TotalSeconds;
    }

    // Waits out the few seconds around noon and midnight (a new quest window, day or month) when
    // one is less than _seconds away, so that it can't fall inside a run or between the seeding
    // of a window and the runs on it.
    public static void ClearOfWindowEdge(int _seconds)
    {
        DateTime now = DateTime.Now;
        DateTime edge = now.Date.AddHours(now.Hour >= 12 ? 24 : 12);
        if (edge - now < TimeSpan.FromSeconds(_seconds))
            Thread.Sleep(edge - now + TimeSpan.FromSeconds(2));
    }

    public static long Today()
    {
        return (long)(DateTime.Now.Date - new DateTime(1970, 1, 1)).TotalSeconds;
    }

    // A saved-data folder of a returning player in this quest window who has seen today's monthly
    // event, with _more on top; the window's end is at least 90 seconds off (a run waits out its
    // last 20).
    public static string ReturningPlayer(Dictionary<string, object> _more)
    {
        ClearOfWindowEdge(90);
        Dictionary<string, object> seed = new Dictionary<string, object>
        {
            { "ordersCompleted", 1 }, { "lastSessionDaySpecialEvent", (Today() / 86400).ToString() },
            { "startTime", Window().ToString() }, { "start24HTime", Today().ToString() },
        };
        foreach (KeyValuePair<string, object> value in _more)
            seed[value.Key] = value.Value;
        string data = NewDataFolder();
        Seed(data, seed);
        return data;
    }
}

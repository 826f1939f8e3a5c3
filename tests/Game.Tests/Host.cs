using System.Diagnostics;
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

    static string Dll()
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
        ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Dll() + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        info.Environment["GAME_DATA_PATH"] = _dataPath;
        using (Process host = Process.Start(info))
        {
            Task<string> error = host.StandardError.ReadToEndAsync();
            Task<string> output = host.StandardOutput.ReadToEndAsync();
            foreach (string command in _commands)
                host.StandardInput.WriteLine(command);
            host.StandardInput.Close();
            Assert.True(host.WaitForExit(120000), "the host did not stop");
            Assert.True(host.ExitCode == 0, output.Result + error.Result);
            return output.Result;
        }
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
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using Xunit;

/// <summary>
/// Plays a game in its own process: runs the player program with a command script on stdin, a fresh
/// PLAYERPREFS file (optionally written beforehand) and extra environment settings.
/// </summary>
public sealed class PlayRunner : IDisposable
{
    public readonly string PrefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
    public readonly Dictionary<string, string> Env = new Dictionary<string, string>();
    public string Stdout = "", Stderr = "";

    /// <summary>Writes a saved game before the run (values: int, float or string).</summary>
    public void WritePrefs(Dictionary<string, object> prefs)
    {
        File.WriteAllText(PrefsPath, JsonSerializer.Serialize(prefs));
    }

    public Dictionary<string, JsonElement> ReadPrefs()
    {
        return JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(PrefsPath));
    }

    /// <summary>
    /// Runs the commands; fails the test when the run printed an error or did not end. A line `sleep <seconds>`
    /// is not sent: the runner waits that long in real time before it sends the rest.
    /// </summary>
    public string Run(string commands, string scene = "gamePlay", bool allowErrors = false)
    {
        var dll = Path.Combine(AppContext.BaseDirectory, "Play.dll");
        var psi = new ProcessStartInfo("dotnet", "\"" + dll + "\" " + scene)
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        psi.Environment["PLAYERPREFS"] = PrefsPath;
        foreach (var kv in Env) psi.Environment[kv.Key] = kv.Value;
        using (var p = Process.Start(psi))
        {
            var err = p.StandardError.ReadToEndAsync();
            var output = p.StandardOutput.ReadToEndAsync();
            foreach (var line in (commands.Replace("\r", "") + "\nquit").Split('\n'))
                if (line.StartsWith("sleep ")) Thread.Sleep(TimeSpan.FromSeconds(double.Parse(line.Substring(6), CultureInfo.InvariantCulture)));
                else p.StandardInput.WriteLine(line);
            p.StandardInput.Close();
            Assert.True(p.WaitForExit(300000), "the player did not end");
            Stdout = output.Result;
            Stderr = err.Result;
        }
        if (!allowErrors) Assert.True(Stderr.Trim() == "", "the run printed errors:\n" + Stderr);
        return Stdout;
    }

    /// <summary>The value a `get Object.Member` command printed (the last one when asked several times).</summary>
    public string Got(string target)
    {
        var line = Stdout.Split('\n').LastOrDefault(l => l.StartsWith(target + " = "));
        Assert.True(line != null, "no value printed for " + target + "\n" + Stdout);
        return line.Substring(target.Length + 3).Trim();
    }

    /// <summary>Every value a `get` command printed for the target, in order.</summary>
    public string[] GotAll(string target)
    {
        return Stdout.Split('\n').Where(l => l.StartsWith(target + " = ")).Select(l => l.Substring(target.Length + 3).Trim()).ToArray();
    }

    /// <summary>A saved game past the tutorial, without the treasure step (7: no treasure block turns up early), with the given keys.</summary>
    public static Dictionary<string, object> SavedGame(params (string key, object value)[] keys)
    {
        var prefs = new[] { 1, 2, 3, 4, 5, 6, 8, 9 }.ToDictionary(i => "Tutorial" + i, i => (object)1);
        foreach (var (key, value) in keys) prefs[key] = value;
        return prefs;
    }

    /// <summary>The text `show` printed for an object label (the last one).</summary>
    public string Shown(string label)
    {
        var line = Stdout.Split('\n').LastOrDefault(l => l.StartsWith(label + ": "));
        return line?.Substring(label.Length + 2).Trim();
    }

    public void Dispose() { if (File.Exists(PrefsPath)) File.Delete(PrefsPath); }
}

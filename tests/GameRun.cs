using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

/// <summary>Runs the start in its own process, as a player would, with its own saved data.</summary>
public class GameRun
{
    public readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    public readonly Dictionary<string, string> Environment = new Dictionary<string, string>();

    public GameRun()
    {
        Directory.CreateDirectory(DataPath);
    }

    /// <summary>Types the commands into a new start of the game and returns what it printed.</summary>
    public string Play(params string[] commands)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Start.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        info.Environment["GAME_DATA_PATH"] = DataPath;
        foreach (KeyValuePair<string, string> e in Environment) info.Environment[e.Key] = e.Value;
        using (Process p = Process.Start(info))
        {
            string error = "";
            p.ErrorDataReceived += (s, e) => error += e.Data + "\n";
            p.BeginErrorReadLine();
            p.StandardInput.WriteLine(string.Join("\n", commands));
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output + error;
        }
    }

    string PrefsFile { get { return Path.Combine(DataPath, "playerprefs.txt"); } }

    Dictionary<string, string> Prefs()
    {
        if (!File.Exists(PrefsFile)) return new Dictionary<string, string>();
        return File.ReadAllLines(PrefsFile).Select(l => l.Split('\t'))
            .ToDictionary(kv => Uri.UnescapeDataString(kv[0]), kv => Uri.UnescapeDataString(kv[1]));
    }

    /// <summary>A saved value as it stands in the saved-data file, or null.</summary>
    public string Saved(string key)
    {
        string value;
        return Prefs().TryGetValue(key, out value) ? value : null;
    }

    /// <summary>Edits a saved value by hand in the file, leaving its check as it was.</summary>
    public void EditSaved(string key, string value)
    {
        Dictionary<string, string> prefs = Prefs();
        prefs[key] = value;
        File.WriteAllLines(PrefsFile, prefs.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value)));
    }
}

using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>Runs the built player in its own process with its own save folder and a command script.</summary>
static class Game
{
  public static string NewSave() => Directory.CreateTempSubdirectory("save").FullName;

  public static string Run(string save, string commands, string lang = "C.UTF-8")
  {
    var start = new ProcessStartInfo("dotnet", new[] { Path.Combine(AppContext.BaseDirectory, "player.dll"), save })
    {
      RedirectStandardInput = true,
      RedirectStandardOutput = true,
    };
    start.Environment["LANG"] = lang;
    using Process player = Process.Start(start);
    player.StandardInput.Write(commands.Replace("; ", "\n"));
    player.StandardInput.Close();
    string output = player.StandardOutput.ReadToEnd();
    player.WaitForExit();
    Assert.DoesNotContain("Exception", output);
    return output;
  }

  public static string Pref(string save, string key) =>
    File.ReadAllLines(Path.Combine(save, "PlayerPrefs.txt")).Where(l => l.StartsWith(key + "=")).Select(l => l.Substring(key.Length + 1)).FirstOrDefault();

  /// <summary>What one command printed, up to the next command.</summary>
  public static string After(string output, string command)
  {
    int start = output.IndexOf("> " + command + "\n");
    Assert.True(start >= 0, "no command " + command);
    start += command.Length + 3;
    int end = output.IndexOf("\n> ", start - 1);
    return output.Substring(start, (end < 0 ? output.Length : end + 1) - start);
  }
}

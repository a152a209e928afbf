using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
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
    Task input = Task.Run(() =>
    {
      player.StandardInput.Write(commands.Replace("; ", "\n"));
      player.StandardInput.Close();
    });
    string output = player.StandardOutput.ReadToEnd();
    player.WaitForExit();
    input.Wait();
    Assert.DoesNotContain("Exception", output);
    return output;
  }

  public static string Pref(string save, string key) =>
    File.ReadAllLines(Path.Combine(save, "PlayerPrefs.txt")).Where(l => l.StartsWith(key + "=")).Select(l => l.Substring(key.Length + 1)).FirstOrDefault();

  /// <summary>What the nth run of a command printed, up to the next command.</summary>
  public static string After(string output, string command, int nth = 1)
  {
    int start = -1;
    for (int i = 0; i < nth; i++)
    {
      start = output.IndexOf("> " + command + "\n", start + 1);
      Assert.True(start >= 0, "no command " + command);
    }
    start += command.Length + 3;
    int end = output.IndexOf("\n> ", start - 1);
    return output.Substring(start, (end < 0 ? output.Length : end + 1) - start);
  }
}

/// <summary>Command scripts that a user's fingers and clicks would make.</summary>
static class Script
{
  /// <summary>Opens the menu and waits for the level list to load.</summary>
  public const string Menu = "wait 8; ";

  /// <summary>A fresh player opens level 1 of the small tab, past the tutorial of the first play.</summary>
  public const string OpenLevel1 = Menu + "click tapBtn1; click 1; click howtoCloseBtn; wait 1; ";

  /// <summary>Level 1 is 10x10: pixel (x, y) sits at screen (135 + 50x, 515 + 50y).</summary>
  public static string Tap(int x, int y) => $"down 1 {135 + 50 * x} {515 + 50 * y}; up 1; wait 0.1; ";

  /// <summary>The small levels are 10x10 with k = 2 + level mod 11 colours, pixel (x, y) of colour (x + y) mod k,
  /// and palette button i holds colour (2 + i) mod k. Taps every pixel of palette button i.</summary>
  public static string PaintColour(int level, int button)
  {
    int k = 2 + level % 11;
    string script = $"click btn_{button}; ";
    for (int x = 1; x <= 8; x++)
      for (int y = 1; y <= 8; y++)
        if ((x + y) % k == (2 + button) % k) script += Tap(x, y);
    return script;
  }

  /// <summary>Paints a whole small level, one tap a pixel, and waits for the clear panel.</summary>
  public static string Paint(int level)
  {
    string script = "";
    for (int button = 0; button < 2 + level % 11; button++) script += PaintColour(level, button);
    return script + "wait 2; ";
  }
}

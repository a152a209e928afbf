// The start: the host's part. Registers the scene builders, takes the save folder, loads MAIN and
// plays the game from typed commands, one a line, each running at least one frame.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
  public static void Main(string[] args)
  {
    // The first argument is the save folder. It is made absolute and created if missing, before
    // any scene script can read it.
    Application.persistentDataPath = Path.GetFullPath(args[0]);
    Directory.CreateDirectory(Application.persistentDataPath);
    // The builders are registered before the load because LoadScene only records the name. The
    // first Frame runs the MAIN builder at its end and wakes its scripts, but their Start waits
    // for the frame of the first command.
    Engine.scenes["MAIN"] = Scenes.BuildMain;
    Engine.scenes["LEVEL"] = Scenes.BuildLevel;
    SceneManager.LoadScene("MAIN");
    Engine.Frame();

    string line;
    while (!Engine.quit && (line = Console.ReadLine()) != null)
    {
      string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
      // Blank lines and lines starting with # run no frame and are not echoed.
      if (words.Length == 0 || words[0].StartsWith("#")) continue;
      Console.WriteLine("> " + line);
      int frames = Run(words);
      // The loop stops in the middle of a command once the game sets quit.
      for (int i = 0; i < frames && !Engine.quit; i++) Engine.Frame();
    }
  }

  static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

  /// <summary>Carries out one command; answers how many frames it runs.</summary>
  static int Run(string[] words)
  {
    switch (words[0])
    {
      case "down": Input.Down(int.Parse(words[1]), Number(words[2]), Number(words[3])); break;
      case "move": Input.Move(int.Parse(words[1]), Number(words[2]), Number(words[3])); break;
      case "up": Input.Up(int.Parse(words[1])); break;
      // Seconds are turned into frames at the step, rounded, with at least one frame. With a step
      // of 0.02, wait 0.5 gives 25 frames and wait 0 gives 1.
      case "wait": return Math.Max(1, (int)Math.Round(Number(words[1]) / Time.deltaTime));
      case "key": Input.Press(Enum.Parse<KeyCode>(words[1])); break;
      case "pause": Engine.Broadcast("OnApplicationPause", true); break;
      case "resume": Engine.Broadcast("OnApplicationPause", false); break;
      case "click": Click(words[1]); break;
      case "show": Show(GameObject.Find(words[1]), ""); break;
      default: Console.WriteLine("unknown command " + words[0]); break;
    }
    // Every other command runs one frame, unknown ones included.
    return 1;
  }

  /// <summary>NGUI's click: hits only an active object whose collider is enabled.</summary>
  static void Click(string name)
  {
    GameObject button = GameObject.Find(name);
    BoxCollider collider = button?.GetComponent<BoxCollider>();
    // Find only sees active objects, so an inactive button counts as missing. A button with no
    // BoxCollider at all is still clicked.
    if (button == null || (collider != null && !collider.enabled))
    {
      Console.WriteLine("no click on " + name);
      return;
    }
    // Call prints any exception, so a failing handler or a missing UIButtonMessage is reported and
    // the run goes on.
    Engine.Call(() => button.GetComponent<UIButtonMessage>().OnClick());
  }

  /// <summary>
  /// This prints at most three decimals and drops trailing zeros: 1.23456 prints 1.235 and 2 prints
  /// 2.
  /// </summary>
  static string F(float f) => f.ToString("0.###", CultureInfo.InvariantCulture);

  static string Rgba(Color c) => "(" + F(c.r) + ", " + F(c.g) + ", " + F(c.b) + ", " + F(c.a) + ")";

  static void Show(GameObject go, string indent)
  {
    if (go == null) return;
    Vector3 p = go.transform.localPosition;
    string line = indent + go.name + " (" + F(p.x) + ", " + F(p.y) + ")";
    foreach (Component c in go.components)
    {
      if (c is UIWidget w)
      {
        Texture2D t = (w as UITexture)?.mainTexture as Texture2D;
        string what = w is UISprite s ? "sprite " + s.spriteName + (s.fillAmount < 1f ? " fill " + F(s.fillAmount) : "")
          : w is UILabel l ? "label \"" + l.text + "\""
          : "texture " + (t ? t.width + "x" + t.height + " centre " + Rgba(t.GetPixel(t.width / 2, t.height / 2)) : "none");
        line += " | " + what + " color " + Rgba(w.color) + (w.enabled ? "" : " disabled") + (t && t.name != "" ? " file " + t.name : "");
      }
      else if (c is Camera cam) line += " | camera size " + F(cam.orthographicSize);
      else if (c is BoxCollider box && !box.enabled) line += " | collider disabled";
    }
    Console.WriteLine(line);
    // Only children whose own active flag is set are shown, each two spaces further in.
    foreach (Transform child in go.transform)
      if (child.gameObject.activeSelf) Show(child.gameObject, indent + "  ");
  }
}

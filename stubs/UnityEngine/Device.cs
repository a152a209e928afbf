// Stand-in for the Unity player on an Android phone: screen, application, saved prefs, input, time,
// textures with real pixels (PNG through BigGustave), Resources/, sound, camera, colliders and the
// one Java class the game asks (java.util.Locale). Only what the game and its start call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using BigGustave;

namespace UnityEngine
{
  /// <summary>
  /// Imitates the Unity player on one 720x1280 Android phone: prefs kept in a text file, fingers
  /// and keys fed in through the internal Input methods, PNG textures, and printed lines in place
  /// of sound, links and quitting.
  /// </summary>
  public enum RuntimePlatform { Android }
  public enum KeyCode { Alpha0, Alpha9, Escape }
  public enum TextureFormat { ARGB32 }
  public enum FilterMode { Point }
  public enum TextAnchor { UpperCenter }

  public static class Screen
  {
    public static int width => 720;
    public static int height => 1280;
    public static float dpi => 320f;
  }

  public static class Application
  {
    public static RuntimePlatform platform => RuntimePlatform.Android;
    public static string persistentDataPath { get; internal set; }
    public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);

    public static void Quit()
    {
      Console.WriteLine("Quit");
      Engine.quit = true;
    }
  }

  public static class Debug
  {
    public static void Log(object message) => Console.WriteLine(message);
  }

  public static class Time
  {
    /// <summary>
    /// Fixed at 1/30 s every frame, whereas Unity reports the measured length of the last frame.
    /// </summary>
    public static float deltaTime => 1f / 30f;
  }

  /// <summary>Saved in a file under persistentDataPath, written on every change.</summary>
  public static class PlayerPrefs
  {
    static Dictionary<string, string> prefs;
    static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

    static Dictionary<string, string> Prefs => prefs ??= File.Exists(FilePath)
      ? File.ReadAllLines(FilePath).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
      : new Dictionary<string, string>();

    public static int GetInt(string key) => int.TryParse(GetString(key), out int v) ? v : 0;
    public static string GetString(string key) => Prefs.TryGetValue(key, out string v) ? v : "";
    public static void SetInt(string key, int value) => SetString(key, value.ToString());

    public static void SetString(string key, string value)
    {
      Prefs[key] = value;
      Save();
    }

    public static void DeleteAll()
    {
      Prefs.Clear();
      Save();
    }

    static void Save() => File.WriteAllLines(FilePath, Prefs.Select(p => p.Key + "=" + p.Value));
  }

  public struct Touch
  {
    public Vector2 position;
  }

  /// <summary>Fingers fed by the start; the first finger also drives mouse button 0, as on a phone.</summary>
  public static class Input
  {
    class Finger { public int id; public Vector2 position; public bool lifted; }

    static readonly List<Finger> fingers = new List<Finger>();
    static bool mouseDown, mouseUp;
    static KeyCode? key;

    public static int touchCount => fingers.Count;
    public static Touch GetTouch(int index) => new Touch { position = fingers[index].position };
    public static Vector3 mousePosition => fingers.Count > 0 ? fingers[0].position : Vector2.zero;
    public static bool GetMouseButton(int button) => button == 0 && fingers.Any(f => !f.lifted);
    public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
    public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
    public static bool GetKeyDown(KeyCode code) => key == code;

    internal static void Down(int id, float x, float y)
    {
      mouseDown |= !GetMouseButton(0);
      fingers.Add(new Finger { id = id, position = new Vector2(x, y) });
    }

    internal static void Move(int id, float x, float y) => fingers.First(f => f.id == id).position = new Vector2(x, y);

    internal static void Up(int id)
    {
      fingers.First(f => f.id == id).lifted = true;
      mouseUp |= !GetMouseButton(0);
    }

    internal static void Press(KeyCode code) => key = code;

    internal static void EndFrame()
    {
      fingers.RemoveAll(f => f.lifted);
      mouseDown = mouseUp = false;
      key = null;
    }
  }

  public class Texture : Object
  {
    public int width { get; protected set; }
    public int height { get; protected set; }
    public FilterMode filterMode { get; set; }
  }

  /// <summary>Real pixels, row 0 at the bottom.</summary>
  public class Texture2D : Texture
  {
    Color[] pixels;

    public Texture2D(int width, int height) => Resize(width, height);
    public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

    void Resize(int w, int h)
    {
      width = w;
      height = h;
      pixels = new Color[w * h];
    }

    public Color GetPixel(int x, int y) => pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
    public Color[] GetPixels() => (Color[])pixels.Clone();
    public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
    public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();
    /// <summary>
    /// Does nothing here, since the pixels array is read directly; Unity uploads the changed pixels
    /// to the GPU.
    /// </summary>
    public void Apply() { }

    public bool LoadImage(byte[] data)
    {
      // Returns true once Png.Open gives a picture, whereas Unity's LoadImage returns false for
      // data it cannot decode.
      Png png = Png.Open(data);
      Resize(png.Width, png.Height);
      for (int y = 0; y < height; y++)
        for (int x = 0; x < width; x++)
        {
          Pixel p = png.GetPixel(x, height - 1 - y);
          pixels[y * width + x] = new Color(p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f);
        }
      return true;
    }

    public byte[] EncodeToPNG()
    {
      PngBuilder png = PngBuilder.Create(width, height, true);
      for (int y = 0; y < height; y++)
        for (int x = 0; x < width; x++)
        {
          Color c = pixels[y * width + x];
          png.SetPixel(new Pixel(Byte(c.r), Byte(c.g), Byte(c.b), Byte(c.a), false), x, height - 1 - y);
        }
      return png.Save();
    }

    static byte Byte(float f) => (byte)Math.Round(Math.Clamp(f, 0f, 1f) * 255f);
  }

  /// <summary>Reads Resources/&lt;path&gt;.png beside the program; null where there is none.</summary>
  public static class Resources
  {
    static readonly Dictionary<string, Texture2D> loaded = new Dictionary<string, Texture2D>();

    public static Object Load(string path) => Load<Texture2D>(path);

    public static T Load<T>(string path) where T : Object
    {
      // Only PNG files are read and every asset becomes a Texture2D, so any other T gives null
      // here, whereas Unity loads that asset type; a missing file is cached as null too.
      if (!loaded.TryGetValue(path, out Texture2D texture))
      {
        string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
        if (File.Exists(file))
        {
          texture = new Texture2D(1, 1) { name = Path.GetFileName(path) };
          texture.LoadImage(File.ReadAllBytes(file));
        }
        loaded[path] = texture;
      }
      return texture as T;
    }
  }

  public class AudioClip : Object { }

  /// <summary>The device's speaker: prints each clip it plays, with its volume.</summary>
  public class AudioSource : Behaviour
  {
    public void PlayOneShot(AudioClip clip, float volumeScale) => Console.WriteLine("play " + clip.name + " " + volumeScale);
  }

  public class Camera : Behaviour
  {
    public float orthographicSize = 1f;
  }

  public class BoxCollider : Behaviour { }

  public class AndroidJavaObject : IDisposable
  {
    /// <summary>java.util.Locale's getCountry: the region of the machine's current culture.</summary>
    public T Call<T>(string methodName)
    {
      // methodName is ignored, so every call gives this region, "US" for "en-US"; on Android Unity
      // calls the named Java method.
      string culture = CultureInfo.CurrentCulture.Name;
      return (T)(object)(culture.Contains('-') ? culture.Substring(culture.LastIndexOf('-') + 1) : "");
    }

    public void Dispose() { }
  }

  public class AndroidJavaClass : AndroidJavaObject
  {
    public AndroidJavaClass(string className) { }

    /// <summary>java.util.Locale's getDefault.</summary>
    public T CallStatic<T>(string methodName) => (T)(object)new AndroidJavaObject();
  }
}

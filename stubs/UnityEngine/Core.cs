// Stand-in for the Unity engine's object model and player loop (Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform, coroutines, scenes): only what the game and its start call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
  public class Object
  {
    string objectName = "";
    internal bool destroyed;

    public virtual string name { get => objectName; set => objectName = value; }

    static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
    public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => !Dead(o);
    public override bool Equals(object o) => ReferenceEquals(this, o);
    public override int GetHashCode() => base.GetHashCode();

    public static void Destroy(Object o) => Engine.doomed.Add(o);

    public static void DontDestroyOnLoad(Object o)
    {
      Transform t = (o as GameObject)?.transform ?? ((Component)o).transform;
      while (t.parent != null) t = t.parent;
      t.gameObject.kept = true;
    }

    public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();

    public static Object[] FindObjectsOfType(Type type) =>
      Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();

    /// <summary>A live deep copy; fields that point inside the copied hierarchy point at the copy.</summary>
    public static GameObject Instantiate(GameObject original)
    {
      var map = new Dictionary<Object, Object>();
      GameObject copy = Copy(original, map);
      copy.name = original.name + "(Clone)";
      foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
      {
        // Only public fields are copied here, walking up the types to Component. Unity copies
        // every serialized field, including private ones marked SerializeField.
        for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
          foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
          {
            object v = f.GetValue(pair.Key);
            f.SetValue(pair.Value, v is Object o && map.TryGetValue(o, out Object inner) ? inner : v);
          }
        if (pair.Key is Behaviour b) ((Behaviour)pair.Value).enabled = b.enabled;
      }
      Engine.Awake(map.Values.OfType<MonoBehaviour>().ToList());
      return copy;
    }

    static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
    {
      var copy = new GameObject { name = original.name, activeSelf = original.activeSelf };
      map[original] = copy;
      map[original.transform] = copy.transform;
      copy.transform.localPosition = original.transform.localPosition;
      copy.transform.localScale = original.transform.localScale;
      foreach (Component c in original.components.Where(c => !(c is Transform)))
        map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
      foreach (Transform child in original.transform)
        Copy(child.gameObject, map).transform.parent = copy.transform;
      return copy;
    }
  }

  public sealed class GameObject : Object
  {
    internal readonly List<Component> components = new List<Component>();
    internal bool activeSelf = true, kept;

    public GameObject()
    {
      transform = (Transform)Attach(new Transform());
      Engine.objects.Add(this);
    }

    public Transform transform { get; }
    public GameObject gameObject => this;
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    /// <summary>
    /// Only the flag changes here. Unity also calls OnEnable or OnDisable on the object's
    /// behaviours.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component
    {
      var c = (T)Attach(Activator.CreateInstance<T>());
      // During a scene build, Awake is held back until the builder ends. Unity's AddComponent
      // wakes the script at once.
      if (!Engine.building && c is MonoBehaviour mb) Engine.Awake(new List<MonoBehaviour> { mb });
      return c;
    }

    internal Component Attach(Component c)
    {
      c.gameObject = this;
      components.Add(c);
      return c;
    }

    public void SendMessage(string methodName, object value = null)
    {
      if (!activeInHierarchy) return;
      bool received = false;
      foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
        received |= Engine.Send(mb, methodName, value);
      if (!received) Debug.Log("SendMessage " + methodName + " has no receiver!");
    }

    /// <summary>An active object by name, or by a path a/b of names down the hierarchy.</summary>
    public static GameObject Find(string path)
    {
      string[] names = path.Split('/');
      return Engine.objects.FirstOrDefault(g => g.activeInHierarchy && Matches(g.transform, names));
    }

    static bool Matches(Transform t, string[] names)
    {
      for (int i = names.Length - 1; i >= 0; i--, t = t.parent)
        if (t == null || t.name != names[i]) return false;
      return true;
    }
  }

  public class Component : Object
  {
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public T GetComponent<T>() => gameObject.GetComponent<T>();
  }

  public class Behaviour : Component
  {
    /// <summary>
    /// Setting enabled here calls no OnEnable or OnDisable, whereas Unity does.
    /// </summary>
    public bool enabled { get; set; } = true;
  }

  public class MonoBehaviour : Behaviour
  {
    internal bool awoken, started;

    public void Invoke(string methodName, float time) => Engine.invokes.Add((Engine.time + time, this, methodName));

    public Coroutine StartCoroutine(IEnumerator routine)
    {
      var c = new Coroutine { routine = routine, owner = this };
      Engine.coroutines.Add(c);
      Engine.Step(c);
      return c;
    }
  }

  public class Coroutine
  {
    internal IEnumerator routine;
    internal MonoBehaviour owner;
    internal double wakeAt;
    internal int steppedFrame;
  }

  public class WaitForSeconds
  {
    internal readonly float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
  }

  public class Transform : Component, IEnumerable
  {
    readonly List<Transform> children = new List<Transform>();
    Transform parentTransform;

    public Vector3 localPosition { get; set; }
    public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

    public Transform parent
    {
      get => parentTransform;
      set
      {
        parentTransform?.children.Remove(this);
        parentTransform = value;
        value?.children.Add(this);
      }
    }

    public Transform Find(string childName) => children.FirstOrDefault(c => c.name == childName);

    public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
  }

  /// <summary>The player loop: frames on a fixed step, messages, invokes, coroutines, deferred destroy
  /// and scene loads.</summary>
  internal static class Engine
  {
    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<Object> doomed = new List<Object>();
    internal static readonly List<(double at, MonoBehaviour owner, string method)> invokes = new List<(double, MonoBehaviour, string)>();
    internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
    internal static readonly List<Action> later = new List<Action>();
    internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
    static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
    internal static string sceneToLoad;
    internal static bool building, quit;
    internal static int frame;
    internal static double time;

    /// <summary>Prefabs are assets: out of every scene, never updated or found.</summary>
    internal static GameObject Asset(GameObject prefab)
    {
      objects.Remove(prefab);
      foreach (Transform child in prefab.transform) Asset(child.gameObject);
      return prefab;
    }

    internal static void Call(Action action)
    {
      try { action(); }
      catch (Exception e) { Console.WriteLine((e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).ToString()); }
    }

    static MethodInfo[] Methods(Type type, string name)
    {
      if (!methods.TryGetValue((type, name), out MethodInfo[] found))
      {
        var list = new List<MethodInfo>();
        for (Type t = type; t != null; t = t.BaseType)
          list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
            .Where(m => m.Name == name && m.GetParameters().Length <= 1));
        methods[(type, name)] = found = list.ToArray();
      }
      return found;
    }

    /// <summary>Calls the method of that name, taking the value where it has a parameter.</summary>
    internal static bool Send(MonoBehaviour mb, string name, object value)
    {
      MethodInfo m = Methods(mb.GetType(), name).OrderByDescending(x => x.GetParameters().Length == (value == null ? 0 : 1)).FirstOrDefault();
      if (m == null) return false;
      Call(() => m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value }));
      return true;
    }

    internal static void Awake(List<MonoBehaviour> all)
    {
      foreach (MonoBehaviour mb in all.Where(mb => !mb.awoken))
      {
        mb.awoken = true;
        Send(mb, "Awake", null);
      }
    }

    static List<MonoBehaviour> Live() =>
      objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

    internal static void Broadcast(string name, object value)
    {
      foreach (MonoBehaviour mb in Live()) Send(mb, name, value);
    }

    internal static void Step(Coroutine c)
    {
      c.steppedFrame = frame;
      bool more = false;
      Call(() => more = c.routine.MoveNext());
      if (!more) coroutines.Remove(c);
      else c.wakeAt = time + ((c.routine.Current as WaitForSeconds)?.seconds ?? 0f);
    }

    internal static void Frame()
    {
      frame++;
      time = frame * (double)Time.deltaTime;
      List<Action> answers = later.ToList();
      later.Clear();
      answers.ForEach(Call);

      List<MonoBehaviour> live = Live().Where(mb => mb.enabled).ToList();
      foreach (MonoBehaviour mb in live.Where(mb => !mb.started))
      {
        mb.started = true;
        Send(mb, "Start", null);
      }
      foreach (MonoBehaviour mb in live.Where(mb => mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed))
        Send(mb, "Update", null);

      foreach (var due in invokes.Where(i => i.at <= time + 1e-6).ToList())
      {
        invokes.Remove(due);
        if (due.owner) Send(due.owner, due.method, null);
      }
      // Coroutines go on while their object is inactive and stop only once their owner is
      // destroyed. Unity stops them when the object is deactivated. Any yield other than
      // WaitForSeconds waits one frame here.
      foreach (Coroutine c in coroutines.Where(c => c.steppedFrame != frame && c.wakeAt <= time + 1e-6).ToList())
        if (c.owner) Step(c);
        else coroutines.Remove(c);

      foreach (Object o in doomed.ToList()) DestroyNow(o);
      doomed.Clear();
      if (sceneToLoad != null) LoadScene();
      Input.EndFrame();
    }

    /// <summary>As in Unity, null and what is already destroyed are passed over.</summary>
    static void DestroyNow(Object o)
    {
      if (o == null) return;
      if (o is GameObject g)
      {
        foreach (Transform child in g.transform) DestroyNow(child.gameObject);
        foreach (Component c in g.components.ToList()) DestroyNow(c);
        g.transform.parent = null;
        objects.Remove(g);
      }
      else if (o is Component c)
      {
        if (c is MonoBehaviour mb && mb.awoken) Send(mb, "OnDestroy", null);
        c.gameObject.components.Remove(c);
      }
      o.destroyed = true;
    }

    static void LoadScene()
    {
      string name = sceneToLoad;
      sceneToLoad = null;
      foreach (GameObject root in objects.Where(g => g.transform.parent == null && !g.kept).ToList()) DestroyNow(root);
      building = true;
      scenes[name]();
      building = false;
      Awake(objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList());
    }
  }
}

namespace UnityEngine.SceneManagement
{
  public static class SceneManager
  {
    /// <summary>Takes effect at the end of the frame, through the builder registered under that name.</summary>
    public static void LoadScene(string sceneName) => Engine.sceneToLoad = sceneName;
  }
}

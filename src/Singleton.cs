/*
 * Gives lazy global access to one T component. Instance finds one in the scene, or else creates a
 * GameObject named after the type that holds it and persists across scenes, all under a lock.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
  private static object _lock = new object();

  private static bool applicationIsQuitting = false;

  private static T _instance;


  public static T Instance
  {
    get
    {
      if (applicationIsQuitting)
      {
        return null;
      }
      lock (_lock)
      {
        if (_instance == null)
        {
          _instance = (T)FindObjectOfType(typeof(T));

          if (FindObjectsOfType(typeof(T)).Length > 1)
          {
            return _instance;
          }

          if (_instance == null)
          {
            GameObject singleton = new GameObject();
            _instance = singleton.AddComponent<T>();
            singleton.name = typeof(T).ToString();
            DontDestroyOnLoad(singleton);
          }
        }

        return _instance;
      }
    }
  }

  public void OnDestroy()
  {
    // Once any instance is destroyed this static flag stays set, so Instance returns null for the
    // rest of the run.
    applicationIsQuitting = true;
  }
}

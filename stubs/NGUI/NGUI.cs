// Stand-in for the NGUI widget kit: widgets that hold their state (nothing is drawn, no atlas),
// NGUITools.AddChild, UIButtonMessage, the two tweens the game uses and SpringPanel.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
  public Color color = Color.white;
  public int width = 100;
  public int height = 100;
  public int depth;

  public float alpha { get => color.a; set => color.a = value; }

  public virtual void MakePixelPerfect() { }
}

public class UISprite : UIWidget
{
  public string spriteName = "";
  public float fillAmount = 1f;
}

public class UILabel : UIWidget
{
  public string text = "";
}

public class UITexture : UIWidget
{
  public Texture mainTexture;

  /// <summary>Takes its texture's size.</summary>
  public override void MakePixelPerfect()
  {
    if (mainTexture != null)
    {
      width = mainTexture.width;
      height = mainTexture.height;
    }
  }
}

public static class NGUITools
{
  public static GameObject AddChild(GameObject parent, GameObject prefab)
  {
    GameObject go = UnityEngine.Object.Instantiate(prefab);
    go.transform.parent = parent.transform;
    go.transform.localPosition = Vector2.zero;
    return go;
  }
}

/// <summary>A click sends functionName to target, with the button's GameObject.</summary>
public class UIButtonMessage : MonoBehaviour
{
  public GameObject target;
  public string functionName;

  internal void OnClick() => target.SendMessage(functionName, gameObject);
}

/// <summary>Runs from its start to its end over duration of game time once enabled, then stops.</summary>
public abstract class UITweener : MonoBehaviour
{
  public float duration = 1f;
  float elapsed;

  void Update()
  {
    elapsed += Time.deltaTime;
    float factor = Math.Min(1f, elapsed / duration);
    Sample(factor);
    if (factor >= 1f) enabled = false;
  }

  protected abstract void Sample(float factor);
}

public class TweenPosition : UITweener
{
  public Vector3 from;
  public Vector3 to;

  protected override void Sample(float factor) => transform.localPosition = from + (to - from) * factor;
}

public class TweenOrthoSize : UITweener
{
  public float from;
  public float to;

  protected override void Sample(float factor) => GetComponent<Camera>().orthographicSize = from + (to - from) * factor;
}

/// <summary>Moves its object toward target each frame and stops there.</summary>
public class SpringPanel : MonoBehaviour
{
  public Vector3 target;

  void Update()
  {
    Vector3 rest = target - transform.localPosition;
    if (Vector3.Sq(rest) < 1f)
    {
      transform.localPosition = target;
      enabled = false;
    }
    else
    {
      transform.localPosition += rest * 0.4f;
    }
  }
}

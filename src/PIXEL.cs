/*
 * One numbered cell that keeps a target color. Painting it compares the given color with that
 * target, and an exact match locks the cell, shows a solid rect and reports its number to
 * Vars.manager.
 */
using UnityEngine;

public class PIXEL : MonoBehaviour
{

  public UISprite img;
  int num;

  public bool correct;
  public Color color = Color.white;

  /// <summary>
  /// Last painted color with alpha forced to 1, which setActive(false) restores.
  /// </summary>
  private Color chechColor = Color.white;

  public void setInit(int _num, Color _color, bool check)
  {
    img.spriteName = "img_" + _num;
    num = _num;
    color = _color;
  }

  public void setColorInit(Color _color)
  {
    if (correct == false)
    {
      chechColor = _color;
      if (chechColor.a < 1.0f)
      {
        chechColor.a = 1.0f;
      }

      // Color equality is exact, so the painted color must match the target in all four channels.
      if (color == _color)
      {
        correct = true;
        img.spriteName = "rect";
        img.color = _color;
        img.depth = 1;
        Vars.manager.correct(num);
      }
      else
      {
        img.color = _color;
      }
    }
  }

  public void setColor(Color _color)
  {
    if (correct == false)
    {
      chechColor = _color;
      if (chechColor.a < 1.0f)
      {
        chechColor.a = 1.0f;
      }

      if (color == _color)
      {
        correct = true;
        img.spriteName = "rect";
        img.color = _color;
        img.depth = 1;
        Vars.manager.correct(num);
      }
      else
      {
        img.color = _color;
        // Unlike setColorInit, a wrong color here is dimmed to 0.6 alpha.
        img.alpha = 0.6f;
      }
    }
  }

  public void setActive(bool yn)
  {
    if (yn == true)
    {
      img.color = new Color(0.7f, 0.7f, 0.7f, 1);
    }
    else
    {
      if (correct == false)
      {
        img.color = chechColor;
        img.alpha = 0.6f;
      }
    }
  }

  /// <summary>
  /// Correct cells keep their fill, while the others go back to the numbered sprite in dimmed
  /// white.
  /// </summary>
  public void reset()
  {
    if (correct == true)
      return;
    img.spriteName = "img_" + num;
    chechColor = Color.white;
    img.color = chechColor;
    img.alpha = 0.6f;
  }

  public void clear()
  {
    // Unlike reset, this also drops the correct lock and the target color.
    img.spriteName = "img_" + num;
    color = Color.white;
    chechColor = Color.white;
    img.color = Color.white;
    img.alpha = 1.0f;
    correct = false;
  }

  public void fill()
  {
    img.spriteName = "rect";
    img.color = color;
  }
}

/*
 * Keeps global game state in static fields. This covers sound and progress values read from
 * PlayerPrefs, per-level clear flags and cached thumbnails, the pixel colors and palette of the
 * current level, and the IAP price strings shown to the player. clearLevels and loadedImg start
 * with one element, and init resizes them to maxLevel. saveClear writes the clear flags back in
 * the comma-separated form that init parses. Index is a plain x/y pair.
 */
using UnityEngine;
using System.Collections.Generic;

class Vars
{
  public static int snd = 0;
  public static SoundSource soundSource = null;

  public static ObjectPool pool = null;    
  public static LevelManager manager = null;
  public static float screenWid = 0f;
  /// <summary>
  /// Sets the size of the per-level arrays, which are indexed by level number minus one.
  /// </summary>
  public static int maxLevel = 699;
  public static int clearLevel = 0;
  public static int[] clearLevels = new int[1];
  public static int selectLevel = 0;
  public static string countryCode = "en";
  public static int playTime = 0;
  public static int gold = 0; 
  public static int clearTime = 0; 
  public static Texture2D img = null; 
  public static Color[,] colors = new Color[1, 1];  
  public static Texture2D[] loadedImg = new Texture2D[1];
   
  public static List<Color> pickColor = new List<Color>();  
  public static List<int> fullSize = new List<int>(); 
  public static int[] fullList = new int[0]; 
  public static List<int> smallList = new List<int>();     
  public static List<int> middleList = new List<int>(); 
  public static List<int> largeList = new List<int>();  
  public static int tapNum = 0; 
  public static int smallSelectNum = 0; 
  public static int middleSelectNum = 0; 
  public static int largeSelectNum = 0;   
  /// <summary>
  /// Default price labels, which are overwritten with store prices once billing retrieves the
  /// products.
  /// </summary>
  public static string[] iapCost = new string[] { "$ 2.9", "$ 4.9", "$ 9.9", "$ 29.9", "$ 49.9" };
  /// <summary>
  /// Fills colors[x, y] from the level image, storing fully transparent pixels as Color.clear. Each
  /// distinct visible color is collected into pickColor in the order first seen, scanning column by
  /// column.
  /// </summary>
  public static void loadImg(int num)
  {

    img = (Texture2D)Resources.Load("LEVEL/" + num);
    colors = new Color[img.width, img.height];
    pickColor.Clear();
    for (int i = 0; i < img.width; i++)
    {

      for (int j = 0; j < img.height; j++)
      {

        if (img.GetPixel(i, j).a > 0)
        {

          colors[i, j] = img.GetPixel(i, j);
          if (!pickColor.Contains(img.GetPixel(i, j))) pickColor.Add(img.GetPixel(i, j));

        }
        else
        {
          colors[i, j] = Color.clear;

        }

      }

    }


  }

  public static void init()
  {

    snd = PlayerPrefs.GetInt("snd");
    clearLevel = PlayerPrefs.GetInt("clearLevel"); 
    // Play resumes at the level after the highest cleared one.
    selectLevel = clearLevel + 1;    
    playTime = PlayerPrefs.GetInt("playTime");    
    gold = PlayerPrefs.GetInt("gold"); 
    tapNum = PlayerPrefs.GetInt("tapNum");    
    // A missing key reads as 0, so tapNum defaults to 2.
    if(tapNum <1) tapNum = 2;  
    
    smallSelectNum = PlayerPrefs.GetInt("smallSelect");    
    middleSelectNum = PlayerPrefs.GetInt("middleSelect");    
    largeSelectNum = PlayerPrefs.GetInt("largeSelect"); 
    clearLevels = new int[maxLevel]; 
    loadedImg = new Texture2D[maxLevel]; 
    for(int i = 0; i < maxLevel; i++)
    {
      clearLevels[i] = 0; 
      loadedImg[i] = null; 
    } 

    string clears = PlayerPrefs.GetString("clears"); 
   
    // The saved string ends with a comma, so Split yields one extra empty element, which clrNum
    // skips. For example, "1,0," splits into three parts and gives clrNum 2. An empty string gives
    // a single part and loads nothing.
    string[] clearLvls = clears.Split(","[0]); 
    int clrNum = clearLvls.Length - 1;
   
    if(clrNum > maxLevel) clrNum = maxLevel; 
     
    if(clearLvls.Length > 1)
    {
      for(int i = 0; i < clrNum; i++)
      {
        
        clearLevels[i] = int.Parse(clearLvls[i]); 
      } 
    }
    clearTime = PlayerPrefs.GetInt("clearTime"); 
  }

  /// <summary>
  /// num is 1-based. The whole list of maxLevel flags is rewritten on each call, with a comma after
  /// each one.
  /// </summary>
  public static void saveClear(int num)
  {

    clearLevels[num - 1] = 1;
    string clears = string.Empty; 
    for(int i = 0; i < maxLevel; i++){
    
      clears += clearLevels[i].ToString() + ",";
    } 
    PlayerPrefs.SetString("clears", clears);
  }
}

public struct Index
{
  public int x;
  public int y;

  public Index(int x, int y)
  {
    this.x = x;
    this.y = y;

  }
}

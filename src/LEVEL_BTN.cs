/*
 * Fills one level-select button with a thumbnail of a level image and sends the button's name to
 * StageManager when it is selected. The level image is turned into a grayscale, half-transparent
 * texture once per level and cached in Vars.loadedImg, so Vars.init must have sized that array
 * beforehand. If a saved PNG for the level exists in persistent storage, it is loaded into a
 * second texture. Both textures are scaled so their longer side is about 250 units.
 */
using UnityEngine;
using System.IO;

public class LEVEL_BTN : MonoBehaviour {
  public UISprite bg;
  public UISprite clearImg;
  public UITexture img;  
  public UITexture savedImg;
  /// <summary>
  /// num is the 1-based level number, and the cache slot is num - 1.
  /// </summary>
  public void setImg(int num, bool clear)
  {
    savedImg.enabled = false; 
    Texture2D tmp = null;
    if(Vars.loadedImg[num - 1] != null)
    { 
      tmp = Vars.loadedImg[num - 1];  
    
    }else
    { 
      // Builds a grayscale copy that keeps each pixel's alpha. Point filtering keeps the enlarged
      // pixels sharp.
      tmp = (Texture2D)Resources.Load("LEVEL/" + num);
      Texture2D tex = new Texture2D(tmp.width, tmp.height);  
        tex.filterMode = FilterMode.Point;
        Color[] colors = tmp.GetPixels();
        for(int i = 0; i < colors.Length; i++)
        {
          
          float gray = colors[i].grayscale; 
          colors[i] = new Color(gray, gray, gray, colors[i].a); 
        } 
        tex.SetPixels(colors);
        tex.Apply();
        
      // Later calls for the same level reuse this texture and skip the conversion.
      Vars.loadedImg[num - 1] = tex;  
     
      tmp = Vars.loadedImg[num - 1];

    } 
    img.mainTexture = tmp; 
    img.color = new Color(1f, 1f, 1f, 0.5f); 
    if(clear == true){
      clearImg.enabled = false; 
    }else{
      clearImg.spriteName = "check"; 
      clearImg.enabled = true;
      clearImg.MakePixelPerfect(); 
      bg.color = new Color(0.9f, 0.9f, 0.9f, 1f);
    }
 
    int width = 0; 
    if(tmp.width > tmp.height)
    {
      width = tmp.width;
    }else
    {
      width = tmp.height;
    } 
    // Fits the longer side to 250 and rounds odd sizes up to even. For example, 40x30 gives a
    // scale of 6.25, which is 250 by 187.5, truncated to 187 and then raised to 188.
    float scale = 250f / width;  
     
    img.width = (int)(tmp.width * scale);
    if(img.width % 2 == 1) img.width += 1; 

    img.height = (int)(tmp.height * scale);
    if(img.height % 2 == 1) img.height += 1; 

    string path = Application.persistentDataPath+"/"+num+".PNG";

    if(System.IO.File.Exists(path))
    {
      byte[] bytes = System.IO.File.ReadAllBytes(path);
      Texture2D tex = new Texture2D(1, 1); 
      // LoadImage resizes the 1x1 placeholder texture to the PNG's own size.
      tex.LoadImage(bytes);
      tex.filterMode = FilterMode.Point;
      savedImg.mainTexture = tex;
      savedImg.enabled = true; 

      if(tex.width > tex.height)
      {
        width = tex.width;
      }else
      {
        width = tex.height;
      } 
      scale = 250f / width;  
       
      savedImg.width = (int)(tex.width * scale);
      if(savedImg.width % 2 == 1) savedImg.width += 1; 

      savedImg.height = (int)(tex.height * scale); 
      if(savedImg.height % 2 == 1) savedImg.height += 1; 
    }
  
  }
  private void selectLevel()
  {

   GameObject.Find("StageManager").SendMessage("selectLevel", this.gameObject.name);
  }
}

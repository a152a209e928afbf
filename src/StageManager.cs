using UnityEngine;
using System.IO;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class StageManager : MonoBehaviour
{

  public GameObject btns;
  public GameObject btnPrefab;
  public GameObject exitPanel;
  public GameObject continuePanel;
  public GameObject howtoPanel;
  public GameObject loadingPanel;
  public SpringPanel spring;
  public UISprite sndImg;
  public UISprite moreBtn;
  public UISprite howtoBtn;
  public UILabel continueLevelTxt;
  bool firstPlay = false;

  GameObject[] btnObj = new GameObject[1];
  Coroutine c;
  public GameObject imgLoadingObj;
  public UISprite loadingBar;
  public UISprite tapBtn1;
  public UISprite tapBtn2;
  public UISprite tapBtn3;

  bool isContinue = false;
  public UITexture continueTexture;
  public UITexture continueBaseTexture;
  private string path = string.Empty;

  bool isMove = false;
  bool isExit = false;
  bool isHowTo = false;
  Vector2 startPos = Vector2.zero;

  int howToIdx = 1;
  public UITexture howToImg;
  public UITexture howToTxt;
  public UISprite[] dots;

  // 현지화를 위한 변수
  public UISprite titleImg;
  public UISprite exitImg;
  public UISprite exitYesImg;
  public UISprite exitNoImg;
  public UISprite exitMoreImg;

  public UISprite clearImg;
  public UISprite renewImg;
  public UISprite continueImg;

  void Start()
  {
    // First entry only: screenWid is the width scale against a 16:9 portrait base, e.g. a
    // 1080x2160 screen gives 1.7778 / 2 = 0.889.
    if (Vars.screenWid == 0f)
    {
      float baseRatio = 1.7777778f;
      float screenRatio = Screen.height / (float)Screen.width;
      Vars.screenWid = baseRatio / screenRatio;
      Vars.init();
      Singleton<AdMobManager>.Instance.Init();
    }

    btnObj = new GameObject[Vars.maxLevel];
    setLocale();

    tapBtn1.enabled = false;
    tapBtn2.enabled = false;
    tapBtn3.enabled = false;

    // Half the screen width in UI units at a 720 base width; 540 for a 1080-wide screen at the
    // default ratio.
    float halfWid = Screen.width / 2 * (720f * Vars.screenWid / Screen.width);
    sndImg.transform.localPosition = new Vector2(-halfWid + 40f, 465f);
    moreBtn.transform.localPosition = new Vector2(halfWid - 70f, 465f);
    howtoBtn.transform.localPosition = new Vector2(-halfWid + 100f, 465f);

    exitPanel.SetActive(false);
    continuePanel.SetActive(false);
    howtoPanel.SetActive(false);
    loadingPanel.SetActive(false);

    resetTapBtn();
    c = StartCoroutine(loadStage());
    setSoundImg();
  }

  IEnumerator loadStage()
  {
    // Lists already filled means the images were sorted before, so the loading bar is shown full
    // at once.
    if (Vars.smallList.Count > 0)
    {
      loadingBar.fillAmount = 1f;
      imgLoadingObj.SetActive(false);
    }

    yield return new WaitForSeconds(0.01f);

    int starty = 267;

    for (int i = 0; i < Vars.maxLevel; i++)
    {
      GameObject btn = NGUITools.AddChild(btns, btnPrefab);
      btn.transform.localPosition = new Vector2(1500f, starty);
      btn.name = (i + 1).ToString();
      if (Vars.clearLevels[i] == 0)
      {
        btn.GetComponent<LEVEL_BTN>().setImg(i + 1, true);
      }
      else
      {
        btn.GetComponent<LEVEL_BTN>().setImg(i + 1, false);
      }
      btnObj[i] = btn;

      // On the first load the loop yields every 10 buttons to move the bar, e.g. button 50 of 200
      // shows 0.25.
      if (i > 0 && i % 10 == 0 && Vars.smallList.Count == 0)
      {
        loadingBar.fillAmount = i / (float)Vars.maxLevel;
        yield return new WaitForSeconds(0.1f);
      }
    }

    tapBtn1.enabled = true;
    tapBtn2.enabled = true;
    tapBtn3.enabled = true;

    // Sorting runs only once per session, so revisiting the menu does not add duplicates to the
    // lists.
    if (Vars.smallList.Count == 0)
    {
      for (int i = 0; i < Vars.maxLevel; i++)
      {
        int size = Vars.loadedImg[i].width * Vars.loadedImg[i].height;
        // Pixel count sets the tab: over 3600 (e.g. 70x70) is large, over 900 (e.g. 40x40) is
        // medium, else small.
        if (size > 3600)
        {
          Vars.largeList.Add(i);
        }
        else if (size > 900)
        {
          Vars.middleList.Add(i);
        }
        else
        {
          Vars.smallList.Add(i);
        }
      }
    }

    // With no saved tab, open the tab holding clearLevel and select that level.
    if (Vars.tapNum == 0)
    {
      if (Vars.smallList.Contains(Vars.clearLevel))
      {
        Vars.tapNum = 1;
        Vars.smallSelectNum = Vars.clearLevel;
        PlayerPrefs.SetInt("smallSelect", Vars.clearLevel);
      }
      else if (Vars.middleList.Contains(Vars.clearLevel))
      {
        Vars.tapNum = 2;
        Vars.middleSelectNum = Vars.clearLevel;
        PlayerPrefs.SetInt("middleSelect", Vars.clearLevel);
      }
      else if (Vars.largeList.Contains(Vars.clearLevel))
      {
        Vars.tapNum = 3;
        Vars.largeSelectNum = Vars.clearLevel;
        PlayerPrefs.SetInt("largeSelect", Vars.clearLevel);
      }
    }

    int smallClear = 0;
    int middleClear = 0;
    int largeClear = 0;
    // Per-tab counts of cleared levels for the "( cleared/total )" labels.
    for (int i = 0; i < Vars.clearLevels.Length; i++)
    {
      if (Vars.clearLevels[i] == 1)
      {
        if (Vars.smallList.Contains(i))
        {
          smallClear++;
        }
        else if (Vars.middleList.Contains(i))
        {
          middleClear++;
        }
        else if (Vars.largeList.Contains(i))
        {
          largeClear++;
        }
      }
    }

    tapBtn1.gameObject.transform.Find("clearTxt").GetComponent<UILabel>().text = "( " + smallClear + "/" + Vars.smallList.Count + " )";
    tapBtn2.gameObject.transform.Find("clearTxt").GetComponent<UILabel>().text = "( " + middleClear + "/" + Vars.middleList.Count + " )";
    tapBtn3.gameObject.transform.Find("clearTxt").GetComponent<UILabel>().text = "( " + largeClear + "/" + Vars.largeList.Count + " )";

    makeBtns();
  }

  void makeBtns()
  {
    imgLoadingObj.SetActive(false);
    resetTapBtn();

    List<int> levels = new List<int>();
    int selectIdx = 0;

    if (Vars.tapNum == 1)
    {
      tapBtn1.spriteName = "small2_" + Vars.countryCode;
      levels = Vars.smallList;
      selectIdx = levels.IndexOf(Vars.smallSelectNum);
    }

    if (Vars.tapNum == 2)
    {
      tapBtn2.spriteName = "middle2_" + Vars.countryCode;
      levels = Vars.middleList;
      selectIdx = levels.IndexOf(Vars.middleSelectNum);
    }

    if (Vars.tapNum == 3)
    {
      tapBtn3.spriteName = "large2_" + Vars.countryCode;
      levels = Vars.largeList;
      selectIdx = levels.IndexOf(Vars.largeSelectNum);
    }

    int btnSize = 300;
    int btnCnt = 2;
    int startx = -150;
    int starty = 267;

    // Every button is parked off-screen first, then only the current tab's levels are laid out.
    foreach (Transform child in btns.transform)
    {
      child.localPosition = new Vector2(1500f, starty);
    }

    for (int i = 0; i < levels.Count; i++)
    {
      // Two columns 300 apart from x -150; e.g. index 5 goes to (150, 267 - 600).
      btnObj[levels[i]].transform.localPosition = new Vector2(startx + i % btnCnt * btnSize, starty - i / btnCnt * btnSize);
    }

    // Scroll so the selected row is near the top, offset 40 past the first row, but no further
    // than three rows from the list end, nor above the first row.
    int targetY = selectIdx / btnCnt * btnSize;
    if (targetY > 0)
    {
      targetY -= 40;
    }
    if (targetY > levels.Count / btnCnt * btnSize - 3 * btnSize)
    {
      targetY = levels.Count / btnCnt * btnSize - 3 * btnSize;
    }
    if (targetY < 0)
    {
      targetY = 0;
    }

    spring.target.y = targetY;
    spring.enabled = true;

    PlayerPrefs.SetInt("tapNum", Vars.tapNum);
  }

  void smallBtnClick()
  {
    if (Vars.tapNum == 1)
      return;
    Vars.tapNum = 1;
    makeBtns();
  }

  void meddleBtnClick()
  {
    if (Vars.tapNum == 2)
      return;
    Vars.tapNum = 2;
    makeBtns();
  }

  void largeBtnClick()
  {
    if (Vars.tapNum == 3)
      return;
    Vars.tapNum = 3;
    makeBtns();
  }

  void resetTapBtn()
  {
    tapBtn1.spriteName = "small1_" + Vars.countryCode;
    tapBtn2.spriteName = "middle1_" + Vars.countryCode;
    tapBtn3.spriteName = "large1_" + Vars.countryCode;
  }

  /// <summary>
  /// num is the button name, one-based, while clearLevels is zero-based.
  /// </summary>
  void selectLevel(string num)
  {
    Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);

    Vars.selectLevel = int.Parse(num);

    // A cleared level opens the resume-or-restart panel, showing a saved PNG over a dimmed base
    // image.
    if (Vars.clearLevels[int.Parse(num) - 1] == 1)
    {
      isContinue = true;
      path = Application.persistentDataPath + "/" + num + ".PNG";

      Texture2D tex = Resources.Load<Texture2D>("LEVEL/" + num);
      continueBaseTexture.mainTexture = tex;
      continueBaseTexture.color = new Color(0.3f, 0.3f, 0.3f, 0.3f);

      int longSide = 0;
      if (tex.width > tex.height)
      {
        longSide = tex.width;
      }
      else
      {
        longSide = tex.height;
      }

      // Longest side is scaled to 512, and odd sizes are rounded up to even, e.g. 30x20 gives
      // 512x342.
      float scale = 512f / longSide;
      continueBaseTexture.width = (int)(tex.width * scale) + (int)(tex.width * scale) % 2;
      continueBaseTexture.height = (int)(tex.height * scale) + (int)(tex.height * scale) % 2;

      Destroy(continueTexture.mainTexture);
      continueTexture.mainTexture = null;
      if (File.Exists(path))
      {
        byte[] bytes = File.ReadAllBytes(path);
        Texture2D savedTex = new Texture2D(1, 1);
        savedTex.LoadImage(bytes);
        savedTex.filterMode = FilterMode.Point;
        continueTexture.mainTexture = savedTex;
        continueTexture.width = continueBaseTexture.width;
        continueTexture.height = continueBaseTexture.height;
      }

      continuePanel.SetActive(true);
    }
    else
    {
      // The first unplayed level opens the tutorial, and hideHowTo then loads the level.
      int firstCheck = PlayerPrefs.GetInt("firstPlayCheck");
      if (firstCheck < 1)
      {
        firstPlay = true;
      }

      if (firstPlay == true)
      {
        showHowTo();
        PlayerPrefs.SetInt("firstPlayCheck", 2);
      }
      else
      {
        loadingPanel.SetActive(true);
        SceneManager.LoadScene("LEVEL");
      }
    }
  }

  void continueClose()
  {
    Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);

    isContinue = false;
    continuePanel.SetActive(false);
  }

  void continueRestart()
  {
    continuePanel.SetActive(false);
    Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);

    // Deleting the saved PNG makes the level start empty.
    if (File.Exists(path))
    {
      File.Delete(path);
    }

    loadingPanel.SetActive(true);
    SceneManager.LoadScene("LEVEL");
  }

  void continueGame()
  {
    continuePanel.SetActive(false);
    Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);

    loadingPanel.SetActive(true);
    SceneManager.LoadScene("LEVEL");
  }

  void Update()
  {

    // 파일 초기화 테스트용 코드
#if UNITY_EDITOR
    if (Input.GetKeyDown(KeyCode.Alpha0))
    {
      PlayerPrefs.DeleteAll();
    }
#endif

    // Back closes the top overlay in order: tutorial, resume panel, exit panel, else opens the
    // exit prompt.
    if (Input.GetKeyDown(KeyCode.Escape))
    {
      if (isHowTo == true)
      {
        hideHowTo();
      }
      else if (isContinue == true)
      {
        continueClose();
      }
      else if (isExit == true)
      {
        exitCancel();
      }
      else
      {
        exitGame();
      }
    }

    // 튜토리얼
    if (isHowTo == false)
      return;

    if (Input.GetMouseButton(0))
    {

      // Touch position in UI units about the screen centre, using the same 720x1280 base as the
      // layout.
      float xDelta = (Input.mousePosition.x - Screen.width / 2) * (720 * Vars.screenWid / Screen.width);
      float yDelta = (Input.mousePosition.y - Screen.height / 2) * (1280f / Screen.height);
      touchMove(new Vector2(xDelta, yDelta));
    }

    if (Input.GetMouseButtonUp(0))
    {
      startPos = Vector2.zero;
      isMove = false;
    }
  }

  void touchMove(Vector2 tPos)
  {
    // One swipe moves one page; isMove and startPos reset on release.
    if (isMove == true)
      return;

    if (startPos == Vector2.zero)
    {
      startPos = tPos;
    }
    else
    {
      // A drag over 200 units sets the direction: left goes to the next page, right to the
      // previous; pages run 1 to 3.
      if (startPos.x - 200 > tPos.x)
      {
        isMove = true;
        howToIdx++;
        if (howToIdx > 3)
        {
          howToIdx = 3;
        }
        else
        {
          showHowtoImg(howToIdx);
        }
      }
      else if (startPos.x + 200 < tPos.x)
      {
        isMove = true;
        howToIdx--;
        if (howToIdx < 1)
        {
          howToIdx = 1;
        }
        else
        {
          showHowtoImg(howToIdx);
        }
      }
    }
  }

  void setSoundImg()
  {
    if (Vars.snd == 0)
    {
      sndImg.spriteName = "sound_01";
    }
    else
    {
      sndImg.spriteName = "sound_02";
    }
  }

  void setSnd()
  {
    if (Vars.snd == 1)
    {
      Vars.snd = 0;
    }
    else
    {
      Vars.snd = 1;
    }

    Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);

    PlayerPrefs.SetInt("snd", Vars.snd);
    setSoundImg();

  }

  void moreGame()
  {
    Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);

    Application.OpenURL("https://play.google.com/store/apps/dev?id=DEVELOPER_ID");
    Debug.Log("moreBtn");
  }

  void exitGame()
  {

    Singleton<AdMobManager>.Instance.bannerShow_2();

    isExit = true;
    exitPanel.SetActive(true);
  }

  void exitCancel()
  {

    Singleton<AdMobManager>.Instance.bannerShow_1();

    isExit = false;
    exitPanel.SetActive(false);
  }

  void exitYes()
  {

    Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);

    Application.Quit();
  }

  void exitNo()
  {
    Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
    exitCancel();
  }

  void showHowTo()
  {
    Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);

    isHowTo = true;
    howtoPanel.SetActive(true);
    showHowtoImg(howToIdx);
  }

  void howtoNext()
  {
    howToIdx++;
    if (howToIdx > 3)
    {
      howToIdx = 3;
    }
    showHowtoImg(howToIdx);
  }

  void howtoPrev()
  {
    howToIdx--;
    if (howToIdx < 1)
    {
      howToIdx = 1;
    }

    showHowtoImg(howToIdx);
  }

  void showHowtoImg(int idx)
  {
    // The index comes from howToIdx, not idx; the two are equal at every call here.
    Texture2D tex = Resources.Load<Texture2D>("howto0" + howToIdx);
    howToImg.mainTexture = tex;
    howToImg.MakePixelPerfect();
    howToImg.transform.localScale = new Vector3(0.85f, 0.85f, 1);
    Texture2D tex2 = Resources.Load<Texture2D>("howtotext0" + howToIdx + "_" + Vars.countryCode);
    howToTxt.mainTexture = tex2;
    howToTxt.MakePixelPerfect();
    howToTxt.transform.localScale = new Vector3(0.85f, 0.85f, 1);

    for (int i = 0; i < dots.Length; i++)
    {
      dots[i].spriteName = "dot_02";
    }
    // idx must be 1 to 3 for the dots array.
    dots[idx - 1].spriteName = "dot_01";
  }

  void hideHowTo()
  {
    Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);

    isHowTo = false;
    howtoPanel.SetActive(false);

    if (firstPlay == true)
    {
      SceneManager.LoadScene("LEVEL");
    }
  }

  void setLocale()
  {
    titleImg.spriteName = "title_" + Vars.countryCode;
    titleImg.MakePixelPerfect();

    exitImg.spriteName = "exit the game_" + Vars.countryCode;
    exitYesImg.spriteName = "yes_" + Vars.countryCode;
    exitNoImg.spriteName = "no_" + Vars.countryCode;
    exitMoreImg.spriteName = "moregame_" + Vars.countryCode;

    exitImg.MakePixelPerfect();
    exitYesImg.MakePixelPerfect();
    exitNoImg.MakePixelPerfect();
    exitMoreImg.MakePixelPerfect();

    clearImg.spriteName = "clear_" + Vars.countryCode;
    renewImg.spriteName = "renew_" + Vars.countryCode;
    continueImg.spriteName = "continue_" + Vars.countryCode;

    clearImg.MakePixelPerfect();
    renewImg.MakePixelPerfect();
    continueImg.MakePixelPerfect();
  }

  void testParchase()
  {
    Singleton<AdMobManager>.Instance.Puchase(1, gameObject);
    PlayerPrefs.DeleteAll();
  }

}

// The scenes MAIN (level menu) and LEVEL (painting screen), built in code as the engine's scene files
// would hold them: every field that a script reads is wired, objects carry the names the code looks
// up, each button carries a UIButtonMessage with its handler, and prefabs are assets.
using UnityEngine;

/// <summary>
/// Each builder runs inside the engine's scene load with building set, so AddComponent wakes
/// nothing until the builder returns. Then every script is awoken at once, with all its fields
/// already wired.
/// </summary>
static class Scenes
{
  /// <summary>
  /// Without a parent the object is a scene root, and the next scene load destroys it unless it was
  /// kept.
  /// </summary>
  static GameObject Obj(string name, GameObject parent = null)
  {
    var go = new GameObject { name = name };
    if (parent != null) go.transform.parent = parent.transform;
    return go;
  }

  static T Widget<T>(string name, GameObject parent) where T : UIWidget, new() => Obj(name, parent).AddComponent<T>();
  static UISprite Sprite(string name, GameObject parent) => Widget<UISprite>(name, parent);
  static UILabel Label(string name, GameObject parent) => Widget<UILabel>(name, parent);
  static UITexture Tex(string name, GameObject parent) => Widget<UITexture>(name, parent);

  /// <summary>Makes the widget's object a button: a collider and a message to target.</summary>
  static T Button<T>(T widget, GameObject target, string functionName) where T : Component
  {
    // Program's click checks this collider. Disabling it blocks the click, so scripts can switch a
    // button off through it.
    widget.gameObject.AddComponent<BoxCollider>();
    UIButtonMessage message = widget.gameObject.AddComponent<UIButtonMessage>();
    message.target = target;
    message.functionName = functionName;
    return widget;
  }

  static UISprite Button(string name, GameObject parent, GameObject target, string functionName) =>
    Button(Sprite(name, parent), target, functionName);

  static AudioClip Clip(string name) => new AudioClip { name = name };

  public static void BuildMain()
  {
    GameObject root = Obj("StageManager");
    StageManager sm = root.AddComponent<StageManager>();
    sm.btns = Obj("btns", root);
    sm.spring = sm.btns.AddComponent<SpringPanel>();
    // The spring starts disabled so the button strip stays still. SpringPanel only moves it while
    // it is enabled.
    sm.spring.enabled = false;

    GameObject levelBtn = Obj("LEVEL_BTN");
    LEVEL_BTN level = levelBtn.AddComponent<LEVEL_BTN>();
    level.bg = Sprite("bg", levelBtn);
    level.clearImg = Sprite("clear", levelBtn);
    level.img = Tex("img", levelBtn);
    level.savedImg = Tex("savedImg", levelBtn);
    // The LEVEL_BTN script sits on the prefab root, and its button message targets that same
    // object. A click therefore calls selectLevel on the copy that was clicked.
    Button(level, levelBtn, "selectLevel");
    // As an asset the prefab is neither updated nor found. Each Instantiate points bg, clear, img
    // and savedImg at the copy's own children and wakes the copy's scripts.
    sm.btnPrefab = Engine.Asset(levelBtn);

    sm.tapBtn1 = Button("tapBtn1", root, root, "smallBtnClick");
    sm.tapBtn2 = Button("tapBtn2", root, root, "meddleBtnClick");
    sm.tapBtn3 = Button("tapBtn3", root, root, "largeBtnClick");
    // Each tab gets its own child label, and all three are named clearTxt. A lookup by that name
    // alone finds whichever active one comes first.
    foreach (UISprite tab in new[] { sm.tapBtn1, sm.tapBtn2, sm.tapBtn3 }) Label("clearTxt", tab.gameObject);
    sm.sndImg = Button("sndImg", root, root, "setSnd");
    sm.moreBtn = Button("moreBtn", root, root, "moreGame");
    sm.howtoBtn = Button("howtoBtn", root, root, "showHowTo");
    sm.titleImg = Sprite("titleImg", root);

    sm.exitPanel = Obj("exitPanel", root);
    sm.exitImg = Sprite("exitImg", sm.exitPanel);
    sm.exitYesImg = Button("exitYesImg", sm.exitPanel, root, "exitYes");
    sm.exitNoImg = Button("exitNoImg", sm.exitPanel, root, "exitNo");
    // The exit panel's more button sends the same moreGame message as moreBtn.
    sm.exitMoreImg = Button("exitMoreImg", sm.exitPanel, root, "moreGame");

    sm.continuePanel = Obj("continuePanel", root);
    sm.continueBaseTexture = Tex("continueBaseTexture", sm.continuePanel);
    sm.continueTexture = Tex("continueTexture", sm.continuePanel);
    sm.clearImg = Sprite("clearImg", sm.continuePanel);
    sm.renewImg = Button("renewImg", sm.continuePanel, root, "continueRestart");
    sm.continueImg = Button("continueImg", sm.continuePanel, root, "continueGame");
    // No field holds this close button; only its message reaches the code.
    Button("continueCloseBtn", sm.continuePanel, root, "continueClose");

    sm.howtoPanel = Obj("howtoPanel", root);
    sm.howToImg = Tex("howToImg", sm.howtoPanel);
    sm.howToTxt = Tex("howToTxt", sm.howtoPanel);
    // The dots are kept in page order, with dot1 first.
    sm.dots = new[] { Sprite("dot1", sm.howtoPanel), Sprite("dot2", sm.howtoPanel), Sprite("dot3", sm.howtoPanel) };
    Button("howtoNextBtn", sm.howtoPanel, root, "howtoNext");
    Button("howtoPrevBtn", sm.howtoPanel, root, "howtoPrev");
    Button("howtoCloseBtn", sm.howtoPanel, root, "hideHowTo");

    sm.loadingPanel = Obj("loadingPanel", root);
    // The loading bar hangs under imgLoadingObj, which is a sibling of loadingPanel, not its
    // child. Hiding one of them leaves the other visible.
    sm.imgLoadingObj = Obj("imgLoadingObj", root);
    sm.loadingBar = Sprite("loadingBar", sm.imgLoadingObj);

    ObjectPool pool = Obj("ObjectPool").AddComponent<ObjectPool>();
    pool.self = pool.transform;
    GameObject pixel = Obj("PIXEL");
    // img points at the sprite on the prefab itself, and Instantiate points it at the copy's own
    // sprite.
    pixel.AddComponent<PIXEL>().img = pixel.AddComponent<UISprite>();
    pool.pixel = Engine.Asset(pixel);

    SoundSource sound = Obj("SoundSource").AddComponent<SoundSource>();
    sound.snd_btn = Clip("snd_btn");
    sound.snd_select = Clip("snd_select");
    sound.snd_wrong = Clip("snd_wrong");
    sound.snd_clear = Clip("snd_clear");
  }

  public static void BuildLevel()
  {
    GameObject root = Obj("LevelManager");
    LevelManager lm = root.AddComponent<LevelManager>();
    lm.cam = Obj("cam", root).AddComponent<Camera>();
    lm.uiPanel = Obj("uiPanel", root);
    lm.img = Tex("img", root);
    lm.parent = Obj("parent", root);
    lm.point2 = Obj("point2", root);

    lm.pallet = Obj("pallet", lm.uiPanel);
    GameObject color = Obj("colorObj");
    // The colour prefab's button is built with no target, and Instantiate copies that null target
    // into each copy unchanged.
    Button(color.AddComponent<UISprite>(), null, "colorBtnClick");
    Label("Label", color);
    Sprite("clear", color);
    // select starts disabled, and Instantiate carries each widget's enabled state into the copies.
    Sprite("select", color).enabled = false;
    lm.colorObj = Engine.Asset(color);
    lm.palletPage = Obj("palletPage", lm.uiPanel);
    // Asset is applied before the sprite is added. The sprite still lands on the prefab, which
    // stays out of the scene.
    lm.pagePoint = Engine.Asset(Obj("pagePoint"));
    lm.pagePoint.AddComponent<UISprite>();

    lm.mistakeTxt = Label("mistakeTxt", lm.uiPanel);
    Sprite("img", lm.mistakeTxt.gameObject);
    // Fields of GameObject type take the button's object, not its sprite.
    lm.zoomInBtn = Button("zoomInBtn", lm.uiPanel, root, "zoomIn").gameObject;
    lm.zoomOutBtn = Button("zoomOutBtn", lm.uiPanel, root, "zoomOut").gameObject;
    Button("zoomResetBtn", lm.uiPanel, root, "zoomReset");
    lm.resetPixelBtn = Button("resetPixelBtn", lm.uiPanel, root, "resetPixel").gameObject;
    Sprite("select", lm.resetPixelBtn).enabled = false;
    lm.magicBtn = Button("magicBtn", lm.uiPanel, root, "magicPenClick").gameObject;
    Button("pauseBtn", lm.uiPanel, root, "pauseGame");
    lm.magicTimer = Sprite("magicTimer", lm.uiPanel).gameObject;
    lm.magicTimeTxt = Label("magicTimeTxt", lm.magicTimer);
    lm.countTxt = Label("countTxt", lm.uiPanel);
    // The count label starts disabled, so Show marks it disabled until something turns it on.
    lm.countTxt.enabled = false;

    lm.pausePanel = Obj("pausePanel", lm.uiPanel);
    lm.pauseImg = Sprite("pauseImg", lm.pausePanel);
    // home and replayGame each answer two buttons, one in the pause panel and one in the clear
    // panel.
    lm.backImg = Button("backImg", lm.pausePanel, root, "home");
    lm.continueImg = Button("continueImg", lm.pausePanel, root, "resumeGame");
    lm.renewImg = Button("renewImg", lm.pausePanel, root, "replayGame");

    lm.clearPanel = Obj("clearPanel", lm.uiPanel);
    lm.clearImg = Sprite("clearImg", lm.clearPanel);
    lm.back2Img = Button("back2Img", lm.clearPanel, root, "home");
    lm.renew2Img = Button("renew2Img", lm.clearPanel, root, "replayGame");
    lm.nextBtn = Button("nextBtn", lm.clearPanel, root, "nextGame").gameObject;
    lm.nextImg = Sprite("nextImg", lm.nextBtn);
    // The clear texture becomes a button through the generic overload, so the field keeps its
    // UITexture type.
    lm.clearTexture = Button(Tex("clearTexture", lm.clearPanel), root, "showImg");
    lm.clearGold = Label("clearGold", lm.clearPanel);
    lm.goldImg = Sprite("goldImg", lm.clearPanel);
    lm.showAdBtn = Button("showAdBtn", lm.clearPanel, root, "showAdClear").gameObject;
    lm.showAdTxtImg = Sprite("showAdTxtImg", lm.showAdBtn);
    // showCloseBtn sits under uiPanel rather than clearPanel, so hiding the clear panel does not
    // hide it.
    lm.showCloseBtn = Button("showCloseBtn", lm.uiPanel, root, "hideImg").gameObject;

    lm.savePanel = Obj("savePanel", lm.uiPanel);
    lm.loadingPanel = Obj("loadingPanel", lm.uiPanel);

    lm.unpickPanel = Obj("unpickPanel", lm.uiPanel);
    // No field holds this gold label.
    Label("myGoldTxt", lm.unpickPanel);
    lm.magicPenPanelBg = Sprite("magicPenPanelBg", lm.unpickPanel);
    lm.magicTitleImg = Sprite("magicTitleImg", lm.unpickPanel);
    lm.magicScriptImg = Sprite("magicScriptImg", lm.unpickPanel);
    lm.magicCancelImg = Button("magicCancelImg", lm.unpickPanel, root, "unpickCancel");
    lm.magicPenBtn = Button("magicPenBtn", lm.unpickPanel, root, "unpickYes").gameObject;
    lm.magicWatchImg = Sprite("magicWatchImg", lm.magicPenBtn);
    lm.adBtn = Button("adBtn", lm.unpickPanel, root, "showRewardAd").gameObject;
    Button("shopBtn", lm.unpickPanel, root, "showShopPanel");

    lm.reviewPanel = Obj("reviewPanel", lm.uiPanel);
    lm.reviewTitleImg = Sprite("reviewTitleImg", lm.reviewPanel);
    lm.reviewScriptImg = Sprite("reviewScriptImg", lm.reviewPanel);
    lm.reviewYesImg = Button("reviewYesImg", lm.reviewPanel, root, "reviewYesClick");
    lm.reviewNoImg = Button("reviewNoImg", lm.reviewPanel, root, "reviewNoClick");

    lm.shopPanel = Obj("Panel_shop", lm.uiPanel);
    // shop.manager links the shop back to the LevelManager.
    Panel_shop shop = lm.shopPanel.AddComponent<Panel_shop>();
    shop.manager = lm;
    // One label serves as myGold for both the shop and the manager.
    shop.myGold = lm.myGold = Label("myGold", lm.shopPanel);
    shop.bonusImg_1 = Sprite("bonusImg_1", lm.shopPanel);
    shop.bonusImg_2 = Sprite("bonusImg_2", lm.shopPanel);
    shop.bonusImg_3 = Sprite("bonusImg_3", lm.shopPanel);
    shop.bonusImg_4 = Sprite("bonusImg_4", lm.shopPanel);
    shop.bonus_1 = Label("bonus_1", lm.shopPanel);
    shop.bonus_2 = Label("bonus_2", lm.shopPanel);
    shop.bonus_3 = Label("bonus_3", lm.shopPanel);
    shop.bonus_4 = Label("bonus_4", lm.shopPanel);
    // All six gold buttons send buyGold to the shop object. The message carries the clicked
    // button's GameObject, so the handler receives which button was pressed.
    shop.adBtn = Button("btnGold0", lm.shopPanel, lm.shopPanel, "buyGold");
    shop.watchImg = Sprite("watchImg", shop.adBtn.gameObject);
    shop.freeImg = Sprite("freeImg", shop.adBtn.gameObject);
    // Each price label is a child of its button.
    shop.cost_1 = Label("cost_1", Button("btnGold1", lm.shopPanel, lm.shopPanel, "buyGold").gameObject);
    shop.cost_2 = Label("cost_2", Button("btnGold2", lm.shopPanel, lm.shopPanel, "buyGold").gameObject);
    shop.cost_3 = Label("cost_3", Button("btnGold3", lm.shopPanel, lm.shopPanel, "buyGold").gameObject);
    shop.cost_4 = Label("cost_4", Button("btnGold4", lm.shopPanel, lm.shopPanel, "buyGold").gameObject);
    shop.cost_5 = Label("cost_5", Button("btnGold5", lm.shopPanel, lm.shopPanel, "buyGold").gameObject);
    shop.resultPanel = Obj("resultPanel", lm.shopPanel);
    shop.resultImg = Sprite("resultImg", shop.resultPanel);
    // The shop's close button targets the LevelManager root, not the shop.
    Button("shopCloseBtn", lm.shopPanel, root, "closeShopPanel");
  }
}

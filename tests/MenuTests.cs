/*
 * Checks the level menu and its panels: each test runs the player from a fresh save, or reuses one
 * save over two runs to see what a restart keeps, then reads show dumps, echoed commands and
 * prefs; an empty Game.After result means the show printed nothing for that name.
 */
using Xunit;

/// <summary>The jobs of the level menu, scene MAIN.</summary>
public class MenuTests
{
  [Fact]
  public void LevelListShowsGreyThumbnailsSavedPicturesTicksAndCountsAfterARestart()
  {
    // The first run clears level 1 and the second starts from that save. The grey thumbnail centre
    // 0.518 equals Color.grayscale of the picture's green centre: 0.299 · 0.235 + 0.587 · 0.706 +
    // 0.114 · 0.294. Level 2, never opened, has no tick and no saved texture.
    string save = Game.NewSave();
    Game.Run(save, Script.OpenLevel1 + Script.Paint(1) + "click back2Img; wait 1; ");

    string output = Game.Run(save, Script.Menu + "show tapBtn1; show tapBtn2; show 1; show 2; ");
    Assert.Contains("clearTxt (0, 0) | label \"( 1/233 )\"", Game.After(output, "show tapBtn1"));
    Assert.Contains("label \"( 0/233 )\"", Game.After(output, "show tapBtn2"));
    string cleared = Game.After(output, "show 1");
    Assert.Contains("clear (0, 0) | sprite check", cleared);
    Assert.Contains("img (0, 0) | texture 10x10 centre (0.518, 0.518, 0.518, 1) color (1, 1, 1, 0.5)", cleared);
    Assert.Contains("savedImg (0, 0) | texture 10x10 centre (0.235, 0.706, 0.294, 1)", cleared);
    string open = Game.After(output, "show 2");
    Assert.Contains("clear (0, 0) | sprite  color (1, 1, 1, 1) disabled", open);
    Assert.Contains("savedImg (0, 0) | texture none color (1, 1, 1, 1) disabled", open);
  }

  [Fact]
  public void TabsSwitchLayOutTwoToARowScrollToTheSelectedLevelAndAreSaved()
  {
    string save = Game.NewSave();
    // Level 240 is clicked straight from the menu, and on coming back the list sits at y 860,
    // scrolled to it. The large tab then lays levels two a row, 300 apart across and down from
    // 467, puts 240 off at x 1500 and saves tapNum 3.
    string output = Game.Run(save, Script.Menu + "click 240; click howtoCloseBtn; wait 1; click pauseBtn; click backImg; wait 2; "
      + "show btns; click tapBtn3; wait 2; show tapBtn3; show btns; ");
    Assert.StartsWith("btns (0, 860)", Game.After(output, "show btns"));
    Assert.Contains("tapBtn3 (0, 0) | sprite large2_en", output);
    string large = Game.After(output, "show btns", 2);
    Assert.StartsWith("btns (0, 0)", large);
    Assert.Contains("\n  467 (-150, 267)", large);
    Assert.Contains("\n  468 (150, 267)", large);
    Assert.Contains("\n  469 (-150, -33)", large);
    Assert.Contains("\n  240 (1500, 267)", large);
    Assert.Equal("3", Game.Pref(save, "tapNum"));
  }

  [Fact]
  public void TheFirstNewLevelOpensTheTutorialThenTheLevelAndLaterOnesOpenAtOnce()
  {
    // 234, the first middle level, is the first level this save opens, so the tutorial shows
    // before any LevelManager exists; after that, 235 opens at once and prints clearLevel 234, one
    // less than the level.
    string output = Game.Run(Game.NewSave(), Script.Menu + "click 234; show howtoPanel; show LevelManager; click howtoCloseBtn; wait 1; show LevelManager; "
      + "click pauseBtn; click backImg; wait 2; click 235; wait 1; show howtoPanel; show mistakeTxt; ");
    Assert.Contains("dot1 (0, 0) | sprite dot_01", Game.After(output, "show howtoPanel"));
    Assert.Equal("", Game.After(output, "show LevelManager"));
    Assert.StartsWith("LevelManager", Game.After(output, "show LevelManager", 2));
    string second = output.Substring(output.IndexOf("click 235"));
    Assert.Equal("", Game.After(second, "show howtoPanel"));
    Assert.Contains("m  Vars.clearLevel : 234", second);
  }

  [Fact]
  public void AClearedLevelOpensTheContinuePanelToCloseContinueOrRestart()
  {
    // Escape on the continue panel only closes it with a click sound and opens no exit prompt.
    // continueImg opens the saved painting with (1,1) painted; renewImg opens it blank with the
    // colour-2 count at 21.
    string save = Game.NewSave();
    Game.Run(save, Script.OpenLevel1 + Script.Paint(1) + "click back2Img; wait 1; ");

    string output = Game.Run(save, Script.Menu + "click 1; show continuePanel; click continueCloseBtn; show continuePanel; "
      + "click 1; key Escape; show continuePanel; show exitPanel; "
      + "click 1; click continueImg; wait 1; show parent/PIXEL_1_1; click back2Img; wait 2; "
      + "click 1; click renewImg; wait 1; show parent/PIXEL_1_1; show mistakeTxt; ");
    string panel = Game.After(output, "show continuePanel");
    Assert.Contains("continueBaseTexture (0, 0) | texture 10x10 centre (0.235, 0.706, 0.294, 1) color (0.3, 0.3, 0.3, 0.3)", panel);
    Assert.Contains("continueTexture (0, 0) | texture 10x10", panel);
    Assert.Equal("", Game.After(output, "show continuePanel", 2));
    Assert.Equal("play snd_btn 1\n", Game.After(output, "key Escape"));
    Assert.Equal("", Game.After(output, "show continuePanel", 3));
    Assert.Equal("", Game.After(output, "show exitPanel"));
    Assert.Contains("PIXEL_1_1 (50, 50) | sprite rect color (1, 0.882, 0.098, 1)", Game.After(output, "show parent/PIXEL_1_1"));
    Assert.Contains("PIXEL_1_1 (50, 50) | sprite img_1 color (0.7, 0.7, 0.7, 1)", Game.After(output, "show parent/PIXEL_1_1", 2));
    Assert.Contains("label \"21\"", output.Substring(output.LastIndexOf("show mistakeTxt")));
  }

  [Fact]
  public void TheTutorialTurnsPagesByButtonsAndSwipesOfMoreThan200AndCloses()
  {
    // The current page's dot carries sprite dot_01. A swipe of 150 to the left stays on page 2,
    // 250 to the left turns to page 3, and 400 to the right goes back to page 2.
    string output = Game.Run(Game.NewSave(), Script.Menu + "click howtoBtn; click howtoNextBtn; click howtoNextBtn; click howtoNextBtn; show dot3; "
      + "click howtoPrevBtn; show dot2; down 1 600 640; move 1 450 640; up 1; show dot2; wait 0.1; "
      + "down 1 600 640; move 1 350 640; up 1; show dot3; wait 0.1; down 1 100 640; move 1 500 640; up 1; show dot2; "
      + "click howtoCloseBtn; wait 1; show howtoPanel; show StageManager; ");
    Assert.Contains("sprite dot_01", Game.After(output, "show dot3"));
    Assert.Contains("sprite dot_01", Game.After(output, "show dot2"));
    Assert.Contains("sprite dot_01", Game.After(output, "show dot2", 2));
    Assert.Contains("sprite dot_01", Game.After(output, "show dot3", 2));
    Assert.Contains("sprite dot_01", Game.After(output, "show dot2", 3));
    Assert.Equal("", Game.After(output, "show howtoPanel"));
    Assert.NotEqual("", Game.After(output, "show StageManager"));
  }

  [Fact]
  public void TheSoundButtonTurnsSoundOffAndOnAndIsSaved()
  {
    // Once sound is off, no later line plays a clip and snd 1 is saved; the second run starts with
    // sound off, and turning it on plays the click sound.
    string save = Game.NewSave();
    string off = Game.Run(save, Script.Menu + "click sndImg; show sndImg; click howtoBtn; click howtoCloseBtn; ");
    Assert.Contains("sprite sound_02", Game.After(off, "show sndImg"));
    Assert.DoesNotContain("play ", off.Substring(off.IndexOf("> click sndImg")));
    Assert.Equal("1", Game.Pref(save, "snd"));

    string on = Game.Run(save, Script.Menu + "show sndImg; click sndImg; show sndImg; ");
    Assert.Contains("sprite sound_02", Game.After(on, "show sndImg"));
    Assert.Equal("play snd_btn 1\n", Game.After(on, "click sndImg"));
    Assert.Contains("sprite sound_01", on.Substring(on.LastIndexOf("show sndImg")));
  }

  [Fact]
  public void MoreGamesOpensTheStoreAddress()
  {
    string output = Game.Run(Game.NewSave(), Script.Menu + "click moreBtn; ");
    Assert.Contains("OpenURL https://play.google.com/store/apps/dev?id=", Game.After(output, "click moreBtn"));
  }

  [Fact]
  public void TheBackKeyClosesTheTutorialThenOpensTheExitPromptWhoseNoClosesAndYesQuits()
  {
    // The first Escape only closes the tutorial; the second opens the exit prompt, swapping the
    // full banner for the smart one, and exitNoImg swaps them back. Once exitYesImg prints Quit
    // the output ends, so the show after it never runs.
    string output = Game.Run(Game.NewSave(), Script.Menu + "click howtoBtn; key Escape; show howtoPanel; show exitPanel; key Escape; show exitPanel; "
      + "click exitNoImg; show exitPanel; key Escape; click exitYesImg; show StageManager; ");
    Assert.Equal("play snd_btn 1\n", Game.After(output, "key Escape"));
    Assert.Equal("", Game.After(output, "show howtoPanel"));
    Assert.Equal("", Game.After(output, "show exitPanel"));
    Assert.Equal("", Game.After(output, "show exitPanel", 3));
    string prompt = Game.After(output, "key Escape", 2);
    Assert.Equal("banner FULL_BANNER hidden\nbanner SMART_BANNER shown\n", prompt);
    Assert.Contains("exitYesImg (0, 0) | sprite yes_en", output);
    Assert.Contains("banner FULL_BANNER shown\nbanner SMART_BANNER hidden\n", Game.After(output, "click exitNoImg"));
    Assert.EndsWith("> click exitYesImg\nplay snd_btn 1\nQuit\n", output);
  }

  [Fact]
  public void KeyZeroLeavesTheSavedData()
  {
    // Alpha0 is pressed after sound is turned off, and the saved snd 1 outlasts it.
    string save = Game.NewSave();
    Game.Run(save, Script.Menu + "click sndImg; key Alpha0; ");
    Assert.Equal("1", Game.Pref(save, "snd"));
  }
}

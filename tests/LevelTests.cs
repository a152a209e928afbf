/*
 * Drives the painting screen through whole runs of the player: each test builds a command script,
 * runs it through Game.Run (twice on one save where kept progress counts), and matches the show
 * dumps cut out by Game.After and prefs read by Game.Pref. In the dumps a cell of the selected
 * colour is grey 0.7, other unpainted ones white at alpha 0.6, a wrong tap tints the number sprite
 * at alpha 0.6, and a right one turns it to sprite rect.
 */
using System.IO;
using Xunit;

/// <summary>The painting jobs of scene LEVEL, on level 1 (10x10, three colours) unless said.</summary>
public class LevelTests
{
  [Fact]
  public void OpeningALevelShowsTheGuideAndOneNumberedButtonPerColourTenAPageWithTheFirstColourSelected()
  {
    // Level 10 has 12 colours (2 + 10 mod 11), so the palette needs two pages and palletPage dumps
    // three lines, the panel and two page points; labels count from 1, so btn_11 reads "12".
    // Sprite img_n names the button labelled n. btn_0's count 4 is the inner cells with x + y of 2
    // or 14: (1,1), (6,8), (7,7), (8,6).
    string output = Game.Run(Game.NewSave(), Script.Menu + "click tapBtn1; click 10; click howtoCloseBtn; wait 1; "
      + "show img; show btn_0; show btn_1; show btn_11; show palletPage; show parent/PIXEL_1_1; show parent/PIXEL_1_2; show mistakeTxt; ");
    Assert.Contains("texture 10x10 centre (0, 0.502, 0.502, 1) color (0.3, 0.3, 0.3, 0.4)", Game.After(output, "show img"));
    Assert.Contains("btn_0 (-288, 10) | sprite  color (1, 0.882, 0.098, 1)", output);
    Assert.Contains("select (0, 0) | sprite  color (1, 1, 1, 1)\n", Game.After(output, "show btn_0"));
    Assert.Contains("select (0, 0) | sprite  color (1, 1, 1, 1) disabled", Game.After(output, "show btn_1"));
    Assert.Contains("btn_11 (576, 10) | sprite  color (0.235, 0.706, 0.294, 1)\n  Label (0, 0) | label \"12\"", output);
    Assert.Equal(3, Game.After(output, "show palletPage").Split('\n').Length - 1);
    Assert.Contains("PIXEL_1_1 (50, 50) | sprite img_1 color (0.7, 0.7, 0.7, 1)", output);
    Assert.Contains("PIXEL_1_2 (50, 100) | sprite img_2 color (1, 1, 1, 0.6)", output);
    Assert.Contains("label \"4\"", Game.After(output, "show mistakeTxt"));
  }

  [Fact]
  public void ChoosingAColourHighlightsJustItsUnpaintedPixelsAndShowsItsCount()
  {
    // On level 1 k is 3: btn_0 holds colour 2 and btn_1 colour 0. Tap(1, 3), on colour 1 while
    // btn_0 is still selected, is wrong, so that cell keeps btn_0's tint and is not greyed when
    // btn_1 is picked. The count 22 is the inner cells with x + y of 3, 6, 9, 12 or 15: 2 + 5 + 8
    // + 5 + 2.
    string output = Game.Run(Game.NewSave(), Script.OpenLevel1 + Script.Tap(1, 3) + "click btn_1; show parent/PIXEL_1_1; show parent/PIXEL_1_2; show parent/PIXEL_2_1; show parent/PIXEL_1_3; show mistakeTxt; ");
    Assert.Contains("sprite img_1 color (1, 1, 1, 0.6)", Game.After(output, "show parent/PIXEL_1_1"));
    Assert.Contains("sprite img_2 color (0.7, 0.7, 0.7, 1)", Game.After(output, "show parent/PIXEL_1_2"));
    Assert.Contains("sprite img_2 color (0.7, 0.7, 0.7, 1)", Game.After(output, "show parent/PIXEL_2_1"));
    Assert.Contains("sprite img_3 color (1, 0.882, 0.098, 0.6)", Game.After(output, "show parent/PIXEL_1_3"));
    Assert.Contains("label \"22\" color (1, 1, 1, 1)\n  img (0, 0) | sprite  color (0.902, 0.098, 0.294, 1)", Game.After(output, "show mistakeTxt"));
  }

  [Fact]
  public void ATapPaintsTheRightColourAndCountsDownTintsAWrongOneAndADoneColourShowsItsTick()
  {
    // Colour 2 fills 21 inner cells (1 + 4 + 7 + 6 + 3 for x + y of 2, 5, 8, 11, 14), so the right
    // tap on (1,1) leaves 20 and the wrong one on (1,2) changes nothing. Once PaintColour has
    // covered them all, btn_0 shows its tick and loses label and collider, mistakeTxt prints
    // nothing and a click misses.
    string output = Game.Run(Game.NewSave(), Script.OpenLevel1 + Script.Tap(1, 1) + Script.Tap(1, 2)
      + "show parent/PIXEL_1_1; show parent/PIXEL_1_2; show mistakeTxt; " + Script.PaintColour(1, 0) + "show btn_0; show mistakeTxt; click btn_0; ");
    Assert.Contains("sprite rect color (1, 0.882, 0.098, 1)", Game.After(output, "show parent/PIXEL_1_1"));
    Assert.Contains("sprite img_2 color (1, 0.882, 0.098, 0.6)", Game.After(output, "show parent/PIXEL_1_2"));
    Assert.Contains("label \"20\"", Game.After(output, "show mistakeTxt"));
    Assert.StartsWith("btn_0 (-288, 10) | sprite  color (1, 0.882, 0.098, 1) | collider disabled\n  Label (0, 0) | label \"\"", Game.After(output, "show btn_0"));
    Assert.Contains("clear (0, 0) | sprite  color (1, 1, 1, 1)\n  select (0, 0) | sprite  color (1, 1, 1, 1) disabled", Game.After(output, "show btn_0"));
    Assert.Equal("", Game.After(output, "show mistakeTxt", 2));
    Assert.Equal("no click on btn_0\n", Game.After(output, "click btn_0", 2));
  }

  [Fact]
  public void HoldingStillThenDraggingPaintsEveryCellTheFingerEnters()
  {
    // 185, 565 is Tap(1, 1)'s point and each move goes 50 further, one cell, ending at (1,4).
    // After 0.1 s the held cell is still unpainted; after 0.2 s the drag paints every cell entered
    // with btn_0, (1,1) and (1,4) being colour 2 and (1,2) only tinted. The parent staying at its
    // start (-250, -150) shows there was no pan.
    string output = Game.Run(Game.NewSave(), Script.OpenLevel1 + "down 1 185 565; wait 0.1; show parent/PIXEL_1_1; wait 0.1; move 1 185 615; move 1 185 665; move 1 185 715; up 1; wait 0.1; "
      + "show parent/PIXEL_1_1; show parent/PIXEL_1_2; show parent/PIXEL_1_4; show parent; ");
    Assert.Contains("sprite img_1 color (0.7, 0.7, 0.7, 1)", Game.After(output, "show parent/PIXEL_1_1"));
    Assert.Contains("sprite rect color (1, 0.882, 0.098, 1)", Game.After(output, "show parent/PIXEL_1_1", 2));
    Assert.Contains("sprite img_2 color (1, 0.882, 0.098, 0.6)", Game.After(output, "show parent/PIXEL_1_2"));
    Assert.Contains("sprite rect color (1, 0.882, 0.098, 1)", Game.After(output, "show parent/PIXEL_1_4"));
    Assert.StartsWith("parent (-250, -150)\n", Game.After(output, "show parent"));
  }

  [Fact]
  public void DragsPanAndPinchesAndButtonsZoomWithinTheirLimits()
  {
    // A drag with no hold moves the parent from (-250, -150) to (0, 0) and paints nothing. Fingers
    // spreading from 100 to 600 apart give camera size 0.583; to 1100 apart they stop at the
    // minimum 0.5, where zoomInBtn dims and takes no click. Reset eases to 0.722 after 0.1 s and
    // the maximum 1 by 0.4 s, dimming zoomOutBtn and recentring the parent; one zoomIn step from 1
    // gives 0.9.
    string output = Game.Run(Game.NewSave(), Script.OpenLevel1 + "down 1 300 600; move 1 350 580; move 1 750 1200; up 1; wait 0.1; show parent; show img; show parent/PIXEL_1_1; "
      + "down 1 200 700; down 2 300 700; move 2 800 700; up 2; up 1; wait 0.1; show cam; show zoomInBtn; "
      + "down 1 200 700; down 2 300 700; move 2 1300 700; up 2; up 1; wait 0.1; show cam; show zoomInBtn; click zoomInBtn; "
      + "click zoomResetBtn; wait 0.1; show cam; wait 0.3; show cam; show zoomOutBtn; show parent; click zoomOutBtn; click zoomInBtn; wait 0.3; show cam; show zoomOutBtn; ");
    Assert.StartsWith("parent (0, 0)\n", Game.After(output, "show parent"));
    Assert.StartsWith("img (0, 0)", Game.After(output, "show img"));
    Assert.Contains("sprite img_1 color (0.7, 0.7, 0.7, 1)", Game.After(output, "show parent/PIXEL_1_1"));
    Assert.Equal("cam (0, 0) | camera size 0.583\n", Game.After(output, "show cam"));
    Assert.Equal("zoomInBtn (0, 0) | sprite  color (1, 1, 1, 1)\n", Game.After(output, "show zoomInBtn"));
    Assert.Equal("cam (0, 0) | camera size 0.5\n", Game.After(output, "show cam", 2));
    Assert.Equal("zoomInBtn (0, 0) | sprite  color (1, 1, 1, 0.5) | collider disabled\n", Game.After(output, "show zoomInBtn", 2));
    Assert.Equal("no click on zoomInBtn\n", Game.After(output, "click zoomInBtn"));
    Assert.Equal("cam (0, 0) | camera size 0.722\n", Game.After(output, "show cam", 3));
    Assert.Equal("cam (0, 0) | camera size 1\n", Game.After(output, "show cam", 4));
    Assert.Equal("zoomOutBtn (0, 0) | sprite  color (1, 1, 1, 0.5) | collider disabled\n", Game.After(output, "show zoomOutBtn"));
    Assert.StartsWith("parent (-250, -150)\n", Game.After(output, "show parent", 2));
    Assert.Equal("no click on zoomOutBtn\n", Game.After(output, "click zoomOutBtn"));
    Assert.Equal("cam (0, 0) | camera size 0.9\n", Game.After(output, "show cam", 5));
    Assert.Equal("zoomOutBtn (0, 0) | sprite  color (1, 1, 1, 1)\n", Game.After(output, "show zoomOutBtn", 2));
  }

  [Fact]
  public void TheEraserClearsWrongColoursAndLeavesRightOnes()
  {
    // With the eraser chosen, the right (1,1) stays rect and only the wrong (1,2) returns to plain
    // img_2; the count stays 20.
    string output = Game.Run(Game.NewSave(), Script.OpenLevel1 + Script.Tap(1, 1) + Script.Tap(1, 2)
      + "click resetPixelBtn; show resetPixelBtn; " + Script.Tap(1, 1) + Script.Tap(1, 2) + "show parent/PIXEL_1_1; show parent/PIXEL_1_2; show mistakeTxt; ");
    Assert.Contains("select (0, 0) | sprite  color (1, 1, 1, 1)\n", Game.After(output, "show resetPixelBtn"));
    Assert.Contains("sprite rect color (1, 0.882, 0.098, 1)", Game.After(output, "show parent/PIXEL_1_1"));
    Assert.Contains("sprite img_2 color (1, 1, 1, 0.6)", Game.After(output, "show parent/PIXEL_1_2"));
    Assert.Contains("label \"20\"", Game.After(output, "show mistakeTxt"));
  }

  [Fact]
  public void ASwipeOnThePaletteTurnsItsPageAndAShortOneSpringsBack()
  {
    // Each palette page is 720 wide, the screen width. A 200-pixel swipe left turns to page two; a
    // 50-pixel one is still moving after 0.1 s and is back at -720 by 0.5 s; a further left swipe
    // on the last page stays put, and 200 right returns to 0.
    string output = Game.Run(Game.NewSave(), Script.Menu + "click tapBtn1; click 10; click howtoCloseBtn; wait 1; "
      + "down 1 500 100; move 1 300 100; up 1; wait 0.5; show pallet; show palletPage; down 1 300 100; move 1 250 100; up 1; wait 0.1; show pallet; wait 0.4; show pallet; "
      + "down 1 300 100; move 1 100 100; up 1; wait 0.5; show pallet; down 1 100 100; move 1 300 100; up 1; wait 0.5; show pallet; show palletPage; ");
    Assert.StartsWith("pallet (-720, -500)\n", Game.After(output, "show pallet"));
    Assert.Contains("(-20, 0) | sprite  color (1, 1, 1, 1)\n  pagePoint(Clone) (20, 0) | sprite  color (1, 0.5, 0, 1)", Game.After(output, "show palletPage"));
    Assert.DoesNotContain("pallet (-720, -500)\n", Game.After(output, "show pallet", 2));
    Assert.StartsWith("pallet (-720, -500)\n", Game.After(output, "show pallet", 3));
    Assert.StartsWith("pallet (-720, -500)\n", Game.After(output, "show pallet", 4));
    Assert.StartsWith("pallet (0, -500)\n", Game.After(output, "show pallet", 5));
    Assert.Contains("(-20, 0) | sprite  color (1, 0.5, 0, 1)", Game.After(output, "show palletPage", 2));
  }

  [Fact]
  public void FinishingThePictureSavesItShowsTheClearPanelAndPaysGoldOnTheFirstClearOnly()
  {
    // Paint(1) finishes the picture: the player logs the clear, plays snd_clear and pays 5 gold.
    // clearTexture slides the panel to -2000 behind showCloseBtn, which brings it back. After
    // renew2Img a second finish pays nothing, so gold stays 5, and clears starts with 1 for level
    // 1.
    string save = Game.NewSave();
    string output = Game.Run(save, Script.OpenLevel1 + Script.Paint(1) + "show clearPanel; click clearTexture; show clearPanel; show showCloseBtn; click showCloseBtn; show clearPanel; "
      + "click renew2Img; wait 1; " + Script.Paint(1) + "show clearGold; ");
    Assert.Contains("analytics STITCH_CLEAR LEVEL 1 1 1\nplay snd_clear 1", output);
    string panel = Game.After(output, "show clearPanel");
    Assert.StartsWith("clearPanel (0, 0)", panel);
    Assert.Contains("clearTexture (0, 0) | texture 10x10 centre (0.235, 0.706, 0.294, 1)", panel);
    Assert.Contains("clearGold (0, 0) | label \"+5\"", panel);
    Assert.Contains("nextBtn (0, 0) | sprite  color (1, 1, 1, 1)\n", panel);
    Assert.StartsWith("clearPanel (-2000, 0)", Game.After(output, "show clearPanel", 2));
    Assert.StartsWith("showCloseBtn", Game.After(output, "show showCloseBtn"));
    Assert.StartsWith("clearPanel (0, 0)", Game.After(output, "show clearPanel", 3));
    Assert.Equal("", Game.After(output, "show clearGold"));
    Assert.Equal("5", Game.Pref(save, "gold"));
    Assert.StartsWith("1,0,0,", Game.Pref(save, "clears"));
  }

  [Fact]
  public void TheLastLevelOfATabGreysNext()
  {
    // 233 is the last small level, as the menu counts 233 a tab, and it has 2 + 233 mod 11 = 4
    // colours.
    string output = Game.Run(Game.NewSave(), Script.Menu + "click tapBtn1; click 233; click howtoCloseBtn; wait 1; " + Script.Paint(233) + "show nextBtn; click nextBtn; ");
    Assert.StartsWith("nextBtn (0, 0) | sprite  color (1, 1, 1, 0.5) | collider disabled", Game.After(output, "show nextBtn"));
    Assert.Equal("no click on nextBtn\n", Game.After(output, "click nextBtn"));
  }

  /// <summary>Drag-paints a whole middle or large level of two colours, row by row.</summary>
  static string DragPaint(int size)
  {
    // Cells are 500 / size pixels from x 110, y 490, the frame Script.Tap uses (110 + 50 · 1.5 =
    // 185). At size 32 a cell is 15.625, so row 1 starts at (133.4375, 513.4375); each inner row
    // is held 0.2 s at cell 1, then dragged to cell size - 2.
    float pixel = 500f / size;
    string script = "";
    for (int button = 0; button < 2; button++)
    {
      script += $"click btn_{button}; ";
      for (int y = 1; y < size - 1; y++)
      {
        script += $"down 1 {110 + pixel * 1.5f} {490 + pixel * (y + 0.5f)}; wait 0.2; ";
        for (int x = 2; x < size - 1; x++) script += $"move 1 {110 + pixel * (x + 0.5f)} {490 + pixel * (y + 0.5f)}; ";
        script += "up 1; wait 0.1; ";
      }
    }
    return script + "wait 2; ";
  }

  [Theory]
  [InlineData("tapBtn2", 242, 32, "10")]
  [InlineData("tapBtn3", 473, 64, "20")]
  public void AFirstClearInTheMiddleAndLargeTabsPaysTenAndTwenty(string tab, int level, int size, string gold)
  {
    // Levels 242 and 473 are 32 and 64 cells a side in the middle and large tabs, and a first
    // clear into a fresh save pays 10 and 20.
    string save = Game.NewSave();
    string output = Game.Run(save, Script.Menu + $"click {tab}; click {level}; click howtoCloseBtn; wait 1; " + DragPaint(size) + "show clearGold; ");
    Assert.Contains("label \"+" + gold + "\"", Game.After(output, "show clearGold"));
    Assert.Equal(gold, Game.Pref(save, "gold"));
  }

  [Fact]
  public void ProgressIsKeptByHomeAndByGoingToTheBackground()
  {
    // Going home by pauseBtn and backImg saves the picture, seen as level 1's menu thumbnail, and
    // reopening, with no tutorial this time, restores (1,1) and 20. The tap on (1,4) just before
    // the pause command is kept too, as the second run on that save opens at 19.
    string save = Game.NewSave();
    string output = Game.Run(save, Script.OpenLevel1 + Script.Tap(1, 1) + "click pauseBtn; click backImg; wait 1; show 1; click 1; wait 1; show parent/PIXEL_1_1; show mistakeTxt; "
      + Script.Tap(1, 4) + "pause; show pausePanel; ");
    Assert.Contains("savedImg (0, 0) | texture 10x10", Game.After(output, "show 1"));
    Assert.Contains("sprite rect color (1, 0.882, 0.098, 1)", Game.After(output, "show parent/PIXEL_1_1"));
    Assert.Contains("label \"20\"", Game.After(output, "show mistakeTxt"));
    Assert.StartsWith("pausePanel", Game.After(output, "show pausePanel"));

    output = Game.Run(save, Script.Menu + "click 1; wait 1; show mistakeTxt; ");
    Assert.Contains("label \"19\"", Game.After(output, "show mistakeTxt"));
  }

  [Fact]
  public void PauseByButtonOrBackKeyResumesAndReplayDeletesTheSavedPictureAndRebuildsTheLevelBlank()
  {
    // pause then resume leaves the pause panel up until continueImg; Escape opens it with the
    // smart banner and a second Escape closes it. renewImg rebuilds level 1 blank at 21 and
    // deletes the saved 1.PNG.
    string save = Game.NewSave();
    string output = Game.Run(save, Script.OpenLevel1 + Script.Tap(1, 1) + "pause; resume; show pausePanel; click continueImg; wait 0.5; show pausePanel; "
      + "key Escape; show pausePanel; key Escape; wait 0.5; show pausePanel; click pauseBtn; click renewImg; wait 1; show pausePanel; show parent/PIXEL_1_1; show mistakeTxt; ");
    Assert.StartsWith("pausePanel", Game.After(output, "show pausePanel"));
    Assert.Equal("", Game.After(output, "show pausePanel", 2));
    Assert.Contains("banner SMART_BANNER shown", Game.After(output, "key Escape"));
    Assert.StartsWith("pausePanel", Game.After(output, "show pausePanel", 3));
    Assert.Equal("", Game.After(output, "show pausePanel", 4));
    Assert.Equal("", Game.After(output, "show pausePanel", 5));
    Assert.Contains("sprite img_1 color (0.7, 0.7, 0.7, 1)", Game.After(output, "show parent/PIXEL_1_1"));
    Assert.Contains("label \"21\"", Game.After(output, "show mistakeTxt"));
    Assert.False(File.Exists(Path.Combine(save, "1.PNG")));
  }

  [Theory]
  [InlineData("reviewYesImg", "1")]
  [InlineData("reviewNoImg", null)]
  public void NextOpensTheFollowingLevelOfTheTabAndTheFifthAsksForAReviewThatYesEnds(string answer, string neverAgain)
  {
    // Split at each echoed click nextBtn, nexts[n] is what followed the nth Next; the first four
    // print clearLevel n, one less than the level opening, while the fifth shows the review panel
    // and that line only after the answer. Both answers save review 5; only Yes opens the store
    // and writes isShowReview 1, so with No Game.Pref finds no line and gives null.
    string save = Game.NewSave();
    string script = Script.OpenLevel1;
    for (int level = 1; level <= 5; level++) script += Script.Paint(level) + "click nextBtn; wait 1; ";
    string output = Game.Run(save, script + "show reviewPanel; click " + answer + "; wait 1; show mistakeTxt; ");
    string[] nexts = output.Split("> click nextBtn\n");
    for (int level = 1; level <= 4; level++) Assert.Contains("s  Vars.clearLevel : " + level + "\n", nexts[level]);
    string fifth = nexts[5].Substring(0, nexts[5].IndexOf("> click " + answer));
    Assert.DoesNotContain("Vars.clearLevel", fifth);
    Assert.StartsWith("reviewPanel", Game.After(output, "show reviewPanel"));
    Assert.Equal(neverAgain != null, Game.After(output, "click " + answer).Contains("OpenURL market://details?id="));
    Assert.Contains("s  Vars.clearLevel : 5\n", nexts[5].Substring(fifth.Length));
    Assert.Equal(neverAgain, Game.Pref(save, "isShowReview"));
    Assert.Equal("5", Game.Pref(save, "review"));
  }
}

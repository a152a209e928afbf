/*
 * Tests the shop, gold and ad features by driving the game with scripted command lines and
 * checking the printed object states and the saved prefs. Most tests go through Game.Run,
 * Game.After and Game.Pref. The tests that need a paid purchase or an early-closed video instead
 * go through RunWithSwitch, which loads player.dll in this process and flips a static flag before
 * calling Main. The commands in each script are separated by "; ", and later asserts look up text
 * by which occurrence of a command it follows.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

/// <summary>Gold, the magic pen, rewarded ads, the shop and billing, interstitials and the country code.</summary>
public class ShopTests
{
  [Fact]
  public void TheMagicPenSpendsAHundredGoldCountsDownAndPaintsEachPixelItsOwnColourForThirtySeconds()
  {
    string save = Game.NewSave();
    // The two ad clicks are expected to bring gold from 0 to 100. Spending it starts a
    // three-second countdown (3, 2, 1 one second apart), then the drag from y 665 to 715 paints
    // pixels 1_2 to 1_4.
    string output = Game.Run(save, Script.OpenLevel1 + "click magicBtn; show magicPenBtn; click magicCancelImg; show unpickPanel; "
      + "click magicBtn; click adBtn; wait 0.2; click adBtn; wait 0.2; show myGoldTxt; show magicPenBtn; click magicPenBtn; show countTxt; wait 1; show countTxt; wait 1; show countTxt; wait 1; "
      + Script.Tap(1, 2) + "down 1 185 665; wait 0.2; move 1 185 715; up 1; wait 0.1; show parent/PIXEL_1_2; show parent/PIXEL_1_3; show parent/PIXEL_1_4; show magicTimer; show magicBtn; wait 30; show magicTimer; show magicBtn; ");
    // With no gold, the pen button shows at alpha 0.7 with its collider disabled; the second
    // lookup expects alpha 1 once 100 gold is held.
    Assert.StartsWith("magicPenBtn (0, 0) | sprite  color (1, 1, 1, 0.7) | collider disabled", Game.After(output, "show magicPenBtn"));
    Assert.Equal("", Game.After(output, "show unpickPanel"));
    Assert.Contains("label \"100\"", Game.After(output, "show myGoldTxt"));
    Assert.StartsWith("magicPenBtn (0, 0) | sprite  color (1, 1, 1, 1)\n", Game.After(output, "show magicPenBtn", 2));
    Assert.Contains("label \"3\"", Game.After(output, "show countTxt"));
    Assert.Contains("label \"2\"", Game.After(output, "show countTxt", 2));
    Assert.Contains("label \"1\"", Game.After(output, "show countTxt", 3));
    Assert.Contains("sprite rect color (0.902, 0.098, 0.294, 1)", Game.After(output, "show parent/PIXEL_1_2"));
    Assert.Contains("sprite rect color (0.235, 0.706, 0.294, 1)", Game.After(output, "show parent/PIXEL_1_3"));
    Assert.Contains("sprite rect color (1, 0.882, 0.098, 1)", Game.After(output, "show parent/PIXEL_1_4"));
    // Shortly after painting, the timer fill is just under 1 and reads 29; after the 30-second
    // wait, the timer output is empty and magicBtn appears again.
    Assert.Contains("fill 0.973 color (1, 1, 1, 1)\n  magicTimeTxt (0, 0) | label \"29\"", Game.After(output, "show magicTimer"));
    Assert.Equal("", Game.After(output, "show magicBtn"));
    Assert.Equal("", Game.After(output, "show magicTimer", 2));
    Assert.StartsWith("magicBtn", Game.After(output, "show magicBtn", 2));
    // The saved gold is 0, showing that the pen consumed all 100.
    Assert.Equal("0", Game.Pref(save, "gold"));
  }

  [Fact]
  public void RewardedAdsOfTheClearPanelShopAndMagicPenPanelEachAddFiftyAndTheirButtonsComeBackWithTheNextAd()
  {
    string save = Game.NewSave();
    // Gold is earned here from the clear panel, from the shop's btnGold0 and from the pen panel's
    // adBtn.
    string output = Game.Run(save, Script.OpenLevel1 + Script.Paint(1) + "click showAdBtn; show showAdBtn; wait 0.1; show clearGold; "
      + "click renew2Img; wait 1; click magicBtn; click shopBtn; click btnGold0; show btnGold0; wait 0.1; show btnGold0; key Alpha9; "
      + "click shopCloseBtn; click adBtn; show adBtn; wait 0.1; show adBtn; show myGoldTxt; ");
    Assert.Equal("", Game.After(output, "show showAdBtn"));
    Assert.Contains("label \"+55\"", Game.After(output, "show clearGold"));
    Assert.StartsWith("btnGold0 (0, 0) | sprite  color (1, 1, 1, 0.5) | collider disabled", Game.After(output, "show btnGold0"));
    Assert.StartsWith("btnGold0 (0, 0) | sprite  color (1, 1, 1, 1)\n", Game.After(output, "show btnGold0", 2));
    Assert.Equal("", Game.After(output, "show adBtn"));
    Assert.StartsWith("adBtn", Game.After(output, "show adBtn", 2));
    Assert.Contains("label \"155\"", Game.After(output, "show myGoldTxt"));
    // The second Run below reuses the same save, so 155 must survive a restart.
    Assert.Equal("155", Game.Pref(save, "gold"));

    output = Game.Run(save, Script.Menu + "click 2; wait 1; click magicBtn; show myGoldTxt; ");
    Assert.Contains("label \"155\"", Game.After(output, "show myGoldTxt"));
  }

  [Fact]
  public void TheShopShowsGoldBadgesAndPricesAndAnUnpaidPurchaseFailsAndLeavesGoldAlone()
  {
    string save = Game.NewSave();
    // btnGold3 is the third pack, which the billing line names gold_1150, matching index 2 of the
    // sku table in the paid test.
    string output = Game.Run(save, Script.OpenLevel1 + "key Alpha9; click magicBtn; click shopBtn; show Panel_shop; click btnGold3; wait 0.1; show resultPanel; wait 2; show resultPanel; show myGold; "
      + "click shopCloseBtn; show Panel_shop; show unpickPanel; ");
    string shop = Game.After(output, "show Panel_shop");
    Assert.Contains("bonusImg_4 (0, 0) | sprite bonus_en", shop);
    Assert.Contains("freeImg (0, 0) | sprite free_en", shop);
    Assert.Contains("cost_1 (0, 0) | label \"$ 2.9\"", shop);
    Assert.Contains("cost_5 (0, 0) | label \"$ 49.9\"", shop);
    Assert.Contains("billing purchase gold_1150 unpaid", output);
    Assert.Contains("resultImg (0, 0) | sprite puchase3_en", Game.After(output, "show resultPanel"));
    Assert.Equal("", Game.After(output, "show resultPanel", 2));
    Assert.Contains("label \"0\"", Game.After(output, "show myGold"));
    Assert.Equal("", Game.After(output, "show Panel_shop", 2));
    Assert.StartsWith("unpickPanel", Game.After(output, "show unpickPanel"));
    // key Alpha9 is expected to print nothing.
    Assert.Equal("", Game.After(output, "key Alpha9"));
    // A null pref means gold was never written, because the unpaid purchase added nothing.
    Assert.Null(Game.Pref(save, "gold"));
  }

  /// <summary>Runs the game in this process, in a fresh load context, after setting a stand-in's test switch.</summary>
  static string RunWithSwitch(string save, string commands, string type, string field)
  {
    // The context is collectible, so the Unload in finally can drop the loaded player.dll after
    // each run.
    var context = new AssemblyLoadContext("game", true);
    TextReader input = Console.In;
    TextWriter output = Console.Out;
    var printed = new StringWriter();
    try
    {
      Assembly game = context.LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, "player.dll"));
      // Passing null to SetValue sets a static field, so the flag must be a static field that can
      // be set to true.
      game.GetType(type).GetField(field).SetValue(null, true);
      // Main reads its commands from standard input, so each "; " becomes a line break, one
      // command per line.
      Console.SetIn(new StringReader(commands.Replace("; ", "\n")));
      Console.SetOut(printed);
      game.GetType("Program").GetMethod("Main").Invoke(null, new object[] { new[] { save } });
    }
    finally
    {
      // Console is restored in finally so output after this call reaches the real console even
      // when Main throws.
      Console.SetIn(input);
      Console.SetOut(output);
      context.Unload();
    }
    // Exception text that the game printed itself, rather than threw, fails the test here.
    Assert.DoesNotContain("Exception", printed.ToString());
    return printed.ToString();
  }

  [Fact]
  public void APaidPurchaseIsConsumedTrackedAndAddsItsPacksGold()
  {
    string save = Game.NewSave();
    string buys = "";
    // Buys packs 1 to 5 in turn, each followed by its own show myGold, so the nth lookup reads the
    // total after the nth purchase.
    for (int pack = 1; pack <= 5; pack++) buys += $"click btnGold{pack}; wait 0.1; show myGold; ";
    string output = RunWithSwitch(save, Script.OpenLevel1 + "click magicBtn; click shopBtn; " + buys + "show resultPanel; click shopCloseBtn; show myGoldTxt; ",
      "AndroidInAppPurchaseManager", "Pays");
    // Running totals: 300, then 300+550=850, 850+1150=2000, 2000+3600=5600, 5600+6250=11850.
    string[] gold = { "300", "850", "2000", "5600", "11850" };
    string[] sku = { "gold_300", "gold_550", "gold_1150", "gold_3600", "gold_6250" };
    for (int pack = 1; pack <= 5; pack++)
    {
      // Each paid purchase prints a GPA.n order line numbered by pack, and is then consumed and
      // logged to analytics in that order.
      Assert.Contains($"billing purchase {sku[pack - 1]} paid\nGPA.{pack}\n", output);
      Assert.Contains($"billing consume {sku[pack - 1]}\nanalytics PURCHASE {sku[pack - 1]} 1 1\n", output);
      Assert.Contains($"label \"{gold[pack - 1]}\"", Game.After(output, "show myGold", pack));
    }
    Assert.Contains("resultImg (0, 0) | sprite puchase1_en", Game.After(output, "show resultPanel"));
    Assert.Contains("label \"11850\"", Game.After(output, "show myGoldTxt"));
    Assert.Equal("11850", Game.Pref(save, "gold"));
  }

  [Fact]
  public void ARewardedVideoClosedEarlyGivesNothing()
  {
    string save = Game.NewSave();
    // With ViewerClosesEarly set, the rewarded video ends before the reward, so gold stays at 0
    // and is never saved.
    string output = RunWithSwitch(save, Script.OpenLevel1 + "click magicBtn; click adBtn; wait 0.2; show myGoldTxt; ", "AndroidAdMobController", "ViewerClosesEarly");
    Assert.Contains("rewarded video closed early", output);
    Assert.Contains("label \"0\"", Game.After(output, "show myGoldTxt"));
    Assert.Null(Game.Pref(save, "gold"));
  }

  [Fact]
  public void InterstitialsShowOnEverySecondSmallReplayEveryOtherReplayAndHomeHidingTheBannerWhileOpen()
  {
    string output = Game.Run(Game.NewSave(), Script.OpenLevel1 + "click pauseBtn; click renewImg; wait 1; click pauseBtn; click renewImg; wait 1; "
      + "click pauseBtn; click backImg; wait 2; click tapBtn2; click 234; wait 1; click pauseBtn; click renewImg; wait 1; ");
    // Splitting on the echoed command makes element 1 the text after the first replay, element 2
    // after the second and element 3 after the third.
    string[] replays = output.Split("> click renewImg\n");
    // The first replay shows no interstitial; the second does.
    Assert.DoesNotContain("interstitial", replays[1]);
    // Both banners hide before the interstitial opens, and only FULL_BANNER comes back after it
    // closes.
    string shown = "banner FULL_BANNER hidden\nbanner SMART_BANNER hidden\ninterstitial opened\n";
    string closed = "interstitial closed\nbanner FULL_BANNER shown\nbanner SMART_BANNER hidden\n";
    // The echoed wait lines are removed so the open and close sequences sit next to each other.
    Assert.Contains(shown + closed, replays[2].Replace("> wait 1\n", ""));
    // Going home through backImg shows an interstitial, and the replay after it shows one again.
    Assert.Contains(shown, Game.After(output, "click backImg"));
    Assert.Contains(shown + closed, replays[3].Replace("> wait 1\n", ""));
  }

  [Theory]
  [InlineData("ko_KR.UTF-8", "kr")]
  [InlineData("ja_JP.UTF-8", "jp")]
  public void TheMachinesRegionPicksTheLocalisedSpritesAndTutorialTexts(string lang, string code)
  {
    // The lang value is passed as Game.Run's third argument. The expected kr or jp suffix must
    // then appear on the title sprite, the tutorial text file and the pause sprite.
    string output = Game.Run(Game.NewSave(), Script.Menu + "show titleImg; click tapBtn1; click 1; show howToTxt; click howtoCloseBtn; wait 1; click pauseBtn; show pauseImg; ", lang);
    Assert.Contains("sprite title_" + code, Game.After(output, "show titleImg"));
    Assert.Contains("file howtotext01_" + code, Game.After(output, "show howToTxt"));
    Assert.Contains("sprite pause_" + code, Game.After(output, "show pauseImg"));
  }

  [Fact]
  public void KeyZeroInALevelLeavesTheSavedData()
  {
    string save = Game.NewSave();
    Game.Run(save, Script.OpenLevel1 + "key Alpha0; ");
    // firstPlayCheck still reads "2" after Alpha0 is pressed inside a level.
    Assert.Equal("2", Game.Pref(save, "firstPlayCheck"));
  }
}

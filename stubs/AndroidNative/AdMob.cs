// Stand-in for the Android plug-in's AdMob ads: a banner shows and hides (printed); an interstitial
// loads when asked and, when shown, opens and closes; a rewarded video loads when asked and, when
// shown, is watched to the end unless a test's own call sets ViewerClosesEarly. Every answer comes
// on a later frame, never inside the call.
using System;
using UnityEngine;

public enum GADBannerSize { BANNER, FULL_BANNER, MEDIUM_RECTANGLE, SMART_BANNER }

public class GoogleMobileAdBanner
{
  readonly GADBannerSize size;

  internal GoogleMobileAdBanner(GADBannerSize size) => this.size = size;

  public Action<GoogleMobileAdBanner> OnFailedLoadingAction = delegate { };

  public void Show() => Console.WriteLine("banner " + size + " shown");
  public void Hide() => Console.WriteLine("banner " + size + " hidden");
  public void Refresh() { }
}

public class AndroidAdMob
{
  public static readonly AndroidAdMob Client = new AndroidAdMob();

  public event Action OnInterstitialLoaded = delegate { };
  public event Action OnInterstitialOpened = delegate { };
  public event Action OnInterstitialClosed = delegate { };

  public void Init(string bannersUnitId) { }
  public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size) => new GoogleMobileAdBanner(size);
  public void SetInterstisialsUnitID(string unitId) { }
  public void LoadInterstitialAd() => Engine.later.Add(() => OnInterstitialLoaded());

  public void ShowInterstitialAd() => Engine.later.Add(() =>
  {
    Console.WriteLine("interstitial opened");
    OnInterstitialOpened();
    Engine.later.Add(() =>
    {
      Console.WriteLine("interstitial closed");
      OnInterstitialClosed();
    });
  });
}

public class AndroidAdMobController
{
  /// <summary>Only a test's own call sets this: the viewer closes the next videos before their end.</summary>
  public static bool ViewerClosesEarly;

  public event Action OnRewardedVideoLoaded = delegate { };
  public event Action OnRewardedVideoAdClosed = delegate { };
  public event Action<string, int> OnRewarded = delegate { };

  public void SetRewardedVideoAdUnitID(string unitId) { }
  public void LoadRewardedVideo() => Engine.later.Add(() => OnRewardedVideoLoaded());

  public void ShowRewardedVideo() => Engine.later.Add(() =>
  {
    Console.WriteLine("rewarded video " + (ViewerClosesEarly ? "closed early" : "watched"));
    if (!ViewerClosesEarly) OnRewarded("reward", 1);
    OnRewardedVideoAdClosed();
  });
}

public class AndroidGoogleAnalytics
{
  public void SendEvent(string category, string action, string label, int value) =>
    Console.WriteLine("analytics " + category + " " + action + " " + label + " " + value);
}

namespace SA.Common.Pattern
{
  public static class Singleton<T> where T : new()
  {
    public static T Instance { get; } = new T();
  }
}

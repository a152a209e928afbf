/*
 * Sets up Android AdMob banners, interstitials and rewarded video along with Google Play billing
 * on one singleton, and reports outcomes to scene objects through SendMessage. Init has to run
 * first: it creates two banners, subscribes handlers to the plugin events, starts the first
 * interstitial and rewarded loads, reads the device locale and connects billing. Ad readiness is
 * held in IsInterstisialsAdReady and isRewardLoaded. Load events set these flags, show or open
 * events clear them, and each close handler requests the next ad. A purchase remembers its
 * receiver GameObject, buys the SKU for the given index, consumes it on success and reports
 * complete, failed or cancelled to that receiver.
 */
using UnityEngine;
using System;

public class AdMobManager : Singleton<AdMobManager>
{
  #region Android Right Cilck & Copy

  /// <summary>
  /// The banner unit ID is also the ID passed to AndroidAdMob.Client.Init.
  /// </summary>
  private const string MY_BANNERS_AD_UNIT_ID = "YOUR_BANNER_AD_UNIT_ID" ;
  private const string MY_INTERSTISIALS_AD_UNIT_ID = "YOUR_INTERSTITIAL_AD_UNIT_ID";

  private const string MY_REWARD_AD_UNIT_ID = "YOUR_REWARDED_AD_UNIT_ID";


  GoogleMobileAdBanner banner;
  GoogleMobileAdBanner banner2;
	public bool IsInterstisialsAdReady = false;

  public string countryCode = string.Empty;

  public bool isInit = false;
  public void Init()
  {

    // Init runs only once, so repeated calls cannot create extra banners or subscribe the handlers
    // twice.
    if (isInit == true)
      return;

    isInit = true;
    AndroidAdMob.Client.Init(MY_BANNERS_AD_UNIT_ID);
    
    // A tablet gets a medium rectangle, and a phone picks its banner size from the aspect ratio.
    if(isTablet() == true) banner = AndroidAdMob.Client.CreateAdBanner(TextAnchor.UpperCenter, GADBannerSize.MEDIUM_RECTANGLE);
    else
    {
      // Screen.height / 2 is integer division. At 1080x2160, 1080 <= 1080 gives BANNER. At
      // 1080x1920, 1080 <= 960 is false, so FULL_BANNER is used.
      if(Screen.width <= Screen.height / 2)
        banner = AndroidAdMob.Client.CreateAdBanner(TextAnchor.UpperCenter, GADBannerSize.BANNER);
      else
        banner = AndroidAdMob.Client.CreateAdBanner(TextAnchor.UpperCenter, GADBannerSize.FULL_BANNER);
    }
    // Both banners sit at upper center, and the bannerShow_1 and bannerShow_2 methods keep only
    // one of them visible at a time.
    banner2 = AndroidAdMob.Client.CreateAdBanner(TextAnchor.UpperCenter, GADBannerSize.SMART_BANNER);


    // Each failure handler refreshes its own banner, so a failed load is retried at once.
    banner.OnFailedLoadingAction += bannerLoadFailed;
    banner2.OnFailedLoadingAction += banner2LoadFailed;

    AndroidAdMob.Client.SetInterstisialsUnitID(MY_INTERSTISIALS_AD_UNIT_ID);
    AndroidAdMob.Client.OnInterstitialLoaded += OnInterstisialsLoaded;
    AndroidAdMob.Client.OnInterstitialOpened += OnInterstisialsOpen;
    AndroidAdMob.Client.OnInterstitialClosed += OnInterstitialClose;
    // This first load is what eventually raises OnInterstitialLoaded and makes ShowInterstitialAd
    // usable.
    LoadInterstitialAd();


    //Rewarded Ad
    SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.SetRewardedVideoAdUnitID(MY_REWARD_AD_UNIT_ID);
    SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnRewardedVideoLoaded += HandleOnRewardedVideoLoaded;
    SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnRewardedVideoAdClosed += HandleOnRewardedVideoAdClosed;
    SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnRewarded += OnRewarded;
    // ConfigureAds starts the first rewarded video load through RequestAd.
    ConfigureAds();

    // getCountryCode writes Vars.countryCode.
    getCountryCode();
    setBilling();


  }

  /// <summary>
  /// Converts the pixel size to inches using dpi. A diagonal above 6.5 inches counts as a tablet.
  /// For example, 1200x1920 at 240 dpi is 5 by 8 inches, which gives about 9.43 and counts as a
  /// tablet.
  /// </summary>
  private bool isTablet()
  {
    float wid = Screen.width / Screen.dpi;
    float hei = Screen.height / Screen.dpi;

    float diagonal = Mathf.Sqrt(Mathf.Pow(wid, 2) + Mathf.Pow(hei, 2));
    if (diagonal > 6.5)
    {
      return true;

    }else
    return false;
  }
  void OnInterstisialsLoaded()
  {
    IsInterstisialsAdReady = true;
  }

  void OnInterstisialsOpen()
  {
    // The flag is cleared when the ad opens, not when it is shown, so the ready state lasts until
    // the plugin confirms the open.
    IsInterstisialsAdReady = false;

  }
  /// <summary>
  /// Closing an interstitial brings back the first banner and preloads the next interstitial.
  /// </summary>
  void OnInterstitialClose()
  {
    bannerShow_1();
    LoadInterstitialAd();

  }

  void LoadInterstitialAd()
  {
    if (Application.platform == RuntimePlatform.Android)
      AndroidAdMob.Client.LoadInterstitialAd();
  }

  /// <summary>
  /// When no interstitial is ready, no ad is shown this time. A load is requested and the first
  /// banner stays up. When one is ready, both banners are hidden while it shows.
  /// </summary>
  public void ShowInterstitialAd()
  {
    if (IsInterstisialsAdReady == true)
    {
      if (Application.platform == RuntimePlatform.Android)
        AndroidAdMob.Client.ShowInterstitialAd();

      bannerHide();
    }else
    {
      LoadInterstitialAd();
      bannerShow_1();
    }


  }
  /// <summary>
  /// The argument is ignored, and the stored banner field is refreshed.
  /// </summary>
  public void bannerLoadFailed(GoogleMobileAdBanner obj)
  {
    banner.Refresh();
  }
  public void banner2LoadFailed(GoogleMobileAdBanner obj)
  {
    banner2.Refresh();
  }
  public void bannerHide()
  {

    if (Application.platform == RuntimePlatform.Android)
    {
      banner.Hide();
      banner2.Hide();
    }
    
  }
  /// <summary>
  /// Unlike bannerShow_1, this leaves banner2 in whatever state it was already in.
  /// </summary>
  public void bannerShow()
  {
    if (Application.platform == RuntimePlatform.Android)
      banner.Show();

  }
  public void bannerShow_1()
  {
    if (Application.platform == RuntimePlatform.Android)
    {
      banner.Show();
      banner2.Hide();
    }
  }
  public void bannerShow_2()
  {
    if (Application.platform == RuntimePlatform.Android)
    {
      banner.Hide();
      banner2.Show();
    }
  }

  /// <summary>
  /// isRewardLoaded is set by the loaded event and cleared on show. completedAd records whether
  /// OnRewarded fired between showing and closing.
  /// </summary>
  private bool isRewardLoaded = false;
  private bool completedAd = false;
  #region AdMob Handlers


  private void ConfigureAds()
  {
    RequestAd();
  }
  public void RequestAd()
  {
    SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.LoadRewardedVideo();
  }

  public bool isRewardAdsReady()
  {
    return isRewardLoaded;
  }

  private void HandleOnRewardedVideoLoaded()
  {
    isRewardLoaded = true;
    // Each listener is notified only if it exists in the current scene.
    if (GameObject.Find("Panel_shop")) GameObject.Find("Panel_shop").SendMessage("adBtnEnable");
    if (GameObject.Find("LevelManager")) GameObject.Find("LevelManager").SendMessage("adBtnEnable");
  }

  /// <summary>
  /// Does nothing until a rewarded video has loaded. Both flags are reset before showing, so a
  /// reward from an earlier video cannot count for this one.
  /// </summary>
  public void rewardAdsShow()
  {
    if (isRewardAdsReady() == true)
    {
      isRewardLoaded = false;
      completedAd = false;
      SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.ShowRewardedVideo();
    }
  }

  private void OnRewarded(string id, int cnt)
  {
    completedAd = true;
  }

  /// <summary>
  /// LevelManager gets showAdComplete if the reward event arrived before the close, and
  /// showAdCancel otherwise. The next video is then requested either way.
  /// </summary>
  private void HandleOnRewardedVideoAdClosed()
  {
    if (completedAd == true)
    {
      if (GameObject.Find("LevelManager")) GameObject.Find("LevelManager").SendMessage("showAdComplete");
    }
    else
    {
      if (GameObject.Find("LevelManager")) GameObject.Find("LevelManager").SendMessage("showAdCancel");
    }
    RequestAd();
  }



  #endregion
  #endregion
  #region unity admob
  /// <summary>
  /// Forwards to the AdMob rewarded video path.
  /// </summary>
  public void unityAdsShow()
  {
    rewardAdsShow();
  }
  #endregion




  #region GetCountryCode
  /// <summary>
  /// Reads the default java.util.Locale country and lowercases it. Values containing "kr" or "jp"
  /// are kept, and every other value becomes "en". For example, "US" gives "us", which becomes
  /// "en". On other platforms Vars.countryCode keeps its default.
  /// </summary>
  private void getCountryCode()
  {
		if (Application.platform == RuntimePlatform.Android) {
			using (AndroidJavaClass cls = new AndroidJavaClass("java.util.Locale")) {
				using (AndroidJavaObject locObj = cls.CallStatic<AndroidJavaObject>("getDefault")) {
					Vars.countryCode = locObj.Call<string> ("getCountry").ToLower();
					if (Vars.countryCode.Contains ("kr") == true)
					{

					} else if (Vars.countryCode.Contains ("jp") == true)
					{

					} else
					{
						Vars.countryCode = "en";

					}
				}



			}
		}
  }
  #endregion




  #region IAP

  /// <summary>
  /// The handlers are registered before Connect so that the setup-finished event is not missed.
  /// </summary>
  private void setBilling()
  {

    //google 인앱 결제 이벤트 등록 
    Debug.Log("setBilling");
    AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
    AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
    AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;




    AndroidInAppPurchaseManager.Client.Connect();
  }

  private void OnBillingConnected(BillingResult result)
  {
    Debug.Log("OnBillingConnected");
    // The handler removes itself, so it handles one setup result only.
    AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
    if (result.IsSuccess)
    {
      Debug.Log("OnBillingConnected  IsSuccess");
      //결제 보유 물품 불러오기
      AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
      AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;

    }
    else
    {

    }
  }
  public bool isInited = false;
  /// <summary>
  /// On success, marks billing as ready and copies each matching product's localized price into
  /// Vars.iapCost, from index 0 for gold_300 to index 4 for gold_6250. Unmatched SKUs are ignored,
  /// and prices that are never found keep their defaults.
  /// </summary>
  private void OnRetrieveProductsFinised(BillingResult result)
  {
    Debug.Log("OnRetrieveProductsFinised");
    AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;

    if (result.IsSuccess)
    {
      isInited = true;
      Debug.Log("-----------------------------------------");
      Debug.Log("-----------------------------------------");
      Debug.Log("-----------------------------------------");
      Debug.Log("-----------------------------------------");
      //불러온 결제 물품 
      foreach (GoogleProductTemplate tpl in AndroidInAppPurchaseManager.Client.Inventory.Products)
      {
        Debug.Log("tpl.SKU : " + tpl.SKU);
        if (tpl.SKU.Contains ("gold_300") == true)
        {
          Vars.iapCost [0] = tpl.LocalizedPrice;  
        } else if (tpl.SKU.Contains ("gold_550") == true)
        {
          Vars.iapCost [1] = tpl.LocalizedPrice;  
        } else if (tpl.SKU.Contains ("gold_1150") == true)
        {
          Vars.iapCost [2] = tpl.LocalizedPrice; 
        } else if (tpl.SKU.Contains ("gold_3600") == true)
        {
          Vars.iapCost [3] = tpl.LocalizedPrice; 
        } else if (tpl.SKU.Contains ("gold_6250") == true)
        {
          Vars.iapCost [4] = tpl.LocalizedPrice;
        }

      }

    }
    else
    {

    }
  }

  private void OnProductPurchased(BillingResult result)
  {
    //결제 성공 
    if (result.IsSuccess)
    {
      Debug.Log(result.Purchase.OrderId);
      // Completion is not reported here. It follows only after the consume succeeds, in
      // OnProductConsumed.
      if (result.Purchase.OrderId.Contains("GPA.")) { consume(result.Purchase.SKU); }//정상 결제 
      else { puchaseFailed(); }//비정상 결제


    }
    else if (result.response == 7)//결제 아이템 아직 소비 못함
    {
      consume(result.Purchase.SKU);
    }
    else if (result.response == -1005) //사용자 결제 중단
    {
      puchaseCancel();
    }
    else //결제 실패 
    {
      puchaseFailed();
    }
  }
  private void OnProductConsumed(BillingResult result)
  {

    // A successful consume logs an analytics PURCHASE event and then sends puchaseComplete.
    if (result.IsSuccess) { OnProcessingConsumeProduct(result.Purchase); }
    else
    {

    }
  }
  void OnProcessingConsumeProduct(GooglePurchaseTemplate Purchase)
  {


    //이벤트 태깅 
    SA.Common.Pattern.Singleton<AndroidGoogleAnalytics>.Instance.SendEvent("PURCHASE", Purchase.SKU, "1", 1);

    puchaseComplete();
  }

  /// <summary>
  /// Set by Puchase. The three result methods below send their messages to it.
  /// </summary>
  private GameObject receiveObj;
  private void puchaseCancel()
  {
    receiveObj.SendMessage("puchaseCancel");
  }
  private void puchaseFailed()
  {
    receiveObj.SendMessage("puchaseFailed");
  }
  private void puchaseComplete()
  {
    receiveObj.SendMessage("puchaseComplete");
  }

  /// <summary>
  /// idx is 1-based, so idx n buys the product whose price sits in Vars.iapCost[n - 1]. For
  /// example, idx 3 buys gold_1150, whose price is in iapCost[2].
  /// </summary>
  public void Puchase(int idx, GameObject receiver)
  {
    receiveObj = receiver;
    string id = string.Empty;
    switch (idx)
    {
      case 1:
        id = "gold_300";
        break;
      case 2:
        id = "gold_550";
        break;
      case 3:
        id = "gold_1150";
        break;
      case 4:
        id = "gold_3600";
        break;
      case 5:
        id = "gold_6250";
        break;
    }
    AndroidInAppPurchaseManager.Client.Purchase(id);
  }
  public void consume(string SKU)
  {
    AndroidInAppPurchaseManager.Client.Consume(SKU);
  }
  #endregion

  #region Back Key

  /// <summary>
  /// Unity calls this with true when the app goes to the background, and the running level is then
  /// told to pause.
  /// </summary>
  private void OnApplicationPause(bool yn)
  {
    if (yn == true && GameObject.Find("LevelManager"))
    {
      GameObject.Find("LevelManager").SendMessage("pauseGame");
    }
  }
  #endregion
}

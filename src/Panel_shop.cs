/*
 * Drives the shop panel. init localizes sprites by Vars.countryCode and fills prices from
 * Vars.iapCost. buyGold records which button was pressed and either shows an ad or starts a
 * purchase through AdMobManager. The puchase result methods show a status image for two seconds.
 * On completion the stored buyNum decides how much gold is added, and the total is saved to
 * PlayerPrefs and shown both here and in the LevelManager.
 */
using UnityEngine;

public class Panel_shop : MonoBehaviour
{
  public LevelManager manager;
  public UISprite bonusImg_1;
  public UISprite bonusImg_2;
  public UISprite bonusImg_3;
  public UISprite bonusImg_4;
  public UISprite watchImg;
  public UISprite freeImg;

  public UILabel myGold;
  public UILabel bonus_1;
  public UILabel bonus_2;
  public UILabel bonus_3;
  public UILabel bonus_4;
  public UILabel cost_1;
  public UILabel cost_2;
  public UILabel cost_3;
  public UILabel cost_4;
  public UILabel cost_5;
  public UISprite adBtn;

  /// <summary>
  /// Set by buyGold and read later by puchaseComplete, so it must still hold the pending purchase
  /// when that runs.
  /// </summary>
  int buyNum = 0;

  public GameObject resultPanel;
  public UISprite resultImg;

  void init()
  {
    resultPanel.SetActive(false);
    bonusImg_1.spriteName = "bonus_" + Vars.countryCode;
    bonusImg_2.spriteName = "bonus_" + Vars.countryCode;
    bonusImg_3.spriteName = "bonus_" + Vars.countryCode;
    bonusImg_4.spriteName = "bonus_" + Vars.countryCode;

    bonusImg_1.MakePixelPerfect();
    bonusImg_2.MakePixelPerfect();
    bonusImg_3.MakePixelPerfect();
    bonusImg_4.MakePixelPerfect();

    freeImg.spriteName = "free_" + Vars.countryCode;
    freeImg.MakePixelPerfect();


    // Each label sits 10 units right of its image, using the width just set by MakePixelPerfect,
    // so the sprite swap above must come first.
    bonus_1.transform.localPosition = bonusImg_1.transform.localPosition + new Vector3(bonusImg_1.width + 10, 0, 0);
    bonus_2.transform.localPosition = bonusImg_2.transform.localPosition + new Vector3(bonusImg_2.width + 10, 0, 0);
    bonus_3.transform.localPosition = bonusImg_3.transform.localPosition + new Vector3(bonusImg_3.width + 10, 0, 0);
    bonus_4.transform.localPosition = bonusImg_4.transform.localPosition + new Vector3(bonusImg_4.width + 10, 0, 0);

    watchImg.spriteName = "watch_" + Vars.countryCode;
    // Vars.iapCost needs at least five entries.
    cost_1.text = Vars.iapCost[0];
    cost_2.text = Vars.iapCost[1];
    cost_3.text = Vars.iapCost[2];
    cost_4.text = Vars.iapCost[3];
    cost_5.text = Vars.iapCost[4];
    setMyGold();
  }

  void setMyGold()
  {
    myGold.text = Vars.gold.ToString();
  }

  void adBtnEnable()
  {
    adBtn.alpha = 1;
    adBtn.GetComponent<BoxCollider>().enabled = true;
  }


  void buyGold(GameObject obj)
  {
    // The character at index 7 of the button's name is the pack number, so a name with 3 at that
    // position gives buyNum 3.
    buyNum = int.Parse(obj.name.Substring(7, 1));

    if (buyNum == 0)
    {
      // The ad button stays dimmed and unclickable until adBtnEnable runs.
      adBtn.alpha = 0.5f;
      adBtn.GetComponent<BoxCollider>().enabled = false;
      manager.showAdShop();
    }
    else
    {
      Singleton<AdMobManager>.Instance.Puchase(buyNum, gameObject);
    }
  }


  void puchaseCancel()
  {
    resultPanel.SetActive(true);
    resultImg.spriteName = "puchase2_" + Vars.countryCode;
    resultImg.MakePixelPerfect();
    Invoke("hideResult", 2f);
  }

  void puchaseFailed()
  {
    resultPanel.SetActive(true);
    resultImg.spriteName = "puchase3_" + Vars.countryCode;
    resultImg.MakePixelPerfect();
    Invoke("hideResult", 2f);
  }

  void puchaseComplete()
  {
    resultPanel.SetActive(true);
    resultImg.spriteName = "puchase1_" + Vars.countryCode;
    resultImg.MakePixelPerfect();
    Invoke("hideResult", 2f);

    // A buyNum of 1 to 5 adds 300, 550, 1150, 3600 or 6250 gold; any other value adds nothing, but
    // the total is still saved.
    if (buyNum == 1)
    {
      Vars.gold += 300;
    }
    else if (buyNum == 2)
    {
      Vars.gold += 550;
    }
    else if (buyNum == 3)
    {
      Vars.gold += 1150;
    }
    else if (buyNum == 4)
    {
      Vars.gold += 3600;
    }
    else if (buyNum == 5)
    {
      Vars.gold += 6250;
    }

    PlayerPrefs.SetInt("gold", Vars.gold);

    setMyGold();
    manager.setGold();
  }

  void hideResult()
  {
    resultPanel.SetActive(false);
  }

}

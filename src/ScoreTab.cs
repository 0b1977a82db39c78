/*
 * Runs the score screen after a run. Each Show updates the new-best label and re-applies the
 * selected car and driver. Rewards run only when the game state is Ended: it switches to Idle,
 * shows social brag rewards, awards mystery boxes, and when the reward panel closes may offer the
 * Nut Doubler promotion.
 */
using UnityEngine;
using System;
using System.Collections;
using Toolbox;
using Common.Support;

public class ScoreTab : UITab {

  // Inspector-assigned fields
  public SpriteMeshGlyphExt newBestText;
  public ParticleSystem confetti;

  // Private fields
  SocialBrag socialBrag;

  /*
   * UITab
   */
  protected override void Awake () {
    base.Awake();
    socialBrag = GetComponentInChildren<SocialBrag>();
  }

  protected override void Start () {
    base.Start();
  }

  public override void Show () {
    base.Show();
    newBestText.visible = CurrentGame.instance.highScore;
    PlayerCarId tempCarId = PlayerCarHelper.GetSelectedCar();
    PlayerCarHelper.SwapCar(tempCarId);
    PlayerCarDriverId tempDriverId = PlayerCarHelper.GetSelectedDriver();
    PlayerCarHelper.SwapDriver(tempDriverId);
    // Switching to Idle straight away means a later Show skips this block, so rewards are granted
    // once per run.
    if (GameStateManager.state == GameState.Ended) {
      GameStateManager.instance.ChangeState(GameState.Idle);

      // Social brag rewards
      socialBrag.ShowRewards(Config.misc.socialBragRewards && CurrentGame.instance.highScore);

      // Mystery boxes
      var boxesToAward = 0;
      var specialBoxesToAward = 0;
      if (CurrentGame.instance.dailyChallenge) {
        var index = DailyChallenge.instance.lastCompletedIndex;
        if (Config.dailyChallenge.dayList[index].prize == DailyChallengePrize.MysteryBox) {
          var quantity = Config.dailyChallenge.dayList[index].quantity;
          boxesToAward += quantity;
        }
      }
      boxesToAward += CurrentGame.instance.mysteryBoxCount;
      if (CurrentGame.instance.weeklyChallenge) {
        specialBoxesToAward++;
      }
      // The promotion check waits for the award coroutine, so it runs only after the reward panel
      // has closed.
      StartCoroutine(Coroutines.WaitForCoroutineThenDoAction(this, AwardMysteryBoxesCR(boxesToAward, specialBoxesToAward), () => {
        // Nut Doubler promotion
        if (BoostsManager.instance.GetCount(BoostType.NutDoubler) == 0 && Config.promotions.promoteNutDoubler && ShopIAP.instance.cacheState == ShopIAPCacheState.ProductsAvailable) {
          var len = Config.promotions.nutDoublerGames.Length;
          for (int i = 0; i < len; i++) {
            if (PersistentData.lifetime.games == Config.promotions.nutDoublerGames[i]) {
              StartCoroutine(PromoteNutDoublerCR());
              break;
            }
          }
        }
      }));
    }
  }

  /*
   * Event handlers
   */
  void OnEveryplayButton (Button button, MyTouch touch) {

  }

  /*
   * Coroutines
   */
  IEnumerator AwardMysteryBoxesCR (int numMysteryBoxes, int numSpecialMysteryBoxes) {
    if (numSpecialMysteryBoxes > 0 || numMysteryBoxes > 0) {
      MysteryBoxReward.instance.Show(numMysteryBoxes, numSpecialMysteryBoxes);
    }
    // Waits while the reward panel is active, whether or not it was opened here.
    while (MysteryBoxReward.instance.gameObject.activeInHierarchy) {
      yield return null;
    }
  }

  IEnumerator PromoteNutDoublerCR () {
    // Waits for the reward panel and the CTA to close, then 1 second, and offers only if the score
    // screen is still current and no popup is open.
    while (MysteryBoxReward.instance.gameObject.activeInHierarchy || !CTA.instance.hidden) {
      yield return null;
    }
    yield return new WaitForSeconds(1f);
    if (UI.instance.currentScreen == UI.instance.scoreScreen && !Popup.instance.gameObject.activeInHierarchy) {
      PromoteNutDoubler();
    }
  }

  [Tweak]
  void PromoteNutDoubler () {
    // Checked again because product availability can change while the promotion waits.
    if (ShopIAP.instance.cacheState != ShopIAPCacheState.ProductsAvailable)
      return;

    UIHelper.SetText(Popup.instance.titleText, Text.Get("nut_doubler"));
    UIHelper.SetText(Popup.instance.mainText, Text.Get("nut_doubler_desc"));
    Popup.instance.miscText1.visible = true;
    Popup.instance.miscText1.transform.SetLocalPositionY(-80);
    var configItem = Shop.instance.FindCategoryItemWithId(ShopCategoryId.BoostsSpecial, "NutDoubler");
    var product = ShopIAP.instance.FindProduct(configItem.product);
    UIHelper.SetText(Popup.instance.miscText1, Text.Get("get_it_now_for", product.formattedPrice));
    UIHelper.SetText(Popup.instance.okButtonLabel, Text.Get("buy"));
    // On OK the product is bought; a successful purchase adds one Nut Doubler and saves persistent
    // data.
    System.Action<PopupResult> fnDone = popupResult => {
      if (popupResult == PopupResult.Ok) {
        Action<bool> onDone = result => {
          if (result) { // Purchase succeeded
            BoostsManager.instance.IncreaseCount(BoostType.NutDoubler, 1);
            PersistentData.instance.Save(true);
          }
        };
        IAPHelper.PurchaseAndShowPopup(product, onDone);
      }
    };
    Popup.instance.Show(PopupButtonConfig.TwoButtons, fnDone);
  }

}

/*
 * Restores earlier purchases on Amazon builds. It registers a completion handler with the store
 * plugin, and when a restore succeeds it keeps the returned transaction list and starts a
 * coroutine. The coroutine waits, then polls each frame until the persistent data, boosts and shop
 * singletons exist. It then grants each restorable product once and sets a flag to stop. The same
 * readiness check is also handed to the plugin.
 */
using UnityEngine;
using System.Collections;

public class AmazonIAPHelper : MonoBehaviour {
    /// <summary>
    /// Ends the restore coroutine's loop; it is reset to false before each new coroutine starts.
    /// </summary>
    bool restoreCompleted = false;
    IAP.TransactionList list = new IAP.TransactionList();

    void Start() {
        if (AndroidUtils.isAmazonBuild) {
            // Handlers are registered only when the Amazon build flag is set, so no other build
            // processes a restore here.
            AmaznIAP.SetRestoreTransactionsCompletionHandler(OnRestorePurchases);
            AmaznIAP.SetReadyToRestoreAction(AreWeReadyToRestore);
        }
    }

    private void OnRestorePurchases(bool success, string error, IAP.TransactionList transactionList) {
        if (!success) {
            return; 
        }
        list = transactionList;
        // Reset so the new coroutine runs its loop. A failed restore returns earlier and leaves
        // the previous list and flag untouched.
        restoreCompleted = false;
        StartCoroutine(RestorePurchasesCR());
    }

    IEnumerator RestorePurchasesCR() {
        // The one-second wait happens once, before the first readiness check; after that the loop
        // re-checks every frame.
        yield return new WaitForSeconds(1.0f);
        while (!restoreCompleted) {
            if (AreWeReadyToRestore()) {
                // Once ready, the whole list is walked in a single frame. Products the shop does
                // not report as restorable give a null item and are skipped.
                for (int i = 0; i < list.Count; ++i) {
                    string prodId = list[i].productId;
                    if (!string.IsNullOrEmpty(prodId)) {
                        ConfigData_Shop_Item item = Shop.instance.FindRestorableIAPItemWithProductId(prodId);
                        if (item != null) {
                            if (item.product.IsSameAs("rts.car.stigconcept")) {
                                Garage.instance.SetCarOwned(PlayerCarId.StigVulcano);
                                PersistentData.instance.Save(true);
                            }
                            if (item.product.IsSameAs("rts.iap.car.stigescalator")) {
                                Garage.instance.SetCarOwned(PlayerCarId.StigEscalator);
                                PersistentData.instance.Save(true);
                            }
                            if (item.product.IsSameAs("rts.iap.car.present")) {
                                Garage.instance.SetCarOwned(PlayerCarId.XmasWrap);
                                PersistentData.instance.Save(true);
                            }
                            if (item.product.IsSameAs("rts.iap.car.stigrolls")) {
                                Garage.instance.SetCarOwned(PlayerCarId.StigRolls);
                                PersistentData.instance.Save(true);
                            }
                            if (item.product.IsSameAs("rts.iap.car.stigviper")) {
                                Garage.instance.SetCarOwned(PlayerCarId.StigViper);
                                PersistentData.instance.Save(true);
                            }
                            if (item.product.IsSameAs("rts.iap.car.stigmustang")) {
                                Garage.instance.SetCarOwned(PlayerCarId.StigMustang);
                                PersistentData.instance.Save(true);
                            }
                            // Only granted when none is held, so repeated restores do not stack
                            // doublers. The car checks above match on the product, while these two
                            // match on the item id.
                            if (item.id.IsSameAs("NutDoubler") && BoostsManager.instance.GetCount(BoostType.NutDoubler) == 0) {
                                BoostsManager.instance.IncreaseCount(BoostType.NutDoubler, 1);
                                PersistentData.instance.Save(true);
                            }
                            if (item.id.IsSameAs("RemoveAds") && PersistentData.misc.adsEnabled) {
                                PersistentData.misc.adsEnabled = false;
                                PersistentData.instance.Save(true);
                            }
                        }
                    }
                }
                restoreCompleted = true;
            }
            yield return null;
        }
    }

    private bool AreWeReadyToRestore() {
        if (PersistentData.instance == null) {
            return false;
        }
        if (BoostsManager.instance == null) {
            return false;
        }
        if (Shop.instance == null) {
            return false;
        }
        return true;
    }
}

/*
 * Shows a one-button popup offering the nut doubler for free, but only when the product list has
 * the doubler product priced at zero and the player owns no doubler. Otherwise it returns without
 * showing anything, and the popup's completion callback does nothing.
 */
using UnityEngine;
	
public static class AmazonStoreOffer {
    public static void ShowOfferPopup(IAP.ProductList prodlist) {
        bool nutDoublerOffer = false;

        foreach (IAP.Product prod in prodlist) {
            if (prod.id == "rts.iap.special.stigsdoubler") {
                double price = System.Convert.ToDouble(prod.price);
                if (price == 0.0 && BoostsManager.instance.GetCount(BoostType.NutDoubler) == 0) {
                    nutDoublerOffer = true;
                }
            }
        }

        if (!nutDoublerOffer) {
            return;
        }

        System.Action<PopupResult> completion = delegate (PopupResult popupResult) {
        };

        Debug.Log("Amazon IAB here2");

        UIHelper.SetText(Popup.instance.titleText, "Free Stig's Nut-Doubler");
        UIHelper.SetText(Popup.instance.mainText, "Visit the Store to buy The Stig's Nut-Doubler for Free!");

        Debug.Log("Amazon IAB here3");
        PopupButtonConfig buts = PopupButtonConfig.OneButton;
        Debug.Log("Amazon IAB here4");
        Popup.instance.Show(buts, completion);
    }
}

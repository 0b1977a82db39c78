using UnityEngine;

using System;
using System.Linq;

public static class IAPHelper
{
	public enum CallToActionResult
	{
		ProductsNotAvailable,
		NoShopItemForQuantity,
		NoProductFoundForId,
		PurchaseFailed,
		Success,
	}

	private enum PopupType
	{
		PurchaseSuccess,
		PurchaseFail,
		NotAvailable,
		RestoreSuccess,
		RestoreFail
	}

	/// <summary>
	/// dispatches calls to ShopIAP, shows popups and plays sounds to indicate failure or success
	/// </summary>
	public static bool RestoreAndShowPopup(Action<bool, IAP.TransactionList> onResult, Action onPopupClosed = null)
	{
		//store for us to call later
		var popupClosed = new Action(
			() =>
			{
				if (onPopupClosed != null)
				{
					onPopupClosed();
				}
			});

		//initiate the restore process internally
		//when it finishes we call onResult and then close any popups if necessary and play suitable sound for result
		var started = ShopIAP.instance.RestoreTransactions(
			(bool success, IAP.TransactionList list) =>
			{
				// The activity view is hidden and input turned back on before onResult runs, so
				// the caller's handler runs with input already enabled.
				Helper.HideActivityView();
				MyInput.instance.inputDisabled = false;
				
				// onResult must not be null; it is invoked without a check.
				onResult.Invoke(success, list);
				
				if (success)
				{
					SfxController.instance.PlayOneShot(AudioClipId.PurchaseSuccess);
					ShowPopup(PopupType.RestoreSuccess, popupClosed);
				}
				else
				{
					SfxController.instance.PlayOneShot(AudioClipId.PurchaseFail);
					ShowPopup(PopupType.RestoreFail, popupClosed);
				}
			});
		
		//operation has commenced so block input until it finishes
		if (started)
		{
			// Input is disabled only after the call returns true, so a completion callback that
			// ran synchronously would leave input blocked.
			MyInput.instance.inputDisabled = true;
		}
		//operation not done so display popup telling user
		else
		{
			ShowPopup(PopupType.NotAvailable, popupClosed);
		}
		return started;
	}

	/// <summary>
	/// dispatches calls to ShopIAP, shows popups and plays sounds to indicate failure or success
	/// </summary>
	public static bool PurchaseAndShowPopup(IAP.Product product, Action<bool> onResult, Action onPopupClosed = null)
	{
		//store for us to call later
		var popupClosed = new Action(
			() =>
			{
				if (onPopupClosed != null)
				{
					onPopupClosed();
				}
			});

		//make call for purchase
		//when it finishes we call onResult and then close any popups if necessary and play suitable sound for result
		var started = ShopIAP.instance.PurchaseProduct(product,
			(bool success) =>
			{
				Helper.HideActivityView();
				MyInput.instance.inputDisabled = false;

				onResult.Invoke(success);
				
				if (success)
				{
					SfxController.instance.PlayOneShot(AudioClipId.PurchaseSuccess);
					ShowPopup(PopupType.PurchaseSuccess, popupClosed);
				}
				else
				{
					SfxController.instance.PlayOneShot(AudioClipId.PurchaseFail);
					ShowPopup(PopupType.PurchaseFail, popupClosed);
				}
			});

		//operation has commenced so block input until it finishes
		if (started)
		{
			MyInput.instance.inputDisabled = true;
		}
		//operation not done so display message telling user
		else
		{
			// When the purchase cannot start, onResult is never called; only onPopupClosed runs.
			ShowPopup(PopupType.NotAvailable, popupClosed);
		}
		return started;
	}
	
	public static void CallToAction(CurrencyType currencyType, int cost, Action<CallToActionResult> onResult)
	{
		if (ShopIAP.instance.cacheState == ShopIAPCacheState.ProductsAvailable)
		{
			var itemToPurchase = Shop.instance.FindSmallestCurrencyItemRequired(currencyType, cost);
			if (itemToPurchase != null)
			{
				var sku = itemToPurchase.product;
				var product = ShopIAP.instance.FindProduct(sku);
				if (product != null)
				{
					var opStarted = false;
					var purchaseMade = false;
					
					// opStarted is set from the return value, and the close handler reads it
					// later, after the popup closes.
					opStarted = PurchaseAndShowPopup(product, (purchaseResult) =>
					{
						if (purchaseResult)
						{
							//make sure to factor in a sale if it's active
							var increment = itemToPurchase.quantity;
							// The sale may raise the amount granted, but the cost deducted stays
							// as passed in.
							MySingletonMonoBehaviour<Sale>.instance.AdjustQuantity(currencyType, ref increment);
							
							//give player their purchase
							Currency.instance.IncreaseBy(currencyType, increment);
							//take currency from player
							Currency.instance.DecreaseBy(currencyType, cost);
							
							//only save when all 3 actions for CTA have succeeded
							PersistentData.instance.Save(true);
							
							purchaseMade = true;
						}
					},
					//wait for any popups to close first before continuing
					() =>
					{
						//how did the CTA operation go?
						if (opStarted && purchaseMade)
						{
							//started user shop operation
							//and an item was purchased
							onResult.Invoke(CallToActionResult.Success);
						}
						else
						{
							//something went wrong so re-enable game
							onResult.Invoke(CallToActionResult.PurchaseFailed);
						}
					});
				}
				else
				{
					//something went wrong
					onResult.Invoke(CallToActionResult.NoProductFoundForId);
				}
			}
			else
			{
				//something went wrong
				onResult.Invoke(CallToActionResult.NoShopItemForQuantity);
			}
		}
		else
		{
			//display unavailable popup
			ShowPopup(PopupType.NotAvailable, () =>
			{
				//something went wrong so re-enable game
				onResult.Invoke(CallToActionResult.ProductsNotAvailable);
			});
		}
	}

	/// <summary>
	/// wrapper around CallToAction to show popups to user which informs the user they can't play the game or buy the item
	/// </summary>
	public static void NotEnoughCurrencyCTAPopup(CurrencyType currencyType, int cost, System.Action<bool> purchaseResult)
	{
		if (ShopIAP.instance.cacheState != ShopIAPCacheState.ProductsAvailable)
		{
			//no products available
			InfoPopup(currencyType, () =>
			      {
				      purchaseResult(false);
			      });
		}
		else
		{
			var item = Shop.instance.FindSmallestCurrencyItemRequired(currencyType, cost);
			if (null == item)
			{
				//no suitable item for purchase (i.e nut or spanner purchase)
				InfoPopup(currencyType, () =>
				          {
					purchaseResult(false);
				});
			}
			else
			{
				//call to action
				PurchasePopup(currencyType, cost, item, (result) =>
				              {
					purchaseResult(result);
				});
			}
		}
	}
	
	private static void InfoPopup(CurrencyType currencyType, System.Action onClosed)
	{
		//display unavailable popup
		var titleText = (CurrencyType.Nuts == currencyType)
			? Text.Get("not_enough_nuts")
				: Text.Get("not_enough_spanners");
		
		UIHelper.SetText(Popup.instance.titleText, titleText);
		Popup.instance.mainText.visible = false;
		Popup.instance.Show(PopupButtonConfig.OneButton, (popupResult) =>
		                    {
			onClosed();
		});
	}
	
	private static void PurchasePopup(CurrencyType currencyType, int cost, ConfigData_Shop_Item item, System.Action<bool> onClosed)
	{
		var titleText = (CurrencyType.Nuts == currencyType)
			? Text.Get("not_enough_nuts")
				: Text.Get("not_enough_spanners");
		
		var mainText = (CurrencyType.Nuts == currencyType)
			? Text.Get("get_more_nuts")
				: Text.Get("get_more_spanners");
		
		UIHelper.SetText(Popup.instance.titleText, titleText);
		UIHelper.SetText(Popup.instance.mainText, mainText);
		
		//make sure to factor in a sale if it's active
		var quantity = item.quantity;
		MySingletonMonoBehaviour<Sale>.instance.AdjustQuantity(currencyType, ref quantity);
		
		// FindProduct may return null, and product is used here without a check.
		var product = ShopIAP.instance.FindProduct(item.product);
		UIHelper.SetText(Popup.instance.miscText1, Text.Get("get_now_for", quantity, product.formattedPrice));
		Popup.instance.miscText1.visible = true;
		// The misc line is left shown and moved after this popup, so later popups must reset it
		// themselves.
		Popup.instance.miscText1.transform.SetLocalPositionY(-80);
		UIHelper.SetText(Popup.instance.okButtonLabel, Text.Get("buy"));

		Popup.instance.Show(PopupButtonConfig.TwoButtons, (popupResult) =>
		{
			if (PopupResult.Ok == popupResult)
			{
				// Pressing OK goes through the full CallToAction flow, which shows its own result
				// popup before this callback runs.
				CallToAction(currencyType, cost, (callToActionResult) => 
				{
					if (CallToActionResult.Success == callToActionResult)
					{
						//purchase succeeded
						onClosed(true);
					}
					else
					{
						//nothing happened - purchase didn't take place
						onClosed(false);
					}
				});
			}
			else
			{
				//nothing happened - purchase didn't take place
				onClosed(false);
			}
		});
	}

	private static void ShowPopup(PopupType type, Action onPopupClosed)
	{
		//set up popup display to show user
		if (type == PopupType.PurchaseSuccess)
		{
			Popup.instance.titleText.text = Text.Get("success");
			Popup.instance.mainText.text = Text.Get("purchase_success");
		}
		else if (type == PopupType.PurchaseFail)
		{
			Popup.instance.titleText.text = Text.Get("failure");;
			Popup.instance.mainText.text = Text.Get("purchase_failure");
		}
		else if (type == PopupType.NotAvailable)
		{
			Popup.instance.titleText.text = Text.Get("not_available");
			Popup.instance.mainText.text = Text.Get("not_available");
		}
		else if (type == PopupType.RestoreSuccess)
		{
			Popup.instance.titleText.text = Text.Get("success");
			Popup.instance.mainText.text = Text.Get("restore_success");
		}
		else if (type == PopupType.RestoreFail)
		{
			Popup.instance.titleText.text = Text.Get("failure");;
			Popup.instance.mainText.text = Text.Get("restore_failure");
		}
		
		// The text changes are applied before the popup is shown so that it opens with the new
		// strings.
		Popup.instance.titleText.ApplyChanges();
		Popup.instance.mainText.ApplyChanges();

		//popup isn't part of input-task system so no need to set up DisableInput for it

		Popup.instance.Show(PopupButtonConfig.OneButton, (result) => 
        {                                  
			// onPopupClosed must not be null. The callers here always pass a wrapper that checks
			// for null before calling.
			onPopupClosed();
		});
	}
}

/*
 * Connects the Amazon in-app purchase plugin to the IAPSystem interface. Each public call stores
 * its callback through a base-class BEGIN helper, subscribes private handlers to the matching
 * AmazonIAPManager events, and then starts the native request. When an event fires, the handler
 * first unsubscribes its group, converts the plugin data into IAP products or transactions, and
 * reports through the matching END helper. A product request also starts a restore with a
 * statically stored completion handler. Once products arrive, a coroutine waits for Main start-up
 * and then shows an offer popup with them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using System;


public class AmaznIAP : AndroidIAP
{
	#region IAPSystem
	private bool restoreCompleted = false;
	/// <summary>
	/// Shared by all instances and set through SetRestoreTransactionsCompletionHandler. Request
	/// passes it to Restore, so it may still be null at that point.
	/// </summary>
	private static Action<bool, string, IAP.TransactionList> restoreTransactionsCompletionHandler;
	/// <summary>
	/// Polled every frame by RestoreCR without a null check, so it must be assigned before that
	/// coroutine runs.
	/// </summary>
	private static Func<bool> readyToRestoreAction;
	
	protected override void Awake()
	{
		base.Awake();
	}
	
	public override void Init( string key = null )
	{
		INIT( key );
		AddSdkAvailableHandlers();
	}
	
	
	/// <summary>
	/// Starts a restore before the product query, so the purchase-update handlers are subscribed
	/// alongside the request handlers. It always returns true because failures arrive later through
	/// OnItemDataRequestFailed.
	/// </summary>
	public override bool Request( string[] ids, Action<bool, string, IAP.ProductList> action = null )
	{
		Restore(restoreTransactionsCompletionHandler);
		
		REQUEST_BEGIN( ids, action );
		// Handlers are attached before the native call so that a result raised at once is not
		// missed.
		AddRequestHandlers();
		AmazonIAP.initiateItemDataRequest( ids );
		
		return true;
	}
	
	/// <summary>
	/// Waits one second, then checks readyToRestoreAction once per frame. On the first true it runs
	/// Restore with the stored handler, if there is one, and sets restoreCompleted, which ends the
	/// loop.
	/// </summary>
	private IEnumerator RestoreCR()
	{
		yield return new WaitForSeconds(1f);
		while (!restoreCompleted)
		{
			if (readyToRestoreAction())
			{
				if (restoreTransactionsCompletionHandler != null)
				{
					Restore(restoreTransactionsCompletionHandler);
				}
				restoreCompleted = true;
			}
			yield return null;
		}	
	}
	
	public override bool Purchase( IAP.Product product, Action<IAP.PurchaseResult, string, IAP.Transaction> action = null )
	{
		PURCHASE_BEGIN( product, action );
		AddPurchaseHandlers();
		// Only the product id is sent; the outcome comes back through the purchase events
		// subscribed just above.
		AmazonIAP.initiatePurchaseRequest( product.id );
		
		return true;
	}
	
	public override bool Restore( Action<bool, string, IAP.TransactionList> action = null )
	{
		// Only the callback is recorded and no native call is made here. Completion depends on a
		// purchase-updates event from the plugin reaching OnPurchaseUpdateSuccess or
		// OnPurchaseUpdateFailed.
		RESTORE_BEGIN( action );
		AddPurchaseUpdateHandlers();
		
		return true;
	}

	private void OnItemDataRequestFinished( List<string> unavailableskus, List<AmazonItem> skus )
	{
		// Unsubscribing first lets a later request subscribe afresh without handlers piling up on
		// the static events.
		RemoveRequestHandlers();
		
		IAP.ProductList prodlist = new IAP.ProductList();
		foreach( var item in skus )
		{
			IAP.Product p = new IAP.Product();
			p.id = item.sku;
			// Every price-related field receives the store's price string unchanged; nothing here
			// parses it into currency parts.
			p.currencySymbol = item.price;
			p.currencyCode = item.price;
			p.description = item.description;
			p.price = item.price;
			p.title = item.title;
			p.formattedPrice = item.price;
			prodlist.Add( p );
		}

		// Return list to callback
		REQUEST_END( true, string.Empty, prodlist );

		// The popup is scheduled after the callback, so the caller sees the product list first.
		StartCoroutine(OfferCR(prodlist));
	}

	/// <summary>
	/// Yields every frame until Main.isStartDone is true, then waits two more seconds before
	/// showing the popup.
	/// </summary>
	private IEnumerator OfferCR(IAP.ProductList prodlist)
	{
		while (!Main.isStartDone)
		{
			yield return null;
		}
		yield return new WaitForSeconds(2f);

		AmazonStoreOffer.ShowOfferPopup(prodlist);
	}
	
	private void OnItemDataRequestFailed()
	{
		RemoveRequestHandlers();
		REQUEST_END( false, string.Empty, null );
	}
	
	
	private void OnPurchaseUpdateSuccess( List<string> revokedskus, List<AmazonReceipt> receipts )
	{
		RemovePurchaseUpdateHandlers();
		
		IAP.TransactionList tl = new IAP.TransactionList();

		// Only receipts typed "ENTITLED" become transactions, each carrying just the SKU, and
		// revoked SKUs are ignored. For example, receipts typed ENTITLED, CONSUMABLE and ENTITLED
		// give two transactions.
		foreach( AmazonReceipt r in receipts )
		{
			if (r.type == "ENTITLED")
			{
				IAP.Transaction t = new IAP.Transaction();
				t.productId = r.sku;
				tl.Add( t );
			}
		}
		
		RESTORE_END( true, string.Empty, tl );
	}
	
	private void OnPurchaseUpdateFailed()
	{
		RemovePurchaseUpdateHandlers();
		
		RESTORE_END( false, "error", null );
	}
	
	/// <summary>
	/// The receipt token fills both transactionId and receipt, and quantity is fixed at 1.
	/// </summary>
	private void OnPurchaseSucceeded( AmazonReceipt item )
	{
		RemovePurchaseHandlers();
		
		IAP.Transaction t = new IAP.Transaction();
		t.productId = item.sku;
		t.transactionId = item.token;
		t.quantity = 1;
		t.receipt = item.token;
		PURCHASE_END( IAP.PurchaseResult.Succeeded, string.Empty, t );
	}

	/// <summary>
	/// Reports the same success as the receipt overload, but with an empty transactionId and
	/// receipt because only the item id is available.
	/// </summary>
	private void OnPurchaseSucceeded(string itemId, string developerPayload)
	{
		RemovePurchaseHandlers();
		
		IAP.Transaction t = new IAP.Transaction();
		t.productId = itemId;
		t.transactionId = string.Empty;
		t.quantity = 1;
		t.receipt = string.Empty;
		PURCHASE_END( IAP.PurchaseResult.Succeeded, string.Empty, t );
	}
	
	private void OnPurchaseCancelled( string itemId, string developerPayload )
	{
		RemovePurchaseHandlers();
		PURCHASE_END( IAP.PurchaseResult.Cancelled, string.Empty, null );
	}
	
	private void OnPurchaseFailed( string error )
	{
		RemovePurchaseHandlers();
		PURCHASE_END( IAP.PurchaseResult.Failed, error, null );
	}
	
	/// <summary>
	/// Only unsubscribes itself; the availability flag is not read.
	/// </summary>
	private void OnSDKAvailable( bool param )
	{
		RemoveSdkAvailableHandlers();
	}
	
	private void AddRequestHandlers()
	{
		AmazonIAPManager.itemDataRequestFinishedEvent += OnItemDataRequestFinished;
		AmazonIAPManager.itemDataRequestFailedEvent += OnItemDataRequestFailed;
	}
	
	private void RemoveRequestHandlers()
	{
		AmazonIAPManager.itemDataRequestFinishedEvent -= OnItemDataRequestFinished;
		AmazonIAPManager.itemDataRequestFailedEvent -= OnItemDataRequestFailed;
	}
	
	private void AddPurchaseUpdateHandlers()
	{
		AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent += OnPurchaseUpdateSuccess;
		AmazonIAPManager.purchaseUpdatesRequestFailedEvent += OnPurchaseUpdateFailed;
	}
	
	private void RemovePurchaseUpdateHandlers()
	{
		AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent -= OnPurchaseUpdateSuccess;
		AmazonIAPManager.purchaseUpdatesRequestFailedEvent -= OnPurchaseUpdateFailed;
	}
	
	private void AddPurchaseHandlers()
	{
		AmazonIAPManager.purchaseSuccessfulEvent += OnPurchaseSucceeded;
		AmazonIAPManager.purchaseFailedEvent += OnPurchaseFailed;
	}
	
	private void RemovePurchaseHandlers()
	{
		AmazonIAPManager.purchaseSuccessfulEvent -= OnPurchaseSucceeded;
		AmazonIAPManager.purchaseFailedEvent -= OnPurchaseFailed;
	}
	
	private void AddSdkAvailableHandlers()
	{
		AmazonIAPManager.onSdkAvailableEvent += OnSDKAvailable;
	}
	
	private void RemoveSdkAvailableHandlers()
	{
		AmazonIAPManager.onSdkAvailableEvent -= OnSDKAvailable;
	}

	/// <summary>
	/// Static setter, so it affects later Request and RestoreCR calls on every instance.
	/// </summary>
	public static void SetRestoreTransactionsCompletionHandler(Action<bool, string, IAP.TransactionList> completionhandler)
	{	
		restoreTransactionsCompletionHandler = completionhandler;
	}

	public static void SetReadyToRestoreAction(Func<bool> completionhandler)
	{	
		readyToRestoreAction = completionhandler;
	}
	
	#endregion
}

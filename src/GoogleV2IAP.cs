using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


/// <summary>
/// Google Play store back end driven by the plugin's static events; each step subscribes its
/// handlers before the call and unsubscribes them when the result arrives. Google Play restores
/// through an inventory query: the purchases it reports as owned become the restored transactions.
/// </summary>
public class GoogleV2IAP : AndroidIAP
{
	#region IAPSystem
	private bool restorePending = false;
	private string[] productIds = new string[0];
	private static Action<bool, IAP.TransactionList> restoreTransactionsCompletionHandler;
	private static Func<bool> readyToRestoreAction;

	protected override void Awake()
	{
		base.Awake();
	}

	public override void Init( string key = null )
	{
		INIT( key );
		GoogleIAB.init( key );
	}

	public override bool Request( string[] ids, Action<bool, string, IAP.ProductList> action = null )
	{
		productIds = ids;

		REQUEST_BEGIN( ids, action );
		AddQueryHandlers();
		GoogleIAB.queryInventory( ids );

		return true;
	}

	public override bool Purchase( IAP.Product product, Action<IAP.PurchaseResult, string, IAP.Transaction> action = null )
	{
		PURCHASE_BEGIN( product, action );
		AddPurchaseHandlers();
		GoogleIAB.purchaseProduct( product.id );

		return true;
	}

	/// <summary>
	/// Queries the products of the last Request again and answers with the purchases owned.
	/// </summary>
	public override bool Restore( Action<bool, string, IAP.TransactionList> action = null )
	{
		RESTORE_BEGIN( action );
		restorePending = true;
		AddQueryHandlers();
		GoogleIAB.queryInventory( productIds );

		return true;
	}

	private void OnQueryInventorySucceeded( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		RemoveQueryHandlers();

		IAP.TransactionList tl = new IAP.TransactionList();
		foreach( GooglePurchase p in purchases )
		{
			IAP.Transaction t = new IAP.Transaction();
			t.productId = p.productId;
			t.transactionId = p.orderId;
			t.quantity = 1;
			t.receipt = p.purchaseToken;
			tl.Add( t );
		}

		if( restorePending )
		{
			restorePending = false;
			RESTORE_END( true, string.Empty, tl );
			return;
		}

		IAP.ProductList prodlist = new IAP.ProductList();
		foreach( var item in skus )
		{
			IAP.Product p = new IAP.Product();
			p.id = item.productId;
			p.title = item.title;
			p.description = item.description;
			p.price = item.price;
			p.formattedPrice = item.price;
			p.currencyCode = item.priceCurrencyCode;
			p.currencySymbol = item.priceCurrencyCode;
			prodlist.Add( p );
		}

		// Return list to callback
		REQUEST_END( true, string.Empty, prodlist );

		// The owned purchases are restored once the game is ready for them.
		StartCoroutine( RestoreCR( tl ) );
	}

	private IEnumerator RestoreCR( IAP.TransactionList tl )
	{
		while( readyToRestoreAction == null || !readyToRestoreAction() )
		{
			yield return null;
		}

		if( restoreTransactionsCompletionHandler != null )
		{
			restoreTransactionsCompletionHandler( true, tl );
		}
	}

	private void OnQueryInventoryFailed( string error )
	{
		RemoveQueryHandlers();

		if( restorePending )
		{
			restorePending = false;
			RESTORE_END( false, error, null );
			return;
		}

		REQUEST_END( false, error, null );
	}

	private void OnPurchaseSucceeded( GooglePurchase purchase )
	{
		RemovePurchaseHandlers();

		IAP.Transaction t = new IAP.Transaction();
		t.productId = purchase.productId;
		t.transactionId = purchase.orderId;
		t.quantity = 1;
		t.receipt = purchase.purchaseToken;

		PURCHASE_END( IAP.PurchaseResult.Succeeded, string.Empty, t );
	}

	private void OnPurchaseFailed( string error )
	{
		RemovePurchaseHandlers();
		PURCHASE_END( IAP.PurchaseResult.Failed, error, null );
	}

	private void AddQueryHandlers()
	{
		// Removed first, so a Restore while a Request is pending does not subscribe twice.
		RemoveQueryHandlers();
		GoogleIABManager.queryInventorySucceededEvent += OnQueryInventorySucceeded;
		GoogleIABManager.queryInventoryFailedEvent += OnQueryInventoryFailed;
	}

	private void RemoveQueryHandlers()
	{
		GoogleIABManager.queryInventorySucceededEvent -= OnQueryInventorySucceeded;
		GoogleIABManager.queryInventoryFailedEvent -= OnQueryInventoryFailed;
	}

	private void AddPurchaseHandlers()
	{
		GoogleIABManager.purchaseSucceededEvent += OnPurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent += OnPurchaseFailed;
	}

	private void RemovePurchaseHandlers()
	{
		GoogleIABManager.purchaseSucceededEvent -= OnPurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent -= OnPurchaseFailed;
	}

	/// <summary>
	/// The static handler persists across instances; it gets the purchases owned when the products
	/// are first requested.
	/// </summary>
	public static void SetRestoreTransactionsCompletionHandler(Action<bool, IAP.TransactionList> completionhandler)
	{
		restoreTransactionsCompletionHandler = completionhandler;
	}

	public static void SetReadyToRestoreAction(Func<bool> completionhandler)
	{
		readyToRestoreAction = completionhandler;
	}

	#endregion
}

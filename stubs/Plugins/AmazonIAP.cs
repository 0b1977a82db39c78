// Stand-in for the Prime31 Amazon IAP plugin (AmazonIAP): lists the products it is given and answers purchases "not paid" unless a test allows them, through AmazonIAPManager on the next frame; no network.
using System.Collections.Generic;

public static class AmazonIAP
{
	/// <summary>The store's products (set by the host or a test); item data requests answer from this list.</summary>
	public static List<AmazonItem> items = new List<AmazonItem>();

	/// <summary>
	/// For tests only: false (default) makes every purchase fail ("FAILED", as when the buyer backs
	/// out); true lets purchases of listed products succeed with a receipt.
	/// </summary>
	public static bool purchasesSucceed;

	// Record of calls, for tests.
	public static string[] lastRequestedSkus;
	public static string lastPurchaseSku;
	public static List<AmazonReceipt> receipts = new List<AmazonReceipt>();

	/// <summary>
	/// Answers the listed products among those asked for, and the skus asked for that are not listed.
	/// </summary>
	public static void initiateItemDataRequest( string[] items )
	{
		lastRequestedSkus = items;
		UnityEngine.Debug.Log( "AmazonIAP.initiateItemDataRequest " + string.Join( ", ", items ) );
		List<string> unavailable = new List<string>();
		List<AmazonItem> available = new List<AmazonItem>();
		foreach( string sku in items )
		{
			AmazonItem item = find( sku );
			if( item == null )
				unavailable.Add( sku );
			else
				available.Add( item );
		}
		PluginAnswers.Later( () =>
		{
			if( AmazonIAPManager.itemDataRequestFinishedEvent != null )
				AmazonIAPManager.itemDataRequestFinishedEvent( unavailable, available );
		} );
	}

	/// <summary>
	/// An unlisted sku fails with "INVALID_SKU".
	/// </summary>
	public static void initiatePurchaseRequest( string sku )
	{
		lastPurchaseSku = sku;
		AmazonItem item = find( sku );
		AmazonReceipt receipt = null;
		string error = null;
		if( item == null )
		{
			error = "INVALID_SKU";
		}
		else if( !purchasesSucceed )
		{
			error = "FAILED";
		}
		else
		{
			receipt = new AmazonReceipt { type = item.type, sku = sku, token = sku + "." + ( receipts.Count + 1 ) };
			receipts.Add( receipt );
		}
		UnityEngine.Debug.Log( "AmazonIAP.initiatePurchaseRequest " + sku + " -> " + ( receipt != null ? "paid, " + receipt.token : error ) );
		PluginAnswers.Later( () =>
		{
			if( receipt != null )
			{
				if( AmazonIAPManager.purchaseSuccessfulEvent != null )
					AmazonIAPManager.purchaseSuccessfulEvent( receipt );
			}
			else if( AmazonIAPManager.purchaseFailedEvent != null )
			{
				AmazonIAPManager.purchaseFailedEvent( error );
			}
		} );
	}

	private static AmazonItem find( string sku )
	{
		return items.Find( item => item != null && item.sku == sku );
	}
}

// Stand-in for the Prime31 Google IAB plugin (GoogleIAB): lists the products it is given and answers purchases "not paid" unless a test allows them, through GoogleIABManager on the next frame; consuming only records and drops the purchase; no network.
using System.Collections.Generic;

public static class GoogleIAB
{
	/// <summary>The store's products (set by the host or a test); inventory queries answer from this list.</summary>
	public static List<GoogleSkuInfo> skus = new List<GoogleSkuInfo>();

	/// <summary>The purchases the player owns and has not consumed; a successful purchase adds one.</summary>
	public static List<GooglePurchase> purchases = new List<GooglePurchase>();

	/// <summary>
	/// For tests only: false (default) makes every purchase fail (as when the buyer backs out);
	/// true lets purchases of listed products succeed.
	/// </summary>
	public static bool purchasesSucceed;

	// Record of calls, for tests: the key given to init, the skus of the last query and purchase,
	// and every sku passed to consumeProducts, in order.
	public static string initKey;
	public static string[] lastQueriedSkus;
	public static string lastPurchaseSku;
	public static List<string> consumedProducts = new List<string>();

	public static void init( string publicKey )
	{
		initKey = publicKey;
		PluginAnswers.Later( () =>
		{
			if( GoogleIABManager.billingSupportedEvent != null )
				GoogleIABManager.billingSupportedEvent();
		} );
	}

	/// <summary>
	/// Answers the listed products among those asked for, and the owned purchases of any of them.
	/// </summary>
	public static void queryInventory( string[] skusToQuery )
	{
		lastQueriedSkus = skusToQuery;
		UnityEngine.Debug.Log( "GoogleIAB.queryInventory " + string.Join( ", ", skusToQuery ) );
		List<GoogleSkuInfo> available = new List<GoogleSkuInfo>();
		List<GooglePurchase> owned = new List<GooglePurchase>();
		foreach( string sku in skusToQuery )
		{
			GoogleSkuInfo info = find( sku );
			if( info != null )
				available.Add( info );
			owned.AddRange( purchases.FindAll( p => p.productId == sku ) );
		}
		PluginAnswers.Later( () =>
		{
			if( GoogleIABManager.queryInventorySucceededEvent != null )
				GoogleIABManager.queryInventorySucceededEvent( owned, available );
		} );
	}

	/// <summary>
	/// An unlisted sku fails with "Item unavailable"; an unpaid purchase with "User canceled".
	/// </summary>
	public static void purchaseProduct( string sku )
	{
		lastPurchaseSku = sku;
		GooglePurchase purchase = null;
		string error = null;
		if( find( sku ) == null )
		{
			error = "Item unavailable";
		}
		else if( !purchasesSucceed )
		{
			error = "User canceled";
		}
		else
		{
			purchase = new GooglePurchase { productId = sku, orderId = "order." + sku + "." + ( purchases.Count + 1 ), purchaseToken = "token." + sku };
			purchases.Add( purchase );
		}
		UnityEngine.Debug.Log( "GoogleIAB.purchaseProduct " + sku + " -> " + ( purchase != null ? "paid, " + purchase.orderId : error ) );
		PluginAnswers.Later( () =>
		{
			if( purchase != null )
			{
				if( GoogleIABManager.purchaseSucceededEvent != null )
					GoogleIABManager.purchaseSucceededEvent( purchase );
			}
			else if( GoogleIABManager.purchaseFailedEvent != null )
			{
				GoogleIABManager.purchaseFailedEvent( error );
			}
		} );
	}

	public static void consumeProducts( string[] skus )
	{
		consumedProducts.AddRange( skus );
		UnityEngine.Debug.Log( "GoogleIAB.consumeProducts " + string.Join( ", ", skus ) );
		foreach( string sku in skus )
			purchases.RemoveAll( p => p.productId == sku );
	}

	private static GoogleSkuInfo find( string sku )
	{
		return skus.Find( info => info != null && info.productId == sku );
	}
}

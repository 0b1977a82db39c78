using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's side of the app store: picks the store back end at start, fetches the products of
/// the shop's IAP items and keeps them, and runs purchases and restores through the back end.
/// </summary>
public class ShopIAP : MonoBehaviour
{
	public static Action<ShopIAPCacheState> onStateChanged;
	public static Action<IAP.Product> onPurchaseProductStarted;
	public static Action<IAP.Product, IAP.PurchaseResult> onPurchaseProductEnded;

	private static ShopIAP _instance;
	public static ShopIAP instance {
		get { return _instance; }
	}

	private IAPSystem _system;
	private IAP.ProductList _products = new IAP.ProductList();
	private ShopIAPCacheState _cacheState = ShopIAPCacheState.NotCached;

	public ShopIAPCacheState cacheState {
		get { return _cacheState; }
	}

	public bool productsAvailable {
		get { return _cacheState == ShopIAPCacheState.ProductsAvailable; }
	}

	void Awake()
	{
		_instance = this;
	}

	IEnumerator Start()
	{
		if (AndroidUtils.isAmazonBuild) {
			_system = gameObject.AddComponent<AmaznIAP>();
		}
		else {
			_system = gameObject.AddComponent<GoogleV2IAP>();
		}

		_system.Init(AndroidUtils.licenseKey);

		// The product ids come from the shop config.
		yield return StartCoroutine(Config.instance.WaitUntilInitialised());

		List<string> ids = new List<string>();
		foreach (ConfigData_Shop_Item item in Config.shop.itemList) {
			if (item.iap && !string.IsNullOrEmpty(item.product) && !ids.Contains(item.product)) {
				ids.Add(item.product);
			}
		}

		SetState(ShopIAPCacheState.Caching);
		if (!_system.Request(ids.ToArray(), OnRequestEnded)) {
			SetState(ShopIAPCacheState.Failed);
		}
	}

	void OnRequestEnded(bool success, string error, IAP.ProductList products)
	{
		if (success && products != null) {
			_products = products;
			SetState(ShopIAPCacheState.ProductsAvailable);
		}
		else {
			Debug.LogWarning("ShopIAP: products request failed: " + error);
			SetState(ShopIAPCacheState.Failed);
		}
	}

	void SetState(ShopIAPCacheState state)
	{
		_cacheState = state;
		if (onStateChanged != null) {
			onStateChanged(state);
		}
	}

	/// <summary>
	/// The store's product with this id, or null when the store did not list it.
	/// </summary>
	public IAP.Product FindProduct(string sku)
	{
		return _products.Find(p => p.id.IsSameAs(sku));
	}

	/// <summary>
	/// Begins a purchase; true if it has started, and then onDone is called once, true only when
	/// the store reports it paid.
	/// </summary>
	public bool PurchaseProduct(IAP.Product product, Action<bool> onDone)
	{
		if (!productsAvailable || product == null) {
			return false;
		}

		if (onPurchaseProductStarted != null) {
			onPurchaseProductStarted(product);
		}

		return _system.Purchase(product, (IAP.PurchaseResult result, string error, IAP.Transaction transaction) =>
		{
			if (onPurchaseProductEnded != null) {
				onPurchaseProductEnded(product, result);
			}
			onDone(result == IAP.PurchaseResult.Succeeded);
		});
	}

	/// <summary>
	/// Asks the store for the purchases the player owns; true if the restore has started, and then
	/// onDone is called once with the transactions.
	/// </summary>
	public bool RestoreTransactions(Action<bool, IAP.TransactionList> onDone)
	{
		if (_system == null) {
			return false;
		}

		return _system.Restore((bool success, string error, IAP.TransactionList transactions) =>
		{
			onDone(success, transactions);
		});
	}
}

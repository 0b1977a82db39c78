using System;
using UnityEngine;

/// <summary>
/// IAPSystem serves as an API for the different stores (Google Play, Amazon, ...). Each back end
/// overrides the calls it supports; the base starts nothing, so a call returns false and no
/// callback ever fires. Normally ShopIAP should be used to access IAPSystem.
/// </summary>
public abstract class IAPSystem : MonoBehaviour
{
	/// <summary>
	/// One pending callback per kind: a second BEGIN before END replaces the first, which is then
	/// never called.
	/// </summary>
	private Action<bool, string, IAP.ProductList> _requestAction;
	private Action<IAP.PurchaseResult, string, IAP.Transaction> _purchaseAction;
	private Action<bool, string, IAP.TransactionList> _restoreAction;

	// avoid direct creation
	protected IAPSystem()
	{
	}

	protected virtual void Awake()
	{

	}

	public virtual void Init(string key = null)
	{
		INIT(key);
	}

	/// <summary>
	/// Asks the store for the products with these ids; true if the request has started.
	/// </summary>
	public virtual bool Request(string[] ids, Action<bool, string, IAP.ProductList> action = null)
	{
		return false;
	}

	/// <summary>
	/// Begins a purchase; true if it has started, and then action is called once with the result.
	/// </summary>
	public virtual bool Purchase(IAP.Product product, Action<IAP.PurchaseResult, string, IAP.Transaction> action = null)
	{
		return false;
	}

	/// <summary>
	/// Asks the store for the purchases the player owns; true if the restore has started.
	/// </summary>
	public virtual bool Restore(Action<bool, string, IAP.TransactionList> action = null)
	{
		return false;
	}

	// helpers
	protected void INIT(string key)
	{
	}

	protected void REQUEST_BEGIN(string[] ids, Action<bool, string, IAP.ProductList> action)
	{
		_requestAction = action;
	}

	protected void REQUEST_END(bool success, string error, IAP.ProductList products)
	{
		// Cleared before the call, so the callback may begin another request.
		var action = _requestAction;
		_requestAction = null;
		if (action != null) {
			action(success, error, products);
		}
	}

	protected void PURCHASE_BEGIN(IAP.Product product, Action<IAP.PurchaseResult, string, IAP.Transaction> action)
	{
		_purchaseAction = action;
	}

	protected void PURCHASE_END(IAP.PurchaseResult result, string error, IAP.Transaction transaction)
	{
		var action = _purchaseAction;
		_purchaseAction = null;
		if (action != null) {
			action(result, error, transaction);
		}
	}

	protected void RESTORE_BEGIN(Action<bool, string, IAP.TransactionList> action)
	{
		_restoreAction = action;
	}

	protected void RESTORE_END(bool success, string error, IAP.TransactionList transactions)
	{
		var action = _restoreAction;
		_restoreAction = null;
		if (action != null) {
			action(success, error, transactions);
		}
	}
}

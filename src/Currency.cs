using System;
using UnityEngine;

/// <summary>
/// The player's nuts and spanners, kept in the save (PersistentData.currency). Every change is
/// announced through onBalanceChanged; saving is left to the caller.
/// </summary>
public class Currency : MonoBehaviour
{
	/// <summary>
	/// (type, from, to) after the balance has changed.
	/// </summary>
	public static Action<CurrencyType, int, int> onBalanceChanged;

	private static Currency _instance;
	public static Currency instance {
		get { return _instance; }
	}

	public int nuts {
		get { return PersistentData.currency.nuts; }
	}

	public int spanners {
		get { return PersistentData.currency.spanners; }
	}

	void Awake()
	{
		_instance = this;
	}

	public void IncreaseBy(CurrencyType type, int amount)
	{
		SetBalance(type, GetBalance(type) + amount);
	}

	/// <summary>
	/// Callers check the balance first; it is not allowed below zero.
	/// </summary>
	public void DecreaseBy(CurrencyType type, int amount)
	{
		SetBalance(type, Mathf.Max(0, GetBalance(type) - amount));
	}

	int GetBalance(CurrencyType type)
	{
		return (type == CurrencyType.Spanners) ? spanners : nuts;
	}

	void SetBalance(CurrencyType type, int balance)
	{
		int from = GetBalance(type);

		if (type == CurrencyType.Spanners) {
			PersistentData.currency.spanners = balance;
		}
		else {
			PersistentData.currency.nuts = balance;
		}

		if (onBalanceChanged != null) {
			onBalanceChanged(type, from, balance);
		}
	}
}

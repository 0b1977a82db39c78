using System;
using UnityEngine;

/// <summary>
/// The counts of the single-use boosts the player holds, kept in the save
/// (PersistentData.boosts); saving is left to the caller.
/// </summary>
public class BoostsManager : MonoBehaviour
{
	/// <summary>
	/// (type, amount) after a count has gone up.
	/// </summary>
	public static Action<BoostType, int> onIncreaseCount;

	private static BoostsManager _instance;
	public static BoostsManager instance {
		get { return _instance; }
	}

	void Awake()
	{
		_instance = this;
	}

	public int GetCount(BoostType type)
	{
		var boosts = PersistentData.boosts;
		switch (type)
		{
			case BoostType.IndestructableCar: return boosts.indestructibleCar;
			case BoostType.MultiplierPlus5: return boosts.multiplierPlus5;
			case BoostType.MysteryBox: return boosts.mysteryBox;
			case BoostType.NutDoubler: return boosts.nutDoubler;
		}
		return 0;
	}

	public void SetCount(BoostType type, int count)
	{
		var boosts = PersistentData.boosts;
		switch (type)
		{
			case BoostType.IndestructableCar: boosts.indestructibleCar = count; break;
			case BoostType.MultiplierPlus5: boosts.multiplierPlus5 = count; break;
			case BoostType.MysteryBox: boosts.mysteryBox = count; break;
			case BoostType.NutDoubler: boosts.nutDoubler = count; break;
		}
	}

	public void IncreaseCount(BoostType type, int amount)
	{
		SetCount(type, GetCount(type) + amount);

		if (onIncreaseCount != null) {
			onIncreaseCount(type, amount);
		}
	}

	/// <summary>
	/// Not allowed below zero.
	/// </summary>
	public void DecreaseCount(BoostType type, int amount)
	{
		SetCount(type, Mathf.Max(0, GetCount(type) - amount));
	}
}

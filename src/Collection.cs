using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The collection packs of Config.collection: three garage cars or helmets each. Owning all three
/// lets the player collect the pack's reward once; the ids of rewarded packs are kept through PP.
/// </summary>
public class Collection : MySingletonMonoBehaviour<Collection>
{
	/// <summary>
	/// A pack's reward; the collection text names it by these names.
	/// </summary>
	public enum RewardType
	{
		Spannersx3,
		Spannersx5,
		IncrementMultiplierBy1,
		IncrementMultiplierBy3,
		IncrementMultiplierBy5,
		IndestructiblePickupsx3,
		IndestructiblePickupsx10,
	}

	[Serializable]
	public class SaveData
	{
		/// <summary>
		/// The ids of the packs whose reward has been collected.
		/// </summary>
		public List<int> rewardedIds = new List<int>();
	}

	private SaveData _saveData;

	/// <summary>
	/// Read from PP the first time it is asked for.
	/// </summary>
	public SaveData saveData
	{
		get
		{
			if (_saveData == null)
			{
				_saveData = MySingletonMonoBehaviour<PP>.instance.LoadObject<SaveData>() ?? new SaveData();
			}
			return _saveData;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		Initialised();
	}

	/// <summary>
	/// The garage car or helmet that a pack's item stands for, or null if the garage has none yet.
	/// </summary>
	ConfigData_Garage_Item GetGarageItem(ConfigData_Collection_Pack pack, int index)
	{
		string id = pack.itemList[index].id;
		return Config.garage.items.Find(item => item.id == id);
	}

	public bool IsItemInPackOwned(ConfigData_Collection_Pack pack, int index)
	{
		var item = GetGarageItem(pack, index);
		if (item == null)
		{
			return false;
		}
		if (item.type == GarageItemType.Car)
		{
			return Garage.instance.IsCarOwned(item.carId);
		}
		if (item.type == GarageItemType.Driver)
		{
			return Garage.instance.IsDriverOwned(item.driverId);
		}
		return false;
	}

	public bool IsItemInPackComingSoon(ConfigData_Collection_Pack pack, int index)
	{
		var item = GetGarageItem(pack, index);
		return item == null || item.comingSoon;
	}

	public int GetNumOwnedItemsInPack(ConfigData_Collection_Pack pack)
	{
		int count = 0;
		for (int i = 0; i < pack.itemList.Count; ++i)
		{
			if (IsItemInPackOwned(pack, i))
			{
				count++;
			}
		}
		return count;
	}

	public bool CanCollectRewardForPack(ConfigData_Collection_Pack pack)
	{
		return GetNumOwnedItemsInPack(pack) == pack.itemList.Count && !saveData.rewardedIds.Contains(pack.id);
	}

	public int GetNumPacksWithRewardToCollect()
	{
		int count = 0;
		foreach (ConfigData_Collection_Pack pack in Config.collection.packList)
		{
			if (CanCollectRewardForPack(pack))
			{
				count++;
			}
		}
		return count;
	}

	public string GetTextForReward(RewardType rewardType)
	{
		switch (rewardType)
		{
		case RewardType.Spannersx3:
			return Text.Get("collection_reward_spanners", 3);
		case RewardType.Spannersx5:
			return Text.Get("collection_reward_spanners", 5);
		case RewardType.IncrementMultiplierBy1:
			return Text.Get("collection_reward_multiplier", 1);
		case RewardType.IncrementMultiplierBy3:
			return Text.Get("collection_reward_multiplier", 3);
		case RewardType.IncrementMultiplierBy5:
			return Text.Get("collection_reward_multiplier", 5);
		case RewardType.IndestructiblePickupsx3:
			return Text.Get("collection_reward_indestructible", 3);
		case RewardType.IndestructiblePickupsx10:
			return Text.Get("collection_reward_indestructible", 10);
		}
		return string.Empty;
	}

	/// <summary>
	/// The reward's icon in the UI atlas, e.g. "collection_reward_Spannersx3".
	/// </summary>
	public string GetGfxElementNameForReward(RewardType rewardType)
	{
		return "collection_reward_" + rewardType;
	}

	/// <summary>
	/// Forgets every collected reward (the persistent data panel's "Reset Collection").
	/// </summary>
	void _Clear()
	{
		saveData.rewardedIds.Clear();
		MySingletonMonoBehaviour<PP>.instance.SaveObject(saveData);
		MySingletonMonoBehaviour<PP>.instance.WriteToDisk();
	}
}

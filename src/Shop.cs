using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Looks up the shop config: its categories, their items, the store packs and the boosts the
/// player can afford.
/// </summary>
public class Shop : MonoBehaviour
{
	private static Shop _instance;
	public static Shop instance {
		get { return _instance; }
	}

	void Awake()
	{
		_instance = this;
	}

	public ConfigData_Shop_Category GetCategory(ShopCategoryId id)
	{
		return Config.shop.categoryList.Find(c => c.id == id);
	}

	/// <summary>
	/// The category's items in config order.
	/// </summary>
	public List<ConfigData_Shop_Item> GetCategoryItems(ShopCategoryId id)
	{
		return Config.shop.itemList.FindAll(i => i.categoryId == id);
	}

	public ConfigData_Shop_Item FindCategoryItemWithId(ShopCategoryId categoryId, string id)
	{
		return Config.shop.itemList.Find(i => i.categoryId == categoryId && i.id.IsSameAs(id));
	}

	public ConfigData_Shop_Item FindIAPItemWithProductId(string productId)
	{
		return Config.shop.itemList.Find(i => i.iap && i.product.IsSameAs(productId));
	}

	/// <summary>
	/// Items bought for good through the store (cars, the nut doubler, remove ads): every IAP item
	/// but the nut and spanner packs, which are used up.
	/// </summary>
	public List<ConfigData_Shop_Item> GetRestorableIAPItems()
	{
		return Config.shop.itemList.FindAll(i => IsRestorable(i));
	}

	public ConfigData_Shop_Item FindRestorableIAPItemWithProductId(string productId)
	{
		return Config.shop.itemList.Find(i => IsRestorable(i) && i.product.IsSameAs(productId));
	}

	/// <summary>
	/// The pack of this currency with the smallest quantity that still covers amount; null if no
	/// pack is big enough.
	/// </summary>
	public ConfigData_Shop_Item FindSmallestCurrencyItemRequired(CurrencyType currencyType, int amount)
	{
		ShopCategoryId categoryId = (currencyType == CurrencyType.Spanners) ? ShopCategoryId.Spanners : ShopCategoryId.Nuts;

		ConfigData_Shop_Item smallest = null;
		foreach (ConfigData_Shop_Item item in GetCategoryItems(categoryId)) {
			if (item.iap && item.quantity >= amount && (smallest == null || item.quantity < smallest.quantity)) {
				smallest = item;
			}
		}
		return smallest;
	}

	/// <summary>
	/// How many single-use boosts and powerup upgrades the player's nuts would pay for, each counted
	/// once.
	/// </summary>
	public int GetNumAffordableBoosts()
	{
		int nuts = Currency.instance.nuts;
		int count = 0;

		foreach (ConfigData_Shop_Item item in GetCategoryItems(ShopCategoryId.SingleUse)) {
			if (item.cost <= nuts) {
				count++;
			}
		}

		foreach (ConfigData_Shop_Item item in GetCategoryItems(ShopCategoryId.Powerups)) {
			PowerupType powerupType = item.id.ParseEnum<PowerupType>();
			int? nextLevel = PowerupManager.instance.GetNextLevel(powerupType);
			if (nextLevel.HasValue && Powerups.instance.GetPowerup(powerupType).levels[nextLevel.Value].cost <= nuts) {
				count++;
			}
		}

		return count;
	}

	static bool IsRestorable(ConfigData_Shop_Item item)
	{
		return item.iap && item.categoryId != ShopCategoryId.Nuts && item.categoryId != ShopCategoryId.Spanners;
	}
}

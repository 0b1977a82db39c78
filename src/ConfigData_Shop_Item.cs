using System;
using System.Xml.Serialization;

[Serializable]
public class ConfigData_Shop_Item
{
	/// <summary>
	/// id: a BoostType name (SingleUse, BoostsSpecial), a PowerupType name (Powerups),
	/// "RemoveAds" (BankSpecial) or any name; title and desc are Text keys, icon a sprite element.
	/// </summary>
	[XmlAttribute("id")] public string id;
	[XmlAttribute("categoryId")] public ShopCategoryId categoryId;
	[XmlAttribute("title")] public string title;
	[XmlAttribute("desc")] public string desc;
	[XmlAttribute("icon")] public string icon;

	/// <summary>
	/// An iap item is bought through the store with product (iapTier is its price tier, for
	/// analytics); any other is bought for cost nuts. quantity is what a nut or spanner pack
	/// gives.
	/// </summary>
	[XmlAttribute("iap")] public bool iap;
	[XmlAttribute("product")] public string product;
	[XmlAttribute("iapTier")] public int iapTier;
	[XmlAttribute("cost")] public int cost;
	[XmlAttribute("quantity")] public int quantity;
}

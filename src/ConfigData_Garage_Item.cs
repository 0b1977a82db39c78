using System;
using System.Xml.Serialization;

[Serializable]
public class ConfigData_Garage_Item
{
	/// <summary>
	/// id names the item's sprite element and its InfoPopup content; name is for logs; title is
	/// a Text key.
	/// </summary>
	[XmlAttribute("id")] public string id;
	[XmlAttribute("name")] public string name;
	[XmlAttribute("title")] public string title;
	[XmlAttribute("type")] public GarageItemType type;

	/// <summary>
	/// A car entry sets carId and carKind, a driver entry driverId and driverKind.
	/// </summary>
	[XmlAttribute("carId")] public PlayerCarId carId;
	[XmlAttribute("carKind")] public CarKind carKind;
	[XmlAttribute("driverId")] public PlayerCarDriverId driverId;
	[XmlAttribute("driverKind")] public DriverKind driverKind;

	/// <summary>
	/// Price in nuts, unless isIAPOnly: then it is bought through the store with product.
	/// </summary>
	[XmlAttribute("nuts")] public int nuts;
	[XmlAttribute("isIAPOnly")] public bool isIAPOnly;
	[XmlAttribute("product")] public string product;

	/// <summary>
	/// Given with the item: a multiplier step, and free spanners or else free nuts.
	/// </summary>
	[XmlAttribute("multiplier")] public bool multiplier;
	[XmlAttribute("freeNuts")] public int freeNuts;
	[XmlAttribute("freeSpanners")] public int freeSpanners;

	/// <summary>
	/// comingSoon shows a placeholder; promo items are hidden until owned (e.g. through a promo
	/// code); a hideIfNotOwned item hides its whole kind until owned.
	/// </summary>
	[XmlAttribute("comingSoon")] public bool comingSoon;
	[XmlAttribute("promo")] public bool promo;
	[XmlAttribute("hideIfNotOwned")] public bool hideIfNotOwned;
	[XmlAttribute("stigTested")] public bool stigTested;

	/// <summary>
	/// Local time after which an unowned item is no longer offered; unset (no attribute) means
	/// it never expires.
	/// </summary>
	[XmlAttribute("expirationDate")] public DateTime expirationDate;

	public bool hasExpirationDate {
		get { return expirationDate.Ticks > 0; }
	}

	public bool hasExpired {
		get { return hasExpirationDate && DateTime.Now > expirationDate; }
	}
}

using System;
using System.Xml.Serialization;

[Serializable]
public class ConfigData_PromoCodes_PromoCode
{
	/// <summary>
	/// The code, lower-case (entered codes are lower-cased before matching); message is an
	/// optional Text key shown with the rewards.
	/// </summary>
	[XmlAttribute("code")] public string code;
	[XmlAttribute("message")] public string message;

	/// <summary>
	/// Rewards; driverId Unknown gives no driver.
	/// </summary>
	[XmlAttribute("driverId")] public PlayerCarDriverId driverId;
	[XmlAttribute("nutQty")] public int nutQty;
	[XmlAttribute("spannerQty")] public int spannerQty;
	[XmlAttribute("shieldQty")] public int shieldQty;
	[XmlAttribute("plus5Qty")] public int plus5Qty;

	/// <summary>
	/// Valid from startDate through the whole of endDate (local time); either left out means no
	/// limit on that side.
	/// </summary>
	[XmlAttribute("startDate")] public DateTime startDate;
	[XmlAttribute("endDate")] public DateTime endDate;
}

using System;
using System.Xml.Serialization;

[Serializable]
public class ConfigData_HouseAds_HouseAd
{
	/// <summary>
	/// The name of the HouseAd object under HouseAds that shows this ad.
	/// </summary>
	[XmlAttribute("name")] public string name;

	/// <summary>
	/// Shown only between startDate and endDate (local time), and at most once every interval
	/// minutes.
	/// </summary>
	[XmlAttribute("startDate")] public DateTime startDate;
	[XmlAttribute("endDate")] public DateTime endDate;
	[XmlAttribute("interval")] public int interval;
}

/*
 * Holds the repeated "houseAd" elements of an XML config in houseAdList; Init does nothing.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]
public class ConfigData_HouseAds : ConfigData
{
	[XmlElement("houseAd")] public List<ConfigData_HouseAds_HouseAd> houseAdList = new List<ConfigData_HouseAds_HouseAd>();

	public override void Init()
	{
	}
}

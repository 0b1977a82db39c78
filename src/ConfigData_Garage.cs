using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]
public class ConfigData_Garage : ConfigData
{
	/// <summary>
	/// Every car and driver, in text order; variations of a kind are listed in this order.
	/// </summary>
	[XmlElement("item")] public List<ConfigData_Garage_Item> items = new List<ConfigData_Garage_Item>();

	/// <summary>
	/// The cars and the drivers of items, filled by Init.
	/// </summary>
	[XmlIgnore] public List<ConfigData_Garage_Item> carList = new List<ConfigData_Garage_Item>();
	[XmlIgnore] public List<ConfigData_Garage_Item> driverList = new List<ConfigData_Garage_Item>();

	public override void Init()
	{
		carList.Clear();
		driverList.Clear();
		foreach (ConfigData_Garage_Item item in items) {
			if (item.type == GarageItemType.Car) {
				carList.Add(item);
			} else if (item.type == GarageItemType.Driver) {
				driverList.Add(item);
			}
		}
	}
}

using System;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// The shop's categories and items, for Shop to look up.
/// </summary>
[Serializable]
public class ConfigData_Shop : ConfigData
{
	[XmlElement("category")] public List<ConfigData_Shop_Category> categoryList = new List<ConfigData_Shop_Category>();

	/// <summary>
	/// Every item, each naming its category; a category's items are listed in this order.
	/// </summary>
	[XmlElement("item")] public List<ConfigData_Shop_Item> itemList = new List<ConfigData_Shop_Item>();

	public override void Init()
	{
	}
}
